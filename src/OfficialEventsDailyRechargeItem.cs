/*
 * Shows one daily-recharge reward row: the required amount, the reward goods, and which of three
 * buttons (claim, can't claim yet, already claimed) is visible. Start loads the goods-cell prefab,
 * wires the claim button, reads the shared daily-recharge data from OfficialEventsModule and draws
 * the row. InitData must be called before Start runs, because show reads itemData. Refresh redraws
 * the row from the same shared data after it changes. The claim click only sends a request
 * notification; the row changes when Refresh is called again.
 */
using UnityEngine;

/// <summary>
/// 每日充值单元格
/// </summary>
public class OfficialEventsDailyRechargeItem : MonoBehaviour {

    public UIButton BtnGet;                                     //領取按鈕
    public GameObject BtnCantGet;                               //不可領取，前往按鈕
    public GameObject BtnAlreadyGet;                            //已領取
    public GameObject ListParent;                               //放物品的容器
    public UILabel LblMoney;                                    //钱数

    /// <summary>
    /// Row data given through InitData; its Id is sent when claiming and checked against the
    /// claimed list.
    /// </summary>
    private OfficialEventsDailyRechargeItemData itemData;                                       //data
    private OfficialEventsDailyRechargeData OfficialEventsDailyRechargeData;
    private GameObject goodsCellPrefab;

    private void Start() {
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(BtnGet.gameObject, EnumButtonEvent.OnClick, BtnGet_Click);
        // Module-wide recharge state: the running total and the ids already claimed, shared by
        // every row.
        OfficialEventsDailyRechargeData = ModuleManager.Instance.GetModule<OfficialEventsModule>().officialDailyRechargeData;
        show();
    }


    /// <summary>
    /// 獲取按鈕點擊
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void BtnGet_Click(ButtonScript obj, object args, object param1, object param2) {
        //请求获取奖励接口
        Notification note = new Notification("EventPayEveryDayGetReward",this);
        note["notification_connect_ui"] = true;
        // The row's Id tells the handler which reward to grant.
        note["pid"] = itemData.Id;
        note.Send();
    }

    /// <summary>
    /// 传入数据
    /// </summary>
    /// <param name="data"></param>
    public void InitData(OfficialEventsDailyRechargeItemData data) {
        this.itemData = data;
    }

    /// <summary>
    /// 刷新按钮
    /// </summary>
    public void Refresh() {
        show();
    }


    /// <summary>
    /// 显示
    /// </summary>
    private void show() {
        // The amount check comes first, so a row whose amount is not yet reached shows "can't
        // claim" even if its Id is in the claimed list.
        if (OfficialEventsDailyRechargeData.TotalRecharge < itemData.Gold) {   //金额不足
            BtnCantGet.gameObject.SetActive(true);
            BtnAlreadyGet.gameObject.SetActive(false);
            BtnGet.gameObject.SetActive(false);
        } else {
            if(OfficialEventsDailyRechargeData.RewardList.Contains(itemData.Id)) { //先判断是否已领取
                BtnCantGet.gameObject.SetActive(false);
                BtnAlreadyGet.gameObject.SetActive(true);
                BtnGet.gameObject.SetActive(false);
            } else {                        //再判断是否可领取
                BtnCantGet.gameObject.SetActive(false);
                BtnAlreadyGet.gameObject.SetActive(false);
                BtnGet.gameObject.SetActive(true);
            }
        }
        LblMoney.text = itemData.Gold.ToString();

        // Old goods cells are removed before rebuilding, so repeated Refresh calls do not stack
        // duplicates; Destroy takes effect at the end of the frame.
        foreach (Transform child in ListParent.transform) {
            GameObject.Destroy(child.gameObject);
        }
        //掉落
        int i = 0;
        // Each dictionary entry is a prototype id mapped to a count; the count is shown on the
        // right of the cell.
        foreach (var reward in itemData.RewardDict) {
            BasePrototype temPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(reward.Key);
            GameObject obj = NGUITools.AddChild(ListParent, goodsCellPrefab);
            obj.GetComponent<GoodsCell>().SetGoodsCellData(temPrototype.PrototypeId, temPrototype.BackIcon1, temPrototype.Icon, reward.Value.ToString(), Utilities.GetQualityColorStr(temPrototype.Quality) + temPrototype.Name, EnumGoodsCellNumPos.Right);
            //根据奖励数量及起始offset来确定格子位置
            obj.transform.localPosition = new Vector3(-60 + i * 50, 0, 0);
            // Cells are spaced 50 apart from -60, e.g. the third reward (i = 2) sits at x = 40.
            i++;
        }
    }
}
