/*
 * Hosts the festival events list: builds a row of cells, one for each detail prototype of the
 * current festival type that has a UI, and opens the sub UI for the selected entry. Selection
 * always goes through the "OfficialFestivalOnClick" notification: OnLoadData sends it with
 * currentFestivalID, and OpenFestivalUI swaps the open sub UI. Only one sub UI is tracked at a
 * time, in lastOpenUI.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class OfficialFestivalEventsUI : BaseUI
{
    public UIPanel PanelList;
    OfficialFestivalModule festivalModule;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialFestivalEventsUI;
    }
    protected override void OnLoad()
    {
        festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
        festivalCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheJieRiHuoDongUI_BTCell") as GameObject;
        MessageController.Instance.AddNotification("OfficialFestivalOnClick", OpenFestivalUI);
        base.OnLoad();
    }
    /// <summary>
    /// Stays -1 until SetUI picks a default entry or receives one from its caller.
    /// </summary>
    int currentFestivalID = -1;
    EnumUIType lastOpenUI = EnumUIType.none;
    protected override void SetUI(params object[] uiParams)
    {
        // With no parameters, picks the first detail prototype in list 1106 whose FestivalID
        // matches the current festival type; a passed parameter is used as the prototype id
        // instead.
        if (uiParams == null || uiParams.Length == 0)
        {
            currentFestivalID = PrototypeManager.Instance.GetPrototypeList<FestivalActiveDetailPrototype>(1106)
                .Where<FestivalActiveDetailPrototype>(p => p.FestivalID == festivalModule.GetCurrFestivalType())
                .FirstOrDefault()
                .PrototypeId;
        }
        if (uiParams != null && uiParams.Length > 0)
        {
            currentFestivalID = (int)uiParams[0];
        }
        base.SetUI(uiParams);
    }
    protected override void OnLoadData()
    {
        refreshList();
        // The initial selection goes through the handler registered in OnLoad, so it takes the
        // same path as any other sender of this notification.
        MessageController.Instance.SendNotification("OfficialFestivalOnClick", this, currentFestivalID, false);
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("OfficialFestivalOnClick", OpenFestivalUI);
        base.OnRelease();
    }

    void OpenFestivalUI(Notification notify)
    {
        // Content holds a detail prototype id; an unknown id, or a prototype without a UI type,
        // gives EnumUIType.none.
        currentFestivalID = (int)notify.Content;
        FestivalActiveDetailPrototype activePrototype = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(currentFestivalID);
        EnumUIType uiType = EnumUIType.none;
        if (activePrototype != null)
        {
            uiType = activePrototype.UIType;
        }
        // With none, the previous sub UI is closed and nothing opens. When the type equals the one
        // already open, nothing is reopened, so the new id is not passed on.
        if (uiType == EnumUIType.none)
        {
            UIManager.Instance.CloseMutexUI(lastOpenUI);
            lastOpenUI = uiType;
        }
        else if (uiType != lastOpenUI)
        {
            UIManager.Instance.CloseMutexUI(lastOpenUI);
            UIManager.Instance.OpenMutexUI(false, uiType, currentFestivalID);
            lastOpenUI = uiType;
        }
    }


    GameObject festivalCell;

    /// <summary>
    ///刷新列表
    /// </summary>
    private void refreshList()
    {
        // Cells are laid out left to right from x = -80 in steps of 70 (-80, -10, 60, and so on);
        // prototypes without a UI type get no cell and take no slot.
        float listIndex = -80;
        clearAllListItem();
        List<FestivalActiveDetailPrototype> prototypes = PrototypeManager.Instance.GetPrototypeList<FestivalActiveDetailPrototype>(1106).Where(p => p.FestivalID == festivalModule.GetCurrFestivalType()).ToList();

        foreach (var proto in prototypes)
        {
            if (proto.UIType != EnumUIType.none)
            {
                GameObject cell = NGUITools.AddChild(PanelList.gameObject, festivalCell);
                OfficialFestivalUICell target = cell.GetComponent<OfficialFestivalUICell>();
                target.Source = proto;
                cell.transform.localPosition = new Vector3(listIndex, 0, 0);
                listIndex += 70;
            }
        }
    }
    private void clearAllListItem()
    {
        OfficialFestivalUICell[] items = PanelList.GetComponentsInChildren<OfficialFestivalUICell>();
        for (int i = 0; i < items.Length; i++)
        {
            // Old cells are destroyed immediately, so they are gone before refreshList adds the
            // new row.
            GameObject.DestroyImmediate(items[i].gameObject);
        }
    }
    private void moveToSelect()
    {
        OfficialFestivalUICell[] items = PanelList.GetComponentsInChildren<OfficialFestivalUICell>();
        for (int j = 0; j < items.Length; j++)
        {
            if (items[j].Source.PrototypeId == currentFestivalID)
            {
                // Scrolls the panel so the selected cell j is in view, shifting the position and
                // the clip centre by 70 per cell. The first three indexes leave the panel as it
                // is. Near the end it pins to items.Length - 4 plus 41, for example 10 items and j
                // = 8 give a position of -461 and a clip centre of 460.
                if (j > 2 && j < items.Length - 3)
                {
                    PanelList.transform.localPosition = new Vector3(0 - 70 * j, 0, 0);
                    PanelList.clipRange = new Vector4(-1 + 70 * j, 0, 235, 65);
                }
                else if (j >= items.Length - 3)
                {
                    PanelList.transform.localPosition = new Vector3(0 - 70 * (items.Length - 4) - 41, 0, 0);
                    PanelList.clipRange = new Vector4(-1 + 70 * (items.Length - 4) + 41, 0, 235, 65);
                }
            }
        }
    }
}
