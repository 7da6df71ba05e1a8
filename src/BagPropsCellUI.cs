/*
 * List row for one bag item: SetItemCellData fills it from a PropsItemData, and tapping the head
 * opens the item detail popup with that item's data.
 */
using UnityEngine;

/// <summary>
/// 道具界面列表
/// </summary>
public class BagPropsCellUI : ListItemBase
{
    public UIButton button_Head;
    public UIButton button_Use;
    public UILabel lable_Name;
    public UILabel lable_Num;
    public UILabel lable_Desc;
    public UISprite sprite_HeadBack;
    public UISprite sprite_Head;
    public UISprite sprite_Type;
    BagModule bagModule;
    PropsItemData source;
    //道具使用数量
    int useNum =1;
    void Awake()
    {
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, null);
    }
    public override void SetItemCellData(object data)
    {
        // data must be a PropsItemData or the cast throws; when the item has no prototype, the
        // labels keep whatever the row showed before.
        source = (PropsItemData)data;
        PropsItemPrototype prototype = source.propsItemPrototype;
        if (prototype != null)
        {
            // The head button is tagged with the prototype id.
            UIManager.SetButtonEventHandlerSign(prototype.PrototypeId.ToString(), button_Head.gameObject);
            lable_Num.text = "" + source.ItemNum;
            lable_Name.text = Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name;
            lable_Desc.text = prototype.Desc;
            // The use button is visible only for prototypes flagged IsUseType.
            button_Use.gameObject.SetActive(prototype.IsUseType); //使用按钮
            AtlasManager.SetSpriteName(sprite_Head, prototype.Icon);//头像
            AtlasManager.SetSpriteName(sprite_Type, prototype.TypeIcon);
            AtlasManager.SetSpriteName(sprite_HeadBack, prototype.BackIcon1);
        }
    }

    private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
        PropsItemPrototype prototype = source.propsItemPrototype;
        // The six arguments follow the positional order that BagPropInfoUI.SetUI reads: icon,
        // background icon, name, description, quality, count.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.thePropInfoUI, prototype.Icon, prototype.BackIcon1,
                                       prototype.Name, prototype.Desc, prototype.Quality, source.ItemNum);
    }
}
