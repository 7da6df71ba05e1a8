/*
 * Item detail popup that fills its labels and sprites from six positional UI parameters and closes
 * through its own button.
 */
using UnityEngine;

/// <summary>
/// 道具信息界面
/// </summary>
public class BagPropInfoUI : BaseUI
{
    public UIButton button_Close;
    public UISprite sprite_Head;
    public UISprite sprite_HeadBack;
    public UILabel label_Name;
    public UILabel lable_Desc;
    public UILabel lable_Num;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePropInfoUI;
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, true);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    protected override void SetUI(params object[] uiParams)
    {
        // A null or empty parameter array returns early, skipping base.SetUI as well.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        // Fields are read only when more than five parameters arrive, in the order icon,
        // background icon, name, description, quality, count; with fewer, the old text stays. Each
        // read is a direct cast, so a parameter of another type throws.
        if (uiParams.Length > 5)
        {
            string icon = (string)uiParams[0];
            string backIcon = (string)uiParams[1];
            string name = (string)uiParams[2];
            string desc = (string)uiParams[3];
            int quality = (int)uiParams[4];
            int num = (int)uiParams[5];
            lable_Desc.text = desc;
            lable_Num.text = "" + num;
            label_Name.text = "" + Utilities.GetQualityColorStr(quality) + name;
            AtlasManager.SetSpriteName(sprite_Head, icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, backIcon);
        }
        base.SetUI(uiParams);
    }
}
