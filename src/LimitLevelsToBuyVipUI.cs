/*
 * VIP-tier package screen for one dungeon act. SetUI reads the act id and an optional flag saying
 * the screen was opened from a battle end. OnLoadData caches the prototype, sets the discount
 * sprite and builds one cell per VIP level key in dicRewardList. SendBuyActLimitReward takes the
 * VIP id and gold price from its caller. Its "BuyActLimitReward" response reloads module data,
 * rebuilds the list, shows the bought items and queues a guide button sequence.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 限时购买界面-VIP
/// </summary>
public class LimitLevelsToBuyVipUI : BaseUI
{
    #region UI
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton button_Close;
    
    /// <summary>
    /// 折扣
    /// </summary>
    public UISprite sprite_Discount;

    /// <summary>
    /// 礼包列表
    /// </summary>
    public UIPanel panel_List;

    #endregion

    #region DATA
    private LimitLevelsToBuyVipModule limitLevelsToBuyVipModule;
    /// <summary>
    /// 当前副本限购数据
    /// </summary>
    private LimitDungeonVipPackagePrototype limitDungeonVipPackagePrototype;

    /// <summary>
    /// Prefab loaded once in OnLoad and instantiated for each VIP row.
    /// </summary>
    private GameObject objCell;//Item
    /// <summary>
    /// 当前Act表Id
    /// </summary>
    private int currBigLevelId;

    /// <summary>
    /// 是否从副本结束跳转界面
    /// </summary>
    private bool isBattleOverJump;

    #endregion

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLimitLevelsToBuyVipUI;
    }

    protected override void OnLoad()
    {
        limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();

        objCell = ResourcesManager.Instance.ResourcesLoad(
           "Prefabs/UI/Control/TheXianGouLiBaoUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        MessageController.Instance.AddNotification("BuyActLimitReward", ResponseBuyActLimitVipReward);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            currBigLevelId = int.Parse(uiParams[0].ToString());
        }

        if (uiParams != null && uiParams.Length > 1)
        {
            // bool.Parse accepts "True" or "False" in any case. With fewer than two parameters,
            // the flag keeps its previous value.
            isBattleOverJump = bool.Parse(uiParams[1].ToString());
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        GameDebug.Log("当前限购礼包副本id = " + currBigLevelId);
        // Looked up again on each open. It may be null, which leaves the discount sprite and the
        // list untouched.
        limitDungeonVipPackagePrototype = limitLevelsToBuyVipModule.GetLimitDungeonVipPackagePrototype(currBigLevelId);
        Show();
        RefreshRewardList(null);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("BuyActLimitReward", ResponseBuyActLimitVipReward);
        base.OnRelease();
    }

    #region 显示
    /// <summary>
    /// 显示所有
    /// </summary>
    private void Show()
    {
        if (limitDungeonVipPackagePrototype != null)
        {
            // For example, Discount 7 gives the sprite "dazhe_7".
            AtlasManager.SetSpriteName(sprite_Discount, "dazhe_" + limitDungeonVipPackagePrototype.Discount);
        }
    }

    /// <summary>
    /// 刷新奖励列表显示
    /// </summary>
    private void RefreshRewardList(Notification notify)
    {

        // Returns before clearing, so with no prototype the existing cells stay.
        if (limitDungeonVipPackagePrototype == null)
        {
            return;
        }

        // Rows are stacked downward 90 units apart from 76. The first three sit at 76, -14 and
        // -104.
        float nextItemPosY = 76f;
        ClearRewardListItem();

        foreach (KeyValuePair<int, Dictionary<int, int>> kv in limitDungeonVipPackagePrototype.dicRewardList)
        {
            GameObject child = NGUITools.AddChild(panel_List.gameObject, objCell);
            LimitLevelsToBuyVipUICell c = child.GetComponent<LimitLevelsToBuyVipUICell>();
            // Each key is a VIP level, and the cell data picks that level's rewards and prices
            // from the prototype.
            c.Source = new LimitLevelsToBuyVipUICellData(currBigLevelId, kv.Key, limitDungeonVipPackagePrototype);
            child.transform.localPosition = new Vector3(0f, nextItemPosY, 0f);
            nextItemPosY += -90f;
        }
    }

    /// <summary>
    /// 清除所列表中的物品
    /// </summary>
    private void ClearRewardListItem()
    {
        LimitLevelsToBuyVipUICell[] itemArray = panel_List.GetComponentsInChildren<LimitLevelsToBuyVipUICell>();

        for (int i = 0; i < itemArray.Length; i++)
        {
            GameObject.DestroyImmediate(itemArray[i].gameObject);
        }
    }


    #endregion

    #region 按钮回调
    //关闭
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());

        // When opened from a battle end, closing also switches to the main city scene with the PVE
        // level UI.
        if (isBattleOverJump)
        {
            Game.Instance.ChangeScene(EnumSceneType.MainCity, EnumUIType.thePVELevelUI);
        }
    }
    
    #endregion

    #region 协议

    /// <summary>
    /// 购买副本活动奖励
    /// </summary>
    public void SendBuyActLimitReward(int vipId, int needGold)
    {
        if (limitDungeonVipPackagePrototype == null)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000798));
            return;
        }


        int playerVip = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        // Checks against the VIP level passed in, not a limit read from the prototype. For
        // example, VIP 3 buying the level-4 package shows the tip.
        if (playerVip < vipId)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.Not_Vip_Level));
            return;
        }

       

        int haverGold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        if (haverGold < needGold)
        {
            RechargeModule.OpenRechargeUI();
            return;
        }

        Notification notify = new Notification("BuyActLimitReward", this);
        notify["notification_connect_ui"] = true;
        notify["actID"] = currBigLevelId;
        notify["payMoney"] = needGold;
        // The VIP id is sent as packageID and also kept as the context, so the response knows
        // which tier's rewards to show.
        notify["packageID"] = vipId;
        notify["notification_context_parameter"] = vipId;

        notify.Send(true, true);
    }


    /// <summary>
    /// 响应限购副本奖励协议
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseBuyActLimitVipReward(Notification notify)
    {
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        limitLevelsToBuyVipModule.LoadLimitLevelVipRewardData(dic);
        // Rebuilds the list after loading so the rows reflect the new purchase data.
        RefreshRewardList(null);

        int vipId = int.Parse(notify["notification_context_parameter"].ToString());
        List<GoodsBean> l = new List<GoodsBean>(limitLevelsToBuyVipModule.GetVipRewardList(currBigLevelId, vipId).Values);
        if (l != null && l.Count > 0)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, l);
        }

        // Stays 0 if the prototype lookup fails. The guide string below then carries 0.
        int actID = 0;
        LimitDungeonVipPackagePrototype prototype = limitLevelsToBuyVipModule.GetLimitDungeonVipPackagePrototype(currBigLevelId);
        if (prototype != null)
        {
            actID = prototype.PrototypeId;
        }

        //游戏管理器新手引导
        GameController.Instance.AddUIButtonSequence("3203" + "|"
                    + actID +"|"
                    + vipId);
    }

    #endregion
}
