/*
 * Shows one treasure in a bag list cell and sends its three buttons to the info, strengthen and
 * refine screens. Awake caches BagModule and binds the buttons once. SetItemCellData, or
 * SetTreasureCellInfo, which also sets the new-item marker, stores the TreasureItemData that every
 * click handler reads later. A click before any data is set has no item to work on.
 */
using UnityEngine;
using System.Collections.Generic;

public class BagTreasureCellUI : ListItemBase {

	public UIButton button_Head;
	public UIButton button_QiangHua;
	public UIButton button_JinLian;

	public UILabel lable_Refine;
	public UILabel lable_Strengthen;
	public UILabel label_Name;
	public UILabel label_Zizhi;
	public UILabel label_Pingzhi;
	public UILabel label_equipHero;

	public UISprite sprite_HeadBack;
	public UISprite sprite_Head;
	public UISprite sprite_Type;
	public UISprite sprite_NewObtain;

	public UILabel[] lable_ProId = new UILabel[3];
	public UILabel[] lable_ProValue = new UILabel[3];


	/// <summary>
	/// Stored by SetItemCellData and read by every click handler, so it keeps the cell's current
	/// item between filling and clicking.
	/// </summary>
	private TreasureItemData treasureData;
	private HeroModule heroModule;
	BagModule bagModule;

	void Awake()
	{
		bagModule = ModuleManager.Instance.GetModule<BagModule>();
        // Handlers are bound once per instance here, while the data they act on changes each time
        // the cell is filled.
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head);
        UIManager.SetButtonEventHandler(button_QiangHua.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_QiangHua); 
		UIManager.SetButtonEventHandler(button_JinLian.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refining);
	}

	public void SetTreasureCellInfo(object data, bool isNewObtain)
	{
		// The marker is set after SetItemCellData because that call always hides it first.
		SetItemCellData(data);
		Utilities.SetObjIsActive(sprite_NewObtain.gameObject, isNewObtain);
	}

	public override void SetItemCellData(object data)
	{
		treasureData = (TreasureItemData)data;
		// Hidden on every fill so a reused cell does not keep the marker from its previous item.
		Utilities.SetObjIsActive(sprite_NewObtain.gameObject, false);
		if(treasureData.talismanPrototype != null)
		{
			// Each button is tagged with the prototype id as a string, and the tag is refreshed
			// whenever the cell gets a new item.
			UIManager.SetButtonEventHandlerSign(string.Empty + treasureData.talismanPrototype.PrototypeId, button_Head.gameObject);
			UIManager.SetButtonEventHandlerSign(string.Empty + treasureData.talismanPrototype.PrototypeId, button_QiangHua.gameObject);
			UIManager.SetButtonEventHandlerSign(string.Empty + treasureData.talismanPrototype.PrototypeId, button_JinLian.gameObject);
		}

		heroModule =  ModuleManager.Instance.GetModule<HeroModule>();

		TalismanPrototype prototypeInfo = treasureData.talismanPrototype;

		if(prototypeInfo != null)
		{
			lable_Refine.text = string.Empty + treasureData.RefineLevel;
			lable_Strengthen.text = string.Empty + treasureData.StrengLevel;
			label_Name.text = Utilities.GetQualityColorStr(prototypeInfo.Quality) + prototypeInfo.Name;
			label_Zizhi.text = string.Empty + prototypeInfo.Quality;
			label_Pingzhi.text = string.Empty + prototypeInfo.Aptitude;
			// An EquipHeroId of 0 means the item is not equipped, so the label is hidden.
			if(treasureData.EquipHeroId != 0)
			{
				label_equipHero.gameObject.SetActive(true);
				HeroItemData heroItem =heroModule.GetHeroItemData(treasureData.EquipHeroId);
				// For the player's own hero types the label shows the player's name; for any other
				// hero it shows the hero prototype's name.
				if(heroItem.Type == EnumHeroType.heroFemale || heroItem.Type==EnumHeroType.heroMale)
				{
					label_equipHero.text = "装备于"+PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
				}else{
					label_equipHero.text = "装备于"+heroItem.heroPrototype.Name;
				}
			}else{
				label_equipHero.gameObject.SetActive(false);
			}

			AtlasManager.SetSpriteName(sprite_Head, prototypeInfo.Icon);
			AtlasManager.SetSpriteName(sprite_Type, prototypeInfo.TypeIcon);
			AtlasManager.SetSpriteName(sprite_HeadBack, prototypeInfo.BackIcon1);

			// All three rows are hidden first, so rows left over from a previous item do not stay
			// visible; only rows filled by the loop below are shown again.
			for(int k=0; k<lable_ProId.Length;k++)
			{
				lable_ProId[k].gameObject.SetActive(false);
				lable_ProValue[k].gameObject.SetActive(false);
			}
			int j=0;

			float tempValue =0;
			// Entries fill rows in the dictionary's iteration order, one row per property, with j
			// counting the rows used.
			foreach(KeyValuePair<int, float> pair in prototypeInfo.dicProperty)
			{
				tempValue = pair.Value;
				lable_ProId[j].gameObject.SetActive(true);
				lable_ProValue[j].gameObject.SetActive(true);
				if(prototypeInfo.dicIntensify.ContainsKey(pair.Key))
				{
					// The base value grows by StrengLevel times the per-level bonus, for example
					// 0.1 + 2 * 0.01 = 0.12.
					tempValue =pair.Value + treasureData.StrengLevel *prototypeInfo.dicIntensify[pair.Key];
				}
				// Values below 5 are shown as percentages, so 0.12 becomes "+12.00%"; values of 5
				// or more are shown as they are, for example "+80".
				if(tempValue < 5)
				{
					lable_ProValue[j].text =  "+" + System.Convert.ToDouble(tempValue * 100).ToString("0.00") + "%";
				}
				else
				{
					// For this key the row shows the item's experience total instead: the
					// prototype's dictExp entry (0 if absent) plus CumulativeExp.
					if(pair.Key == 1000308)
					{
						int addExp =0;
						if(treasureData.talismanPrototype.dictExp.ContainsKey(100063))
						{
							addExp = treasureData.talismanPrototype.dictExp[100063];
						}
						addExp +=treasureData.CumulativeExp;
						lable_ProValue[j].text =  "+" + addExp;
					}else{
						lable_ProValue[j].text =  "+" + tempValue;
					}
				}
				lable_ProId[j].text = LanguageManager.Instance.GetText(pair.Key);
				j++;
			}

		}
	}

	void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
	{
		// Treasures with at least one fetter entry open the full info screen; the rest open the
		// screen without fetters.
		if(treasureData.talismanPrototype.dicFetter.Count > 0)
		{
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theTreasureInfoUI,EnumUIType.theBagUI,treasureData);
		}else{
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theNoFetterTreasureInfoUI,EnumUIType.theBagUI,treasureData);
		}

	}
	void ButtonOnClick_QiangHua(ButtonScript obj, object args, object param1, object param2)
	{
		// If the prototype cannot be strengthened, a message box opens and no screen is opened.
		if(treasureData.talismanPrototype.IsCanIntensify == true){
			UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureStrengthenUI);
			BagTreasureStrengthenUI temp = UIManager.Instance.GetUI<BagTreasureStrengthenUI>(EnumUIType.theTreasureStrengthenUI);
			temp.SetTheItemUIData(EnumUIType.theBagUI,treasureData, true);
		}else{
			UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000765));
			return;
		}
	}

	void ButtonOnClick_Refining(ButtonScript obj, object args, object param1, object param2)
	{
		// Refining is refused with a message in the same way before any screen opens.
		if(treasureData.talismanPrototype.IsCanRefine == false)
		{
			UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30132));
			return;
		}
		
		UIManager.Instance.OpenMutexUI(true,EnumUIType.theTreasureRefiningUI);
		TreasureRefiningUI temp= UIManager.Instance.GetUI<TreasureRefiningUI>(EnumUIType.theTreasureRefiningUI);
		temp.SetTreasureRefiningData(EnumUIType.theBagUI,treasureData);
	}

}
