/*
 * Shows the top-up reward event: start and end time, the player's top-up total, and a scrolling
 * list with one OfficialEventsPayUICell per reward tier. OnLoadData first draws whatever itemList
 * holds, which is nothing on the first open, and then sends an "eventGetPayData" request.
 * ResponseGetList rebuilds itemList from the reply's "chargeGiftList" and redraws. show resets the
 * panel to the position and clip range captured in OnLoad before adding cells, then scrolls to the
 * first unclaimed tier. Each cell works out its own claim state from the shared pay data and sends
 * its own claim request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class OfficialEventsPayUI : BaseUI
{

    public UILabel label_StartTime;//充值统计活动 开始时间
    public UILabel label_EndTime;//充值统计活动 结束时间
    public UILabel label_Money;//充值统计活动 统计金额发布时间
    public UIDraggablePanel cellPanel;

    public UIButton botton_Chongzhi;

    private GameObject prefab;

    /// <summary>
    /// Panel position and clip range as laid out when the UI loads, captured once in OnLoad so
    /// ClearList can undo any scrolling.
    /// </summary>
    private Vector3 offsetDraggablePanelPosition;
    private Vector4 offsetDraggablePanelClipRange;

    private OfficialEventsModule officialEventsModule;
    private OfficialEventsPayData officialEventsPayData;

    /// <summary>
    /// Reward tiers from the latest reply; null until the first ResponseGetList, and while null
    /// setCellPanel adds no cells.
    /// </summary>
    private List<ChargeGiftItemData> itemList;


    #region 基类方法
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsPayUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        officialEventsPayData = officialEventsModule.officialEventsPayData;

        prefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChongZhiSongLiUICell") as GameObject;


        UIManager.SetButtonEventHandler(botton_Chongzhi.gameObject, EnumButtonEvent.OnClick, BtnRecharge_Click, null, null);
        // Both handlers are removed in OnRelease. "ui_fresh_event_pay" redraws from the cached
        // list and data without sending a new request.
        MessageController.Instance.AddNotification("ui_fresh_event_pay", freshUI);
        MessageController.Instance.AddNotification("eventGetPayData", ResponseGetList);

        offsetDraggablePanelPosition = cellPanel.transform.localPosition;
        offsetDraggablePanelClipRange = cellPanel.transform.GetComponent<UIPanel>().clipRange;
        base.OnLoad();
    }

    void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        rechargeModule.SendRechargeInfoDataMessage(true);

    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        // show runs before the request so labels and any cached list appear at once; the reply
        // redraws them.
        show();
        getList();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_fresh_event_pay", freshUI);
        MessageController.Instance.RemoveNotification("eventGetPayData", ResponseGetList);
        base.OnRelease();
    }


    void freshUI(Notification notify)
    {
        show();
    }

    public void show()
    {
        label_Money.text = string.Empty + officialEventsPayData.PayTotal;
        // Server time values are turned into DateTime by GameTimeManager and printed down to the
        // minute.
        DateTime startDateTime = GameTimeManager.Instance.getDateTime(officialEventsPayData.StartTime);
        DateTime endDateTime = GameTimeManager.Instance.getDateTime(officialEventsPayData.EndTime);
        label_StartTime.text = string.Format("{0:yyyy年MM月dd HH:mm}", startDateTime);
        label_EndTime.text = string.Format("{0:yyyy年MM月dd HH:mm}", endDateTime);
        // Clearing first resets scrolling, so the offset worked out in setCellPanel is applied to
        // the original panel position.
        ClearList();
        setCellPanel();
    }

    /// <summary>
    /// 消息格式：
    /// 消息类型	MessageType.Request
    /// 请求名称	ActionName.GetEvent（未处理）
    /// 请求参数	type，类型 如“payBackList”（未处理）	
    /// </summary>
    private void getList()
    {
        // The reply is handled by ResponseGetList, which is subscribed under this same
        // notification name.
        Notification notify = new Notification("eventGetPayData", this, null);
        notify["notification_connect_ui"] = true;
        notify.Send();
    }

    /// <summary>
    /// 设置列表面板
    /// </summary>
    private void setCellPanel()
    {
        bool isFrist = false;
        Vector3 fristPosition = Vector3.zero;
        int num = 0;
        if (itemList != null && itemList.Count > 0)
        {
            // Cells are laid top to bottom, 95 apart from y 60: index 0 at 60, index 1 at -35,
            // index 2 at -130.
            float hy = 60f;

            int id = 0;
            foreach (ChargeGiftItemData data in itemList)
            {
                GameObject cell = NGUITools.AddChild(cellPanel.gameObject, prefab);
                OfficialEventsPayUICell script = cell.GetComponent<OfficialEventsPayUICell>();
                if (script != null)
                {
                    script.setData(data);
                }
                cell.transform.localPosition = new Vector3(0f, hy - 95 * id, 0f);

                // Only the first tier that the module does not report as claimed is recorded. A
                // tier whose amount is not yet reached also counts as unclaimed here.
                if (!isFrist)
                {
                    if (!officialEventsModule.isRewardPay(data.PrototypeId))
                    {
                        //设置初始化面板
                        isFrist = true;
                        fristPosition = cell.transform.localPosition;
                        num = id;
                    }
                }
                id++;
            }

            //剩余未领取的，拖动列表
            if (isFrist && num > 0)
            {
                // Scrolls only when that tier is not the first row. For example, a first unclaimed
                // tier at index 2 (y -130) raises the panel's y by 130. If every tier is claimed,
                // the panel stays at its reset position.
                Vector3 off = cellPanel.transform.localPosition;
                fristPosition = new Vector3(off.x, off.y - fristPosition.y, off.z);
                cellPanel.SetDragPanelPos(fristPosition);
            }

        }
    }


    /// <summary>
    /// 清除列表面板
    /// </summary>
    public void ClearList()
    {
        // Every child of the panel is destroyed, not only cells. Drag amount, position and clip
        // range then go back to the values captured in OnLoad.
        foreach (Transform child in cellPanel.transform)
        {
            Destroy(child.gameObject);
        }
        cellPanel.SetDragAmount(0f, 0f, false);
        cellPanel.transform.localPosition = offsetDraggablePanelPosition;
        cellPanel.transform.GetComponent<UIPanel>().clipRange = offsetDraggablePanelClipRange;
    }

    /// <summary>
    /// 消息格式：
    /// 消息类型	ResponseType.SC
    /// 响应1	返回码 code
    /// 响应2	-- type，类型 如“payBackList”
    /// 响应3	list，返回列表
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseGetList(Notification notify)
    {
        // Each reply replaces the list. If the reply has no "chargeGiftList", the list stays empty
        // and show draws no cells.
        itemList = new List<ChargeGiftItemData>();
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        if (dic.ContainsKey("chargeGiftList"))
        {
            List<object> list = dic["chargeGiftList"] as List<object>;
            foreach (object obj in list)
            {
                Dictionary<string, object> jd = obj as Dictionary<string, object>;
                // Each element is read as a dictionary and handed to ChargeGiftItemData to parse.
                ChargeGiftItemData item = new ChargeGiftItemData(jd);
                itemList.Add(item);
            }
        }
        show();
    }
    #endregion
}


public class ChargeGiftItemData
{
    public ChargeGiftItemData(Dictionary<string, object> jd)
    {
        // Each field is set only when its key is present, so a missing key leaves 0 or null.
        // Numbers go through ToString and Int32.Parse, so a non-numeric value throws
        // FormatException.
        if (jd.ContainsKey("pid"))
        {
            PrototypeId = Int32.Parse(jd["pid"].ToString());
        }
        if (jd.ContainsKey("name"))
        {
            Name = jd["name"].ToString();
        }
        if (jd.ContainsKey("gold"))
        {
            Gold = Int32.Parse(jd["gold"].ToString());
        }
        if (jd.ContainsKey("rewardValues"))
        {
            Reward = new Dictionary<int, int>();
            // rewardValues is a comma-separated list of itemId=count pairs: "1001=5,1002=3" gives
            // {1001: 5, 1002: 3}. A repeated item id makes Dictionary.Add throw, and a pair
            // without '=' throws when s[1] is read.
            string[] itemSplit = jd["rewardValues"].ToString().Split(',');
            foreach (string itemsplit in itemSplit)
            {
                string[] s = itemsplit.Split('=');
                Reward.Add(Int32.Parse(s[0]), Int32.Parse(s[1]));
            }
        }
    }

    public int PrototypeId { get; set; }
    public string Name { get; set; }
    public int Gold { get; set; }
    public Dictionary<int, int> Reward { get; set; }
}

/// <summary>
/// One reward tier row: it shows the required total, the reward items in a horizontally draggable
/// strip, and exactly one of three claim buttons.
/// </summary>
public class OfficialEventsPayUICell : MonoBehaviour
{

    #region 组件定义
    public UILabel Label_Gold;
    public UIButton Button_Reward;
    public UIButton Button_AlreadyReward;
    public UIButton Button_CantReward;
    public UISprite Button_Sprite;
    public Transform CellPanel;


    #endregion

    #region 私有变量定义


    private ChargeGiftItemData chargeGiftPrototype;

    private OfficialEventsModule officialEventsModule;
    private GameObject goodsCellPrefab;

    /// <summary>
    /// Direction of the last horizontal drag larger than 1 unit. OnPress uses it to decide whether
    /// to snap to the end of the strip.
    /// </summary>
    private bool isDragLeft;

    #endregion




    #region 



    //美术资源定义
    string strCanReward = "Button|lebel_82";
    string strCantReward = "Item_01|label_12";
    string strAlready = "Button|lebel_361";


    #endregion




    #region MyRegion
    private void Awake()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        // Prefab loading and the claim button handler are set up when the row is created, before
        // setPanel calls setData.
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongZhiGoodsCell") as GameObject;

        //领取按钮
        UIManager.SetButtonEventHandler(Button_Reward.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Reward, null, null);
    }

    /// <summary>
    /// 设置数据接口
    /// </summary>
    /// <param name="chargeGiftPrototype"></param>
    public void setData(ChargeGiftItemData chargeGiftPrototype)
    {
        this.chargeGiftPrototype = chargeGiftPrototype;
        show();
    }

    private void show()
    {
        Label_Gold.text = string.Empty + chargeGiftPrototype.Gold;

        //不可领取底色
        if (officialEventsModule.officialEventsPayData.PayTotal < chargeGiftPrototype.Gold)
        {
            // A total below the tier amount shows the cannot-claim button even if the tier is
            // marked claimed, because this check comes first.
            Button_Reward.gameObject.SetActive(false);
            Button_AlreadyReward.gameObject.SetActive(false);
            Button_CantReward.gameObject.SetActive(true);
        }
        //已经领取的
        else if (officialEventsModule.isRewardPay(chargeGiftPrototype.PrototypeId))
        {
            // Amount reached and already claimed.
            Button_Reward.gameObject.SetActive(false);
            Button_AlreadyReward.gameObject.SetActive(true);
            Button_CantReward.gameObject.SetActive(false);
        }
        //可以领取
        else
        {
            // Amount reached and not yet claimed, so only the claim button is shown.
            Button_Reward.gameObject.SetActive(true);
            Button_AlreadyReward.gameObject.SetActive(false);
            Button_CantReward.gameObject.SetActive(false);
        }

        setGoodsList();


    }

    /// <summary>
    /// 设置物品列表
    /// </summary>
    private void setGoodsList()
    {

        int i = 0;
        int hx = -60;
        BasePrototype prototype = null;

        foreach (KeyValuePair<int, int> kvp in chargeGiftPrototype.Reward)
        {
            // Items are placed 50 apart from x -60: -60, -10, 40, 90. OnPress treats four items as
            // fitting without scrolling.
            hx = -60 + 50 * i;
            prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(kvp.Key);
            GameObject item2 = NGUITools.AddChild(CellPanel.gameObject, goodsCellPrefab);
            item2.GetComponent<GoodsCell>().SetGoodsCellData(
                kvp.Key,
                prototype.BackIcon1,
                prototype.Icon,
                string.Empty + kvp.Value,
                Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name,
                EnumGoodsCellNumPos.Right,
                false,
                false,
                prototype.Quality,
                true);//显示提示
            item2.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);//调整大小
            item2.transform.localPosition = new Vector3((float)hx, 0f, 0f);
            i++;
        }
    }

    /// <summary>
    /// 领取按钮响应
    /// </summary>
    private void ButtonOnClick_Reward(ButtonScript obj, object args, object param1, object param2)
    {
        //未达到充值金额
        if (officialEventsModule.officialEventsPayData.PayTotal < chargeGiftPrototype.Gold)
        {
            // The same two checks as show guard the click, so the request is sent only for a
            // reached, unclaimed tier.
            return;
        }

        //已经领取的
        if (officialEventsModule.isRewardPay(chargeGiftPrototype.PrototypeId))
        {
            return;
        }

        officialEventsModule.SendEventPayRewardMessage(chargeGiftPrototype.PrototypeId);
    }

    /// <summary>
    /// 拖动接口
    /// </summary>
    /// <param name="delta"></param>
    private void OnDrag(Vector2 delta)
    {
        // The drag delta is scaled by a global factor. Moves of 1 unit or less on x are ignored
        // and leave the direction unchanged.
        Vector2 fdelta = delta * Game.Instance.dragDeltaOff;

        //右动   判断左右方向
        if (fdelta.x > 1f)
        {
            isDragLeft = false;
        }
        else if (fdelta.x < -1f)//左动
        {
            isDragLeft = true;
        }

        //拖动屏幕是否有效果
        if (fdelta.x > 1f || fdelta.x < -1f)
        {
            float to = CellPanel.localPosition.x + fdelta.x;

            CellPanel.localPosition = new Vector3(to, CellPanel.localPosition.y, CellPanel.localPosition.z);
        }
    }

    /// <summary>
    /// 鼠标 触屏 操作方法
    /// </summary>
    /// <param name="isPressed"></param>
    private void OnPress(bool isPressed)
    {
        // On press, any running tween stops. On release, x at or right of 0 snaps back to 0, and
        // four or fewer items also snap to 0. Otherwise x is negative and the bound is positive,
        // so only a last drag to the left matters, and it snaps to -(count-4)*50, for example -100
        // for 6 items. After a rightward last drag the strip stays where it was released.
        Vector3 off = CellPanel.localPosition;
        //按下
        if (isPressed)
            iTween.Stop(CellPanel.gameObject);
        else if (off.x >= 0f)
            iTween.MoveTo(CellPanel.gameObject, iTween.Hash("position", new Vector3(0f, 0f, 0f), "islocal", true, "delay", 0, "time", 1.0f));
        else if (CellPanel.childCount <= 4)
            iTween.MoveTo(CellPanel.gameObject, iTween.Hash("position", new Vector3(0f, 0f, 0f), "islocal", true, "delay", 0, "time", 1.0f));
        else if (off.x <= CellPanel.childCount * 50 && isDragLeft)
            iTween.MoveTo(CellPanel.gameObject, iTween.Hash("position", new Vector3((float)(-(CellPanel.childCount - 4) * 50), 0f, 0f), "islocal", true, "delay", 0, "time", 1.0f));
    }
    #endregion
}
