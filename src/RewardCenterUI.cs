/*
 * Shows the player's pending reward-center entries as a vertical list and lets the player claim
 * one or all of them. OnLoad gets the player module, caches the row prefab and the list panel's
 * start position, and subscribes to the "getRewardCenterRewrard" notification. OnLoadData then
 * draws the count and the rows from playerModule.rewardCenterDic. A claim button records the
 * request kind in currGetRewardCenterType and sends a notification. The response handler uses that
 * stored kind to remove one entry or clear the dictionary, then redraws. OnRelease drops the
 * subscription, so a released window no longer handles responses.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 奖励中心UI.
/// </summary>
public class RewardCenterUI : BaseUI
{
    public UIButton button_GetAll;
    public UIButton button_Close;
    public UILabel label_RewardCount;
    public UIPanel panel_List;

    /// <summary>
    /// reward cell.
    /// </summary>
    private GameObject objCell;

    /// <summary>
    /// Holds the goods decoded from the last response's "showMap" list; it is cleared before
    /// refilling, so entries never pile up across replies.
    /// </summary>
    public List<GoodsBean> showRewardCenterList = new List<GoodsBean>();


    /// <summary>
    /// 玩家模块.
    /// </summary>
    private PlayerModule playerModule;


    /// <summary>
    /// 背包已满检查.
    /// </summary>
    private BagCheckFull checkBagFull;

    /// <summary>
    /// 拖拽面板.
    /// </summary>
    private UIDraggablePanel dragRewardPanel;

    /// <summary>
    /// 拖拽回原位的位置初始.
    /// </summary>
    private Vector3 dragPanelPos = Vector3.zero;


    /// <summary>
    /// 奖励中心请求数据类型.
    /// </summary>
    private EnumGetRewardCenterType currGetRewardCenterType = EnumGetRewardCenterType.getSignle;

    /// <summary>
    /// 奖励中心请求数据类型.
    /// </summary>
    public enum EnumGetRewardCenterType
    {
        /// <summary>
        /// Sent to the server as its int value in "getRewardType": getAll is 0 and getSignle is 1,
        /// so reordering these members changes the request.
        /// </summary>
        getAll,
        getSignle,
    }


    /// <summary>
    /// 界面类型.
    /// </summary>
    /// <returns>The user interface type.</returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theRewardCenterUI;
    }

    /// <summary>
    /// 加载UI.
    /// </summary>
    protected override void OnLoad()
    {
        checkBagFull = gameObject.AddComponent<BagCheckFull>();
        dragRewardPanel = panel_List.GetComponent<UIDraggablePanel>();
        // Saved once so every list rebuild can scroll the panel back to where it started.
        dragPanelPos = dragRewardPanel.transform.localPosition;
        playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        // Row prefab, instantiated once per reward entry in RefreshRewardList.
        this.objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheLingJiangZhongXinUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null);
        UIManager.SetButtonEventHandler(button_GetAll.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GetAll, null);
        // Paired with the RemoveNotification in OnRelease; both must use the same key and handler.
        MessageController.Instance.AddNotification("getRewardCenterRewrard", ResponseGetRewardCenterData);
        base.OnLoad();
    }

    /// <summary>
    /// 设置UI.
    /// </summary>
    /// <param name="uiParams">Ti params.</param>
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 加载数据.
    /// </summary>
    protected override void OnLoadData()
    {
        // The count label and the rows both read rewardCenterDic as the player module already
        // holds it; nothing is requested here.
        Show();
        RefreshRewardList(null);

        base.OnLoadData();
    }

    /// <summary>
    /// 释放数据.
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getRewardCenterRewrard", ResponseGetRewardCenterData);
        base.OnRelease();
    }

    /// <summary>
    /// 展示.
    /// </summary>
    private void Show()
    {
        label_RewardCount.text = String.Empty+playerModule.rewardCenterDic.Count;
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
        UIManager.Instance.CloseMutexUI(EnumUIType.theRewardCenterUI);
    }


    /// <summary>
    /// 领取按钮事件.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2)
    {

        // The claim is refused when CheckBagFull returns true for these bag types, and then no
        // message is sent.
        if (checkBagFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_EquipDebris, BagType.BagType_Equip
            , BagType.BagType_Generals, BagType.BagType_Treasure))
        {
            return;
        }

       
        // param1 is the boxed RewardID registered for each row in RefreshRewardList, so this cast
        // must match that value's type.
        long rewardId = (long)param1;
        RewardCenterUI rewardCenterUI = UIManager.Instance.GetUI<RewardCenterUI>(EnumUIType.theRewardCenterUI);
        rewardCenterUI.SendGetRewardCenterDataMessage(EnumGetRewardCenterType.getSignle, rewardId);
    }

    /// <summary>
    /// 领取全部按钮事件.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_GetAll(ButtonScript obj, object args, object param1, object param2)
    {
        // An empty dictionary shows a tip instead of sending a claim-all request.
        if (playerModule.rewardCenterDic.Count <= 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30118));
            return; 
        }
        if (checkBagFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_EquipDebris, BagType.BagType_Equip
            , BagType.BagType_Generals, BagType.BagType_Treasure))
        {
            return; 
        }
        
        // rewardId 0 goes out with getAll; the getAll response path ignores the id and clears the
        // whole dictionary.
        SendGetRewardCenterDataMessage(EnumGetRewardCenterType.getAll, 0);
    }


    /// <summary>
    /// 刷新领奖列表.
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void RefreshRewardList(Notification notify)
    {
        // Scroll is reset first so rebuilt rows are not left offset by an earlier drag.
        dragRewardPanel.SetDragPanelPos(dragPanelPos);
        // Rows step down 100 units from y=85: the first sits at 85, the second at -15, the third
        // at -115.
        float posY = 85f;
        ClearRewardListItem();

        // Rows follow the dictionary's enumeration order, not any sort.
        foreach (KeyValuePair<long, RewardCenterItemData> kvp in playerModule.rewardCenterDic)
        {
            GameObject cell = NGUITools.AddChild(panel_List.gameObject, objCell);
            RewardCenterUICell cellScript = cell.GetComponent<RewardCenterUICell>();

            cellScript.Source = kvp.Value;
            // The row's RewardID goes in as param1 so the shared ButtonOnClick_Get handler knows
            // which entry to claim.
            UIManager.SetButtonEventHandler(cellScript.button_Get.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Get, kvp.Value.RewardID);

            cell.transform.localPosition = new Vector3(0, posY, 0);
            posY -= 100;

        }

    }

    /// <summary>
    /// 清除领奖列表物品.
    /// </summary>
    private void ClearRewardListItem()
    {
        RewardCenterUICell[] AllRewardCells = panel_List.GetComponentsInChildren<RewardCenterUICell>();
        for (int i = 0; i < AllRewardCells.Length; i++)
        {
            // DestroyImmediate rather than Destroy, so old rows are gone before new ones are added
            // in the same call.
            GameObject.DestroyImmediate(AllRewardCells[i].gameObject);
        }
    }

    /// <summary>
    /// 请求全部奖励中心数据.
    /// </summary>
    public void SendGetRewardCenterDataMessage(EnumGetRewardCenterType type, long rewardId)
    {
        // Stored before sending: ResponseGetRewardCenterData branches on this field, not on the
        // response, to decide what to remove.
        currGetRewardCenterType = type;

        Notification notification = new Notification("getRewardCenterRewrard", this);
        notification["notification_connect_ui"] = true;
        notification["getRewardType"] = (int)type;
        notification["rewardID"] = rewardId;
		// ResponseGetRewardCenterData parses this same key from the notification it receives to
		// get the claimed id.
		notification["notification_context_parameter"] = rewardId;
		notification.Send();
    }

    /// <summary>
    /// 相应请求奖励中心数据思想.
    /// </summary>
    /// <param name="notify">Notify.</param>
    private void ResponseGetRewardCenterData(Notification notify)
    {
        // Content is taken as a string-keyed dictionary; a missing "showMap" key only skips the
        // decode, and removal and redraw still run.
        Dictionary<string, object> responseDic = notify.Content as Dictionary<string, object>;
        if (responseDic.ContainsKey("showMap"))
        {
            List<object> rewardCenterData = responseDic["showMap"] as List<object>;
            showRewardCenterList.Clear();
            for (int i = 0; i < rewardCenterData.Count; i++)
            {
                Dictionary<string, object> decodeData = rewardCenterData[i] as Dictionary<string, object>;
                GoodsBean rewardGoods = GoodsBean.GetGoodsBean(decodeData);
                showRewardCenterList.Add(rewardGoods);
            }
        }
        // Local state changes only once a response arrives, so claimed rows stay on screen until
        // then.
        switch (currGetRewardCenterType)
        {
            case EnumGetRewardCenterType.getSignle:
                // The id goes through ToString and long.Parse, so any boxed number under this key
                // works; for getAll this branch is skipped and the 0 id is never parsed.
                long id = long.Parse(notify["notification_context_parameter"].ToString());
                //拿到选中的ID进行移除
                if (playerModule.rewardCenterDic.ContainsKey(id))
                {
                    playerModule.rewardCenterDic.Remove(id);
                }
                break;
            case EnumGetRewardCenterType.getAll:
                playerModule.rewardCenterDic.Clear(); 
                break;
        }

       

        Show();
        RefreshRewardList(null);
        // The success tip is shown on both branches, after the list is redrawn.
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30119));
    }
}
