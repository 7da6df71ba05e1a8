/*
 * Lets the player advance a hero one rank. It shows the current stats beside the next rank's
 * stats, lists the required materials with owned/required counts, and sends an "AdvanceHero"
 * request once the checks pass. SetHeroAdvanceUIData must be called after the screen opens,
 * because it sets source and the rank requirement that Show, ShowGoodsList, the buttons and
 * AddHeroModules read. When the reply arrives, stats are snapshotted before the hero data is
 * replaced, and effects play over two 0.5 second steps. The screen then refreshes and
 * HeroAdvanceSuccessUI opens with both snapshots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fixed snapshot of one hero's level and four combat stats. It is built in ResponseAdvanceHeroData
/// and passed to HeroAdvanceSuccessUI for display.
/// </summary>
public class HeroAdvanceData
{
    public HeroAdvanceData(float level, float hp, float attack, float physicalDefense, float magicDefense)
    {
        this.Level = level;
        this.HP = hp;
        this.Attack = attack;
        this.PhysicalDefense = physicalDefense;
        this.MagicDefense = magicDefense;
    }

    public float Level { get; private set;}
    public float HP { get; private set;}
    public float Attack { get; private set;}
    public float PhysicalDefense { get; private set;}
    public float MagicDefense { get; private set;}
}

public class HeroAdvanceUI : BaseUI
{
    /// <summary>
    /// Requirement key that stands for copies of the hero itself. ShowGoodsList resolves it to the
    /// hero prototype that shares source's CharactorID.
    /// </summary>
    const int selfPropsId = 9999;

    HeroItemData source;
    HeroItemData lastHeroItemData;

    public UIPanel panel_Left;
    public UIPanel panel_Right;
    public UIButton button_Close;
    public UIButton button_Back;
    public UIButton button_Jingjie;
    public UILabel[] label_Name;
    public UILabel[] label_Jingjie;
    public UILabel[] label_Zizhi;
    public UILabel[] label_Level;
    public UILabel[] label_HP;
    public UILabel[] label_Attack;
    public UILabel[] label_PhysicalDefense;
    public UILabel[] label_MagicDefense;
    public UILabel label_Money;
    public UIPanel panel_List;

    GameObject objGoodsCell;
    HeroModule heroModule;
    BagModule bagModule;
    AdvancedRequestPrototype advancedRequestPrototype;

    /// <summary>
    /// True when the hero's prototype has NextReq 0. advancedRequestPrototype is only assigned when
    /// this is false, so the code that reads that prototype checks this flag first.
    /// </summary>
    bool isAdvanceMax = false;
    GameObject objHeroLeft;
    GameObject objHeroRight;

    /// <summary>
    /// Ids of effects started by ResponseAdvanceHeroData and ComplateEffect. They are kept so
    /// ClearUIEffect can delete them before new ones play and on release.
    /// </summary>
    List<int> uiEffectList;

    HeroAdvanceData oldHeroAdvanceData;
    HeroAdvanceData newHeroAdvanceData;

    EnumUIType openType = EnumUIType.none;

    /// <summary>
    /// Set by ShowGoodsList. It stays true only when every listed material other than silver is
    /// owned in the required amount.
    /// </summary>
    bool isAdvanceNeedMaterial = true;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theHeroAdvanceUI;
    }

    protected override void OnLoad ()
    {
        uiEffectList = new List<int>();
        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        UIManager.SetButtonEventHandler (button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler (button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler (button_Jingjie.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Jingjie, null, null);

        // Subscribed here and removed in OnRelease. The reply is handled in
        // ResponseAdvanceHeroData.
        MessageController.Instance.AddNotification("AdvanceHero", ResponseAdvanceHeroData);

        base.OnLoad ();
    }

    protected override void SetUI (params object[] uiParams)
    {

        base.SetUI (uiParams);
    }
    
    protected override void OnLoadData ()
    {
        base.OnLoadData ();
    }
    
    protected override void OnRelease ()
    {
        MessageController.Instance.RemoveNotification("AdvanceHero", ResponseAdvanceHeroData);

        if (objHeroLeft != null)
        {
            GameObject.DestroyImmediate(objHeroLeft);
            objHeroLeft = null;
        }

        if (objHeroRight != null)
        {
            GameObject.DestroyImmediate(objHeroRight);
            objHeroRight = null;
        }

        ClearUIEffect();

        base.OnRelease ();
    }

    /// <summary>
    /// Called by HeroAdvanceSuccessUI when returning and by FontEffectComolete after an advance.
    /// isAdvanceMax and advancedRequestPrototype must be set before Show reads them. The advance
    /// button is re-enabled here because ResponseAdvanceHeroData disabled it.
    /// </summary>
    public void SetHeroAdvanceUIData(HeroItemData source, EnumUIType type)
    {
        this.source = source;
        this.openType = type;

        if (source.heroPrototype.NextReq != 0)
        {
            isAdvanceMax = false;
            advancedRequestPrototype = PrototypeManager.Instance.GetPrototype<AdvancedRequestPrototype>(source.heroPrototype.NextReq);
        }
        else
        {
            isAdvanceMax = true;
        }

        Show();

        button_Jingjie.isEnabled = true;

        AddHeroModules();
    }

    void Show()
    {   
        label_Name[0].text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + source.heroPrototype.Name;
        // Non-hero model types show the player's name instead of the prototype name, with the same
        // quality colour prefix.
        if (source.Type != EnumModelType.Hero)
        {
            label_Name[0].text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }

        label_Jingjie[0].text = "" + source.ClassLevel;
        label_Zizhi[0].text = "" + source.Aptitude(false);
        label_Level[0].text = "" + source.Level; 
        label_HP[0].text = "" + (int)source.HP();
        label_Attack[0].text = "" + (int)source.Attack();
        label_PhysicalDefense[0].text = "" + (int)source.PhysicalDefense();
        label_MagicDefense[0].text = "" + (int)source.MagicDefense();

        // At max rank the right-hand panel is hidden, the cost reads "0", and the material list is
        // emptied rather than rebuilt.
        if (isAdvanceMax)
        {
            label_Money.text = "0";
            panel_Right.gameObject.SetActive(false);

            ClearGoodsListItem();
        }
        else
        {
            label_Name[1].text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + source.heroPrototype.Name;
            if (source.Type != EnumModelType.Hero)
            {
                label_Name[1].text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
            }

            // The next rank shown is the requirement's Rank plus one. The stats in this column
            // come from the source's (true) overloads, the same values later snapshotted as the
            // after-advance stats.
            label_Jingjie[1].text = "" + (advancedRequestPrototype.Rank + 1);
            label_Zizhi[1].text = "" + source.Aptitude(true);
            label_Level[1].text = "" + source.Level; 
            label_HP[1].text = "" + (int)source.HP(true);
            label_Attack[1].text = "" + (int)source.Attack(true);
            label_PhysicalDefense[1].text = "" + (int)source.PhysicalDefense(true);
            label_MagicDefense[1].text = "" + (int)source.MagicDefense(true);

            // Silver is part of dicItemReq but appears only in label_Money. If it is absent, the
            // label keeps its previous text.
            if (advancedRequestPrototype.dicItemReq.ContainsKey((int)EnumBaseProperties.Silver))
            {
                label_Money.text = "" + advancedRequestPrototype.dicItemReq[(int)EnumBaseProperties.Silver];
            }

            ShowGoodsList();
        }
    }

    void ShowGoodsList()
    {
        ClearGoodsListItem();
        isAdvanceNeedMaterial = true;

        // Resets the scroll position so the rebuilt list starts from its first cell.
        panel_List.GetComponent<UIDraggablePanel>().SetDragAmount(0, 0, false);
        
        // Cells are laid out left to right 50 units apart. With three materials they sit at x =
        // -70, -20 and 30.
        float initPosX = -70;

        foreach (KeyValuePair<int, int> keyPair in advancedRequestPrototype.dicItemReq)
        {
            if(keyPair.Key == (int)EnumBaseProperties.Silver)
            {
                continue;
            }

            GameObject goodsCellObj = NGUITools.AddChild(panel_List.gameObject, objGoodsCell);
            GoodsCell goodsCell = goodsCellObj.GetComponent<GoodsCell>();

            GoodsBean goodsBean = null;

            if (keyPair.Key == selfPropsId)
            {
               HeroPrototype heroProotype = HeroPrototype.GetHeroProByCharactor(source.heroPrototype.CharactorID);
                goodsBean = new GoodsBean(heroProotype.PrototypeId, keyPair.Value);
            }
            else
            {
                goodsBean = new GoodsBean(keyPair.Key, keyPair.Value);
            }

            // The owned count depends on the prototype type. Props are counted by item id, while
            // talismans and heroes are counted as the length of the refining-material list their
            // module returns, with source.HeroId passed for heroes. Any other type leaves the
            // count at 0.
            int currentSum = 0;
            if (goodsBean.basePrototype is PropsItemPrototype)
            {
                currentSum = bagModule.GetPropsDataItemNum(keyPair.Key);
            }
            else if (goodsBean.basePrototype is TalismanPrototype)
            {
                List<TreasureItemData> tmpList = bagModule.GetTreasureRefiningMatList(goodsBean.Pid, 0);

                if (tmpList != null)
                {
                    currentSum = tmpList.Count;
                }
            }
            else if (goodsBean.basePrototype is HeroPrototype)
            {
                List<HeroItemData> tmpList = heroModule.GetRefiningMatList(goodsBean.Pid, source.HeroId);
                
                if (tmpList != null)
                {
                    currentSum = tmpList.Count;
                }
            }

            // When enough is owned, the cell shows "owned/required" plainly. Otherwise the same
            // text is wrapped in NGUI red colour markup and the material check fails: 2 owned of 5
            // shows "[ff0000]2/5[-]".
            if (currentSum >= goodsBean.num)
            {
                goodsCell.SetGoodsCellData(goodsBean.Pid,
                                           goodsBean.basePrototype.BackIcon1, 
                                           goodsBean.basePrototype.Icon, 
                                           currentSum + "/" + goodsBean.Num, 
                                           string.Empty,
                                           EnumGoodsCellNumPos.Center,
                                           false,
                                           false,
                                           -1, 
                                           true);
            }
            else
            {
                goodsCell.SetGoodsCellData(goodsBean.Pid,
                                           goodsBean.basePrototype.BackIcon1, 
                                           goodsBean.basePrototype.Icon, 
                                           "[ff0000]" + currentSum + "/" + goodsBean.Num + "[-]", 
                                           string.Empty,
                                           EnumGoodsCellNumPos.Center,
                                           false,
                                           false,
                                           -1, 
                                           true);

                //有道具不足
                isAdvanceNeedMaterial = false;
            }
            
            goodsCellObj.transform.localPosition = new Vector3(initPosX, 0, 0);
            
            initPosX += 50;
        }
    }

    /// <summary>
    /// Cells are destroyed immediately rather than at frame end, so the old cells are gone before
    /// ShowGoodsList adds new ones in the same call.
    /// </summary>
    void ClearGoodsListItem()
    {
        GoodsCell[] cells = panel_List.GetComponentsInChildren<GoodsCell>();
        for (int i = 0; i < cells.Length; i++)
        {
            GameObject.DestroyImmediate(cells[i].gameObject);
        }
    }

    /// <summary>
    /// Earlier models are destroyed first so repeated calls after each advance do not stack models.
    /// Below max rank, two copies of the same prefab appear at x = -80 and 80.
    /// </summary>
    void AddHeroModules()
    {
        if (objHeroLeft != null)
        {
            GameObject.DestroyImmediate(objHeroLeft);
            objHeroLeft = null;
        }

        if (objHeroRight != null)
        {
            GameObject.DestroyImmediate(objHeroRight);
            objHeroRight = null;
        }
        
        // x and y are halved and z is kept, so a UIScal of (2, 2, 2) becomes (1, 1, 2).
        Vector3 scaler = source.heroPrototype.UIScal;
        scaler.x = scaler.x * 0.5f;
        scaler.y = scaler.y * 0.5f;

        if (isAdvanceMax)
        {
            // At max rank only one model is created, and it is kept in objHeroLeft so OnRelease
            // and later calls destroy it.
            GameObject obj = Utilities.CreateUIModel(9, MainPanel.gameObject, source.HeroPrefabPath, scaler, true);
            objHeroLeft = obj;
            obj.transform.localPosition = new Vector3(-80, 75, -1);
            obj.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else
        {
            objHeroLeft = Utilities.CreateUIModel(9, MainPanel.gameObject, source.HeroPrefabPath, scaler, true);
            objHeroLeft.transform.localPosition = new Vector3(-80, 75, -1);
            objHeroLeft.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            
            objHeroRight = Utilities.CreateUIModel(9, MainPanel.gameObject, source.HeroPrefabPath, scaler, true);
            objHeroRight.transform.localPosition = new Vector3(80, 75, -1);
            objHeroRight.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
    }

    void ButtonOnClick_Close (ButtonScript obj, object args, object param1, object param2)
    {   
        // Returns to the screen recorded in openType. For any other value this handler does
        // nothing.
        switch (openType)
        {
            case EnumUIType.theHeroUI:
                UIManager.Instance.OpenMutexUI (true, EnumUIType.theHeroUI);
                break;

            case EnumUIType.theHeroInfoUI:
                UIManager.Instance.OpenMutexUI (true, EnumUIType.theTeamUI, false);
                break;
        }
    }

    void ButtonOnClick_Jingjie (ButtonScript obj, object args, object param1, object param2)
    {
        // Max rank is checked first because the level check reads advancedRequestPrototype, which
        // is not assigned for a hero already at max rank.
        if (isAdvanceMax)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText (30135));
            return;
        }

        // The two branches differ only in the message text, chosen by whether the source is a hero
        // model or another type.
        if (source.Level < advancedRequestPrototype.LevelReq)
        {
            if (source.Type == EnumModelType.Hero)
            {
                string message = string.Format(LanguageManager.Instance.GetText(30136), advancedRequestPrototype.LevelReq);
                UIManager.Instance.OpenMessageBox(message);
            }
            else
            {
                string message = string.Format(LanguageManager.Instance.GetText(30137), advancedRequestPrototype.LevelReq);
                UIManager.Instance.OpenMessageBox(message);
            }

            return;
        }

        // The material result was computed when the list was last drawn, not at click time.
        if (!isAdvanceNeedMaterial)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30097));
            return;
        }

        GameDebug.Log("进阶前 heroId = " + source.HeroId + " tId = " + source.TemplateId);
        // The request carries only the hero id, and ResponseAdvanceHeroData handles the reply.
        Notification notification = new Notification("AdvanceHero", this, null);
        notification ["notification_connect_ui"] = true;
        notification ["heroID"] = source.HeroId;
        notification.Send ();
    }

    void ResponseAdvanceHeroData(Notification notify)
    {
        // Stays disabled until SetHeroAdvanceUIData runs after the effect sequence, so the request
        // cannot be repeated while the screen animates.
        button_Jingjie.isEnabled = false;

        // Keeps the pre-advance data, which HeroAdvanceSuccessUI receives as its first parameter.
        lastHeroItemData = source;

        // Both snapshots are taken before the reply is applied. The new values come from the
        // source's (true) overloads, and both use the same source.Level.
        oldHeroAdvanceData = new HeroAdvanceData(source.Level, source.HP(), source.Attack(), source.PhysicalDefense(), source.MagicDefense());
        newHeroAdvanceData = new HeroAdvanceData(source.Level, source.HP(true), source.Attack(true), source.PhysicalDefense(true), source.MagicDefense(true));

        Dictionary<string, object> dicData = notify.Content as Dictionary<string, object>;
        heroModule.GotAdvanceHeroData(dicData);

        // After GotAdvanceHeroData, the hero is fetched again by id so source refers to the
        // module's current data.
        source = heroModule.GetHeroItemData(source.HeroId);

        // Removes effects left from an earlier advance before starting this one.
        ClearUIEffect();

        AudioManager.Instance.PlayGameAudio(1031372);

        int advanceEffectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_GeneralAdvance, null);
        uiEffectList.Add(advanceEffectId);

        Notification et = new Notification("ui_buttonRespond_Result",this,GuidMaskButtonRespond.GuidMaskButton_AdvancedSucc);
        et.Send(false);

        // ComplateEffect waits 0.5 seconds, then FontEffectComolete waits another 0.5, so the
        // screen refreshes about one second after the reply.
        StartCoroutine (ComplateEffect());
    }

    IEnumerator ComplateEffect()
    {
        yield return new WaitForSeconds(0.5f);

        int completeEffectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_AdvancedSucced, null);
        uiEffectList.Add(completeEffectId);
        
        StartCoroutine(FontEffectComolete());
    }

    IEnumerator FontEffectComolete()
    {
        yield return new WaitForSeconds(0.5f);

        // Redraws this screen with the advanced hero and re-enables the advance button.
        SetHeroAdvanceUIData(source, openType);

        AudioManager.Instance.PlayGameAudio(1031372);

        // The parameters follow the index order HeroAdvanceSuccessUI.SetUI reads. The final value
        // tells that screen to return here when it is closed.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroAdvanceSuccessUI, 
                                       lastHeroItemData, source, 
                                       oldHeroAdvanceData, newHeroAdvanceData, 
                                       openType, EnumUIType.theHeroAdvanceUI);
    }

    /// <summary>
    /// Deletes every tracked effect, then empties the list so the same ids are not deleted again
    /// later.
    /// </summary>
    void ClearUIEffect()
    {
        for (int i = 0; i < uiEffectList.Count; i++)
        {
            UIParticleEffectManager.Instance.DelectEffect(uiEffectList[i]);
        }
        
        uiEffectList.Clear();
    }
}
