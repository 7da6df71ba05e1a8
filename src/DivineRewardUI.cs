/*
 * Reward panel for the divine screen; only closing is wired, and closing deactivates it so
 * DivineUI can reactivate the same instance.
 */
using UnityEngine;

/// <summary>
/// 战星奖励界面
/// </summary>
public class DivineRewardUI : UIScalEffect
{

    public UIButton button_Close;   //关闭按钮
    public UIButton button_Reward;  //领取按钮    
    public UIButton button_UpgradeReWard;//升级奖励
    /// <summary>
    /// Ten reward cell slots, assigned from the inspector or left as the array's null entries.
    /// </summary>
    public DivineRewardCell[] rewardCellList = new DivineRewardCell[10];   //每星奖励
    public UILabel lable_CurStar;   //当前总战星数量

    void Awake()
    {
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close,true);
    }

    #region Button event

    //关闭
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        this.gameObject.SetActive(false);
    }

    #endregion
}
