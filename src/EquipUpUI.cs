/*
 * Shows one equipment item's strengthening screen and sends strengthen requests for it. A caller
 * passes in the item and the screen it came from through SetEquipUpUIData, which fills the labels
 * via Show and initStrengPropValue. Both strengthen buttons must pass CheckEquipUp before they
 * send a StrengEquip notification, and the two requests differ only in their type value. The
 * StrengEquip listener, added in OnLoad and removed in OnRelease, hands the reply to EquipsModule,
 * reloads Source from the module and runs Show again once the strengthen effect finishes. Source
 * must be set before any button press or reply arrives, since every handler reads it.
 */
using System.Collections.Generic;

public class EquipUpUI : BaseUI
{
    /// <summary>
    /// The item being strengthened. It is replaced by a fresh copy from EquipsModule after each
    /// StrengEquip reply, so the labels show the new level.
    /// </summary>
    private EquipItemData Source = null;

    private EquipsModule equipsModule = null;

    private HeroModule heroModule = null;

    public UIButton button_Back;

    public UIButton button_AutoUp;
 
    public UIButton button_Up;
    public UISprite sprite_Icon;

    public UISprite sprite_BackIcon;

    public UILabel label_Name;

    public UILabel label_EquipName;

    public UILabel label_Level;

    public UILabel label_OldLevel;

    public UILabel label_NewLevel;

    public UILabel label_Silver;

    public UILabel label_Desc;

    public UISprite sprite_UpTipsLow;

    public UISprite sprite_UpTipsHigh;

    public UIPanel[] panel_Prop;

    public UILabel[] label_PropName;

    public UILabel[] label_PropInitValue;

    public UILabel[] label_PropAddValue;

    /// <summary>
    /// The level the labels currently show. Show resets it from Source and SetStrengPropValue
    /// advances it, so it can run ahead of Source.StrengLevel until the next Show.
    /// </summary>
    private int currStrengLevel = 0;

    /// <summary>
    /// The screen that Back returns to. Any value other than the three cases in ButtonOnClick_Back
    /// makes Back do nothing.
    /// </summary>
    private EnumUIType openType = EnumUIType.none;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theEquipUpUI;
    }

    protected override void OnLoad()
    {
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_AutoUp.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AutoUp);
        UIManager.SetButtonEventHandler(button_Up.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Up);

        // This pairs with the RemoveNotification in OnRelease, so both must keep the same name and
        // the same handler.
        MessageController.Instance.AddNotification("StrengEquip", ResponseEquipUpData);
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
        // The strengthen effect component sits on this same object, and it is released only when
        // it is present.
        UISpriteAnimaStrengthen effect = this.transform.GetComponent<UISpriteAnimaStrengthen>();
        if (effect != null)
        {
            effect.Release();
        }

        MessageController.Instance.RemoveNotification("StrengEquip", ResponseEquipUpData);
        base.OnRelease();
    }

    /// <summary>
    /// Nothing is drawn until this runs, because SetUI and OnLoadData do not read Source.
    /// </summary>
    public void SetEquipUpUIData(EquipItemData source, EnumUIType type)
    {
        this.Source = source;
        this.openType = type;
        Show();
    }

    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Icon, Source.equipmentPrototype.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, Source.equipmentPrototype.BackIcon2);

        label_Name.text = Utilities.GetQualityColorStr(Source.equipmentPrototype.Quality) + Source.equipmentPrototype.Name;
        label_EquipName.text = Source.equipmentPrototype.Name;
        label_Desc.text = Source.equipmentPrototype.Desc;

        currStrengLevel = Source.StrengLevel;
        initStrengPropValue(Source.StrengLevel);

        // Quality 5 and above shows the high tip sprite and anything lower shows the low one, so
        // exactly one of the two is active afterwards.
        if(Source.equipmentPrototype.Quality >= 5)
        {
            sprite_UpTipsHigh.gameObject.SetActive(true);
            sprite_UpTipsLow.gameObject.SetActive(false);
        }
        else
        {
            sprite_UpTipsHigh.gameObject.SetActive(false);
            sprite_UpTipsLow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the level, cost and property labels for the given level, reading the base and
    /// per-level values from the item's prototype dictionaries.
    /// </summary>
    private void initStrengPropValue(int strengLevel)
    {
        // The level cap is twice the player's level. int.Parse throws if the stored property
        // string is not numeric.
        int playerLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

        // Example: level 7 at player level 10 shows "7/20".
        label_Level.text = strengLevel + "/" + (playerLevel * 2);

        label_OldLevel.text = "" + strengLevel;
        label_NewLevel.text = "" + (strengLevel + 1);

        label_Silver.text = "" + EquipLevelUpPrototype.GetEquipUpCost(Source.equipmentPrototype.Quality, Source.StrengLevel);

        // Only the first two property keys, in the order the dictionary enumerates them, are
        // shown. When there are fewer than two, the panels left over are hidden, so panel_Prop and
        // the three label arrays need at least two entries.
        List<int> dicKeys = new List<int>(Source.equipmentPrototype.dicProperty.Keys);
        int keyCount = dicKeys.Count;
        for (int i = 0; i < 2; i++)
        {
            if (i >= keyCount)
            {
                panel_Prop[i].gameObject.SetActive(false);
                continue;
            }

            int KeyId = dicKeys[i];
            label_PropName[i].text = LanguageManager.Instance.GetText(KeyId);

            // The current value is the base value plus one increment for each level above 1.
            // Example: base 100, increment 10 and level 3 give 100 + 2*10 = 120 now and 130 at the
            // next level. dicIntensify must hold every key that dicProperty holds.
            float initValue = Source.equipmentPrototype.dicProperty[KeyId] + ((strengLevel - 1) * Source.equipmentPrototype.dicIntensify[KeyId]);
            label_PropInitValue[i].text = "" + initValue;
            label_PropAddValue[i].text = "" + (initValue + Source.equipmentPrototype.dicIntensify[KeyId]);
        }
    }

    /// <summary>
    /// Moves the shown level by upLevel without touching Source and redraws the level and property
    /// labels. A later Show resets currStrengLevel back to Source.StrengLevel.
    /// </summary>
    public void SetStrengPropValue(int upLevel)
    {
        currStrengLevel += upLevel;
        initStrengPropValue(currStrengLevel);
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Each origin reopens with its own extra argument: none for the equip screen, false for
        // the team screen and the equip sell type for the sell screen.
        switch(openType)
        {
            case EnumUIType.theEquipUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI);
                break;
            case EnumUIType.theTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
            case EnumUIType.theItemSellUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equip);
                break;
        }
    }


    private void ButtonOnClick_AutoUp(ButtonScript obj, object args, object param1, object param2)
    {
        if(!CheckEquipUp())
        {
            return;
        }

        // Auto strengthen sends type 1 and the single strengthen button sends type 0. Both run the
        // same cap check first.
        SendEquipUpMessage(1, Source.EquipId);
    }

    private void ButtonOnClick_Up(ButtonScript obj, object args, object param1, object param2)
    {
        if(!CheckEquipUp())
        {
            return;
        }

        SendEquipUpMessage(0, Source.EquipId);
    }

    private bool CheckEquipUp()
    {
        int playerLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        // The check is made against Source's level. Example: level 20 at player level 10 shows tip
        // text 30089 and sends nothing.
        if (Source.StrengLevel >= playerLevel * 2)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30089));
            return false;
        }

        return true;
    }

    private void SendEquipUpMessage(int type, long equipId)
    {
        // The notification carries the equip id and the strengthen type under the keys shown here,
        // with the connect-UI flag set.
        Notification strengNC = new Notification("StrengEquip", this, null);
        strengNC["notification_connect_ui"] = true;
        strengNC["equipID"] = equipId;
        strengNC["strengType"] = type;
        strengNC.Send();


        // A second notification reports the auto-strengthen button press to the guide mask and is
        // sent with false.
        Notification noc = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_AutoStrengthen);
        noc.Send(false);
    }

    private void ResponseEquipUpData(Notification notify)
    {
        int strengLevel = Source.StrengLevel;
        Dictionary<string, object> dictNotify = notify.Content as Dictionary<string, object>;
        // GotStrengEquipData applies the reply inside EquipsModule and returns the critical
        // positions. An empty list selects the plain success effect.
        List<int> critialPos = equipsModule.GotStrengEquipData(dictNotify);

        //更新装备数据与显示
        Source = equipsModule.GetEquipItemData(Source.EquipId);

        // Show is passed as the effect callback, so the labels redraw after the effect plays
        // rather than at once. The two branches differ only in the effect type.
        UISpriteAnimaStrengthen effect = this.transform.GetComponent<UISpriteAnimaStrengthen>();

        if(critialPos.Count >0)//产生暴击
        {
            effect.PlayeEffect(MainPanel.gameObject,AnimaStrengthenType.StrengthenType_Critical,critialPos,Show);
        }
        else
        {
            effect.PlayeEffect(MainPanel.gameObject, AnimaStrengthenType.StrengthenType_Succed, critialPos, Show);
        }
    }

    private int CalcCostSliver(int strengLevel)
    {
        int part = 0;
        switch(Source.equipmentPrototype.Part)
        {
            case 1000101:
                part = 5;
                break;
            case 1000103:
                part = 3;
                break;
            case 1000102:
                part = 3;
                break;
            case 1000104:
                part = 4;
                break;
        }
        int quality = 0;
        switch(Source.equipmentPrototype.Quality)
        {
            case 1:quality = 1;break;
            case 2: quality = 2; break;
            case 3: quality = 4; break;
            case 4: quality = 6; break;
            case 5: quality = 8; break;
        }
        GameDebug.Log("thePart = "+part+ "theQuality = " + quality +" this.Source.StrengLevel = "+ Source.StrengLevel);
        return part * quality * strengLevel * strengLevel;
    }
}
