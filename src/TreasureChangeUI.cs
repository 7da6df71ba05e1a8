/*
 * Lists the treasures that fit one equip part of a hero, building each row from a prefab instead
 * of a table view and sliding the rows in from the right. SetEquipChangeUIData must be called
 * after OnLoad, since it needs bagModule and the loaded prefab; it stores the hero, part and
 * caller, then rebuilds the list. Equip requests go out as EquipTalisman messages. The reply,
 * heard under the same name, is passed to BagModule before the view returns to the team UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureChangeUI : BaseUI
{
    public UIPanel panel_TreasureList;

    public UIButton button_Close;
    private GameObject objTreasureCell;

    private long heroId;

    private int equipPart;

    /// <summary>
    /// Which UI opened this one. Closing and a successful equip go back only to theTeamUI and do
    /// nothing for any other value.
    /// </summary>
    private EnumUIType openType = EnumUIType.none;

    private BagModule bagModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureChangeUI;
    }

    protected override void OnLoad()
    {
        this.bagModule = ModuleManager.Instance.GetModule<BagModule>();
        this.objTreasureCell = (ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBaoWuChoseCell") as GameObject);
        UIManager.SetButtonEventHandler(this.button_Close.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Close), null, null);
        MessageController.Instance.AddNotification("EquipTalisman", new ControllerHandler(this.ResponseDoTalismanData));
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

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("EquipTalisman", new ControllerHandler(this.ResponseDoTalismanData));
        base.OnRelease();
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        if (this.openType == EnumUIType.theTeamUI)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, new object[]
            {
            false
            });
        }
    }

    public void SetEquipChangeUIData(EnumUIType openType, long heroId, int equipPart)
    {
        this.openType = openType;
        this.heroId = heroId;
        this.equipPart = equipPart;
        this.RefreshTreasureList(null);
    }

    /// <summary>
    /// Clears the old rows and resets the drag amount to zero before adding one row per treasure.
    /// Rows start at x 300, from y 153.81 and 98 units apart, and tween to x 0 with a 0.1-second
    /// stagger: the third row (i 2) sits at y -42.19 and starts moving after 0.3 seconds, taking
    /// 0.5.
    /// </summary>
    private void RefreshTreasureList(Notification notify)
    {
        this.ClearTreasureListItem();
        UIDraggablePanel component = this.panel_TreasureList.GetComponent<UIDraggablePanel>();
        component.SetDragAmount(0f, 0f, false);
        float num = 153.81f;
        TreasureItemData treasureItemData = null;
        List<TreasureItemData> treasureListByPartIndex = this.bagModule.GetTreasureListByPartIndex(this.heroId, (EnumEquipPart)this.equipPart);
        for (int i = 0; i < treasureListByPartIndex.Count; i++)
        {
            treasureItemData = treasureListByPartIndex[i];
            GameObject gameObject = NGUITools.AddChild(this.panel_TreasureList.gameObject, this.objTreasureCell);
            TreasureChangeCellUI component2 = gameObject.GetComponent<TreasureChangeCellUI>();
            component2.SetItemCellData(treasureItemData);
            gameObject.transform.localPosition = new Vector3(300f, num, 0f);
            iTween.MoveTo(gameObject.gameObject, iTween.Hash(new object[]
            {
                "position",
                new Vector3(0f, gameObject.transform.localPosition.y, 0f),
                "islocal",
                true,
                "delay",
                0.1f + (float)i * 0.1f,
                "time",
                0.5f
            }));
            num -= 98f;
        }
    }

    /// <summary>
    /// DestroyImmediate removes the old rows at once, so they are gone before the new rows are
    /// added in the same call.
    /// </summary>
    private void ClearTreasureListItem()
    {
        TreasureChangeCellUI[] componentsInChildren = this.panel_TreasureList.GetComponentsInChildren<TreasureChangeCellUI>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            UnityEngine.Object.DestroyImmediate(componentsInChildren[i].gameObject);
        }
    }

    /// <summary>
    /// heroID and talismanID name the hero and the treasure. notification_connect_ui is set to
    /// true, as for the bag's expand requests.
    /// </summary>
    public void SendEquipTalismanMessage(long equipId)
    {
        GameDebug.Log("SendEquipTalismanMessage 上阵 equipId = " + equipId);
        Notification notification = new Notification("EquipTalisman", this, null);
        notification["heroID"] = this.heroId;
        notification["talismanID"] = equipId;
        notification["notification_connect_ui"] = true;
        notification.Send(true, true, null);
    }

    private void ResponseDoTalismanData(Notification notify)
    {
        GameDebug.Log("装备成功！！！！");
        Dictionary<string, object> dictionary = notify.Content as Dictionary<string, object>;
        this.bagModule.GotDoTalismanData(dictionary);
        if (this.openType == EnumUIType.theTeamUI)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, new object[]
            {
            false
            });
        }
    }
}
