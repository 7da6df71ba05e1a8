/*
 * Shows one spend-reward tier: the spending threshold, a row of reward goods, and one of three
 * buttons (claim, claimed, not reached). setData stores the tier and redraws it, choosing the
 * button from the module's running expense total and its claimed check. The goods row can be
 * dragged sideways; OnDrag moves it and records the last direction, and OnPress on release tweens
 * it back within bounds with iTween. The claim click repeats the threshold and claimed checks
 * before sending the request.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 消费豪礼单元格
/// </summary>
public class OfficialEventsExpenseUICell : MonoBehaviour {

    public UILabel Label_Gold;                 //条件金额显示
    public UIButton Button_Reward;             //领取按钮
    public UIButton Button_AlreadyReward;       //已领取按钮
    public UIButton Button_CantReward;         //不可领取按钮
    public UISprite Button_Sprite;              //领奖按钮背景图片
    public Transform CellPanel;                //面板

    private ConsumeGiftItemData consumeGiftPrototype;
    private OfficialEventsModule officialEventsModule;
    private GameObject goodsCellPrefab;

    /// <summary>
    /// Direction of the last drag that moved more than 1 unit; read on release to decide the snap.
    /// </summary>
    private bool isDragLeft;

    //开始
    private void Awake() {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(Button_Reward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Reward);
    }

    public void setData(ConsumeGiftItemData consumeGiftPrototype) {
        this.consumeGiftPrototype = consumeGiftPrototype;
        show();
    }

    //普通显示
    private void show() {
        Label_Gold.text = string.Empty + consumeGiftPrototype.Gold;
        // The total is checked first, so a tier below the threshold shows "not reached" whatever
        // its claimed state.
        if (officialEventsModule.officialEventsExpenseData.ExpenseTotal < consumeGiftPrototype.Gold) {   //总消费yuan不足给予奖励的标准
            Button_Reward.gameObject.SetActive(false);
            Button_AlreadyReward.gameObject.SetActive(false);
            Button_CantReward.gameObject.SetActive(true);
        } else {                      //总消费yuan足够奖励的标准
            if (officialEventsModule.isRewardExpense(consumeGiftPrototype.PrototypeId)) {       //已经领取
                Button_Reward.gameObject.SetActive(false);
                Button_AlreadyReward.gameObject.SetActive(true);
                Button_CantReward.gameObject.SetActive(false);
            } else {                    //尚未领取
                Button_Reward.gameObject.SetActive(true);
                Button_AlreadyReward.gameObject.SetActive(false);
                Button_CantReward.gameObject.SetActive(false);
            }

        }
        setGoodsList();
    }

    //显示物品
    private void setGoodsList() {
        int index = 0;
        int startX = -60;
        BasePrototype p = null;
        foreach (KeyValuePair<int, int> reward in consumeGiftPrototype.Reward) {
            // Cells are 50 apart from x = -60, e.g. the fourth reward (index 3) sits at x = 90.
            startX = -60 + 50 * index;
            p = PrototypeManager.Instance.GetPrototype<BasePrototype>(reward.Key);
            GameObject goCell = NGUITools.AddChild(CellPanel.gameObject, goodsCellPrefab);
            var script = goCell.GetComponent<GoodsCell>();
            script.SetGoodsCellData(reward.Key, p.BackIcon1, p.Icon, string.Empty+reward.Value, Utilities.GetQualityColorStr(p.Quality) + p.Name, EnumGoodsCellNumPos.Right, false, false, p.Quality);
            goCell.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            goCell.transform.localPosition = new UnityEngine.Vector3(startX, 2, 0);
            index++;
        }
    }

    //领取
    private void ButtonOnClick_Reward(ButtonScript obj, object args, object param1, object param2) {
        // Guards against a click arriving when the tier is not reached or already claimed.
        if (officialEventsModule.officialEventsExpenseData.ExpenseTotal < consumeGiftPrototype.Gold || officialEventsModule.isRewardExpense(consumeGiftPrototype.PrototypeId)) {
            return;
        }
        //领取
        officialEventsModule.SendEventExpenseRewardMessage(consumeGiftPrototype.PrototypeId);
    }

    //拖动
    private void OnDrag(Vector2 delta) {
        // Drag delta is scaled by the game-wide drag factor; moves of 1 unit or less are ignored
        // and leave isDragLeft unchanged.
        Vector2 move = delta * Game.Instance.dragDeltaOff;
        if (move.x > 1) {
            isDragLeft = false;
        } else if (move.x < -1) {
            isDragLeft = true;
        }

        if (move.x > 1 || move.x < -1) {
            float x = CellPanel.localPosition.x + move.x;

            CellPanel.localPosition = new Vector3(x, CellPanel.localPosition.y, CellPanel.localPosition.z);
        }
    }

    //拖动松开
    private void OnPress(bool isPressed) {
        Vector3 initpos = CellPanel.localPosition;

        // Pressing stops any running tween so the row doesn't fight the finger.
        if (isPressed) { // 当鼠标按下，则停止所有的过渡行为
            iTween.Stop(CellPanel.gameObject);
        } else {
            // Dragged past the left start (x at or above 0): slide back to 0 over one second.
            if (initpos.x >= 0) {       //拉到顶点返回原处
                iTween.MoveTo(CellPanel.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "islocal", true, "delay", 0, "time", 1f));
            } else {                    //普通会动
                // With four or fewer cells the row is always slid back to 0.
                if (CellPanel.childCount <= 4) {
                    iTween.MoveTo(CellPanel.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "islocal", true, "delay", 0, "time", 1f));
                } else {
                    // With more cells and the last drag to the left, the row snaps to -(n - 4) *
                    // 50, e.g. 6 cells give x = -100; otherwise it stays where released.
                    if (initpos.x <= CellPanel.childCount * 50 && isDragLeft) {         //拉到底部返回原处
                        iTween.MoveTo(CellPanel.gameObject, iTween.Hash("position", new Vector3(-(CellPanel.childCount - 4) * 50, 0, 0), "islocal", true, "delay", 0, "time", 1f));
                    }
                }
            }
        }
    }
}
