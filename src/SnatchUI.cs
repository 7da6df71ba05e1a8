/*
 * Shows the treasures of one tab, Book-part prototypes for the talisman tab and Mount-part
 * prototypes for the mount tab, built from the snatch module's shard data. The treasures appear as
 * a row of goods cells in a draggable strip, with a second panel holding one shard page per
 * treasure. OnLoad wires buttons and notifications, OnLoadData asks for the shard list, and the
 * reply fills the module and calls RefreshUIList. That method builds the first four entries at
 * once and starts a coroutine that adds the rest, then restores the saved tab and index. Composing
 * checks the current treasure's shards, sends a request, plays an effect on success, then opens an
 * info screen and refreshes the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GetTreasureList turns this tab into an equip part: Talisman gives EnumEquipPart.Book and Mount
/// gives EnumEquipPart.Mount.
/// </summary>
public enum SantchSelect_Tag : int
{
    SantchSelece_Talisman,      //武魂
    SantchSelece_Mount,		    //坐骑
}
public class SnatchUI : BaseUI
{
    /// <summary>
    /// Width of one shard page. Page i sits at x = i * 300, and the panel moves to x = -index * 300
    /// to show it, so index 2 gives -600.
    /// </summary>
    private const float excursionUnits = 300f;
    /// <summary>
    /// Gap between goods cells in the strip. Cell i sits at initPos.x + i * 50, so i = 3 gives -96
    /// + 150 = 54.
    /// </summary>
    private const float untsX = 50f;
    private const int itemAvoidwarId = 101728;      // 免战牌道具ID

    /// <summary>
    /// Static, so the selection survives reopening the screen. It is reset to 0 when a tab checkbox
    /// is clicked.
    /// </summary>
    public static int curSelectIndex = 0;                                              // 当前选择的宝物的索引
    /// <summary>
    /// Set only after the build coroutine has added every cell. GoodsCellClick uses it as the upper
    /// bound for a new index.
    /// </summary>
    public static int maxTreasureNum = 0;                                              // 最大的宝物数量
    /// <summary>
    /// Static copy of curSelectTag. InitMoveToTarget switches back to this tab once a list has been
    /// built.
    /// </summary>
    public static SantchSelect_Tag curSnatchSelect = SantchSelect_Tag.SantchSelece_Talisman; // 当前选中的标签

    public UIPanel panle_TalismanCellList;                          // 宝物UI面板
    public UIPanel panel_TalismanCompositeCellList;                 // 宝物合成UI面板

    public UILabel label_Silver;                                    // 银币数量
    public UILabel label_Gold;                                      // 金币数量
    public UILabel lable_Stamina;                                   // 体力数量
    public UILabel label_FightPower;                                // 战斗力
    public UILabel lable_curStamina;                                // 当前体力
    public UILabel lable_maxStamina;                                // 当前体力

    public UILabel lable_AvoidwarNum;                               // 免战牌数量
    public UILabel lable_AvoidwarDesc;                              // 免战牌免战描述
    public UILabel lable_AvoidwarTime;                              // 免战时间

    public UIButton button_Back;                                    // 返回
    public UIButton button_Compound;                                // 合成宝物按钮
    public UIButton button_Avoidwar;                                // 免战牌按钮

    public UICheckbox checkbox_Talisman;                            // 宝物Checkbox
    public UICheckbox checkbox_Mount;                               // 坐骑Checkbox
    private UIDraggablePanel talismandragPanel;                     // 武魂可拖动面板

    /// <summary>
    /// Only x is read; it is the x of the first goods cell.
    /// </summary>
    private static Vector2 initPos = new Vector2(-96, 0);           // 宝物碎片位置信息
    /// <summary>
    /// Taken from MainPanel. It is enabled in PlayCompoundEffect and disabled in
    /// CompleteCopmoundEffect.
    /// </summary>
    private BoxCollider backCollider;                               // 返回碰撞器(在合成宝物时启用)

    private GameObject objgoodsCell;                                // 宝物以及宝物碎片显示UI对象
    private GameObject objDebrisCell;                               // 宝物碎片UI对象

    /// <summary>
    /// treasureList[i] is the cell for entry i of GetTreasureList's result. dictTreasure maps
    /// prototype id to i, and dictIndexTreasure maps i to prototype id. All three are filled
    /// together and cleared together in ClearAllObj.
    /// </summary>
    private List<GameObject> treasureList = null;                   // 宝物列表
    /// <summary>
    /// Gets an entry only for treasures whose shard dictionary is not null, so it can hold fewer
    /// items than treasureList.
    /// </summary>
    private List<GameObject> debrisList = null;                     // 碎片列表
    private Dictionary<int, int> dictTreasure = null;               // 宝物:index列表
    private Dictionary<int, int> dictIndexTreasure = null;          // index:宝物列表
    /// <summary>
    /// Kept so RefreshUIList can stop a build that is still running before it clears the lists.
    /// </summary>
    private Coroutine addTreasureDebrisCoroutine = null;            // 添加宝物碎片协程
    /// <summary>
    /// Strip position captured in OnLoad. SwitchTag scrolls back to it.
    /// </summary>
    private Vector3 dragSrcPos = Vector3.zero;
    /// <summary>
    /// Filled from the first SetUI argument. It decides whether Back closes this screen or reopens
    /// another one.
    /// </summary>
    private EnumUIType backUIType = EnumUIType.none;

    /// <summary>
    /// Set when a compose reply arrives. It blocks further compose clicks until the reply fails or
    /// the effect finishes.
    /// </summary>
    private bool isComposite = false;                               // 是否正在合成
    private BagCheckFull checkBag;                                  // 检测背包空格
    private SnatchModule snatchModule;                              // 夺宝模块
    private PlayerEffectModule playerEffectModule;                  // 免战牌模块
    /// <summary>
    /// Per-instance tab. SwitchTag compares against it to skip rebuilding the same tab.
    /// </summary>
    private SantchSelect_Tag curSelectTag = SantchSelect_Tag.SantchSelece_Talisman;  // 当前选中的标签

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theSnatchUI;
    }

    protected override void OnLoad()
    {
        debrisList = new List<GameObject>();
        treasureList = new List<GameObject>();
        dictTreasure = new Dictionary<int, int>();
        dictIndexTreasure = new Dictionary<int, int>();
        snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
        playerEffectModule = ModuleManager.Instance.GetModule<PlayerEffectModule>();
        talismandragPanel = panle_TalismanCellList.GetComponent<UIDraggablePanel>();
        // Captured before any scrolling so SwitchTag can return the strip to its starting place.
        dragSrcPos = talismandragPanel.transform.localPosition;

        // 检测背包满
        checkBag = gameObject.AddComponent<BagCheckFull>();

        // 加载宝物Cell图片信息
        objgoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        objDebrisCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheDuoBaoUICell_01") as GameObject;

        // 添加按钮监听
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, true);
        UIManager.SetButtonEventHandler(button_Compound.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Compound, true);
        UIManager.SetButtonEventHandler(button_Avoidwar.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AvoidWar, true);
		// The tab value rides along as param1, and CheckOnFrameCheckbox casts it back.
		UIManager.SetButtonEventHandler(checkbox_Talisman.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, SantchSelect_Tag.SantchSelece_Talisman);
        UIManager.SetButtonEventHandler(checkbox_Mount.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, SantchSelect_Tag.SantchSelece_Mount);

        // Every notification added here is removed in OnRelease with the same handler, so the two
        // lists must be kept in pairs.
        MessageController.Instance.AddNotification("ui_GoodsCell_Click", GoodsCellClick);
		MessageController.Instance.AddNotification("ui_battleTeam_Move", SetPanelMoveTo);
        MessageController.Instance.AddNotification("TalismanShardCompose", ResponseTalismanShardCompose);                       // 返回碎片合成
        MessageController.Instance.AddNotification("addRefuseBattleHandler", ResponseAvoidWarData);                             // 使用免战牌数据
        MessageController.Instance.AddNotification("getTalismanShardList", ResponsegetShardList);                              // 获取宝物碎片回调
        MessageController.Instance.AddNotification("refresh_Player_Data", RefreshPlayerData);                                   //主角属性数据更改
        //影藏免战描述和免战时间
        lable_AvoidwarDesc.gameObject.SetActive(false);
        lable_AvoidwarTime.gameObject.SetActive(false);
        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        //set返回碰撞器
        backCollider = MainPanel.GetComponent<BoxCollider>();
        // Off until a compose effect starts.
        backCollider.enabled = false;
        //请求碎片列表
        snatchModule.SendGetTreasureDebrisInfoMsg();
        // Refreshes the avoid-war labels every second from now until CancelInvoke in OnRelease.
        InvokeRepeating("SetAvoidWarTime", 0f, 1f);
        base.OnLoadData();
    }

    private void ResponsegetShardList(Notification notify)
    {
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        // Content that is not a string-keyed dictionary is ignored, and the list stays as it was.
        if (content != null)
        {
            // 加载服务器端的碎片数据
            snatchModule.LoadServerSource(content);
            // 刷新UI
            RefreshUIList(curSelectTag);
        }
    }

    protected override void OnRelease()
    {
        // 移除消息事件通知
        MessageController.Instance.RemoveNotification("ui_GoodsCell_Click", GoodsCellClick);
        MessageController.Instance.RemoveNotification("ui_battleTeam_Move", SetPanelMoveTo);
        MessageController.Instance.RemoveNotification("TalismanShardCompose", ResponseTalismanShardCompose);                        // 返回碎片合成
        MessageController.Instance.RemoveNotification("addRefuseBattleHandler", ResponseAvoidWarData);                             // 使用免战牌数据
        MessageController.Instance.RemoveNotification("getTalismanShardList", ResponsegetShardList);                               // 获取宝物碎片回调
        MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);                                   //主角属性数据更改
        // Stops the SetAvoidWarTime repeat started in OnLoadData.
        CancelInvoke();
        base.OnRelease();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // Only a first argument of type EnumUIType is used. Otherwise backUIType keeps its value,
        // which starts as none.
        if(0 < uiParams.Length)
        {
            if (uiParams[0] is EnumUIType)
            {
                this.backUIType = (EnumUIType)uiParams[0];
            }
        }
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 切换Tag
    /// </summary>
    /// <param name="tag"></param>
    private void SwitchTag(SantchSelect_Tag tag)
    {
        // Runs only when the tab actually changes.
        if (curSelectTag != tag)
        {
            // Scrolls the strip back and sets the shard panel's x to 0, so the new tab opens at
            // its first item.
            talismandragPanel.SetDragPanelPos(dragSrcPos);
            Vector3 tempPos = panel_TalismanCompositeCellList.transform.localPosition;
            panel_TalismanCompositeCellList.transform.localPosition = new Vector3(0, tempPos.y, tempPos.z);
            curSelectTag = tag;
            curSnatchSelect = curSelectTag;
            // The build this starts ends in InitMoveToTarget calling SwitchTag(curSnatchSelect).
            // The tags are equal by then, so that call does nothing.
            RefreshUIList(curSelectTag);

            if(curSelectTag == SantchSelect_Tag.SantchSelece_Talisman)
            {
                checkbox_Talisman.isChecked = true;
                checkbox_Mount.isChecked = false;
            }
            else
            {
                checkbox_Talisman.isChecked = false;
                checkbox_Mount.isChecked = true;
            }
        }
    }

    /// <summary>
    /// 刷新玩家属性
    /// </summary>
    public void RefreshPlayerData(Notification notify)
    {
        // RefreshUIList calls this with null; notify is never read.
        label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        lable_curStamina.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy);
        lable_maxStamina.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.EnergyMax);
        // Filled with Energy, the same value as lable_curStamina.
        lable_Stamina.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy);
    }

	/// <summary>
	/// 刷新UI
	/// </summary>
    private void RefreshUIList(SantchSelect_Tag tag)
    {
        // Stops an earlier build so its later cells do not land in the lists after ClearAllObj
        // empties them.
        if (addTreasureDebrisCoroutine != null)
        {
            StopCoroutine(addTreasureDebrisCoroutine);
        }
        ClearAllObj();
        RefreshPlayerData(null);
        Vector3 tempPos = Vector3.zero;
        List<TalismanPrototype> tempTalismanList = GetTreasureList(tag);
        for (int i = 0; i < tempTalismanList.Count; ++i)
        {
            // Only the first four entries are built here, at once. The coroutine adds entries from
            // index 4 onward.
            if (i >= 4)
            {
                break;
            }
            GameObject objItem = NGUITools.AddChild(panle_TalismanCellList.gameObject, objgoodsCell);
            tempPos = objItem.transform.localPosition;
            tempPos.x = initPos.x + i * untsX;
            objItem.transform.localPosition = tempPos;
            GoodsCell goodsCell = objItem.GetComponent<GoodsCell>();
            // The i == 0 flag is true only for the first cell.
            goodsCell.SetGoodsCellData(tempTalismanList[i].PrototypeId, tempTalismanList[i].BackIcon1,
                                    tempTalismanList[i].Icon,
                                    string.Empty,
                                    string.Empty,
                                    EnumGoodsCellNumPos.Right,
                                    i == 0,
                                    true);
            // 添加碎片宝物列表
            treasureList.Add(objItem);

            // Dictionary.Add throws if the same prototype id appears twice in the list.
            dictTreasure.Add(tempTalismanList[i].PrototypeId, i);
            dictIndexTreasure.Add(i, tempTalismanList[i].PrototypeId);
            // A null shard dictionary means no shard page for this treasure. Later pages still sit
            // at i * 300 by their list index.
            Dictionary<int, TreasureDebrisItemData> debrisDict = snatchModule.GetTreasureDebrisDict(tempTalismanList[i].PrototypeId);
            if (debrisDict != null)
            {
                GameObject itemObj = NGUITools.AddChild(panel_TalismanCompositeCellList.gameObject, objDebrisCell);
                itemObj.transform.localPosition = new Vector3(i * excursionUnits, 0, 0);
                SnatchTreasureDebrisCell desBrisCell = itemObj.GetComponent<SnatchTreasureDebrisCell>();
                desBrisCell.SetTreasureDebrisData(objgoodsCell, tempTalismanList[i].PrototypeId, debrisDict);
                debrisList.Add(itemObj);
            }
        }
        BagModule bagModule = ModuleManager.Instance.GetModule<BagModule>();
        // Number of avoid-war items in the bag, shown as text.
        lable_AvoidwarNum.text = "" + bagModule.GetPropsDataItemNum(itemAvoidwarId);
        // The coroutine gets the same sorted list, so its indexes line up with the cells built
        // above.
        addTreasureDebrisCoroutine = this.StartCoroutine(AddTreasureDebris(tempTalismanList));
    }

    #region 免战牌时间

    private void SetAvoidWarTime()
    {
        // -1 means no avoid-war countdown is running. Otherwise both labels are shown, and the
        // time label shows the remaining clock text.
        if (playerEffectModule.AvoidWarCountDownId != -1)
        {
            lable_AvoidwarDesc.gameObject.SetActive(true);
            lable_AvoidwarTime.gameObject.SetActive(true);
            this.lable_AvoidwarTime.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(playerEffectModule.AvoidWarCountDownId);
        }
        else
        {
            lable_AvoidwarDesc.gameObject.SetActive(false);
            lable_AvoidwarTime.gameObject.SetActive(false);
        }
    }

    #endregion

    #region 添加宝物碎片（避免卡顿）

    //添加宝物碎片（避免卡顿）
    private IEnumerator AddTreasureDebris(List<TalismanPrototype> tempTalismanList)
    {
        // Waits 0.1 s before adding the remaining cells.
        yield return new WaitForSeconds(0.1f);
        Vector3 tampPos = Vector3.zero;

        for (int i = 0; i < tempTalismanList.Count; ++i)
        {
            // Indexes below 4 were built by RefreshUIList, so the loop passes over them without
            // waiting.
            if (i >= 4)
            {
                // A zero-length wait before each remaining entry, so the extra cells are spread
                // across frames.
                yield return new WaitForSeconds(0.0f);
                // Skips an index whose cell is already registered.
                if (dictIndexTreasure.ContainsKey(i))
                {
                    continue;
                }

                // 添加显示宝物Item
                GameObject objItem = NGUITools.AddChild(panle_TalismanCellList.gameObject, objgoodsCell);
                tampPos = objItem.transform.localPosition;
                tampPos.x = initPos.x + i * untsX;
                objItem.transform.localPosition = tampPos;
                GoodsCell goodsCell = objItem.GetComponent<GoodsCell>();
                goodsCell.SetGoodsCellData(tempTalismanList[i].PrototypeId, tempTalismanList[i].BackIcon1,
                                        tempTalismanList[i].Icon,
                                        string.Empty,
                                        string.Empty,
                                        EnumGoodsCellNumPos.Right,
                                        i == 0,
                                        true);
                // 添加宝物列表
                treasureList.Add(objItem);
                // 添加宝物Dictionary
                dictTreasure.Add(tempTalismanList[i].PrototypeId, i);
                dictIndexTreasure.Add(i, tempTalismanList[i].PrototypeId);
                Dictionary<int, TreasureDebrisItemData> treasureDebrisDict = snatchModule.GetTreasureDebrisDict(tempTalismanList[i].PrototypeId);
                if (treasureDebrisDict != null)
                {
                    GameObject itemObj = NGUITools.AddChild(panel_TalismanCompositeCellList.gameObject, objDebrisCell);
                    itemObj.transform.localPosition = new Vector3(i * excursionUnits, 0, 0);
                    SnatchTreasureDebrisCell desBrisCell = itemObj.GetComponent<SnatchTreasureDebrisCell>();
                    desBrisCell.SetTreasureDebrisData(objgoodsCell, tempTalismanList[i].PrototypeId, treasureDebrisDict);
                    debrisList.Add(itemObj);
                }
            }
        }
        // Runs after every cell exists. maxTreasureNum is set only after InitMoveToTarget returns,
        // so until then it still holds the previous count.
        InitMoveToTarget();
        maxTreasureNum = treasureList.Count;
    }

    #endregion

    private void InitMoveToTarget()
    {
		// If curSnatchSelect differs from the tab just built, SwitchTag rebuilds the list. That
		// starts a new build, which calls this method again with matching tabs.
		SwitchTag(curSnatchSelect);
        snatchModule.defaultIndex = curSelectIndex;
        Vector3 tempPos = panel_TalismanCompositeCellList.transform.localPosition;
        // Places the shard panel on the saved page without a tween. With curSelectIndex = 2, x
        // becomes -600 and z is forced to 0.
        panel_TalismanCompositeCellList.transform.localPosition = new Vector3(-curSelectIndex * excursionUnits, tempPos.y, 0);

        MoveIntoComplete();
    }
    
    /// <summary>
    /// 清除所有的UI组件
    /// </summary>
    private void ClearAllObj()
    {
        // DestroyImmediate removes the old cells before new ones are added in the same frame.
        for (int i = 0; i < treasureList.Count; ++i)
        {
            DestroyImmediate(treasureList[i]);
        }
        treasureList.Clear();

        for (int i = 0; i < debrisList.Count; ++i)
        {
            DestroyImmediate(debrisList[i]);
        }
        debrisList.Clear();

        dictTreasure.Clear();
        dictIndexTreasure.Clear();
    }

    /// <summary>
    /// 根据装备类型获取宝物碎片集合
    /// </summary>
    /// <param name="tag"></param>
    private List<TalismanPrototype> GetTreasureList(SantchSelect_Tag tag)
    {
        // Any tab other than the two handled below keeps the Book default.
        EnumEquipPart equipPart = EnumEquipPart.Book;
		if(tag == SantchSelect_Tag.SantchSelece_Talisman){
            equipPart = EnumEquipPart.Book;
		}else if(tag == SantchSelect_Tag.SantchSelece_Mount){
            equipPart = EnumEquipPart.Mount;
		}

        List<TalismanPrototype> dictTemp = null;
        // SortedList orders the groups by Aptitude from low to high, and within one aptitude the
        // order in which shards were met is kept. Aptitudes 5, 3, 5 come out as 3, then the first
        // 5, then the second 5.
        SortedList<int, List<TalismanPrototype>> sortedList = new SortedList<int, List<TalismanPrototype>>();

        TalismanPrototype talismanProto = null;
        var allTreasure = snatchModule.GetAllTreasureDebris();
        for (int i = 0; i < allTreasure.Count; ++i)
        {
            // Each shard entry's treasureTemplateId is looked up as a prototype, and only
            // prototypes whose Part matches the tab are kept.
            talismanProto = PrototypeManager.Instance.GetPrototype<TalismanPrototype>(allTreasure[i].treasureTemplateId);
            if ((int)equipPart == talismanProto.Part)
            {
                if (!sortedList.TryGetValue(talismanProto.Aptitude, out dictTemp))
                {
                    dictTemp = new List<TalismanPrototype>();
                    sortedList.Add(talismanProto.Aptitude, dictTemp);
                }

                dictTemp.Add(talismanProto);
            }
        }

        // 排序
        List<TalismanPrototype> tempTalismanList = new List<TalismanPrototype>();
        List<List<TalismanPrototype>> tempListTemp = new List<List<TalismanPrototype>>(sortedList.Values);
        for (int i = 0; i < tempListTemp.Count; ++i)
        {
            tempTalismanList.AddRange(tempListTemp[i]);
        }

        return tempTalismanList;
    }
    
    /// <summary>
    /// 点击Checkbox事件
    /// </summary>
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // Resets the index even when the same tab is clicked again, although SwitchTag then does
        // nothing.
        curSelectIndex = 0;
		SwitchTag((SantchSelect_Tag)param1);
    }

    /// <summary>
    /// 修正对齐
    /// </summary>
    private void SetPanelMoveTo(Notification notify)
    {
        // Tweens the shard panel to the current page over 0.5 s, then calls MoveIntoComplete.
        snatchModule.defaultIndex = curSelectIndex;
        Vector3 tempPos = panel_TalismanCompositeCellList.transform.localPosition;
        Vector3 toPos = new Vector3(-curSelectIndex * excursionUnits, tempPos.y, 0);
        iTween.CompleteMethod complete = MoveIntoComplete;
        iTween.MoveTo(panel_TalismanCompositeCellList.gameObject, iTween.Hash("position", toPos, "islocal", true, "delay", 0f, "time", 0.5f,
                        "oncomplete", complete));
    }

    /// <summary>
    /// 刷新碎片数据
    /// </summary>
    private void MoveIntoComplete()
    {
        // An index past the built cells leaves everything unchanged.
        if (curSelectIndex < treasureList.Count)
        {
            GameObject goodObj = treasureList[curSelectIndex];
            Vector3 dragPanelPos = talismandragPanel.transform.localPosition;
            // posx is the cell's x inside the clip area, whose visible range is from minus to plus
            // half the clip width. With a clip width of 400 and posx = -230, the overshoot is -200
            // - (-230) = 30, so the strip moves right by 30 + 25 = 55.
            float posx = dragPanelPos.x + goodObj.transform.localPosition.x;
            float minX = -talismandragPanel.panel.clipRange.z * 0.5f;
            float maxX = talismandragPanel.panel.clipRange.z * 0.5f;
            if (posx < minX)
            {
                posx = minX - posx;
                dragPanelPos.x = dragPanelPos.x + posx + 25;
                talismandragPanel.MoveTo(0.1f, dragPanelPos);
            }
            else if (posx > maxX)
            {
                posx = posx - maxX;
                dragPanelPos.x = dragPanelPos.x - posx - 25;
                talismandragPanel.MoveTo(0.1f, dragPanelPos);
            }
            GoodsCell goodsCell = goodObj.GetComponent<GoodsCell>();
            if (goodsCell != null)
            {
                // Tells listeners the prototype id of the selected treasure.
                MessageController.Instance.SendNotification("ui_TreasureDebris_Select", this, goodsCell.Id);
            }
        }
    }

    /// <summary>
    /// 点击显示的宝物或者碎片
    /// </summary>
    /// <param name="notification"></param>
    private void GoodsCellClick(Notification notification)
    {
        if (notification != null)
        {
            // An id found in dictTreasure is a treasure cell. Any other id is treated as a shard
            // of the current treasure.
            int goodsCellId = (int)notification.Content;
            if (dictTreasure.ContainsKey(goodsCellId))
            {
                // The index changes only if it is below maxTreasureNum. The panel is then moved to
                // curSelectIndex either way.
                if (dictTreasure[goodsCellId] < maxTreasureNum)
                {
                    curSelectIndex = dictTreasure[goodsCellId];
                }
                snatchModule.defaultIndex = curSelectIndex;
                Vector3 tempPos = panel_TalismanCompositeCellList.transform.localPosition;
                Vector3 toPos = new Vector3(-curSelectIndex * excursionUnits, tempPos.y, 0);
                // Jumps straight to the page, unlike the tween in SetPanelMoveTo.
                panel_TalismanCompositeCellList.transform.localPosition = toPos;
                GameController.Instance.AddUIButtonSequence("1903|" + goodsCellId);
            }
            else
            {
                if (!dictIndexTreasure.ContainsKey(curSelectIndex))
                {
                    GameDebug.LogError("当前索引没有对应的宝物ID？？？");
                    return;
                }
                TreasureDebrisItemData item = null;
                Dictionary<int, TreasureDebrisItemData> tempTreasureDebrisDict = snatchModule.GetTreasureDebrisDict(dictIndexTreasure[curSelectIndex]);
                // If the shard id is missing, item stays null and is still passed on to the snatch
                // screen.
                if(tempTreasureDebrisDict.ContainsKey(goodsCellId))
                {
                    item = tempTreasureDebrisDict[goodsCellId];
                }
                // 打开宝物碎片偷窃界面
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theTreasureDebrisSnatchUI, goodsCellId, item);
            }
        }
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // 返回的那个ui
        if (backUIType == EnumUIType.none)
        {
            UIManager.Instance.CloseMutexUI(GetUIType());
        }
        else
        {
            //关联节日界面且不在清人节
            OfficialFestivalModule officialFestivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
            // When returning to the festival-events screen, this screen only closes unless the
            // current festival type is one of the two listed. Only in those two cases is the
            // festival screen reopened.
            if (backUIType == EnumUIType.theOfficialFestivalEventsUI && officialFestivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.qingrenjie && officialFestivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yurenjie)
            {
                UIManager.Instance.CloseMutexUI(GetUIType());
                return;
            }

            UIManager.Instance.OpenMutexUI(true, backUIType);
        }
    }

    private void ButtonOnClick_AvoidWar(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theAvoidWarUI);
    }

    /// <summary>
    /// Refreshes the avoid-war item count and the gold after the avoid-war reply.
    /// </summary>
    private void ResponseAvoidWarData(Notification notify)
    {
        BagModule bagModule = ModuleManager.Instance.GetModule<BagModule>();
        lable_AvoidwarNum.text = "" + bagModule.GetPropsDataItemNum(itemAvoidwarId);
        label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
    }

    #region 合成Action

    private void ButtonOnClick_Compound(ButtonScript obj, object args, object param1, object param2)
    {
        // Guards run in order: compose in progress, treasure bag full, index not mapped, prototype
        // missing. Any one of them ends the click silently or with a log line.
        if (isComposite)
        {
            // 正在合成中
            return;
        }
        // 检测背包是否已经满了
        if (checkBag.CheckBagFull(BagType.BagType_Treasure))
        {
            return;
        }
        bool canCompond = true;
        int treasureId = 0;
        if (!dictIndexTreasure.ContainsKey(curSelectIndex))
        {
            GameDebug.LogError("当前索引没有对应的宝物ID？？？");
            return;
        }
        treasureId = dictIndexTreasure[curSelectIndex];
        Dictionary<int, TreasureDebrisItemData> tempTreasureDebrisDict = snatchModule.GetTreasureDebrisDict(treasureId);
        TalismanPrototype talismanProto = PrototypeManager.Instance.GetPrototype<TalismanPrototype>(treasureId);
        if (talismanProto == null)
        {
            GameDebug.Log("找不到该宝物信息,到底怎么回事？");
            return;
        }
        // Every id in ComposeIDList needs an entry with a DebrisNum other than zero, and the first
        // failure stops the check. An empty ComposeIDList leaves canCompond true.
        for (int i = 0; i < talismanProto.ComposeIDList.Count; ++i)
        {
            if (!tempTreasureDebrisDict.ContainsKey(talismanProto.ComposeIDList[i]))
            {
                canCompond = false;
                break;
            }

            TreasureDebrisItemData treasureDebrisData = tempTreasureDebrisDict[talismanProto.ComposeIDList[i]];
            if (treasureDebrisData.DebrisNum == 0)
            {
                canCompond = false;
                break;
            }
        }
        if (!canCompond)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000805));
            return;
        }
        // The reply comes back as "TalismanShardCompose" and is handled by
        // ResponseTalismanShardCompose.
        snatchModule.SendTalismanShardCompose(treasureId);
    }

    /// <summary>
    /// 刷新当前选择的index
    /// </summary>
    private void RefreshSelectIndex()
    {
        // Indexing throws KeyNotFoundException if curSelectIndex has no mapped treasure.
        int curTreasureId = dictIndexTreasure[curSelectIndex];
        Dictionary<int, TreasureDebrisItemData> tempTreasureDebrisDict = snatchModule.GetTreasureDebrisDict(curTreasureId);
        // When no shard of this treasure is left, the strip, page and index are reset and the
        // whole tab is rebuilt.
        if (!hasTreasure(tempTreasureDebrisDict))
        {
            // 当所有的碎片都没有的情况下那么，重置数量
            talismandragPanel.SetDragAmount(0, 0, false);
            Vector3 tempPos = panel_TalismanCompositeCellList.transform.localPosition;
            panel_TalismanCompositeCellList.transform.localPosition = new Vector3(0, tempPos.y, tempPos.z);
            curSelectIndex = 0;
            RefreshUIList(curSelectTag);
        }
        else if (curSelectIndex < debrisList.Count)
        {
            GameObject itemObj = debrisList[curSelectIndex];
            SnatchTreasureDebrisCell desBrisCell = itemObj.GetComponent<SnatchTreasureDebrisCell>();
            desBrisCell.SetTreasureDebrisData(objgoodsCell, curTreasureId, tempTreasureDebrisDict);
        }
    }

    /// <summary>
    /// 返回碎片合成
    /// </summary>
    private void ResponseTalismanShardCompose(Notification notify)
    {
        // Set first, so compose clicks stay blocked while the reply is handled.
        isComposite = true;
        Notification isTemporaryNotify = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_ShardCompose);
        isTemporaryNotify.Send();

        // The treasure id and its shard dictionary are read before the module handles the reply.
        int treasureID = dictIndexTreasure[curSelectIndex];
        Dictionary<int, TreasureDebrisItemData> tempTreasureDebrisDict = snatchModule.GetTreasureDebrisDict(treasureID);
        Dictionary<string, object> request = notify.Content as Dictionary<string, object>;
        // On false the flag is cleared and the page is refreshed at once. On true the effect
        // plays, and its callback clears the flag.
        if(!snatchModule.ResponseTalismanShardCompose(request))
        {
            isComposite = false;
            RefreshSelectIndex();
        }
        else
        {
            PlayCompoundEffect(tempTreasureDebrisDict, treasureID);
        }
    }

    private void PlayCompoundEffect(Dictionary<int, TreasureDebrisItemData> treasureDebrisDict, int talismanID)
    {
        backCollider.enabled = true;
        if (treasureDebrisDict != null)
        {
            GameObject itemObj = NGUITools.AddChild(panel_TalismanCompositeCellList.gameObject, objDebrisCell);
            // z = -1 places the effect cell at the same x as the current page.
            itemObj.transform.localPosition = new Vector3(curSelectIndex * excursionUnits, 0, -1);
            SnatchTreasureDebrisCell desBrisCell = itemObj.GetComponent<SnatchTreasureDebrisCell>();
            desBrisCell.SetDebrisPlayEffect(objgoodsCell, talismanID, treasureDebrisDict, CompleteCopmoundEffect);
        }
    }

    private void CompleteCopmoundEffect()
    {
        isComposite = false;
        backCollider.enabled = false;
        TalismanPrototype talismanProto = PrototypeManager.Instance.GetPrototype<TalismanPrototype>(dictIndexTreasure[curSelectIndex]);
        // A prototype with fetter entries opens the treasure info screen, and one without opens
        // the no-fetter screen. Both get theSnatchUI as their return target.
        if (talismanProto.dicFetter.Count > 0)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theTreasureInfoUI, EnumUIType.theSnatchUI, talismanProto);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theNoFetterTreasureInfoUI, EnumUIType.theSnatchUI, talismanProto);
        }
        RefreshSelectIndex();
    }

    #endregion

    /// <summary>
    /// True when any shard has DebrisNum above 0, and false for a null or empty dictionary. The
    /// loop checks every entry without stopping early.
    /// </summary>
    private bool hasTreasure(Dictionary<int, TreasureDebrisItemData> tempTreasureDebrisDict)
    {
        if (tempTreasureDebrisDict == null)
        {
            return false;
        }
        bool isHas = false;
        foreach (var item in tempTreasureDebrisDict)
        {
            if (item.Value.DebrisNum > 0)
            {
                isHas = true;
            }
        }

        return isHas;
    }
}
