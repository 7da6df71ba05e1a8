/*
 * Shows one equipment item's details and sends the player on to the follow-up screens for it.
 * SetUI can record which list the item came from; SetEquipInfoUIData then stores the item and the
 * opener type, hides button panels to suit that opener, and fills the icon, name, stars, levels
 * and property rows from the item. The button handlers read the stored item and opener to open the
 * change, upgrade or refine screens, or to return to the opener on close. Unequipping is a round
 * trip: the button sends an "UnEquip" notification, and ResponseUnEquipData passes the reply to
 * the equips module.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipInfoUI : BaseUI
{
    /// <summary>
    /// Item being displayed. SetEquipInfoUIData sets it, and Show and the handlers that open other
    /// screens or send the UnEquip request read it, so those handlers need it set first.
    /// </summary>
    private EquipItemData source;
    private EquipsModule equipsModule;

    public UIButton button_Close;
    public UIPanel panel_BT_1;  

    // 换，卸下，强化，洗练    
    public UIButton button_Change;    
		
	  public UIButton button_Xiexia;
	
	  public UIButton button_Qianghua;
	  
	  public UIButton button_Xilian;
	  
    public UIPanel panel_BT_2;  
    public UIButton button_OnlyQianghua;

    public UISprite sprite_BackIcon;
    public UISprite sprite_Icon;
    public UILabel label_Name;
    public UILabel label_PingZhe;
    public UILabel label_Desc;
    public UISprite[] sprite_Star;
    public UILabel label_OldLevel;
    public UILabel label_NewLevel;

    public UIPanel[] panel_Prop;
    public UILabel[] label_PropName;
    public UILabel[] label_PropValue;

    public UIPanel[] panel_PropAdd;
    public UILabel[] label_PropAddName;
    public UILabel[] label_PropAddValue;

    /// <summary>
    /// Screen that opened this one. It decides which button panels are hidden, where Close returns,
    /// and whether a reply to the unequip request reopens the team screen. It stays none until
    /// SetEquipInfoUIData runs, and in that state Close only closes this UI.
    /// </summary>
    private EnumUIType openType = EnumUIType.none;
    /// <summary>
    /// Local position of the star row's parent, captured once in OnLoad. SetStarNum resets to it
    /// before shifting, so the offsets don't add up over repeated shows.
    /// </summary>
    private Vector3 starSrcPos = Vector3.zero;
    /// <summary>
    /// Only SetUI changes this, so it keeps its last value (initially equipList) when SetUI gets no
    /// matching parameter.
    /// </summary>
    private EnumEquipUIListType equipListType = EnumEquipUIListType.equipList;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theEquipInfoUI;
    }

    protected override void OnLoad() 
    {
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

        // Requires sprite_Star to have at least one element; the captured position is the base
        // that SetStarNum shifts from.
        starSrcPos = sprite_Star[0].transform.parent.localPosition;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);

        UIManager.SetButtonEventHandler(button_Change.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Change);

        // 卸下按钮点击事件
        UIManager.SetButtonEventHandler(button_Xiexia.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xiexia);

        // 强化按钮点击事件
        UIManager.SetButtonEventHandler(button_Qianghua.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Qianghua);

        // 洗练按钮点击事件
        UIManager.SetButtonEventHandler(button_Xilian.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xilian);

        // 只强化按钮点击事件
        UIManager.SetButtonEventHandler(button_OnlyQianghua.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OnlyQianghua);

        // Paired with the RemoveNotification in OnRelease, which uses the same handler; replies to
        // the request sent by button_Xiexia arrive here.
        MessageController.Instance.AddNotification("UnEquip", ResponseUnEquipData);

        base.OnLoad();
    }

    /// <summary>
    /// 设置界面参数
    /// </summary>
    /// <param name="uiParams"></param>
    protected override void SetUI(params System.Object[] uiParams)
    {
        // Only a first parameter of type EnumEquipUIListType is taken; anything else leaves
        // equipListType unchanged. SetWidgetShow reads this value, so it must be set before
        // SetEquipInfoUIData runs to affect which buttons are shown.
        if(uiParams != null && uiParams.Length > 0 && uiParams[0] is EnumEquipUIListType)
        {
            equipListType = (EnumEquipUIListType)uiParams[0];
        }
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 界面数据获取
    /// </summary>
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("UnEquip", ResponseUnEquipData);
        base.OnRelease();
    }

    #region 设置UI数据
    /// <summary>
    /// Stores the item and the opener first, because SetWidgetShow and Show both read them; then it
    /// hides buttons, fills the widgets and sends the ui_Open_Result notification.
    /// </summary>
    public void SetEquipInfoUIData(EquipItemData source, EnumUIType openType)
    {
        this.source = source;
        this.openType = openType;

        SetWidgetShow();

        // 界面显示
        Show();

        Notification notify = new Notification("ui_Open_Result", this, ButtonEffecRespond.ButtonEffec_Equip);
        notify.Send(false);
    }

    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Icon, source.equipmentPrototype.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, source.equipmentPrototype.BackIcon1);

        label_Name.text = Utilities.GetQualityColorStr(source.equipmentPrototype.Quality) + source.equipmentPrototype.Name;

        label_PingZhe.text = "" + source.equipmentPrototype.Aptitude;

        label_Desc.text = source.equipmentPrototype.Desc;



        // 装备星级
        SetStarNum(source.equipmentPrototype.Quality);

        // 等级
        label_OldLevel.text = "" + source.StrengLevel;

        // int.Parse throws if the stored MajorLevel value is not an integer string. The second
        // level label shows twice this value, e.g. MajorLevel 12 shows 24.
        int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

        label_NewLevel.text = "" + majorLevel * 2;
		
        // Every property and bonus row is hidden first so rows from an earlier item don't stay
        // visible; the loops below switch on only the rows they fill.
        for (int i = 0; i < panel_Prop.Length; i++ )
        {
            panel_Prop[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < panel_PropAdd.Length; i++)
        {
            panel_PropAdd[i].gameObject.SetActive(false);
        }

        List<int> cdpPropList = new List<int>(source.dicProperty.Keys);//创建时属性的Key值
        List<int> rinsePropList = new List<int>(source.dicRefine.Keys);//当前洗练属性的Key

        // Merged key list: the creation-time keys in dictionary order, followed by refine keys not
        // already present. E.g. dicProperty {A, B} and dicRefine {B, C} give A, B, C.
        List<int> equipPropList = new List<int>(cdpPropList);//装备的所有属性的Key
        for (int i = 0; i < rinsePropList.Count; i++)
        {
            if (!equipPropList.Contains(rinsePropList[i]))
            {
                equipPropList.Add(rinsePropList[i]);
            }

        }

        // Counts the refine-only rows written so far; those rows are placed after the creation
        // rows.
        int rinsePropIndex = 0;

        //取出装备的属性
        for (int i = 0; i < equipPropList.Count; i++)
        {
            int tempPropKey = equipPropList[i];
            
            // One panel per merged key, so panel_Prop and the label arrays need at least as many
            // elements as the merged list has.
            panel_Prop[i].gameObject.SetActive(true);

            //判断属性是否属性创建时添加，1.是创建时属性，2.不是创建时属性
            if (i < cdpPropList.Count && cdpPropList.Contains(tempPropKey))
            {
                label_PropName[i].text = LanguageManager.Instance.GetText(tempPropKey);
                if(source.dicRefine.ContainsKey(tempPropKey))
                {
                    // Creation value plus refine bonus, truncated by the int cast: a base of 10.6
                    // with a refine of 4.8 shows 15.
                    label_PropValue[i].text = "" + (int)(source.dicProperty[tempPropKey]+source.dicRefine[tempPropKey]);
                }
                else
                {
                    label_PropValue[i].text = "" + (int)source.dicProperty[tempPropKey];
                }
                
            }
            else if (rinsePropIndex < rinsePropList.Count && !cdpPropList.Contains(tempPropKey) && rinsePropList.Contains(tempPropKey))
            {
                // cdpPropList.Count + rinsePropIndex equals i here, because refine-only keys
                // follow the creation keys in the merged list; in the example above, C lands in
                // slot 2.
                label_PropName[cdpPropList.Count + rinsePropIndex].text = LanguageManager.Instance.GetText(tempPropKey);
                label_PropValue[cdpPropList.Count + rinsePropIndex].text = "" + (int)source.dicRefine[tempPropKey];
                rinsePropIndex++;
            }
        }

        int equipIntensifyIndex = 0;

        // Bonus rows come from the prototype, not from the item's own values. One panel is shown
        // per entry, in dictionary enumeration order, and the float value is printed unformatted.
        Dictionary<int, float> equipIntensifyList = source.equipmentPrototype.dicIntensify;

        // 加成属性显示
        foreach (KeyValuePair<int, float> item in equipIntensifyList)
        {
            panel_PropAdd[equipIntensifyIndex].gameObject.SetActive(true);
            label_PropAddName[equipIntensifyIndex].text = LanguageManager.Instance.GetText(item.Key);
            label_PropAddValue[equipIntensifyIndex].text = "" + item.Value;
            equipIntensifyIndex++;
        }
    }

    /// <summary>
    /// Only deactivates panels and never reactivates them; each case turns off the button panels
    /// that don't apply to that opener. Opener types not listed, including none, leave both panels
    /// as they are.
    /// </summary>
    private void SetWidgetShow()
    {
        switch (openType)
        {
            case EnumUIType.theTeamUI:
                panel_BT_2.gameObject.SetActive(false);
                break;
            case EnumUIType.theEquipUI:
                // From the soul list both panels are hidden; from the normal list only panel_BT_1
                // is hidden, which leaves panel_BT_2 with button_OnlyQianghua.
                if (equipListType == EnumEquipUIListType.equipSoulList)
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
                if (equipListType == EnumEquipUIListType.equipSoulList)
                {
                    panel_BT_2.gameObject.SetActive(false);
                    panel_BT_1.gameObject.SetActive(false);
                }
                else
                {
                    panel_BT_1.gameObject.SetActive(false);
                }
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

    #region 按钮点击事件处理
    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Returns to the opener and passes back the stored list type where that screen takes one;
        // arena and none only close this UI. Any other openType does nothing.
        switch (openType)
        {
            case EnumUIType.theTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
            case EnumUIType.theEquipUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI, equipListType);
                break;
            case EnumUIType.theItemSellUI:
                // Maps the list type to the matching sell type; any other list type leaves Close
                // with no effect.
                switch (equipListType)
                {
                    case EnumEquipUIListType.equipList:
                        UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equip);
                        break;
                    case EnumEquipUIListType.equipSoulList:
                        UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.equipShard);
                        break;
                }
                break;
            case EnumUIType.theArenaUI:
                UIManager.Instance.CloseMutexUI(this.GetUIType());
                break;

            case EnumUIType.none:
                UIManager.Instance.CloseMutexUI(this.GetUIType());
                break;

            case EnumUIType.theOtherTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theOtherTeamUI, false);
                break;
        }
    }

    private void ButtonOnClick_Change(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipChangeUI);
        EquipChangeUIManager ui = UIManager.Instance.GetUI<EquipChangeUIManager>(EnumUIType.theEquipChangeUI);
        // theTeamUI is passed as the opener whatever openType holds; the hero id and equip part
        // come from the shown item.
        ui.SetEquipChangeUIData(EnumUIType.theTeamUI, source.EquipHeroId, source.equipmentPrototype.Part);
    }

    private void ButtonOnClick_Xiexia(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Only the request is sent here; the UI changes when the reply reaches
        // ResponseUnEquipData.
        Notification notify = new Notification("UnEquip", this);
        notify["notification_connect_ui"] = true;
        notify["equipID"] = source.EquipId;
        notify.Send();
    }

    private void ResponseUnEquipData(Notification notify)
    {
        GameDebug.Log("卸下成功！！！！");
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // The reply content goes to the equips module unchanged, and then only the team opener is
        // reopened. For any other opener this UI stays on screen after the reply.
        equipsModule.GotUnEquipData(content);
        switch (openType)
        {
            case (EnumUIType.theTeamUI):
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
        }
    }

    private void ButtonOnClick_Qianghua(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // button_Qianghua and button_OnlyQianghua open the same screen with the same item and
        // opener; the two differ only in which panel holds them.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUpUI);
        EquipUpUI ui = UIManager.Instance.GetUI<EquipUpUI>(EnumUIType.theEquipUpUI);
        ui.SetEquipUpUIData(source,openType);
    }

    /// <summary>
    /// 洗练按钮点击事件
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Xilian(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        //品阶小于4不能洗练
       if(source.equipmentPrototype.Quality<4)
        {
            // Quality 4 and 5 are the only values that EquipRinseUI.GetRefineMaxValue gives a
            // nonzero cap for. Lower qualities show text 30042 and stop here.
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30042));
            return;
        }

        // GetUI is called after OpenMutexUI, and the returned instance gets the item and this
        // screen's opener, which its own Close switches on.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipRinseUI);
        EquipRinseUI ui = UIManager.Instance.GetUI<EquipRinseUI>(EnumUIType.theEquipRinseUI);
        ui.SetEquipRinseUIData(source, openType);
    }

    private void ButtonOnClick_OnlyQianghua(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUpUI);
        EquipUpUI ui = UIManager.Instance.GetUI<EquipUpUI>(EnumUIType.theEquipUpUI);
        ui.SetEquipUpUIData(source, openType);
    }
    #endregion

    #region 界面显示
    /// <summary>
    /// Lights the first starNum stars and hides the rest, then shifts the row right to recenter it.
    /// The offset is (Length - starNum) * 0.5 * (scale.x + 1): with 5 stars, quality 3 and a scale
    /// of 30, that is 2 * 0.5 * 31 = 31.
    /// </summary>
    private void SetStarNum(int starNum)
    {
        Transform anchor = sprite_Star[0].transform.parent;
        // Resetting to the captured position first keeps the offsets from adding up across calls.
        anchor.localPosition = starSrcPos;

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
            float vel = (sprite_Star.Length - starNum) * 0.5f * (sprite_Star[0].transform.localScale.x+1);
            Vector3 pos = new Vector3(anchor.localPosition.x, anchor.localPosition.y, anchor.localPosition.z);
            pos.x = anchor.localPosition.x + vel;
            anchor.localPosition = pos;
        }
    }
    #endregion
}
