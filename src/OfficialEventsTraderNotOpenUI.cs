/*
 * Window for the permanent trader when it is not open; it reports its UI type and, on load,
 * attaches BtnOpenForever's click handler before the base loading runs.
 */
using UnityEngine;

/// <summary>
/// 伙伴抢购-常驻终身未开启界面（商人）
/// </summary>
public class OfficialEventsTraderNotOpenUI : BaseUI
{
    public UIButton BtnOpenForever;
    public UILabel LblVipLevel;
    public UILabel LblPlayerLevel;
    public UILabel LblPayMoney;
    public UIDraggablePanel DragPanel;

    public override EnumUIType GetUIType()
    {
        // UIManager uses this value to identify the window.
        return EnumUIType.theOfficialEventsTraderNotOpenUI;
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(BtnOpenForever.gameObject, EnumButtonEvent.OnClick, BtnOpenForever_Click);

        base.OnLoad();
    }

    private void BtnOpenForever_Click(ButtonScript obj, object args, object param1, object param2)
    {
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }
}
