/*
 * Shows the equipment a hero can wear in one slot as a column of cells and sends the chosen item
 * as a DoEquip request. OnLoad gets the modules, loads the cell prefab and subscribes to DoEquip;
 * SetEquipChangeUIData must follow, storing hero, part and caller before RefreshEquipList builds
 * the rows. The first four rows slide in at once, and a coroutine adds the rest one at a time.
 * When the DoEquip reply comes back, the data goes to EquipsModule and control returns to the
 * calling screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipChangeUI : BaseUI
{
    private HeroModule heroModule;
    private EquipsModule equipsModule;

    public UIPanel panel_EquipList;
    public UIButton button_Close;

    /// <summary>
    /// Cell prefab loaded once in OnLoad and cloned for every row.
    /// </summary>
    GameObject objEquipCell;
    /// <summary>
    /// Screen that opened this one; only theTeamUI makes close or a finished equip go anywhere, so
    /// the default none does nothing.
    /// </summary>
    EnumUIType openType = EnumUIType.none;

    long heroId;
    int equipPart;
    /// <summary>
    /// Handle of the running AddEquipList coroutine, kept so a refresh can stop it before
    /// rebuilding.
    /// </summary>
    Coroutine addEquipListRoutine;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theEquipChangeUI;
    }

    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

        objEquipCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheChoseEquipCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        // OnRelease removes this with the same handler, so the two calls must stay matched.
        MessageController.Instance.AddNotification("DoEquip", ResponseDoEquipData);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    public void SetEquipChangeUIData(EnumUIType openType, long heroId, int equipPart)
    {
        this.openType = openType;
        this.heroId = heroId;
        this.equipPart = equipPart;
        // Needs OnLoad to have run first, since the rebuild uses equipsModule and the loaded
        // prefab.
        RefreshEquipList(null);
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("DoEquip", ResponseDoEquipData);
        base.OnRelease();
    }

    #region  按钮回调函数
    void ButtonOnClick_Close(ButtonScript obj, object args,object param1,object param2)
    {
        switch (openType)
        {
            case EnumUIType.theTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
        }
    }
    #endregion

    #region 装备
    private void RefreshEquipList(Notification notify)
    {
        // Stopping the old coroutine first keeps it from adding cells from the previous list after
        // the clear below.
        if (addEquipListRoutine != null)
        {
            StopCoroutine(addEquipListRoutine);
            addEquipListRoutine = null;
        }
        ClearEquipListItem();

        UIDraggablePanel  panel_EquipList_Drag = panel_EquipList.GetComponent<UIDraggablePanel>();
        // Resets the scroll position to the start so the new list is seen from its first row.
        panel_EquipList_Drag.SetDragAmount(0.0f,0.0f,false);

        // Rows are 98 apart going down: 153.81, 55.81, -42.19, -140.19, leaving Y at -238.19 after
        // four rows.
        float Y = 153.81f;

        List<EquipItemData> equipList = equipsModule.GetEquipPartList(heroId, (EnumEquipPart)equipPart);
        for (int i = 0; i < equipList.Count; i++)
        {
            // Only the first four rows are built and animated here; AddEquipList adds the rest.
            if (i >= 4)
            {
                break;
            }
            GameObject item = NGUITools.AddChild(panel_EquipList.gameObject, objEquipCell);
            EquipChangeUICell equipUICell = item.GetComponent<EquipChangeUICell>();
            equipUICell.SetItemCellData(equipList[i]);
            item.transform.localPosition = new Vector3(300.0f, Y, 0.0f);
            // Each row slides from x = 300 to x = 0 over 0.5 s, with delays of 0.1, 0.2, 0.3 and
            // 0.4 s for rows 0 to 3.
            iTween.MoveTo(item.gameObject, iTween.Hash("position", new Vector3(0.0f, item.transform.localPosition.y, 0.0f),
                                                        "islocal", true,
                                                        "delay", 0.1f + i * 0.1f,
                                                        "time", 0.5f));
            Y += -98.0f;
        }

        // Y now holds the slot below the last animated row, so the coroutine continues the column
        // from there.
        addEquipListRoutine = StartCoroutine(AddEquipList(Y,equipList));
    }

    /// <summary>
    /// Waits 0.1 s, then adds rows from index 4 on, one every 0.1 s, placed at x = 0 with no slide;
    /// with four rows or fewer it adds nothing.
    /// </summary>
    IEnumerator AddEquipList(float Y,List<EquipItemData> equipList)
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < equipList.Count; i++)
        {
            if (i >= 4)
            {
                GameObject item = NGUITools.AddChild(panel_EquipList.gameObject, objEquipCell);
                EquipChangeUICell equipUICell = item.GetComponent<EquipChangeUICell>();
                equipUICell.SetItemCellData(equipList[i]);
                item.transform.localPosition = new Vector3(0.0f, Y, 0.0f);
                Y += -98.0f;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    void ClearEquipListItem()
    {
        EquipChangeUICell[] tempToyboxItems = panel_EquipList.GetComponentsInChildren<EquipChangeUICell>();
        for (int i = 0; i < tempToyboxItems.Length; i++)
        {
            // DestroyImmediate removes the cells at once, so they are gone before new ones are
            // added in the same frame.
            DestroyImmediate(tempToyboxItems[i].gameObject);
        }
    }

    public void SendDoEquipMessage(long equipId)
    {
        GameDebug.Log("SendDoEquipMessage 上阵 equipId = " + equipId);
        Notification notification = new Notification("DoEquip", this);
        notification["notification_connect_ui"] = true;
        notification["heroID"] = heroId;
        notification["equipID"] = equipId;
        // The reply comes back as the DoEquip notification subscribed in OnLoad and is handled by
        // ResponseDoEquipData.
        notification.Send();
    }

    private void ResponseDoEquipData(Notification notify)
    {
        GameDebug.Log("装备成功！！！！");
        // The `as` cast gives null for any other content type, and GotDoEquipData receives that
        // null.
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        equipsModule.GotDoEquipData(dic);
        switch (openType)
        {
            case EnumUIType.theTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                break;
        }
    }
    #endregion
}
