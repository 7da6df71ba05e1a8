/*
 * Victory panel for PVE battles. OnLoad caches the modules, the level data for the current normal,
 * elite and activity levels and the goods cell prefab, and starts a win particle effect that
 * OnDoDestroy removes; SetUI records the kind fought. OnLoadData then runs Init and
 * ShowRewardItem. Init fills in names, stars and rewards, then either starts the experience
 * animation (normal) or writes the final numbers directly. ShowRewardItem lays the drop list out
 * in a grid. The confirm button routes, in order, to the upgrade panel, the special reward panel
 * or a scene change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleOverWinUI : BaseUI
{
    public UIButton button_Share;
    public UIButton button_Confire;//确定
    public UILabel label_PVEName;//PVE名称
    public UILabel label_PVEStarLevel; //关卡难度
    public UILabel label_Silver;//银币
    public UILabel label_WillSoul;//将魂
    public UILabel label_Exp;//经验值
    public UILabel label_Level;//等级
    public UISlider slider_Level;//经验条
    public UILabel label_FightPower;//战斗力
    public UISprite[] sprite_Star;//星级
    public UISprite[] sprite_StarBack;
    public UIPanel panel_RewardList;
    public UISprite sprite_ExpAnimation;
    public ExpSliderAnimation expAnimation;
    public UISprite sprite_PveType;
    private GameObject objGoodsCell;

    HeroModule heroModule;
    PVEModule pveModule;
    PlayerModule playerModule;
    PVESmallItemData pveSmallItemData;
    PVEEliteItemData pveEliteItemData;
    PVEActivityItemData pveActivityItemData;
    /// <summary>
    /// Handle of the win particle effect, kept so OnDoDestroy can delete it.
    /// </summary>
    int effectId;
    /// <summary>
    /// Set on release so the animation callback no longer updates the panel once it is gone.
    /// </summary>
    bool isRelease;

    /// <summary>
    /// Original position of the star row's parent; SetStarNum resets to it before centring, so
    /// offsets never pile up over repeated calls.
    /// </summary>
    Vector3 srcStarPos = Vector3.zero;

    EnumPVEType currPVEType = EnumPVEType.normal;

    /// <summary>
    /// Original scale of the experience fill sprite, captured in OnLoad before Init rescales it.
    /// </summary>
    Vector3 expSpriteSrcScal = Vector3.one;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleOverWinUI;
    }

    protected override void OnLoad()
    {
        expSpriteSrcScal = sprite_ExpAnimation.transform.localScale;
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
        pveSmallItemData = pveModule.GetPVESmallItemData(pveModule.currBattleSmallLevel);
        pveEliteItemData = pveModule.GetPVEEliteItemData(pveModule.CurrBattleEliteLevel);
        pveActivityItemData = pveModule.GetPVEActivityItemData(pveModule.CurrBattleActivityLevel);
        objGoodsCell = ResourcesManager.Instance.ResourcesLoad(UIPrefabPathManager.controlPrefabPath_GoodsCell) as GameObject;
        UIManager.SetButtonEventHandler(button_Share.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Share, null, null);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightWin, null);
        // Every star sprite is taken to share the first one's parent, which SetStarNum moves as a
        // whole.
        srcStarPos = sprite_Star[0].transform.parent.localPosition;
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        currPVEType = (EnumPVEType)(int)uiParams[0];
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Init();
        ShowRewardItem();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        isRelease = true;
        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        UIParticleEffectManager.Instance.DelectEffect(effectId);
        base.OnDoDestroy();
    }

    private void Init()
    {
        GameDebug.Log("pveModule.BattleSmallLevelId = " + pveSmallItemData.TemplateID);
        int getSilver = 0;//获取银币
        int getWillSoul = 0;//获取将魂
        
        // The share button is hidden on the iOS App Store platform.
        if (GamePlatform.Instance.IsIosAppStore())
        {
            Utilities.SetObjIsActive(button_Share.gameObject, false);
        }

        // Star and back sprites past the normal level's MaxStarLevel are hidden before the
        // kind-specific branches run.
        for (int i = 0; i < sprite_Star.Length; i++)
        {
            if (i >= pveSmallItemData.dungeonPrototype.MaxStarLevel)
            {
                sprite_Star[i].gameObject.SetActive(false);
                sprite_StarBack[i].gameObject.SetActive(false);
            }
        }
        if (currPVEType == EnumPVEType.normal)
        {
            SetStarNum(pveModule.currBattleStarLevel);
            label_PVEName.text = pveSmallItemData.dungeonPrototype.Name;
            // Easy pays the prototype's coin and soul rewards as they are. Normal and difficult
            // both pay 1.5 times, truncated to int, so CoinReward 101 gives 151. The type sprite
            // name is taken from PveType at the star level minus one.
            if (pveModule.currBattleStarLevel == (int)EnumPVENormalStarLevel.EASY)
            {
                getSilver = pveSmallItemData.dungeonPrototype.CoinReward;
                getWillSoul = pveSmallItemData.dungeonPrototype.SoulReward;
                AtlasManager.SetSpriteName(sprite_PveType, SpriteNamesList.PveType[(int)EnumPVENormalStarLevel.EASY-1]);
            }
            else if (pveModule.currBattleStarLevel == (int)EnumPVENormalStarLevel.NORMAL)
            {
                getSilver = (int)(pveSmallItemData.dungeonPrototype.CoinReward * 1.5f);
                getWillSoul = (int)(pveSmallItemData.dungeonPrototype.SoulReward * 1.5f);
                AtlasManager.SetSpriteName(sprite_PveType, SpriteNamesList.PveType[(int)EnumPVENormalStarLevel.NORMAL - 1]);
            }
            else if (pveModule.currBattleStarLevel == (int)EnumPVENormalStarLevel.DIFFICULT)
            {
                getSilver = (int)(pveSmallItemData.dungeonPrototype.CoinReward * 1.5f);
                getWillSoul = (int)(pveSmallItemData.dungeonPrototype.SoulReward * 1.5f);
                AtlasManager.SetSpriteName(sprite_PveType, SpriteNamesList.PveType[(int)EnumPVENormalStarLevel.DIFFICULT - 1]);
            }
        }
        else if (currPVEType == EnumPVEType.elite)
        {
            // Elite pays its own prototype's coin and soul rewards and shows no type sprite or
            // filled stars. Activity likewise shows neither, and leaves coin and soul at 0.
            sprite_PveType.gameObject.SetActive(false);
            for (int i = 0; i < sprite_Star.Length; i++)
            {
                sprite_Star[i].gameObject.SetActive(false);
            }
            label_PVEName.text = pveEliteItemData.dungeonElitePrototype.Name;
            getSilver = pveEliteItemData.dungeonElitePrototype.CoinReward;
            getWillSoul = pveEliteItemData.dungeonElitePrototype.SoulReward;
        }
        else if (currPVEType == EnumPVEType.activity)
        {
            sprite_PveType.gameObject.SetActive(false);
            for (int i = 0; i < sprite_Star.Length; i++)
            {
                sprite_Star[i].gameObject.SetActive(false);
            }
            label_PVEName.text = pveActivityItemData.activeDungeonPrototype.Name;
        }
        // Labels start at zero. For normal levels the values go to the experience animation; for
        // the others they are written at the end of Init.
        label_Silver.text = "0";
        label_WillSoul.text = "0";
        label_Exp.text = "0";

        // MajorLevel is stored as text, so int.Parse throws if it is not numeric.
        int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
       
        int getExp = 0;

        // Experience is ten per level times playerStatusExpTimes. When isMajorHeroUpLevel is set,
        // majorLevel - 1 is used for both the experience and the level label: at level 8 with
        // times 2 that gives (8 - 1) * 10 * 2 = 140 instead of 160.
        if (heroModule.isMajorHeroUpLevel)
        {
            getExp = (majorLevel - 1) * 10 * playerModule.playerStatusExpTimes;
        }
        else
        {
            getExp = majorLevel * 10 * playerModule.playerStatusExpTimes;
        }

        if (heroModule.isMajorHeroUpLevel)
        {
            label_Level.text = string.Empty + (majorLevel - 1);
        }
        else
        {
            label_Level.text = string.Empty + majorLevel;
        }

        if (currPVEType == EnumPVEType.normal)
        {
            float thisExpSlider = 1;
            //如果升级了那么经验条的进度要是两级之间的满进度
            if (heroModule.isMajorHeroUpLevel)
            {
                // The prototype id is built by joining text: the base type's number followed by
                // 1000 + majorLevel - 1, so level 8 appends 1007.
                int expId = int.Parse(((int)IdBaseType.MajorExpPrototypePrototypeId) + string.Empty + (1000 + majorLevel - 1));
                MajorExpPrototype majorExpPrototype = PrototypeManager.Instance.GetPrototype<MajorExpPrototype>(expId);
                float nextLevelNeedExp = majorExpPrototype.Exp;

                float preLevelNeedExp = 0;
                // For majorLevel 2 or less no earlier threshold is looked up, and the range starts
                // at zero.
                if (majorLevel > 2)
                {
                    int preLevelExpId = int.Parse(((int)IdBaseType.MajorExpPrototypePrototypeId) + string.Empty + (1000 + (majorLevel - 2)));
                    MajorExpPrototype preLevelMajorExpPrototype = PrototypeManager.Instance.GetPrototype<MajorExpPrototype>(preLevelExpId);
                    preLevelNeedExp = preLevelMajorExpPrototype.Exp;
                }
                // After a level-up the slider starts at the pre-battle position as a fraction of
                // the span between the two thresholds, and the animation target is the full bar.
                float nextLevelHaveExp = heroModule.GetMajorHeroItemData().GetNextHasExp() - getExp - preLevelNeedExp;
                slider_Level.sliderValue = nextLevelHaveExp / (nextLevelNeedExp - preLevelNeedExp);

                thisExpSlider = 1;
            }
            else
            {
                // Without a level-up, both values are measured from the start of the current
                // level. With GetCurLevelExp 100, GetNextHasExp 160, GetNextExp 200 and getExp 20,
                // the slider starts at (60 - 20) / 100 = 0.4 and the target is 0.6.
                float haveExp = heroModule.GetMajorHeroItemData().GetCurLevelExp();
                float nextLevelHaveExp = heroModule.GetMajorHeroItemData().GetNextHasExp() - haveExp;
                float nextLevelNeedExp = heroModule.GetMajorHeroItemData().GetNextExp() - haveExp;

                float needExp = nextLevelHaveExp - getExp;

                slider_Level.sliderValue = needExp / nextLevelNeedExp;

                thisExpSlider = nextLevelHaveExp / nextLevelNeedExp;
                // The target is clamped to (0, 1]; a non-positive value becomes 0.005, so the fill
                // sprite scaled below never gets zero width.
                if (thisExpSlider <= 0)
                {
                    thisExpSlider = 0.005f;
                }
                else if (thisExpSlider >= 1)
                {
                    thisExpSlider = 1;
                }
            }

            sprite_ExpAnimation.gameObject.SetActive(true);
            // The effect sprite is scaled along x to the target fraction of its original width; y
            // and z keep their original values.
            float width = expSpriteSrcScal.x * thisExpSlider;
            Vector3 scal = new Vector3( width, expSpriteSrcScal.y, expSpriteSrcScal.z);
            sprite_ExpAnimation.transform.localScale = scal;
            // The animation receives the rewards, the experience, the level and the target
            // fraction; CompleteAnimation runs when it ends.
            expAnimation.PlayEffect(getSilver, getWillSoul, getExp, majorLevel, thisExpSlider, 1.0f, 0.6f, CompleteAnimation);
        }
        else
        {
            // Elite and activity skip the animation. The slider shows current progress, the reward
            // labels get their final values and the experience label stays at 0. The level label
            // shows majorLevel, replacing any lowered value set above.
            float haveExp = heroModule.GetMajorHeroItemData().GetCurLevelExp();
            float nextLevelHaveExp = heroModule.GetMajorHeroItemData().GetNextHasExp() - haveExp;
            float nextLevelNeedExp = heroModule.GetMajorHeroItemData().GetNextExp() - haveExp;
            slider_Level.sliderValue = nextLevelHaveExp / nextLevelNeedExp;
            sprite_ExpAnimation.gameObject.SetActive(false);
            label_Silver.text = string.Empty + getSilver;
            label_WillSoul.text = string.Empty + getWillSoul;
            label_Exp.text = "0";
            label_Level.text = string.Empty + majorLevel;
        }
    }

    private void CompleteAnimation()
    {
        // Skipped if the panel was released before the animation finished.
        if (!isRelease)
        {
            float haveExp = heroModule.GetMajorHeroItemData().GetCurLevelExp();
            float nextLevelHaveExp = heroModule.GetMajorHeroItemData().GetNextHasExp() - haveExp;
            float nextLevelNeedExp = heroModule.GetMajorHeroItemData().GetNextExp() - haveExp;
            // Once the animation has played, the slider is reset to the player's actual progress
            // within the current level.
            slider_Level.sliderValue = nextLevelHaveExp / nextLevelNeedExp;
            sprite_ExpAnimation.gameObject.SetActive(false);


            // After a level-up the upgrade panel opens on its own, carrying the PVE kind.
            if (heroModule.isMajorHeroUpLevel)
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theUpgradeUI, new System.Object[] { currPVEType });
            }
        }
    }

    private void ShowRewardItem()
    {
        // Cells fill a three-column grid 60 units apart starting at (-60, 15). Items 1 to 3 sit at
        // x -60, 0 and 60, and the fourth starts a new row at (-60, -45).
        float x = -60;
        float y = 15;
        int index = 1;

        List<GoodsBean> goodsBeanList = null;
        // The list shown depends on the kind fought; the special drop list is left to the separate
        // special reward panel.
        switch (currPVEType)
        {
            case EnumPVEType.normal:
                goodsBeanList = pveModule.pveNormalDropList;
                break;
            case EnumPVEType.elite:
                goodsBeanList = pveModule.pveEliteDropList;
                break;
            case EnumPVEType.activity:
                goodsBeanList = pveModule.pveActivityDropList;
                break;
        }
        foreach (GoodsBean goodsBean in goodsBeanList)
        {
            GameObject goodsCell = NGUITools.AddChild(panel_RewardList.gameObject, objGoodsCell);
            GoodsCell goodscell = goodsCell.GetComponent<GoodsCell>();
            goodscell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon, string.Empty + goodsBean.num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right, false, false, -1, false);

            goodsCell.transform.localPosition = new Vector3(x, y, 0);

            if (index % 3 != 0)
            {
                x = x + 60;
            }
            else
            {
                y = y - 60;
                x = -60;
            }
            index = index + 1;
        }
    }
    void ButtonOnClick_Share(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        DeviceUtil.Instance.Share();
    }

    void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Order matters here. A normal level-up opens the upgrade panel and stops. Otherwise a
        // normal battle with special drops opens the special reward panel. Only when neither
        // applies does the button change scene by kind.
        if (currPVEType == EnumPVEType.normal && heroModule.isMajorHeroUpLevel)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theUpgradeUI, new System.Object[] { currPVEType });
            return;
        }
        if (pveModule.pveNormalSpecialDropList.Count > 0 && currPVEType == EnumPVEType.normal)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleOverSpecialRewardUI, new System.Object[] { currPVEType });
        }else
        { 
            switch (currPVEType)
            {
                case EnumPVEType.normal:
                    Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE,EnumUIType.thePVELevelUI, new System.Object[] { });
                    break;
                case EnumPVEType.elite:
                    Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVEUI, new System.Object[] { EnumPVEType.elite });
                    break;
                case EnumPVEType.activity:
                    Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVEUI, new System.Object[] { EnumPVEType.activity});
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the first starNum star sprites and shifts the row's parent right by half a star's x
    /// scale per hidden star, so the visible stars stay centred. With three sprites of x scale 40
    /// and starNum 1, the parent moves 40 units from its original position. A starNum above the
    /// array length shows all stars and shifts the row left.
    /// </summary>
    private void SetStarNum(int starNum)
    {
        Transform parent = sprite_Star[0].transform.parent;
        parent.localPosition = srcStarPos;
        for (int i = 0; i < sprite_Star.Length; i++)
        {
            sprite_Star[i].gameObject.SetActive(false);
            if (i < starNum)
            {
                sprite_Star[i].gameObject.SetActive(true);
            }
        }
        //把自身当作一个容器来居中摆放
        if (sprite_Star.Length > 0)
        {
            float offsetX = (sprite_Star.Length - starNum) * 0.5f * sprite_Star[0].transform.localScale.x;
            Vector3 localPos = new Vector3(parent.localPosition.x, parent.localPosition.y, parent.localPosition.z);
            localPos.x = parent.localPosition.x + offsetX;
            parent.localPosition = localPos;
        }
    }

    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103191);
    }

    protected virtual void OnPlayOpenUIEffectAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031368);
    }
}
