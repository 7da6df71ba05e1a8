/*
 * Result screen for a hero draw: it builds name cells for the multi and single layouts, shows the
 * button panel for the current draw type, and handles the buttons that draw again, open hero info
 * or leave. BuyHeroControll drives it: it hides everything at the start of a reveal, calls
 * SetHeroName as each hero appears and calls ShowBuyTypeButton when the reveal ends. Hero data
 * comes from BuyHeroControll.Instance.currHeroPrototype, so these calls depend on the controller
 * being alive. Purchases are sent through ShopModule or OfficialEventsModule, and the leave
 * buttons clear the draw's pooled objects before changing scene.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 购买大师界面
/// </summary>
public class BuyHeroSuccessUI : BaseUI
{
    private ShopModule shopModule;
    private OfficialEventsModule officialEventsModule;
    /// <summary>
    /// One name cell per objMorePos entry, built once in AddNameCellList; SetHeroName indexes it
    /// with the controller's showIndex.
    /// </summary>
    private List<GameObject> nameList = new List<GameObject>(); 
    //++++++++数量（总量11个）
    private int zk_num = 11;
    //+++++++++调整组件位置
    public GameObject[] objMorePos;
    public GameObject objSinglePos;
    public UIPanel panel_Name;
    /// <summary>
    /// Prefab loaded in OnLoad and cloned for every name cell.
    /// </summary>
    private GameObject objNameCell;
    private GameObject objSingleName;  //单抽名字
    
    //普通抽类型
    public UIPanel panel_Low;
    public UIButton button_LowBack;
    public UIButton button_LowBuy;
    public UIButton button_LowHeroInfo;
    public UILabel label_LowMoney;
    /// <summary>
    /// Item count read in the buyHeroLow branch of ShowBuyTypeButton; ButtonOnClick_LowBuy blocks
    /// the purchase when it is 0, so it reflects the bag only as of the last time that branch ran.
    /// </summary>
    private int recruitNum;

    //中级抽类型
    public UIPanel panel_Middle;
    public UIButton button_MiddleBack;
    public UIButton button_MiddleBuy;
    public UIButton button_MiddleHeroInfo;
    public UILabel label_MiddleMoney;
    //高级抽类型
    public UIPanel panel_High;
    public UIButton button_HighBack;
    public UIButton button_HighBuy;
    public UILabel label_HighMoney;
    public UIButton button_HighBuyMore;
    public UILabel label_HighOnceMoney;
    public UIButton button_HighHeroInfo;

    //限时抽类型
    public UIPanel panel_TimeListFree;
    public UIButton button_TimeListFreeBack;

    public UIPanel panel_TimeListBuy;
    public UIButton button_TimeListBuyBack;
    public UIButton button_TimeListBuyBuy;
    public UIButton button_TimeListBuyHeroInfo;
    public GameObject go_TimeListBuyFree;
    public GameObject go_TimeListBuyBuy;

     //提示信息
    public UIPanel panel_Tips;
    public UILabel label_SureDrawHighNum;
    public UILabel label_SureDrawHighNumTips;

    public UIPanel panel_LimitTimeTips;
    public UILabel label_LimitTimeScale1;
    public UILabel label_LimitTimeScale2;
    public UILabel label_LimitTimeScale3;



    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBuyHeroSuccessUI;
    }

    protected override void OnLoad()
    {
        shopModule = ModuleManager.Instance.GetModule<ShopModule>();
        officialEventsModule =ModuleManager.Instance.GetModule<OfficialEventsModule>();
        // The prefab must be loaded before AddNameCellList clones it.
        objNameCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChouWuJiangOverUICell") as GameObject;
        /**********添加事件监听***********/
        UIManager.SetButtonEventHandler(button_LowBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_LowBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LowBuy, null, null);
        UIManager.SetButtonEventHandler(button_LowHeroInfo.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LowHeroInfo, null, null);

        // The Low, Middle and High back buttons all share ButtonOnClick_Back, which returns to the
        // shop.
        UIManager.SetButtonEventHandler(button_MiddleBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_MiddleBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MiddleBuy, null, null);
        UIManager.SetButtonEventHandler(button_MiddleHeroInfo.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MiddleHeroInfo, null, null);

        UIManager.SetButtonEventHandler(button_HighBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_HighBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HighBuy, null, null);
        UIManager.SetButtonEventHandler(button_HighBuyMore.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HighBuyMore, null, null);
        UIManager.SetButtonEventHandler(button_HighHeroInfo.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HighHeroInfo, null, null);

        UIManager.SetButtonEventHandler(button_TimeListFreeBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TimeListFreeBack, null, null);

        // Both time-limited back buttons share ButtonOnClick_TimeListFreeBack.
        UIManager.SetButtonEventHandler(button_TimeListBuyBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TimeListFreeBack, null, null);
        UIManager.SetButtonEventHandler(button_TimeListBuyBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TimeListBuyBuy, null, null);
        UIManager.SetButtonEventHandler(button_TimeListBuyHeroInfo.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_TimeListBuyHeroInfoy, null, null);

        // Name cells are built before HideAllGameObject, which dereferences objSingleName and
        // would fail while it is still null.
        AddNameCellList();
        HideAllGameObject();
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
        // Only the single name cell runs the star animation chain, because SetStarNum skips it for
        // buyHeroHighMore; flagging that cell released stops further StartScalEffect callbacks
        // once this UI is gone.
        if (objSingleName != null)
        {
            BuyHeroSuccessUICell buyHeroSuccessUICell = objSingleName.GetComponent<BuyHeroSuccessUICell>();
            if (buyHeroSuccessUICell != null)
            {
                buyHeroSuccessUICell.SetRelease(true);
            }
        }
        base.OnRelease();
    }
    /// <summary>
    /// Cells copy the local positions of objMorePos and objSinglePos; the single cell is scaled to
    /// 1.2 times.
    /// </summary>
    private void AddNameCellList()
    {
        for (int i = 0; i < objMorePos.Length; i++)
        {
            GameObject gameObject = NGUITools.AddChild(panel_Name.gameObject, objNameCell);
            gameObject.transform.localPosition = objMorePos[i].transform.localPosition;
            nameList.Add(gameObject);
        }

        objSingleName = NGUITools.AddChild(panel_Name.gameObject, objNameCell);
        objSingleName.transform.localPosition = objSinglePos.transform.localPosition;
        objSingleName.transform.localScale = UnityEngine.Vector3.one * 1.2f;
    }
    /// <summary>
    /// Resets to a blank state: every type panel, tips panel and name cell is turned off, while the
    /// name panel stays on so SetHeroName only has to turn single cells back on.
    /// </summary>
    public void HideAllGameObject()
    {
        panel_Low.gameObject.SetActive(false);
        panel_Middle.gameObject.SetActive(false);
        panel_High.gameObject.SetActive(false);

        panel_TimeListFree.gameObject.SetActive(false);
        panel_TimeListBuy.gameObject.SetActive(false);

        panel_Tips.gameObject.SetActive(false);

        panel_LimitTimeTips.gameObject.SetActive(false);

        for (int i = 0; i < nameList.Count; i++)
        {
            nameList[i].SetActive(false);
        }
        objSingleName.gameObject.SetActive(false);
        panel_Name.gameObject.SetActive(true);
    }
    /// <summary>
    /// 根据不同类型显示不同按钮
    /// </summary>
    public void ShowBuyTypeButton()
    {
        GameDebug.Log("shopModule.currBuyHeroType:" + shopModule.currBuyHeroType);
        switch (shopModule.currBuyHeroType)
        {
            case EnumBuyHeroType.buyHeroLow:
                // Reads the count of bag item 10173 into recruitNum and shows it in
                // label_LowMoney.
                var bag = ModuleManager.Instance.GetModule<BagModule>();
                recruitNum = bag.GetPropsDataItemNum(10173);
                panel_Low.gameObject.SetActive(true);
                label_LowMoney.text = "" + recruitNum;
                break;
            // buyHeroMiddle falls through to buyHeroFirstMiddle, so both show the middle panel
            // with the same fixed label text.
            case EnumBuyHeroType.buyHeroMiddle:

			case EnumBuyHeroType.buyHeroFirstMiddle:
				panel_Middle.gameObject.SetActive(true);
                label_MiddleMoney.text = "80";
                break;
            // buyHeroHighOnce and buyHeroFirstHigh share this branch; it shows the hero info
            // button, which the buyHeroHighMore branch hides.
            case EnumBuyHeroType.buyHeroHighOnce:

			case EnumBuyHeroType.buyHeroFirstHigh:
				panel_High.gameObject.SetActive(true);
                button_HighHeroInfo.gameObject.SetActive(true);
                label_HighMoney.text = "2680";
                label_HighOnceMoney.text = "280";
                // A SureDrawHighNum of 0 hides both count labels; any other value is written as
                // text.
                if (shopModule.SureDrawHighNum == 0)
                {
                    label_SureDrawHighNum.gameObject.SetActive(false);
                    label_SureDrawHighNumTips.gameObject.SetActive(false);
                }
                else
                {
                    label_SureDrawHighNum.gameObject.SetActive(true);
                    label_SureDrawHighNumTips.gameObject.SetActive(true);
                    label_SureDrawHighNum.text = "" + shopModule.SureDrawHighNum;
                }
                // The tips panel is turned on only when FirstPurple is non-zero; otherwise it
                // stays off from HideAllGameObject.
                if (shopModule.FirstPurple!=0)
                {
                    panel_Tips.gameObject.SetActive(true);
                }
                break;
            case EnumBuyHeroType.buyHeroHighMore:
                panel_High.gameObject.SetActive(true);
                // Hides the hero info button; after a multi draw, currHeroPrototype holds only the
                // last hero of the chain.
                button_HighHeroInfo.gameObject.SetActive(false);
                label_HighMoney.text = "2680";
                label_HighOnceMoney.text = "280";
                break;

            case EnumBuyHeroType.timeLimitDrawHeroBuy:
                panel_TimeListBuy.gameObject.SetActive(true);

                // A BuyFree of 0 shows the paid buy object; any other value shows the free one.
                if (officialEventsModule.officialEventsTimeLimitData.BuyFree == 0)
                {
                    go_TimeListBuyFree.SetActive(false);
                    go_TimeListBuyBuy.SetActive(true);
                }
                else
                {
                    go_TimeListBuyFree.SetActive(true);
                    go_TimeListBuyBuy.SetActive(false);
                }

                panel_LimitTimeTips.gameObject.SetActive(true);
                // Current score, score and rank are copied from the events module's time-limit
                // data as plain numbers.
                label_LimitTimeScale1.text = officialEventsModule.officialEventsTimeLimitData.CurrentScore.ToString();
                label_LimitTimeScale2.text = officialEventsModule.officialEventsTimeLimitData.Score.ToString();
                label_LimitTimeScale3.text = officialEventsModule.officialEventsTimeLimitData.Rank.ToString();

                //十连抽说明
                panel_Tips.gameObject.SetActive(true);
                // Example: BuyNums 3 gives 11 - 4 % 11 = 7; BuyNums 9 gives 1; BuyNums 10 gives 11
                // - 0 = 11, which hides the labels. For non-negative BuyNums the result runs from
                // 1 to 11. The two labels are the same ones the high branch uses.
                int num = zk_num - (officialEventsModule.officialEventsTimeLimitData.BuyNums + 1) % zk_num;
                if (num == zk_num)
                {
                    label_SureDrawHighNum.gameObject.SetActive(false);
                    label_SureDrawHighNumTips.gameObject.SetActive(false);
                }
                else
                {
                    label_SureDrawHighNum.gameObject.SetActive(true);
                    label_SureDrawHighNumTips.gameObject.SetActive(true);
                    label_SureDrawHighNum.text = "" + num;
                }
                break;
            case EnumBuyHeroType.timeLimitDrawHeroFree:
                panel_TimeListFree.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 设置英雄品质
    /// </summary>
    public void SetHeroName(EnumBuyHeroType buyType,int index)
    {
        if (buyType == EnumBuyHeroType.buyHeroHighMore)
        {
            if (nameList[index] != null)
            {
                nameList[index].SetActive(true);
                BuyHeroSuccessUICell buyHeroSuccessUICell = nameList[index].GetComponent<BuyHeroSuccessUICell>();
                buyHeroSuccessUICell.Show(buyType, Utilities.GetQualityColorStr(BuyHeroControll.Instance.currHeroPrototype.Quality) + BuyHeroControll.Instance.currHeroPrototype.Name, BuyHeroControll.Instance.currHeroPrototype.Quality);
            }
        }
        else
        {
            if (objSingleName != null)
            {
                objSingleName.SetActive(true);
                BuyHeroSuccessUICell buyHeroSuccessUICell = objSingleName.GetComponent<BuyHeroSuccessUICell>();
                buyHeroSuccessUICell.Show(buyType, Utilities.GetQualityColorStr(BuyHeroControll.Instance.currHeroPrototype.Quality) + BuyHeroControll.Instance.currHeroPrototype.Name, BuyHeroControll.Instance.currHeroPrototype.Quality);
            }
        }
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Clears the draw's pool before ChangeSceneDirect moves to the ACTIVITY scene with the
        // shop UI.
        ClearObjectPoor();
        Game.Instance.ChangeSceneDirect(SceneType.ACTIVITY, EnumUIType.theShopUI,false);
    }

    private void ButtonOnClick_LowBuy(ButtonScript obj, object args, object param1, object param2)
    {
        // With no items counted, a message tip opens and nothing is sent.
        if (recruitNum == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(LanguageKey.NotHaveGoldCard));
            return;
        }
        shopModule.SendBuyHeroMessage(1, EnumBuyHeroType.buyHeroLow);
    }

    private void ButtonOnClick_MiddleBuy(ButtonScript obj, object args, object param1, object param2)
    {
        // Sends buyHeroFirstMiddle only while FirstBule is 0 and cdTimeheroMiddleCountDownId is
        // not -1; otherwise it sends a regular middle draw.
        if (shopModule.FirstBule == 0 && shopModule.cdTimeheroMiddleCountDownId!=-1)
        {
            shopModule.SendBuyHeroMessage(1, EnumBuyHeroType.buyHeroFirstMiddle);
        }
        else
        {
            shopModule.SendBuyHeroMessage(1, EnumBuyHeroType.buyHeroMiddle);
        }
    }

    private void ButtonOnClick_HighBuy(ButtonScript obj, object args, object param1, object param2)
    {
       // Same rule for the high draw: buyHeroFirstHigh only while FirstPurple is 0 and
       // cdTimeheroHighCountDownId is not -1.
       if (shopModule.FirstPurple == 0 && shopModule.cdTimeheroHighCountDownId!=-1)
       {
            shopModule.SendBuyHeroMessage(1, EnumBuyHeroType.buyHeroFirstHigh);
       }
       else
       {
            shopModule.SendBuyHeroMessage(1, EnumBuyHeroType.buyHeroHighOnce);
       }
    }

    private void ButtonOnClick_HighBuyMore(ButtonScript obj, object args, object param1, object param2)
    {
       
        shopModule.SendBuyHeroMessage(1, EnumBuyHeroType.buyHeroHighMore);
    }

    private void ButtonOnClick_TimeListFreeBack(ButtonScript obj, object args, object param1, object param2)
    {
        // Returns to the official events UI with EnumOfficialEventsType.timeLimit passed along,
        // after the same pool cleanup as ButtonOnClick_Back.
        ClearObjectPoor();
        Game.Instance.ChangeSceneDirect(SceneType.ACTIVITY, EnumUIType.theOfficialEventsUI,false,EnumOfficialEventsType.timeLimit);
    }
    private void ButtonOnClick_TimeListBuyBuy(ButtonScript obj, object args, object param1, object param2)
    {
        officialEventsModule.SendEventTimeLimitDrawHeroMessage(1, 1);
    }

    private void ButtonOnClick_LowHeroInfo(ButtonScript obj, object args, object param1, object param2)
    {
        ShowHeroInfo();
    }
    private void ButtonOnClick_MiddleHeroInfo(ButtonScript obj, object args, object param1, object param2)
    {
        ShowHeroInfo();
    }
    private void ButtonOnClick_HighHeroInfo(ButtonScript obj, object args, object param1, object param2)
    {
        ShowHeroInfo();
    }
    private void ButtonOnClick_TimeListBuyHeroInfoy(ButtonScript obj, object args, object param1, object param2)
    {
        ShowHeroInfo();
    }
    /// <summary>
    /// All four info buttons end here; the hero info UI is opened first so GetUI can return it,
    /// then filled with the HeroItemData for the PrototypeId of the controller's currHeroPrototype.
    /// </summary>
    private void ShowHeroInfo()
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theHeroInfoUI);
        HeroInfoUI heroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
        heroInfoUI.SetHeroInfoUIData(HeroItemData.GetHeroItemData(BuyHeroControll.Instance.currHeroPrototype.PrototypeId), EnumUIType.none, EnumHeroUIListType.heroList);
    }
    /// <summary>
    /// Repeats the pool cleanup from BuyHeroControll.OnDestroy before the scene change, and also
    /// hides both display roots through the controller instance.
    /// </summary>
    private void ClearObjectPoor()
    {

        BuyHeroControll.Instance.objMore.SetActive(false);
        BuyHeroControll.Instance.objSingle.SetActive(false);
        ObjectPoolManager.Instance.DespawnAll("buyHero");
        var trans = Game.Instance.gameObject.transform.FindChild("buyHeroPoolManager");
        if (trans != null)
        {
            DestroyImmediate(trans.gameObject);
        }
    }
}
