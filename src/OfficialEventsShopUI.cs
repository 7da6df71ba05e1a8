/*
 * Drives the event shop screen: the SoulJade balance, free refreshes or refresh-item count, a
 * countdown to the next automatic reload, and a vertical list of OfficialEventsShopUICell rows
 * built from officialEventsModule.officialEventsShopData. Every request (get, three kinds of
 * refresh, and buy) goes out as a "shop" notification. Every reply arrives at
 * ResponseOfficialEventsShopData, which stores it in the module and then calls Show and
 * RefreshEventShopList. Show registers a fresh countdown each time, and its expiry sends a get
 * request, so the screen reloads itself while open. Each rebuild scrolls back to the top unless a
 * buy saved the position first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 盛世福利――――精彩活动 商店界面
/// </summary>
public class OfficialEventsShopUI : BaseUI
{
    /// <summary>
    /// Sent by member name through ToString, so renaming a member changes the shopType string the
    /// request carries.
    /// </summary>
    public enum EnumOfficialEventsShopDataType : int
    {
        buy,            // 请求购买物品
        refresh,        // 请求刷新魂玉商店列表
        itemRefresh,    // 请求刷新魂玉商店列表，消耗对应物品
        goldRefresh,    // 请求刷新魂玉商店列表，消耗元宝
        get,            // 请求当前的魂玉商店列表
    }

    #region 组件定义
    public UIButton button_Melt;
    public UIButton button_Refresh;
    public UILabel label_SoulJade;      // 魂玉数量
    public UILabel label_RefreshTips;
    public UILabel label_RefreshNum;    // 刷新次数
    public UILabel label_CountDownTime;
    public UIPanel panel_List;

    private GameObject objShopCell;

    private OfficialEventsModule officialEventsModule;
    private BagModule bagModule;
    private UIDraggablePanel dragPanel;
    #endregion

    #region 私有变量定义

    /// <summary>
    /// Set by RememberThisScrollViewPosition before a buy and cleared only by the refresh button.
    /// Later reloads, including countdown ones, therefore also restore the saved position.
    /// </summary>
    private bool isRememberPostion = false;
    
    /// <summary>
    /// 刷新倒计时定时器ID
    /// </summary>
    public int countDownId = -1;
    /// <summary>
    /// 打开界面是否检测需要花费刷新金币
    /// </summary>
    bool isNeedCoinFresh = true;
    /// <summary>
    /// 记录拖动表的原坐标
    /// </summary>
    Vector3 dragSrcPos = Vector3.zero;
    /// <summary>
    /// 记录面板的原始坐标
    /// </summary>
    Vector3 scrollViewPosition = Vector3.zero;
    /// <summary>
    /// 记录面板原始显示范围
    /// </summary>
    Vector4 scrollViewClipRange = Vector4.zero;
    #endregion

    #region 基类方法
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsShopUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        objShopCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheJingCaiHuoDong_ShangDianUICell") as GameObject;

        dragPanel = panel_List.GetComponent<UIDraggablePanel>();
        // Captured once so each rebuild can scroll the list back to the top.
        dragSrcPos = dragPanel.transform.localPosition;
        UIManager.SetButtonEventHandler(button_Melt.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Melt, null, null);
        UIManager.SetButtonEventHandler(button_Refresh.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refresh, null, null);
        MessageController.Instance.AddNotification("shop", ResponseOfficialEventsShopData);

        base.OnLoad();
    }

    void EventShopDataCountDownComplete(object obj, CountDownTimeEventArgs args)
    {
        // No timer counts as active until the reply's Show registers a new one.
        countDownId = -1;
        //请求数据
        SendOfficialEventsShopDataMessage(EnumOfficialEventsShopDataType.get, string.Empty);
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        RefreshEventShopList(null);
        base.OnLoadData();
    }

    protected override void OnUpdate(float deltaTime)
    {
        //定时器判断
        if (countDownId != -1)
        {
            // Updated every frame, but only while a timer is registered.
            label_CountDownTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(countDownId);
        }
        base.OnUpdate(deltaTime);
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("shop", ResponseOfficialEventsShopData);
        base.OnRelease();
    }
    #endregion

    #region 界面显示信息与响应事件
    /// <summary>
    /// 界面初始化显示的信息
    /// </summary>
    private void Show()
    {
        

        // 显示魂玉数量
        label_SoulJade.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.SoulJade);
        // 刷新次数
        if (officialEventsModule.officialEventsShopData.RefreshCount > 0)
        {
            // With free refreshes left, the label shows that count. Otherwise it shows how many of
            // item 101731 the bag holds, the same order in which the refresh button spends them.
            label_RefreshTips.text = "免费刷新次数";
            label_RefreshNum.text = string.Empty + officialEventsModule.officialEventsShopData.RefreshCount;
        }
        else
        {
            label_RefreshTips.text = "拥有刷新令";
            label_RefreshNum.text = string.Empty + bagModule.GetPropsDataItemNum(101731);
        }
        //显示时间
        CountDownTimeModule.Instance.RemoveCountDownTime(countDownId);
        // The previous timer is removed before a new one is registered. The wait is CDTime plus 5
        // seconds, so CDTime 60 reloads after 65.
        countDownId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_Second,
                    officialEventsModule.officialEventsShopData.CDTime + 5, EventShopDataCountDownComplete);
        label_CountDownTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(countDownId);
    }

    /// <summary>
    /// 熔炼按钮响应
    /// </summary>
    private void ButtonOnClick_Melt(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltUI, true);
    }

    /// <summary>
    /// 刷新按钮响应
    /// </summary>
    private void ButtonOnClick_Refresh(ButtonScript obj, object args, object param1, object param2)
    {
        // A refresh shows the new list from the top, so any position saved by a buy is dropped.
        ClearThisScrollViewPosition();
        //消耗免费次数
        if (officialEventsModule.officialEventsShopData.RefreshCount > 0)
        {
            SendOfficialEventsShopDataMessage(EnumOfficialEventsShopDataType.refresh, string.Empty);
        }
        //消耗物品
        else if (bagModule.GetPropsDataItemNum(101731) > 0)
        {
            SendOfficialEventsShopDataMessage(EnumOfficialEventsShopDataType.itemRefresh, string.Empty);
        }
        //消耗元宝
        else
        {
            // Only the first gold refresh in this UI instance opens the confirmation box. The flag
            // is cleared as the box opens, so later gold refreshes send at once.
            if (isNeedCoinFresh)
            {
                isNeedCoinFresh = false;
                UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30148), (a, b, c, d) =>
                {
                    SendOfficialEventsShopDataMessage(EnumOfficialEventsShopDataType.goldRefresh, string.Empty);
                });
            }
            else
            {
                SendOfficialEventsShopDataMessage(EnumOfficialEventsShopDataType.goldRefresh, string.Empty);
            }
        }
    }

    /// <summary>
    /// 刷新精彩活动商店列表
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshEventShopList(Notification notify)
    {
        // Rows are 55 apart from y 80: 80, 25, -30 and so on.
        int cellYPos = 80;
        // Old rows are destroyed immediately, so they are gone before new rows are added and
        // before the panel is moved.
        ClearEventShopListItem();
        dragPanel.SetDragPanelPos(dragSrcPos);

        foreach (OfficialEventsSellItemData data in officialEventsModule.officialEventsShopData.ItemsList)
        {
            GameObject sell = NGUITools.AddChild(panel_List.gameObject, objShopCell);
            OfficialEventsShopUICell sellCell = sell.GetComponent<OfficialEventsShopUICell>();
            sellCell.Source = data;
            sell.transform.localPosition = new Vector3(0, cellYPos, 0);
            cellYPos += -55;
        }

        //面板位置恢复
        if (isRememberPostion)
        {
            // Restores the position and clip range saved before a buy, overriding the reset to
            // dragSrcPos above.
            panel_List.transform.localPosition = scrollViewPosition;
            panel_List.clipRange = scrollViewClipRange;
        }
    }

    /// <summary>
    /// 清除物品列表
    /// </summary>
    private void ClearEventShopListItem()
    {
        // Only objects that carry OfficialEventsShopUICell are removed; other children of the
        // panel stay.
        OfficialEventsShopUICell[] items = panel_List.GetComponentsInChildren<OfficialEventsShopUICell>();
        for (int i = 0; i < items.Length; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
    }
    #endregion

    #region Send与Response消息处理
    /// <summary>
    /// 请求精彩活动商店数据
    /// </summary>
    /// <param name="type"></param>
    /// <param name="itemId"></param>
    public void SendOfficialEventsShopDataMessage(EnumOfficialEventsShopDataType type, string itemId)
    {
        Notification notify = new Notification("shop", this, null);
        notify["notification_connect_ui"] = true;
        // itemID is empty for every type except buy, where the row passes its item id as text.
        notify["itemID"] = itemId;
        notify["shopType"] = type.ToString();
        notify.Send();
    }

    /// <summary>
    /// 这里处理精彩活动商店数据响应
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseOfficialEventsShopData(Notification notify)
    {
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        officialEventsModule.LoadOfficialEventsShopData(dic);
        Show();
        RefreshEventShopList(null);
    }
    #endregion

    #region Update界面信息
    /// <summary>
    /// 记录刷新前的位置
    /// </summary>
    public void RememberThisScrollViewPosition()
    {
        isRememberPostion = true;
        scrollViewPosition = panel_List.transform.localPosition;
        scrollViewClipRange = panel_List.clipRange;
    }

    /// <summary>
    /// 清除记录
    /// </summary>
    public void ClearThisScrollViewPosition()
    {
        isRememberPostion = false;
        scrollViewPosition = Vector3.zero;
        scrollViewClipRange = Vector4.zero;
    }
    #endregion
}
