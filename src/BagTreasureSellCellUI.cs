/*
 * Shows one treasure as a selectable cell in screens picked by TreasureSellEnum: silver selling,
 * exp feeding, melting and rebirth. SetTreasureSellData stores the mode and item, and Show draws
 * the labels and cost and restores the checkbox from the BagModule list for that mode. Checking or
 * tapping the cell adds the item to that list or removes it, then tells the owning screen to
 * recount. The lists live in BagModule and are shared by all cells, so a cell's check state comes
 * from the list, not from the cell. Melt and rebirth both use addTreasureMeltList.
 */
using UnityEngine;
using System.Collections.Generic;

public class BagTreasureSellCellUI : ListItemBase {

	public UIButton button_Head;
	public UIButton button_Self;
	public UICheckbox checkbox_Check;

	public UILabel lable_Strengthen;
	public UILabel label_Name;
	public UILabel label_Zizhi;
	public UILabel label_Pingzhi;
	public UILabel lable_RefineLevel;
	public UISprite sprite_HeadBack;
	public UISprite sprite_Head;
	public UISprite sprite_Type;
    public UILabel lable_Cost;
    public UILabel lable_ExpSign;
    public UISprite sprite_Sell;

	public UILabel[] lable_ProId = new UILabel[3];
	public UILabel[] lable_ProValue = new UILabel[3];

	private bool isCheck;
	/// <summary>
	/// The getter reads the checkbox on each call, so it reflects user clicks; the setter updates
	/// both the checkbox and the cached field.
	/// </summary>
	public bool IsCheck
	{
		get
		{
			isCheck = checkbox_Check.isChecked;
			return isCheck;
		}
		set
		{
			checkbox_Check.isChecked = value;
			isCheck = value;
		}
	}
	BagModule bagModule;
	private TreasureItemData treasureData;
	private TreasureSellEnum sellState;

	void Awake()
	{
		bagModule = ModuleManager.Instance.GetModule<BagModule>();
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head);
        UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self); 
        // The checkbox's own click and a tap on the cell both end in CheckOnFrameCheckbox.
        checkbox_Check.ButtonComplete = CheckOnFrameCheckbox;
	}

	public void SetTreasureSellData(TreasureSellEnum sellEnum,TreasureItemData  itemData)
	{

		// The mode must be stored before Show runs, because Show's cost and check logic branch on
		// it.
		sellState = sellEnum;
		treasureData = itemData;
		Show();
	}

	void Show()
	{
		TalismanPrototype prototypeInfo = treasureData.talismanPrototype;
		
		if(prototypeInfo != null)
		{
			lable_Strengthen.text = string.Empty + treasureData.StrengLevel;
			label_Name.text = Utilities.GetQualityColorStr(prototypeInfo.Quality) + prototypeInfo.Name;
			label_Zizhi.text = string.Empty + prototypeInfo.Quality;
			label_Pingzhi.text = string.Empty + prototypeInfo.Aptitude;
			lable_RefineLevel.text = string.Empty + treasureData.RefineLevel;
			
			AtlasManager.SetSpriteName(sprite_Head, prototypeInfo.Icon);
			AtlasManager.SetSpriteName(sprite_HeadBack, prototypeInfo.BackIcon1);
			AtlasManager.SetSpriteName(sprite_Type, prototypeInfo.TypeIcon);
			
			for(int k=0; k<lable_ProId.Length;k++)
			{
				lable_ProId[k].gameObject.SetActive(false);
				lable_ProValue[k].gameObject.SetActive(false);
			}
			int j=0;

			float tempValue =0;
			foreach(KeyValuePair<int, float> pair in prototypeInfo.dicProperty)
			{
				tempValue = pair.Value;
				lable_ProId[j].gameObject.SetActive(true);
				lable_ProValue[j].gameObject.SetActive(true);
				if(prototypeInfo.dicIntensify.ContainsKey(pair.Key))
				{
					tempValue =pair.Value + treasureData.StrengLevel *prototypeInfo.dicIntensify[pair.Key];
				}
				if(tempValue < 5)
				{
					lable_ProValue[j].text = "  +" + System.Convert.ToDouble(tempValue * 100).ToString("0.00") + "%";
				}
				else
				{
					// The experience total replaces the raw value only in Exp mode; in the other
					// modes this key shows tempValue like any other key.
					if(pair.Key == 1000308 && sellState ==TreasureSellEnum.TreasureSell_Exp)
					{
						int addExp =0;
						if(treasureData.talismanPrototype.dictExp.ContainsKey(100063))
						{
							addExp = treasureData.talismanPrototype.dictExp[100063];
						}
						addExp +=treasureData.CumulativeExp;
						lable_ProValue[j].text =  "  +" + addExp;
					}else{
						lable_ProValue[j].text =  "  +" + tempValue;
					}
					
					
				}
				lable_ProId[j].text = LanguageManager.Instance.GetText(pair.Key);
				j++;
			}
			
		}
		
		// Only the Silver entries of the sale price are added up; entries for other currencies are
		// ignored.
		int otherCost =0;
		foreach(KeyValuePair<int, int> PriceData in treasureData.talismanPrototype.dicSalePrice)
		{
			if(PriceData.Key == (int)EnumBaseProperties.Silver)
			{
				otherCost += PriceData.Value;
			}
		}
        // Both markers are hidden first, so only the one for the current mode is switched back on
        // below.
        Utilities.SetObjIsActive(lable_ExpSign.gameObject, false);
        Utilities.SetObjIsActive(sprite_Sell.gameObject, false);
		switch(sellState)
		{
			case TreasureSellEnum.TreasureSell_Silver:
			// The check state is rebuilt from the shared list, so a reused cell shows whether this
			// item is already selected.
			if(bagModule.sellTreasureList.Contains(treasureData.ItemId)==true)
			{
				IsCheck = true;
			}else{
				IsCheck = false;
			}
			// The silver value adds 15 per point of CumulativeExp, for example 1000 + 20 * 15 =
			// 1300.
			otherCost += treasureData.CumulativeExp * 15;
			lable_Cost.text = string.Empty+otherCost;
            Utilities.SetObjIsActive(sprite_Sell.gameObject, true);
			break;
		case TreasureSellEnum.TreasureSell_Exp:
			if(bagModule.addTreasureExpList.Contains(treasureData.ItemId)==true)
			{
				IsCheck = true;
			}else{
				IsCheck = false;
			}
			int addExp =0;
			
			if(treasureData.talismanPrototype.dictExp.ContainsKey(100063))
			{
				addExp = treasureData.talismanPrototype.dictExp[100063];
			}
			// The exp shown is the prototype's dictExp entry, or 0 if absent, plus CumulativeExp,
			// for example 100 + 40 = 140.
			addExp +=treasureData.CumulativeExp;
			lable_Cost.text = string.Empty+addExp;
            Utilities.SetObjIsActive(lable_ExpSign.gameObject, true);
			break;
		case TreasureSellEnum.TreasureSell_Melt:
			if(bagModule.addTreasureMeltList.Contains(treasureData.ItemId)==true)
			{
				IsCheck = true;
			}else{
				IsCheck = false;
			}
			// Melt and rebirth cells show no cost.
			lable_Cost.text = string.Empty;
			break;
		case TreasureSellEnum.TreasureSell_Rebirt:
			if(bagModule.addTreasureMeltList.Contains(treasureData.ItemId)==true)
			{
				IsCheck = true;
			}else{
				IsCheck = false;
			}
			lable_Cost.text = string.Empty;
			break;
		}
	}

	void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
	{

	}
	void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2)
	{
		// Flips the checkbox and then runs the same handler the checkbox uses, so a tap anywhere
		// on the cell updates the list and the screen's count.
		checkbox_Check.isChecked = (checkbox_Check.isChecked) ? false : true;
		CheckOnFrameCheckbox(obj, args, param1, param2);
	}
	 void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
	{
		// Keeps the cached field in line with what the user just clicked.
		isCheck = checkbox_Check.isChecked;
		switch(sellState)
		{
		case TreasureSellEnum.TreasureSell_Silver:
			if(checkbox_Check.isChecked == true)
			{
				// The Contains check keeps each ItemId in the list at most once.
				if(bagModule.sellTreasureList.Contains(treasureData.ItemId)==false)
					bagModule.sellTreasureList.Add(treasureData.ItemId);
			}else{
				bagModule.sellTreasureList.Remove(treasureData.ItemId);
			}
			TheItemSellUIManager temp0 = UIManager.Instance.GetUI<TheItemSellUIManager>(EnumUIType.theItemSellUI);
			temp0.CalcSellList();
			break;
		case TreasureSellEnum.TreasureSell_Exp:
			if(checkbox_Check.isChecked ==true)
			{
				// Exp feeding takes at most 5 items. If the list is full, a message is shown, the
				// box is unchecked again and the list stays unchanged.
				if(bagModule.addTreasureExpList.Count >= 5)
				{
					UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30133));
					checkbox_Check.isChecked = false;
				}else{
					if(bagModule.addTreasureExpList.Contains(treasureData.ItemId)==false)
						bagModule.addTreasureExpList.Add(treasureData.ItemId);
				}

			}else{
				bagModule.addTreasureExpList.Remove(treasureData.ItemId);
			}
			// After any change, the exp screen recalculates its selection from the shared list.
			TreasureStrengthenChoseUIManager temp1 = UIManager.Instance.GetUI<TreasureStrengthenChoseUIManager>(EnumUIType.theTreasureStrengthenChoseUI);
			temp1.CalcSelectCell();
			break;
		case TreasureSellEnum.TreasureSell_Melt:
			if(checkbox_Check.isChecked ==true)
			{
				if(bagModule.addTreasureMeltList.Count >= 5)
				{
					UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30133));
					checkbox_Check.isChecked = false;
				}else{
					if(bagModule.addTreasureMeltList.Contains(treasureData.ItemId)==false)
						bagModule.addTreasureMeltList.Add(treasureData.ItemId);
				}

			}else{
				bagModule.addTreasureMeltList.Remove(treasureData.ItemId);
			}
			MeltChoseUIManager temp2 = UIManager.Instance.GetUI<MeltChoseUIManager>(EnumUIType.theMeltChoseUI);
			// Passes the new list size and the limit of 5 so the melt screen can show its count.
			temp2.SetSelectNum(bagModule.addTreasureMeltList.Count, 5);
			break;
		case TreasureSellEnum.TreasureSell_Rebirt:
			if(checkbox_Check.isChecked ==true)
			{
                // Rebirth takes only one item, so a second check is refused while the list has any
                // entry.
                if (bagModule.addTreasureMeltList.Count >= 1)
				{
					UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30134));
					checkbox_Check.isChecked = false;
				}else{
					if(bagModule.addTreasureMeltList.Contains(treasureData.ItemId)==false)
						bagModule.addTreasureMeltList.Add(treasureData.ItemId);
				}
				
			}else{
				bagModule.addTreasureMeltList.Remove(treasureData.ItemId);
			}
			MeltChoseUIManager temp3 = UIManager.Instance.GetUI<MeltChoseUIManager>(EnumUIType.theMeltChoseUI);
            temp3.SetSelectNum(bagModule.addTreasureMeltList.Count, 1);
			break;
		}

		
	}

	/// <summary>
	/// Changes only the checkbox; the BagModule lists are not updated here.
	/// </summary>
	public void SetDisableCheck()
	{
		checkbox_Check.isChecked = false;
	}

	public void SetShowCheck()
	{
		checkbox_Check.isChecked = true;
	}

	/// <summary>
	/// If the treasure's quality matches, the box is checked and the ItemId is returned through
	/// itemId with true. Otherwise itemId is 0 and the result is false. No BagModule list is
	/// changed here.
	/// </summary>
	public bool SetStarCheck(int quality, out long itemId)
	{
		itemId = 0;
		if(treasureData.talismanPrototype.Quality == quality)
		{
			itemId = treasureData.ItemId;
			checkbox_Check.isChecked = true;
			return true;
		}
		return false;
	}

}
