/*
 * Shows the recharge-reward event: three selectable tiers, each with a required amount, a picture
 * and a reward grid, plus a one-time "first" claim button and an end countdown. OnLoadData asks
 * for the tier list with an "eventGetDrawPayData" notification; ResponseGetList builds itemList
 * from the reply and calls show, which until then returns early. The checkboxes set curCard and
 * redraw; the draw and claim buttons send requests through OfficialEventsModule, and the two
 * refresh notifications redraw from the module's shared pay data. OnLoad records the grid panel's
 * start position and clip range so each redraw can reset scrolling before new cells are added.
 * ChargeActiveItemData turns one reply entry into typed fields.
 */
using System;
using UnityEngine;


/// <summary>
/// 充值奖励
/// </summary>
public class OfficialEventsDrawPayUI : BaseUI
{
 
    public UILabel label_EndTime;
    public UILabel Label_RMB;
    public UICheckbox Checkbox_01;
    public UICheckbox Checkbox_02;
    public UICheckbox Checkbox_03;
    public UIButton Button_ChongZhi;
    public UIButton Button_ChouJiang;
    public UIButton Button_LingQu;
    public UIButton Button_YiLingQu;
    public UIButton Button_BuKeLingQu;
    public UIDraggablePanel cellPanel;
    public UISprite Sprite_Content;

    private OfficialEventsModule officialEventsModule;
    /// <summary>
    /// Module-owned pay state (total paid, claim State, drawn ids, end time), read on every show
    /// and every frame.
    /// </summary>
    private OfficialEventsPayRewardData officialEventsPayRewardData;
    /// <summary>
    /// Start position and clip range of the scroll panel, captured once in OnLoad and restored by
    /// ClearCellPanelChild.
    /// </summary>
    private UnityEngine.Vector3 offsetDraggablePanelPosition;
    private UnityEngine.Vector4 offsetDraggablePanelClipRange;
    private GameObject goodsCellPrefab;
    /// <summary>
    /// Stays null until the first list reply arrives; show does nothing while it is null.
    /// </summary>
    private System.Collections.Generic.List<ChargeActiveItemData> itemList;


    /// <summary>
    /// Selected tier, 1 to 3, set by the checkbox handlers and appended to the prototype id.
    /// </summary>
    private int curCard = 1;  

    //这里是返回对应UI类型，继承的子类当中需要重写
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsPayRewardUI;
    }

    //UI第一次初始化
    protected override void OnLoad()
    {
        GameDebug.Log("OfficialEventsDrawPayUI OnLoad");

        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        UIManager.SetButtonEventHandler(Checkbox_01.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Checkbox_01);
        UIManager.SetButtonEventHandler(Checkbox_02.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Checkbox_02);
        UIManager.SetButtonEventHandler(Checkbox_03.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Checkbox_03);
        UIManager.SetButtonEventHandler(Button_ChongZhi.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Recharge);
        UIManager.SetButtonEventHandler(Button_ChouJiang.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ChouJiang);
        UIManager.SetButtonEventHandler(Button_LingQu.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LingQu);
        MessageController.Instance.AddNotification("ui_fresh_pay_reward", FreshPayReward);
        MessageController.Instance.AddNotification("recharge_reward_refresh", FreshPayReward);
        // The reply to getList comes back under the same name the request was sent with.
        MessageController.Instance.AddNotification("eventGetDrawPayData" , ResponseGetList);

        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        officialEventsPayRewardData = officialEventsModule.officialEventsPayRewardData;
        // Captured before any cells are added or the panel is dragged, so the saved values are the
        // unscrolled layout.
        offsetDraggablePanelPosition = cellPanel.gameObject.transform.localPosition;
        offsetDraggablePanelClipRange = cellPanel.gameObject.transform.GetComponent<UIPanel>().clipRange; 

        GameDebug.Log("OfficialEventsDrawPayUI OnLoad:" + officialEventsPayRewardData);

        base.OnLoad();
    }

    //初始化传入的数据
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    //UI加载数据
    protected override void OnLoadData()
    {
        // Nothing is drawn here; drawing waits for the list reply in ResponseGetList.
        getList();
        base.OnLoadData();
    }

    //UI释放
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_fresh_pay_reward", FreshPayReward);
        MessageController.Instance.RemoveNotification("recharge_reward_refresh", FreshPayReward);
        MessageController.Instance.RemoveNotification("eventGetDrawPayData" , ResponseGetList);
        base.OnRelease();
    }

    private void getList()
    {
        Notification note = new Notification("eventGetDrawPayData",this);
        note["notification_connect_ui"] = true;
        note.Send();
    }
        
    //UI被显示
    protected override void OnUpdate(float deltaTime)
    {
        // EndTime and server time are both in milliseconds; the difference is turned into seconds
        // for the clock text, and a past end shows all zeros.
        long offsetTime = officialEventsPayRewardData.EndTime - GameTimeManager.Instance.getServerTimeMilliSecond();
        if (offsetTime > 0)
        {
            label_EndTime.text = GameTimeManager.Instance.getTimeClockText(offsetTime / 1000);
        }
        else
        {
            label_EndTime.text = "00:00:00";
        }
        base.OnUpdate(deltaTime);
    }

    private void show()
    {
        if (itemList == null)
        {
            return;
        }
        // The id is "1092" followed by the tier digit, e.g. curCard 2 gives 10922, and is matched
        // against each entry's PrototypeId.
        int pid = Int32.Parse(1092.ToString() + string.Empty + curCard);
        ChargeActiveItemData chargeActiveItem = itemList.Find(p => p.PrototypeId == pid);

        // Gold is shown divided by 10 with integer division, e.g. 600 shows "60".
        Label_RMB.text = string.Empty + chargeActiveItem.Gold/10;
        AtlasManager.SetSpriteName(Sprite_Content, chargeActiveItem.SpriteName);

        // Drawing is enabled only when the total paid reaches this tier's Gold and this tier's id
        // has not yet been drawn.
        if (officialEventsPayRewardData.PayTotal >= chargeActiveItem.Gold && !officialEventsPayRewardData.isReward(pid))
        {
            Button_ChouJiang.isEnabled = true;
        }
        else
        {
            Button_ChouJiang.isEnabled = false;
        }

        // State 1 shows the claim button, 2 the claimed button, and any other value the
        // not-claimable button.
        if (officialEventsPayRewardData.State == 1)
        {
            Button_LingQu.gameObject.SetActive(true);
            Button_YiLingQu.gameObject.SetActive(false);
            Button_BuKeLingQu.gameObject.SetActive(false);
        }
        else if (officialEventsPayRewardData.State == 2)
        {
            Button_LingQu.gameObject.SetActive(false);
            Button_YiLingQu.gameObject.SetActive(true);
            Button_BuKeLingQu.gameObject.SetActive(false);
        }
        else
        {
            Button_LingQu.gameObject.SetActive(false);
            Button_YiLingQu.gameObject.SetActive(false);
            Button_BuKeLingQu.gameObject.SetActive(true);
        }

        ShowList(chargeActiveItem);
    }

    private void ButtonOnClick_Checkbox_01(ButtonScript obj, object args, object param1, object param2)
    {
        curCard = 1;
       
        show();
    }

    private void ButtonOnClick_Checkbox_02(ButtonScript obj, object args, object param1, object param2)
    {
        curCard = 2;
      
        show();
    }

    private void ButtonOnClick_Checkbox_03(ButtonScript obj, object args, object param1, object param2)
    {
        curCard = 3;
  
        show();
    }

    private void ButtonOnClick_Recharge(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false,EnumUIType.theRechargeUI);
    }

    private void ButtonOnClick_ChouJiang(ButtonScript obj, object args, object param1, object param2)
    {
        // Builds the same tier id string as show, e.g. "10923" for tier 3, without parsing it.
        string str = (1092.ToString() + string.Empty + curCard);
        officialEventsModule.SendEventDrawPayMessage(null, str);
    }

    private void ButtonOnClick_LingQu(ButtonScript obj, object args, object param1, object param2)
    {
        // Repeats the State check so a click while the button should be hidden sends nothing.
        if (officialEventsPayRewardData.State != 1)
        {
            return;
        }

        officialEventsModule.SendEventDrawPayMessage("first", null);
    }

    /// <summary>
    /// 更新本页面
    /// </summary>
    /// <param name="notify"></param>
    private void FreshPayReward(Notification notify)
    {
        show();
    }

    /// <summary>
    /// 显示奖励列表
    /// </summary>
    /// <param name="chargeActivePrototype"></param>
    private void ShowList(ChargeActiveItemData chargeActivePrototype)
    {
        ClearCellPanelChild();
        // Entries without a "reward" key have a null Reward, so they draw an empty grid after
        // clearing.
        if (chargeActivePrototype.Reward != null && chargeActivePrototype.Reward.Count > 0)
        {
            float xPos;
            float yPos;
            float startY = 40;
            for (int i = 0; i < chargeActivePrototype.Reward.Count; ++i)
            {
                // Four columns 55 apart from x = -80 and rows 60 apart from y = 40, e.g. i = 5
                // gives x = -25, y = -20.
                xPos = -80 + 55 * (i % 4);
                yPos = startY - 60 * (i / 4);
                GameObject goCell = NGUITools.AddChild(cellPanel.gameObject, goodsCellPrefab);
                // Reward ids are stored as strings and parsed here.
                BasePrototype p = PrototypeManager.Instance.GetPrototype<BasePrototype>(int.Parse(chargeActivePrototype.Reward[i]));
                goCell.GetComponent<GoodsCell>().SetGoodsCellData(p.PrototypeId,p.BackIcon1,p.Icon,string.Empty,Utilities.GetQualityColorStr(p.Quality)+p.Name,EnumGoodsCellNumPos.NULL,false,false,p.Quality);
                goCell.transform.localPosition = new UnityEngine.Vector3(xPos, yPos, 0);

            }
        }
    }

    /// <summary>
    /// 清除所有cellpanel的child
    /// </summary>
    private void ClearCellPanelChild()
    {
        // The reset only runs when there are cells, so an already-empty panel keeps its current
        // scroll.
        if ((cellPanel != null) && cellPanel.transform.childCount > 0)
        {
            foreach (Transform trans in cellPanel.gameObject.transform)
            {
                GameObject.Destroy(trans.gameObject);
            }
            // Resets the drag amount, position and clip range together, so the new grid starts
            // unscrolled.
            cellPanel.SetDragAmount(0, 0, false);
            cellPanel.gameObject.transform.localPosition =
                offsetDraggablePanelPosition;
            cellPanel.gameObject.transform.GetComponent<UIPanel>().clipRange =
                offsetDraggablePanelClipRange;
        }
    }

    private void ResponseGetList( Notification notify)
    {
        // The list is rebuilt from scratch on each reply; a reply without "drawPayList" leaves it
        // empty.
        itemList = new System.Collections.Generic.List<ChargeActiveItemData>();
        System.Collections.Generic.Dictionary<string, object> dict = notify.Content as System.Collections.Generic.Dictionary<string, object>;
        if (dict.ContainsKey("drawPayList"))
        {
            System.Collections.Generic.List<object> list = dict["drawPayList"] as System.Collections.Generic.List<object>;
            foreach (var item in list)
            {
                System.Collections.Generic.Dictionary<string,object> temItem = item as System.Collections.Generic.Dictionary<string, object>;
                ChargeActiveItemData temChargeActiveItem = new ChargeActiveItemData(temItem);
                itemList.Add(temChargeActiveItem);
            }
        }
        show();
    }
}

/// <summary>
/// 充值抽奖列表数据
/// </summary>
public class ChargeActiveItemData
{
    /// <summary>
    /// Each key is optional; a missing one leaves the property at its default (0 or null).
    /// </summary>
    public ChargeActiveItemData(System.Collections.Generic.Dictionary<string,object> jd)
    {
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
        if (jd.ContainsKey("spriteName"))
        {
            SpriteName = jd["spriteName"].ToString();
        }
        if (jd.ContainsKey("dropID"))
        {
            DropID = Int32.Parse(jd["dropID"].ToString());
        }
        if (jd.ContainsKey("reward"))
        {
            Reward = new System.Collections.Generic.List<string>();
            // The reward text is split on commas, e.g. "101,102" gives ["101", "102"].
            string[] strList = jd["reward"].ToString().Split(new char[] { ','});
            foreach( string temStr in strList) {
                Reward.Add(temStr);
            }
        }
    }
    /// <summary>
    /// 原型id
    /// </summary>
    public int PrototypeId { get; set; }

    /// <summary>
    /// 活动名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 元宝
    /// </summary>
    public int Gold { get; set; }

    /// <summary>
    /// 掉落id
    /// </summary>
    public int DropID { get; set; }

    /// <summary>
    /// right panel 显示图片
    /// </summary>
    public string SpriteName { get; set; }

    /// <summary>
    /// 奖励id列表
    /// </summary>
    public System.Collections.Generic.List<string> Reward { get; set; }
}
