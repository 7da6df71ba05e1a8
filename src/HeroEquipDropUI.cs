/*
 * Shows where a hero shard or an equipment shard can be obtained. The header shows the shard's
 * compose prototype, and below it is a scrolling list with one stage cell per entry in that
 * prototype's drop-stage dictionary. A caller first lets OnLoad fetch the PVE module and the cell
 * prefab. It then calls SetHeroDropUIData or SetEquipDropUIData, which stores the shard and the
 * opening screen, fills the header, and rebuilds the list. The stored opening screen is read later
 * by the close button to decide which screen to reopen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroEquipDropUI : BaseUI
{	
	/// <summary>
	/// Only one of these is filled per opening: SetHeroDropUIData sets the hero shard,
	/// SetEquipDropUIData the equipment shard, and each path reads only its own field.
	/// </summary>
	HeroShardItemData heroShardItemData;
    EquipShardItemData equipShardItemData;

	public UIPanel panel_FuBenList;
	
	/// <summary>
	/// Cell prefab loaded once in OnLoad and cloned under panel_FuBenList for every drop stage.
	/// </summary>
	UnityEngine.GameObject objFuBenCell;
	
	public UIButton button_Close;
	
	public UISprite sprite_Icon;
	public UISprite sprite_HeadBack;
	public UILabel label_Name;
	public UILabel label_Desc;
	public UILabel label_StarNum;

	public UILabel lable_DropDefault;

	private PVEModule pveModule;

    /// <summary>
    /// Which screen opened this UI, read by the close button to decide what to reopen; stays none
    /// until a Set...DropUIData call.
    /// </summary>
    private EnumUIType openType = EnumUIType.none;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theHeroEquipDropUI;
    }

	protected override void OnLoad ()
	{
		// Both lookups must be done before SetHeroDropUIData or SetEquipDropUIData is called,
		// because the list refresh uses pveModule and objFuBenCell.
		pveModule = ModuleManager.Instance.GetModule<PVEModule>();
		objFuBenCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuBenUICell") as GameObject;
		
		UIManager.SetButtonEventHandler(button_Close.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Close);
		
		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		base.OnLoadData();
	}
	
	protected override void OnRelease()
	{
		base.OnRelease();
	}

    /// <summary>
    /// Fills the header from the hero compose prototype, then rebuilds the stage list; the null
    /// argument only satisfies the refresh method's notification-handler signature, which the
    /// method does not read.
    /// </summary>
    public void SetHeroDropUIData(HeroShardItemData source,EnumUIType openType)
    {
        this.heroShardItemData = source;
        this.openType = openType;

        ShowHeroInfo();
        RefreshHeroFuBenList(null);
    }

	public void SetEquipDropUIData(EquipShardItemData source, EnumUIType openType)
	{
		this.equipShardItemData = source;
        this.openType = openType;

		ShowEquipInfo ();
	    RefreshEquipFuBenList(null);
	}

	/// <summary>
	/// 关闭按钮
	/// </summary>
	private void ButtonOnClick_Close (ButtonScript obj , System.Object args , object param1 , object param2)
	{
        // Only the hero and equipment screens are handled, each reopened on its soul list; for any
        // other value, including the default none, the click does nothing.
        switch (openType)
        {
            case EnumUIType.theHeroUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUI, EnumHeroUIListType.heroSoulList);
                break;
            case EnumUIType.theEquipUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI, EnumEquipUIListType.equipSoulList);
                break;
        }
	}

	void ShowHeroInfo ()
	{
		AtlasManager.SetSpriteName (sprite_Icon, heroShardItemData.heroComposePrototype.Icon);
		AtlasManager.SetSpriteName (sprite_HeadBack, heroShardItemData.heroComposePrototype.BackIcon1);

		// The name is prefixed with the quality color string, and the same Quality number is shown
		// as the star count.
		label_Name.text = Utilities.GetQualityColorStr (heroShardItemData.heroComposePrototype.Quality) + heroShardItemData.heroComposePrototype.Name;
		label_Desc.text = heroShardItemData.heroComposePrototype.Desc;
		label_StarNum.text = "" + heroShardItemData.heroComposePrototype.Quality;
	}

	void ShowEquipInfo()
	{
		AtlasManager.SetSpriteName (sprite_Icon, equipShardItemData.equipmentComposePrototype.Icon);
		AtlasManager.SetSpriteName (sprite_HeadBack, equipShardItemData.equipmentComposePrototype.BackIcon1);
		
		label_Name.text = Utilities.GetQualityColorStr (equipShardItemData.equipmentComposePrototype.Quality) + equipShardItemData.equipmentComposePrototype.Name;
		label_Desc.text = equipShardItemData.equipmentComposePrototype.Desc;
		label_StarNum.text = "" + equipShardItemData.equipmentComposePrototype.Quality;
	}
	
	/// <summary>
	/// 刷新副本列表
	/// </summary>
	private void RefreshHeroFuBenList(Notification notify)
	{
		// Old cells are removed first so repeated calls do not stack cells left from a previous
		// shard.
		ClearHeroFubenListItem ();
		
		UIDraggablePanel dragPanel=panel_FuBenList.GetComponent<UIDraggablePanel>();
		// Resets the scroll position to its start before the new cells are placed.
		dragPanel.SetDragAmount(0f,0f,false);

		lable_DropDefault.gameObject.SetActive (false);
		
		// Cells are laid out top-down, 70 units apart, starting at y = 30: three stages land at
		// 30, -40 and -110.
		float y = 30f;
        foreach (KeyValuePair<int, int> dropStage in heroShardItemData.heroComposePrototype.dicDropStage)
		{
            GameObject cell = NGUITools.AddChild(panel_FuBenList.gameObject, objFuBenCell);
			PVEUICell FubenCell = cell.GetComponent<PVEUICell>();

            // Stage keys found in the module's big-level list use the module's data with flag
            // true; any other key gets a placeholder built from the key alone with flag false, so
            // every drop stage still gets a cell. The dictionary value is passed to the cell
            // unchanged.
            if (pveModule.GetPVEBigLevelList().ContainsKey(dropStage.Key))
            {
                PVEBigItemData pveBigItemData = pveModule.GetPVEBigItemData(dropStage.Key);
                FubenCell.SetPVEBigItemData(pveBigItemData, true,dropStage.Value);

            }
            else
            {
                PVEBigItemData pveBigItemData = new PVEBigItemData(dropStage.Key, 0, null);
                FubenCell.SetPVEBigItemData(pveBigItemData, false,dropStage.Value);
            }

			cell.transform.localPosition = new Vector3(0, y, 0);

			y += -70f;

		}

		// With no drop stages the loop adds nothing, and the default label, hidden above, is shown
		// instead.
		if(heroShardItemData.heroComposePrototype.dicDropStage.Count < 1)
		{
			lable_DropDefault.gameObject.SetActive (true);
		}
	}
	
	/// <summary>
	/// 清理页面副本显示信息
	/// </summary>
	private void ClearHeroFubenListItem()
	{
		PVEUICell[] fubenCells = panel_FuBenList.GetComponentsInChildren<PVEUICell>();
		for(int i = 0; i < fubenCells.Length; i++)
		{
			// DestroyImmediate removes the cells at once rather than at frame end, so they are
			// gone before the refresh adds new cells to the same panel.
			GameObject.DestroyImmediate(fubenCells[i].gameObject);
		}
	}

	/// <summary>
	/// 刷新副本列表副本
	/// </summary>
	private void RefreshEquipFuBenList(Notification notify)
	{
		// Same steps as RefreshHeroFuBenList, reading the equipment compose prototype's drop
		// stages instead.
		ClearEquipFubenListItem ();
		
		UIDraggablePanel dragPanel=panel_FuBenList.GetComponent<UIDraggablePanel>();
		dragPanel.SetDragAmount(0f,0f,false);

		lable_DropDefault.gameObject.SetActive (false);
		
		float y = 30f;
        foreach (KeyValuePair<int, int> dropStage in equipShardItemData.equipmentComposePrototype.dicDropStage)
		{
			GameObject cell = NGUITools.AddChild(panel_FuBenList.gameObject, objFuBenCell);
			PVEUICell FubenCell = cell.GetComponent<PVEUICell>();
			
			if (pveModule.GetPVEBigLevelList().ContainsKey(dropStage.Key))
			{
				PVEBigItemData pveBigItemData = pveModule.GetPVEBigItemData(dropStage.Key);
				FubenCell.SetPVEBigItemData(pveBigItemData, true,dropStage.Value);
				
			}
			else
			{
				PVEBigItemData pveBigItemData = new PVEBigItemData(dropStage.Key, 0, null);
				FubenCell.SetPVEBigItemData(pveBigItemData, false,dropStage.Value);
			}
			
			cell.transform.localPosition = new Vector3(0, y, 0);
			
			y += -70f;
			
		}

		if(equipShardItemData.equipmentComposePrototype.dicDropStage.Count < 1)
		{
			lable_DropDefault.gameObject.SetActive (true);
		}
	}
	
	/// <summary>
	/// 清理页面副本显示信息
	/// </summary>
	private void ClearEquipFubenListItem()
	{
		PVEUICell[] fubenCells = panel_FuBenList.GetComponentsInChildren<PVEUICell>();
		for(int i = 0; i < fubenCells.Length; i++)
		{
			GameObject.DestroyImmediate(fubenCells[i].gameObject);
		}
	}
}
