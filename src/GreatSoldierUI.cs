/*
 * Runs the great-soldier window, which shows one soldier at a time from defaultSoldierList, picked
 * by the static curSelectIndex. For that soldier it shows a 3D model, level and experience labels
 * with a progress slider, fifty rows of attribute cells and a row of gift items from the bag. A
 * drag on the model runs through GreatSoldierUIControlCell. That cell changes curSelectIndex and
 * sends "ui_battleTeam_Move", then MoveComplete slides the model out and MoveCompleteRefresh
 * rebuilds the window. Comparing curSelectIndex with preSelectIndex tells the refresh methods
 * whether to reload the same soldier or switch to another. Gifting sends an "AddManualExp"
 * request, and ResponseGivingGift handles the answer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GreatSoldierUI:BaseUI
{
    #region static value

    #endregion

    /// <summary>
    /// control the drag way:use enough
    /// </summary>
    public static int curSelectIndex = 0;
    /// <summary>
    /// RefreshGreateSoldier resets this to the list count, so drag selection wraps within the
    /// loaded soldiers.
    /// </summary>
    public static int maxSelectIndex = 4;
    /// <summary>
    /// Caps both the number of attribute rows built and the level at which gifting is refused.
    /// </summary>
    private static int greatSoldierMaxLevel = 50;

    #region Widget value

    public UIPanel panel_Shop;
    public UIPanel panel_Props;
    public UIButton button_greatSoldierRecord;
    public UIButton button_greatSoldierSuccess;
    public UIButton button_OneKeyGiveaway;
    public UIButton button_Shop;
    public UIButton button_Arena;
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_FightPower;

    /// <summary>
    /// 进阶属性衍生方向(按钮选择)
    /// </summary>
    public UICheckbox checkbox_ProList;
    /// <summary>
    /// 显示所有属性（一级属性）
    /// </summary>
    public UICheckbox checkbox_ShowPro;
    public GameObject obj_ShowProMain;
    public UIPanel panel_ShowProCellList;
    public UIPanel panel_PropCellList;
    public GameObject obj_GreateSoldierList;
    public UISlider slider_Likeability;
    public UILabel lable_Name;
    public UILabel lable_Level;
    public UILabel lable_CurExp;
    public UILabel lable_NeedExp;
    public UILabel lable_UpgradeProbability;
    #endregion

    private GameObject objPrototype;
    private GameObject objProps;
    private List<GameObject> propsList;
    private List<GameObject> prototypeList;

    private BagModule bagModule;
    private GreatSoldierModule soldierModule;

    private BoxCollider props_collider;

    /// <summary>
    /// Index shown by the last RefreshGreateSoldierUI; -1 makes the first refresh read from the
    /// list rather than the module.
    /// </summary>
    private int preSelectIndex = -1;

    private List<GreatSoldierItemData> defaultSoldierList;
    private GreatSoldierItemData defaultSolider;

    private GameObject soliderObj;
    
    /// <summary>
    /// 人物在divice上的位置
    /// </summary>
    Vector3 srcPos = new Vector3(0f, -47.3f, 1f);

    #region Interface Methods

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theGreatSoldierUI;
    }

    protected override void OnLoad()
    {
        UIManager.Instance.OpenInterfaceWaitUI();
        // This collider is off at rest, is switched on when a gift request is sent and is switched
        // off again when the response arrives.
        props_collider = panel_PropCellList.GetComponent<BoxCollider>();
        prototypeList = new List<GameObject>();
        propsList = new List<GameObject>();
        props_collider.enabled = false;
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        soldierModule = ModuleManager.Instance.GetModule<GreatSoldierModule>();

        objPrototype = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/MingJiangShuXingCell") as GameObject;
        objProps = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/MingJiangLiWuCell") as GameObject;
        UIManager.SetButtonEventHandler(button_greatSoldierRecord.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GreatSoldierRecord, false);
        UIManager.SetButtonEventHandler(button_greatSoldierSuccess.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GreatSoldierSuccess, false);
        UIManager.SetButtonEventHandler(button_Shop.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Shop, false);
        UIManager.SetButtonEventHandler(button_Arena.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Arena, false);
        UIManager.SetButtonEventHandler(button_OneKeyGiveaway.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OneKeyGiveaway, false);
        // The two checkboxes share one handler, and the last flag becomes param1: false hides the
        // attribute panel, true shows it.
        UIManager.SetButtonEventHandler(checkbox_ProList.gameObject, EnumButtonEvent.OnClick, CheckOn_ShowProList, false, null);
        UIManager.SetButtonEventHandler(checkbox_ShowPro.gameObject, EnumButtonEvent.OnClick, CheckOn_ShowProList, true);
        MessageController.Instance.AddNotification("ui_Bag_Fresh", RefreshPropsList);
        MessageController.Instance.AddNotification("ui_battleTeam_Move", MoveComplete);
        MessageController.Instance.AddNotification("GreateSoldier_UI_Fresh", RefreshSelectGreatSoldier);
        MessageController.Instance.AddNotification("AddManualExp", ResponseGivingGift);
        Utilities.SetObjIsActive(lable_Name.gameObject, false);
        Utilities.SetObjIsActive(lable_Level.gameObject, false);
        Utilities.SetObjIsActive(lable_CurExp.gameObject, false);
        Utilities.SetObjIsActive(lable_NeedExp.gameObject, false);
        Utilities.SetObjIsActive(lable_UpgradeProbability.gameObject, false);
        Utilities.SetObjIsActive(panel_Shop.gameObject, false);
        base.OnLoad();
    }
    
    protected override void OnLoadData()
    {
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        obj_ShowProMain.SetActive(false);

        // With no list from SetUI, the module supplies both the soldier list and the starting
        // index; nothing is drawn if it returns null.
        if (defaultSoldierList == null)
        {
            if (soldierModule.GetDefaultSolider(out defaultSoldierList, out curSelectIndex) != null)
            {
                RefreshGreateSoldierUI();
                RefreshGreateSoldier();
                StartCoroutine(RefreshGreateSoliderPro());
                RefreshPropsList(null);
            }
        }
        else
        {
            RefreshGreateSoldierUI();
            RefreshGreateSoldier();
            StartCoroutine(RefreshGreateSoliderPro());
            RefreshPropsList(null);
        }

        UIManager.Instance.CloseInterfaceWaitUI();

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        StopAllCoroutines();
        MessageController.Instance.RemoveNotification("ui_Bag_Fresh", RefreshPropsList);
        MessageController.Instance.RemoveNotification("ui_battleTeam_Move", MoveComplete);
        MessageController.Instance.RemoveNotification("GreateSoldier_UI_Fresh", RefreshSelectGreatSoldier);
        MessageController.Instance.RemoveNotification("AddManualExp", ResponseGivingGift);
        base.OnRelease();
    }

    /// <summary>
    /// open UI:uiParams 武将ID；武将索引
    /// </summary>
    /// <param name="uiParams"></param>
    protected override void SetUI(params object[] uiParams)
    {
        // uiParams[0] is an optional soldier list, and uiParams[1] is read as the index whenever
        // any parameter is given.
        if (uiParams.Length > 0)
        {
            if (uiParams[0] is List<GreatSoldierItemData>)
            {
                List<GreatSoldierItemData> greatSoldierList = (List<GreatSoldierItemData>)uiParams[0];
                if (defaultSoldierList == null)
                {
                    defaultSoldierList = new List<GreatSoldierItemData>();
                }
                // The caller's entries are copied into the held list, so later changes to the
                // caller's list do not reach this window.
                defaultSoldierList.Clear();
                defaultSoldierList.AddRange(greatSoldierList);
            }
            curSelectIndex = (int)uiParams[1];
        }

        base.SetUI(uiParams);
    }
    #endregion
    #region RefreshUI
    private void RefreshSelectGreatSoldier(Notification notification)
    {
        UIManager.Instance.OpenInterfaceWaitUI();
        if(notification != null)
        {
            Dictionary<string, object> content = notification.Content as Dictionary<string, object>;
            if(content != null && content.ContainsKey("IsCrit"))
            {

            }
        }
        // The model is not rebuilt here, because the selection has not changed and the existing
        // model stays in place.
        RefreshGreateSoldierUI();
        StartCoroutine(RefreshGreateSoliderPro());
        RefreshPropsList(null);
        UIManager.Instance.CloseInterfaceWaitUI();
    }

    /// <summary>
    /// 刷新武将UI：刷新经验:详见服务器
    /// </summary>
    private void RefreshGreateSoldierUI()
    {
        // When the same soldier stays selected, it is fetched again by TemplateID so that the
        // level and experience updated by the module are shown; on a selection change the entry is
        // taken straight from the list.
        if (defaultSolider != null && curSelectIndex == preSelectIndex)
        {
            defaultSolider = soldierModule.GetGreatSoldierData(defaultSolider.TemplateID);
        }
        else
        {
            defaultSolider = defaultSoldierList[curSelectIndex];
        }

        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);

        // Prototype Exp values are totals up to a level, so the previous level's total is
        // subtracted to get progress within the current level. Example: prev total 200, current
        // total 500, soldier Exp 350 gives shown 150, needed 300 and slider 0.5.
        int preLevEXP = 0;
        if (defaultSolider.Level > 1)
        {
            var temPre = CelebrityPrototype.GetCelebrityPrototype(defaultSolider.Level - 1);
            if (temPre != null)
            {
                preLevEXP = temPre.Exp;
            }
        }
        CelebrityPrototype cp = CelebrityPrototype.GetCelebrityPrototype(defaultSolider.Level);
        
        Utilities.SetObjIsActive(lable_Name.gameObject, true);
        lable_Name.text = Utilities.GetQualityColorStr(defaultSolider.GreatSoldierPro.Quality) + defaultSolider.GreatSoldierPro.Name;

        Utilities.SetObjIsActive(lable_Level.gameObject, true);
        lable_Level.text = string.Empty + defaultSolider.Level;

        Utilities.SetObjIsActive(lable_CurExp.gameObject, true);
        lable_CurExp.text = string.Empty + (defaultSolider.Exp - preLevEXP);

        Utilities.SetObjIsActive(lable_UpgradeProbability.gameObject, true);
        // Values below 1 are treated as a fraction and scaled, so 0.256 shows "25.60"; values of 1
        // or more are shown unscaled, so 1 shows "1.00".
        if(defaultSolider.UpgradeProbability < 1f)
        {
            float upgradeProbability = defaultSolider.UpgradeProbability * 100f;
            lable_UpgradeProbability.text = string.Empty + upgradeProbability.ToString("#0.00");
        }
        else
        {
            lable_UpgradeProbability.text = string.Empty + defaultSolider.UpgradeProbability.ToString("#0.00");
        }
        
        if (cp != null)
        {
            Utilities.SetObjIsActive(lable_NeedExp.gameObject, true);
            lable_NeedExp.text = string.Empty + (cp.Exp - preLevEXP);

            // A non-positive total skips the division and shows a full bar.
            if(cp.Exp > 0)
            {
                slider_Likeability.sliderValue = (float)((float)defaultSolider.Exp - (float)preLevEXP) / ((float)cp.Exp - (float)preLevEXP);
            }
            else
            {
                slider_Likeability.sliderValue = 1f;
            }
        }

        // Recorded here so that MoveComplete and MoveCompleteRefresh can tell whether a drag
        // actually changed the selection.
        preSelectIndex = curSelectIndex;
    }

    //人物移出顺序列表
    private void MoveComplete(Notification notification)
    {
        Vector3 temPos = Vector3.zero;
        bool isLeft = (bool)notification.Content;
        // On a changed selection the model slides 250 units to the side of the drag (left drag to
        // -250) over 0.5 s before the rebuild. Otherwise it glides back to srcPos.
        if (curSelectIndex != preSelectIndex)
        {
            if (isLeft)
            {
                temPos = new Vector3(-250f, srcPos.y, srcPos.z);
                iTween.CompleteMethod callBack = MoveCompleteRefresh;
                iTween.MoveTo(soliderObj, iTween.Hash("position", temPos, "islocal", true, "delay", 0f, "time", 0.5f,
                    "oncomplete", callBack));
            }
            else
            {
                temPos = new Vector3(250f, srcPos.y, srcPos.z);
                iTween.CompleteMethod callBack = MoveCompleteRefresh;
                iTween.MoveTo(soliderObj, iTween.Hash("position", temPos, "islocal", true, "delay", 0f, "time", 0.5f,
                    "oncomplete", callBack));
            }
        }
        else
        {
            iTween.MoveTo(soliderObj, iTween.Hash("position", srcPos, "islocal", true, "delay", 0f, "time", 0.5f));
        }
    }
    //人物移出完成
    private void MoveCompleteRefresh()
    {
        UIManager.Instance.OpenInterfaceWaitUI();
        if (curSelectIndex != preSelectIndex)
        {
            if (soliderObj != null)
            {
                Utilities.SetObjIsActive(soliderObj, false);
                // The old model is destroyed at once so that the model RefreshGreateSoldier
                // creates is the only one left under the same parent.
                DestroyImmediate(soliderObj);
            }
            RefreshGreateSoldierUI();
            RefreshGreateSoldier();
            StartCoroutine(RefreshGreateSoliderPro());
        }
        UIManager.Instance.CloseInterfaceWaitUI();
    }

    /// <summary>
    /// 刷新武将属性
    /// </summary>
    private void RefreshGreateSoldier()
    {
        // maxSelectIndex is the wrap bound GreatSoldierUIControlCell uses when it steps the
        // selection.
        maxSelectIndex = defaultSoldierList.Count;
        if (defaultSolider.GreatSoldierPro != null)
        {
            string prefabPath = string.Empty;
            // When no hero prefab path is found for the character ID, the prototype's own
            // PrefabPath is used.
            if(!Utilities.GetHeroPrefabPath(defaultSolider.GreatSoldierPro.CharactorID, out prefabPath))
            {
                prefabPath = defaultSolider.GreatSoldierPro.PrefabPath;
            }
            soliderObj = Utilities.CreateUIModel(8, obj_GreateSoldierList, prefabPath, defaultSolider.GreatSoldierPro.UIScal);
            soliderObj.transform.localPosition = srcPos;
            // The added control cell and box collider let the model receive drag and press events,
            // and the 180° Y rotation turns it toward the camera.
            soliderObj.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            GreatSoldierUIControlCell soliderControlCell = soliderObj.AddComponent<GreatSoldierUIControlCell>();
            BoxCollider collider = soliderObj.AddComponent<BoxCollider>();
            collider.size = new Vector3(0.42f, 0.95f, 1f);
            collider.center = new Vector3(0f, 0.41f, 0f);
        }
    }

    /// <summary>
    /// 刷新觉醒属性
    /// </summary>
    /// <returns></returns>
    private IEnumerator RefreshGreateSoliderPro()
    {
        // Old rows are cleared first, so repeated refreshes replace the list instead of stacking
        // onto it.
        ClearPrototypeCellList();

        if (defaultSolider.GreatSoldierPro != null)
        {
            float proUnitsY = 15;
            Vector3 localPos = Vector3.zero;
            Vector2 proInitPos = new Vector2(0f, 50f);

            LikeabilityPrototype likeabilityPro = PrototypeManager.Instance.GetPrototype<LikeabilityPrototype>(defaultSolider.GreatSoldierPro.HeroAttackType);
            if(likeabilityPro == null)
            {
                yield break;
            }
            // Each row sits 15 units below the last, starting at y = 50: row 0 at 50, row 3 at 5,
            // row 49 at -685. Rows draw from ten prototype entries by i % 10, and a 0.005 s wait
            // between rows spreads creation over frames.
            for (int i = 0; i < greatSoldierMaxLevel; i++)
            {
                GameObject Item = NGUITools.AddChild(panel_ShowProCellList.gameObject, objPrototype);
                localPos.y = proInitPos.y - i * proUnitsY;
                Item.transform.localPosition = localPos;
                prototypeList.Add(Item);
                GreatSoldierProCell tempProCell = Item.GetComponent<GreatSoldierProCell>();

                tempProCell.SetSoldierPrototype(defaultSolider.GreatSoldierPro.Quality,i + 1, likeabilityPro.Prototype[i % 10],defaultSolider.Level);
                yield return new WaitForSeconds(0.005f);
            }
        }
    }
    //清空属性列表
    private void ClearPrototypeCellList()
    {
        for (int i = 0; i < prototypeList.Count; ++i)
        {
            DestroyImmediate(prototypeList[i]);
        }
        prototypeList.Clear();
    }

    /// <summary>
    /// 刷新物品列表
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshPropsList(Notification notify)
    {
        ClearPropsList();

        Vector2 propsGridInitPos = new Vector2(-95, 0f);
        Vector3 tempPos = Vector3.zero;
        List<PropsItemData> tempPropsList = bagModule.GetPropsListByUseType(EnumUseType.IncreaseGeneralLike);
        // Gift cells are laid out 60 units apart from x = -95: cell 0 at -95, cell 3 at 85. Each
        // cell receives this UI.
        for (int i = 0; i < tempPropsList.Count; ++i)
        {
            GameObject Item = NGUITools.AddChild(panel_PropCellList.gameObject, objProps);
            GreatSoldierGiftCell tempProCell = Item.GetComponent<GreatSoldierGiftCell>();

            tempProCell.SetSoldierGiftCellData(tempPropsList[i] ,this);
            tempPos.x = propsGridInitPos.x + i * 60;
            Item.transform.localPosition = tempPos;
            propsList.Add(Item);
        }

        // With no gift items the shop panel replaces the gift panel; when items return the gift
        // panel is shown again.
        if (tempPropsList.Count < 1)
        {
            Utilities.SetObjIsActive(panel_Shop.gameObject, true);
            Utilities.SetObjIsActive(panel_Props.gameObject, false);
        }
        else
        {
            Utilities.SetObjIsActive(panel_Shop.gameObject, false);
            Utilities.SetObjIsActive(panel_Props.gameObject, true);
        }
    }

    private void ClearPropsList()
    {
        for (int i = 0; i < propsList.Count; ++i)
        {
            DestroyImmediate(propsList[i]);
        }
        propsList.Clear();
    }
    #endregion
    #region  UI Event
    /// <summary>
    /// param1 is the flag given at registration. Showing hides the ShowPro checkbox and slides the
    /// panel in to x = 101. Hiding slides it out to x = 195.3, and ProMoveIntoComplete then
    /// deactivates it.
    /// </summary>
    private void CheckOn_ShowProList(ButtonScript obj, object args, object param1, object param2)
    {
        bool isCheck = (bool)param1;
        if(isCheck)
        {
            checkbox_ShowPro.gameObject.SetActive(false);
            Vector3 endPos = new Vector3(101f, 68.3f);
            obj_ShowProMain.SetActive(true);
            iTween.MoveTo(obj_ShowProMain, iTween.Hash("position", endPos, "islocal", true, "delay", 0f, "time", 0.1f));
        }
        else
        {
            Vector3 endPos = new Vector3(195.3f, 68.3f);
            checkbox_ShowPro.gameObject.SetActive(true);
            iTween.CompleteMethod callBack = ProMoveIntoComplete;
            iTween.MoveTo(obj_ShowProMain, iTween.Hash("position", endPos, "islocal", true, "delay", 0f, "time", 0.1f,"oncomplete",callBack));
        }
    }

    private void ProMoveIntoComplete()
    {
        obj_ShowProMain.SetActive(false);
    }

    private void ButtonOnClick_OneKeyGiveaway(ButtonScript obj, object args, object param1, object param2)
    {
        if (defaultSolider.Level >= greatSoldierMaxLevel)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000768)); //已达人物最高等级
            return;
        }

        List<PropsItemData> tempPropsList = bagModule.GetPropsListByUseType(EnumUseType.IncreaseGeneralLike);
        if (tempPropsList.Count <= 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000737));
            return;
        }

        // At most the first 50 gift template IDs are sent, and the giveaway mode flag is 1.
        List<int> propIDList = new List<int>();
        for (int i = 0; i < tempPropsList.Count; ++i)
        {
            if (i >= 50)
                break;
            propIDList.Add(tempPropsList[i].TemplateID);
        }

        SendGivinggift(propIDList, 1);
        SendHeroFeedGuideMsg();
    }

    private void ButtonOnClick_GreatSoldierRecord(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theGreatSoldierCataloguedUI);
    }

    private void ButtonOnClick_GreatSoldierSuccess(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theGreatSoldierSuccessUI);
    }

    private void ButtonOnClick_Shop(ButtonScript obj, object args, object param1, object param2)
    {
        ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();
        shopModule.SendShopInfoDataMessage(EnumShopUIListType.propsList);
    }

    /// <summary>
    /// 竞技场
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Arena(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theArenaUI, GetUIType());
    }
    #endregion

    

    #region 请求 发送

    //送礼
    public void SendGivinggift(List<int> useList, int isFastPresented)
    {
        if (defaultSolider.Level >= greatSoldierMaxLevel)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000768)); // 已达人物最高等级
            return;
        }

        Notification notification = new Notification("AddManualExp", this);
        notification["notification_connect_ui"] = true;
        notification["useIDList"] = useList;
        notification["targetID"] = defaultSolider.TemplateID;
        notification["useType"] = isFastPresented;
        notification.Send(true);
        props_collider.enabled = true;

        SendHeroFeedGuideMsg();
    }

    //送礼响应
    private void ResponseGivingGift(Notification notify)
    {
        // The response turns the collider back off, plays the feed sound and particle effect, and
        // has the module update its data for this soldier's race and order.
        props_collider.enabled = false;
        AudioManager.Instance.PlayGameAudio(1031378);
        soldierModule.SetGeneralData(defaultSolider.GreatSoldierPro.Race, defaultSolider.Order);
        UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_SoldierFeed, null);
    }

    #endregion
    #region UI 引导
    /// <summary>
    /// Reports the hero-feed button press to the guide system.
    /// </summary>
    private void SendHeroFeedGuideMsg()
    {
        Notification noti = new Notification("ui_buttonRespond_Result", this);
        noti.Content = GuidMaskButtonRespond.GuidMaskButton_HeroFeed;
        noti.Send(false);
    }

    #endregion
}
