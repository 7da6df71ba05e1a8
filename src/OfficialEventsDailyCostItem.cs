/*
 * Shows one row of the daily spending screen. The parent calls InitData with the row's parsed
 * entry. Start then loads the goods cell prefab, wires the claim button, stores the module's
 * officialDailyCostData and draws the row. show picks one of three button states and rebuilds the
 * reward icons. Refresh repeats show after the parent has stored new data.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialEventsDailyCostItem : MonoBehaviour
{

    public UIButton BtnGet;
    public GameObject BtnCantGet;
    public GameObject BtnAlreadyGet;
    public GameObject ListParent;
    public UILabel LblMoney;
    OfficialEventsDailyCostItemData itemData;

    OfficialEventsDailyCostData rechargeData;

    GameObject goodsCellPrefab;
    void Start()
    {
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(BtnGet.gameObject, EnumButtonEvent.OnClick, BtnGet_Click);
        rechargeData =  ModuleManager.Instance.GetModule<OfficialEventsModule>().officialDailyCostData;
        show();
    }

    //界面加载的时候赋值
    public void InitData(OfficialEventsDailyCostItemData data)
    {
        itemData = data;
    }

    public void Refresh()
    {
        show();
    }

    void show()
    {
        // The check order matters: not having spent enough comes first, then already claimed,
        // otherwise claimable. For example, a TotalCost of 80 against a Gold of 100 shows the
        // can't-get button even if the Id is in RewardList.
        if (rechargeData.TotalCost < itemData.Gold)
        {
            BtnCantGet.gameObject.SetActive(true);
            BtnAlreadyGet.gameObject.SetActive(false);
            BtnGet.gameObject.SetActive(false);
        }
        else if (rechargeData.RewardList.Contains(itemData.Id))
        {
            BtnCantGet.gameObject.SetActive(false);
            BtnAlreadyGet.gameObject.SetActive(true);
            BtnGet.gameObject.SetActive(false);
        }
        else
        {
            BtnCantGet.gameObject.SetActive(false);
            BtnAlreadyGet.gameObject.SetActive(false);
            BtnGet.gameObject.SetActive(true);
        } 
        LblMoney.text = itemData.Gold + "";
        //先清空格子
        foreach (Transform t in ListParent.transform)
        {
            Destroy(t.gameObject);
        }
        int x = 0;
        foreach (KeyValuePair<int, int> item in itemData.RewardDict)
        {
            BasePrototype proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(item.Key);
            GameObject goodsCellGo = NGUITools.AddChild(ListParent, goodsCellPrefab);
            goodsCellGo.GetComponent<GoodsCell>().SetGoodsCellData(proto.PrototypeId, proto.BackIcon1, proto.Icon,
                item.Value + "", Utilities.GetQualityColorStr(proto.Quality) + proto.Name,EnumGoodsCellNumPos.Right, false, false, -1, true);
            // Cells are spaced 50 units apart from x = -60, the same layout the gift rows use.
            goodsCellGo.transform.localPosition = new Vector3(-60 + x * 50, 0, 0);
            x++;
        }
    }


    void BtnGet_Click(ButtonScript obj, object args, object param1, object param2)
    {
        Notification n = new Notification("EventDailyExpenseGetReward", this);
        n["notification_connect_ui"] = true;
        // Only the row's pid goes with the request. The parent screen's get-reward handler stores
        // the result and refreshes the rows.
        n["pid"] = itemData.Id; 
        n.Send(true);
    }
}
