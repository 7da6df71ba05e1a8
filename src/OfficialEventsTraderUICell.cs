/*
 * Shows one trader item and handles exchanging it. Assigning Source stores the item and calls
 * Show, which fills the icon, count, name, background, price and type from prototypes. Show also
 * marks the item as bought when its ItemId is in the trader data's BuyList. Awake takes the
 * BagCheckFull component from the OfficialEventsTraderUI, so that window must exist when a cell is
 * created. An exchange click checks bag space, then asks that window to send a buy and remember
 * its scroll position.
 */
using System;
using UnityEngine;

/// <summary>
/// 伙伴抢购-伙伴商人单项
/// </summary>
public class OfficialEventsTraderUICell : MonoBehaviour
{
    public UIButton button_Exchange;
    public UIButton button_AlreadyExchange;
    public UISprite sprite_Icon;
    public UILabel label_Count;
    public UILabel label_Name;
    public UISprite sprite_CoinIcon;
    public UILabel label_CoinNum;
    public UILabel Label_Type;
    public UISprite Sprite_Background;

    private OfficialEventsModule officialEventsModule;
    private BagCheckFull bagCheckFull;
    /// <summary>
    /// Set only through Source, whose setter redraws the cell.
    /// </summary>
    private OfficialEventsSellItemData source;

    public OfficialEventsSellItemData Source
    {
        get { return source; }
        set
        {
            source = value;
            Show();
        }
    }

    void Awake()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        bagCheckFull = UIManager.Instance.GetUI<OfficialEventsTraderUI>(EnumUIType.theOfficialEventsTraderUI).GetComponent<BagCheckFull>();
        UIManager.SetButtonEventHandler(button_Exchange.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Exchange);
    }

    private void Show()
    {
        BasePrototype prototype_Current = PrototypeManager.Instance.GetPrototype<BasePrototype>(source.ItemId);
        AtlasManager.SetSpriteName(sprite_Icon, prototype_Current.Icon);
        label_Count.text = "" + Source.ItemNum;
        label_Name.text = Utilities.GetQualityColorStr(prototype_Current.Quality) + prototype_Current.Name + "[-]";
        AtlasManager.SetSpriteName(Sprite_Background,prototype_Current.BackIcon1);

        // CoinType is itself an item id, and the icon of its prototype serves as the currency
        // icon.
        BasePrototype currencyIconPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(Source.CoinType);
        AtlasManager.SetSpriteName(sprite_CoinIcon, currencyIconPrototype.Icon);
        label_CoinNum.text = "" + Source.CoinValue;
        Label_Type.text = Utilities.GetItemType(source.ItemId);

        if (officialEventsModule.officialEventsTraderData.BuyList.Contains(Source.ItemId))
        {
            button_Exchange.gameObject.SetActive(false);
            button_AlreadyExchange.gameObject.SetActive(true);
        }
    }

    private void ButtonOnClick_Exchange(ButtonScript obj, object args, object param1, object param2)
    {
        // The buy is sent only when CheckBagFull returns false for the item's prototype.
        if (!bagCheckFull.CheckBagFull(PrototypeManager.Instance.GetPrototype<BasePrototype>(Source.ItemId)))
        {
            OfficialEventsTraderUI eventsTraderUI = UIManager.Instance.GetUI<OfficialEventsTraderUI>(EnumUIType.theOfficialEventsTraderUI);
            eventsTraderUI.SendOfficialEventsTraderDataMessage(OfficialEventsTraderUI.EnumOfficialEventsTraderDataType.buy, "" + Source.ItemId);
            // Records the current scroll so that the list rebuilt from the trader reply scrolls
            // back to the same place.
            eventsTraderUI.RememberThisScrollViewPosition();
        }
    }
}
