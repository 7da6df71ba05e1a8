/*
 * Asks the player whether to download updated config data and shows its size. Show fills in the
 * size label when the data loads. Confirm closes the panel and clears LoginUI.isWaitLoad; Cancel
 * quits the game.
 */
using UnityEngine;

/// <summary>
/// 下载数据提示
/// </summary>
public class UpdateConfigTipUI : BaseUI
{
    public UIButton button_Confire;
    public UIButton button_Cancle;
    public UILabel label_FileSize;
    /// <summary>
    /// 获取EnumUIType类型ui信息
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType()
    {

        return EnumUIType.theUpdateConfigTipUI;
    }

    /// <summary>
    /// 加载ui
    /// </summary>
    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        UIManager.SetButtonEventHandler(button_Cancle.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancle, null, null);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    protected override void OnLoadData()
    {
        Show();
        base.OnLoadData();
    }

    private void Show()
    {
        // Sizes below 1024 are shown with one decimal and a "KB" suffix, so 512 gives "512.0KB".
        // Larger sizes are divided by 1024 and shown with an "M" suffix, so 2048 gives "2.0M".
        if (ConfigVersionManager.Instance.updateConfigFileSize < 1024)
        {
            label_FileSize.text = ConfigVersionManager.Instance.updateConfigFileSize.ToString(".0") + "KB";
        }
        else {
            float i = ConfigVersionManager.Instance.updateConfigFileSize / 1024;
            label_FileSize.text = i.ToString(".0") + "M";
        }
    }



    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
        LoginUI.isWaitLoad = false;
    }

    private void ButtonOnClick_Cancle(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.GameQuit();
    }
}
