/*
 * One row of the VIP discount shop. InitData stores the row's data; Start then wires the buy
 * button, loads the goods-cell prefab and draws the row. Refresh redraws it when the bought list
 * changes. Buying checks VIP level and gold before sending a purchase request through
 * OfficialEventsModule.
 */
using UnityEngine;

public class OfficialEventsVipDiscountShopItem : MonoBehaviour {
    public UILabel LblNowPrice;
    public UILabel LblOldPrice;
    public UILabel LblLevel;
    public GameObject ListParent;
    public UIButton BtnBuy;
    public UISprite SpAlreadyBuy;

    OfficialEventsVipDiscountShopItemData itemData;
    OfficialEventsModule eventsModule;
    GameObject goodsCellPrefab;

    // Use this for initialization
    void Start () {
        // show reads itemData, so InitData must already have run; the list screen calls it right
        // after adding the row, before Start.
        UIManager.SetButtonEventHandler(BtnBuy.gameObject, EnumButtonEvent.OnClick, BtnBuy_Click, null, null);
        eventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        show();
    }
    private void BtnBuy_Click(ButtonScript obj, object args, object param1, object param2) {
         int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
         // Too low a VIP level opens the not-enough-level UI, and too little gold opens recharge;
         // only when both checks pass is the request sent.
         if (vipLevel < itemData.VipLevel) {
             UIManager.Instance.OpenMutexUI(false, EnumUIType.theOfficialEventsVipDiscountShopNotEnoughLevel);
             return;
         }
         int gold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
         if (gold < itemData.NowPrice) {
             RechargeModule.OpenRechargeUI();
             return;
         }
        // Type 1 with this row's id buys it; the list screen's initial load sends type 0.
        eventsModule.SendGetVipDiscountShopInfo(1, itemData.Id);
    }	

    public void Refresh() {
        show();
    }

    public void InitData(OfficialEventsVipDiscountShopItemData data) {
        itemData = data;
    }

    private void show(){
        LblNowPrice.text = itemData.NowPrice.ToString();
        LblOldPrice.text = itemData.OldPrice.ToString();
        LblLevel.text = itemData.VipLevel.ToString();
        BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(itemData.ItemId);
        // The item's goods cell is placed at x = -58 inside ListParent.
        GameObject go = NGUITools.AddChild(ListParent, goodsCellPrefab);
        go.GetComponent<GoodsCell>().SetGoodsCellData(itemData.ItemId, basePrototype.BackIcon1, basePrototype.Icon, itemData.ItemNum.ToString(), Utilities.GetQualityColorStr(basePrototype.Quality) + basePrototype.Name, EnumGoodsCellNumPos.Right, false, false, -1, true);
        go.transform.localPosition = new Vector3(-58, 0, 0);
        // Rows whose id is in the module's BuyList swap the buy button for the already-bought
        // sprite.
        if(eventsModule.officialEventsVipDiscountShopData.BuyList.Contains(itemData.Id)){
            BtnBuy.gameObject.SetActive(false);
            SpAlreadyBuy.gameObject.SetActive(true);
        }
        else {
            BtnBuy.gameObject.SetActive(true);
            SpAlreadyBuy.gameObject.SetActive(false);
        }
    }

}
