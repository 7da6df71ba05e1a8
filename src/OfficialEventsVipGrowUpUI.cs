/*
 * Screen for the VIP growth offer: buy and recharge buttons plus a vertical list with one cell per
 * VIPGrowthPrototype from table 1079. Buying sends a "vipGrow" request. The "vipGrow" reply is
 * stored in OfficialEventsModule, after which Show switches to the bought state and the list is
 * rebuilt. Once bought, the list scrolls to the first reward not yet in the module's RewardList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfficialEventsVipGrowUpUI : BaseUI
{
    public void SendOfficialEventsVipGrowDataMessage(EnumOfficialEventsVipGrowDataType type, string rewardId)
    {
        // Sent under the same name OnLoad subscribes to, so the reply is handled by
        // ResponseOfficialEventsVipGrowdData.
        Notification notify = new Notification("vipGrow", this);
        notify["notification_connect_ui"] = true;
        notify["rewardID"] = rewardId;
        // The type is sent as its name, "buy" or "get", not as its number.
        notify["growType"] = type.ToString();
        notify.Send(true, true);
    }

    private void ResponseOfficialEventsVipGrowdData(Notification notify)
    {
        Dictionary<string, object> notifyData = notify.Content as Dictionary<string, object>;
        // The module is updated first because Show and the list rebuild both read
        // officialEventsVipGrowUpData.
        officialEventsModule.LoadOfficialEventsVipGrowUpData(notifyData);
        Show();
        RefreshEventVipGrowUpList(null);
    }

    public enum EnumOfficialEventsVipGrowDataType
    {
        buy = 0,
        get = 1,
    }
    public UIButton button_Recharge;
    public UIButton button_Buy;
    public UIButton button_Already;
    public UISprite sprite_Money;
    public UILabel label_Money;
    public UIPanel panel_List;

    private GameObject objGrowUpCell;
    private OfficialEventsModule officialEventsModule;
    public Dictionary<int, VIPGrowthPrototype> vipGrowthPrototypeDic;

    #region 系统函数
    public OfficialEventsVipGrowUpUI() : base() { }
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsVipGrowUpUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();

        objGrowUpCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheJingCaiHuoDong_ChengZhangUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Recharge.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Recharge, null, null);
        UIManager.SetButtonEventHandler(button_Buy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Buy, null, null);

        MessageController.Instance.AddNotification("vipGrow", ResponseOfficialEventsVipGrowdData);

        // The list is built in this dictionary's enumeration order, which also sets the scroll
        // index.
        vipGrowthPrototypeDic = PrototypeManager.Instance.GetPrototypeTable<VIPGrowthPrototype>(1079);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }


    protected override void OnLoadData()
    {
        Show();

        RefreshEventVipGrowUpList(null);

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("vipGrow", ResponseOfficialEventsVipGrowdData);

        base.OnRelease();
    }
    #endregion

    #region 按钮事件
    private void ButtonOnClick_Recharge(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true, false);
    }

    private void ButtonOnClick_Buy(ButtonScript obj, object args, object param1, object param2)
    {
        // No buy request is sent once the module reports the offer bought.
        if (officialEventsModule.officialEventsVipGrowUpData == null || !officialEventsModule.officialEventsVipGrowUpData.IsBuy)
        {
            SendOfficialEventsVipGrowDataMessage(EnumOfficialEventsVipGrowDataType.buy, string.Empty);
        }
    }
    #endregion

    private void Show()
    {
        // When not bought nothing is changed, so the controls keep their current visibility.
        if (officialEventsModule.officialEventsVipGrowUpData != null && officialEventsModule.officialEventsVipGrowUpData.IsBuy)
        {
            button_Already.gameObject.SetActive(true);
            button_Buy.gameObject.SetActive(false);

            sprite_Money.gameObject.SetActive(false);
            label_Money.gameObject.SetActive(false);
        }
    }
    private void RefreshEventVipGrowUpList(Notification notify)
    {
        bool isNeedCheck = false;
        int index = 0;
        int countIndex = 0;
        // Cells stack downward 65 units apart from y = 65, so index 3 sits at 65 - 195 = -130.
        float cellPosY = 65f;
        ClearEventVipGrowUpListItem();
        foreach (KeyValuePair<int, VIPGrowthPrototype> itemData in vipGrowthPrototypeDic)
        {
            GameObject childObj = NGUITools.AddChild(panel_List.gameObject, objGrowUpCell);
            OfficialEventsVipGrowUpUICell cell = childObj.GetComponent<OfficialEventsVipGrowUpUICell>();
            cell.Source = itemData.Value;
            childObj.transform.localPosition = new Vector3(0, cellPosY, 0);
            cellPosY += -65f;
        }

        //归位
        panel_List.GetComponent<UIDraggablePanel>().ResetPosition();

        if (officialEventsModule.officialEventsVipGrowUpData != null && officialEventsModule.officialEventsVipGrowUpData.IsBuy)
        {
            foreach (KeyValuePair<int, VIPGrowthPrototype> itemData in vipGrowthPrototypeDic)
            {
                // index counts prototypes in the order the cells were laid out, so countIndex is
                // the row of the first unclaimed reward.
                if (!officialEventsModule.officialEventsVipGrowUpData.RewardList.Contains(itemData.Value.PrototypeId))
                {
                    isNeedCheck = true;
                    countIndex = index;
                    break;
                }
                index++;
            }
        }

        GameDebug.Log("index:" + countIndex);
        // Nothing scrolls if the offer is not bought or every reward is already claimed.
        if (isNeedCheck)
        {
            UIDraggablePanel uiPanel = panel_List.GetComponent<UIDraggablePanel>();
            Vector3 taPos = uiPanel.transform.localPosition;
            // Panel and clip move 65 per row in opposite directions: for countIndex 2 the panel
            // goes to y = 122 and the clip center to y = -121, keeping the 270 by 178 window fixed
            // on screen.
            float _y = -8f + 65f * countIndex;
            float clipPanelY = 9f - 65f * countIndex;
            uiPanel.panel.clipRange = new Vector4(-1, clipPanelY, 270f, 178f);
            panel_List.transform.localPosition = new Vector3(taPos.x, _y, taPos.z);
        }
    }

    private void ClearEventVipGrowUpListItem()
    {
        // DestroyImmediate removes old cells at once, so the rebuilt list holds only new cells.
        OfficialEventsVipGrowUpUICell[] cells = panel_List.GetComponentsInChildren<OfficialEventsVipGrowUpUICell>();
        for (int index = 0; index < cells.Length; index++)
        {
            GameObject.DestroyImmediate(cells[index].gameObject);
        }//end for
    }
}
