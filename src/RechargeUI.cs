/*
 * Drives the recharge window: a VIP progress bar toward the next level, a list of purchase tiers
 * cloned from ChargePrototype entries, and a row of reward icons. The reward row lists
 * first-recharge items while the total paid is zero and a VIP package afterwards. OnLoad caches
 * the modules and prefabs, wires the two buttons and subscribes to "refreshRechargeUI". OnLoadData
 * and that notification both run the same three refreshes, and OnRelease removes the subscription.
 * SendRechargeDataMessage posts a "payGold" notification carrying a chosen pay id.
 */
using System.Collections.Generic;
using UnityEngine;

public class RechargeUI : BaseUI
{
    public UIButton button_Close;       //关闭按钮
    public UIButton button_View;        //VIP礼包按钮

    public UISprite sprite_Vip;         //玩家Vip等级
    public UISlider slider_Vip;         //VIP读条
    public UILabel label_SliderValue;   //Vip读条文字
    public UILabel label_NeedRecharge;  //差价
    public UISprite sprite_NextVip;     //下一级Vip等级图片
    public UISprite sprite_NextVip2;    //下一级VIP
    public UIPanel panel_Tips;          //左侧面板提示信息

    public UIPanel panel_RechargeList;    //充值列表面板
    /// <summary>
    /// Clones of this prefab carry a RechargeUICell, which is how ClearRechargeListItem finds them
    /// again.
    /// </summary>
    private GameObject objRechargeCell; //充值列表单元

    public UIPanel panel_RewardList;    //下一级VIP奖励列表
    private GameObject objRewardCell;   //奖励单元列表

    public UIPanel panel_NextRewardTips;//下一级VIP奖励前提示
    public UILabel lable_NextRewardTips;//下一级VIP奖励提示

    public UILabel lable_FirstReward;	//首次充值奖励

    /// <summary>
    /// 玩家充值模块
    /// </summary>
    private RechargeModule rechargeModule;

    /// <summary>
    /// VIP模块
    /// </summary>
    private VipModule vipModule;

    /// <summary>
    /// 官方活动模块
    /// </summary>
    private OfficialEventsModule officialEventsModule;


    /// <summary>
    /// 获取UI界面类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theRechargeUI;
    }

    /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        vipModule = ModuleManager.Instance.GetModule<VipModule>();
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        objRechargeCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChongZhiCell_01") as GameObject;
        objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_View.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_View, null, null);

        // OnRelease removes this with the same name and delegate, keeping the two calls paired.
        MessageController.Instance.AddNotification("refreshRechargeUI", ResponseRechargeData);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        RefreshRechargeList(null);
        RefreshRechargeRewardList(null);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("refreshRechargeUI", ResponseRechargeData);
        base.OnRelease();
    }

    /// <summary>
    /// 刷新显示
    /// </summary>
    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Vip, vipModule.GetVipSpriteName());	//玩家VIP等级
        VIPPrototype nextPro = vipModule.GetNextVIPPrototype();
        // With no next VIP prototype, the bar shows the current level's price over itself, full,
        // with nothing left to pay, and both next-level sprites show the current level.
        if (null == nextPro)
        {
            label_SliderValue.text = vipModule.GetCurVIPPrototype().price + "/" + vipModule.GetCurVIPPrototype().price;
            slider_Vip.sliderValue = 1.0f;
            label_NeedRecharge.text = "0";
            AtlasManager.SetSpriteName(sprite_NextVip, vipModule.GetVipSpriteName());
            AtlasManager.SetSpriteName(sprite_NextVip2, vipModule.GetVipSpriteName());
        }
        else
        {
            label_SliderValue.text = rechargeModule.PayTotal + "/" + nextPro.price;
            // The float casts make this a floating division: 300 paid toward a price of 500 gives
            // 0.6, with "300/500" in the label and 200 left to pay.
            slider_Vip.sliderValue = (float)rechargeModule.PayTotal / (float)nextPro.price;
            label_NeedRecharge.text = "" + (nextPro.price - rechargeModule.PayTotal);
            AtlasManager.SetSpriteName(sprite_NextVip, vipModule.GetNextVipSpriteName());
            AtlasManager.SetSpriteName(sprite_NextVip2, vipModule.GetNextVipSpriteName());
        }

        // panel_Tips is only ever hidden here; no code in this class shows it again.
        if (vipModule.GetVipLevel() == 14)	//满级VIP
        {
            panel_Tips.gameObject.SetActive(false);
        }

        // Zero paid switches the left side to the first-recharge label; any payment shows the
        // next-level reward tips instead. This test matches the one RefreshRechargeRewardList uses
        // to choose its items.
        if (rechargeModule.PayTotal == 0)
        {
            Utilities.SetObjIsActive(sprite_NextVip2.gameObject, false);
            Utilities.SetObjIsActive(lable_NextRewardTips.gameObject, false);          //文字
            Utilities.SetObjIsActive(panel_NextRewardTips.gameObject, false);			//图标
            Utilities.SetObjIsActive(lable_FirstReward.gameObject, true);
        }
        else
        {
            Utilities.SetObjIsActive(sprite_NextVip2.gameObject, true);
            Utilities.SetObjIsActive(lable_NextRewardTips.gameObject, true);          //文字
            Utilities.SetObjIsActive(panel_NextRewardTips.gameObject, true);			//图标
            Utilities.SetObjIsActive(lable_FirstReward.gameObject, false);
        }


    }


    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theRechargeUI);
    }

    /// <summary>
    /// 点击查看按钮
    /// </summary>
    private void ButtonOnClick_View(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theVIPRewardViewUI, new object[] { EnumUIType.theRechargeUI });
    }

    /// <summary>
    /// 刷新充值列表
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshRechargeList(Notification notify)
    {
        float height = 90.0f;

        // Old cells go through DestroyImmediate, so they are gone before the new set is added
        // rather than at the end of the frame.
        ClearRechargeListItem();

        // Assigning Source makes the cell render itself through its setter. Rows go down 55 units
        // apart from y 90 (90, 35, -20) in the dictionary's enumeration order.
        foreach (KeyValuePair<int, ChargePrototype> kvp in rechargeModule.GetRechargeList())
        {
            GameObject cell = NGUITools.AddChild(panel_RechargeList.gameObject, objRechargeCell);
            RechargeUICell rechargeCell = cell.GetComponent<RechargeUICell>();
            rechargeCell.Source = kvp.Value;
            cell.transform.localPosition = new Vector3(0, height, 0);
            height += -55.0f;
        }
    }

    /// <summary>
    /// 清理充值列表
    /// </summary>
    private void ClearRechargeListItem()
    {
        // GetComponentsInChildren without arguments skips inactive children, so a deactivated cell
        // would not be removed here.
        RechargeUICell[] childs = panel_RechargeList.GetComponentsInChildren<RechargeUICell>();
        for (int i = 0; i < childs.Length; i++)
        {
            DestroyImmediate(childs[i].gameObject);
        }
    }

    /// <summary>
    /// 刷新奖励列表
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshRechargeRewardList(Notification notify)
    {
        VIPPackagePrototype pro = null;
        ChargePrototype proFirsr = null;
        // Zero paid picks the ChargePrototype with id 10801 for its first-recharge items;
        // otherwise a VIPPackagePrototype id is built by appending a level number to "1073".
        if (rechargeModule.PayTotal == 0)
        {
            proFirsr = PrototypeManager.Instance.GetPrototype<ChargePrototype>(int.Parse("1080" + "1"));
        }
        else
        {
            if (vipModule.GetVipLevel() == 14)
            {
                // At level 14 the suffix is level plus one, giving 107315; below it the suffix is
                // level plus two, so VIP 3 looks up 10735 and VIP 8 looks up 107310.
                pro = PrototypeManager.Instance.GetPrototype<VIPPackagePrototype>(int.Parse("1073" + "" + (vipModule.GetVipLevel() + 1)));
            }
            else
            {
                pro = PrototypeManager.Instance.GetPrototype<VIPPackagePrototype>(int.Parse("1073" + "" + (vipModule.GetVipLevel() + 2)));
            }
        }

        // Returns before the clear, so when the lookup fails the previous reward cells stay on
        // screen.
        if (pro == null && proFirsr == null)
        {
            return;
        }

        // Icons run left to right 50 units apart from x -100 (-100, -50, 0), all at y 5.
        float width = -100.0f;
        ClearRechargeRewardListItem();

        if (rechargeModule.PayTotal == 0)
        {
            foreach (KeyValuePair<int, int> kvp in proFirsr.FirstItemDic)
            {
                GameObject cell = NGUITools.AddChild(panel_RewardList.gameObject, objRewardCell);
                GoodsBean goodsBean = new GoodsBean(kvp.Key, kvp.Value);
                GoodsCell goodsCell = cell.GetComponent<GoodsCell>();
                // The shown name is prefixed with the colour string Utilities returns for the
                // item's quality.
                goodsCell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon
                    , "" + goodsBean.Num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right);
                cell.transform.localPosition = new Vector3(width, 5, 0f);
                width += 50.0f;
            }
        }
        else
        {
            foreach (KeyValuePair<int, int> kvp in pro.dicReward)
            {
                GameObject cell = NGUITools.AddChild(panel_RewardList.gameObject, objRewardCell);
                GoodsBean goodsBean = new GoodsBean(kvp.Key, kvp.Value);
                GoodsCell goodsCell = cell.GetComponent<GoodsCell>();
                // Same cell setup as the first-recharge branch, but fed from the VIP package's
                // dicReward.
                goodsCell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon
                    , "" + goodsBean.Num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right);
                cell.transform.localPosition = new Vector3(width, 5, 0f);
                width += 50.0f;
            }
        }
    }

    /// <summary>
    /// 清理奖励列表
    /// </summary>
    private void ClearRechargeRewardListItem()
    {
        GoodsCell[] childs = panel_RewardList.GetComponentsInChildren<GoodsCell>();
        for (int i = 0; i < childs.Length; i++)
        {
            DestroyImmediate(childs[i].gameObject);
        }
    }

    /// <summary>
    /// 发送充值信息
    /// </summary>
    /// <param name="payId"></param>
    public void SendRechargeDataMessage(string payId)
    {
        Notification notify = new Notification("payGold", this);
        // The connect flag and the pay id are both set on the notification before it is sent.
        notify["notification_connect_ui"] = true;
        notify["payID"] = payId;
        notify.Send(true, true);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseRechargeData(Notification notify)
    {
        // Same three refreshes as OnLoadData, so a "refreshRechargeUI" message redraws progress,
        // tiers and rewards together.
        Show();
        RefreshRechargeList(null);
        RefreshRechargeRewardList(null);
    }
}
