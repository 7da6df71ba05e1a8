/*
 * Drives the equipment screen, which has two tabbed lists: equipment and equipment shards. Each
 * list is a TableView whose row and count callbacks read equipList or equipShardList. OnLoad wires
 * the callbacks, buttons and message handlers, and SetUI may preselect the shard tab. OnLoadData
 * then calls SetCheckOnTabState, which swaps panels, resets scrolling, reloads that tab's data and
 * updates the slot-count label. Expand and compose requests go out as Notifications; their
 * responses update EquipsModule and refresh the label or list. Each subscription made in OnLoad is
 * removed in OnRelease.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipUIManager : BaseUI
{
    #region Data define

    /// <summary>
    /// Assigned in OnLoad. It is first read by tab switching and the button handlers, which run
    /// after loading.
    /// </summary>
    private EquipsModule equipsModule;

    /// <summary>
    ///  装备列表面板
    /// </summary>
    public UIPanel panel_EquipList;
    /// <summary>
    ///  装备碎片列表面板
    /// </summary>
    public UIPanel panel_EquipSoulList;
    //装备列表
    public ListItemBase equipTemplate;
    public TableView equipTableView;
    //装备碎片列表
    public ListItemBase equipShardTemplate;
    public TableView equipShardTabView;
    /// <summary>
    /// 装备列表
    /// </summary>
    public UICheckbox checkbox_EquipList;
    /// <summary>
    ///	装备碎片列表
    /// </summary>
    public UICheckbox checkbox_EquipSoulList;

    /// <summary>
    /// 扩充按钮
    /// </summary>
    public UIButton button_Expand;
    /// <summary>
    /// 分解按钮
    /// </summary>
    public UIButton button_Sell;

    /// <summary>
    /// 站位格子数
    /// </summary>
    public UILabel label_GuidNum;

    /// <summary>
    /// The scroll panels and their starting local positions are captured in OnLoad. Each tab switch
    /// restores them so the newly shown list starts from the top.
    /// </summary>
    private UIDraggablePanel dragEquipPanel;
    private Vector3 dragEquipSrcPos = Vector3.zero;
    private UIDraggablePanel dragEquipSoulPanel;
    private Vector3 dragEquipSoulSrcPos = Vector3.zero;

    /// <summary>
    /// 装备数据
    /// </summary>
    private List<EquipItemData> equipList;
    /// <summary>
    /// 装备碎片数据
    /// </summary>
    private List<EquipShardItemData> equipShardList;


    //碎片红点
    public UISprite sprite_Sign;
    public UILabel lable_Num;

    /// <summary>
    /// Notices for newly obtained equipment. They are refreshed in InitEquipListData and matched by
    /// templeteId in GetEquipItem.
    /// </summary>
    private List<NoticeData> newEquipList;

    /// <summary>
    /// Defaults to the equipment tab. SetUI may change it before OnLoadData applies it.
    /// </summary>
    private EnumEquipUIListType currListType = EnumEquipUIListType.equipList;

    #endregion

    #region UI event handle

        public override EnumUIType GetUIType()
        {
            return EnumUIType.theEquipUI;
        }

	protected override void OnLoad()
	{
        dragEquipPanel = panel_EquipList.GetComponent<UIDraggablePanel>();
        dragEquipSoulPanel = panel_EquipSoulList.GetComponent<UIDraggablePanel>();
        // Read before the user can drag, so these are the untouched starting positions.
        dragEquipSrcPos = dragEquipPanel.transform.localPosition;
        dragEquipSoulSrcPos = dragEquipSoulPanel.transform.localPosition;
        

        //装备列表
        equipTableView.itemForRowAtIndexPath = GetEquipItem;
        // The TableView pulls rows and counts through these callbacks. While the lists are null,
        // both counts are 0.
        equipTableView.numOfRows = (EquipNumOfRows);

        //装备碎片列表
        equipShardTabView.itemForRowAtIndexPath = GetEquipShardItem;
        equipShardTabView.numOfRows = (EquipShardNumOfRows);

        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

        //其他属性
        UIManager.SetButtonEventHandler(button_Expand.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Expand);
        UIManager.SetButtonEventHandler(button_Sell.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sell);
        //checkbox装备列表切换
        UIManager.SetButtonEventHandler(checkbox_EquipList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumEquipUIListType.equipList);
        UIManager.SetButtonEventHandler(checkbox_EquipSoulList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumEquipUIListType.equipSoulList);

        //消息回调，装备栏位扩充
		MessageController.Instance.AddNotification("expandEquipmentBag", ResponseExpandEquipData);
        MessageController.Instance.AddNotification("ExpandEquipShardBag", ResponseExpandEquipShardData);
        MessageController.Instance.AddNotification("EquipShardCompose", ResponseCompoundEquipData);

        MessageController.Instance.AddNotification("ui_newItem_acquire", ItemRefresh);

        // The shard badge is computed here on load, and afterwards only when ItemRefresh receives
        // a shard notice.
        RefreshSign();

		base.OnLoad();
	}

    protected override void SetUI(params object[] uiParams)
    {
        // Acts only when the first parameter is an EnumEquipUIListType. Only the shard choice
        // flips the checkboxes; equipList leaves them in their default state.
        if (uiParams != null && uiParams.Length > 0 && uiParams[0] is EnumEquipUIListType)
        {
            currListType = (EnumEquipUIListType)uiParams[0];
            if (currListType == EnumEquipUIListType.equipSoulList)
            {
                checkbox_EquipList.isChecked = false;
                checkbox_EquipSoulList.isChecked = true;
            }
        }
        
        base.SetUI(uiParams);
    }

    /// <summary>
    ///  加载装备数据
    /// </summary>
    private void InitEquipListData()
    {
        this.equipList = equipsModule.GetEquipList();

        // 新获得的装备图标显示new
        newEquipList = UINoticeCentre.Instance.GetNoticeDataList(EnumNoticeUI.Notice_Equip);

        // Reloading after the assignment makes the row count and cells come from the new list.
        equipTableView.ReloadData();
    }

    /// <summary>
    ///  加载装备碎片
    /// </summary>
    private void InitEquipShardListData()
    {
        this.equipShardList = equipsModule.GetEquipShardSortList();

        equipShardTabView.ReloadData();
    }

    IListItem GetEquipItem(TableView tableView, int index)
    {
         // A recycled row is reused when available; otherwise a new one is created from the
         // template.
         ListItemBase _itemCell = tableView.DequeueReusableItem() as ListItemBase;
        if (_itemCell == null)
        {
            _itemCell = tableView.CreateNewItem(equipTemplate) as ListItemBase;
        }

        EquipUICell cell = _itemCell.GetComponent<EquipUICell>();
        // The badge path runs only for EquipUICell rows when notices exist. Otherwise plain
        // SetItemCellData binds the row with the badge hidden.
        if (cell != null && newEquipList != null)
        {
            bool isNewObtain = false;
            for (int i = 0; i < newEquipList.Count; i++)
            {
                // 新装备在前，可以找到就break
                if (equipList[index].EquipId == newEquipList[i].templeteId)
                {
                    isNewObtain = true;
                    break;
                }
            }
            cell.SetEquipCellInfo(equipList[index], isNewObtain);
        }
        else
        {
            _itemCell.SetItemCellData(equipList[index]);
        }
        

        return _itemCell;
    }
    
    IListItem GetEquipShardItem(TableView tableView, int index)
    {
        ListItemBase _itemCell = tableView.DequeueReusableItem() as ListItemBase;
        if (_itemCell == null)
        {
            _itemCell = tableView.CreateNewItem(equipShardTemplate) as ListItemBase;
        }
        _itemCell.SetItemCellData(equipShardList[index]);
        return _itemCell;
    }
    
    int EquipNumOfRows(TableView tablew)
    {
        // The null guard keeps the count at 0 before the first load.
        return (equipList == null) ? 0 : equipList.Count;
    }

    int EquipShardNumOfRows(TableView tablew)
    {
        return (equipShardList == null) ? 0 : equipShardList.Count;
    }

    /// <summary>
    /// 加载完界面和动画之后的操作
    /// </summary>
    protected override void OnLoadData()
    {
        // Applies the default or SetUI-chosen tab. This is the first data load for the screen.
        SetCheckOnTabState(currListType);

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("expandEquipmentBag", ResponseExpandEquipData);
        MessageController.Instance.RemoveNotification("ExpandEquipShardBag", ResponseExpandEquipShardData);
        MessageController.Instance.RemoveNotification("EquipShardCompose", ResponseCompoundEquipData);
        MessageController.Instance.RemoveNotification("ui_newItem_acquire", ItemRefresh);
        // Removes the equipment notice entries from UINoticeCentre when the screen is released.
        UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_Equip);

        base.OnRelease();
    }

    /// <summary>
    /// 显示装备背包的格子数，已装备/总格子数
    /// </summary>
    void SetGuidNum()
    {
        // Shows used over maximum slots for the active tab; for example, 35 equipment with a limit
        // of 50 reads "35/50". Other tab types leave the label unchanged.
        switch (currListType)
        {
            case EnumEquipUIListType.equipList:
                label_GuidNum.text = equipsModule.GetEquipListGuidNum() + "/" + equipsModule.equipMaxGuidNum;
                break;
            case EnumEquipUIListType.equipSoulList:
                label_GuidNum.text = equipsModule.GetEquipShardList().Count + "/" + equipsModule.equipShardMaxGuidNum;
                break;
        }
    }

    /// <summary>
    /// 页签切换
    /// </summary>
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicking the tab that is already active returns early, which avoids a reload and a
        // scroll reset.
        if (currListType == (EnumEquipUIListType)param1)
        {
            return;
        }

        SetCheckOnTabState((EnumEquipUIListType)param1);
    }

    private void SetCheckOnTabState(EnumEquipUIListType param)
    {
        // Set first because SetGuidNum and later button handlers branch on it.
        currListType = param;
        
        switch (param)
        {
            case EnumEquipUIListType.equipList:
                panel_EquipList.gameObject.SetActive(true);
                panel_EquipSoulList.gameObject.SetActive(false);

                // Scrolling is reset before the reload so the refreshed list starts from the top.
                dragEquipPanel.SetDragPanelPos(dragEquipSrcPos);

                InitEquipListData();
                break;
            case EnumEquipUIListType.equipSoulList:
                panel_EquipSoulList.gameObject.SetActive(true);
                panel_EquipList.gameObject.SetActive(false);

                dragEquipSoulPanel.SetDragPanelPos(dragEquipSoulSrcPos);

                InitEquipShardListData();
                break;
            // No panel or data change, though currListType is still updated and SetGuidNum runs.
            case EnumEquipUIListType.equipFashinList:
                break;
        }
        SetGuidNum();
    }
    
    #endregion

    #region 装备栏位扩充

    /// <summary>
    /// 扩充按钮消息响应
    /// </summary>
    void ButtonOnClick_Expand(ButtonScript obj, object args, object param1, object param2)
    {
        string str = string.Empty;
        bool isMoneyEnough = false;
        // The gold property goes through int.Parse, so a non-numeric value throws FormatException.
        int myMoney = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        // Cost and prompt depend on the tab; both use text 1000307 with the cost filled in. Any
        // other tab leaves isMoneyEnough false, which leads to the recharge path.
        switch (currListType)
        {
            case EnumEquipUIListType.equipList:
                str = string.Format(LanguageManager.Instance.GetText(1000307), equipsModule.EquipsExpandCost);
                isMoneyEnough = myMoney >= equipsModule.EquipsExpandCost;
                break;
            case EnumEquipUIListType.equipSoulList:
                str = string.Format(LanguageManager.Instance.GetText(1000307), equipsModule.EquipShardExpandCost);
                isMoneyEnough = myMoney >= equipsModule.EquipShardExpandCost;
                break;
        }


        // Too little gold opens recharge instead of the confirm box; for example, 80 gold against
        // a cost of 100.
        if (!isMoneyEnough)
        {
            RechargeModule.OpenRechargeUI();
        }
        else
        {
            UIManager.Instance.OpenDoubleMessageBox(str, ButtonOnClick_ExpandConfire);
        }
    }

    /// <summary>
    /// Reads currListType when the confirm button is clicked, not when the box was opened.
    /// </summary>
    void ButtonOnClick_ExpandConfire(ButtonScript obj, object args, object param1, object param2)
    {
        switch (currListType)
        {
            case EnumEquipUIListType.equipList:
                Notification notification = new Notification("expandEquipmentBag", this);
				notification["notification_connect_ui"] = true;
				notification.Send();
                break;
            case EnumEquipUIListType.equipSoulList:
                Notification notification1 = new Notification("ExpandEquipShardBag", this);
                notification1["notification_connect_ui"] = true;
                notification1.Send();
                break;
        }
    }

    /// <summary>
    /// 扩充装备栏回调
    /// </summary>
    void ResponseExpandEquipData(Notification notify)
    {
        GameDebug.Log("扩充装备成功！！！！");
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        // The limit is overwritten before SetGuidNum redraws the label. A missing maxEquipNum key
        // throws.
        equipsModule.equipMaxGuidNum = int.Parse(data["maxEquipNum"].ToString());

        //刷新UI
        SetGuidNum();

        GameController.Instance.AddUIButtonSequence("9002");
    }

    /// <summary>
    /// 扩充装备碎片回调
    /// </summary>
    void ResponseExpandEquipShardData(Notification notify)
    {
        GameDebug.Log("扩充装备碎片成功！！！！");
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        // Same as the equipment case, but reads maxShardNum into the shard limit.
        equipsModule.equipShardMaxGuidNum = int.Parse(data["maxShardNum"].ToString());

        //刷新UI
        SetGuidNum();

        GameController.Instance.AddUIButtonSequence("9003");
    }

    #endregion

    #region 装备分解

    void ButtonOnClick_Sell(ButtonScript obj, object args, object param1, object param2)
    {
        // Does nothing unless CheckOpenSellItem returns true.
        if (LevelLimitManager.Instance.CheckOpenSellItem())
        {
            switch (currListType)
            {
                case EnumEquipUIListType.equipList:
                    // The sell window receives the sell type that matches the active tab.
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equip);
                    break;
                case EnumEquipUIListType.equipSoulList:
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equipShard);
                    break;
                case EnumEquipUIListType.equipFashinList:
                    break;
            }
        }

    }

    #endregion

    #region 装备碎片合成

    /// <summary>
    /// Public so shard rows can request a compose. The reply arrives in ResponseCompoundEquipData.
    /// </summary>
    public void SendCompoundEquipMessage(int shardId)
    {
        Notification notification = new Notification("EquipShardCompose", this);
        notification["notification_connect_ui"] = true;
        notification["shardID"] = shardId;
        notification.Send();
    }

    /// <summary>
    /// 合成装备回调
    /// </summary>
    void ResponseCompoundEquipData(Notification notify)
    {
        GameDebug.Log("碎片合成成功！！！！");
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
        // The module is updated before the shard list reloads, so the reloaded rows reflect the
        // compose.
        equipsModule.GotCompoundEquipData(data);

        //刷新UI
        InitEquipShardListData();
    }
    #endregion
    #region 最新物品提示
    void RefreshSign()
    {
        // Both elements are hidden first and shown with the count only when shard notices exist. A
        // null or empty list keeps them hidden.
        Utilities.SetObjIsActive(sprite_Sign.gameObject, false);
        Utilities.SetObjIsActive(lable_Num.gameObject, false);
        List<NoticeData> tempList = UINoticeCentre.Instance.GetNoticeDataList(EnumNoticeUI.Notice_EquipDebris);
        if (tempList != null && tempList.Count > 0)
        {
            Utilities.SetObjIsActive(sprite_Sign.gameObject, true);
            Utilities.SetObjIsActive(lable_Num.gameObject, true);
            lable_Num.text = tempList.Count + "";
        }
    }

    /// <summary>
    /// 有新物品获得
    /// </summary>
    private void ItemRefresh(Notification notify)
    {
        if (notify != null && notify.Content != null)
        {
            // Content is cast directly, so anything other than an EnumNoticeUI throws. Only the
            // shard notice refreshes the badge.
            EnumNoticeUI notice = (EnumNoticeUI)notify.Content;
            if (notice == EnumNoticeUI.Notice_EquipDebris)
            {
                RefreshSign();
            }
        }
    }
    #endregion
}
