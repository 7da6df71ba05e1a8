/*
 * Shows one equipment entry in a sell, melt or rebirth picking list and keeps the shared picking
 * lists in EquipsModule in step with its checkbox. A caller passes the item and mode through
 * SetEquipSellUICellType, which stores them and redraws. Show ticks the box when the item's id is
 * already in sellEquipList (sell mode) or meltEquipList (melt and rebirth modes). A tick on the
 * box or a click on the row goes to CheckOnFrameCheckbox, which adds or removes the id and asks
 * the owning sell or melt-choice screen to recount. Melt and rebirth share meltEquipList, capped
 * at five and one entries.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 装备栏可卖出物品单元
/// </summary>
public class EquipSellUICell : ListItemBase {

	#region 属性
	/// <summary>
	/// Fetched in Awake and read by Show, so Awake has to have run before SetEquipSellUICellType is
	/// called.
	/// </summary>
	private EquipsModule equipsModule; //装备栏模块类

	private EquipItemData Source; //源信息
	private EnumEquipSellUICellType currEquipSellType; //当前装备出售模板类型

	#region ui属性
	public UIButton button_Head; //button_小头像----点击
	public UIButton button_Self; //自身UITableItem----点击

	public UISprite sprite_HeadBack; //sprite_小头像背景框
	public UISprite sprite_Head; //sprite_小头像
	public UISprite sprite_Type; //物品类型
	public UILabel label_Level; //label_强化等级
	public UILabel label_Name; //装备名称
	public UILabel label_Zizhi; //label_装备资质
	public UILabel label_Pingzhi; //label_装备品值
	public UILabel label_Silver; //label_出售价格

	public UISprite sprite_Sell; //卖出性背景色

	public UICheckbox checkBox_Select; //checkBox_勾选状态
	public GameObject [] panel_Prop; //脚本属性

	public UILabel [] label_PropName; //label_脚本名称
	public UILabel []label_PropValue; //label_脚本数值
	#endregion

	#endregion

	#region 方法


	#region Public Methods
	/// <summary>
	/// Both fields are read later by the click and checkbox handlers, so they must be set before
	/// the player can touch the cell.
	/// </summary>
	public void SetEquipSellUICellType(EquipItemData source,EnumEquipSellUICellType type)
	{
		Source = source;		
		currEquipSellType = type;
		Show();
	}

	#endregion

	void Awake() {
		equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

		UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick,
		                                ButtonOnClick_Head, null, null);
		UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick,
		                                ButtonOnClick_Self, null, null);

		// Checkbox completion goes to the same handler that a row click calls, so both paths
		// update the lists the same way.
		checkBox_Select.ButtonComplete = CheckOnFrameCheckbox;
	}

	#region Show
	private void Show() {
		AtlasManager.SetSpriteName(sprite_HeadBack, Source.equipmentPrototype.BackIcon1);
		AtlasManager.SetSpriteName(sprite_Head, Source.equipmentPrototype.Icon);
		AtlasManager.SetSpriteName(sprite_Type,Source.equipmentPrototype.TypeIcon);
		label_Level.text = "" + Source.StrengLevel;
		label_Name.text = Utilities.GetQualityColorStr(Source.equipmentPrototype.Quality) + Source.equipmentPrototype.Name;
		label_Zizhi.text = "" +Source.equipmentPrototype.Quality;
		label_Pingzhi.text = "" + Source.equipmentPrototype.Aptitude;

		// Hidden here and switched on again only in sell mode.
		Utilities.SetObjIsActive(sprite_Sell.gameObject,false);

		switch (currEquipSellType)
		{
			case EnumEquipSellUICellType.equipSell:
				// The checkbox reflects list membership, so a cell rebuilt for an item picked
				// earlier comes back ticked.
				if(equipsModule.sellEquipList.Contains(Source.EquipId))
				{
					SetShowCheck();
				}
				else
				{
					SetDisableCheck();
				}				
				label_Silver.text = "" + Source.SellCost;
				Utilities.SetObjIsActive(sprite_Sell.gameObject,true);
				break;
			case EnumEquipSellUICellType.equipMelt:
			case EnumEquipSellUICellType.equipRebirt:
				if(equipsModule.meltEquipList.Contains(Source.EquipId))
				{
					SetShowCheck();
				}
				else
				{
					SetDisableCheck();
				}
				// Melt and rebirth rows show no price.
				label_Silver.text = "";
				break;
		}

		// Keys come from the prototype's property table, but values are read from the item's own
		// dicProperty and dicRefine.
		List<int> proList = new List<int>(Source.equipmentPrototype.dicProperty.Keys);
		
		int num = proList.Count;
		// Only the first two keys in dictionary order are shown: with keys {a, b, c}, a and b fill
		// the two panels and c is dropped; with one key the second panel is hidden, with none both
		// are.
		for (int i = 0; i <	2; ++i) {
			if(i>=num) // 判断当前是否有脚本内容
			{
				panel_Prop[i].SetActive (false);
				continue;
			}

			panel_Prop[i].SetActive (true);
			int key = proList[i];
			label_PropName[i].text = LanguageManager.Instance.GetText(key);
			if(Source.dicRefine.ContainsKey(key))
			{
				// Base value plus refine bonus, cut to an integer: 10.7 + 3.5 = 14.2 shows "14".
				label_PropValue[i].text = "" + ((int)(Source.dicProperty[key]+Source.dicRefine[key]));
			}
			else
			{
				label_PropValue[i].text =  "" + (int)Source.dicProperty[key];
			}
		}
	}


	#endregion

	#endregion

	#region EventHandler
	/// <summary>
	/// 小头像响应方法
	/// </summary>
	private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2) {

		// Only sell mode opens the info screen; melt does nothing and any other mode returns.
		switch (currEquipSellType) {
			case EnumEquipSellUICellType.equipSell:
				UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoUI,EnumEquipUIListType.equipList);
				EquipInfoUI theInfo = UIManager.Instance.GetUI<EquipInfoUI>(EnumUIType.theEquipInfoUI);
				theInfo.SetEquipInfoUIData(Source,EnumUIType.theItemSellUI);
				break;
			case EnumEquipSellUICellType.equipMelt:
				break;
			default:
				return;
		}
	}


	private void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2) {
		// Flips the box and then calls the handler directly, so a row click changes the lists just
		// as ticking the box does.
		checkBox_Select.isChecked = checkBox_Select.isChecked ? false : true;
		CheckOnFrameCheckbox(obj, args, param1, param2);
	}

	#region CheckOnFrameCheckbox
	/// <summary>
	/// 复选框状态响应
	/// </summary>
	private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2) {
		GameDebug.Log("checkBox_Select = " + checkBox_Select.isChecked);

		switch (currEquipSellType) {
			case EnumEquipSellUICellType.equipSell:
				if(checkBox_Select.isChecked)
				{
					// The Contains check keeps an id from being added twice.
					if(!equipsModule.sellEquipList.Contains(Source.EquipId))
					{
						equipsModule.sellEquipList.Add(Source.EquipId);
					}
				}
				else
				{
					equipsModule.sellEquipList.Remove(Source.EquipId);
				}
				TheItemSellUIManager theItemSell = UIManager.Instance.GetUI<TheItemSellUIManager>(EnumUIType.theItemSellUI);
				theItemSell.CalcSellList();
				break;
			case EnumEquipSellUICellType.equipMelt:
				if(checkBox_Select.isChecked)
				{
					// With five ids already picked, the refusal message is shown and the box
					// unticked without adding; e.g. a sixth tick leaves the count at 5.
					if(equipsModule.meltEquipList.Count>=5)
					{
						UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30133));
						checkBox_Select.isChecked = false;
					}
					else if(!equipsModule.meltEquipList.Contains(Source.EquipId))
					{
						equipsModule.meltEquipList.Add(Source.EquipId);
					}
				}
				else
				{
					equipsModule.meltEquipList.Remove(Source.EquipId);
				}			
				MeltChoseUIManager meltChose = UIManager.Instance.GetUI<MeltChoseUIManager>(EnumUIType.theMeltChoseUI);
				// Passes the current count and the cap of 5 so the melt-choice screen can show
				// e.g. "3/5".
				meltChose.SetSelectNum(equipsModule.meltEquipList.Count,5);
				break;
			case EnumEquipSellUICellType.equipRebirt:
				if(checkBox_Select.isChecked)
				{
					// Rebirth allows one item: once one id is in meltEquipList, any further tick
					// is refused and unticked.
					if(equipsModule.meltEquipList.Count>=1)
					{
						UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30134));
						checkBox_Select.isChecked = false;
					}
					else if(!equipsModule.meltEquipList.Contains(Source.EquipId))
					{
						equipsModule.meltEquipList.Add(Source.EquipId);
					}
				}
				else
				{
					equipsModule.meltEquipList.Remove(Source.EquipId);
				}			
				MeltChoseUIManager meltRebirtChose = UIManager.Instance.GetUI<MeltChoseUIManager>(EnumUIType.theMeltChoseUI);
				meltRebirtChose.SetSelectNum(equipsModule.meltEquipList.Count,1);
				break;
			default:
				return;
		}
	}


	public void SetDisableCheck()
	{
		checkBox_Select.isChecked = false;
	}

	public void SetShowCheck()
	{
		checkBox_Select.isChecked = true;
	}

	/// <summary>
	/// Ticks the box and returns true with the item's id only when its prototype quality equals the
	/// given value; otherwise equipId stays 0 and false is returned. The id is handed out through
	/// equipId and not added to a list here.
	/// </summary>
	public bool SetStarCheck(int quality,out long equipId)
	{
		equipId = 0;
		if(Source.equipmentPrototype.Quality == quality)
		{
			equipId = Source.EquipId;
			checkBox_Select.isChecked = true;
			return true;
		}
		return false;
	}

	#endregion

	#endregion

}
