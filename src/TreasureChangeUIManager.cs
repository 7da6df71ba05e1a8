/*
 * Table-view version of the treasure swap list for one hero's equip part. SetEquipChangeUIData
 * stores the caller, hero and part and reloads the table, whose delegates, set in OnLoad, pull
 * rows from the list BagModule returns, so OnLoad must have run first. TreasureChangeCellUI rows
 * call SendEquipTalismanMessage. The EquipTalisman reply updates BagModule and returns to the team
 * UI when that UI opened this one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureChangeUIManager : BaseUI
{
    public UIButton button_Close;

    public ListItemBase treasureItemTemplete;

    public TableView treasuretableView;

    private long heroId;

    private int equipPart;

    private BagModule bagModule;

    private List<TreasureItemData> treasureItemList;

    private EnumUIType openType = EnumUIType.none;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureChangeUI;
    }

    protected override void OnLoad()
    {
        this.bagModule = ModuleManager.Instance.GetModule<BagModule>();
        this.treasuretableView.numOfRows = new TableView.NumOfRows(this.TreasureNumOfRows);
        this.treasuretableView.itemForRowAtIndexPath = new TableView.GetItem(this.GetTreasureItem);
        UIManager.SetButtonEventHandler(this.button_Close.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Close), null, null);
        MessageController.Instance.AddNotification("EquipTalisman", new ControllerHandler(this.ResponseDoTalismanData));
        base.OnLoad();
    }

    private void InitTreasureList()
    {
        this.treasureItemList = this.bagModule.GetTreasureListByPartIndex(this.heroId, (EnumEquipPart)this.equipPart);
        this.treasuretableView.ReloadData();
    }

    /// <summary>
    /// Reuses a queued cell or copies treasureItemTemplete, then fills it with the row's data.
    /// </summary>
    private IListItem GetTreasureItem(TableView tableView, int index)
    {
        ListItemBase listItemBase = tableView.DequeueReusableItem() as ListItemBase;
        if (listItemBase == null)
        {
            listItemBase = (tableView.CreateNewItem(this.treasureItemTemplete) as ListItemBase);
        }
        listItemBase.SetItemCellData(this.treasureItemList[index]);
        return listItemBase;
    }

    /// <summary>
    /// Zero until SetEquipChangeUIData has loaded a list.
    /// </summary>
    private int TreasureNumOfRows(TableView tablew)
    {
        return (treasureItemList == null) ? 0 : this.treasureItemList.Count;
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("EquipTalisman", new ControllerHandler(this.ResponseDoTalismanData));
        base.OnRelease();
    }

    /// <summary>
    /// Closing only navigates when theTeamUI opened this list, reopening it with false as its
    /// parameter.
    /// </summary>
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
        this.InitTreasureList();
    }

    public void SendEquipTalismanMessage(long equipId)
    {
        GameDebug.Log("SendEquipTalismanMessage 上阵 equipId = " + equipId);
        Notification notification = new Notification("EquipTalisman", this, null);
        notification["heroID"] = this.heroId;
        notification["talismanID"] = equipId;
        notification["notification_connect_ui"] = true;
        notification.Send(true, true, null);
    }

    /// <summary>
    /// Passes the reply dictionary to BagModule, then returns to the team UI under the same
    /// condition as closing.
    /// </summary>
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
