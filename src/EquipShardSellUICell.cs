/*
 * Shows one stack of equipment shards in the sell list and mirrors its checkbox into
 * EquipsModule.sellEquipShardList. Assigning Source redraws the cell, including a silver price
 * summed from the compose prototype's sale prices times the stack size, and the type icon of the
 * equipment the shards build. Ticking or unticking adds or removes the shard id and asks the item
 * sell screen to recalculate its totals.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 装备碎片可允许出售单元
/// </summary>
public class EquipShardSellUICell : ListItemBase {

	#region 属性
	private EquipsModule equipsModule; //装备栏模块类

	
	#region ui属性
	public UIButton button_Head; //button_小头像----点击

	public UISprite sprite_HeadBack; //sprite_小头像背景框
	public UISprite sprite_Head; //sprite_小头像
	public UILabel label_Name; //label_碎片名称
	public UILabel label_Num; //label_碎片数量
	public UILabel label_Desc; //label_碎片描述
	public UILabel label_Silver; //label_出售价格
	public UISprite sprite_Type; //物品类型
	public UICheckbox checkBox_Select; //checkBox_勾选状态
	#endregion

	
	private EquipShardItemData source;
	/// <summary>
	/// The setter calls Show at once, and Show reads equipsModule, so Awake must have run before
	/// Source is assigned.
	/// </summary>
	public EquipShardItemData Source
	{
		get{return source;}
		set
		{
			source = value;
			Show();
		}
	}

	#endregion

	#region 方法

	void Awake() {
		equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
		
		UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick,
		                                ButtonOnClick_Head, null, null);
		// The click handler and ButtonComplete both point to CheckOnFrameCheckbox; since it adds
		// only when absent and removes on untick, running it more than once for one state leaves
		// the list unchanged.
		UIManager.SetButtonEventHandler(checkBox_Select.gameObject, EnumButtonEvent.OnClick,
		                                CheckOnFrameCheckbox, null, null);
		checkBox_Select.ButtonComplete = CheckOnFrameCheckbox;
	}

	#region Show
	private void Show() {
		AtlasManager.SetSpriteName(sprite_HeadBack, source.equipmentComposePrototype.BackIcon1);
		AtlasManager.SetSpriteName(sprite_Head, source.equipmentComposePrototype.Icon);
		label_Name.text = Utilities.GetQualityColorStr(source.equipmentComposePrototype.Quality) + source.equipmentComposePrototype.Name;
		label_Num.text = "" + source.Num;
		label_Desc.text = source.equipmentComposePrototype.Desc;
		// A shard already picked earlier comes back ticked when the cell is rebuilt.
		if(equipsModule.sellEquipShardList.Contains(Source.ShardId))
		{
			SetShowCheck();
		}
		else
		{
			SetDisableCheck();
		}
		
		// Only silver entries count: a silver price of 20 with Num 3 gives 60; other currencies in
		// dicSalePrice are ignored.
		int sliverCost = 0;
		foreach(var price in source.equipmentComposePrototype.dicSalePrice)
		{
			if(price.Key == (int)EnumBaseProperties.Silver)
			{
				sliverCost += price.Value * source.Num;
			}
		}
		label_Silver.text = "" + sliverCost;

		// The type icon comes from the equipment the shard composes into, looked up by TargetId.
		EquipmentPrototype equipProto = PrototypeManager.Instance.GetPrototype<EquipmentPrototype>(source.equipmentComposePrototype.TargetId);
		AtlasManager.SetSpriteName(sprite_Type,equipProto.TypeIcon);
	}

	#endregion

	#endregion

	#region EventHandler
	/// <summary>
	/// 小头像响应方法
	/// </summary>
	private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2) {
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoUI,EnumEquipUIListType.equipSoulList);
		EquipInfoUI theInfo = UIManager.Instance.GetUI<EquipInfoUI>(EnumUIType.theEquipInfoUI);
		// The info screen shows the target equipment built from this shard, not the shard itself.
		theInfo.SetEquipInfoUIData(EquipItemData.GetEquipItemData(source.equipmentComposePrototype.TargetId),EnumUIType.theItemSellUI);
	}

	#region CheckOnFrameCheckbox

	public void SetDisableCheck()
	{
		checkBox_Select.isChecked = false;
	}
	
	public void SetShowCheck()
	{
		checkBox_Select.isChecked = true;
	}
	/// <summary>
	/// 复选框状态响应
	/// </summary>
	private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2) {
		GameDebug.Log("checkBox_Select = " + checkBox_Select.isChecked);
		
		if(checkBox_Select.isChecked)
		{
			if(!equipsModule.sellEquipShardList.Contains(Source.ShardId))
			{
				equipsModule.sellEquipShardList.Add(Source.ShardId);
			}
		}
		else
		{
			equipsModule.sellEquipShardList.Remove(Source.ShardId);
		}
		TheItemSellUIManager theItemSell = UIManager.Instance.GetUI<TheItemSellUIManager>(EnumUIType.theItemSellUI);
		theItemSell.CalcSellList();
	}

	#endregion

	#endregion

}
