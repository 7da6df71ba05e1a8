/*
 * A two-tab hero strengthening screen. The kapai tab feeds the heroes queued in
 * heroModule.swallowHeroList into the hero as experience, and the jianghun tab spends the WillSoul
 * property to fill the current level's remaining experience. SetUI stores the opening screen, the
 * hero and whether to clear the shared swallow list; OnLoadData then draws stats, spawns the model
 * and selects the kapai tab. Each tab recomputes a preview made of a scaled slider overlay and a
 * level label that OnUpdate pulses. Strengthen buttons send a "StrengHero" notification, and its
 * reply refreshes the hero and chains particle effects, which stop once isRelease is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroUpUI : BaseUI
{
    /// <summary>
    /// Screen that opened this one, read from uiParams[0]; the Close handler switches on it, and
    /// values other than the two handled cases make Close do nothing.
    /// </summary>
    private EnumUIType openType = EnumUIType.none;
    /// <summary>
    /// Hero being strengthened; each successful response replaces it with fresh data fetched from
    /// heroModule by the same HeroId.
    /// </summary>
    private HeroItemData source;
    public UIButton button_Close;
    public UICheckbox checkBox_Kapai;
    public UICheckbox checkBox_Jianghun;
    public UISlider slider_Level;
    public UILabel label_Name;
    public UILabel label_Level;
    public UILabel label_AddLevel;
    public UILabel label_ClassLevel;
    public UILabel label_HP;
    public UILabel label_Attack;
    public UILabel label_PhysicalDefense;
    public UILabel label_MagicDefense;
    public UISprite sprite_HeadBackBox1;
    public UISprite sprite_HeadBackBox2;
    public UISprite sprite_Kind;
    public UISprite[] sprite_Star;
    public UIPanel panel_Kapai;
    public UIButton button_Qianghua;
    public UIButton button_AutoAdd;
    public UIButton[] button_AddHeads;
    public UISprite[] sprite_AddHeads;
    public UISprite[] sprite_AddHeadsBack;
    public UILabel label_CostMoney;
    public UILabel label_Exp;
    public UIPanel panel_Jianghun;
    public UIButton button_JHQianghua;
    public UIButton button_JHQianghuaFive;
    public UILabel label_Jianghun;
    public UILabel label_NextJianghun;
    public UILabel label_JHMoney;
    public UILabel label_JHExp;
    /// <summary>
    /// Pulse state for the preview overlay: OnUpdate adds signAlpha to this every frame, and the
    /// sign flips at 0 and 1.
    /// </summary>
    private float sliderCentergroundAlpha = 0f;
    private float signAlpha = 0.01f;
    /// <summary>
    /// Full-size overlay scale captured in OnLoad; ShowAddExpInfo sets the overlay's x to a
    /// fraction of this x, so it must be read before any preview shrinks it.
    /// </summary>
    private Vector3 sliderCentergroundScale = Vector3.one;
    public UISprite sprite_SliderCenterground;

    /// <summary>
    /// "atlas|sprite" strings read from the first slot as built, used to reset every slot to empty
    /// before redrawing.
    /// </summary>
    private string defaultHeadIconName = string.Empty;
    private string defaultHeadBackIconName = string.Empty;

    private HeroModule heroModule;
    private EnumHeroUpUIListType currUpUIType;

    private BoxCollider boxCollider;
    /// <summary>
    /// Ids of particle effects currently playing, kept so ClearUIEffect can delete them before the
    /// next effect or on release.
    /// </summary>
    private List<int> uiEffectIdList;
    /// <summary>
    /// Set in OnRelease; the response handler and effect callbacks check it so a delayed reply or
    /// effect completion does nothing once the screen is gone.
    /// </summary>
    private bool isRelease;
    /// <summary>
    /// Original local position of the star row's parent; SetStarNum resets to it before shifting,
    /// so repeated calls do not add offsets together.
    /// </summary>
    private Vector3 starSrcPos = Vector3.zero;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theHeroUpUI;
    }

    protected override void OnLoad()
    {
        uiEffectIdList = new List<int>();
        // The MainPanel collider starts disabled; it is enabled while swallow effects play and
        // disabled again in OpenHeroUPSuccess.
        boxCollider = MainPanel.GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        starSrcPos = sprite_Star[0].transform.parent.localPosition;

        heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        //初始化按钮回调
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Close);
        // Both tab checkboxes share one handler and pass their tab type as param1.
        UIManager.SetButtonEventHandler(checkBox_Kapai.gameObject, EnumButtonEvent.OnClick,
            CheckOnFrameCheckbox, EnumHeroUpUIListType.kapai);
        UIManager.SetButtonEventHandler(checkBox_Jianghun.gameObject, EnumButtonEvent.OnClick,
           CheckOnFrameCheckbox, EnumHeroUpUIListType.jianghun);
        UIManager.SetButtonEventHandler(button_Qianghua.gameObject, EnumButtonEvent.OnClick,
           ButtonOnClick_Qianghua);
        UIManager.SetButtonEventHandler(button_AutoAdd.gameObject, EnumButtonEvent.OnClick,
          ButtonOnClick_AutoAdd);
        UIManager.SetButtonEventHandler(button_JHQianghua.gameObject, EnumButtonEvent.OnClick,
          ButtonOnClick_JHQianghua);
        UIManager.SetButtonEventHandler(button_JHQianghuaFive.gameObject, EnumButtonEvent.OnClick,
          ButtonOnClick_JHQianghuaFive);
        // Every slot button is registered with its index, but ButtonOnClick_AddItem opens the same
        // picker whatever the index.
        for (int i = 0; i < button_AddHeads.Length; ++i)
        {
            UIManager.SetButtonEventHandler(button_AddHeads[i].gameObject, EnumButtonEvent.OnClick,
         ButtonOnClick_AddItem, i);
        }

        //初始化头像信息
        defaultHeadIconName = sprite_AddHeads[0].atlas.name + "|" + sprite_AddHeads[0].spriteName;
        defaultHeadBackIconName = sprite_AddHeadsBack[0].atlas.name + "|" + sprite_AddHeadsBack[0].spriteName;

        //强化成功返回
        MessageController.Instance.AddNotification("StrengHero", ResponseStrengthenHeroData);

        //初始化数据
        sliderCentergroundScale = sprite_SliderCenterground.transform.localScale;
        // The projected-level label and overlay stay hidden until a preview has positive
        // experience to show.
        label_AddLevel.gameObject.SetActive(false);
        sprite_SliderCenterground.gameObject.SetActive(false);

        base.OnLoad();
    }

    

    /// <summary>
    /// uiParams holds [0] an EnumUIType boxed as int, [1] the HeroItemData, and [2] an optional
    /// bool. A null or empty array returns before base.SetUI runs.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        if (null == uiParams || uiParams.Length == 0)
        {
            return;
        }
        openType = (EnumUIType)(int)uiParams[0];
        //切换英雄时候，需要重新打开该界面
        source = (HeroItemData)uiParams[1];

        bool isClearSoap = true;
        // With no third entry the swallow list is cleared. Passing false keeps the heroes already
        // chosen.
        if (uiParams.Length > 2)
        {
            //新增一个字段　区分强化后刷新界面和切换界面的　记录数据
            isClearSoap = (bool)uiParams[2];
        }
        if (isClearSoap)
        {
            heroModule.swallowHeroList.Clear();
        }
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void OnLoadData()
    {
        // Show reads the source set in SetUI. SetCheckOnTabState then forces the kapai tab, so
        // every load starts there.
        Show();
        AddHeroModules();
        SetCheckOnTabState(EnumHeroUpUIListType.kapai);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        // Set before effects are deleted so any completion callback fired during teardown returns
        // early.
        isRelease = true;
        ClearUIEffect();
        MessageController.Instance.RemoveNotification("StrengHero", ResponseStrengthenHeroData);
        base.OnRelease();
    }

    protected override void OnUpdate(float deltaTime)
    {
        // The pulse moves by a fixed step per frame, not by deltaTime. From 0 at +0.05 it takes 20
        // frames to reach 1. At 1 it hides the base level and shows the projected one; at 0 it
        // swaps them back.
        if (sprite_SliderCenterground.gameObject.activeSelf)
        {
            sliderCentergroundAlpha += signAlpha;
            if (sliderCentergroundAlpha >= 1f)
            {
                signAlpha = -0.05f;
                label_Level.alpha = 0;
                label_AddLevel.gameObject.SetActive(true);
            }
            if (sliderCentergroundAlpha <= 0f)
            {
                signAlpha = 0.05f;
                label_Level.alpha = 1;
                label_AddLevel.gameObject.SetActive(false);
            }
            label_AddLevel.alpha = sliderCentergroundAlpha;
            sprite_SliderCenterground.alpha = sliderCentergroundAlpha;
        }
        base.OnUpdate(deltaTime);
    }

    /// <summary>
    /// Quality indexes the head frame arrays as Quality - 1, so quality 1 uses index 0. The slider
    /// shows experience gained in the current level over what the level needs. The five slots and
    /// cost labels are reset, then the active tab redraws its own preview.
    /// </summary>
    private void Show()
    {
        //星
        SetStarNum(source.heroPrototype.Quality);
        //职业图片
        AtlasManager.SetSpriteName(sprite_Kind, source.heroPrototype.TypeIcon);
        //头像底框
        AtlasManager.SetSpriteName(sprite_HeadBackBox1, SpriteNamesList.HeroInfoHeadBackBoxIcon[source.heroPrototype.Quality - 1]);
        AtlasManager.SetSpriteName(sprite_HeadBackBox2, SpriteNamesList.HeroInfoHeadBackIcon[source.heroPrototype.Quality - 1]);
        //数值
        slider_Level.sliderValue = source.GetNextHasExp() / source.GetNextExp();
        label_Name.text = label_Name.text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + source.heroPrototype.Name;
        label_Level.alpha = 1;
        label_Level.text = "" + source.Level;
        label_ClassLevel.text = "" + source.ClassLevel;
        label_HP.text = "" + (int)source.HP();
        label_Attack.text = "" + (int)source.Attack();
        label_PhysicalDefense.text = "" + (int)source.PhysicalDefense();
        label_MagicDefense.text = "" + (int)source.MagicDefense();

        //resetUibeforeUpdate
        for (int i = 0; i < sprite_AddHeads.Length; ++i)
        {
            AtlasManager.SetSpriteName(sprite_AddHeads[i], defaultHeadIconName);
            AtlasManager.SetSpriteName(sprite_AddHeadsBack[i], defaultHeadBackIconName);
        }
        label_CostMoney.text = "0";
        label_Exp.text = "0";

        switch (currUpUIType)
        {
            case EnumHeroUpUIListType.kapai:
                ShowAddKapaiInfo();
                break;
            case EnumHeroUpUIListType.jianghun:
                ShowJianghunInfo();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The model gets 0.8 of the prototype's UI scale in x and y, sits at a fixed offset on
    /// MainPanel, and is turned 180 degrees about Y.
    /// </summary>
    private void AddHeroModules()
    {
        Vector3 s = source.heroPrototype.UIScal;
        s.x = s.x * 0.8f;
        s.y = s.y * 0.8f;

        GameObject go = Utilities.CreateUIModel(9, MainPanel.gameObject, source.HeroPrefabPath, s, true);
        go.transform.localPosition = new Vector3(-50, -42, -1);
        go.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }

    #region buttonClickHandler

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        switch (openType)
        {
            case EnumUIType.theHeroUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUI);
                break;
            case EnumUIType.theHeroInfoUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
        }
    }

    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicking the tab already shown does nothing, so reselecting jianghun does not clear the
        // swallow list again.
        if (currUpUIType == (EnumHeroUpUIListType)param1)
            return;

        SetCheckOnTabState((EnumHeroUpUIListType)param1);
    }

    private void SetCheckOnTabState(EnumHeroUpUIListType param)
    {
        currUpUIType = param;
        switch (param)
        {
            case EnumHeroUpUIListType.kapai:
                panel_Kapai.gameObject.SetActive(true);
                panel_Jianghun.gameObject.SetActive(false);
                ShowAddKapaiInfo();
                break;
            case EnumHeroUpUIListType.jianghun:
                // Entering jianghun drops any queued swallow heroes, so going back to kapai shows
                // empty slots.
                heroModule.swallowHeroList.Clear();
                panel_Jianghun.gameObject.SetActive(true);
                panel_Kapai.gameObject.SetActive(false);
                ShowJianghunInfo();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 更新卡牌界面
    /// </summary>
    public void ShowAddKapaiInfo()
    {
        for (int i = 0; i < sprite_AddHeads.Length; ++i)
        {
            AtlasManager.SetSpriteName(sprite_AddHeads[i], defaultHeadIconName);
            AtlasManager.SetSpriteName(sprite_AddHeadsBack[i], defaultHeadBackIconName);
        }
        float addExp = 0f;
        for (int i = 0; i < heroModule.swallowHeroList.Count; ++i)
        {
            long heroId = heroModule.swallowHeroList[i];
            var heroData = heroModule.GetHeroItemData(heroId);
            if (heroData != null)
            {
                if (i < 5)
                {
                    AtlasManager.SetSpriteName(sprite_AddHeadsBack[i], heroData.heroPrototype.BackIcon1);
                    AtlasManager.SetSpriteName(sprite_AddHeads[i], heroData.heroPrototype.Icon);
                    addExp += heroData.AllExp;
                }
            }
        }
        label_CostMoney.text = "" + addExp;
        label_Exp.text = "" + addExp;
        ShowAddExpInfo(EnumHeroUpUIListType.kapai, addExp);
    }

    /// <summary>
    /// 更新将魂界面
    /// </summary>
    private void ShowJianghunInfo()
    {
        // Experience still needed for the next level. At level 1, expMultipleValue[Quality] is
        // added; for example, need 100, have 40, quality 3 gives 60 + 8 = 68.
        float leftexp=source.GetNextExp() - source.GetNextHasExp();
        if (source.Level == 1)
        {
            leftexp += expMultipleValue[source.heroPrototype.Quality];
        }

        // The current WillSoul balance is shown as the property string. The remaining experience
        // fills the next-requirement, cost and gain labels alike.
        label_Jianghun.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.WillSoul);
        label_NextJianghun.text = "" + leftexp;
        label_JHMoney.text = "" + leftexp;
        label_JHExp.text = "" + leftexp;
        ShowAddExpInfo(EnumHeroUpUIListType.jianghun, leftexp);
    }

    /// <summary>
    /// 显示计算经验后的等级图片
    /// </summary>
    private void ShowAddExpInfo(EnumHeroUpUIListType type,float addExp)
    {

        //更新前隐藏预计提升等级图片
        sprite_SliderCenterground.gameObject.SetActive(false);
        label_AddLevel.gameObject.SetActive(false);
        // Zero or negative gain leaves the overlay hidden and the base level fully visible.
        if (addExp <= 0f)
        {
            label_Level.alpha = 1;
            return;
        }
        sprite_SliderCenterground.gameObject.SetActive(true);
        label_AddLevel.gameObject.SetActive(true);
        sliderCentergroundAlpha = 0;
        sprite_SliderCenterground.alpha = 1;
        // Alpha 0 with step 0 makes the next OnUpdate hit the <= 0 branch, which sets +0.05 and
        // starts the pulse from the base-level side.
        signAlpha = 0;

        // Progress ratio within the current level after adding addExp. It is clamped below to 0.01
        // and above to 1, so a gain that crosses levels shows a full bar.
        float value = (source.GetNextHasExp() + addExp) / source.GetNextExp();
        // getHeroExpLevel returns the first level whose threshold exceeds the total experience,
        // one above the level actually reached, hence the decrements below.
        int tempLevel = getHeroExpLevel(source.heroPrototype.Quality, (int)(source.Exp + addExp), source.Level);

        if (type == EnumHeroUpUIListType.jianghun)
        {
            //如果卡牌等级不为1,编辑等级需要减去将魂的1个等级
            if (source.Level > 1)
            {
                tempLevel--;
            }
        }
        else {
            tempLevel--;
        }

        if (value > 1)
        {
            value = 1;
        }
        if (value <= 0)
        {
            value = 0.01f;
        }
        if (value <= 0)
        {
            value = 0.01f;
        }
        float scalx = value * sliderCentergroundScale.x;
        // The player's MajorLevel caps the projection; a projection above it shows the cap and a
        // tip instead.
        int headerLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
       
        if (tempLevel > headerLevel)
        {
            label_AddLevel.text = "" + headerLevel;
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30191));
        }
        else
        {
            label_AddLevel.text = "" + tempLevel;
        }

        // Overlay width is the progress ratio times the full width captured in OnLoad; height and
        // depth keep their full values.
        sprite_SliderCenterground.transform.localScale = new Vector3(scalx, sliderCentergroundScale.y, sliderCentergroundScale.z);
    }

    private void ButtonOnClick_Qianghua(ButtonScript obj, object args, object param1, object param2)
    {
        if (!CheckHeroUp())
            return;
        // Type 1 is the swallow strengthen; SendStrengthenHeroMessage refuses it when no hero is
        // queued.
        SendStrengthenHeroMessage(1);
    }

    private void ButtonOnClick_AutoAdd(ButtonScript obj, object args, object param1, object param2)
    {
        heroModule.swallowHeroList.Clear();
        // Asks the module for up to as many candidates as there are slot buttons, then queues the
        // ids of at most the first five before redrawing the kapai preview.
        List<HeroItemData> swallowHeroLit = heroModule.GetHeroAutoSwallowList(button_AddHeads.Length, source.HeroId);
        for (int i = 0; i < swallowHeroLit.Count; ++i)
        {
            if (i < 5)
            {
                heroModule.swallowHeroList.Add(swallowHeroLit[i].HeroId);
            }
        }
        ShowAddKapaiInfo();

        // Reports the auto-add press to the guide mask through the "ui_buttonRespond_Result"
        // notification.
        Notification guiMaskButtonRespond = new Notification("ui_buttonRespond_Result", this,
            GuidMaskButtonRespond.GuidMaskButton_AutoAdd);
        guiMaskButtonRespond.Send(false);
    }

    private void ButtonOnClick_AddItem(ButtonScript obj, object args, object param1, object param2)
    {
        // Opens the swallow picker for this hero in hero mode; the clicked slot's index is not
        // passed on.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSwallowUI, EnumItemSwallowType.hero, source);
    }

    private void ButtonOnClick_JHQianghua(ButtonScript obj, object args, object param1, object param2)
    {
        if (!CheckHeroUp())
            return;
        // Same remaining-experience cost as ShowJianghunInfo; the request is refused with a tip
        // when it exceeds the parsed WillSoul balance.
        float leftexp = source.GetNextExp() - source.GetNextHasExp();
        if (source.Level == 1)
        {
            leftexp += expMultipleValue[source.heroPrototype.Quality];
        }
        int willSoul = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.WillSoul));
        if (leftexp > willSoul)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20006));
            return;
        }

        SendStrengthenHeroMessage(2);
    }

    private void ButtonOnClick_JHQianghuaFive(ButtonScript obj, object args, object param1, object param2)
    {
        if (!CheckHeroUp())
            return;
        // The five-times variant checks only one level's cost against WillSoul before sending type
        // 3.
        float leftexp = source.GetNextExp() - source.GetNextHasExp();
        if (source.Level == 1)
        {
            leftexp += expMultipleValue[source.heroPrototype.Quality];
        }
        int willSoul = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.WillSoul));
        if (leftexp > willSoul)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20006));
            return;
        }
        SendStrengthenHeroMessage(3);
    }

    /// <summary>
    /// Passes only when strengthening is unlocked and the hero's level is below the player's
    /// MajorLevel; an equal level already blocks with a tip.
    /// </summary>
    private bool CheckHeroUp()
    {
        //检查强化开启
        if (!LevelLimitManager.Instance.CheckStrengthenLevel())
        {
            return false;
        }
        int headerLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (source.Level >= headerLevel)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30099));
            return false;
        }
        return true;
    }

    #endregion


    /// <summary>
    /// Shows the first starNum stars and hides the rest. It then shifts the row right by half a
    /// star's x scale per hidden star to keep the shown stars centred; for example, 5 stars,
    /// quality 3 and scale x 20 give (5 - 3) * 0.5 * 20 = 20.
    /// </summary>
    private void SetStarNum(int starNum)
    {
        Transform starTransform = sprite_Star[0].transform.parent;
        starTransform.localPosition = starSrcPos;

        for (int i = 0; i < sprite_Star.Length; ++i)
        {
            sprite_Star[i].gameObject.SetActive(false);
            if (i < starNum)
                sprite_Star[i].gameObject.SetActive(true);
        }

        if (sprite_Star.Length > 0)
        {
            float dtX = (sprite_Star.Length - starNum) * 0.5f * sprite_Star[0].transform.localScale.x;
            Vector3 v = new Vector3(starTransform.localPosition.x, starTransform.localPosition.y, starTransform.localPosition.z);
            v.x = starTransform.localPosition.x + dtX;
            starTransform.localPosition = v;
        }
    }

    /// <summary>
    /// Indexed directly by Quality, not Quality - 1, and added to the cost only for level-1 heroes.
    /// The entries for qualities 3 to 5 equal the multipliers in getHeroNextExp.
    /// </summary>
    int[] expMultipleValue =
    {
       0, 4, 6, 8, 10, 12,
    };
    /// <summary>
    /// Type 1 swallows the queued heroes, type 2 spends WillSoul, and type 3 is the five-times
    /// WillSoul strengthen. Only type 1 attaches the swallow list. notification_context_parameter
    /// carries the type so the reply handler can tell which effect chain to play.
    /// </summary>
    public void SendStrengthenHeroMessage(int strengthenType)
    {
        if (heroModule.swallowHeroList.Count <= 0 && strengthenType == 1)
        {
            UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30100));
            return;
        }
        //add 将魂的时候　没有将魂数据　因此服务器需要单独拉数据
        Notification notification = new Notification("StrengHero", this, null);
        notification["notification_connect_ui"] = true;
        notification["heroID"] = source.HeroId;
        notification["strengType"] = strengthenType;
        if (strengthenType == 1)
        {
            notification["strengList"] = heroModule.swallowHeroList;
        }
        notification["notification_context_parameter"] = strengthenType;
        notification.Send(true, true, null);

        // Tells the guide mask a strengthen was sent, right after the request goes out and before
        // any reply.
        Notification guiMaskButtonRespond = new Notification("ui_buttonRespond_Result", this,
            GuidMaskButtonRespond.GuidMaskButton_StrengThenSucc);
        guiMaskButtonRespond.Send(false);
    }

    private void ResponseStrengthenHeroData(Notification notify)
    {
        GameDebug.Log("强化成功！！！！");
        //播放强化成功的声音
        AudioManager.Instance.PlayGameAudio(1031380);
        // The type echoed from the request chooses between the swallow effect chain and the direct
        // success effects.
        int upType = int.Parse(notify["notification_context_parameter"].ToString());
        Dictionary<string, object> tb = notify.Content as Dictionary<string, object>;
        // The module applies the server data first, so the re-fetched source and Show reflect the
        // new level and stats.
        heroModule.GotStrengthenHeroData(tb);
        source = heroModule.GetHeroItemData(source.HeroId);
        Show();

        // The data refresh above still runs after release; only the effects are skipped.
        if (isRelease) return;
        if (upType == 1)
        {
            boxCollider.enabled = true;
            uiEffectIdList.Clear();
            EffectSelfData.CompleteMethod completeMethod = ComplateStrengThen;

            // One moving particle per queued hero, from its slot toward a fixed point. Only the
            // last carries the completion callback, so the chain advances once. The list is still
            // intact here because OpenHeroUPSuccess clears it.
            for (int i = 0; i < heroModule.swallowHeroList.Count; ++i)
            {
                if (i == heroModule.swallowHeroList.Count - 1)
                {
                    uiEffectIdList.Add(UIParticleEffectManager.Instance.PlayUIMoveParticleEffect(
                    UIParticleEnum.UIParticleEnum_StrengThenExp, completeMethod, sprite_AddHeads[i].transform.position, new Vector3(-0.2f, 0.3f, 0)));
                }
                else
                {
                    uiEffectIdList.Add(UIParticleEffectManager.Instance.PlayUIMoveParticleEffect(
                   UIParticleEnum.UIParticleEnum_StrengThenExp, null, sprite_AddHeads[i].transform.position, new Vector3(-0.2f, 0.3f, 0)));
                }

            }
        }
        else
        {
            ComplateStrengThen();
        }
    }

    /// <summary>
    /// Deletes the moving particles and plays the success sign; its completion triggers
    /// OpenHeroUPSuccess.
    /// </summary>
    private void ComplateStrengThen()
    {
        if (isRelease) return;

        ClearUIEffect();
        EffectSelfData.CompleteMethod completeMethod = OpenHeroUPSuccess;
        uiEffectIdList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_StrengSignSucced, completeMethod));
    }

    /// <summary>
    /// Final step of the chain. It plays the last effect, re-enables input by disabling the
    /// blocking collider, and empties the swallow queue.
    /// </summary>
    private void OpenHeroUPSuccess()
    {
        if (isRelease) return;

        ClearUIEffect();
        boxCollider.enabled = false;
        uiEffectIdList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_StrengThenSucced, null));
        heroModule.swallowHeroList.Clear();
    }

    /// <summary>
    /// Deletes every tracked effect by id and empties the list, so ids are never deleted twice.
    /// </summary>
    private void ClearUIEffect()
    {
        for (int i = 0; i < uiEffectIdList.Count; i++)
        {
            UIParticleEffectManager.Instance.DelectEffect(uiEffectIdList[i]);
        }
        uiEffectIdList.Clear();
    }

    /// <summary>
    /// Experience threshold for a level: expFormula scaled by 8, 10 or 12 for qualities 3, 4 or 5,
    /// with other qualities unscaled. For example, level 3 at quality 4 gives 14 * 10 = 140.
    /// </summary>
    private int getHeroNextExp(int level, int quality)
    {
        int tempLen = expFormula(level);
        switch (quality)
        {
            case 3:
                tempLen *= 8;
                break;
            case 4:
                tempLen *= 10;
                break;
            case 5:
                tempLen *= 12;
                break;
        }
        return tempLen;
    }

    /// <summary>
    /// 经验公式
    /// </summary>
    private int expFormula(int level)
    {
        return (level * (level + 1) * (2 * level + 1)) / 6;
    }

    /// <summary>
    /// 根据经验获取等级数
    /// </summary>
    private int getHeroExpLevel(int quality, int exp, int level)
    {
        for (var i = level; i < 9999; i++)
        {
            int expLen = getHeroNextExp(i, quality);

            if (expLen > exp)
            {
                return i;
            }
        }

        return level;
    }
}
