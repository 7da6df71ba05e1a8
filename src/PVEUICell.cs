/*
 * Renders one selectable map cell in the PVE screen for one of three dungeon kinds (a normal
 * chapter, an elite stage or an activity dungeon) and routes a click on it to the matching next
 * screen or scene. A caller picks the kind through one of the three SetPVE...ItemData methods.
 * Each one records the data, switches the visible panel, fills labels and sprites, and tags the
 * cell button with the prototype id. They use modules cached in Awake, so they must run after it.
 * Elite cells also drive a hang button refreshed by notifications, and the
 * GameTimerCount_OneSecond notification updates the hang timer and the blue limited-buy countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVEUICell : BagCheckFull
{
    /// <summary>
    /// Selects which panel is shown and which data field the click and notification handlers read;
    /// each setter overwrites it before drawing anything.
    /// </summary>
    private EnumPVEType currPveType = EnumPVEType.normal;

    private BagModule bagModule;
    private PVEModule pveModule;

    /// <summary>
    /// Only the field matching currPveType is filled by the latest setter, and the other two keep
    /// what they held before. Most handlers therefore check currPveType first, but the limited-buy
    /// and hang button handlers read their field directly.
    /// </summary>
    private PVEBigItemData pveBigItemData;
    private PVEEliteItemData pveEliteItemData;
    private PVEActivityItemData pveActivityItemData;

    /// <summary>
    /// Fetched once in Awake and may be null; the click handler checks it before saving the drag
    /// position.
    /// </summary>
    private PVEUI pveUI;
    //是否解锁
    private bool isActive;
    //掉落时通关的小关ID
    private int dropSmallLevel = 0;

    //普通关卡控件
    public UIButton button_Self;
    /// <summary>
    /// Only one of panel_Normal, panel_Elite and panel_Activity is visible at a time, as set by
    /// SetPVEPanel.
    /// </summary>
    public GameObject panel_Normal;
    public GameObject panel_Elite;
    public UILabel label_NormalName;
    public UILabel label_NormalNum1;
    public UILabel label_NormalNum2;
    public GameObject panel_Star;
    public UISprite sprite_State;
    public UISprite sprite_NormalMaps;
    public UISprite sprite_NormalIcon;
    //普通副本章节显示
    public UISprite[] sprite_NormalChapter;

    //精英关卡控件
    public UILabel label_EliteName;
    public UILabel label_EliteTips;
    public UISprite sprite_EliteMaps;
    public UISprite sprite_EliteIcon;
    //精英副本章节显示
    public UISprite[] sprite_EliteChapter;

    //活动关卡
    public GameObject panel_Activity;
    public UILabel label_ActivityName;
    public UILabel label_ActivityTips;
    //活动副本描述
    public UILabel label_ActivityDesc;
    public UILabel label_ActivityNum;
    public UIButton button_ActivityBuy;
    public UISprite sprite_ActivityMaps;
    public UISprite sprite_ActivityIcon;
    public UILabel lable_Mammon;
    public UILabel lable_MammonDesc;

    //挂机按钮
    public UILabel label_HangTime;
    public UIButton button_Hang;
    /// <summary>
    /// Fetched only when the prefab has a hang button, so otherwise it stays null.
    /// </summary>
    private HangModule hangModule;

    private LimitLevelsToBuyModule limitLevelsToBuyModule;
    //限时购买（蓝色标签）
    public GameObject panel_LimitBuy;
    public UIButton button_Limitbuy;
    public UILabel label_LimitBuyTime;
    public UISprite sprite_LimitLevelBuy;
    /// <summary>
    /// Set when ShowNormalInfo shows the blue limited-buy panel. While it is true, each one-second
    /// tick refreshes the countdown until the remaining time comes back null.
    /// </summary>
    private bool isHasLimitBuy = false;

    /// <summary>
    /// Set by ShowNormalInfo when the chapter has no passed level, which enables the pulse in
    /// Update; nothing in this class sets it back to false.
    /// </summary>
    private bool isNoPassLevel = false;

    private LimitLevelsToBuyVipModule limitLevelsToBuyVipModule;
    //限时购买（绿色标签）
    public GameObject panel_LimitVipBuy;
    public UIButton button_LimitVipBuy;
    public UISprite sprite_LimitVipBuyDisCount;
    /// <summary>
    /// rotate counts a frame delay before each pulse, in steps of 20 up to 360. scaleMax is the
    /// size added at the pulse peak, and scaleMin is the growing per-frame shrink step.
    /// </summary>
    private float rotate;
    private float scaleMax;
    private float scaleMin;
    /// <summary>
    /// Resting scale of sprite_State, captured in Awake and restored at the end of every pulse.
    /// </summary>
    private Vector3 srcScal = Vector3.one;
    private Vector3 tempPos = Vector3.zero;

    /// <summary>
    /// Shorthand with no dropped small level, so a click on the cell opens the level list.
    /// </summary>
    public void SetPVEBigItemData(PVEBigItemData data, bool active)
    {
        SetPVEBigItemData(data, active, 0);
    }

    /// <summary>
    /// smallLevel is the small level the click jumps to, and 0 means none. Type and fields are
    /// stored first because SetPVEPanel and ShowNormalInfo read them; the button is then tagged
    /// with the act prototype id as a string.
    /// </summary>
    public void SetPVEBigItemData(PVEBigItemData data, bool active, int smallLevel)
    {
        currPveType = EnumPVEType.normal;
        pveBigItemData = data;
        isActive = active;
        dropSmallLevel = smallLevel;
        SetPVEPanel();
        ShowNormalInfo();

        UIManager.SetButtonEventHandlerSign(string.Empty + pveBigItemData.dungeonActPrototype.PrototypeId, button_Self.gameObject);
    }

    /// <summary>
    /// Stores the elite data and unlock flag, then shows the elite panel and the hang button state.
    /// dropSmallLevel keeps its old value, since only normal cells read it.
    /// </summary>
    public void SetPVEEliteItemData(PVEEliteItemData data, bool active)
    {
        currPveType = EnumPVEType.elite;
        pveEliteItemData = data;
        isActive = active;
        SetPVEPanel();
        ShowEliteInfo();

        UIManager.SetButtonEventHandlerSign(string.Empty + pveEliteItemData.dungeonElitePrototype.PrototypeId, button_Self.gameObject);
    }

    /// <summary>
    /// Activity cells take no unlock flag, so isActive keeps its previous value; the activity
    /// branch of the click handler does not read it.
    /// </summary>
    public void SetPVEActivityItemData(PVEActivityItemData data)
    {
        currPveType = EnumPVEType.activity;
        pveActivityItemData = data;
        SetPVEPanel();
        ShowActivityInfo();

        UIManager.SetButtonEventHandlerSign(string.Empty + pveActivityItemData.activeDungeonPrototype.PrototypeId, button_Self.gameObject);
    }

    /// <summary>
    /// Caches the module references that every setter and handler uses and wires the button clicks.
    /// Both limited-buy panels start hidden and are shown only by ShowNormalInfo. The mammon labels
    /// also start hidden until ShowActivityInfo reveals them.
    /// </summary>
    void Awake()
    {
        // Captured before any pulse runs in Update, so every pulse returns to the prefab's own
        // scale.
        srcScal = sprite_State.transform.localScale;
        Utilities.SetObjIsActive(lable_Mammon.gameObject, false);
        Utilities.SetObjIsActive(lable_MammonDesc.gameObject, false);
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        limitLevelsToBuyModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyModule>();
        limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        pveUI = UIManager.Instance.GetUI<PVEUI>(EnumUIType.thePVEUI);

        UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self);
        UIManager.SetButtonEventHandler(button_ActivityBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ActivityBuy);
        //限时购买蓝色
        UIManager.SetButtonEventHandler(button_Limitbuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Limitbuy);
        panel_LimitBuy.gameObject.SetActive(false);
        //限时购买绿色
        UIManager.SetButtonEventHandler(button_LimitVipBuy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LimitVipBuy);
        panel_LimitVipBuy.gameObject.SetActive(false);
        //挂机按钮
        if(button_Hang != null)
        {
            UIManager.SetButtonEventHandler(button_Hang.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Hang);
            button_Hang.gameObject.SetActive(false);
            label_HangTime.gameObject.SetActive(false);

            MessageController.Instance.AddNotification("hang", HangNodificationBack);
            MessageController.Instance.AddNotification("GameTimerCount_OneSecond", ResponseOneSecondData);
            MessageController.Instance.AddNotification("showHangRewardButton", ShowHangReward);
            MessageController.Instance.AddNotification("showHangRewardList", ShowHangRewardList);
            hangModule = ModuleManager.Instance.GetModule<HangModule>();
        }
    }

    /// <summary>
    /// Runs the pulse only on a visible state sprite of a normal cell with nothing passed. rotate
    /// climbs by 20 per frame until it reaches 360, which takes 18 frames. One frame then grows the
    /// sprite by 30 on both axes. Each later frame subtracts a shrink step that grows by 0.7, until
    /// the scale is back at or under srcScal. The timing is counted in frames, not seconds.
    /// </summary>
    void Update()
    {
        if(isNoPassLevel && currPveType == EnumPVEType.normal && sprite_State.gameObject.activeSelf)
        {
            if(rotate >= 360)
            {
                if(scaleMax < 30)
                {
                    scaleMax += 30;
                    float tX = srcScal.x + scaleMax;
                    float tY = srcScal.y + scaleMax;
                    sprite_State.transform.localScale = new Vector3(tX, tY, 1);
                }
                else
                {
                    scaleMin += 0.7f;
                    tempPos = sprite_State.transform.localScale;
                    float tX = tempPos.x - scaleMin;
                    float tY = tempPos.y - scaleMin;

                    sprite_State.transform.localScale = new Vector3(tX, tY, 1);
                    // The test runs after the new scale is set, so the last step can undershoot
                    // srcScal before this snap restores it. For example, 30 is added, then
                    // 0.7+1.4+…+6.3 = 31.5 is removed over nine frames, and all three counters
                    // reset.
                    if(tX <= srcScal.x || tY <= srcScal.y)
                    {
                        rotate = 0;
                        scaleMax = 0;
                        scaleMin = 0;

                        sprite_State.transform.localScale = srcScal;
                    }
                }
            }
            else
            {
                rotate += 20;
            }
        }
    }

    /// <summary>
    /// Mirrors the registration in Awake under the same button_Hang test, so MessageController
    /// keeps no handler of a destroyed cell.
    /// </summary>
    void OnDestroy()
    {
        if(button_Hang != null)
        {
            MessageController.Instance.RemoveNotification("hang", HangNodificationBack);
            MessageController.Instance.RemoveNotification("showHangRewardButton", ShowHangReward);
            MessageController.Instance.RemoveNotification("showHangRewardList", ShowHangRewardList);
            MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", ResponseOneSecondData);
        }
    }

    /// <summary>
    /// Runs on every cell for showHangRewardButton. Among unlocked, passed elite cells, only the
    /// one whose id equals the hang dungeon shows the button with the claimable text, and the
    /// others hide theirs. Locked, unpassed and non-elite cells are left as they are.
    /// </summary>
    void ShowHangReward(Notification notify)
    {
        if(isActive && currPveType == EnumPVEType.elite && pveModule.CheckEliteLevelPass(pveEliteItemData.dungeonElitePrototype.PrototypeId))
        {
            if(pveEliteItemData.dungeonElitePrototype.PrototypeId == hangModule.HangDungeonPid)
            {
                button_Hang.gameObject.SetActive(true);
                label_HangTime.gameObject.SetActive(true);
                label_HangTime.text = "可领取";
            }
            else
            {
                button_Hang.gameObject.SetActive(false);
                label_HangTime.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When the hang module holds no reward list, every unlocked and passed elite cell shows its
    /// hang button with an empty label.
    /// </summary>
    void ShowHangRewardList(Notification notify)
    {
        if(isActive && currPveType == EnumPVEType.elite && pveModule.CheckEliteLevelPass(pveEliteItemData.dungeonElitePrototype.PrototypeId))
        {
            if(hangModule.goodsList == null)
            {
                button_Hang.gameObject.SetActive(true);
                label_HangTime.gameObject.SetActive(true);
                label_HangTime.text = string.Empty;
            }
        }

    }

    /// <summary>
    /// Hides all three panels first, so a reused cell that switches kind never leaves two panels
    /// visible.
    /// </summary>
    void SetPVEPanel()
    {
        panel_Normal.SetActive(false);
        panel_Elite.SetActive(false);
        panel_Activity.SetActive(false);

        switch(currPveType)
        {
            case EnumPVEType.normal: panel_Normal.SetActive(true); break;
            case EnumPVEType.elite: panel_Elite.SetActive(true); break;
            case EnumPVEType.activity: panel_Activity.SetActive(true); break;
            default: break;
        }
    }

    /// <summary>
    /// Fills a normal chapter cell: art and name, star count, state badge or locked look,
    /// limited-buy badges, and the chapter number sprites. It reads both limited-buy modules cached
    /// in Awake.
    /// </summary>
    void ShowNormalInfo()
    {
        AtlasManager.SetSpriteName(sprite_NormalMaps, pveBigItemData.dungeonActPrototype.BackgroundName);
        AtlasManager.SetSpriteName(sprite_NormalIcon, pveBigItemData.dungeonActPrototype.IconName);
        label_NormalName.text = pveBigItemData.dungeonActPrototype.Name;

        // The earned star count is capped at the chapter maximum. With 32 points and a maximum of
        // 30, both labels read 30.
        if(pveBigItemData.ActPoint > pveBigItemData.dungeonActPrototype.MaxStar)
        {
            label_NormalNum1.text = string.Empty + pveBigItemData.dungeonActPrototype.MaxStar;
        }
        else
        {
            label_NormalNum1.text = string.Empty + pveBigItemData.ActPoint;
        }
        label_NormalNum2.text = string.Empty + pveBigItemData.dungeonActPrototype.MaxStar;

        // A chapter counts as open only if it is unlocked and the player's level is at least
        // OpenLevel; the level is stored as a string property and parsed here. If either check
        // fails, the cell gets the dimmed state. The click handler repeats the level check to
        // choose its tip.
        if(isActive && pveBigItemData.dungeonActPrototype.OpenLevel <= int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)))
        {
            switch(pveBigItemData.CheckPassLevelType())
            {
                case EnumPVEBigLevelPassType.AllPassLevel: AtlasManager.SetSpriteName(sprite_State, "BT_03"); break;
                case EnumPVEBigLevelPassType.HavePassLevel:  AtlasManager.SetSpriteName(sprite_State, "BT_05"); break;
                // This is the only case that starts the pulse in Update.
                case EnumPVEBigLevelPassType.NoPassLevel: isNoPassLevel = true; AtlasManager.SetSpriteName(sprite_State, "BT_04"); break;
            }
        }
        else//不可选择状态
        {
            // Locked look: dimmed art, no press scaling and no stars. GetComponent needs a
            // UIButtonScale on this object.
            sprite_NormalMaps.alpha = 0.3f;
            UIButtonScale buttonScale = transform.GetComponent<UIButtonScale>();
            buttonScale.enabled = false;
            panel_Star.SetActive(false);
        }

        // The blue badge needs an entry for this chapter in the limited reward list and
        // isMeetLevel on the data. It replaces the star panel and sets isHasLimitBuy, so the
        // one-second tick keeps its countdown current.
        if(limitLevelsToBuyModule.limitLevelRewardList.ContainsKey(pveBigItemData.dungeonActPrototype.PrototypeId)
            && pveBigItemData.isMeetLevel)
        {
            isHasLimitBuy = true;
            panel_Star.SetActive(false);
            panel_LimitVipBuy.SetActive(false);
            panel_LimitBuy.SetActive(true);
            LimitDungeonPackagePrototype tempLimitDungeonPackagePrototype = limitLevelsToBuyModule.GetLimitDungeonPackagePrototype(pveBigItemData.dungeonActPrototype.PrototypeId);
            if (tempLimitDungeonPackagePrototype != null)
            {
                // The sprite name is the discount appended to 000, so a discount of 8 gives 0008.
                AtlasManager.SetSpriteName(sprite_LimitLevelBuy, "000" + tempLimitDungeonPackagePrototype.Discount);
            }
        }

        // Checked after the blue badge, so when both lists hold the chapter the green panel is the
        // one left visible. isHasLimitBuy stays true in that case, and the blue countdown keeps
        // running.
        if(limitLevelsToBuyVipModule.limitLevelVipRewardList.ContainsKey(pveBigItemData.dungeonActPrototype.PrototypeId) 
            && pveBigItemData.isMeetLevel)
        {
            panel_Star.SetActive(false);
            panel_LimitBuy.SetActive(false);
            panel_LimitVipBuy.SetActive(true);
            LimitDungeonVipPackagePrototype tempLimitDungeonVipPackagePrototype = limitLevelsToBuyVipModule.GetLimitDungeonVipPackagePrototype(pveBigItemData.dungeonActPrototype.PrototypeId);
            if (tempLimitDungeonVipPackagePrototype != null)
            {
                AtlasManager.SetSpriteName(sprite_LimitVipBuyDisCount, "000" + tempLimitDungeonVipPackagePrototype.Discount);
            }
        }

        // Drops the first four digits of the prototype id and parses the rest as the chapter
        // number; for example, id 10010012 gives 0012 and chapter 12. The id needs more than four
        // digits, or Remove or int.Parse throws.
        int templateId = int.Parse(pveBigItemData.dungeonActPrototype.PrototypeId.ToString().Remove(0, 4));
        SetChapterSprite(EnumPVEType.normal, templateId);
    }

    /// <summary>
    /// Fills an elite cell and then its hang button. For a locked stage it also writes the unlock
    /// hint that the click handler later shows as a tip.
    /// </summary>
    void ShowEliteInfo()
    {
        AtlasManager.SetSpriteName(sprite_EliteMaps, pveEliteItemData.dungeonElitePrototype.BackgroundName);
        AtlasManager.SetSpriteName(sprite_EliteIcon, pveEliteItemData.dungeonElitePrototype.IconName);
        label_EliteName.text = pveEliteItemData.dungeonElitePrototype.Name;
        label_EliteTips.text = string.Empty;

        if(!isActive)   //不可选择状态
        {
            sprite_EliteMaps.alpha = 0.3f;
            UIButtonScale buttonScale = transform.GetComponent<UIButtonScale>();
            buttonScale.enabled = false;

            // A nonzero BackID names a preceding elite stage that must also be passed, so the hint
            // names both it and the chapter; otherwise only the chapter is named. GetPrototype
            // must return a stage for BackID, since its Name is read directly.
            if(pveEliteItemData.dungeonElitePrototype.BackID != 0)
            {
                DungeonElitePrototype p = PrototypeManager.Instance.GetPrototype<DungeonElitePrototype>(pveEliteItemData.dungeonElitePrototype.BackID);
                label_EliteTips.text = "通关" + p.Name + ",并且通关" + pveEliteItemData.dungeonActPrototype.Name + "开启!";
            }
            else
            {
                label_EliteTips.text = "通关" + pveEliteItemData.dungeonActPrototype.Name + "开启!";
            }
        }

        int templateId = int.Parse(pveEliteItemData.dungeonElitePrototype.PrototypeId.ToString().Remove(0, 4));
        SetChapterSprite(EnumPVEType.elite, templateId);

        ShowHangInfo();
    }

    //显示挂机信息
    void ShowHangInfo()
    {
        // Sets the hang button state once, at setup; later changes come through the notification
        // handlers. Nothing changes until the hang feature opens at the player's level, or while
        // the stage is locked or unpassed. While a hang runs, only the hanging stage shows the
        // button. When rewards wait or the time is complete, only that stage shows it with the
        // claimable text; otherwise every passed stage shows it.
        if(!LevelLimitManager.Instance.CheckOpenHangLevel(false))
        {
            return;
        }
        if(isActive && pveModule.CheckEliteLevelPass(pveEliteItemData.dungeonElitePrototype.PrototypeId))
        {
            if(hangModule.IsHang)   //如果在挂机中
            {
                // The label text is not set here while a hang runs; TimeCountOneSecondBack writes
                // the remaining time on the next tick.
                if(hangModule.HangDungeonPid == pveEliteItemData.dungeonElitePrototype.PrototypeId)
                {
                    button_Hang.gameObject.SetActive(true);
                    label_HangTime.gameObject.SetActive(true);
                }
                else
                {
                    button_Hang.gameObject.SetActive(false);
                    label_HangTime.gameObject.SetActive(false);
                }
            }
            else //如果不在挂机
            {
                //有奖励业未领取
                if(hangModule.goodsList != null)
                {
                    if(hangModule.HangDungeonPid == pveEliteItemData.dungeonElitePrototype.PrototypeId)
                    {
                        button_Hang.gameObject.SetActive(true);
                        label_HangTime.gameObject.SetActive(true);
                        label_HangTime.text = "可领取";
                    }
                    else
                    {
                        button_Hang.gameObject.SetActive(false);
                        label_HangTime.gameObject.SetActive(false);
                    }
                }
                else if(hangModule.isTimeComplete)
                {
                    if(hangModule.HangDungeonPid == pveEliteItemData.dungeonElitePrototype.PrototypeId)
                    {
                        button_Hang.gameObject.SetActive(true);
                        label_HangTime.gameObject.SetActive(true);
                        label_HangTime.text = "可领取";
                    }
                    else
                    {
                        button_Hang.gameObject.SetActive(false);
                        label_HangTime.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // With no hang running and nothing to claim, every passed stage offers the
                    // button, and its label keeps whatever text it had.
                    button_Hang.gameObject.SetActive(true);
                    label_HangTime.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Fills an activity cell; the switch on the dungeon id then adjusts the buy button and the
    /// mammon labels.
    /// </summary>
    void ShowActivityInfo()
    {
        AtlasManager.SetSpriteName(sprite_ActivityMaps, pveActivityItemData.activeDungeonPrototype.BackgroundName);
        AtlasManager.SetSpriteName(sprite_ActivityIcon, pveActivityItemData.activeDungeonPrototype.IconName);
        label_ActivityName.text = pveActivityItemData.activeDungeonPrototype.Name;
        label_ActivityTips.text = string.Empty;
        label_ActivityDesc.text = pveActivityItemData.activeDungeonPrototype.Desc;
        // AttackNum is shown as is. Entering requires it to be nonzero, and the buy button
        // requires it to be 0.
        label_ActivityNum.text = string.Empty + pveActivityItemData.AttackNum;

        switch(pveActivityItemData.TemplateID)
        {
            case (int)EnumSpecialDungeonId.GoldDungeonID:
            {
                // Gold dungeon cells hide the buy button, while Res dungeon cells keep it.
                button_ActivityBuy.gameObject.SetActive(false);

                break;
            }
            case (int)EnumSpecialDungeonId.ResDungeonID:
            {
                break;
            }
            case (int)EnumSpecialDungeonId.MammonDungeonID:
            {
                Utilities.SetObjIsActive(lable_Mammon.gameObject, true);
                Utilities.SetObjIsActive(lable_MammonDesc.gameObject, true);

                // The EventMammon property's Param holds two parts split at '=', and the first is
                // an item template id; the label shows how many of that item the bag holds. With
                // Param 30001=5, the bag count of item 30001 is shown. Both parts must parse as
                // integers.
                BasePropertyPrototype proto = PrototypeManager.Instance.GetPrototype<BasePropertyPrototype>((int)EnumSpecialDungeonId.EventMammon);
                List<string> itemParam = Utilities.SplitString(proto.Param, '=');
                int itemTempId = int.Parse(itemParam[0]);
                int itemNum = int.Parse(itemParam[1]);
                lable_Mammon.text = string.Empty + bagModule.GetPropsDataItemNum(itemTempId);

                break;
            }
            default: break;
        }
    }

    /// <summary>
    /// One notification drives two timers: the hang countdown label and the blue limited-buy
    /// countdown.
    /// </summary>
    void ResponseOneSecondData(Notification notify)
    {
        TimeCountOneSecondBack();
        LimitLevelBuyTime();
    }

    /// <summary>
    /// Routes a cell click by kind, storing the chosen id on pveModule before opening the next
    /// screen or scene.
    /// </summary>
    void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log("FeBenUICell ButtonOnClick_Self");

        switch (currPveType)
        {
            case EnumPVEType.normal:
            {
                //检查开启等级是否达到
                if(pveBigItemData.dungeonActPrototype.OpenLevel > int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)))
                {
                    // The level check comes before the unlock check, so a chapter that is both
                    // above the player's level and locked reports the level. Text 30043 is a
                    // format string that receives OpenLevel.
                    string tipsString = string.Format(LanguageManager.Instance.GetText(30043), pveBigItemData.dungeonActPrototype.OpenLevel);
                    UIManager.Instance.OpenMessageTips(tipsString);
                    return;
                }
                //在检查是否开启
                if(!isActive)
                {
                    // For a locked chapter, the tip names the chapter given by BackID between two
                    // localized fragments.
                    DungeonActPrototype backData = PrototypeManager.Instance.GetPrototype<DungeonActPrototype>(pveBigItemData.dungeonActPrototype.BackID);
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000803) + backData.Name + LanguageManager.Instance.GetText(1000804));
                    return;
                }
                // Stored before branching, so it is set on every path that opens a screen.
                pveModule.currBattleBigLevel = pveBigItemData.TemplateID;   //保存关卡ID


                // With no dropped small level the level list opens. When the PVE UI exists, the
                // cell's position on the big map is saved first.
                if(dropSmallLevel == 0)
                {
                    if (pveUI != null)
                    {
                        //保存该关卡在大图中的位置
                        pveUI.SaveBigLevelDragTempPos(pveBigItemData.TemplateID);
                    }

                    UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVELevelUI);
                }
                else
                {
                    // A dropped small level jumps straight to the begin screen together with the
                    // hero equipment drop screen, but only if pveModule knows that level.
                    // Otherwise it falls back to the level list, as in the 0 case.
                    PVESmallItemData smallItemData = pveModule.GetPVESmallItemData(dropSmallLevel);

                    if (smallItemData != null)
                    {
                        pveModule.currBattleSmallLevel = dropSmallLevel;

                        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBeginUI, EnumUIType.theHeroEquipDropUI);
                    }
                    else
                    {
                        if (pveUI != null)
                        {
                            //保存该关卡在大图中的位置
                            pveUI.SaveBigLevelDragTempPos(pveBigItemData.TemplateID);
                        }

                        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVELevelUI);
                    }
                }

                break;
            }
            case EnumPVEType.elite:
            {
                if(!isActive)
                {
                    // Locked elite stages show the hint that ShowEliteInfo wrote into
                    // label_EliteTips.
                    UIManager.Instance.OpenMessageTips(label_EliteTips.text);
                }
                else
                {
                    pveModule.CurrBattleEliteLevel = pveEliteItemData.TemplateID;

                    UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBeginEliteUI);
                }
                break;
            }

            case EnumPVEType.activity:
            {
                // Set before the checks below, so it changes even when entry is refused.
                pveModule.CurrBattleActivityLevel = pveActivityItemData.TemplateID;  //保存关卡ID

                switch(pveActivityItemData.TemplateID)
                {
                    case (int)EnumSpecialDungeonId.GoldDungeonID:
                    case (int)EnumSpecialDungeonId.ResDungeonID:
                    {
                        // Gold and Res dungeons share one path. With no attempts left, tip 30141
                        // shows. Each then checks its own bag (the generals bag for gold, the
                        // treasure bag for res), and a true CheckBagFull result stops entry. Only
                        // then does the scene change to the dungeon's template id.
                        if (pveActivityItemData.AttackNum == 0)
                        {
                            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30141));
                            return;
                        }
                        if(pveActivityItemData.TemplateID == (int)EnumSpecialDungeonId.GoldDungeonID)
                        {
                            if(CheckBagFull(BagType.BagType_Generals))
                            {
                                return;
                            }
                        }
                        if(pveActivityItemData.TemplateID == (int)EnumSpecialDungeonId.ResDungeonID)
                        {
                            if(CheckBagFull(BagType.BagType_Treasure))
                            {
                                return;
                            }
                        }

                        Game.Instance.ChangeScene(pveActivityItemData.TemplateID);
                        break;
                    }
                    // The mammon dungeon opens its own begin screen instead of changing scene; any
                    // other activity id does nothing after storing its id.
                    case (int)EnumSpecialDungeonId.MammonDungeonID:
                    {
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBeginActivityTreeUI);
                        break;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Buying works only on activity cells whose AttackNum is 0; otherwise tip 30145 shows. The id
    /// is stored on pveModule before the request is sent.
    /// </summary>
    void ButtonOnClick_ActivityBuy(ButtonScript obj, object args, object param1, object param2)
    {
        if(currPveType != EnumPVEType.activity)
        {
            return;
        }

        if (pveActivityItemData.AttackNum != 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30145));
            return;
        }

        pveModule.CurrBattleActivityLevel = pveActivityItemData.TemplateID;

        //请求购买
        pveModule.SendGetActiveDungeonInfoMessage();
    }

    /// <summary>
    /// There are three outcomes. Waiting rewards for this stage open the item screen with the
    /// goods, tagged with the hang dungeon id. A finished hang that is no longer running sends the
    /// hang state message. Anything else opens the hang setup screen for this stage.
    /// </summary>
    void ButtonOnClick_Hang(ButtonScript obj, object args, object param1, object param2)
    {
        //有奖励业未领取
        if(hangModule.goodsList != null && hangModule.HangDungeonPid == pveEliteItemData.dungeonElitePrototype.PrototypeId)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, hangModule.goodsList);
            // The reward info is set only when GetUI returns the item screen.
            ShowItemUI showItemUI = UIManager.Instance.GetUI<ShowItemUI>(EnumUIType.theShowItemUI);
            if(showItemUI != null)
            {
                showItemUI.SetHangRewardInfo(hangModule.HangDungeonPid);
            }
        }
        else
        {
            if(!hangModule.IsHang && hangModule.isTimeComplete)
            {
                hangModule.SendGetHangStateMsg();
            }
            else
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theGuaJiFuBenUI, pveEliteItemData.dungeonElitePrototype.PrototypeId);
            }
        }
    }

    /// <summary>
    /// Runs on every passed elite cell for the hang notification. A cell for another stage shows
    /// its button only when no hang runs, and stays as it is while rewards wait. The hanging
    /// stage's own cell always shows the button with the claimable text.
    /// </summary>
    void HangNodificationBack(Notification notify)
    {
        if(isActive && currPveType == EnumPVEType.elite && pveModule.CheckEliteLevelPass(pveEliteItemData.dungeonElitePrototype.PrototypeId))
        {
            if(hangModule.HangDungeonPid != pveEliteItemData.dungeonElitePrototype.PrototypeId)
            {
                if(hangModule.goodsList == null)
                {
                    button_Hang.gameObject.SetActive(!hangModule.IsHang);
                    label_HangTime.gameObject.SetActive(!hangModule.IsHang);
                }
            }
            else
            {
                button_Hang.gameObject.SetActive(true);
                label_HangTime.gameObject.SetActive(true);
                label_HangTime.text = "可领取";
            }
        }
    }

    /// <summary>
    /// Each second, only the elite cell of the stage being hung, with no rewards waiting, rewrites
    /// its label with the hang module's time string.
    /// </summary>
    void TimeCountOneSecondBack()
    {
        if(isActive && currPveType == EnumPVEType.elite
            && button_Hang != null
            && hangModule.HangDungeonPid == pveEliteItemData.dungeonElitePrototype.PrototypeId
            && hangModule.goodsList == null
            && hangModule.IsHang)
        {
            label_HangTime.text = hangModule.GetHangTimeString();
        }
    }

    /// <summary>
    /// Opens the blue limited-buy screen for this chapter. The button lives on the normal panel, so
    /// pveBigItemData is read without a type check.
    /// </summary>
    void ButtonOnClick_Limitbuy(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLimitLevelsToBuyUI, pveBigItemData.dungeonActPrototype.PrototypeId);
    }

    /// <summary>
    /// A null remaining-time string means the offer ended. The flag clears, which stops further
    /// ticks, and the star panel returns in place of the badge.
    /// </summary>
    void LimitLevelBuyTime()
    {
        if(isHasLimitBuy)
        {
            string limitBuyTime = limitLevelsToBuyModule.GetLimitLevelRemainTime(pveBigItemData.dungeonActPrototype.PrototypeId);
            if(limitBuyTime != null)
            {
                label_LimitBuyTime.text = limitBuyTime;
            }
            else
            {
                isHasLimitBuy = false;
                panel_Star.SetActive(true);
                panel_LimitBuy.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Same as the blue button, for the green offer; this class keeps no countdown for it.
    /// </summary>
    void ButtonOnClick_LimitVipBuy(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLimitLevelsToBuyVipUI,pveBigItemData.dungeonActPrototype.PrototypeId);
    }

    /// <summary>
    /// Draws the chapter number into a row of up to five sprites on the normal or elite panel. Icon
    /// 10 always starts the row and icon 11 always ends it. A digit d uses icon d−1, and icon 9
    /// sits between a tens digit and the units, or stands alone for chapter 10. Traced: 7 gives
    /// 10,6,11; 10 gives 10,9,11; 13 gives 10,9,2,11; 20 gives 10,1,9,11; 35 gives 10,2,9,4,11.
    /// Unused slots are hidden. Chapters of 100 or more that are not multiples of ten match no
    /// branch.
    /// </summary>
    private void SetChapterSprite(EnumPVEType pveType,int chapter)
    {
        // For multiples of ten, 10 shows only the middle icon, and other tens show their tens
        // digit followed by icon 9 with no units digit.
        if(chapter%10==0)
        {
            int headNum = chapter/10;
            int endNum = chapter%10;
            // For 10, chapter − 1 is 9, the same icon that other tens place between digits.
            if(headNum==1)//剩1-3位
            {
                switch (pveType)
                {
                    case EnumPVEType.normal:
                        {
                            AtlasManager.SetSpriteName(sprite_NormalChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[1], SpriteNamesList.PVEChapterIcon[chapter - 1]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[2], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_NormalChapter[3].gameObject.SetActive(false);
                            sprite_NormalChapter[4].gameObject.SetActive(false);
                        }
                        break;
                    case EnumPVEType.elite:
                        {
                            AtlasManager.SetSpriteName(sprite_EliteChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[1], SpriteNamesList.PVEChapterIcon[chapter - 1]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[2], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_EliteChapter[3].gameObject.SetActive(false);
                            sprite_EliteChapter[4].gameObject.SetActive(false);
                        }
                        break;
                }
            }
            else //剩4-6位
            {
                switch (pveType)
                {
                    case EnumPVEType.normal:
                        {
                            AtlasManager.SetSpriteName(sprite_NormalChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[1], SpriteNamesList.PVEChapterIcon[headNum - 1]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[2], SpriteNamesList.PVEChapterIcon[9]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[3], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_NormalChapter[4].gameObject.SetActive(false);
                        }
                        break;
                    case EnumPVEType.elite:
                        {
                            AtlasManager.SetSpriteName(sprite_EliteChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[1], SpriteNamesList.PVEChapterIcon[headNum - 1]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[2], SpriteNamesList.PVEChapterIcon[9]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[3], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_EliteChapter[4].gameObject.SetActive(false);
                        }
                        break;
                }
            }

        }
        else
        {
            // Single digits show one digit icon between the two end icons.
            if(chapter<10)//剩1-3位 优化：序号10重0，0为空
            {
                switch (pveType)
                {
                    case EnumPVEType.normal:
                        {
                            AtlasManager.SetSpriteName(sprite_NormalChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[1], SpriteNamesList.PVEChapterIcon[chapter - 1]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[2], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_NormalChapter[3].gameObject.SetActive(false);
                            sprite_NormalChapter[4].gameObject.SetActive(false);
                        }
                        break;
                    case EnumPVEType.elite:
                        {
                            AtlasManager.SetSpriteName(sprite_EliteChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[1], SpriteNamesList.PVEChapterIcon[chapter - 1]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[2], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_EliteChapter[3].gameObject.SetActive(false);
                            sprite_EliteChapter[4].gameObject.SetActive(false);
                        }
                        break;
                }

            }
            else if(chapter<20) //剩1-3位 
            {
                int endNum = chapter%10;
                switch (pveType)
                {
                    case EnumPVEType.normal:
                        {
                            AtlasManager.SetSpriteName(sprite_NormalChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[1], SpriteNamesList.PVEChapterIcon[9]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[2], SpriteNamesList.PVEChapterIcon[endNum - 1]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[3], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_NormalChapter[4].gameObject.SetActive(false);
                        }
                        break;
                    case EnumPVEType.elite:
                        {
                            AtlasManager.SetSpriteName(sprite_EliteChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[1], SpriteNamesList.PVEChapterIcon[9]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[2], SpriteNamesList.PVEChapterIcon[endNum - 1]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[3], SpriteNamesList.PVEChapterIcon[11]);
                            sprite_EliteChapter[4].gameObject.SetActive(false);
                        }
                        break;
                }
                
            }
            else if(chapter<100)        //4-6位
            {
                int headNum = chapter/10;
                int endNum = chapter%10;
                switch (pveType)
                {
                    case EnumPVEType.normal:
                        {
                            AtlasManager.SetSpriteName(sprite_NormalChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[1], SpriteNamesList.PVEChapterIcon[headNum - 1]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[2], SpriteNamesList.PVEChapterIcon[9]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[3], SpriteNamesList.PVEChapterIcon[endNum - 1]);
                            AtlasManager.SetSpriteName(sprite_NormalChapter[4], SpriteNamesList.PVEChapterIcon[11]);
                        }
                        break;
                    case EnumPVEType.elite:
                        {
                            AtlasManager.SetSpriteName(sprite_EliteChapter[0], SpriteNamesList.PVEChapterIcon[10]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[1], SpriteNamesList.PVEChapterIcon[headNum - 1]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[2], SpriteNamesList.PVEChapterIcon[9]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[3], SpriteNamesList.PVEChapterIcon[endNum - 1]);
                            AtlasManager.SetSpriteName(sprite_EliteChapter[4], SpriteNamesList.PVEChapterIcon[11]);
                        }
                        break;
                }
            }
        }
    }
}
