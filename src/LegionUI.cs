/*
 * Shows the main legion screen, which is the hub for the legion's buildings. OnLoad asks the
 * server for the member list, attaches the bottom control bar in its member or manager form, and
 * binds the buttons. Show fills the notice, building levels, name, member count and contributions
 * from LegionModule. The hall, shop and visit buttons switch to their own screens; the
 * other-legions button sends a list request through the module.
 */
using UnityEngine;

/// <summary>
/// 主界面
/// </summary>
public class LegionUI : BaseUI
{
    #region Private variable
    //按钮
    public UIButton button_OtherLegion;
    public UIButton button_ModifyNotice;

    public UIButton button_LegionHall;
    public UIButton button_LegionPVE;
    public UIButton button_LegionShop;
    public UIButton button_LegionVisits;
    public UIPanel panel_Down;

    //公告
    public UILabel label_Notice;

    //等级
    public UILabel label_HallLevel;
    public UILabel label_ShopLevel;
    public UILabel label_VisiterLevel;

    //下半部分
    public UILabel label_LegionName;
    public UILabel label_LegionLevel;
    public UILabel label_MemberNum;

    public UILabel label_MyDevote;
    public UILabel label_LegionDevote;

    public UISprite sprite_VisiterPoint;

    public UILabel lable_LegionPveLevel;
    public UISprite sprite_LegionPve;
    public UISprite sprite_LegionPveLevel;

    LegionModule legionModule;
    #endregion

    #region Override and virtual function
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        // Requests the member list when the screen loads, without an audit filter.
        legionModule.SendGetLegionMembersListMessage(EnumLegionAuditListType.none);

        GameObject objDown = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiControllCell") as GameObject;
        GameObject objDown1 = NGUITools.AddChild(panel_Down.gameObject, objDown);
        LegionControllCell controllCell = objDown1.GetComponent<LegionControllCell>();
        // Members in the normal state get the plain control bar and no notice-edit button; other
        // states get the manager variants.
        if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
        {
            controllCell.SetControllType(EnumLegionControllType.main);
        }
        else
        {
            controllCell.SetControllType(EnumLegionControllType.main_manager);
        }

        UIManager.SetButtonEventHandler(button_OtherLegion.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OtherLegion, null, null);
        UIManager.SetButtonEventHandler(button_ModifyNotice.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ModifyNotice, null, null);
        UIManager.SetButtonEventHandler(button_LegionHall.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LegionHall, null, null);
        UIManager.SetButtonEventHandler(button_LegionPVE.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LegionPVE, null, null);
        UIManager.SetButtonEventHandler(button_LegionShop.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LegionShop, null, null);
        UIManager.SetButtonEventHandler(button_LegionVisits.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LegionVisits, null, null);

        if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
        {
            button_ModifyNotice.gameObject.SetActive(false);
        }

        VipModule vipModule = ModuleManager.Instance.GetModule<VipModule>();
        int currtimes = vipModule.CanBuyTimes(103978);

        // The visit marker shows only when the member's VisitNum is not 0.
        if (legionModule.myLegionMembersItemData.VisitNum == 0)
        {
            sprite_VisiterPoint.gameObject.SetActive(false);
        }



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

    protected override void OnRelease()
    {
        base.OnRelease();
    }
    #endregion

    #region Membership function
    public void Show()
    {
        // iOS App Store builds hide the PVE entry and its level and disable its button.
        if (GamePlatform.Instance.IsIosAppStore())
        {
             Utilities.SetObjIsActive(sprite_LegionPve.gameObject, false);
             Utilities.SetObjIsActive(lable_LegionPveLevel.gameObject, false);
             Utilities.SetObjIsActive(sprite_LegionPveLevel.gameObject, false);
             button_LegionPVE.isEnabled = false;
        }
        label_Notice.text = legionModule.legionData.LegionNotice;

        label_HallLevel.text = "" + legionModule.legionHallData.legionBuildPrototype.BuildLevel;
        label_ShopLevel.text = "" + legionModule.legionShopData.legionBuildPrototype.BuildLevel;
        label_VisiterLevel.text = "" + legionModule.legionVisiterData.legionBuildPrototype.BuildLevel;

        label_LegionName.text = "" + legionModule.legionData.LegionName;
        label_LegionLevel.text = "" + legionModule.legionData.LegionLevel;
        // Shown as current/maximum, for example 18/30.
        label_MemberNum.text = legionModule.legionData.LegionMembersNum + "/" + legionModule.legionData.LegionMembersNumMax;

        label_MyDevote.text = "" + legionModule.myLegionMembersItemData.Devote;
        label_LegionDevote.text = "" + legionModule.legionData.LegionDevote;
    }

    private void ButtonOnClick_OtherLegion(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Asks again for the page and search name LegionModule already holds.
        legionModule.SendGetLegionListMessage(EnumLegionListType.normal, "" + legionModule.getLegionListPageIndex, legionModule.searchName, false);
    }

    private void ButtonOnClick_ModifyNotice(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Opened with false, unlike the full screens, and told to edit the notice.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionNoticeUI, EnumLegionNoticeType.notice);
    }
    private void ButtonOnClick_LegionHall(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionHallUI);
    }
    private void ButtonOnClick_LegionPVE(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // The PVE button only shows a tip and opens no screen.
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
    }
    private void ButtonOnClick_LegionShop(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionShopUI);
    }
    private void ButtonOnClick_LegionVisits(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionVisitsUI);
    }
    #endregion
}
