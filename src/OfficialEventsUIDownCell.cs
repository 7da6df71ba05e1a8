/*
 * Bottom navigation bar of the events screen: six buttons plus notice badges on the bag, PVE and
 * shop buttons. Awake wires each button and draws every badge once from UINoticeCentre. It also
 * subscribes to "ui_newItem_acquire", so later notices redraw only the badge they concern. Most
 * handlers open a mutex UI with the first argument true. The home button instead closes mutex UI,
 * and the shop button only asks ShopModule for shop data.
 */
using UnityEngine;
/// <summary>
/// 官方活动UI的下方的按钮的按钮
/// </summary>
public class OfficialEventsUIDownCell : MonoBehaviour {
	public UIButton button_HomePage;
	public UIButton button_Team;
	public UIButton button_PVE;
	public UIButton button_Xiuxing;
	public UIButton button_Shop;
	public UIButton button_Bag;

    public UISprite sprite_BagTips;
    public UILabel lable_TipsNum;

    public UISprite sprite_Pve;
    public UISprite sprite_Shop;

    #region 系统函数
    // Use this for initialization
    void Awake() {

        UIManager.SetButtonEventHandler(button_HomePage.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HomePage, null, null);
        UIManager.SetButtonEventHandler(button_Team.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Team, null, null);
        UIManager.SetButtonEventHandler(button_PVE.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PVE, null, null);
        UIManager.SetButtonEventHandler(button_Xiuxing.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xiuxing, null, null);
        UIManager.SetButtonEventHandler(button_Shop.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Shop, null, null);
        UIManager.SetButtonEventHandler(button_Bag.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Bag, null, null);

        // Badges are drawn at wake so they are correct before any notice arrives.
        UINoticeCentre.Instance.InitBagNewTips(sprite_BagTips, lable_TipsNum);
        UINoticeCentre.Instance.InitPveNewTips(sprite_Pve);
        UINoticeCentre.Instance.InitActivityAndGiftNewTips(EnumNoticeUI.Notice_Store, sprite_Shop);

        // Removed in OnDestroy so a destroyed bar gets no callbacks.
        MessageController.Instance.AddNotification("ui_newItem_acquire", NewItemAcquire);
    }
    private void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_newItem_acquire", NewItemAcquire);
    }
    #endregion
    void NewItemAcquire(Notification notify)
    {
        // The content must be an EnumNoticeUI value; null content and notice kinds not listed
        // below are ignored.
        if (notify != null && notify.Content != null)
        {
            EnumNoticeUI ui = (EnumNoticeUI)notify.Content;
            switch (ui)
            {
                // Both bag notice kinds refresh the one bag badge and its count label.
                case EnumNoticeUI.Notice_BagProps:
                case EnumNoticeUI.Notice_BagTreasure:
                    UINoticeCentre.Instance.InitBagNewTips(sprite_BagTips, lable_TipsNum);
                    break;
                // Store notices redraw the shop badge with the same call Awake used.
                case EnumNoticeUI.Notice_Store:
                    UINoticeCentre.Instance.InitActivityAndGiftNewTips(EnumNoticeUI.Notice_Store, sprite_Shop);
                    break;
                // Elite and activity PVE notices share the single PVE badge.
                case EnumNoticeUI.Notice_PveElite:
                case EnumNoticeUI.Notice_PveActivity:
                    UINoticeCentre.Instance.InitPveNewTips(sprite_Pve);
                    break;
            }
        }
    }
    #region 按钮事件
    /// <summary>
    /// 主页
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_HomePage(ButtonScript obj, object args, object param1, object param2) {
        // Unlike the other handlers, this passes no UI type and opens nothing.
        UIManager.Instance.CloseMutexUI();
    }

    /// <summary>
    /// 战队
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Team(ButtonScript obj, object args, object param1, object param2) {
        // The trailing false is passed to theTeamUI as its parameter.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
    }

    /// <summary>
    /// PVE
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_PVE(ButtonScript obj, object args, object param1, object param2) {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVEUI);
    }

    /// <summary>
    /// 修行
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Xiuxing(ButtonScript obj, object args, object param1, object param2) {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theCampaignUI);
    }

    /// <summary>
    /// 商店
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Shop(ButtonScript obj, object args, object param1, object param2) {
        ShopModule module = ModuleManager.Instance.GetModule<ShopModule>();
        // Only requests data for the buyHeroList list type; this handler opens no UI itself.
        module.SendShopInfoDataMessage(EnumShopUIListType.buyHeroList);
    }

    /// <summary>
    /// 包中
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Bag(ButtonScript obj, object args, object param1, object param2) {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI);
    }
    #endregion
}
