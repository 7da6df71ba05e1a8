/*
 * Dungeon selection screen with normal, elite and activity tabs, each rebuilding one scrolling
 * list of cells from PVEModule data. The starting tab comes from the first UI parameter in SetUI
 * and is applied in OnLoadData. Checkbox clicks go through CheckOnFrameCheckbox, which checks
 * unlock rules before switching. Every rebuild destroys the old cells, resets the drag panel to
 * the position cached in OnLoad and stacks new cells downward from a fixed start. Notifications
 * subscribed in OnLoad and removed in OnRelease refresh the elite count, rebuild the activity list
 * and open hang reward popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVEUI : BaseUI
{
    UIDraggablePanel dragPanle;
    public UIPanel panel_FuBenList;
    GameObject objFuBenCell;

    public UICheckbox checkbox_Normal;
    public UICheckbox checkbox_Elite; 
    public UICheckbox checkbox_Activity; 
    public UIPanel panel_EliteGuidNum;
    public UILabel label_EliteNum;
    public UIButton button_buyEliteNum; 

    public UIButton button_HangReward;

    public UISprite sprite_EliteSign; 
    public UILabel lable_EliteSignNum; 
    public UISprite sprite_ActivitySign;
    public UILabel lable_ActivitySignNum;

    PVEModule pveModule ;
    HeroModule heroModule;
    HideLevelModule hideLevelModule;
    EnumPVEType currPveType = EnumPVEType.normal;

    /// <summary>
    /// These are the y of the first cell and the vertical gap for the normal and elite lists; the
    /// activity list uses a gap of 100 instead.
    /// </summary>
    float itemStartOff = 70;
    float itemDisOff = 70;

    /// <summary>
    /// Drag panel position captured in OnLoad and restored before each list rebuild, so a rebuilt
    /// list starts from the original scroll position.
    /// </summary>
    Vector3 srcPos = Vector3.zero;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVEUI;
    }

    protected override void OnLoad()
    {
        // This must run before any list refresh, because every list builder reads dragPanle and
        // srcPos.
        dragPanle = panel_FuBenList.GetComponent<UIDraggablePanel>();
        srcPos = dragPanle.transform.localPosition;

        objFuBenCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuBenUICell") as GameObject;
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        hideLevelModule = ModuleManager.Instance.GetModule<HideLevelModule>();

        // Each checkbox passes its EnumPVEType as param1, which CheckOnFrameCheckbox and
        // SetCheckOnTabState cast back through int.
        UIManager.SetButtonEventHandler(checkbox_Normal.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumPVEType.normal);
        UIManager.SetButtonEventHandler(checkbox_Elite.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumPVEType.elite);
        UIManager.SetButtonEventHandler(checkbox_Activity.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumPVEType.activity);
        UIManager.SetButtonEventHandler(button_buyEliteNum.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_buyEliteNum);
        button_HangReward.gameObject.SetActive(false);


        MessageController.Instance.AddNotification("BuyEliteNum_Ok", ResponseBuyEliteCountData);
        MessageController.Instance.AddNotification("BuyActivityNum_Ok", RefreshPVEActivityList);
        MessageController.Instance.AddNotification("receiveHangReward", ShowReceiveHangReward);
        MessageController.Instance.AddNotification("showHangRewardList", ShowHangRewardListBack);

        // RefreshNoticeUI is private and is called only here, so the badges show the counts as
        // they stood at load.
        RefreshNoticeUI();

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // Without a parameter, currPveType keeps its current value, which starts as normal.
            currPveType = (EnumPVEType)((int)uiParams[0]);
        }

        base.SetUI(uiParams);
    }
    protected override void OnLoadData()
    {
        SetCheckOnTabState(currPveType);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("BuyEliteNum_Ok", ResponseBuyEliteCountData);
        MessageController.Instance.RemoveNotification("BuyActivityNum_Ok", RefreshPVEActivityList);
        MessageController.Instance.RemoveNotification("receiveHangReward", ShowReceiveHangReward);
        MessageController.Instance.RemoveNotification("showHangRewardList", ShowHangRewardListBack);
        base.OnRelease();
    }

    #region Checkbox

    /// <summary>
    /// checkBox 复选框
    /// </summary>
    void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicking the tab already shown returns early, so the list is not rebuilt.
        if (currPveType.Equals((EnumPVEType)(int)param1))
        {
            return;
        }
        switch ((EnumPVEType)(int)param1)
        {
            case EnumPVEType.elite:
                // For elite, a true result from the hidden-level trigger or a closed level limit
                // cancels the switch. Activity checks only its level limit, and normal has no
                // check.
                if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.checkbox_Elite))
                {
                    return;
                }
                if (!(LevelLimitManager.Instance.CheckOpenPveEliteLevel()))
                {
                    return;
                }
                break;
            case EnumPVEType.activity:
                if (!(LevelLimitManager.Instance.CheckOpenActivityLevel()))
                {
                    return;
                }
                break;
        }

        // The tab change is reported to the guide mask only after the switch has passed its
        // checks.
        Notification _notificaction = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_PveChangeCheckBox);
        _notificaction.Send(false);

        SetCheckOnTabState(param1);
    }

    private void SetCheckOnTabState(object param)
    {
        // OnLoadData also calls this with the SetUI value, so param must unbox to int.
        currPveType = (EnumPVEType)(int)param;

        switch (currPveType)
        {
            case EnumPVEType.normal:
                checkbox_Normal.isChecked = true;
                checkbox_Elite.isChecked = false;
                checkbox_Activity.isChecked = false;
                panel_EliteGuidNum.gameObject.SetActive(false);
                RefreshPVENormalList(null);
                break;
            case EnumPVEType.elite:
                checkbox_Normal.isChecked = false;
                checkbox_Elite.isChecked = true;
                checkbox_Activity.isChecked = false;
                panel_EliteGuidNum.gameObject.SetActive(true);
                SetEliteInfo();
                RefreshPVEEliteList(null);
                break;
            case EnumPVEType.activity:
                checkbox_Normal.isChecked = false;
                checkbox_Elite.isChecked = false;
                checkbox_Activity.isChecked = true;
                panel_EliteGuidNum.gameObject.SetActive(false);
                RefreshPVEActivityList(null);
                IosOffSet();
                break;
        }
    }

    #endregion


    /// <summary>
    /// Rebuilds the normal chapter list. The notify argument is not read, which is why
    /// SetCheckOnTabState can pass null.
    /// </summary>
    void RefreshPVENormalList(Notification notify)
    {
        ClearPVEListItem();

        //解决显示不全的事
        dragPanle.SetDragPanelPos(srcPos);

        float offy = itemStartOff;
        bool _bl = true;
        // _bl stays true only if every big level has isMeetLevel set.
        foreach (var item in pveModule.GetPVEBigLevelList())
        {
            if (!item.Value.isMeetLevel)
            {
                _bl = false;
                break;
            }
        }
        if (_bl)
        {
            // The first key's NextID names the next chapter. A nonzero id adds a preview cell
            // above the real chapters, built from a bare PVEBigItemData and marked false. Example:
            // with the preview, it sits at y 70, the first chapter at 0 and the second at -70;
            // without it, the first chapter takes 70.
            List<int> keys = new List<int>(pveModule.GetPVEBigLevelList().Keys);
            PVEBigItemData _bigItemData = pveModule.GetPVEBigLevelList()[(keys[0])];
            int _id = _bigItemData.dungeonActPrototype.NextID;
            if (_id != 0)
            {
                PVEBigItemData _pveBigItemData = new PVEBigItemData(_id, 0, null);
                GameObject obj = NGUITools.AddChild(panel_FuBenList.gameObject, objFuBenCell);
                PVEUICell cell = obj.GetComponent<PVEUICell>();
                cell.SetPVEBigItemData(_pveBigItemData,false);
                obj.transform.localPosition = new Vector3(0, offy, 0);
                offy += -itemDisOff;
            }
        }

        int i = 0;
        Vector3 _pos = Vector3.zero;

        foreach (var item in pveModule.GetPVEBigLevelList())
        {
            GameObject obj = NGUITools.AddChild(panel_FuBenList.gameObject, objFuBenCell);
            PVEUICell cell = obj.GetComponent<PVEUICell>();
            cell.SetPVEBigItemData(item.Value,true);
            _pos.x = 0;
            _pos.y = offy;
            obj.transform.localPosition = _pos;
            if (i < 5)
            {
                obj.transform.localPosition = _pos;
            }
            offy += -itemDisOff;
            i++;
        }

        // When the module holds drag data, the position from GetPveDragData(1, 0) replaces the
        // srcPos reset done at the start.
        if (pveModule.isHaveDragData)
        {
            PveDragData _data = pveModule.GetPveDragData(1, 0);
            if (_data != null)
            {
                _pos = _data.pveDragPos;
                dragPanle.SetDragPanelPos(_pos);
            }
        }
    }

    void RefreshPVEEliteList(Notification notify)
    {
        ClearPVEListItem();

        dragPanle.SetDragPanelPos(srcPos);

        float offy = itemStartOff;
        // The preview logic matches the normal list, but the test uses isActive and the next id
        // comes from NextOpenId.
        bool _bl = true;
        foreach (var item in pveModule.GetPVEEliteList())
        {
            if (!item.Value.isActive)
            {
                _bl = false;
                break;
            }
        }
        if (_bl)
        {
            List<int> keys = new List<int>(pveModule.GetPVEEliteList().Keys);
            PVEEliteItemData _eliteItemData = pveModule.GetPVEEliteList()[(keys[0])];
            int _id = _eliteItemData.dungeonElitePrototype.NextOpenId;
            if (_id != 0)
            {
                PVEEliteItemData _pveEliteItemData = new PVEEliteItemData(_id);
                GameObject obj = NGUITools.AddChild(panel_FuBenList.gameObject, objFuBenCell);
                PVEUICell cell = obj.GetComponent<PVEUICell>();
                cell.SetPVEEliteItemData(_pveEliteItemData,false);
                // The preview starts 300 to the right and slides to x 0 over 0.5 s after a 0.02 s
                // delay.
                obj.transform.localPosition = new Vector3(300, offy, 0);
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, obj.transform.localPosition.y, 0), "islocal", true, "delay", .02f, "time", 0.5f));
                offy += -itemDisOff;
            }
        }

        int i = 0;
        Vector3 _pos = Vector3.zero;
        foreach (var item in pveModule.GetPVEEliteList())
        {
            GameObject obj = NGUITools.AddChild(panel_FuBenList.gameObject, objFuBenCell);
            PVEUICell cell = obj.GetComponent<PVEUICell>();
            cell.SetPVEEliteItemData(item.Value, item.Value.isActive);

            _pos.x = 0;
            _pos.y = offy;
            obj.transform.localPosition = _pos;
            // Only the first five cells slide in from x 300, staggered by a delay of 0.1 + i *
            // 0.1, so the fifth starts at 0.5 s. Later cells are placed at x 0 at once.
            if (i < 5)
            {
                _pos.x = 300;
                obj.transform.localPosition = _pos;
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, obj.transform.localPosition.y, 0), "islocal", true,"delay", 0.1f + i * 0.1f, "time", 0.5f));
            }
            offy += -itemDisOff;
            i++;
        }

    }

    /// <summary>
    /// Also runs on BuyActivityNum_Ok, where it rebuilds the activity list from the module's
    /// current data.
    /// </summary>
    void RefreshPVEActivityList(Notification notify)
    {
        ClearPVEListItem();

        dragPanle.SetDragPanelPos(srcPos);
        float offy = itemStartOff;

        int i = 0;
        Vector3 _pos = Vector3.zero;

        // Activity cells get no preview and use a fixed step of 100, giving y 70, -30, -130 and so
        // on, with the same five-cell slide-in.
        foreach (var item in pveModule.GetPVEActivityList())
        {
            GameObject obj = NGUITools.AddChild(panel_FuBenList.gameObject, objFuBenCell);
            PVEUICell cell = obj.GetComponent<PVEUICell>();
            cell.SetPVEActivityItemData(item.Value);

            _pos.x = 0;
            _pos.y = offy;
            obj.transform.localPosition = _pos;
            if (i < 5)
            {
                _pos.x = 300;
                obj.transform.localPosition = _pos;
                iTween.MoveTo(obj.gameObject, iTween.Hash("position", new Vector3(0, obj.transform.localPosition.y, 0), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));
            }
            offy += -100;
            i++;
        }
    }


    void ClearTeamHeroListItem()
    {
        PVEUICell[] cells = panel_FuBenList.GetComponentsInChildren<PVEUICell>();
        for (int i = 0; i < cells.Length; i++)
        {
            DestroyImmediate(cells[i].gameObject);
        }
    }

    /// <summary>
    /// DestroyImmediate removes the old cells at once. Destroy would wait until the end of the
    /// frame, so the old cells would stay beside the new ones during the rebuild.
    /// </summary>
    void ClearPVEListItem()
    {
        PVEUICell[] cells = panel_FuBenList.GetComponentsInChildren<PVEUICell>();
        for (int i = 0; i < cells.Length; i++)
        {
            DestroyImmediate(cells[i].gameObject);
        }
    }

    void SetEliteInfo()
    {
        // Shows the remaining elite attack count; ResponseBuyEliteCountData runs this again on
        // BuyEliteNum_Ok.
        label_EliteNum.text = "" + pveModule.pveEliteAttackNum;


    }

    void ButtonOnClick_buyEliteNum(ButtonScript obj, object args, object param1, object param2)
    {
        // Buying is refused with a text tip while any elite attack remains. Only at zero does the
        // module send its elite dungeon info request.
        if (pveModule.pveEliteAttackNum != 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30145));
            return;
        }

        pveModule.SendGetEliteDungeonInfoMessage();

    }


    void ShowHangRewardListBack(Notification notify)
    {
        HangModule hangModule = ModuleManager.Instance.GetModule<HangModule>();
       
        // The list is cleared after opening, so a repeated notification does not reopen the same
        // rewards.
        if (hangModule.showHangRewardList != null)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, hangModule.showHangRewardList);
            hangModule.showHangRewardList = null;
        }
    }

    void ShowReceiveHangReward(Notification notify)
    {
        HangModule hangModule = ModuleManager.Instance.GetModule<HangModule>();

        // Both the goods list and a positive hang dungeon id are required. The id is handed to the
        // ShowItemUI after it opens, once GetUI can return it.
        if (hangModule.goodsList != null && hangModule.HangDungeonPid > 0)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, hangModule.goodsList);
            ShowItemUI showItemUI = UIManager.Instance.GetUI<ShowItemUI>(EnumUIType.theShowItemUI);
            if (showItemUI != null)
            {
                showItemUI.SetHangRewardInfo(hangModule.HangDungeonPid);
            }
        }
    }

    void RefreshNoticeUI()
    {
        //精英本
        Utilities.SetObjIsActive(sprite_EliteSign.gameObject, false);
        Utilities.SetObjIsActive(lable_EliteSignNum.gameObject, false);
        if (LevelLimitManager.Instance.IsOpenPveElite())
        {
            if (pveModule.pveEliteAttackNum > 0)
            {
                Utilities.SetObjIsActive(sprite_EliteSign.gameObject, true);
                Utilities.SetObjIsActive(lable_EliteSignNum.gameObject, true);
                lable_EliteSignNum.text = "" + pveModule.pveEliteAttackNum;
            }
        }

        //活动本
        Utilities.SetObjIsActive(sprite_ActivitySign.gameObject, false);
        Utilities.SetObjIsActive(lable_ActivitySignNum.gameObject, false);
        if (LevelLimitManager.Instance.IsOpenActivity())
        {
            // The activity badge shows the sum of AttackNum over all activities; for example, 2 +
            // 0 + 3 gives 5.
            int _acNum = 0;
            foreach (var item in pveModule.GetPVEActivityList())
            {
                _acNum += item.Value.AttackNum;
            }
            if (_acNum > 0)
            {
                Utilities.SetObjIsActive(sprite_ActivitySign.gameObject, true);
                Utilities.SetObjIsActive(lable_ActivitySignNum.gameObject, true);
                lable_ActivitySignNum.text = "" + _acNum;
            }
        }
    }


    void ResponseBuyEliteCountData(Notification notify)
    {
        SetEliteInfo();
    }

    /// <summary>
    /// Stores the drag panel's current position in the module under the given chapter template id.
    /// The null check covers calls made before OnLoad has cached dragPanle.
    /// </summary>
    public void SaveBigLevelDragTempPos(int tempLateId)
    {
        if (dragPanle != null)
        {
            pveModule.SetBigDragTempData(tempLateId, dragPanle.transform.localPosition);
        }
    }

    void IosOffSet()
    {
    }
}
