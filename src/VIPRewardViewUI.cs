/*
 * Shows VIP progress toward the next level and a scrollable list with one row per VIP prototype.
 * OnLoad gets the recharge and VIP modules and caches the row prefab. OnLoadData draws the
 * progress header, then rebuilds the list and scrolls it past the rows for levels already reached.
 * SetUI can record a window type in openType; closing then opens that window instead of only
 * closing this one.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// VIP奖励UI.
/// </summary>
public class VIPRewardViewUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Recharge;
    public UISprite sprite_Vip;
    public UISprite sprite_NextVip;
    public UISlider slider_Vip;
    public UILabel label_Vip;
    public UILabel label_Money;

    public UIPanel panel_List;

    /// <summary>
    /// cell.
    /// </summary>
    private GameObject objCell;

    /// <summary>
    /// 充值模块
    /// </summary>
    private RechargeModule rechargeModule;

    /// <summary>
    /// VIP模块
    /// </summary>
    private VipModule vipModule;
     
	/// <summary>
	/// 特殊功能打开方式UI
	/// </summary>
	public EnumUIType openType = EnumUIType.none;

    /// <summary>
    /// 界面类型.
    /// </summary>
    /// <returns>The user interface type.</returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theVIPRewardViewUI;
    }

    /// <summary>
    /// 加载UI.
    /// </summary>
    protected override void OnLoad()
    {
        rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheVIPUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null);
        UIManager.SetButtonEventHandler(button_Recharge.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Recharge, null);

        base.OnLoad();
    }

    /// <summary>
    /// 充值点击事件.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Recharge(ButtonScript obj, object args, object param1, object param2)
    {
        rechargeModule.SendRechargeInfoDataMessage(true, false);
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    /// <summary>
    /// 设置UI.
    /// </summary>
    /// <param name="uiParams">Ti params.</param>
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // The first parameter is unboxed as EnumUIType; with no parameters, openType keeps
            // whatever value it already had.
            openType = (EnumUIType)uiParams[0];
        }

        base.SetUI(uiParams);
    }
    /// <summary>
    /// 加载数据.
    /// </summary>
    protected override void OnLoadData()
    {
        Show();
        RefreshVipRewardViewList(null);

        base.OnLoadData();
    }

    /// <summary>
    /// 释放数据.
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// 展示.
    /// </summary>
    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Vip, vipModule.GetVipSpriteName());

        VIPPrototype VIPModel=vipModule.GetNextVIPPrototype();
        // No next prototype means the top level: the bar is full, both sides of the label show the
        // current price, the remaining money is 0, and the next-level sprite repeats the current
        // one.
        if (VIPModel == null)
        {
            label_Vip.text = vipModule.GetCurVIPPrototype().price+ "/" + vipModule.GetCurVIPPrototype().price;
            slider_Vip.sliderValue = 1;
            label_Money.text = "0";
            AtlasManager.SetSpriteName(sprite_NextVip, vipModule.GetVipSpriteName());
        }
        else
        {
            label_Vip.text = rechargeModule.PayTotal+"/" +VIPModel.price;
            // Float casts keep the fraction, where integer division would give 0: paying 300
            // toward 500 gives 0.6 and a remaining amount of 200.
            slider_Vip.sliderValue =(float) rechargeModule.PayTotal/(float) VIPModel.price;
            label_Money.text = String.Empty+(VIPModel.price - rechargeModule.PayTotal);
            AtlasManager.SetSpriteName(sprite_NextVip, vipModule.GetNextVipSpriteName());
        }
       
    }


    /// <summary>
    /// 关闭按钮事件.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
		// If a window type came in through SetUI, that window is opened through OpenMutexUI
		// instead of calling CloseMutexUI for this one.
		if (openType != EnumUIType.none)
		{
			//全屏背景UI设置
			UIManager.Instance.OpenMutexUI(true, openType);
		}
		else
		{
			UIManager.Instance.CloseMutexUI(GetUIType());
		}
    }

    

    /// <summary>
    /// 刷新VIP奖励查看列表.
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void RefreshVipRewardViewList(Notification notify)
    {
        ClearVipRewardViewListItem();

        UIDraggablePanel drag_panel = panel_List.GetComponent<UIDraggablePanel>();

        //设置拖拽区间
        drag_panel.SetDragAmount(0, 0, false);
         

        // Rows step down 365 units from y=-2: -2, -367, -732 and so on.
        float posY = -2f;
        float contentPos = 0;
        int tempLevel = 0;

        foreach (KeyValuePair<int, VIPPrototype> kvp in vipModule.GetVIPPrototypeDic())
        {
            GameObject cell = NGUITools.AddChild(panel_List.gameObject, objCell);
            VIPRewardViewUICell cellScript = cell.GetComponent<VIPRewardViewUICell>();

            cellScript.Source = kvp.Value;
            cell.transform.localPosition = new Vector3(0, posY, 0);
            posY -= 365;

            // contentPos grows by 365 once per row while tempLevel is below the player's VIP
            // level, so at level 3 with at least 3 prototypes it reaches 1095, three rows' height.
            if (vipModule.GetVipLevel() > tempLevel)
            {
                tempLevel++;
                contentPos += 365;
            }
             
        }
        // At level 0 contentPos stays 0 and the panel is not moved; otherwise it is moved up by
        // contentPos, so the first contentPos/365 rows scroll out of view.
        if (contentPos > 0)
        {
            Vector3 panelpos = drag_panel.transform.localPosition;
            Vector3 dragpanelpos = new Vector3(panelpos.x, panelpos.y + contentPos, panelpos.z);

            drag_panel.SetDragPanelPos(dragpanelpos);
        }
    }

    /// <summary>
    /// 清除VIP奖励查看列表物品.
    /// </summary>
    private void ClearVipRewardViewListItem()
    {
        VIPRewardViewUICell[] AllRewardCells = panel_List.GetComponentsInChildren<VIPRewardViewUICell>();
        for (int i = 0; i < AllRewardCells.Length; i++)
        {
            // Old rows are destroyed at once so the rebuild that follows in the same call does not
            // find them.
            GameObject.DestroyImmediate(AllRewardCells[i].gameObject);
        }
    }

}
