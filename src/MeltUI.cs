/*
 * Drives a two-tab screen where the player picks heroes, equipment or treasures to melt (up to
 * five at once) or a single item to rebirth, then asks the server to do it. The choices live in
 * three module-owned lists (heroModule.meltHeroList, equipsModule.meltEquipList,
 * bagModule.addTreasureMeltList). The auto-add buttons and the chooser screen fill those lists,
 * and the Set methods redraw the slots from them. The start buttons validate the selection, may
 * ask for confirmation, and send "Smelt" or "Rebirth" notifications. The matching responses play
 * feedback, clear every list and open the success screen; currChoseType decides which list is
 * read, so it must match the list that was filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeltUI : BaseUI
{
    /// <summary>
    /// The active tab. CheckOnFrameCheckbox compares against it to ignore clicks on the tab already
    /// shown, and ButtonOnClick_ShuoMing picks its help text by it.
    /// </summary>
    private EnumMeltType currMeltType = EnumMeltType.meltList;

    /// <summary>
    /// The category the slots currently hold. Its int value is sent as smeltType or rebirthType,
    /// and it selects which module list is read when a request is built.
    /// </summary>
    private EnumMeltChoseType currChoseType = EnumMeltChoseType.addHeroList;

    private HeroModule heroModule;

    private EquipsModule equipsModule;

    private BagModule bagModule;

    private HideLevelModule hideLevelModule;

    public UILabel label_Silver;

    public UILabel label_Gold;

    public UILabel label_FightPower;
    #region 炼化
    public UICheckbox checkbox_MeltList;

    public UICheckbox checkbox_RebirthList;

    public UIButton button_MysticalShop;

    public UIButton button_ShuoMing;

    //炼化面板
    public UIPanel panel_Melt;

    public UIPanel panel_MeltWidget;

    public UIButton[] button_AddMelt;

    public UISprite[] sprite_AddMeltIcon;

    public UILabel[] label_AddMeltName;

    public UIButton button_AddHero;

    public UIButton button_AddEquip;

    public UIButton button_AddTreasure;

    public UIButton button_StartMelt;

    /// <summary>
    /// Goods returned by the last melt. This is a field rather than a local because ComplateEffect
    /// reads it 1.5 seconds after the response arrives.
    /// </summary>
    private List<GoodsBean> MeltlistGoods;

    /// <summary>
    /// Set true whenever a drawn item has quality 5 or more. Only ClearMeltList resets it, and
    /// ButtonOnClick_Rebirth uses it to require confirmation.
    /// </summary>
    private bool IsFiveQuality = false; 
    #endregion
    #region 重生
    public UIPanel panel_Rebirth;

    public UIButton button_Rebirth;

    public UIButton button_AddRebirth;

    public UISprite sprite_AddRebirthIcon;

    public UILabel label_AddRebirthName;

    public UILabel label_RebirthMoney; 
    #endregion

    /// <summary>
    /// The empty-slot look, captured in OnLoad from the first melt slot as atlas name and sprite
    /// name joined by "|". Both reset methods reapply it.
    /// </summary>
    private string defaultHeadIconName = string.Empty;
    /// <summary>
    /// 包满检测
    /// </summary>
    private BagCheckFull checkBagFull;

    /// <summary>
    /// Handle of the melt particle effect; 0 means none is recorded.
    /// </summary>
    private int effectId;

    /// <summary>
    /// The last boolean passed to SetUI.
    /// </summary>
    private bool isClearAllData;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theMeltUI;
    }

    /// <summary>
    /// Registers every button handler and the four notifications that OnRelease must remove with
    /// the same delegates. Each add-melt slot passes its index as param1. After that, the melt tab
    /// is shown and the currency labels are filled once.
    /// </summary>
    protected override void OnLoad()
    {
        MeltlistGoods = new List<GoodsBean>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        hideLevelModule = ModuleManager.Instance.GetModule<HideLevelModule>();
        checkBagFull = gameObject.AddComponent<BagCheckFull>();

        UIManager.SetButtonEventHandler(button_MysticalShop.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MysticalShop, null, null);
        UIManager.SetButtonEventHandler(button_ShuoMing.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ShuoMing, null, null);
        for (int i = 0; i < button_AddMelt.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_AddMelt[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AddMelt, i, null);
        }
        UIManager.SetButtonEventHandler(button_StartMelt.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_StartMelt, null, null);
        UIManager.SetButtonEventHandler(button_AddHero.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AddHero, null, null);
        UIManager.SetButtonEventHandler(button_AddEquip.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AddEquip, null, null);
        UIManager.SetButtonEventHandler(button_AddTreasure.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AddTreasure, null, null);
        UIManager.SetButtonEventHandler(button_Rebirth.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Rebirth, null, null);
        UIManager.SetButtonEventHandler(button_AddRebirth.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AddRebirth, null, null);

        UIManager.SetButtonEventHandler(checkbox_MeltList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltType.meltList, null);
        UIManager.SetButtonEventHandler(checkbox_RebirthList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumMeltType.rebirthList, null);

        MessageController.Instance.AddNotification("MeltChoseUI_OK", ResponseMeltChoseData);
        MessageController.Instance.AddNotification("Smelt", ResponseStartMeltData);
        MessageController.Instance.AddNotification("Rebirth", ResponseStartRebirthData);
        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);

        // This must run before any Set or Reset call overwrites slot 0, or the captured empty icon
        // would be an item icon.
        defaultHeadIconName = sprite_AddMeltIcon[0].atlas.name + "|" + sprite_AddMeltIcon[0].spriteName;
        SetCheckOnTabState(EnumMeltType.meltList);

        RefreshPlayerData(null);
        base.OnLoad();
    }

    /// <summary>
    /// With no parameters it returns before base.SetUI runs. Otherwise the first parameter's string
    /// form goes through bool.Parse, so a bool true ("True") clears every list and slot, while
    /// non-boolean text throws a FormatException.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        isClearAllData = bool.Parse(uiParams[0].ToString());
        if (isClearAllData)
        {
            ClearMeltList();
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    /// <summary>
    /// Removes exactly the four handlers added in OnLoad, so any notification added there needs a
    /// matching removal here.
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("MeltChoseUI_OK", ResponseMeltChoseData);
        MessageController.Instance.RemoveNotification("Smelt", ResponseStartMeltData);
        MessageController.Instance.RemoveNotification("Rebirth", ResponseStartRebirthData);
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);

        base.OnRelease();
    }

    /// <summary>
    /// Handler for refresh_Player_Data, also called directly from OnLoad with null. It ignores the
    /// notification and rereads silver, gold and fight power.
    /// </summary>
    public void RefreshPlayerData(Notification notify)
    {
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
    }

    #region checkbox
    /// <summary>
    /// Empties all three selection lists, not just the one in use, blanks the melt and rebirth
    /// slots and drops the quality-5 flag. Tab switches, auto-adds and both server responses go
    /// through here, so ids from an earlier selection are not carried into a later request.
    /// </summary>
    private void ClearMeltList()
    {
        heroModule.meltHeroList.Clear();
        equipsModule.meltEquipList.Clear();
        bagModule.addTreasureMeltList.Clear();
        ResetAddMeltInfo();
        ResetAddRebirthInfo();
        IsFiveQuality = false;
    }

    /// <summary>
    /// Loops over a fixed five slots, so sprite_AddMeltIcon and label_AddMeltName need at least
    /// five entries.
    /// </summary>
    private void ResetAddMeltInfo()
    {
        for (int i = 0; i < 5; i++)
        {
            AtlasManager.SetSpriteName(sprite_AddMeltIcon[i], defaultHeadIconName);
            label_AddMeltName[i].text = string.Empty;
        }
    }

    private void ResetAddRebirthInfo()
    {
        AtlasManager.SetSpriteName(sprite_AddRebirthIcon, defaultHeadIconName);
        label_AddRebirthName.text = string.Empty;
        // The rebirth price reads "0" until SetRebirthInfo writes one.
        label_RebirthMoney.text = "0";
    }

    /// <summary>
    /// param1 carries the tab bound in OnLoad. Switching tabs discards the whole selection, because
    /// melt and rebirth share the same module lists.
    /// </summary>
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        if (currMeltType == (EnumMeltType)param1)
        {
            return;
        }
        ClearMeltList();
        SetCheckOnTabState((EnumMeltType)param1);
    }

    /// <summary>
    /// Changes only the checkbox states and panel visibility, not the lists, so callers clear first
    /// when that is needed.
    /// </summary>
    private void SetCheckOnTabState(EnumMeltType param)
    {
        currMeltType = param;
        switch (param)
        {
            case EnumMeltType.meltList:
                checkbox_MeltList.isChecked = true;
                checkbox_RebirthList.isChecked = false;
                panel_Melt.gameObject.SetActive(true);
                panel_Rebirth.gameObject.SetActive(false);
                break;
            case EnumMeltType.rebirthList:
                checkbox_RebirthList.isChecked = true;
                checkbox_MeltList.isChecked = false;
                panel_Rebirth.gameObject.SetActive(true);
                panel_Melt.gameObject.SetActive(false);
                break;
        }
    }
    #endregion

    #region 添加炼化列表

    /// <summary>
    /// Runs when the chooser confirms ("MeltChoseUI_OK"); the notification gives the target tab and
    /// a category that replaces currChoseType. The slots are reset before redrawing because the Set
    /// methods only write slots that have an item. Without the reset, picking 2 items after 4 would
    /// leave slots 2 and 3 showing the old items. The fashion category draws nothing, so its slots
    /// stay blank.
    /// </summary>
    private void ResponseMeltChoseData(Notification notify)
    {
        EnumMeltType type = (EnumMeltType)notify["meltType"];
        currChoseType = (EnumMeltChoseType)notify["currChoseUIType"];
        if (type == EnumMeltType.meltList)
        {
            SetCheckOnTabState(EnumMeltType.meltList);
            ResetAddMeltInfo();
            switch (currChoseType)
            {
                case EnumMeltChoseType.addHeroList:
                    SetMeltHeroList();
                    break;
                case EnumMeltChoseType.addEquipList:
                    SetMeltEquipList();
                    break;
                case EnumMeltChoseType.addTreasureList:
                    SetMeltTreasureList();
                    break;
                case EnumMeltChoseType.addFashinList:

                    break;
            }
        }
        else if (type == EnumMeltType.rebirthList)
        {
            SetCheckOnTabState(EnumMeltType.rebirthList);
            ResetAddRebirthInfo();
            SetRebirthInfo(currChoseType);
        }
    }

    /// <summary>
    /// Draws up to five heroes from meltHeroList into slots 0 to 4; with 3 heroes, slots 3 and 4
    /// are left as they were. Each label is the quality colour string followed by the name. Any
    /// hero of quality 5 or more sets IsFiveQuality.
    /// </summary>
    private void SetMeltHeroList()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < heroModule.meltHeroList.Count)
            {
                long heroId = heroModule.meltHeroList[i];
                HeroItemData heroData = heroModule.GetHeroItemData(heroId);
                GameDebug.Log("id = " + heroId + " name = " + heroData.heroPrototype.Icon);
                AtlasManager.SetSpriteName(sprite_AddMeltIcon[i], heroData.heroPrototype.Icon);
                label_AddMeltName[i].text = Utilities.GetQualityColorStr(heroData.heroPrototype.Quality) + heroData.heroPrototype.Name;
                if (heroData.heroPrototype.Quality >= 5)
                {
                    IsFiveQuality = true;
                }
            }
        }
    }

    /// <summary>
    /// The same slot drawing as SetMeltHeroList, using equipment ids and equipment prototypes.
    /// </summary>
    private void SetMeltEquipList()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < equipsModule.meltEquipList.Count)
            {
                long equipId = equipsModule.meltEquipList[i];
                EquipItemData equipData = equipsModule.GetEquipItemData(equipId);
                GameDebug.Log("id = " + equipId + " name = " + equipData.equipmentPrototype.Icon);
                AtlasManager.SetSpriteName(sprite_AddMeltIcon[i], equipData.equipmentPrototype.Icon);
                label_AddMeltName[i].text = Utilities.GetQualityColorStr(equipData.equipmentPrototype.Quality) + equipData.equipmentPrototype.Name;
                if (equipData.equipmentPrototype.Quality >= 5)
                {
                    IsFiveQuality = true;
                }
            }
        }
    }

    /// <summary>
    /// The same slot drawing, using treasure ids from the bag module.
    /// </summary>
    private void SetMeltTreasureList()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < bagModule.addTreasureMeltList.Count)
            {
                long treasureId = bagModule.addTreasureMeltList[i];
                TreasureItemData treasureData = bagModule.GetTreasureData(treasureId);
                GameDebug.Log("id = " + treasureId + " name = " + treasureData.talismanPrototype.Icon);
                AtlasManager.SetSpriteName(sprite_AddMeltIcon[i], treasureData.talismanPrototype.Icon);
                label_AddMeltName[i].text = Utilities.GetQualityColorStr(treasureData.talismanPrototype.Quality) + treasureData.talismanPrototype.Name;
                if (treasureData.talismanPrototype.Quality >= 5)
                {
                    IsFiveQuality = true;
                }
            }
        }
    }

    /// <summary>
    /// Shows only the first id of the chosen list in the single rebirth slot and writes its price.
    /// Heroes cost (ClassLevel + 1) * 20, so class level 2 gives 60, and equipment always costs 50.
    /// An empty list returns and leaves the slot as it was reset.
    /// </summary>
    private void SetRebirthInfo(EnumMeltChoseType choseType)
    {
        switch (choseType)
        {
            case EnumMeltChoseType.addHeroList:
                if (heroModule.meltHeroList.Count <= 0)
                {
                    return;
                }
                long heroId = heroModule.meltHeroList[0];
                HeroItemData heroData = heroModule.GetHeroItemData(heroId);
                AtlasManager.SetSpriteName(sprite_AddRebirthIcon, heroData.heroPrototype.Icon);
                label_AddRebirthName.text = Utilities.GetQualityColorStr(heroData.heroPrototype.Quality) + heroData.heroPrototype.Name;
                label_RebirthMoney.text = string.Empty + (heroData.ClassLevel + 1) * 20;
                if (heroData.heroPrototype.Quality >= 5)
                {
                    IsFiveQuality = true;
                }
                break;
            case EnumMeltChoseType.addEquipList:
                if (equipsModule.meltEquipList.Count <= 0)
                {
                    return;
                }
                long equipId = equipsModule.meltEquipList[0];
                EquipItemData equipData = equipsModule.GetEquipItemData(equipId);
                AtlasManager.SetSpriteName(sprite_AddRebirthIcon, equipData.equipmentPrototype.Icon);
                label_AddRebirthName.text = Utilities.GetQualityColorStr(equipData.equipmentPrototype.Quality) + equipData.equipmentPrototype.Name;
                label_RebirthMoney.text = "50";
                if (equipData.equipmentPrototype.Quality >= 5)
                {
                    IsFiveQuality = true;
                }
                break;
            case EnumMeltChoseType.addTreasureList:
                if (bagModule.addTreasureMeltList.Count <= 0)
                {
                    return;
                }
                long treasureId = bagModule.addTreasureMeltList[0];
                TreasureItemData treasureData = bagModule.GetTreasureData(treasureId);
                AtlasManager.SetSpriteName(sprite_AddRebirthIcon, treasureData.talismanPrototype.Icon);
                label_AddRebirthName.text = Utilities.GetQualityColorStr(treasureData.talismanPrototype.Quality) + treasureData.talismanPrototype.Name;
                // Treasure of quality 4 costs 20 and quality 5 costs 50. Any other quality leaves
                // the label untouched, which after the reset in ResponseMeltChoseData is "0".
                if (treasureData.talismanPrototype.Quality == 4)
                {
                    label_RebirthMoney.text = "20";
                }
                else if (treasureData.talismanPrototype.Quality == 5)
                {
                    label_RebirthMoney.text = "50";
                }
                if (treasureData.talismanPrototype.Quality >= 5)
                {
                    IsFiveQuality = true;
                }
                break;
            // Fashion does no list lookup and only sets the price.
            case EnumMeltChoseType.addFashinList:
                label_RebirthMoney.text = "20";
                break;
        }
    }

    private void ButtonOnClick_AddMelt(ButtonScript obj, object args, object param1, object param2)
    {
        // Opens the melt chooser with the current category, whichever slot was clicked.
        int index = int.Parse(param1.ToString());
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltChoseUI, EnumMeltType.meltList, currChoseType);
    }

    /// <summary>
    /// Auto-fill clears every selection, switches to heroes and adds at most the first five
    /// candidates from GetHeroMeltList; with 8 candidates, only the first 5 are added. A tip
    /// appears when none are found, and the slots are redrawn in either case.
    /// </summary>
    private void ButtonOnClick_AddHero(ButtonScript obj, object args, object param1, object param2)
    {
        ClearMeltList();
        currChoseType = EnumMeltChoseType.addHeroList;
        List<HeroItemData> list = heroModule.GetHeroMeltList(EnumMeltType.meltList);
        for (int i = 0; i < 5; i++)
        {
            if (i < list.Count)
            {
                heroModule.meltHeroList.Add(list[i].HeroId);
            }
        }
        if (heroModule.meltHeroList.Count < 1)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000760));
        }
        SetMeltHeroList();
    }

    /// <summary>
    /// The same auto-fill for equipment, with its own tip for an empty result.
    /// </summary>
    private void ButtonOnClick_AddEquip(ButtonScript obj, object args, object param1, object param2)
    {
        ClearMeltList();
        currChoseType = EnumMeltChoseType.addEquipList;
        List<EquipItemData> list = equipsModule.GetEquipMeltList(EnumMeltType.meltList);
        for (int i = 0; i < 5; i++)
        {
            if (i < list.Count)
            {
                equipsModule.meltEquipList.Add(list[i].EquipId);
            }
        }
        if (equipsModule.meltEquipList.Count < 1)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000761));
        }
        SetMeltEquipList();
    }

    /// <summary>
    /// The same auto-fill for treasures, storing each candidate's ItemId.
    /// </summary>
    private void ButtonOnClick_AddTreasure(ButtonScript obj, object args, object param1, object param2)
    {
        ClearMeltList();
        currChoseType = EnumMeltChoseType.addTreasureList;
        List<TreasureItemData> list = bagModule.GetTreasureMeltList(EnumMeltType.meltList);
        for (int i = 0; i < 5; i++)
        {
            if (i < list.Count)
            {
                bagModule.addTreasureMeltList.Add(list[i].ItemId);
            }
        }
        if (bagModule.addTreasureMeltList.Count < 1)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000762));
        }
        SetMeltTreasureList();
    }

    private void ButtonOnClick_AddRebirth(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltChoseUI, EnumMeltType.rebirthList, currChoseType);
    }

    /// <summary>
    /// If all three lists are empty, the button opens the chooser instead. Otherwise CheckMeltList
    /// may stop the send to ask for confirmation, and the dialog's confirm button sends it later.
    /// </summary>
    private void ButtonOnClick_StartMelt(ButtonScript obj, object args, object param1, object param2)
    {
        if (heroModule.meltHeroList.Count <= 0 && equipsModule.meltEquipList.Count <= 0 && bagModule.addTreasureMeltList.Count <= 0)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltChoseUI, EnumMeltType.meltList, currChoseType);
        }
        else
        {
            if (!CheckMeltList(currChoseType))
            {
                return;
            }
            SendStartMeltDataMessage();
        }
    }

    /// <summary>
    /// Returns true when no item in the current category has quality 5 or more. Otherwise it builds
    /// a prompt that lists each such item's name in its quality colour and opens a two-button box
    /// whose confirm calls ButtonOnClieck_ConfireMelt. It then returns false so the caller does not
    /// also send. For fashion no item is checked, so the result is true and no box appears.
    /// </summary>
    private bool CheckMeltList(EnumMeltChoseType choseType)
    {
        bool isMelt = true;
        List<long> list = null;
        string str = "你要炼化的";
        switch (choseType)
        {
            case EnumMeltChoseType.addEquipList:
                list = equipsModule.meltEquipList;
                for (int i = 0; i < list.Count; i++)
                {
                    EquipItemData data = equipsModule.GetEquipItemData(list[i]);
                    if (data.equipmentPrototype.Quality >= 5)
                    {
                        isMelt = false;
                        str += Utilities.GetQualityColorStr(data.equipmentPrototype.Quality) + "[" + data.equipmentPrototype.Name + "][-],";
                    }
                }
                str += "是" + Utilities.GetQualityColorStr(5) + "5星[-]装备,是否要炼化";
                break;
            case EnumMeltChoseType.addHeroList:
                list = heroModule.meltHeroList;
                for (int i = 0; i < list.Count; i++)
                {
                    HeroItemData data = heroModule.GetHeroItemData(list[i]);
                    if (data.heroPrototype.Quality >= 5)
                    {
                        isMelt = false;
                        str += Utilities.GetQualityColorStr(data.heroPrototype.Quality) + "[" + data.heroPrototype.Name + "][-],";
                    }
                }
                str += "是" + Utilities.GetQualityColorStr(5) + "5星[-]护法,是否要炼化";
                break;
            case EnumMeltChoseType.addTreasureList:
                list = bagModule.addTreasureMeltList;
                for (int i = 0; i < list.Count; i++)
                {
                    TreasureItemData data = bagModule.GetTreasureData(list[i]);
                    if (data.talismanPrototype.Quality >= 5)
                    {
                        isMelt = false;
                        str += Utilities.GetQualityColorStr(data.talismanPrototype.Quality) + "[" + data.talismanPrototype.Name + "][-],";
                    }
                }
                str += "是" + Utilities.GetQualityColorStr(5) + "5星[-]宝物,是否要炼化";
                break;
            case EnumMeltChoseType.addFashinList:
                str += "是五星时装,是否要炼化";
                break;
        }
        if (!isMelt)
        {
            UIManager.Instance.OpenDoubleMessageBox(str, ButtonOnClieck_ConfireMelt, null);
        }

        return isMelt;
    }

    private void ButtonOnClieck_ConfireMelt(ButtonScript obj, object args, object param1, object param2)
    {
        SendStartMeltDataMessage();
    }

    /// <summary>
    /// Builds the "Smelt" request with the category as an int and the selected id list under
    /// "smletList". Equipment and treasure melts first run the bag-full check on the props or
    /// treasure bag and return without sending if it reports full. Heroes and fashion skip that
    /// check, and fashion sends no list.
    /// </summary>
    private void SendStartMeltDataMessage()
    {
        Notification notify = new Notification("Smelt", this, null);
        notify["notification_connect_ui"] = true;
        notify["smeltType"] = (int)currChoseType;
        switch (currChoseType)
        {
            case EnumMeltChoseType.addEquipList:
                if (checkBagFull.CheckBagFull(new BagType[] { BagType.BagType_Props }))
                {
                    return;
                }
                notify["smletList"] = equipsModule.meltEquipList;
                break;
            case EnumMeltChoseType.addHeroList:
                notify["smletList"] = heroModule.meltHeroList;
                break;
            case EnumMeltChoseType.addTreasureList:
                if (checkBagFull.CheckBagFull(new BagType[] { BagType.BagType_Treasure }))
                {
                    return;
                }
                notify["smletList"] = bagModule.addTreasureMeltList;
                break;
            case EnumMeltChoseType.addFashinList:
                break;
        }
        notify.Send();
    }

    private void ButtonOnClick_BagAlreadyFull(ButtonScript obj, object args, object param1, object param2)
    {
        // When param1 is present, it names the UI to open as a mutex screen.
        if (param1 != null)
        {
            EnumUIType eut = (EnumUIType)param1;
            UIManager.Instance.OpenMutexUI(true, eut);
        }
    }

    /// <summary>
    /// Handles the "Smelt" reply by turning each "showMap" entry into a GoodsBean in MeltlistGoods,
    /// then hides the slot widget and plays the melt sound and particle effect. It expects Content
    /// to be a dictionary holding a "showMap" list. The selection is cleared later, by
    /// ComplateEffect.
    /// </summary>
    private void ResponseStartMeltData(Notification notify)
    {
        GameDebug.Log("物品炼化成功！");
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        List<object> array = dict["showMap"] as List<object>;
        MeltlistGoods.Clear();
        for (int i = 0; i < array.Count; i++)
        {
            GoodsBean goods = GoodsBean.GetGoodsBean(array[i] as Dictionary<string, object>);
            MeltlistGoods.Add(goods);
            GameDebug.Log("pid = " + goods.Pid + " num = " + goods.Num);
        }
        panel_MeltWidget.gameObject.SetActive(false);

        AudioManager.Instance.PlayGameAudio(1031375);//播放炼化音效
        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_Refining);
        // Paired with the false call at the end of ComplateEffect, so the two bracket the 1.5
        // second animation.
        Game.Instance.ActiveScreenButton(true);
        StartCoroutine(ComplateEffect());
    }

    /// <summary>
    /// After 1.5 seconds it removes the effect if one is still recorded and clears the selection.
    /// It then opens the success screen with the stored goods, passing false where rebirth passes
    /// true. Finally it restores the widget and screen-button state and fires the melt-complete
    /// hidden-level trigger.
    /// </summary>
    private IEnumerator ComplateEffect()
    {
        yield return new WaitForSeconds(1.5f);
        if (effectId != 0)
        {
            UIParticleEffectManager.Instance.DelectEffect(effectId);
            effectId = 0;
        }
        ClearMeltList();
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theMeltSuccessUI, MeltlistGoods, false);
        panel_MeltWidget.gameObject.SetActive(true);
        Game.Instance.ActiveScreenButton(false);
        hideLevelModule.TriggerSpecialHideMemberLevel(EnumSpecialHideMemberLevelType.meltComplete);
    } 

    /// <summary>
    /// Uses the same empty check as melting but opens the chooser on the rebirth tab. A quality-5
    /// selection first asks for confirmation with a localized prompt; otherwise the request goes
    /// straight out.
    /// </summary>
    private void ButtonOnClick_Rebirth(ButtonScript obj, object args, object param1, object param2)
    {
        if (heroModule.meltHeroList.Count <= 0 && equipsModule.meltEquipList.Count <= 0 && bagModule.addTreasureMeltList.Count <= 0)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theMeltChoseUI, EnumMeltType.rebirthList, currChoseType);
        }
        else
        {
            if (IsFiveQuality)
            {
                UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(30153), ButtonOnClieck_ConfireRebirth, null);
            }
            else
            {
                SendStartRebirthDataMessage();
            }
        }
    }

    private void ButtonOnClieck_ConfireRebirth(ButtonScript obj, object args, object param1, object param2)
    {
        SendStartRebirthDataMessage();
    }

    /// <summary>
    /// Sends only the first id of the current category's list as targetID, and fashion sends no
    /// target. Index 0 is read directly, so the list for currChoseType must hold at least one id.
    /// </summary>
    private void SendStartRebirthDataMessage()
    {
        Notification notify = new Notification("Rebirth", this, null);
        notify["notification_connect_ui"] = true;
        notify["rebirthType"] = (int)currChoseType;
        switch (currChoseType)
        {
            case EnumMeltChoseType.addEquipList:
                notify["targetID"] = equipsModule.meltEquipList[0];
                break;
            case EnumMeltChoseType.addHeroList:
                notify["targetID"] = heroModule.meltHeroList[0];
                break;
            case EnumMeltChoseType.addTreasureList:
                notify["targetID"] = bagModule.addTreasureMeltList[0];
                break;
            case EnumMeltChoseType.addFashinList:
                break;
        }

        notify.Send();
    }

    /// <summary>
    /// Handles the "Rebirth" reply by collecting the goods in a local list, since the success
    /// screen opens at once. It then clears the selection and opens the success screen with true.
    /// </summary>
    private void ResponseStartRebirthData(Notification notify)
    {
        GameDebug.Log("物品重生成功！");
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        List<object> array = dict["showMap"] as List<object>;
        List<GoodsBean> list = new List<GoodsBean>();
        for (int i = 0; i < array.Count; i++)
        {
            GoodsBean goods = GoodsBean.GetGoodsBean(array[i] as Dictionary<string, object>);
            list.Add(goods);
            GameDebug.Log("pid = " + goods.Pid + " num = " + goods.Num);
        }
        ClearMeltList();
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theMeltSuccessUI, list, true);
    }
    #endregion

    #region 其他按钮
    /// <summary>
    /// Requires the melt level gate to pass, then asks the official events module to fetch shop
    /// data rather than opening a screen itself.
    /// </summary>
    private void ButtonOnClick_MysticalShop(ButtonScript obj, object args, object param1, object param2)
    {
        if (!LevelLimitManager.Instance.CheckOpenMeltLevel()) return;
        OfficialEventsModule module = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        module.SendGetOfficialEventsDataMessage(EnumOfficialEventsType.shop);
    }

    /// <summary>
    /// If the hidden-level trigger for this button fires, the click is consumed. Otherwise the help
    /// text shown depends on the active tab.
    /// </summary>
    private void ButtonOnClick_ShuoMing(ButtonScript obj, object args, object param1, object param2)
    {
        if (hideLevelModule.TriggerSpecialHideMemberLevel(EnumSpecialHideMemberLevelType.button_meltShuoMing))
        {
            return;
        }
        switch (currMeltType)
        {
            case EnumMeltType.meltList:
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theShuoMingUI, LanguageManager.Instance.GetText(1000755));
                break;
            case EnumMeltType.rebirthList:
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theShuoMingUI, LanguageManager.Instance.GetText(1000756));
                break;
        }
    } 
    #endregion

}
