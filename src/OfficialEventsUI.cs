/*
 * Builds a horizontal strip of event buttons, one per entry in the module's event list, and keeps
 * a single mutex sub-UI in step with the chosen event. SetUI stores the requested event type.
 * OnLoadData then rebuilds the strip and broadcasts "OfficialEventsUIOnClick" with that type, so
 * OpenEventsUI and every cell react. Finally it scrolls the clipped panel toward the selected
 * cell. lastEventsUIType remembers the open sub-UI so the next selection can close it first.
 */
using UnityEngine;

public class OfficialEventsUI : BaseUI {

	public UIPanel panel_EventList;
	private GameObject objEventCell;

    private OfficialEventsModule officialEventsModule;
    private EnumOfficialEventsType currEventsType;

    /// <summary>
    /// Starts at none so the first selection has no real sub-UI to close.
    /// </summary>
    private EnumUIType lastEventsUIType = EnumUIType.none;

    #region 系统函数
    public OfficialEventsUI()
        : base() {
    }

    public override EnumUIType GetUIType() {
        return EnumUIType.theOfficialEventsUI;
    }

    protected override void OnLoad() {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();

        objEventCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheJingCaiHuoDongUI_BTCell") as GameObject;

        // Both cell clicks and OnLoadData reach OpenEventsUI through this notification; the
        // listener is removed again in OnRelease.
        MessageController.Instance.AddNotification("OfficialEventsUIOnClick", OpenEventsUI);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams) {
        // With no parameters the stored event type is kept and base.SetUI is skipped.
        if (uiParams == null || uiParams.Length == 0) { return; }
        if (uiParams.Length > 0) {
            currEventsType = (EnumOfficialEventsType)uiParams[0];//默认的
        }
        base.SetUI(uiParams);
    }


    protected override void OnLoadData() {
        RefreshEventList(null);

        // The strip is rebuilt first so its cells exist to receive this broadcast and highlight
        // the selected type.
        MessageController.Instance.SendNotification("OfficialEventsUIOnClick", this, currEventsType);
        moveToSelect();
        base.OnLoadData();
    }

    protected override void OnRelease() {
        MessageController.Instance.RemoveNotification("OfficialEventsUIOnClick", OpenEventsUI);

        base.OnRelease();
    }
    #endregion

    #region 按钮事件
    private void RefreshEventList(Notification notify) {
        // Cells go left to right 70 units apart from x = -85, so the third cell sits at -85 + 140
        // = 55.
        float cellPosX = -85f;
        ClearEventListItem();
        foreach (EnumOfficialEventsType itemData in officialEventsModule.allOfficialEventsList) {
            GameObject childObj = NGUITools.AddChild(panel_EventList.gameObject, objEventCell);
            OfficialEventsUICell cell = childObj.GetComponent<OfficialEventsUICell>();
            GameDebug.Log("type:" + (int)itemData);
            // Setting Source makes the cell load its icon and name and register its button sign.
            cell.Source = itemData;
            childObj.transform.localPosition = new Vector3(cellPosX, 0, 0);
            cellPosX += 70f;
        }//end for each
    }

    private void ClearEventListItem() {
        OfficialEventsUICell[] cells = panel_EventList.GetComponentsInChildren<OfficialEventsUICell>();
        for (int index = 0; index < cells.Length; index++) {
            GameObject.DestroyImmediate(cells[index].gameObject);
        }//end for
    }

    public void OpenEventsUI(Notification notify) {
        EnumOfficialEventsType currEventsUIType = (EnumOfficialEventsType)notify.Content;

        EnumUIType uitype = EnumUIType.none;
        GameDebug.Log("currEventsUIType:" + currEventsUIType);
        // A none or unlisted type falls back to the first listed event.
        if (currEventsUIType == EnumOfficialEventsType.none || !officialEventsModule.allOfficialEventsList.Contains(currEventsUIType)) {
            currEventsUIType = officialEventsModule.allOfficialEventsList[0];
        }
        // The event type is used as the ActivePrototype id, and its TypeID is cast to the
        // EnumUIType to open; a missing prototype or a TypeID of 0 leaves uitype as none.
        ActivePrototype activePrototype = PrototypeManager.Instance.GetPrototype<ActivePrototype>((int)currEventsUIType);
        if (activePrototype != null && activePrototype.TypeID > 0) {
            uitype = (EnumUIType)activePrototype.TypeID;
        }
        // With no sub-UI for this event, the open one is closed and nothing replaces it.
        if (uitype == EnumUIType.none) {
            UIManager.Instance.CloseMutexUI(lastEventsUIType);

            lastEventsUIType = uitype;

        } else if (uitype != lastEventsUIType || uitype == EnumUIType.theOfficialEventsWealUI) {
            UIManager.Instance.CloseMutexUI(lastEventsUIType);

            UIManager.Instance.OpenMutexUI(false, uitype, currEventsUIType);

            lastEventsUIType = uitype;
        }
    }
    #endregion

    /// <summary>
    /// Uses the same 70-unit spacing as RefreshEventList: the panel moves left 70 per index while
    /// the clip center moves right by the same amount, so the visible window stays put on screen.
    /// </summary>
    void moveToSelect() {
        OfficialEventsUICell[] cells = panel_EventList.GetComponentsInChildren<OfficialEventsUICell>();
        for (int index = 0; index < cells.Length; index++) {
            if (cells[index].Source == currEventsType) {
                // Indices 0 to 2 leave the panel unscrolled, middle indices scroll to the cell
                // itself, and the last three share one end position. For 10 cells and index 8, the
                // panel goes to x = -420 - 41 = -461 with clip center 460.
                if (index > 2 && index < cells.Length - 3) {
                    panel_EventList.transform.localPosition = new Vector3(0 - 70 * index, 0, 0);
                    panel_EventList.clipRange = new Vector4(-1 + 70 * index, 0, 235, 65);
                } else if (index >= cells.Length - 3) {
                    panel_EventList.transform.localPosition = new Vector3(0 - 70 * (cells.Length - 4) - 41, 0, 0);
                    panel_EventList.clipRange = new Vector4(-1 + 70 * (cells.Length - 4) + 41, 0, 235, 65);
                }
            }
        }//end for index
    }
}
