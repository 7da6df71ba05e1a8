/*
 * Popup that shows the name, description, icon and background of one prototype whose id arrives as
 * the first UI parameter, and closes itself from a single button.
 */
using UnityEngine;

public class AwardDescUI : BaseUI
{
    public UISprite SpIcon;
    public UISprite SpBackGround;
    public UILabel LblTitle;
    public UILabel LblDesc;
    public UIButton BtnClose;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theAwardDescUI;
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(BtnClose.gameObject, EnumButtonEvent.OnClick, BtnClose_Click, null);

        base.OnLoad();
    }

    private void BtnClose_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(this.GetUIType());
    }

    protected override void SetUI(params object[] uiParams)
    {
        // The id is read through ToString and int.Parse, so it may arrive as an int or as numeric
        // text; a missing parameter or non-numeric text throws before anything is shown.
        var id = int.Parse(uiParams[0].ToString());
        var item = PrototypeManager.Instance.GetPrototype<BasePrototype>(id);
        // The [-] tag ends the quality colour right after the name.
        LblTitle.text = Utilities.GetQualityColorStr(item.Quality) + item.Name + "[-]";
        LblDesc.text = item.Desc;
        AtlasManager.SetSpriteName(SpBackGround, item.BackIcon1);
        AtlasManager.SetSpriteName(SpIcon, item.Icon);
        base.SetUI(uiParams);
    }

}
