/*
 * Shows the month card panel: days left, the daily reward items from one fixed month card
 * prototype, and buy and claim buttons whose visibility follows the Stat and Receive values of the
 * month card data shared through OfficialEventsModule. OnLoad caches the modules, prefab and
 * prototype, and subscribes FreshMonthCard to "ui_fresh_explore". Each such notification re-runs
 * OnLoadData against the current data, and OnRelease removes the subscription. A click either
 * shows a tip or sends a request, which is a platform-specific order or a module buy or claim
 * message. The panel itself changes only on a refresh notification or when OnBuyMonthCardSuccess
 * is called from outside.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialEventsMonthCardUI : BaseUI
{
    #region 组件定义
    public UIDraggablePanel cellPanel;
    public UIButton button_buy;
    public UIButton button_reward;
    public UIButton button_AlreadyReward;
    public UIButton button_CantReward;
    public UILabel lable_days;
    public UISprite sprite_buy;
    public UISprite sprtie_reward;
    private OfficialEventsModule officialEventsModule;
    private RechargeModule rechargeModule;
    private OfficialEventsMonthCardData officialEventsMonthCardData;
    private GameObject goodsCellPrefab;
    private MonthCardPrototype monthCardPrototype;
    /// <summary>
    /// Reward cells created by addGoodsItem, kept so the next SetMonthCardReward can destroy them
    /// before rebuilding.
    /// </summary>
    private List<GameObject> rewardCells = new List<GameObject>();
    //月卡配表id
    static int MonthCardPrototype_pid = 10841;
    #endregion

    #region 美术资源定义
    /// <summary>
    /// Sprite names in the form passed to AtlasManager.SetSpriteName.
    /// </summary>
    private string strNotBuy = "Button|lebel_92";
    private string strAlreadyBuy = "Button|lebel_586";//已激活
    private string strNotReward = "Button|lebel_82";
    private string strCantReward = "Item_01|label_12";
    private string strAlreadyReward = "Button|lebel_585";
    #endregion

    #region 基类方法
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsMonthCardUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        officialEventsMonthCardData = officialEventsModule.officialEventsMonthCardData;
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        // Removed again in OnRelease, so a released panel is no longer called back on this
        // notification.
        MessageController.Instance.AddNotification("ui_fresh_explore", FreshMonthCard);

        UIManager.SetButtonEventHandler(button_buy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_buy, null, null);    //购买月卡按钮
        UIManager.SetButtonEventHandler(button_reward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_reward, null, null);    //月奖励卡领取按钮
        // Looked up once here; if it is null or has no DailyReward entries, SetMonthCardReward
        // adds no cells.
        monthCardPrototype = PrototypeManager.Instance.GetPrototype<MonthCardPrototype>(MonthCardPrototype_pid);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        lable_days.text = string.Empty + officialEventsMonthCardData.Days;
        // SetMonthCardReward removes the cells from the previous call before adding new ones.
        SetMonthCardReward();
        //没领取
        if (officialEventsMonthCardData.Stat == 0)
        {
            // Stat 0 (not bought) shows the claim button, so a click can report that the card is
            // not bought. These checks are separate ifs, so a later matching one overrides the
            // button states set here.
            button_reward.gameObject.SetActive(true);
            button_AlreadyReward.gameObject.SetActive(false);
        }
        //激活状态                
        if (officialEventsMonthCardData.Stat == 1)
        {
            // Stat 1 only swaps the buy sprite; the claim buttons keep whatever state they had
            // before.
            AtlasManager.SetSpriteName(sprite_buy, strAlreadyBuy);
        }
        //领取状态
        if (officialEventsMonthCardData.Receive == 1)
        {
            // Receive 1 wins over the Stat checks above: only the already-claimed button stays
            // visible.
            button_reward.gameObject.SetActive(false);
            button_AlreadyReward.gameObject.SetActive(true);
            button_CantReward.gameObject.SetActive(false);
        }

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_fresh_explore", FreshMonthCard);
        base.OnRelease();
    }
    #endregion

    #region 界面显示信息与响应事件
    /// <summary>
    /// 刷新月卡数据
    /// </summary>
    /// <param name="notify"></param>
    private void FreshMonthCard(Notification notify)
    {
        // The notification content is ignored; the whole panel is redrawn from the shared data.
        OnLoadData();
    }

    /// <summary>
    /// 设置每日奖励
    /// </summary>
    private void SetMonthCardReward()
    {
        // Cells from the previous call are destroyed and the list emptied, so repeated refreshes
        // never stack reward cells.
        foreach (GameObject cell in rewardCells)
        {
            GameObject.Destroy(cell);
        }
        rewardCells.Clear();
        if (monthCardPrototype != null && monthCardPrototype.DailyReward != null && monthCardPrototype.DailyReward.Count > 0)
        {
            int i = 0;
            int x;
            foreach (KeyValuePair<int, int> kvp in monthCardPrototype.DailyReward)
            {
                // Cells are spaced 60 apart from -90 in dictionary enumeration order, so four
                // rewards sit at -90, -30, 30 and 90.
                x = -90 + 60 * i;
                addGoodsItem(x, kvp.Key, kvp.Value, cellPanel.gameObject);
                i++;
            }
        }
    }

    /// <summary>
    /// 添加物品
    /// </summary>
    /// <param name="x"></param>
    /// <param name="pid"></param>
    /// <param name="num"></param>
    /// <param name="go"></param>
    private void addGoodsItem(int x, int pid, int num, GameObject go)
    {        
        // The item prototype supplies background, icon, quality colour and name; the count is
        // shown as text on the right of the GoodsCell.
        BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(pid);
        GameObject item = NGUITools.AddChild(go, goodsCellPrefab);
        rewardCells.Add(item);

        item.GetComponent<GoodsCell>().SetGoodsCellData(
            pid,
            prototype.BackIcon1,
            prototype.Icon,
            string.Empty + num,
            Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name,
            EnumGoodsCellNumPos.Right,
            false,
            false,
            -1,
            true
        );
        item.transform.localPosition = new Vector3((float)x, 0f, 0f);
    }

    /// <summary>
    /// 购买按钮个按钮响应
    /// </summary>
    private void ButtonOnClick_buy(ButtonScript obj, object args, object param1, object param2)
    {
        // While the card is active with at least 5 days left, a click only shows a tip. An
        // inactive card, or an active one with fewer than 5 days, goes on to purchase.
        if (officialEventsMonthCardData.Stat == 1 && officialEventsMonthCardData.Days >= 5)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30128));//已激活月卡
        }
        else
        {
            // Three platform type strings each create an order through RechargeModule for charge
            // prototype 10808. Any other platform asks OfficialEventsModule to buy directly.
            if (Utilities.GetPlatformType() == "Jinli")
            {
                GameDebug.Log("金立购买月卡");
                ChargePrototype charge = PrototypeManager.Instance.GetPrototype<ChargePrototype>(10808);
                rechargeModule.SendCreateJinliOrderMessage(charge.PrototypeId, charge.Rmb, "monthCard");
            }
            else if (Utilities.GetPlatformType() == "VIVO")
            {
                GameDebug.Log("VIVO购买月卡");
                ChargePrototype chargeVivo = PrototypeManager.Instance.GetPrototype<ChargePrototype>(10808);
                rechargeModule.SendCreateVivoOrderMessage(chargeVivo.PrototypeId, chargeVivo.Rmb, "monthCard", chargeVivo);
            }
            else if (Utilities.GetPlatformType() == "Coolpad")
            {
                rechargeModule.SendCreateCoolpadOrder(10808);
            }
            else
            {
                officialEventsModule.SendMonthCardBuyMessage();
            }                                    
        }
    }

    /// <summary>
    /// 领取每日奖励按钮响应
    /// </summary>
    private void ButtonOnClick_reward(ButtonScript obj, object args, object param1, object param2)
    {
        // Not-bought is checked before already-claimed, so an unbought card always gets the
        // not-bought tip. Only a bought, unclaimed card sends the claim request.
        if (officialEventsMonthCardData.Stat == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30129));//月卡未购买，无法领取
        }
        else if (officialEventsMonthCardData.Receive == 1)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30130));//今日已领取每日月卡奖励
        }
        else
        {
            officialEventsModule.SendMonthCardRewardMessage();
        }
    }
    #endregion

    #region Update界面信息
    public void OnBuyMonthCardSuccess()
    {
        // The panel is updated only when the data already shows an active card with at least 5
        // days left. The success box opens in every case.
        if (officialEventsMonthCardData.Stat == 1 && officialEventsMonthCardData.Days >= 5)
        {
            lable_days.text = string.Empty + officialEventsMonthCardData.Days;
            AtlasManager.SetSpriteName(sprite_buy, strAlreadyBuy);
            button_reward.gameObject.SetActive(false);
            button_AlreadyReward.gameObject.SetActive(true);
            button_CantReward.gameObject.SetActive(false);
        }
        UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000763));//1000763	成功激活月卡
    }
    #endregion
}
