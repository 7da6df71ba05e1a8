/*
 * Shows one exchange-shop row: item name, icon, cost, pack size, remaining purchases for its week,
 * day or one-time limit, and a level lock. initData is called by the tournament UI right after the
 * cell is created, before Unity runs Start. For that reason it reads the module through
 * ModuleManager rather than the tournamentModule field. The exchange button checks level, honour
 * and bag space before sending the request. RefreshData re-runs initData for the matching row
 * after an exchange.
 */
using UnityEngine;

public class TournamnetExchangeCell : MonoBehaviour
{
    public UILabel Lbl_Name;
    public UILabel Lbl_Content;
    public UILabel Lbl_Num;
    public UILabel Lbl_Cost;
    public UILabel Lbl_WeekNum;
    public UILabel Lbl_DayNum;
    public UILabel Lbl_OnlyNum;
    public UILabel Lbl_Level;
    public UIButton Btn_Exchange;
    public UISprite Sp_Icon;
    public UISprite Sp_Bg;
    public GameObject Go_Week;
    public GameObject Go_Day;
    public GameObject Go_Only;
    public GameObject Go_Level;
    private TournamentShopPrototype shopPrototype;
    private BagCheckFull bagCheckFull;
    private TournamentModule tournamentModule;

    // Use this for initialization
    void Start()
    {
        UIManager.SetButtonEventHandler(Btn_Exchange.gameObject, EnumButtonEvent.OnClick, Btn_Exchange_Click, null, null);
        // BagCheckFull must be on the same GameObject as this cell, or the exchange click fails on
        // a null reference.
        bagCheckFull = gameObject.GetComponent<BagCheckFull>();
        tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();
    }

    /// <summary>
    /// The checks run in a fixed order: player level, then honour against cost, then bag space. The
    /// first check that fails stops the click, and only a click that passes all three sends the
    /// exchange with this prototype's id and 1.
    /// </summary>
    private void Btn_Exchange_Click(ButtonScript obj, object args, object param1, object param2)
    {
        int mainRoleLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (mainRoleLevel < shopPrototype.Level)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(25000));
            return;
        }
        if (tournamentModule.Honour < shopPrototype.Cost)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000815));
            return;
        }
        if (bagCheckFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_Equip, BagType.BagType_Treasure, BagType.BagType_Generals))
        {
            return;
        }

        ModuleManager.Instance.GetModule<TournamentModule>().SendExchange(shopPrototype.PrototypeId, 1);
    }

    /// <summary>
    /// A null argument keeps the stored shopPrototype. RefreshData relies on this to redraw the row
    /// without passing its prototype again. The first call must therefore pass a non-null
    /// prototype.
    /// </summary>
    public void initData(TournamentShopPrototype tsp)
    {
        if (tsp != null)
        {
            shopPrototype = tsp;
        }

        BasePrototype bp = PrototypeManager.Instance.GetPrototype<BasePrototype>(shopPrototype.ItemId);

        int exchanged = 0;
        if (ModuleManager.Instance.GetModule<TournamentModule>().AlreadyExchangeDic.ContainsKey(shopPrototype.PrototypeId))
        {
            exchanged = ModuleManager.Instance.GetModule<TournamentModule>().AlreadyExchangeDic[shopPrototype.PrototypeId];
        }
        // Remaining purchases equal the prototype limit minus the stored count, which is 0 if the
        // id is absent. For example, a limit of 5 with 2 already exchanged shows 3.
        int num = shopPrototype.ExchangeNum - exchanged;

        // Only the group for the row's limit type is shown. An unknown type leaves all three
        // groups as they were.
        switch (shopPrototype.ExchangeType)
        {
            case EnumTournamentExchangeType.Week:
                Go_Week.SetActive(true);
                Go_Day.SetActive(false);
                Go_Only.SetActive(false);
                Lbl_WeekNum.text = num.ToString();
                break;
            case EnumTournamentExchangeType.Day:
                Go_Day.SetActive(true);
                Go_Week.SetActive(false);
                Go_Only.SetActive(false);
                Lbl_DayNum.text = num.ToString();
                break;
            case EnumTournamentExchangeType.Only:
                Go_Only.SetActive(true);
                Go_Week.SetActive(false);
                Go_Day.SetActive(false);
                Lbl_OnlyNum.text = num.ToString();
                break;
        }
        // The button is only ever disabled here; this method never enables it again.
        if (num <= 0)
        {
            Btn_Exchange.isEnabled = false;
        }
        // The lock marker and the required level are shown only while the player's level is below
        // the prototype's Level.
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < shopPrototype.Level)
        {
            Lbl_Level.text = shopPrototype.Level.ToString();
            Lbl_Level.gameObject.SetActive(true);
            Go_Level.SetActive(true);
        }
        else
        {
            Lbl_Level.gameObject.SetActive(false);
            Go_Level.SetActive(false);
        }
        Lbl_Name.text = bp.Name;
        Lbl_Content.text = bp.Desc;
        Lbl_Num.text = shopPrototype.Num.ToString();
        Lbl_Cost.text = shopPrototype.Cost.ToString();

        AtlasManager.SetSpriteName(Sp_Icon, bp.Icon);
        AtlasManager.SetSpriteName(Sp_Bg, bp.BackIcon1);


    }

    /// <summary>
    /// Called on every row after any exchange; only the row whose prototype id equals item.Id
    /// redraws itself.
    /// </summary>
    public void RefreshData(TournamentExchangeItem item)
    {
        if (item.Id == shopPrototype.PrototypeId)
        {
            initData(null);
        }
    }
}
