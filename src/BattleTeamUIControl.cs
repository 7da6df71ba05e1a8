/*
 * Drives the team screen: it builds one cell per team slot, shows the selected hero's stats,
 * equipment and treasures, and slides the role and control panels between hero slots and the
 * partner page. Awake wires the buttons and the three notifications, and OnDestroy removes the
 * same three. Start fetches the modules and builds the cells, so handlers that use the modules
 * rely on Start having run. The shared static BattleTeamUIData carries the current index, the
 * panels, offsets and the tween time between this screen and its listeners. Each redraw of the
 * selected hero goes through SetHeroValue, which clears every widget before filling it, so stale
 * data from the previous hero never shows. Equipment requests go out as notifications, and the
 * replies come back to ResponseAutoEquipData and ResponseStrengthenData.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleTeamUIControl : MonoBehaviour { 

    public GameObject rolePanel;
    public GameObject controlPanel;
    public UIPanel panel_Partner;
    public UIButton[] button_Equips;
    public UISprite[] sprite_EquipsBackIcon;
    public UISprite[] sprite_EquipsIcon;
    public UILabel[] label_EquipsName;
    public UILabel[] label_EquipsLevel;
    public UISprite[] sprite_EquipsLevelBack;
    /// <summary>
    /// The equipment arrays are indexed by slot, and SetHeroEquipValue reads six slots from each of
    /// them.
    /// </summary>
    public PlayFrameAnimation[] animation_EquipSuit;

    /// <summary>
    /// Treasure refine widgets: element 0 serves part 1000105 and element 1 serves part 1000106.
    /// </summary>
    public UILabel[] label_BaowuJinglian;
    public UISprite[] sprite_BaowuJinglian;


    public UIButton button_EquipGot;

    public UILabel label_Level;
    public UILabel label_Name;
    public UILabel label_Jingjie;
    public UILabel[] label_FriendShip;
    public UILabel label_Zizhi;
    public UILabel label_Life;
    public UILabel label_Attack;
    public UILabel label_PhyDefense;
    public UILabel label_MagicDefense;
    /// <summary>
    /// Stars are shown according to the hero prototype's Quality, and SetStarNum also re-lays out
    /// their height and their parent's position.
    /// </summary>
    public UISprite[] sprite_Star = new UISprite[5];

    /// <summary>
    /// A slot's sign is visible only when IsStrenged found the equipped item affordable and under
    /// the level cap, and ButtonOnClick_EquipStrengthen counts the visible signs.
    /// </summary>
    public UISprite[] sprite_EquipLevelUpSign;

    public UIButton button_Strengthen;

    public UIButton button_FriendShip;
    private HeroModule heroModule = null;
    private BattleTeamModule battleTeamModule = null;
    private EquipsModule equipsModule = null;
    private BagModule bagModule = null;

    private List<int> suitEffectList = null;

    /// <summary>
    /// Both defaults are stored as "atlas|sprite" strings taken from slot 0 in Awake, and
    /// ClearHeroValue restores empty slots to them.
    /// </summary>
    private string defaultBackIconName = string.Empty;
    private string defaultHeadIconName = string.Empty;

    /// <summary>
    /// srcPos is the star parent's starting local position and spritePos is star 0's starting local
    /// position, so SetStarNum can reposition from fixed baselines each time.
    /// </summary>
    Vector3 srcPos = Vector3.zero;
    Vector3 spritePos = Vector3.zero;

    void Awake()
    {
        if (sprite_Star.Length > 0)
        {
            // The baselines are captured once, before any SetStarNum call has moved the stars or
            // their parent.
            Transform parent = sprite_Star[0].transform.parent;
            spritePos = sprite_Star[0].transform.localPosition;
            if (parent != null)
            {
                srcPos = parent.localPosition;
            }
        }

        for (int i = 0; i < button_Equips.Length; i++)
        {
            // The part id comes from the button's name, which must be "Button_" followed by an
            // integer; "Button_1000101", for example, yields 1000101, and a non-numeric suffix
            // makes int.Parse throw.
            int part = int.Parse(button_Equips[i].name.Remove(0, "Button_".Length));
            // The part id travels as param1 of the click, and ButtonOnClick_Equips casts it back
            // to int.
            UIManager.SetButtonEventHandler(button_Equips[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Equips, part);
            UIManager.SetButtonEventHandlerSign(part.ToString(), button_Equips[i].gameObject);
        }

        UIManager.SetButtonEventHandler(button_EquipGot.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_EquipGot);
        UIManager.SetButtonEventHandler(button_Strengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_EquipStrengthen, null);
        UIManager.SetButtonEventHandler(button_FriendShip.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroInfo);

        // These three subscriptions must match the RemoveNotification calls in OnDestroy, or the
        // handlers stay registered after the object is gone.
        MessageController.Instance.AddNotification("ui_battleTeam_Move", SetPanelMoveTo);
        MessageController.Instance.AddNotification("atuoEquip", ResponseAutoEquipData);
        MessageController.Instance.AddNotification("AutoStrengEquipment", ResponseStrengthenData);

        suitEffectList = new List<int>();
        //默认图标
        defaultBackIconName = sprite_EquipsBackIcon[0].atlas.name + "|" + sprite_EquipsBackIcon[0].spriteName;
        // The icons are read before anything sets slot 0, so they hold the prefab's initial
        // sprites.
        defaultHeadIconName = sprite_EquipsIcon[0].atlas.name + "|" + sprite_EquipsIcon[0].spriteName;
    }

    void Start()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        // The partner prefab is added as a child under panel_Partner, and the returned instance is
        // not used further here.
        GameObject partnerObj = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_Partner") as GameObject;
        GameObject procontrol = NGUITools.AddChild(panel_Partner.gameObject, partnerObj);

        InitListRoleItem();

        // Each SetHeroValue call clears the display before filling it, so after this loop the
        // widgets show the last index until a later redraw, such as MoveIntoComplete, shows the
        // current one.
        SetAllHeroValue();
        
        // The flag is consumed here, so only the first Start after it was set opens straight on
        // the partner page, without a tween.
        if (BattleTeamUIData.isMoveToPartner)
        {
            BattleTeamUIData.isMoveToPartner = false;
            SetPanelMoveToPartner();
            rolePanel.gameObject.SetActive(false);
        }
        else
        {
            SetPanelMoveToPos();
        }


        //提示升阶信息
        List<FriendshipFlag> list1;
        List<FriendshipFlag> list2;
        // Recalculates friendship activation and shows the tip only when the module reports a
        // change.
        if (battleTeamModule.ReCalcActivatedFriendship(out list1, out list2))
        {
            UIManager.Instance.OpenMessageFriendShipTips(list1, list2);
        }
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_battleTeam_Move", SetPanelMoveTo);
        MessageController.Instance.RemoveNotification("atuoEquip", ResponseAutoEquipData);
        MessageController.Instance.RemoveNotification("AutoStrengEquipment", ResponseStrengthenData);
    }
    
    void InitListRoleItem()
    {
        // The panels are published statically so that SetPanelMoveToPartner and SetPanelMoveToPos
        // move the same objects.
        BattleTeamUIData.staticRolePanel = rolePanel;
        BattleTeamUIData.staticControlPanel = controlPanel;

        //初始化显示5个角色
        for (int i = 0; i < BattleTeamUIData.teamHeroCount; i++)
        {
            // A hero id of 0 marks an empty slot.
            long heroId = battleTeamModule.GetTeamHeroList()[i];
            ItemData itemData = battleTeamModule.GetHeroItemData(heroId);

            //加号
            if (heroId == 0)
            {
                string prefabStr = "Prefabs/UI/Control/TheTeamUI_Control_AddCell";
                GameObject objItem = ResourcesManager.Instance.ResourcesLoad(prefabStr) as GameObject;
                GameObject objItemTemp = NGUITools.AddChild(rolePanel.gameObject, objItem);
                // Cells are spaced list_offset apart along x, so SetPanelMoveToPos can shift the
                // role panel by -(index * list_offset) to bring slot index to x 0; with index 2,
                // the panel goes to -2*offset and cell 2 lands at 0.
                objItemTemp.transform.localPosition = new Vector3(i * BattleTeamUIData.list_offset, 0, -0.5f);

                BattleTeamUIControlCell battleTeamUIControlCell = objItemTemp.AddComponent<BattleTeamUIControlCell>();
                // The second argument marks the cell kind, 1 for the add cell and 0 for a hero
                // model, and the third is the slot index.
                battleTeamUIControlCell.SetBattleTeamUIControlCellData(heroModule.GetHeroItemData(heroId), 1, i);
            }
            else
            {
                Vector3 scale = itemData.heroPrototype.UIScal;
                // Hero models are shown at 93.5% of the prototype's UI scale on x and y, while z
                // keeps the prototype value.
                scale.x = scale.x * 0.935f;
                scale.y = scale.y * 0.935f;
                GameObject objItemTemp = Utilities.CreateUIModel(8, rolePanel, itemData.HeroPrefabPath, scale, false);
                objItemTemp.transform.localPosition = new Vector3(i * BattleTeamUIData.list_offset, -100, -0.5f);
                // The rotation of 180 degrees about Y turns the model round on screen.
                objItemTemp.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                BattleTeamUIControlCell battleTeamUIControlCell = objItemTemp.AddComponent<BattleTeamUIControlCell>();
                battleTeamUIControlCell.SetBattleTeamUIControlCellData(heroModule.GetHeroItemData(heroId), 0, i);

                // The collider gives the 3D model a hit area; it is 1.5 by 4 units and centred 1
                // unit up, so it covers the body above the model's origin.
                BoxCollider myBoxCollider3D = objItemTemp.AddComponent<BoxCollider>();
                myBoxCollider3D.size = new Vector3(1.5f, 4, 1);
                myBoxCollider3D.center = new Vector3(0, 1, 0);
            }
        }
    }

    #region 按钮事件

    //装备按钮点击事件
    private void ButtonOnClick_Equips(ButtonScript obj, object args, object param1, object param2)
    {
        int partId = (int)param1;
        GameDebug.Log("partId = " + partId);

        // The action applies to the hero at the currently selected slot, not to a hero tied to the
        // button.
        long heroId = battleTeamModule.GetTeamHeroList()[BattleTeamUIData.list_currentIndex];

        if (heroId == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30070));
            return;
        }

        HeroItemData _heroItemData = heroModule.GetHeroItemData(heroId);

        long _equipId = 0;
        // A part the hero has no entry for is treated like an empty part, id 0.
        if (_heroItemData.dicHeroEquips.ContainsKey(partId))
        {
            _equipId = _heroItemData.dicHeroEquips[partId];
        }

        if (_equipId != 0)
        {
            //查看法宝信息
            if (partId == 1000105 || partId == 1000106)
            {
                TreasureItemData treasureItemData = bagModule.GetTreasureData(_equipId);
                if (treasureItemData == null)
                    return;
                // Treasures with fetters open the fetter info UI, and the rest open the no-fetter
                // variant; both receive the hero and part so the target UI knows where the
                // treasure sits.
                if (treasureItemData.talismanPrototype.dicFetter.Count > 0)
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureInfoUI,EnumUIType.theTeamUI, treasureItemData, heroId, partId);
                }
                else
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theNoFetterTreasureInfoUI,EnumUIType.theTeamUI, treasureItemData, heroId, partId);
                }
            }
            else
            {
                //查看装备信息
                EquipItemData equipItemData = equipsModule.GetEquipItemData(_equipId);
                if (equipItemData == null)
                    return;

                // A nonzero SetID marks a suit item, which opens the suit info UI instead of the
                // plain one.
                if (equipItemData.equipmentPrototype.SetID == 0)
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoUI);
                    EquipInfoUI ei = UIManager.Instance.GetUI<EquipInfoUI>(EnumUIType.theEquipInfoUI);
                    ei.SetEquipInfoUIData(equipItemData, EnumUIType.theTeamUI);
                }
                else
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoSuitUI);
                    EquipInfoSuitUI eis = UIManager.Instance.GetUI<EquipInfoSuitUI>(EnumUIType.theEquipInfoSuitUI);
                    eis.SetEquipInfoSuitUIData(equipItemData, EnumUIType.theTeamUI);
                }

            }
        }
        else
        {
            //装备法宝
            if (partId == 1000105 || partId == 1000106)
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureChangeUI);
                TreasureChangeUIManager tri = UIManager.Instance.GetUI<TreasureChangeUIManager>(EnumUIType.theTreasureChangeUI);
                tri.SetEquipChangeUIData(EnumUIType.theTeamUI, heroId, partId);
            }
            else
            {
                //装备装备
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipChangeUI);
                EquipChangeUIManager ei = UIManager.Instance.GetUI<EquipChangeUIManager>(EnumUIType.theEquipChangeUI);
                ei.SetEquipChangeUIData(EnumUIType.theTeamUI, heroId, partId);
            }
        }

        // The guide notification is sent only when no early return happened, that is, when a hero
        // exists and the item data was found.
        Notification notify = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_Equip);
        notify.Send(false);
    }

    private void ButtonOnClick_EquipStrengthen(ButtonScript obj, object args, object param1, object param2)
    {
        // The guide notification goes out before the unlock check, so it fires even when
        // auto-strengthen is not yet open.
        Notification notify = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_EquipStrengthen);
        notify.Send(false);

        if (LevelLimitManager.Instance.CheckOpenAutoStrengthen())
        {
            long heroId = battleTeamModule.GetTeamHeroList()[BattleTeamUIData.list_currentIndex];

            if (heroId == 0)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30071));
                return;
            }

            //是否有可强化装备
            int count = 0;
            // Whether anything can be strengthened is judged from the level-up signs that
            // SetHeroEquipValue last drew, so the count is only right if the display shows the
            // current hero.
            for (int i = 0; i < sprite_EquipLevelUpSign.Length; i++)
            {
                if (sprite_EquipLevelUpSign[i].gameObject.activeSelf)
                {
                    count++;
                }
            }

            if (count > 0)
            {
                Notification notify1 = new Notification("AutoStrengEquipment", this, null);
                notify1["heroID"] = heroId;
                notify1["notification_connect_ui"] = true;
                // The reply arrives under the same name "AutoStrengEquipment" and is handled by
                // ResponseStrengthenData, as registered in Awake.
                notify1.Send(true, true, null);
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30039));
            }
        }
    }
    
    private void ResponseStrengthenData(Notification notify)
    {
        //上阵滞后 需要在这里记录
        int fightPowerOld = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower));

        Dictionary<string, object> ret = notify.Content as Dictionary<string, object>;

        // The module applies the server result, which updates the player's fight power property
        // read on the next line.
        equipsModule.AutoStrengthenEquip(ret);

        int fightPowerNew = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower));

        SetHeroValue(BattleTeamUIData.list_currentIndex);

        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.theAutoStrengthenUI });
        // Any open auto-strengthen UI is closed first so it reopens with the new gain; with power
        // going from 12000 to 12500, for example, it receives 500.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theAutoStrengthenUI, fightPowerNew - fightPowerOld);
    }

    //一键装备按钮点击事件
    private void ButtonOnClick_EquipGot(ButtonScript obj, object args, object param1, object param2)
    {
        long heroId = battleTeamModule.GetTeamHeroList()[BattleTeamUIData.list_currentIndex];
        if (heroId == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30071));
            return;
        }

        Notification notify = new Notification("atuoEquip", this, null);
        notify["notification_connect_ui"] = true;
        notify["heroID"] = heroId;
        // The hero id is also stored as the context parameter so the reply handler can recover
        // which hero was equipped.
        notify["notification_context_parameter"] = heroId;
        notify.Send(true, true, null);


        Notification notify2 = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_FastEquiped);
        notify2.Send(false);
    }

    //返回一键装备成功
    private void ResponseAutoEquipData(Notification notify)
    {
        GameDebug.Log("一键装备成功！！！！");
        Dictionary<string, object> ret = notify.Content as Dictionary<string, object>;

        // Reads back the hero id placed in notification_context_parameter by
        // ButtonOnClick_EquipGot.
        long heroId = long.Parse(notify["notification_context_parameter"].ToString());
        bool isAutoSuccess = equipsModule.GotAutoEquipData(ret, heroId);

        if (isAutoSuccess)
        {
            SetHeroValue(BattleTeamUIData.list_currentIndex);
            // Other listeners are told to refresh the partner view only after a successful
            // auto-equip.
            MessageController.Instance.SendNotification("RefreshBattleTeamUIPartner", this, null, false);
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30072));
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000796));
        }


        //提示升阶信息
        List<FriendshipFlag> list1;
        List<FriendshipFlag> list2;
        // Friendship is recalculated whether auto-equip succeeded or not.
        if (battleTeamModule.ReCalcActivatedFriendship(out list1, out list2))
        {
            UIManager.Instance.OpenMessageFriendShipTips(list1, list2);
        }
    }

    //查看角色信息按钮点击事件
    private void ButtonOnClick_HeroInfo(ButtonScript obj, object args, object param1, object param2)
    {
        long heroId = battleTeamModule.GetTeamHeroList()[BattleTeamUIData.list_currentIndex];
        if (heroId == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30071));
            return;
        }

        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
        HeroInfoUI heroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
        // The current list index is passed along with the hero so the hero info UI knows the list
        // position.
        heroInfoUI.SetHeroInfoUIData(heroModule.GetHeroItemData(heroId), EnumUIType.theTeamUI, EnumHeroUIListType.heroList, BattleTeamUIData.list_currentIndex);
    }

    #endregion 按钮事件

    #region 设置英雄信息

    void SetAllHeroValue()
    {
        for (int i = 0; i < battleTeamModule.GetTeamHeroList().Count; i++)
        {
            SetHeroValue(i);
        }
    }

    //设置英雄相关信息
    void SetHeroValue(int index)
    {
        long _heroId = battleTeamModule.GetTeamHeroList()[index];

        // The clear runs before the empty-slot check, so an empty slot leaves every widget blank.
        ClearHeroValue();

        if (_heroId == 0)
        {
            return;
        }

        HeroItemData _heroItemData = heroModule.GetHeroItemData(_heroId);
        SetHeroEquipValue(_heroId);

        //设置缘
        for (int i = 0; i < _heroItemData.friendshipFlags.Count; i++)
        {
            FriendshipFlag friendshipFlag = _heroItemData.friendshipFlags[i];
            if (friendshipFlag.isActivate)
            {
                label_FriendShip[i].text = "[630000]" + friendshipFlag.friendShipPrototype.Name + "[-]";
            }
            else
            {
                label_FriendShip[i].text = "[9B9B9B]" + friendshipFlag.friendShipPrototype.Name + "[-]";
            }
        }

        //等级
        string majorLevelStr = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
        // A Live hero shows its own level over the player's major level; any other type shows the
        // major level on both sides.
        if (_heroItemData.Type == EnumLiveRebornLimit.Live)
        {
            label_Level.text = _heroItemData.Level + "/" + majorLevelStr;
        }
        else
        {
            label_Level.text = majorLevelStr + "/" + majorLevelStr;
        }


        //名字
        if (_heroItemData.Type == EnumLiveRebornLimit.Live)
        {
            // A Live hero shows the prototype name, while any other type shows the player's name,
            // each prefixed by the quality color string.
            label_Name.text = Utilities.GetQualityColorStr(_heroItemData.heroPrototype.Quality) + _heroItemData.heroPrototype.Name;
        }
        else
        {
            label_Name.text = Utilities.GetQualityColorStr(_heroItemData.heroPrototype.Quality) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
        }


        //境界
        label_Jingjie.text = "+" + _heroItemData.ClassLevel;

        //资质
        label_Zizhi.text = "" + _heroItemData.heroPrototype.Aptitude;

        //属性值
        label_Life.text = "" + (int)_heroItemData.HP();
        label_Attack.text = "" + (int)_heroItemData.Attack();
        label_PhyDefense.text = "" + (int)_heroItemData.PhysicalDefense();
        label_MagicDefense.text = "" + (int)_heroItemData.MagicDefense();

        //星级
        SetStarNum(_heroItemData.heroPrototype.Quality);
    }

    void ClearHeroValue()
    {
        //装备名称
        for (int i = 0; i < label_EquipsName.Length; i++)
        {
            label_EquipsName[i].text = string.Empty;
            label_EquipsLevel[i].text = string.Empty;
            // The level backing is reset to "kuang_hei", the same sprite SetEquipLevelBackIcon
            // uses for quality 1.
            AtlasManager.SetSpriteName(sprite_EquipsLevelBack[i], "kuang_hei");
        }

        for (int i = 0; i < label_BaowuJinglian.Length; i++)
        {
            label_BaowuJinglian[i].text = string.Empty;
            sprite_BaowuJinglian[i].gameObject.SetActive(false);
        }

        //隐藏缘
        for (int i = 0; i < label_FriendShip.Length; i++)
        {
            // This loop runs over label_FriendShip's length but also resets the suit animation and
            // the equipment icons at the same indices.
            animation_EquipSuit[i].gameObject.SetActive(false);
            AtlasManager.SetSpriteName(sprite_EquipsIcon[i], defaultHeadIconName);
            AtlasManager.SetSpriteName(sprite_EquipsBackIcon[i], defaultBackIconName);
            label_FriendShip[i].text = string.Empty;
        }

        label_Level.text = string.Empty;
        label_Name.text = string.Empty;
        label_Jingjie.text = string.Empty;
        label_Zizhi.text = string.Empty;

        label_Life.text = string.Empty;
        label_Attack.text = string.Empty;
        label_PhyDefense.text = string.Empty;
        label_MagicDefense.text = string.Empty;

        for (int i = 0; i < sprite_Star.Length; i++)
        {
            sprite_Star[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < sprite_EquipLevelUpSign.Length; i++)
        {
            sprite_EquipLevelUpSign[i].gameObject.SetActive(false);
        }
    }

    void SetHeroEquipValue(long heroId)
    {
        HeroItemData _heroItemData = heroModule.GetHeroItemData(heroId);

        // Exactly six equipment slots are processed, using indices 0 to 5 of the equipment arrays.
        for (int i = 0; i < 6; i++)
        {
            animation_EquipSuit[i].gameObject.SetActive(false);
            // The part id is parsed from the label's name after "Label_EquipName_", so the label
            // names decide which part each slot index shows.
            int part = int.Parse(label_EquipsName[i].name.Remove(0, "Label_EquipName_".Length));

            // A missing entry or an id of 0 leaves the slot in the cleared default state.
            if (_heroItemData.dicHeroEquips.ContainsKey(part) && _heroItemData.dicHeroEquips[part] != 0)
            {
                if (part == 1000105 || part == 1000106)
                {
                    TreasureItemData treasureItemData = bagModule.GetTreasureData(_heroItemData.dicHeroEquips[part]);
                    // Treasures that are not found, or have TemplateID 0, are skipped, and the
                    // slot keeps its defaults.
                    if(treasureItemData == null || treasureItemData.TemplateID == 0)
                        continue;
                    label_EquipsName[i].text = Utilities.GetQualityColorStr(treasureItemData.talismanPrototype.Quality) + treasureItemData.talismanPrototype.Name;
                    label_EquipsLevel[i].text = "" + treasureItemData.StrengLevel;
                    AtlasManager.SetSpriteName(sprite_EquipsIcon[i], treasureItemData.talismanPrototype.Icon);
                    AtlasManager.SetSpriteName(sprite_EquipsBackIcon[i], treasureItemData.talismanPrototype.BackIcon1);

                    //装备背景等级颜色
                    SetEquipLevelBackIcon(0, i, null, treasureItemData);


                    //精炼等级
                    if (part == 1000105)
                    {
                        label_BaowuJinglian[0].text = "" + treasureItemData.RefineLevel;
                        sprite_BaowuJinglian[0].gameObject.SetActive(true);
                    }
                    else
                    {
                        label_BaowuJinglian[1].text = "" + treasureItemData.RefineLevel;
                        sprite_BaowuJinglian[1].gameObject.SetActive(true);
                    }
                }
                else
                {
                    EquipItemData equipItemData = equipsModule.GetEquipItemData(_heroItemData.dicHeroEquips[part]);
                    if (equipItemData == null || equipItemData.TemplateId == 0)
                        continue;

                    // Only suit items, those with a nonzero SetID, play the suit frame animation.
                    if (equipItemData.equipmentPrototype.SetID != 0)
                    {
                        animation_EquipSuit[i].gameObject.SetActive(true);
                    }
                    label_EquipsName[i].text = Utilities.GetQualityColorStr(equipItemData.equipmentPrototype.Quality) + equipItemData.equipmentPrototype.Name;
                 
                    label_EquipsLevel[i].text = "" + equipItemData.StrengLevel;
                    AtlasManager.SetSpriteName(sprite_EquipsIcon[i], equipItemData.equipmentPrototype.Icon); 
                    
                    AtlasManager.SetSpriteName(sprite_EquipsBackIcon[i], equipItemData.equipmentPrototype.BackIcon1);

                    //装备背景等级颜色
                    SetEquipLevelBackIcon(1, i, equipItemData, null);

                    //是否强化
                    if (IsStrenged(equipItemData) && i < sprite_EquipLevelUpSign.Length)
                    {
                        sprite_EquipLevelUpSign[i].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    void SetStarNum(int starNum)
    {
        Vector3 vector3Temp = Vector3.zero;
        // Every star first returns to the baseline height; the first starNum stars are then shown
        // and raised 0.6 above it.
        for (int i = 0; i < sprite_Star.Length; i++)
        {
            sprite_Star[i].gameObject.SetActive(false);
            vector3Temp = sprite_Star[i].transform.localPosition;
            vector3Temp.y = spritePos.y;
            sprite_Star[i].transform.localPosition = vector3Temp;

            if (i < starNum)
            {
                sprite_Star[i].gameObject.SetActive(true);
                vector3Temp.y = spritePos.y + 0.6f;
                sprite_Star[i].transform.localPosition = vector3Temp;
            }
        }

        if (sprite_Star.Length > 0)
        {
            // The parent shifts right by half a star's scale for each hidden star; with 5 stars
            // and starNum 3, it moves 2 * 0.5 * scale.x from srcPos.x.
            float xxx = (sprite_Star.Length - starNum) * 0.5f * sprite_Star[0].transform.localScale.x;
            vector3Temp = new Vector3(srcPos.x, srcPos.y, srcPos.z);
            vector3Temp.x = srcPos.x + xxx;
            Transform parent = sprite_Star[0].transform.parent;
            if (parent != null)
            {
                parent.localPosition = vector3Temp;
            }
            // With more than two stars, the first and last shown stars drop to 0.6 below the
            // baseline, so the middle stars sit higher; at starNum 2 or below, all shown stars
            // stay at +0.6.
            if (starNum > 2)
            {
                vector3Temp = sprite_Star[0].transform.localPosition;
                vector3Temp.y = spritePos.y - 0.6f;
                sprite_Star[0].transform.localPosition = vector3Temp;

                vector3Temp = sprite_Star[starNum - 1].transform.localPosition;
                vector3Temp.y = spritePos.y - 0.6f;
                sprite_Star[starNum - 1].transform.localPosition = vector3Temp;
            }
        }
    }
    #endregion

    #region 移动界面

    private void SetPanelMoveTo(Notification notify)
    {
        // The notification payload is ignored, and the move always targets
        // BattleTeamUIData.list_currentIndex.
        SetPanelMoveToPos();
    }

    /// <summary>
    /// 移动到伙伴界面
    /// </summary>
    private void SetPanelMoveToPartner()
    {
        // The panel is placed directly, with no tween, so the screen opens already on the partner
        // page.
        BattleTeamUIData.staticControlPanel.transform.localPosition = BattleTeamUIData.move_PartnerPos;
        MessageController.Instance.SendNotification("ui_battleTeam_Move_Select", this, BattleTeamUIData.list_currentIndex, false);
    }

    /// <summary>
    /// 移动到指定位置
    /// </summary>
    private void SetPanelMoveToPos()
    {
        // An index equal to teamHeroCount, one past the last hero slot, means the partner page;
        // the role panel is hidden and only the control panel slides.
        if (BattleTeamUIData.list_currentIndex == BattleTeamUIData.teamHeroCount)
        {
            rolePanel.gameObject.SetActive(false);
            iTween.MoveTo(BattleTeamUIData.staticControlPanel.gameObject,
                iTween.Hash("position", BattleTeamUIData.move_PartnerPos,
                "islocal", true,
                "delay", 0f,
                "time", BattleTeamUIData.move_Time));
        }
        else
        {
            rolePanel.gameObject.SetActive(true);
            // The control panel returns to its origin, and the role panel slides so the selected
            // cell sits at x 0.
            iTween.MoveTo(BattleTeamUIData.staticControlPanel.gameObject,
                iTween.Hash("position", Vector3.zero,
                "islocal", true,
                "delay", 0f,
                "time", BattleTeamUIData.move_Time));

            Vector3 movePos = new Vector3(-(BattleTeamUIData.list_currentIndex * BattleTeamUIData.list_offset), 0, 0);
            // The completion callback redraws the selected hero only after the slide finishes.
            iTween.CompleteMethod moveComplete = MoveIntoComplete;

            iTween.MoveTo(BattleTeamUIData.staticRolePanel.gameObject,
                iTween.Hash("position", movePos,
                "islocal", true,
                "delay", 0f,
                "time", BattleTeamUIData.move_Time, "oncomplete", moveComplete));
        }

        // Both branches announce the selected index so listeners can update their selection.
        MessageController.Instance.SendNotification("ui_battleTeam_Move_Select", this, BattleTeamUIData.list_currentIndex, false);
    }

    void MoveIntoComplete()
    {
        // The range check stops the redraw when the tween ends on the partner page or at an index
        // outside the team.
        if (BattleTeamUIData.list_currentIndex >= 0 &&
            BattleTeamUIData.list_currentIndex < BattleTeamUIData.teamHeroCount)
        {
            SetHeroValue(BattleTeamUIData.list_currentIndex);
        }
    }
    #endregion

    #region 装备部分

    void SetEquipLevelBackIcon(int type, int index, EquipItemData equipItemData, TreasureItemData treasureItemData)
    {
        // Quality 1 to 5 maps to array indices 0 to 4; quality 3, for example, picks element 2,
        // "kuang_lv".
        string[] qualityColorStr = { "kuang_hei", "kuang_bai", "kuang_lv", "kuang_lan", "kuang_zi" };
        sprite_EquipsLevelBack[index].gameObject.SetActive(true);
        // Type 1 reads quality from the equipment data and type 0 from the treasure data; only the
        // argument matching the type is read.
        if (type == 1)
        {
            AtlasManager.SetSpriteName(sprite_EquipsLevelBack[index], qualityColorStr[equipItemData.equipmentPrototype.Quality - 1]);
        }
        else if (type == 0)
        {
            AtlasManager.SetSpriteName(sprite_EquipsLevelBack[index], qualityColorStr[treasureItemData.talismanPrototype.Quality - 1]);
        }
    }

    int CalcCostSliver(int part, int quality, int strengLevel)
    {
        //部位
        int partCost = 0;
        // Only four part ids carry a cost weight, and any other part, such as the treasure slots,
        // keeps 0 and so costs 0.
        switch (part)
        {
            case 1000101:
                //武器
                partCost = 5;
                break;
            case 1000103:
                //头盔
                partCost = 3;
                break;
            case 1000102:
                //衣服
                partCost = 3;
                break;
            case 1000104:
                //鞋子
                partCost = 4;
                break;
        }

        //品质
        int qualityCost = 0;
        // Quality weights grow 1, 2, 4, 6, 8 for qualities 1 to 5, and any other quality gives 0.
        switch (quality)
        {
            case 1:
                qualityCost = 1;
                break;
            case 2:
                qualityCost = 2;
                break;
            case 3:
                qualityCost = 4;
                break;
            case 4:
                qualityCost = 6;
                break;
            case 5:
                qualityCost = 8;
                break;
        }

        // The cost grows with the square of the strengthen level; a part weight of 5 at quality 3
        // (weight 4) and level 10 gives 5 * 4 * 10 * 10 = 2000.
        return partCost * qualityCost * strengLevel * strengLevel;
    }

    bool IsStrenged(EquipItemData equipItemData)
    {
        if (equipItemData == null)
        {
            return false;
        }

        // The silver property is parsed as a long, and the int cost is widened to long for the
        // comparison.
        long silver = long.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
        long cost = CalcCostSliver(equipItemData.equipmentPrototype.Part, equipItemData.equipmentPrototype.Quality, equipItemData.StrengLevel);

        // The equipment counts as not strengthenable when the player cannot afford the cost.
        if (cost > silver)
            return false;

        int playerLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

        //强化等级上限是角色等级的2倍，超过此值表示已经不能再强化！
        if (equipItemData.StrengLevel >= (playerLevel * 2))
        {
            return false;
        }

        return true;
    } 

    #endregion
}
