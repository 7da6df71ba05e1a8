/*
 * Shows one piece of equipment in a detail popup: its icons, quality stars, base plus refine
 * stats, the prototype's intensify stats, and the set it belongs to, with each set member lit or
 * grayed and the two-, three- and four-piece bonuses colored by how many members are worn. A
 * caller opens the UI and then calls SetEquipInfoSuitUIData with the item and the UI it came from.
 * That openType decides which button panels stay visible, which Close target is used, and whether
 * data comes from the player's own modules (Show, ShowSuitInfo) or from EnemyTeamModule
 * (showOther, showOtherSuitInfo). The suit methods fill dicHeroEquips, which the two worn-check
 * helpers then scan. Unequipping sends an UnEquip request, and its reply arrives through a
 * notification that is registered in OnLoad and removed in OnRelease.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipInfoSuitUI : BaseUI
{
    #region GetUIType 获取UI
    /// <summary>
    /// Close uses this type to shut this UI directly when the popup was opened from the arena or
    /// with no origin.
    /// </summary>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theEquipInfoSuitUI;
    }
    #endregion

    #region OnLoad 加载UI
    protected override void OnLoad()
    {
        // Cached once here. IsEuipedEquip and ResponseUnEquipData read it, so they depend on
        // OnLoad having run first.
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

        // The star row's parent position is captured before any SetStarNum call moves it. Each
        // later call resets to this origin before recentering, so offsets do not pile up across
        // openings.
        starSrcPos = sprite_Star[0].transform.parent.localPosition;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Change.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Change);
        UIManager.SetButtonEventHandler(button_Xiexia.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xiexia);
        UIManager.SetButtonEventHandler(button_Qianghua.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Qianghua);
        UIManager.SetButtonEventHandler(button_Xilian.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xilian);
        UIManager.SetButtonEventHandler(button_OnlyQianghua.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OnlyQianghua);

        // The reply to the request sent by ButtonOnClick_Xiexia arrives here under the same name.
        MessageController.Instance.AddNotification("UnEquip", ResponseUnEquipData);

        base.OnLoad();
    }
    #endregion

    #region SetUI 设置UI界面数据
    protected override void SetUI(params object[] uiParams)
    {
        // Only the first parameter is inspected, and only if it is an EnumEquipUIListType.
        // Anything else leaves the previous equipListType, initially equipList, in place.
        if (uiParams != null && uiParams.Length > 0)
        {
            if (uiParams[0] is EnumEquipUIListType)
            {
                equipListType = (EnumEquipUIListType)uiParams[0];
            }
        }

        base.SetUI(uiParams);
    }
    #endregion

    #region OnLoadData 加载数据
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
    #endregion

    #region OnRelease 释放UI
    protected override void OnRelease()
    {
        // Uses the same name and handler as the AddNotification in OnLoad, so the released UI
        // stops getting UnEquip replies.
        MessageController.Instance.RemoveNotification("UnEquip", ResponseUnEquipData);

        base.OnRelease();
    }
    #endregion

    /// <summary>
    /// The item on display, set by SetEquipInfoSuitUIData. Every display method and button handler
    /// reads it, so it must be set before any button is clicked.
    /// </summary>
    private EquipItemData source;

    private EquipsModule equipsModule;

    #region 界面变量

    public UIButton button_Close;

    public UIPanel panel_BT_1;
    public UIButton button_Change;
    public UIButton button_Xiexia;
    public UIButton button_Qianghua;
    public UIButton button_Xilian;

    public UIPanel panel_BT_2;
    public UIButton button_OnlyQianghua;

    public UISprite sprite_BackIcon;    //装备背景
    public UISprite sprite_Icon;        //装备头像
    public UILabel  label_Name;         //装备名字
    public UILabel  label_PingZhe;
    public UILabel  label_Desc;         //装备描述

    /// <summary>
    /// SetStarNum treats the first star's parent as the parent of the whole row.
    /// </summary>
    public UISprite[] sprite_Star;      //品阶星星

    public UILabel label_OldLevel;      //原始强化等级
    public UILabel label_NewLevel;      //附加强化等级

    /// <summary>
    /// Indexed in parallel with label_PropName and label_PropValue: slot i shows one stat name and
    /// value.
    /// </summary>
    public GameObject[] panel_Prop;     //属性面板
    public UILabel[] label_PropName;    //属性名字
    public UILabel[] label_PropValue;   //属性值

    /// <summary>
    /// Indexed in parallel with the two label arrays below. It needs at least as many slots as the
    /// prototype's dicIntensify has entries.
    /// </summary>
    public GameObject[] panel_PropAdd;  //附加属性面板
    public UILabel[] label_PropAddName; //附加属性名字
    public UILabel[] label_PropAddValue;    //附加属性值

    /// <summary>
    /// Slot i of these arrays and of equipSuitEffect shows entry i of the set prototype's
    /// equipIDList.
    /// </summary>
    public UISprite[] sprite_SuitIcon;  //套装物品图标
    public UISprite[] sprite_SuitIconBack;  //套装物品图标背景
    public UILabel[] label_SuitName;    //套装物品名字

    public PlayFrameAnimation[] equipSuitEffect;    //套装物品特效动作

    /// <summary>
    /// The name and value arrays for each tier are filled in the iteration order of the matching
    /// set dictionary (dicTwoPart, dicThreePart, dicFourPart).
    /// </summary>
    public UILabel label_TwoName;   //2星套装属性名
    public UILabel[] label_TwoPartName; //2星套装属性
    public UILabel[] label_TwoPartValue;

    public UILabel label_ThreeName;   //3星套装属性名
    public UILabel[] label_ThreePartName; //3星套装属性
    public UILabel[] label_ThreePartValue;

    public UILabel label_FourName;   //4星套装属性名
    public UILabel[] label_FourPartName; //4星套装属性
    public UILabel[] label_FourPartValue;
    #endregion

    #region 打开界面
    /// <summary>
    /// Holds the UI the popup was opened from and is none until SetEquipInfoSuitUIData sets it. It
    /// drives the button layout, the data source, the suit highlighting and the Close target.
    /// </summary>
    private EnumUIType openType = EnumUIType.none;

    private Vector3 starSrcPos = Vector3.zero;

    /// <summary>
    /// Set only through SetUI. It is passed back to theEquipUI on Close so the same list reopens.
    /// </summary>
    private EnumEquipUIListType equipListType = EnumEquipUIListType.equipList;

    /// <summary>
    /// Call this after the UI is open, because it only writes to widgets. openType is stored before
    /// SetWidgetShow and the suit methods run, because both read it.
    /// </summary>
    public void SetEquipInfoSuitUIData(EquipItemData source, EnumUIType openType)
    {
        this.source = source;
        this.openType = openType;

        IOSAdapter();

        SetWidgetShow();

        // Only theOtherTeamUI reads EnemyTeamModule. Every other openType, including none, reads
        // the player's own HeroModule and EquipsModule.
        if (openType == EnumUIType.theOtherTeamUI)
        {
            showOther();
            showOtherSuitInfo();
        }
        else
        {
            Show();
            ShowSuitInfo();
        }

        // Sent last, after every widget has been filled.
        Notification context = new Notification("ui_Open_Result", this, ButtonEffecRespond.ButtonEffec_Equip);
        context.Send(false);
    }

    /// <summary>
    /// Fills the item panel from the player's data. The added-level label is twice the player's
    /// MajorLevel; for example, level 15 shows 30.
    /// </summary>
    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_BackIcon, source.equipmentPrototype.BackIcon1);
        AtlasManager.SetSpriteName(sprite_Icon, source.equipmentPrototype.Icon);
        label_Name.text = Utilities.GetQualityColorStr(source.equipmentPrototype.Quality) + source.equipmentPrototype.Name;
        label_PingZhe.text = (source.equipmentPrototype.Aptitude).ToString();
        label_Desc.text = source.equipmentPrototype.Desc;

        SetStarNum(source.equipmentPrototype.Quality);

        label_OldLevel.text = source.StrengLevel.ToString();
        // The property comes back as a string, so int.Parse throws if it is not a whole number.
        int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        label_NewLevel.text = (majorLevel * 2).ToString();

        //设置属性隐藏显示
        for (int i = 0; i < panel_Prop.Length; i++)
        {
            // All slots are reset before filling, so a slot shown for an earlier item with more
            // stats does not stay visible.
            panel_Prop[i].SetActive(false);
        }
        for (int i = 0; i < panel_PropAdd.Length; i++)
        {
            panel_PropAdd[i].SetActive(false);
        }

        // Base keys come first, in dictionary order. Refine keys not already among them are
        // appended after, so each key appears only once in keyWordsAll.
        List<int> keyWords = new List<int>(source.dicProperty.Keys);
        List<int> keyWordsRe = new List<int>(source.dicRefine.Keys);

        // Example: base keys {1,2} and refine keys {2,5} give keyWordsAll {1,2,5}. Slot 0 shows
        // key 1, slot 1 shows key 2 with base and refine summed, and slot 2 shows the refine-only
        // key 5.
        List<int> keyWordsAll = new List<int>(keyWords);
        for (int i = 0; i < keyWordsRe.Count; i++)
        {
            if (!keyWordsAll.Contains(keyWordsRe[i]))
                keyWordsAll.Add(keyWordsRe[i]);
        }

        // Counts the refine-only stats written so far. Because keyWordsAll lists them in the same
        // order, keyWords.Count + FuStart equals i for each one.
        int FuStart = 0;
        for (int i = 0; i < keyWordsAll.Count; i++)
        {
            int keyTemp = keyWordsAll[i];
            panel_Prop[i].SetActive(true);

            if (i < keyWords.Count)
            {
                label_PropName[i].text = LanguageManager.Instance.GetText(keyTemp);
                if (source.dicRefine.ContainsKey(keyTemp))
                {
                    // The sum is taken in floating point and then truncated toward zero by the
                    // cast. For example, 10.6 + 3.7 = 14.3 shows 14.
                    label_PropValue[i].text = ((int)(source.dicProperty[keyTemp] + source.dicRefine[keyTemp])).ToString();
                }
                else
                {
                    label_PropValue[i].text = ((int)(source.dicProperty[keyTemp])).ToString();
                }
            }
            else if (FuStart < keyWordsRe.Count)
            {
                if(!keyWords.Contains(keyTemp) && keyWordsRe.Contains(keyTemp))
                {
                    label_PropName[keyWords.Count + FuStart].text = LanguageManager.Instance.GetText(keyTemp);
                    label_PropValue[keyWords.Count + FuStart].text = ((int)(source.dicRefine[keyTemp])).ToString();
                    FuStart++;
                }
            }
        }

        //附加属性
        int startIndex = 0;

        // These stats come from the prototype, not the item, so every copy of the same equipment
        // lists the same values. Each value is printed with the float's ToString, without
        // rounding.
        Dictionary<int, float> dic = source.equipmentPrototype.dicIntensify;
        foreach (KeyValuePair<int, float> kvp in dic)
        {
            panel_PropAdd[startIndex].SetActive(true);
            label_PropAddName[startIndex].text = LanguageManager.Instance.GetText(kvp.Key);
            label_PropAddValue[startIndex].text = kvp.Value.ToString();
            startIndex++;
        }
    }

    /// <summary>
    /// Same layout as Show, but for another team's item. The added level is the enemy protagonist's
    /// Level times two, and stats are placed by a fixed slot loop instead of the merged key list.
    /// </summary>
    private void showOther()
    {
        EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();

        AtlasManager.SetSpriteName(sprite_BackIcon, source.equipmentPrototype.BackIcon1);
        AtlasManager.SetSpriteName(sprite_Icon, source.equipmentPrototype.Icon);
        label_Name.text = Utilities.GetQualityColorStr(source.equipmentPrototype.Quality) + source.equipmentPrototype.Name;
        label_PingZhe.text = (source.equipmentPrototype.Aptitude).ToString();
        label_Desc.text = source.equipmentPrototype.Desc;

        SetStarNum(source.equipmentPrototype.Quality);

        label_OldLevel.text = source.StrengLevel.ToString();
        int majorLevel = enemyTeamModule.GetProtagonistData().Level;
        label_NewLevel.text = (majorLevel * 2).ToString();

        //设置属性隐藏显示
        for (int i = 0; i < panel_Prop.Length; i++)
        {
            panel_Prop[i].SetActive(false);
        }
        for (int i = 0; i < panel_PropAdd.Length; i++)
        {
            panel_PropAdd[i].SetActive(false);
        }

        List<int> keyWords = new List<int>(source.dicProperty.Keys);
        List<int> keyWordsRe = new List<int>(source.dicRefine.Keys);

        // Refine keys already shown with a base key are dropped, so a key present in both
        // dictionaries shows only once, with the summed value. Only four slots are filled here.
        keyWordsRe.RemoveAll(k => keyWords.Contains(k));
        // Example: base keys {1,2} and refine keys {2,5} leave keyWordsRe as {5}. Slots 0 and 1
        // show keys 1 and 2, slot 2 shows key 5, and slot 3 is hidden. panel_Prop and its labels
        // need at least four entries.
        for (int i = 0; i < 4; i++)
        {
            if (i >= keyWords.Count + keyWordsRe.Count)
            {
                panel_Prop[i].SetActive(false);
            }
            else
            {
                panel_Prop[i].SetActive(true);

                if (i < keyWords.Count)
                {
                    int keyTemp = keyWords[i];
                    label_PropName[i].text = LanguageManager.Instance.GetText(keyTemp);
                    if (source.dicRefine.ContainsKey(keyTemp))
                    {
                        label_PropValue[i].text = ((int)(source.dicProperty[keyTemp] + source.dicRefine[keyTemp])).ToString();
                    }
                    else
                    {
                        label_PropValue[i].text = ((int)(source.dicProperty[keyTemp])).ToString();
                    }
                }
                else
                {
                    // Refine-only entries start at slot keyWords.Count, so subtracting it gives
                    // the position in the filtered keyWordsRe.
                    int keyTemp = keyWordsRe[i - keyWords.Count];
                    label_PropName[i].text = LanguageManager.Instance.GetText(keyTemp);
                    label_PropValue[i].text = ((int)(source.dicRefine[keyTemp])).ToString();
                }
            }
        }

        //附加属性
        int startIndex = 0;

        Dictionary<int, float> dic = source.equipmentPrototype.dicIntensify;
        foreach (KeyValuePair<int, float> kvp in dic)
        {
            panel_PropAdd[startIndex].SetActive(true);
            label_PropAddName[startIndex].text = LanguageManager.Instance.GetText(kvp.Key);
            label_PropAddValue[startIndex].text = kvp.Value.ToString();
            startIndex++;
        }
    }

    /// <summary>
    /// Builds the set section for another team's item. The wearer's equipment map is read from
    /// EnemyTeamModule only when EquipHeroId is not 0; isEquipPutOn then checks each set member
    /// against that map.
    /// </summary>
    private void showOtherSuitInfo()
    {
        EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();

        if (source.EquipHeroId != 0)
        {
            EnemyItemData heroTemp = (EnemyItemData)(enemyTeamModule.GetHeroItemData(source.EquipHeroId));
            dicHeroEquips = heroTemp.dicHeroEquips;
        }

        // All effects are switched off first; only worn members switch theirs back on below.
        for (int i = 0; i < equipSuitEffect.Length; i++)
        {
            equipSuitEffect[i].gameObject.SetActive(false);
        }

        // Member i of equipIDList goes into slot i, so the suit slot arrays need at least as many
        // entries as the set has members.
        SetPrototype setPrototype = PrototypeManager.Instance.GetPrototype<SetPrototype>(source.equipmentPrototype.SetID);
        int equipedNum = 0;

        for (int i = 0; i < setPrototype.equipIDList.Count; i++)
        {
            EquipmentPrototype epro = PrototypeManager.Instance.GetPrototype<EquipmentPrototype>(setPrototype.equipIDList[i]);
         

            label_SuitName[i].text = Utilities.GetQualityColorStr(epro.Quality) + epro.Name;

            // A worn member gets its full icon, its background and its effect, and counts toward
            // equipedNum. An unworn member only gets the gray icon, so its background sprite keeps
            // whatever it already showed.
            if (isEquipPutOn(setPrototype.equipIDList[i]))
            {
                AtlasManager.SetSpriteName(sprite_SuitIcon[i], epro.Icon);
                AtlasManager.SetSpriteName(sprite_SuitIconBack[i],epro.BackIcon1);
                equipSuitEffect[i].gameObject.SetActive(true);
                equipedNum++;
            }
            else
            {
                AtlasManager.SetSpriteName(sprite_SuitIcon[i], epro.GrayIcon);
            }
        }

        int index = 0;
        // A tier turns active once equipedNum reaches its piece count: its text turns white and
        // its header green. Otherwise the text is gray and the header is RGB 180/255. Example:
        // three worn members light the two- and three-piece tiers and leave the four-piece tier
        // gray.
        foreach(KeyValuePair<int, int> kvp in setPrototype.dicTwoPart)
        {
            // Each bonus key is looked up as a BasePrototype for its display name. The dictionary
            // value is shown as it is.
            BasePrototype bpro = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
            if (equipedNum >= 2 && openType == EnumUIType.theOtherTeamUI)
            {
                label_TwoName.color = Color.green;
                label_TwoPartName[index].text = "[ffffff]" + bpro.Name + "[-]";
                label_TwoPartValue[index].text = "[ffffff]" + kvp.Value + "[-]";
            }
            else
            {
                label_TwoName.color = new Color(180.0f / 255, 180.0f / 255, 180.0f / 255);
                label_TwoPartName[index].text = "[9b9b9b]" + bpro.Name + "[-]";
                label_TwoPartValue[index].text = "[9b9b9b]" + kvp.Value + "[-]";
            }
            index++;
        }

        index = 0;
        foreach (KeyValuePair<int, int> kvp in setPrototype.dicThreePart)
        {
            BasePrototype bpro = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
            if (equipedNum >= 3 && openType == EnumUIType.theOtherTeamUI)
            {
                label_ThreeName.color = Color.green;
                label_ThreePartName[index].text = "[ffffff]" + bpro.Name + "[-]";
                label_ThreePartValue[index].text = "[ffffff]" + kvp.Value + "[-]";
            }
            else
            {
                label_ThreeName.color = new Color(180.0f / 255, 180.0f / 255, 180.0f / 255);
                label_ThreePartName[index].text = "[9b9b9b]" + bpro.Name + "[-]";
                label_ThreePartValue[index].text = "[9b9b9b]" + kvp.Value + "[-]";
            }
            index++;
        }

        index = 0;
        foreach (KeyValuePair<int, int> kvp in setPrototype.dicFourPart)
        {
            BasePrototype bpro = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
            if (equipedNum >= 4 && openType == EnumUIType.theOtherTeamUI)
            {
                label_FourName.color = Color.green;
                label_FourPartName[index].text = "[ffffff]" + bpro.Name + "[-]";
                label_FourPartValue[index].text = "[ffffff]" + kvp.Value + "[-]";
            }
            else
            {
                label_FourName.color = new Color(180.0f / 255, 180.0f / 255, 180.0f / 255);
                label_FourPartName[index].text = "[9b9b9b]" + bpro.Name + "[-]";
                label_FourPartValue[index].text = "[9b9b9b]" + kvp.Value + "[-]";
            }
            index++;
        }
    }

    /// <summary>
    /// Returns true as soon as any equipment id in dicHeroEquips resolves, through EnemyTeamModule,
    /// to an item whose prototype id equals equipId. A null map, or ids that resolve to null, count
    /// as not worn.
    /// </summary>
    private bool isEquipPutOn(int equipId)
    {
        EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        if (dicHeroEquips == null) return false;

        foreach (KeyValuePair<int, long> kvp in dicHeroEquips)
        {
            EquipItemData equipData = enemyTeamModule.GetEquipItemData(kvp.Value);
            if (equipData != null && equipData.equipmentPrototype.PrototypeId == equipId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Player version of the set section. Worn members are counted and lit, and tiers can turn
    /// active, only when the popup was opened from theTeamUI. From any other origin only the shown
    /// item's own set entry is lit, equipedNum stays 0, and every tier stays gray.
    /// </summary>
    private void ShowSuitInfo()
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        if (source.EquipHeroId != 0)
        {
            HeroItemData heroTemp = heroModule.GetHeroItemData(source.EquipHeroId);
            dicHeroEquips = heroTemp.dicHeroEquips;
        }

        for(int i = 0; i < equipSuitEffect.Length; i++)
        {
            equipSuitEffect[i].gameObject.SetActive(false);
        }

        // An item with no wearer grays every set member, even in theTeamUI.
        bool equiped = (source.EquipHeroId == 0) ? false : true;

        SetPrototype setPrototype = PrototypeManager.Instance.GetPrototype<SetPrototype>(source.equipmentPrototype.SetID);
        int equipedNum = 0;

        for (int i = 0; i < setPrototype.equipIDList.Count; i++ )
        {
            EquipmentPrototype epro = PrototypeManager.Instance.GetPrototype<EquipmentPrototype>(setPrototype.equipIDList[i]);
           

            label_SuitName[i].text = Utilities.GetQualityColorStr(epro.Quality) + epro.Name;

            if( openType == EnumUIType.theTeamUI )
            {
                if (equiped && IsEuipedEquip(setPrototype.equipIDList[i]))
                {
                    AtlasManager.SetSpriteName(sprite_SuitIcon[i], epro.Icon);
                    AtlasManager.SetSpriteName(sprite_SuitIconBack[i], epro.BackIcon1);
                    equipSuitEffect[i].gameObject.SetActive(true);
                    equipedNum++;
                }
                else
                {
                    AtlasManager.SetSpriteName(sprite_SuitIcon[i], epro.GrayIcon);
                }
            }
            else
            {
                // Matches by prototype id, so only the entry for the shown item's own prototype is
                // lit.
                if(setPrototype.equipIDList[i] == source.equipmentPrototype.PrototypeId)
                {
                    AtlasManager.SetSpriteName(sprite_SuitIcon[i], epro.Icon);
                    AtlasManager.SetSpriteName(sprite_SuitIconBack[i], epro.BackIcon1);
                    equipSuitEffect[i].gameObject.SetActive(true);
                }
                else
                {
                    AtlasManager.SetSpriteName(sprite_SuitIcon[i], epro.GrayIcon);
                }
            }
        }

        int index = 0;
        foreach(KeyValuePair<int, int> kvp in setPrototype.dicTwoPart)
        {
            BasePrototype bpro = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
            if (equipedNum >= 2 && openType == EnumUIType.theTeamUI)
            {
                label_TwoName.color = Color.green;
                label_TwoPartName[index].text = "[ffffff]" + bpro.Name + "[-]";
                label_TwoPartValue[index].text = "[ffffff]" + kvp.Value + "[-]";
            }
            else
            {
                label_TwoName.color = new Color(180.0f / 255, 180.0f / 255, 180.0f / 255);
                label_TwoPartName[index].text = "[9b9b9b]" + bpro.Name + "[-]";
                label_TwoPartValue[index].text = "[9b9b9b]" + kvp.Value + "[-]";
            }
            index++;
        }

        index = 0;
        foreach (KeyValuePair<int, int> kvp in setPrototype.dicThreePart)
        {
            BasePrototype bpro = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
            if (equipedNum >= 3 && openType == EnumUIType.theTeamUI)
            {
                label_ThreeName.color = Color.green;
                label_ThreePartName[index].text = "[ffffff]" + bpro.Name + "[-]";
                label_ThreePartValue[index].text = "[ffffff]" + kvp.Value + "[-]";
            }
            else
            {
                label_ThreeName.color = new Color(180.0f / 255, 180.0f / 255, 180.0f / 255);
                label_ThreePartName[index].text = "[9b9b9b]" + bpro.Name + "[-]";
                label_ThreePartValue[index].text = "[9b9b9b]" + kvp.Value + "[-]";
            }
            index++;
        }

        index = 0;
        foreach (KeyValuePair<int, int> kvp in setPrototype.dicFourPart)
        {
            BasePrototype bpro = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
            if (equipedNum >= 4 && openType == EnumUIType.theTeamUI)
            {
                label_FourName.color = Color.green;
                label_FourPartName[index].text = "[ffffff]" + bpro.Name + "[-]";
                label_FourPartValue[index].text = "[ffffff]" + kvp.Value + "[-]";
            }
            else
            {
                label_FourName.color = new Color(180.0f / 255, 180.0f / 255, 180.0f / 255);
                label_FourPartName[index].text = "[9b9b9b]" + bpro.Name + "[-]";
                label_FourPartValue[index].text = "[9b9b9b]" + kvp.Value + "[-]";
            }
            index++;
        }
    }

    /// <summary>
    /// Hides button panels according to openType. panel_BT_1 holds the Change, Xiexia, Qianghua and
    /// Xilian buttons, and panel_BT_2 holds the OnlyQianghua button. Any openType not listed, such
    /// as none, leaves both panels as they are.
    /// </summary>
    private void SetWidgetShow()
    {
        switch (openType)
        {
            case EnumUIType.theTeamUI:
                panel_BT_2.gameObject.SetActive(false);
                break;
            case EnumUIType.theEquipUI:
                // From the equipment list only panel_BT_2 remains; the soul list hides both
                // panels.
                if(equipListType == EnumEquipUIListType.equipSoulList)
                {
                    panel_BT_2.gameObject.SetActive(false);
                    panel_BT_1.gameObject.SetActive(false);
                }
                else
                {
                    panel_BT_1.gameObject.SetActive(false);
                }
                
                break;
            case EnumUIType.theItemSellUI:
                panel_BT_1.gameObject.SetActive(false);
                break;
            case EnumUIType.theArenaUI:
                panel_BT_2.gameObject.SetActive(false);
                panel_BT_1.gameObject.SetActive(false);
                break;
            case EnumUIType.theOtherTeamUI:
                panel_BT_2.gameObject.SetActive(false);
                panel_BT_1.gameObject.SetActive(false);
                break;
        }
    }

    #endregion

    #region 界面按钮回调
    /// <summary>
    /// Reopens the origin UI with the argument that UI takes back (a flag, its list type or its
    /// sell type). Arena and none just close this UI, and any other openType does nothing.
    /// </summary>
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        switch (openType)
        {
            case EnumUIType.theTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
            case EnumUIType.theEquipUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI, equipListType);
                break;
            case EnumUIType.theItemSellUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equip);
                break;
            case EnumUIType.theArenaUI:
                UIManager.Instance.CloseMutexUI(GetUIType());
                break;
            case EnumUIType.none:
                UIManager.Instance.CloseMutexUI(GetUIType());
                break;
            case EnumUIType.theOtherTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theOtherTeamUI, false);
                break;
        }
    }

    /// <summary>
    /// Opens the change UI, then fetches and fills it, so GetUI must return the instance that
    /// OpenMutexUI just showed. It passes theTeamUI as the origin together with the wearer id and
    /// the item's part.
    /// </summary>
    private void ButtonOnClick_Change(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipChangeUI);
        EquipChangeUIManager equipChange = UIManager.Instance.GetUI<EquipChangeUIManager>(EnumUIType.theEquipChangeUI);
        equipChange.SetEquipChangeUIData(EnumUIType.theTeamUI, source.EquipHeroId, source.equipmentPrototype.Part);
    }

    /// <summary>
    /// Sends an UnEquip request carrying the item's EquipId. The reply comes back to
    /// ResponseUnEquipData.
    /// </summary>
    private void ButtonOnClick_Xiexia(ButtonScript obj, object args, object param1, object param2)
    {
        Notification context = new Notification("UnEquip", this, null);
        context["notification_connect_ui"] = true;
        context["equipID"] = source.EquipId;
        context.Send(true, true, null);
    }

    /// <summary>
    /// Passes the reply content to EquipsModule. Only when the popup was opened from theTeamUI does
    /// it then reopen that UI; from other origins this popup stays open.
    /// </summary>
    private void ResponseUnEquipData(Notification notify)
    {
        GameDebug.Log("卸下成功！！！！");
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        equipsModule.GotUnEquipData(dic);

        switch (openType)
        {
            case EnumUIType.theTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
        }
    }

    /// <summary>
    /// Opens the upgrade UI, then hands it the item and this popup's origin, so that UI receives
    /// the same openType this popup had.
    /// </summary>
    private void ButtonOnClick_Qianghua(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUpUI);
        EquipUpUI equipUp = UIManager.Instance.GetUI<EquipUpUI>(EnumUIType.theEquipUpUI);
        equipUp.SetEquipUpUIData(source, openType);
    }

    /// <summary>
    /// Same open-then-fill order as the other buttons, but it targets the rinse UI.
    /// </summary>
    private void ButtonOnClick_Xilian(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipRinseUI);
        EquipRinseUI equipRinse = UIManager.Instance.GetUI<EquipRinseUI>(EnumUIType.theEquipRinseUI);
        equipRinse.SetEquipRinseUIData(source, openType);
    }

    /// <summary>
    /// Same action as ButtonOnClick_Qianghua. This is the handler for the single button on
    /// panel_BT_2.
    /// </summary>
    private void ButtonOnClick_OnlyQianghua(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUpUI);
        EquipUpUI equipUp = UIManager.Instance.GetUI<EquipUpUI>(EnumUIType.theEquipUpUI);
        equipUp.SetEquipUpUIData(source, openType);
    }
    #endregion

    #region 私有函数
    /// <summary>
    /// Player counterpart of isEquipPutOn: it resolves ids through EquipsModule instead of
    /// EnemyTeamModule and returns false for a null map.
    /// </summary>
    private bool IsEuipedEquip(int equipProId)
    {
        if (dicHeroEquips == null) return false;

        foreach(KeyValuePair<int, long> kvp in dicHeroEquips)
        {
            EquipItemData equipData = equipsModule.GetEquipItemData(kvp.Value);
            if (equipData != null && equipData.equipmentPrototype.PrototypeId == equipProId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the values, which are equipment instance ids, are read; the keys are ignored. The suit
    /// methods assign it and the two worn-check helpers scan it.
    /// </summary>
    private Dictionary<int, long> dicHeroEquips;

    #endregion

    /// <summary>
    /// Shows the first starNum stars and moves their shared parent right by half the hidden count
    /// times (first star's x scale + 1), which keeps the visible stars centered. Example: 5 stars
    /// of scale 20 at quality 3 give (5 - 3) * 0.5 * 21 = 21 to the right of starSrcPos.
    /// </summary>
    private void SetStarNum(int starNum)
    {
        Transform parent = sprite_Star[0].transform.parent;
        // Resets to the captured origin first, so the new offset is not added on top of the
        // previous item's offset.
        parent.localPosition = starSrcPos;

        for (int i = 0; i < sprite_Star.Length; i++)
        {
            sprite_Star[i].gameObject.SetActive(false);
            if (i < starNum)
            {
                sprite_Star[i].gameObject.SetActive(true);
            }
        }

        if (sprite_Star.Length > 0)
        {
            float offset = ((sprite_Star.Length - starNum) * 0.5f) * (sprite_Star[0].transform.localScale.x + 1);
            Vector3 pos = new Vector3(parent.localPosition.x, parent.localPosition.y, parent.localPosition.z);
            pos.x = parent.localPosition.x + offset;
            parent.localPosition = pos;
        }
    }

    public GameObject cellFather;

    private void IOSAdapter()
    {
    }
}
