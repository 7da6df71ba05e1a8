/*
 * A reusable shard list row bound to an EquipShardItemData. SetItemCellData shows the shard's
 * icon, count, name and description and toggles between the Hechen button and the not-collected
 * label by count. It also takes the type icon from the target equipment's prototype. Buttons are
 * wired once in Awake and act on the stored source. The head button opens the plain or set info
 * window for the target equipment, Hechen asks the equipment screen to send a compose request, and
 * the drop button opens the drop window.
 */
using UnityEngine;

public class EquipUISoulCell : ListItemBase
{
    /// <summary>
    /// 装备图片按钮
    /// </summary>
    public UIButton button_Head;
    /// <summary>
    /// 合成按钮
    /// </summary>
    public UIButton button_Hechen;
    /// <summary>
    /// 获得途径按钮
    /// </summary>
    public UIButton button_Drop;
    /// <summary>
    /// 装备头像底框
    /// </summary>
    public UISprite sprite_HeadBack;
    /// <summary>
    /// 装备图片
    /// </summary>
    public UISprite sprite_Head;
    /// <summary>
    /// 碎片数量
    /// </summary>
    public UILabel label_Num;
    /// <summary>
    /// 装备名字
    /// </summary>
    public UILabel label_Name;
    /// <summary>
    /// 装备描述
    /// </summary>
    public UILabel label_Desc;
    /// <summary>
    /// 未收集
    /// </summary>
    public UILabel label_NotCollected;
    /// <summary>
    /// 类型
    /// </summary>
    public UISprite sprite_Type;
    /// <summary>
    /// 装备
    /// </summary>
    private EquipShardItemData source;

    private void Awake()
    {
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head);
        UIManager.SetButtonEventHandler(button_Hechen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Hechen);
        UIManager.SetButtonEventHandler(button_Drop.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Drop);
    }
    
    public override void SetItemCellData(object data)
    {
        // The direct cast throws if the row is bound to any other data type.
        source = (EquipShardItemData)data;

        // Each bind tags all three buttons again with the compose prototype id, so a recycled row
        // carries the current shard's id.
        UIManager.SetButtonEventHandlerSign(source.equipmentComposePrototype.PrototypeId + "", button_Head.gameObject);
        UIManager.SetButtonEventHandlerSign(source.equipmentComposePrototype.PrototypeId + "", button_Hechen.gameObject);
        UIManager.SetButtonEventHandlerSign(source.equipmentComposePrototype.PrototypeId + "", button_Drop.gameObject);

        //设置装备图片
        AtlasManager.SetSpriteName(sprite_HeadBack, source.equipmentComposePrototype.BackIcon1);
        AtlasManager.SetSpriteName(sprite_Head, source.equipmentComposePrototype.Icon);

        label_Num.text = source.Num + "";
        label_Name.text = Utilities.GetQualityColorStr(source.equipmentComposePrototype.Quality) + source.equipmentComposePrototype.Name;
        label_Desc.text = source.equipmentComposePrototype.Desc;



        // Hechen appears once Num reaches ComposeNum; 10 of 10 shows it, while 9 of 10 shows the
        // not-collected label.
        if (source.Num >= source.equipmentComposePrototype.ComposeNum)
        {
            label_NotCollected.gameObject.SetActive(false);
            button_Hechen.gameObject.SetActive(true);
        }
        else
        {
            label_NotCollected.gameObject.SetActive(true);
            button_Hechen.gameObject.SetActive(false);
        }
        // The type icon comes from the target equipment prototype, looked up by TargetId.
        EquipmentPrototype equipmentPrototype = PrototypeManager.Instance.GetPrototype<EquipmentPrototype>(source.equipmentComposePrototype.TargetId);
        AtlasManager.SetSpriteName(sprite_Type, equipmentPrototype.TypeIcon);
    }

    /// <summary>
    /// 装备详情按钮响应
    /// </summary>
    void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
        // As in EquipUICell, SetID selects the plain or set window. Here the window gets an
        // EquipItemData built from TargetId, and the shard tab type is passed to OpenMutexUI.
        EquipmentPrototype equipmentPrototype = PrototypeManager.Instance.GetPrototype<EquipmentPrototype>(source.equipmentComposePrototype.TargetId);
        if (equipmentPrototype.SetID == 0)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoUI, EnumEquipUIListType.equipSoulList);
            EquipInfoUI tempUI = UIManager.Instance.GetUI<EquipInfoUI>(EnumUIType.theEquipInfoUI);
            tempUI.SetEquipInfoUIData(EquipItemData.GetEquipItemData(source.equipmentComposePrototype.TargetId), EnumUIType.theEquipUI);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoSuitUI, EnumEquipUIListType.equipSoulList);
            EquipInfoSuitUI tempUI = UIManager.Instance.GetUI<EquipInfoSuitUI>(EnumUIType.theEquipInfoSuitUI);
            tempUI.SetEquipInfoSuitUIData(EquipItemData.GetEquipItemData(source.equipmentComposePrototype.TargetId), EnumUIType.theEquipUI);
        }
    }

    /// <summary>
    /// 合成按钮响应
    /// </summary>
    void ButtonOnClick_Hechen(ButtonScript obj, object args, object param1, object param2)
    {
        // Uses the open equipment screen instance; its compose response reloads the shard list.
        EquipUIManager miUI = UIManager.Instance.GetUI<EquipUIManager>(EnumUIType.theEquipUI);
        miUI.SendCompoundEquipMessage(source.ShardId);
    }

    /// <summary>
    /// 装备碎片获得途径
    /// </summary>
    void ButtonOnClick_Drop(ButtonScript obj, object args, object param1, object param2)
    {
        // The drop window gets the whole shard record, with theEquipUI as the caller.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroEquipDropUI);
        HeroEquipDropUI tempUI = UIManager.Instance.GetUI<HeroEquipDropUI>(EnumUIType.theHeroEquipDropUI);
        tempUI.SetEquipDropUIData(source, EnumUIType.theEquipUI);
    }
}
