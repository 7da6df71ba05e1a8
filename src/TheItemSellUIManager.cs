/*
 * Runs one sell screen for five kinds of items, chosen by the first SetUI parameter and stored in
 * itemSellType, which every switch here reads. Sellable items come from the equip, hero or bag
 * module and are shown in a TableView through GetSellCellItem and SellCellItamNumOfRows. The ids
 * picked for sale live in the module's own sell list, which CalcSellList totals into a count and a
 * silver sum. Selling sends a module message, and the sale notifications registered in OnLoad
 * rerun RefreshItemSellList to clear the picks and reload the list. A star selection for equipment
 * or heroes arrives as another notification and rebuilds the picks by quality.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 卖装备UI
/// </summary>
public class TheItemSellUIManager : BaseUI
{
    EquipsModule equipsModule;
    HeroModule heroModule;
    BagModule bagModule;
    const float CellInitPosY = 100f;//cell初始位置,从上到下的位置保持一致

    public UIButton button_Back;
    public UIButton button_Sell;
    public UIButton button_Select;                      //按星选择出售
    public UILabel label_Num;
    public UILabel label_Silver;

    public UIPanel panel_SellList;

    public ListItemBase equipItemTemplate;              //装备Item模板                
    public ListItemBase equipShardItemTemplate;         //装备碎片Item模板
    public ListItemBase heroItemTemplate;               //武将Item模板   
    public ListItemBase propsItemTemplate;              //道具Item模板 
    public ListItemBase treasureItemTemplate;           //法宝Item模板   

    public TableView selltableView;                     //出售列表

    /// <summary>
    /// Set by SetUI; each switch in this class branches on it, so only the list and template of
    /// that kind are used.
    /// </summary>
    private EnumItemSellType itemSellType;                      //装备出售类型
    /// <summary>
    /// Only the list matching itemSellType is filled, by InitSellList. The others stay null, which
    /// SellCellItamNumOfRows counts as zero rows.
    /// </summary>
    private List<EquipItemData> equipSellLis;                   //装备出售列表
    private List<EquipShardItemData> equipShardSellList;        //装备碎片出售列表
    private List<HeroItemData> heroSellList;                    //武将出售列表
    private List<PropsItemData> propsSellList;                  //道具出售列表
    private List<TreasureItemData> treasureSellList;            //法宝出售列表

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theItemSellUI;
    }

    protected override void OnLoad()
    {
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();

        // The table view asks these delegates for its row count and for each row's cell.
        selltableView.itemForRowAtIndexPath = GetSellCellItem;
        selltableView.numOfRows = SellCellItamNumOfRows;

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_Sell.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sell);
        UIManager.SetButtonEventHandler(button_Select.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Select);

        // Each sale response notification reruns RefreshItemSellList with the server payload.
        // Every registration here has a matching removal in OnRelease with the same handler, and
        // the two sets must stay in step.
        MessageController.Instance.AddNotification("SellEquipment", RefreshItemSellList);
        MessageController.Instance.AddNotification("SellEquipmentShard", RefreshItemSellList);
        MessageController.Instance.AddNotification("SellHero", RefreshItemSellList);
        MessageController.Instance.AddNotification("ItemSell", RefreshItemSellList);
        MessageController.Instance.AddNotification("SellTalisman", RefreshItemSellList);     //出售道具和法宝
        // Sent when star selection finishes; its payload carries the sellType and selectStar
        // entries read by ResponseSellByStarComplete.
        MessageController.Instance.AddNotification("SelectStarComplete", ResponseSellByStarComplete);

        base.OnLoad();
    }

    //初始化出售列表
    void InitSellList()
    {
        // Fetches a fresh sellable list for the current kind from its module. The table is
        // reloaded afterwards so that the row count and cells are requested again.
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                equipSellLis = equipsModule.GetEquipSellList();
                break;

            case EnumItemSellType.equipShard:
                equipShardSellList = equipsModule.GetEquipShardSellList();
                break;

            case EnumItemSellType.hero:
                heroSellList = heroModule.GetHeroSellList();
                break;

            case EnumItemSellType.prop:
                propsSellList = bagModule.GetPropsSellList();
                break;

            case EnumItemSellType.Treasure:
                treasureSellList = bagModule.GetTreasureSellList();
                break;
        }

        selltableView.ReloadData();
    }

    IListItem GetSellCellItem(TableView tableView, int index)
    {
        // A recycled cell is reused when one is available; otherwise a cell is built from the
        // template of the current kind.
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                if (item == null)
                {
                    item = tableView.CreateNewItem(equipItemTemplate) as ListItemBase;
                }
                // An index past the end of the list returns the cell without binding data, so a
                // recycled cell keeps what it showed before.
                if(index < equipSellLis.Count)
                {
                    EquipSellUICell equipSellUICell = item.GetComponent<EquipSellUICell>();
                        equipSellUICell.SetEquipSellUICellType(equipSellLis[index], EnumEquipSellUICellType.equipSell);
                }
                break;

            case EnumItemSellType.equipShard:
                if (item == null)
                {
                    item = tableView.CreateNewItem(equipShardItemTemplate) as ListItemBase;
                }
                if (index < equipShardSellList.Count)
                {
                    EquipShardSellUICell equipShardSellUICell = item.GetComponent<EquipShardSellUICell>();
                        equipShardSellUICell.Source = equipShardSellList[index]; 
                }
                break;

            case EnumItemSellType.hero:
                if (item == null)
                {
                    item = tableView.CreateNewItem(heroItemTemplate) as ListItemBase;
                }
                if (index < heroSellList.Count)
                {
                    HeroSellUICell heroSellUICell = item.GetComponent<HeroSellUICell>();
                        heroSellUICell.SetHeroSellUICellType(heroSellList[index], EnumHeroSellUICellType.heroSell);
                }
                break;

            case EnumItemSellType.prop:
                if (item == null)
                {
                    item = tableView.CreateNewItem(propsItemTemplate) as ListItemBase;
                }
                if (index < propsSellList.Count)
                {
                    BagPropsSellCellUI bagPropsSellCellUI = item.GetComponent<BagPropsSellCellUI>();
                        bagPropsSellCellUI.PropsSource = propsSellList[index]; 
                }
                break;

            case EnumItemSellType.Treasure:
                if (item == null)
                {
                    item = tableView.CreateNewItem(treasureItemTemplate) as ListItemBase;
                }
                if (index < treasureSellList.Count)
                {
                    BagTreasureSellCellUI bagTreasureSellCellUI = item.GetComponent<BagTreasureSellCellUI>();
                        bagTreasureSellCellUI.SetTreasureSellData(TreasureSellEnum.TreasureSell_Silver, treasureSellList[index]);
                }
                break;
        }
        return item;
    }

    /// <summary>
    /// A list that InitSellList has not filled yet counts as zero rows.
    /// </summary>
    int SellCellItamNumOfRows(TableView tablew)
    {
        int num = 0;
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                num = equipSellLis == null ? 0 : equipSellLis.Count;
                break;

            case EnumItemSellType.equipShard:
                num = equipShardSellList == null ? 0 : equipShardSellList.Count;
                break;

            case EnumItemSellType.hero:
                num = heroSellList == null ? 0 : heroSellList.Count;
                break;

            case EnumItemSellType.prop:
                num = propsSellList == null ? 0 : propsSellList.Count;
                break;

            case EnumItemSellType.Treasure:
                num = treasureSellList == null ? 0 : treasureSellList.Count;
                break;
        }
        return num;
    }

    protected override void SetUI(params object[] uiParams)
    {
        // Without parameters the method returns before base.SetUI, so itemSellType keeps its
        // previous value.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        // The first parameter is unboxed as an int and then cast to the sell kind.
        itemSellType = (EnumItemSellType)(int)uiParams[0];
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // A null notification means there is no server payload, so the prop branch skips
        // ResponsePropsSell and no sale tip is shown.
        RefreshItemSellList(null);

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        // Removes the six registrations made in OnLoad, using the same handlers.
        MessageController.Instance.RemoveNotification("SellEquipment", RefreshItemSellList);
        MessageController.Instance.RemoveNotification("SellEquipmentShard", RefreshItemSellList);
        MessageController.Instance.RemoveNotification("SellHero", RefreshItemSellList);
        MessageController.Instance.RemoveNotification("ItemSell", RefreshItemSellList);
        MessageController.Instance.RemoveNotification("SellTalisman", RefreshItemSellList);
        MessageController.Instance.RemoveNotification("SelectStarComplete", ResponseSellByStarComplete);
       
        base.OnRelease();
    }

    //刷新上次打开出售UI列表状态
    void RefreshItemSellList(Notification notify)
    {

        // The star select button is turned on first and then turned off again for shards, props
        // and treasures, so only equipment and heroes keep it.
        button_Select.gameObject.SetActive(true);

        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                // Clearing the module's picked ids drops the ids of items that were just sold, so
                // the screen restarts with nothing picked.
                equipsModule.sellEquipList.Clear();
                InitSellList();

                break;

            case EnumItemSellType.equipShard:
                equipsModule.sellEquipShardList.Clear();
                InitSellList();
                button_Select.gameObject.SetActive(false);
                break;

            case EnumItemSellType.hero:
                heroModule.sellHeroList.Clear();
                InitSellList();

                break;

            case EnumItemSellType.prop:
                // Only the prop branch passes the sale payload to the bag module, and it does so
                // before the list is reloaded.
                if (notify != null)
                {
                    Dictionary<string, object> notificationContent = notify.Content as Dictionary<string, object>;
                    bagModule.ResponsePropsSell(notificationContent);
                }

                bagModule.sellPropList.Clear();
                InitSellList();
                button_Select.gameObject.SetActive(false);    //道具和法宝不显示 按星选择出售
                break;

            case EnumItemSellType.Treasure:
                bagModule.sellTreasureList.Clear();
                InitSellList();
                button_Select.gameObject.SetActive(false);
                break;
        }

        // The picks were just cleared, so CalcSellList also produces zeros. ResponseSellShowMap
        // then shows a tip only when the payload carries a showMap.
        label_Num.text = "0";
        label_Silver.text = "0";
        CalcSellList();
        ResponseSellShowMap(notify);
    }

    //返回按钮
    void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Returns to the screen the items came from. Shards and treasures also pass which sub-list
        // that screen should open.
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI);
                break;
            case EnumItemSellType.equipShard:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUI, EnumEquipUIListType.equipSoulList);
                break;
            case EnumItemSellType.hero:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUI);
                break;
            
            case EnumItemSellType.prop:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI);
                break;

            case EnumItemSellType.Treasure:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI, EnumBagUIListType.Bag_TreasureList);
                break;
        }
    }

    //出售按钮
    void ButtonOnClick_Sell(ButtonScript obj, object args, object param1, object param2)
    {
        // Only sends the request; the list is refreshed later, when the matching sale notification
        // arrives.
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                equipsModule.SendSellEquipMessage();
                break;

            case EnumItemSellType.equipShard:
                equipsModule.SendSellEquipShardMessage();
                break;

            case EnumItemSellType.hero:
                heroModule.SendSellHeroMessage();
                break;

            case EnumItemSellType.prop:
                bagModule.SendPropsSellMessage();
                break;

            case EnumItemSellType.Treasure:
                bagModule.SendTreasureSellMessage();
                break;
        }
    }

    //计算出售列表
    public void CalcSellList()
    {
        // Totals the module's picked ids for the current kind: the count goes to label_Num and the
        // summed silver to label_Silver. Only sale price entries keyed to the silver property are
        // added, so other currencies are ignored.
        int silverTotalNum = 0;
        int itemListNum = 0;
        switch (itemSellType)
        {
            case EnumItemSellType.equip:
                itemListNum = equipsModule.sellEquipList.Count;
                for (int i = 0; i < itemListNum; i++)
                {
                    EquipItemData data = equipsModule.GetEquipItemData(equipsModule.sellEquipList[i]);
                    // Equipment uses its SellCost directly rather than a price table.
                    silverTotalNum += data.SellCost;
                }
               
                break;

            case EnumItemSellType.equipShard:
                itemListNum = equipsModule.sellEquipShardList.Count;
                for (int i = 0; i < itemListNum; i++)
                {
                    EquipShardItemData data = equipsModule.GetEquipShardItemData(equipsModule.sellEquipShardList[i]);
                    foreach (var item in data.equipmentComposePrototype.dicSalePrice)
                    {
                        if (item.Key == (int)EnumBaseProperties.Silver)
                        {
                            // The shard price is per piece, so it is multiplied by the stack
                            // count: a price of 50 with Num 3 adds 150.
                            silverTotalNum += item.Value * data.Num;
                        }

                    }
                   
                }
                break;

            case EnumItemSellType.hero:
                itemListNum = heroModule.sellHeroList.Count;
                for (int i = 0; i < itemListNum; i++)
                {
                    HeroItemData data = heroModule.GetHeroItemData(heroModule.sellHeroList[i]);
                   
                    foreach (var item in data.heroPrototype.dicSalePrice)
                    {
                        if (item.Key == (int)EnumBaseProperties.Silver)
                        {
                            // Each hero adds its silver price once, with no count multiplier.
                            silverTotalNum += item.Value;
                        }

                    }
                   
                }
                break;

            case EnumItemSellType.prop:
                itemListNum = bagModule.sellPropList.Count;
                for (int i = 0; i < itemListNum; i++)
                {
                    PropsItemData data = bagModule.GetPropsData(bagModule.sellPropList[i]);
                    foreach (var item in data.propsItemPrototype.dicSalePrice)
                    {
                        if (item.Key == (int)EnumBaseProperties.Silver)
                        {
                            // Props are multiplied by stack size in the same way as shards.
                            silverTotalNum += item.Value * data.ItemNum;
                        }
                    }
                    
                }
                break;

            case EnumItemSellType.Treasure:
                itemListNum = bagModule.sellTreasureList.Count;
                for (int i = 0; i < itemListNum; i++)
                {
                    TreasureItemData data = bagModule.GetTreasureData(bagModule.sellTreasureList[i]);
                    foreach (var item in data.talismanPrototype.dicSalePrice)
                    {
                        if (item.Key == (int)EnumBaseProperties.Silver)
                        {
                            silverTotalNum += item.Value;
                        }
                    }

                    // Treasures also return 15 silver per point of accumulated experience: a price
                    // of 100 with CumulativeExp 20 adds 100 + 300 = 400.
                    silverTotalNum += data.CumulativeExp * 15; 
                }
                break;
        }

        label_Num.text = string.Empty + itemListNum;
        label_Silver.text = string.Empty + silverTotalNum;
    }

    //按星出售按钮
    void ButtonOnClick_Select(ButtonScript obj, object args, object param1, object param2)
    {
        // Only equipment and heroes open the star selection screen. For other kinds the button is
        // hidden by RefreshItemSellList, and this handler does nothing.
        if (itemSellType == EnumItemSellType.equip)
        {
            //打开按星出售UI
			UIManager.Instance.OpenMutexUI(false, EnumUIType.theStarSellUI, StarSellEnum.StarSell_Equip);
        }
        else if(itemSellType == EnumItemSellType.hero)
        {
			UIManager.Instance.OpenMutexUI(false, EnumUIType.theStarSellUI, StarSellEnum.StarSell_Hero);
        }
    }

    //按星出售回调
    void ResponseSellByStarComplete(Notification notify)
    {
        // Without a sellType entry, the picks are left as they are and only the totals are
        // recalculated.
        if (notify["sellType"]!= null )
        {
            StarSellEnum starSellEnum = (StarSellEnum)(int)notify["sellType"];
            List<int> selectStarLis = notify["selectStar"] as List<int>;
            int index = 0;
            
            switch (starSellEnum)
            {
                case StarSellEnum.StarSell_Hero:

                    // Rebuilds the picks from scratch by adding each listed hero whose quality
                    // equals one of the chosen stars. heroSellList must already have been loaded
                    // by InitSellList for the hero kind.
                    heroModule.sellHeroList.Clear();
                    for (int i = 0; i < heroSellList.Count; i++)
                    {
                        for (int j =0; j < selectStarLis.Count; j++)
                        {
                            if (selectStarLis[j] == heroSellList[i].heroPrototype.Quality)
                            {
                                heroModule.sellHeroList.Add(heroSellList[i].HeroId);
                            }
                        }
                    }

                    // Only cells currently built under the panel are updated. All of them are
                    // unchecked first, then each is checked against the chosen stars.
                    HeroSellUICell[] heroSellUICell = panel_SellList.GetComponentsInChildren<HeroSellUICell>();
                    for (int i = 0; i < heroSellUICell.Length; i++)
                    {
                        heroSellUICell[i].SetDisableCheck();
                    }

                    long sellIndexHero = 0;
                    for (int i = 0; i < heroSellUICell.Length; i++) 
                    {
                        for (int j = 0; j < selectStarLis.Count; j++)
                        {
                            index = selectStarLis[j];
                            // Stops at the first chosen star that the cell accepts.
                            if (heroSellUICell[i].SetStarCheck(index, out sellIndexHero))
                            {
                                break;
                            }
                        }
                    }

                    break;

                case StarSellEnum.StarSell_Equip:
                    // Same rebuild as for heroes, matching equipment quality against equipSellLis.
                    equipsModule.sellEquipList.Clear();
                    for (int i = 0; i < equipSellLis.Count; i++)
                    {
                        for (int j = 0; j < selectStarLis.Count; j++)
                        {
                            if (selectStarLis[j] == equipSellLis[i].equipmentPrototype.Quality)
                            {
                                equipsModule.sellEquipList.Add(equipSellLis[i].EquipId);
                            }
                        }
                    }


                    EquipSellUICell[] equipSellUICell = panel_SellList.GetComponentsInChildren<EquipSellUICell>();
                    for (int i = 0; i < equipSellUICell.Length; i++)
                    {
                        equipSellUICell[i].SetDisableCheck();
                    }

                    long sellIndexEquip = 0;
                    for (int i = 0; i < equipSellUICell.Length; i++)
                    {
                        for (int j = 0; j < selectStarLis.Count; j++)
                        {
                            index = selectStarLis[j];
                            if (equipSellUICell[i].SetStarCheck(index, out sellIndexEquip))
                            {
                                break;
                            }
                        }
                    }

                    break;
            }
        }

        // Runs in every case so that the labels match the rebuilt picks.
        CalcSellList();
    }

    //出售按钮回调处理
    void ResponseSellShowMap(Notification notify)
    {
        // Shows a tip only when the payload has a non-empty showMap list. Only its first entry is
        // read, and that entry's num fills language text 1000303.
        if (notify != null && notify.Content != null)
        {
            Dictionary<string, object> notificationContent = notify.Content as Dictionary<string, object>;
            if (notificationContent.ContainsKey("showMap"))
            {
                List<object> showMapLis = notificationContent["showMap"] as List<object>;

                if (showMapLis.Count > 0)
                {
                    Dictionary<string, object> goodBean = showMapLis[0] as Dictionary<string, object>;
                    GoodsBean data = GoodsBean.GetGoodsBean(goodBean);

                    string tips = string.Format(LanguageManager.Instance.GetText(1000303), data.num);
                    UIManager.Instance.OpenMessageTips(tips);
                }
            }
        }
    }


}
