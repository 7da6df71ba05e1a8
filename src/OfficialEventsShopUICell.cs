/*
 * One row of the event shop: it shows an item, its count, price and currency, and an exchange
 * button that sends a buy request through the shop UI. Assigning Source draws the row. Awake runs
 * when the shop UI adds the row and looks up that UI's BagCheckFull, so the shop UI must already
 * be registered with UIManager when a row is created.
 */
using UnityEngine;
using System;

public class OfficialEventsShopUICell : MonoBehaviour
{
    #region 组件定义
    public UIButton button_Exchange;
    public UIButton button_AlreadyExchange;
    public UISprite sprite_Icon;
    public UISprite sprite_BackIcon;
    public UILabel label_Count;
    public UILabel label_Name;
    public UISprite sprite_CoinIcon;
    public UILabel label_CoinNum;
    public UILabel Label_Type;
    public UILabel Label_CoinType;
    private OfficialEventsModule officialEventsModule;
    private BagCheckFull bagCheckFull;
    #endregion

    #region 私有变量定义
    private OfficialEventsSellItemData source;
    #endregion

    #region 

    /// <summary>
    /// 这里处理回显信息
    /// </summary>
    public OfficialEventsSellItemData Source
    {
        get { return source; }
        set
        {
            source = value;
            // Every assignment redraws the row, so setting Source is the only step needed after
            // creating one.
            Show();
        }
    }

    private void Awake()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        bagCheckFull = UIManager.Instance.GetUI<OfficialEventsShopUI>(EnumUIType.theOfficialEventsShopUI).GetComponent<BagCheckFull>();

        UIManager.SetButtonEventHandler(button_Exchange.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Exchange, null, null);
    }
    #endregion

    #region 界面显示信息与响应事件
    /// <summary>
    /// 界面显示的信息
    /// </summary>
    private void Show()
    {
        BasePrototype bp = PrototypeManager.Instance.GetPrototype<BasePrototype>(Source.ItemId);
        AtlasManager.SetSpriteName(sprite_Icon, bp.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, bp.BackIcon1);

        label_Count.text = string.Empty + Source.ItemNum;

        // "[-]" closes the colour markup that GetQualityColorStr puts before the name.
        label_Name.text = Utilities.GetQualityColorStr(bp.Quality) + bp.Name + "[-]";

        BasePrototype coinProp = PrototypeManager.Instance.GetPrototype<BasePrototype>(Source.CoinType);
        AtlasManager.SetSpriteName(sprite_CoinIcon, coinProp.Icon);

        label_CoinNum.text = string.Empty + Source.CoinValue;
        Label_CoinType.text = coinProp.Name;
        Label_Type.text = Utilities.GetItemType(Source.ItemId);
        // A bought item swaps to the already-exchanged button. Otherwise the buttons keep their
        // prefab state.
        if (officialEventsModule.officialEventsShopData.BuyList.Contains(Source.ItemId))
        {
            button_Exchange.gameObject.SetActive(false);
            button_AlreadyExchange.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 兑换按钮响应
    /// </summary>
    private void ButtonOnClick_Exchange(ButtonScript obj, object args, object param1, object param2)
    {
        //背包检测
        if (!bagCheckFull.CheckBagFull(PrototypeManager.Instance.GetPrototype<BasePrototype>(Source.ItemId)))
        {
            // A buy is sent only when the bag check returns false. The scroll position is then
            // saved so the rebuilt list reopens where the player was.
            OfficialEventsShopUI ui = UIManager.Instance.GetUI<OfficialEventsShopUI>(EnumUIType.theOfficialEventsShopUI);
            ui.SendOfficialEventsShopDataMessage(OfficialEventsShopUI.EnumOfficialEventsShopDataType.buy, string.Empty + Source.ItemId);
            ui.RememberThisScrollViewPosition();
        }
    }
    #endregion
}
