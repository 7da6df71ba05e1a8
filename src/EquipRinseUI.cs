/*
 * Drives the equipment refine screen. It shows an item's properties with their refine caps, sends
 * refine requests, previews the changes the server proposes and sends the keep-or-discard choice.
 * SetEquipRinseUIData stores the item, restores the last refine count from the equips module when
 * the same item is reopened, and picks the normal layout, or the preview layout if the item
 * already holds a pending change list. A refine button checks the stone count and sends
 * EquipmentRefine; the reply refills the item's change list and, after a short delay, shows the
 * preview. The decision buttons send DoRefine, and that reply refreshes the item from the module
 * and goes back to the normal layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipRinseUI : BaseUI
{
    /// <summary>
    /// Bag item whose count gates every refine request and is shown in lable_baptizestoneNum.
    /// </summary>
    private const int baptizestoneId = 10176;

    private EquipItemData source;
    private EquipsModule equipsModule;
    private BagModule bagModule;

    public UIButton button_Close;
    /// <summary>
    /// OnLoad passes each button's array index as param1, and ButtonOnClick_Rinse acts only on
    /// indices 0 to 2.
    /// </summary>
    public UIButton[] button_Rinse;// 一键洗练按钮（1次，5次，10次）
    /// <summary>
    /// In ButtonOnClick_DoRinse, index 0 sends handleType 2, index 1 repeats the refine with the
    /// same count, and index 2 sends handleType 1.
    /// </summary>
    public UIButton[] button_DoRinse;//最终处理洗练结果

    public UISprite sprite_RinseCount;

    public UICheckbox checkbox_RinseNormal;//普通洗练
    public UICheckbox checkbox_RinseSliver;//银币洗练
    public UICheckbox checkbox_RinseGold;//金币洗练

    public UISprite sprite_Icon;
    public UISprite sprite_BackIcon;
    public UILabel label_Name;
    public UILabel label_Level;
    public UISprite[] sprite_Star;
    public UILabel label_Aptitude;

    public UIPanel[] panel_Prop;
    public UIPanel[] panel_Change;
    public UIPanel[] panel_Max;
    public UILabel[] label_PropName;
    public UILabel[] label_PropInitValue;
    public UILabel[] label_PropAddValue;
    public UILabel[] label_PropMaxValue;
    public UILabel[] label_PropChanValue;
    public UISprite[] sprite_ArrawUp;
    public UISprite[] sprite_ArrawDown;

    public UILabel label_CostStoneNum1;
    public UILabel label_Sliver;
    public UILabel label_CostStoneNum2;
    public UILabel label_Gold;
    public UILabel label_CostStoneNum3;

    public UILabel lable_baptizestoneNum;


    private EnumUIType openType = EnumUIType.none;
    /// <summary>
    /// Set from the checkbox param1 values; type 1 doubles the stone cost in SendEquipRinseMessage.
    /// </summary>
    private int currRinseType = 1;//1.普通，2.银币，3.金币
    /// <summary>
    /// Becomes 1, 5 or 10 once a refine button is used. It picks the count sprite in the preview
    /// layout and is reused by the continue button.
    /// </summary>
    private int currRinseCount = 1;//默认一次
    /// <summary>
    /// Position of the star row anchor, captured in OnLoad and restored by SetStarNum before each
    /// shift.
    /// </summary>
    private Vector3 srcPos = Vector3.zero;

    /// <summary>
    /// Per-part factor tables keyed by property id. InitRefineBaseData fills them once and
    /// GetRefineBaseValue reads them; a missing key counts as 0.
    /// </summary>
    private Dictionary<int, float> dictWeaponBasePro;
    private Dictionary<int, float> dictClothingBasePro;
    private Dictionary<int, float> dictHelmetBasePro;
    private Dictionary<int, float> dictNecklaceBasePro;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theEquipRinseUI;
    }

    protected override void OnLoad()
    {
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        // sprite_Star must have at least one element.
        srcPos = sprite_Star[0].transform.parent.localPosition;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        for (int i = 0; i < button_Rinse.Length; i++)
        {
            // The loop index becomes param1, which the handler parses back with int.Parse.
            UIManager.SetButtonEventHandler(button_Rinse[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Rinse, i);
        }
        for (int i = 0; i < button_DoRinse.Length; i++)
        {
            UIManager.SetButtonEventHandler(button_DoRinse[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_DoRinse, i);
        }

        // The three checkboxes share one handler; the trailing 1, 2 and 3 become currRinseType.
        UIManager.SetButtonEventHandler(checkbox_RinseNormal.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, 1);
        UIManager.SetButtonEventHandler(checkbox_RinseSliver.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, 2);
        UIManager.SetButtonEventHandler(checkbox_RinseGold.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, 3);

        MessageController.Instance.AddNotification("EquipmentRefine", ResponseEquipRinseData);
        MessageController.Instance.AddNotification("DoRefine", ResponseDoEquipRinseData);

        // The tables must exist before any refine cap is computed, and caps are first computed
        // when SetEquipRinseUIData shows the normal layout.
        InitRefineBaseData();

        base.OnLoad();
    }

    /// <summary>
    /// Fixed cap factors per equip part. Each table holds four property keys, and the same key can
    /// carry a different factor for each part. Dictionary.Add throws on a duplicate key, so a key
    /// can appear only once per table.
    /// </summary>
    private void InitRefineBaseData()
    {
        dictWeaponBasePro = new Dictionary<int, float>();
        dictClothingBasePro = new Dictionary<int, float>();
        dictHelmetBasePro = new Dictionary<int, float>();
        dictNecklaceBasePro = new Dictionary<int, float>();

        dictWeaponBasePro.Add(100011, 3.2f);
        dictWeaponBasePro.Add(100012, 1.0f);
        dictWeaponBasePro.Add(100015, 0.8f);
        dictWeaponBasePro.Add(100016, 0.64f);

        dictClothingBasePro.Add(100011, 3.0f);
        dictClothingBasePro.Add(100015, 0.48f);
        dictClothingBasePro.Add(100013, 0.75f);
        dictClothingBasePro.Add(100016, 0.6f);

        dictHelmetBasePro.Add(100011, 3.0f);
        dictHelmetBasePro.Add(100014, 0.75f);
        dictHelmetBasePro.Add(100015, 0.48f);
        dictHelmetBasePro.Add(100016, 0.6f);

        dictNecklaceBasePro.Add(100011, 5.0f);
        dictNecklaceBasePro.Add(100012, 0.8f);
        dictNecklaceBasePro.Add(100013, 0.8f);
        dictNecklaceBasePro.Add(100014, 0.64f);
    }

    protected override void SetUI(params System.Object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("EquipmentRefine", ResponseEquipRinseData);
        MessageController.Instance.RemoveNotification("DoRefine", ResponseDoEquipRinseData);
        base.OnRelease();
    }

    #region 设置UI数据
    public void SetEquipRinseUIData(EquipItemData source, EnumUIType type)
    {
        this.source = source;
        this.openType = type;

        // The equips module remembers the last refined item and count across openings. The count
        // is restored only for the same item; otherwise this item becomes the current one and
        // currRinseCount keeps its present value.
        if (equipsModule.CurrentRinseId == this.source.EquipId)
        {
            currRinseCount = equipsModule.CurrentRinseCount;
        }
        else
        { 
            equipsModule.CurrentRinseId = this.source.EquipId;
        }               

        // ShowNormalInfo runs on every call; when a pending change list exists, ShowRinseInfo then
        // switches to the preview layout and overwrites the rows.
        ShowBaseInfo();

        ShowNormalInfo();

        if (source.dicChangeRinseList.Count != 0)
        {
            ShowRinseInfo();
        }
        else
        {
            // Only the normal path sets the stone count here; ShowRinseInfo sets it itself.
            lable_baptizestoneNum.text = "" + bagModule.GetPropsDataItemNum(baptizestoneId);
        }
    }

    private void ShowBaseInfo()
    {
        AtlasManager.SetSpriteName(sprite_Icon, source.equipmentPrototype.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, source.equipmentPrototype.BackIcon2);

        label_Name.text = Utilities.GetQualityColorStr(source.equipmentPrototype.Quality) + source.equipmentPrototype.Name;

        label_Level.text = "" + source.StrengLevel;

        label_Aptitude.text = "" + source.equipmentPrototype.Aptitude;

        // Fixed cost labels. The stone figures 2, 1 and 1 match the check in
        // SendEquipRinseMessage, where type 1 needs 2 stones per refine and the other types need
        // 1.
        label_CostStoneNum1.text = "" + 2;
        label_Sliver.text = "" + 3000;
        label_CostStoneNum2.text = "" + 1;
        label_Gold.text = "" + 5;
        label_CostStoneNum3.text = "" + 1;

        SetStarNum(source.equipmentPrototype.Quality);
    }

    private void ShowNormalInfo()
    {
        // SetWidgetShow(0) switches all four property panels on, so the loops below must run after
        // it to hide the unused rows.
        SetWidgetShow(0);

        List<int> cdpPropList = new List<int>(source.dicProperty.Keys);
        List<int> rinsePropList = new List<int>(source.dicRefine.Keys);

        // With no refine data, the rows list the creation-time properties with a refine value of
        // 0. Otherwise they list only the refined properties and leave the creation value blank
        // for properties the item didn't start with. At most four rows are shown.
        if (rinsePropList.Count == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                if (i >= cdpPropList.Count)
                {
                    panel_Prop[i].gameObject.SetActive(false);
                    continue;
                }
                int proId = cdpPropList[i];
                label_PropName[i].text = LanguageManager.Instance.GetText(proId);
                label_PropInitValue[i].text = "" + (int)source.dicProperty[proId];
                label_PropInitValue[i].color = Color.yellow;
                label_PropName[i].color = Color.red;
                label_PropAddValue[i].text = "0";
                label_PropMaxValue[i].text = "" + GetRefineMaxValue(source.equipmentPrototype.Quality, source.StrengLevel, source.equipmentPrototype.Part, proId);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                if (i >= rinsePropList.Count)
                {
                    panel_Prop[i].gameObject.SetActive(false);
                    continue;
                }
                int proId = rinsePropList[i];
                label_PropName[i].text = LanguageManager.Instance.GetText(proId);
                if (source.dicProperty.ContainsKey(proId))
                {
                    label_PropInitValue[i].text = "" + (int)source.dicProperty[proId];
                    label_PropInitValue[i].color = Color.yellow;
                    label_PropName[i].color = Color.red;
                }
                else
                {
                    label_PropInitValue[i].text = "";
                }
                label_PropAddValue[i].text = "" + (int)source.dicRefine[proId];
                label_PropMaxValue[i].text = "" + GetRefineMaxValue(source.equipmentPrototype.Quality, source.StrengLevel, source.equipmentPrototype.Part, proId);
            }
        }
    }

    /// <summary>
    /// 洗练最大值
    /// </summary>
    /// <param name="quality"></param>
    /// <param name="equipLevel"></param>
    /// <param name="equipType"></param>
    /// <param name="proId"></param>
    /// <returns></returns>
    private int GetRefineMaxValue(int quality, int equipLevel, int equipType, int proId)
    {
        // Cap = (equipLevel / 20 + 0.5) * qualityFactor * partFactor. E.g. quality 4 (factor 60),
        // level 45 and a part factor of 3.2 give (2 + 0.5) * 60 * 3.2 = 480. Any quality other
        // than 4 or 5, or a property missing from the part's table, gives 0.
        int maxValue = 0;
        float rinseStar = 0f;
        switch (quality)
        {
            case 4:
                rinseStar = 60f;
                break;
            case 5:
                rinseStar = 90f;
                break;
            default:break;
        }
        // equipLevel / 20 is integer division, so levels 40 to 59 all use 2, and the int cast
        // truncates the final product.
        maxValue = (int)((((equipLevel / 20) + 0.5) * rinseStar ) * GetRefineBaseValue(equipType, proId));
        return maxValue;
    }

    private float GetRefineBaseValue(int equipType,int proId)
    {
        float baseValue = 0;
        // equipType is the prototype's Part cast to EnumEquipPart; any part other than these four
        // gives 0.
        switch ((EnumEquipPart)equipType)
        { 
            case EnumEquipPart.Weapon:                
                if (dictWeaponBasePro.ContainsKey(proId))
                {
                    baseValue = dictWeaponBasePro[proId];                
                }
                break;
            case EnumEquipPart.Helmet:                
                if (dictHelmetBasePro.ContainsKey(proId))
                {
                    baseValue = dictHelmetBasePro[proId];
                }
                break;
            case EnumEquipPart.Clothing:                
                if (dictClothingBasePro.ContainsKey(proId))
                {
                    baseValue = dictClothingBasePro[proId];
                }
                break;
            case EnumEquipPart.Necklace:
                if (dictNecklaceBasePro.ContainsKey(proId))
                {
                    baseValue = dictNecklaceBasePro[proId];
                }
                break;
        }
        return baseValue;
    }

    private void ShowRinseInfo()
    {
        // Switches to the preview layout; the rows show only the properties in the change list, up
        // to four.
        SetWidgetShow(1);

        List<int> changePropList = new List<int>(source.dicChangeRinseList.Keys);
        for (int i = 0; i < 4; i++)
        {
            if (i >= changePropList.Count)
            {
                panel_Prop[i].gameObject.SetActive(false);
                continue;
            }
            int proId = changePropList[i];
            label_PropName[i].text = LanguageManager.Instance.GetText(proId);
            if (source.dicProperty.ContainsKey(proId))
            {
                label_PropInitValue[i].text = "" + (int)source.dicProperty[proId];
                label_PropInitValue[i].color = Color.yellow;
                label_PropName[i].color = Color.red;
            }
            else
            {
                label_PropInitValue[i].text = "";
            }
            // The cast truncates the change before its sign is checked, so 0.7 shows as 0 with no
            // arrow. +4 shows "+4" with the up arrow, and -3 shows "-3" with the down arrow.
            int chanValue = (int)source.dicChangeRinseList[proId];
            if (chanValue == 0)
            {
                label_PropChanValue[i].text = ""+chanValue;
                sprite_ArrawUp[i].gameObject.SetActive(false);
                sprite_ArrawDown[i].gameObject.SetActive(false);
            }
            else if (chanValue > 0)
            {
                label_PropChanValue[i].text ="+"+chanValue;
                sprite_ArrawUp[i].gameObject.SetActive(true);
                sprite_ArrawDown[i].gameObject.SetActive(false);
            }
            else
            {
                label_PropChanValue[i].text = "" + chanValue;
                sprite_ArrawDown[i].gameObject.SetActive(true);
                sprite_ArrawUp[i].gameObject.SetActive(false);
            }
        }

        lable_baptizestoneNum.text = "" + bagModule.GetPropsDataItemNum(baptizestoneId);
    }

    /// <summary>
    /// 0 selects the normal layout with the refine buttons and the cap column; any other value
    /// selects the preview layout with the decision buttons and the change column. Both switch all
    /// four property panels on, so callers hide the unused rows afterwards.
    /// </summary>
    private void SetWidgetShow(int type)
    {
        if (type == 0)
        {
            for (int i = 0; i < button_Rinse.Length; i++)
            {
                button_Rinse[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < button_DoRinse.Length; i++)
            {
                button_DoRinse[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < 4; i++)
            {
                panel_Prop[i].gameObject.SetActive(true);
                panel_Max[i].gameObject.SetActive(true);
                panel_Change[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < button_Rinse.Length; i++)
            {
                button_Rinse[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < button_DoRinse.Length; i++)
            {
                button_DoRinse[i].gameObject.SetActive(true);
            }

            for (int i = 0; i < 4; i++)
            {
                panel_Prop[i].gameObject.SetActive(true);
                panel_Change[i].gameObject.SetActive(true);
                panel_Max[i].gameObject.SetActive(false);
            }

            // Counts other than 1, 5 or 10 leave the sprite as it was.
            if (currRinseCount == 1)
            {
                AtlasManager.SetSpriteName(sprite_RinseCount, "lebel_539");
            }
            else if (currRinseCount == 5)
            {
                AtlasManager.SetSpriteName(sprite_RinseCount, "lebel_540");
            }
            else if (currRinseCount == 10)
            {
                AtlasManager.SetSpriteName(sprite_RinseCount, "lebel_541");
            }
        }
    }
    #endregion

    #region 按钮点击事件处理
    private void CheckOnFrameCheckbox(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // param1 is the 1, 2 or 3 bound in OnLoad; the choice only takes effect on the next
        // request.
        currRinseType = int.Parse(param1.ToString());//1.普通，2.银币，3.金币
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Only the equip and team openers are handled; for any other openType Close does nothing.
        switch (openType)
        {
            case(EnumUIType.theEquipUI):
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI);
                break;
            case (EnumUIType.theTeamUI):
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI,false);
                break;
        }
    }

    /// <summary>
    /// 一键洗练按钮事件
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Rinse(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // param1 is the button's array index, and indices outside 0 to 2 do nothing. The chosen
        // count is also stored in the equips module, so reopening the same item restores it.
        int type = int.Parse(param1.ToString());
        switch (type)
        {
            case 0://洗练一次
                currRinseCount = 1;
                equipsModule.CurrentRinseCount = currRinseCount;
                SendEquipRinseMessage(1);
                break;
            case 1://洗练五次
                currRinseCount = 5;
                equipsModule.CurrentRinseCount =currRinseCount;
                SendEquipRinseMessage(5);
                break;
            case 2://洗练十次
                currRinseCount = 10;
                equipsModule.CurrentRinseCount = currRinseCount;
                SendEquipRinseMessage(10);
                break;
        }
    }

    /// <summary>
    /// 最终洗练事件处理
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_DoRinse(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Index 1 repeats the last refine with currRinseCount and goes through the same stone
        // check as a fresh request.
        int type = int.Parse(param1.ToString());
        switch (type)
        {
            case 0://不保存洗练属性
                SendDoEquipRinseMessage(2);
                break;
            case 1://继续洗练
                SendEquipRinseMessage(currRinseCount);
                break;
            case 2://保存洗练属性
                SendDoEquipRinseMessage(1);
                break;
        }
    }
    #endregion

    #region 装备洗练请求与返回
    private void SendEquipRinseMessage(int count)
    {
        // Type 1 needs 2 stones per refine and the other types need 1. E.g. 5 refines of type 1
        // need 10 stones; with only 9, the tip text is shown and nothing is sent.
        int oldcount = bagModule.GetPropsDataItemNum(baptizestoneId);

        int tempCount = 0;
        if (currRinseType == 1)
        {
            tempCount = 2 * count;
        }
        else
        {
            tempCount = count;
        }
        if (oldcount < tempCount)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30088));      
            return;
        }

        // The request carries the refine type and count, and its reply arrives at
        // ResponseEquipRinseData.
        Notification notify = new Notification("EquipmentRefine", this);
        notify["notification_connect_ui"] = true;
        notify["equipID"] = source.EquipId;
        notify["num"] = count;
        notify["refineType"] = currRinseType;

        notify.Send();
    }

    private void ResponseEquipRinseData(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // The item's change list is replaced, not merged, with refineShowMap. Keys are parsed as
        // ints and values as floats through their string form, so a non-numeric entry throws.
        source.dicChangeRinseList.Clear();
        Dictionary<string, object> tempList = content["refineShowMap"] as Dictionary<string, object>;
        foreach (KeyValuePair<string, object> item in tempList)
        {
            source.dicChangeRinseList.Add(int.Parse(item.Key), float.Parse(item.Value.ToString()));
        }

        AudioManager.Instance.PlayGameAudio(1031379);

        UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_BaptizeParticle);
        // The coroutine redraws the preview 0.54 seconds after the sound and the particle effect
        // start.
        base.StartCoroutine(ComplateEffect());
    }

    IEnumerator ComplateEffect()
    { 
        yield return new WaitForSeconds(0.54f);
        ShowRinseInfo();
    }

    private void SendDoEquipRinseMessage(int doType)
    {
        Notification notify = new Notification("DoRefine", this);
        notify["notification_connect_ui"] = true;
        notify["handleType"] = doType;
        notify["equipID"] = source.EquipId;
        notify.Send();
    }

    private void ResponseDoEquipRinseData(Notification notify)
    {
        GameDebug.Log("装备洗炼处理成功！");
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        equipsModule.GotDoEquipRinseData(content);//得到最终洗练后，缓存中已做处理，不用取返回值
        // The module applies the result to its own stored item, so the item is read back from it
        // by id before the normal layout is redrawn.
        source = equipsModule.GetEquipItemData(source.EquipId);
        ShowNormalInfo();
    }
    #endregion
    

    #region 界面显示
    /// <summary>
    /// Same star layout as on the info screen, but the shift is (Length - starNum) * 0.5 * scale.x,
    /// without the +1: 5 stars, quality 3 and a scale of 30 give 2 * 0.5 * 30 = 30.
    /// </summary>
    private void SetStarNum(int starNum)
    {
        Transform anchor = sprite_Star[0].transform.parent;
        anchor.localPosition = srcPos;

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
            float vel = (sprite_Star.Length - starNum) * 0.5f * sprite_Star[0].transform.localScale.x;
            Vector3 pos = new Vector3(anchor.localPosition.x, anchor.localPosition.y, anchor.localPosition.z);
            pos.x = anchor.localPosition.x + vel;
            anchor.localPosition = pos;
        }
    }
    #endregion
}
