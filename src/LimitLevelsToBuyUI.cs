/*
 * Purchase screen for a limited dungeon package. OnLoadData caches the prototype for the act id
 * passed to SetUI, shows its gold price, original price, discount and VIP sprites, and rebuilds
 * the reward list. A one-second timer notification updates the remaining time and closes the
 * screen once the module returns null. Buy checks the VIP level and gold locally before sending
 * "BuyActLimitReward". The response reloads module data, closes the screen and shows the rewards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 限时购买界面
/// </summary>
public class LimitLevelsToBuyUI : BaseUI
{
    #region UI
    /// <summary>
    /// 购买按钮
    /// </summary>
    public UIButton button_Buy;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton button_Close;
    /// <summary>
    /// 购买钻石数
    /// </summary>
    public UILabel label_Money;
    /// <summary>
    /// 原价
    /// </summary>
    public UILabel label_OldMoney;
    /// <summary>
    /// 活动结束时间
    /// </summary>
    public UILabel label_Time;
    /// <summary>
    /// 折扣字样
    /// </summary>
    public UISprite sprite_LimitLevelBuy;
    /// <summary>
    /// Vip等级字样
    /// </summary>
    public UISprite sprite_VipLevel;
    /// <summary>
    /// 列表
    /// </summary>
    public UIPanel panel_List;

    /// <summary>
    /// Prefab loaded once in OnLoad and instantiated once per reward in RefreshRewardList.
    /// </summary>
    private GameObject objCell;//Item

    #endregion

    #region DATA
    private LimitLevelsToBuyModule limitLevelsToBuyModule;
    /// <summary>
    /// 当前副本限购数据
    /// </summary>
    private LimitDungeonPackagePrototype limitDungeonPackagePrototype;

    /// <summary>
    /// 当前Act表Id
    /// </summary>
    private int currBigLevelId;
    #endregion

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLimitLevelsToBuyUI;
    }

    protected override void OnLoad()
    {
        limitLevelsToBuyModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyModule>();
        objCell = ResourcesManager.Instance.ResourcesLoad(
           "Prefabs/UI/Control/TheXianShiGouMaiUICell") as GameObject;
        
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Buy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Buy);
        // Both subscriptions are removed in OnRelease with the same handlers.
        MessageController.Instance.AddNotification("BuyActLimitReward", ResponseBuyActLimitReward);
        MessageController.Instance.AddNotification("GameTimerCount_OneSecond", ResponseOneSecondData);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length>0)
        {
            currBigLevelId = int.Parse(uiParams[0].ToString());
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // Looked up on each open, so a new act id replaces the data cached for the previous one.
        limitDungeonPackagePrototype = limitLevelsToBuyModule.GetLimitDungeonPackagePrototype(currBigLevelId);
        Show();
        RefreshRewardList(null);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("BuyActLimitReward", ResponseBuyActLimitReward);
        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", ResponseOneSecondData);
        base.OnRelease();
    }


    #region 资源回调
    /// <summary>
    /// 响应每秒钟刷新数据协议
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseOneSecondData(Notification notify)
    {
        if (limitLevelsToBuyModule != null)
        {
            // A null string means the module has no remaining time for this id, and the screen
            // then closes itself.
            string timeStr = limitLevelsToBuyModule.GetLimitLevelRemainTime(currBigLevelId);
            if (timeStr!=null)
            {
                label_Time.text = timeStr;
            }
            else
            {
                UIManager.Instance.CloseMutexUI(GetUIType());
            }
        }
    }
    #endregion
    #region 按钮回调
    //返回
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLimitLevelsToBuyUI);
    }

    //购买
    private void ButtonOnClick_Buy(ButtonScript obj, object args, object param1, object param2)
    {
        SendBuyActLimitReward();
    }
    
    #endregion

    #region 显示
    /// <summary>
    /// 显示所有
    /// </summary>
    private void Show()
    {
        if (limitDungeonPackagePrototype != null)
        {

            // Only the Gold entry is displayed. If the key is missing, the label keeps its
            // previous text.
            if (limitDungeonPackagePrototype.dicPrice.ContainsKey((int)EnumBaseProperties.Gold))
            {
                label_Money.text = "" + limitDungeonPackagePrototype.dicPrice[(int)EnumBaseProperties.Gold];
            }


            if (limitDungeonPackagePrototype.dicOldPrice.ContainsKey((int)EnumBaseProperties.Gold))
            {
                label_OldMoney.text = "" + limitDungeonPackagePrototype.dicOldPrice[(int)EnumBaseProperties.Gold];
            }
            
            // Sprite names are built from the data. For example, Discount 8 gives "0008" and
            // VipLimit 3 gives "VIP_3".
            AtlasManager.SetSpriteName(sprite_LimitLevelBuy, "000" + limitDungeonPackagePrototype.Discount);
            AtlasManager.SetSpriteName(sprite_VipLevel, "VIP_" + limitDungeonPackagePrototype.VipLimit);
        }
    }

    /// <summary>
    /// 刷新奖励列表显示
    /// </summary>
    private void RefreshRewardList(Notification notify)
    {
        // Cells are stacked downward 80 units apart, starting at 12. The first three sit at 12,
        // -68 and -148.
        float nextItemPosY = 12f;
        // Clears the old cells first so that a rebuild does not leave duplicates.
        ClearRewardListItem();

        foreach (KeyValuePair<int, GoodsBean> kv in limitLevelsToBuyModule.GetRewardList(currBigLevelId))
        {
            GameObject child = NGUITools.AddChild(panel_List.gameObject, objCell);
            LimitLevelsToBuyUICell c = child.GetComponent<LimitLevelsToBuyUICell>();
            // Assigning Source makes the cell redraw itself immediately.
            c.Source = kv.Value;

            child.transform.localPosition = new Vector3(0f, nextItemPosY, 0f);
            nextItemPosY += -80f;
        }
    }

    /// <summary>
    /// 清除所列表中的物品
    /// </summary>
    private void ClearRewardListItem()
    {
        LimitLevelsToBuyUICell[] itemArray = panel_List.GetComponentsInChildren<LimitLevelsToBuyUICell>();

        for (int i = 0; i < itemArray.Length; i++)
        {
            // DestroyImmediate removes the cells right away instead of at the end of the frame, so
            // the new cells added afterwards are not mixed with old ones.
            GameObject.DestroyImmediate(itemArray[i].gameObject);
        }
    }

    #endregion

    #region 协议

    /// <summary>
    /// 购买副本活动奖励
    /// </summary>
    public void SendBuyActLimitReward()
    {

        if (limitDungeonPackagePrototype == null)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000798));
            return;
        }

        // The VIP property string is parsed and must reach VipLimit. For example, VIP 2 against a
        // limit of 3 shows the tip and stops.
        int playerVip = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        if (playerVip < limitDungeonPackagePrototype.VipLimit)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.Not_Vip_Level));
            return;
        }

        // The price is read from the Gold entry. For example, a need of 300 with 250 held opens
        // the recharge UI instead of sending.
        int needGold = limitDungeonPackagePrototype.dicPrice[(int)EnumBaseProperties.Gold];
        int haverGold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        if (haverGold < needGold)
        {
            RechargeModule.OpenRechargeUI();
            return;
        }

        // Carries no context parameter. The response uses currBigLevelId, which is still set on
        // this object.
        Notification notify = new Notification("BuyActLimitReward", this);
        notify["notification_connect_ui"] = true;

        notify["actID"] = currBigLevelId;
        notify["payMoney"] = needGold;
        notify.Send(true, true);
    }


    /// <summary>
    /// 响应限购副本奖励协议
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseBuyActLimitReward(Notification notify)
    {
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;

        // Loads the purchase result before reading the reward list. The item display opens only
        // when the list for this id has entries.
        limitLevelsToBuyModule.LoadLimitLevelRewardData(dic);

        UIManager.Instance.CloseMutexUI(GetUIType());
        List<GoodsBean> l = new List<GoodsBean>(limitLevelsToBuyModule.GetRewardList(currBigLevelId).Values);
        if (l != null && l.Count > 0)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, l);
        }
    }

    #endregion
}
