/*
 * Confirmation popup for a limited dungeon package. SetUI takes the act id from the first
 * parameter, OnLoadData shows the package discount from LimitLevelsToBuyModule, and confirm closes
 * this popup and opens theLimitLevelsToBuyUI with the same id.
 */
using UnityEngine;

/// <summary>
/// 限时购买确认界面
/// </summary>
public class LimitLevelsToBuyShowUI : BaseUI
{
    #region UI
    /// <summary>
    /// 确定按钮
    /// </summary>
    public UIButton button_Confire;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton button_Close;
    /// <summary>
    /// 描述
    /// </summary>
    public UILabel label_Desc;

    #endregion

    #region DATA
    /// <summary>
    /// Set in OnLoad and used by Show to look up the package prototype.
    /// </summary>
    private LimitLevelsToBuyModule limitLevelsToBuyModule;
    /// <summary>
    /// 当前Act表Id
    /// </summary>
    private int currBigLevelId;
    #endregion
    
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLimitLevelsToBuyShowUI;
    }

    protected override void OnLoad()
    {
        limitLevelsToBuyModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyModule>();
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // int.Parse of ToString accepts an int or a numeric string, and throws FormatException
            // for anything else. Opening without parameters keeps the id from the previous open,
            // which starts as 0.
            currBigLevelId = int.Parse(uiParams[0].ToString());
        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }
    #region 按钮回调
    //返回
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    //确定
    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        // Closes this popup first, then passes currBigLevelId on to the purchase screen.
        UIManager.Instance.CloseMutexUI(GetUIType());
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLimitLevelsToBuyUI, currBigLevelId);
    }
    #endregion

    #region 显示
    /// <summary>
    /// 显示所有
    /// </summary>
    private void Show()
    {
        LimitDungeonPackagePrototype limitDungeonPackagePrototype = limitLevelsToBuyModule.GetLimitDungeonPackagePrototype(currBigLevelId);
        // When no prototype matches the id, the label keeps whatever text it already had.
        if (limitDungeonPackagePrototype != null)
        {
            // The discount is inserted into the localized format string.
            label_Desc.text = string.Format(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.BuyLimitLevel), limitDungeonPackagePrototype.Discount);
        }
    }
    #endregion


}
