/*
 * VIP variant of the limited-package confirmation popup. SetUI reads the act id, OnLoadData shows
 * the discount from LimitLevelsToBuyVipModule, and confirm closes this popup and opens
 * theLimitLevelsToBuyVipUI with the same id.
 */
using UnityEngine;

/// <summary>
/// 限时购买确认界面-VIP
/// </summary>
public class LimitLevelsToBuyVipShowUI : BaseUI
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
    /// Set in OnLoad and used by Show to find the VIP package prototype.
    /// </summary>
    private LimitLevelsToBuyVipModule limitLevelsToBuyVipModule;
    /// <summary>
    /// 当前Act表Id
    /// </summary>
    private int currBigLevelId;
    #endregion

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLimitLevelsToBuyVipShowUI;
    }

    protected override void OnLoad()
    {
        limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // Throws FormatException for non-numeric input. Opening without parameters keeps the
            // previous id.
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
        UIManager.Instance.CloseMutexUI(GetUIType());
        // Closes this popup, then passes the stored id on to the VIP purchase screen.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLimitLevelsToBuyVipUI, currBigLevelId);
    }
    #endregion

    #region 显示
    /// <summary>
    /// 显示所有
    /// </summary>
    private void Show()
    {
        LimitDungeonVipPackagePrototype limitDungeonVipPackagePrototype = limitLevelsToBuyVipModule.GetLimitDungeonVipPackagePrototype(currBigLevelId);
        // When no prototype matches the id, the description text is left unchanged.
        if (limitDungeonVipPackagePrototype != null)
        {
            label_Desc.text = string.Format(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.BuyLimitLevel), limitDungeonVipPackagePrototype.Discount);
        }
    }
    #endregion


}
