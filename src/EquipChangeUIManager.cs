/*
 * Lists the equipment a hero can wear in one slot through a TableView with reused cells, and sends
 * the chosen item as a DoEquip request. OnLoad wires the table callbacks, the close button and the
 * DoEquip subscription. SetEquipChangeUIData then stores hero, part and caller and reloads the
 * table. When the reply arrives, the data goes to EquipsModule and control returns to the calling
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipChangeUIManager : BaseUI
{
    public long heroId;
    public int equipPart;

    private HeroModule heroModule;
    private EquipsModule equipsModule;

    public UIButton button_Close;

    public ListItemBase equipItemTemplete;
    public TableView equipTableview;

    private List<EquipItemData> equipList;

    EnumUIType openType = EnumUIType.none;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theEquipChangeUI;
    }

    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();

        // TableView pulls its rows through these two callbacks, and both read equipList.
        equipTableview.itemForRowAtIndexPath = GetEquipItem;
        equipTableview.numOfRows = EquipNumOfRows;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        MessageController.Instance.AddNotification("DoEquip", ResponseDoEquipData);
        base.OnLoad();
    }

    public void SetEquipChangeUIData(EnumUIType openType, long heroId, int equipPart)
    {
        this.openType = openType;
        this.heroId = heroId;
        this.equipPart = equipPart;
        InitEquipItemList();
    }

    private void InitEquipItemList()
    {
        equipList = equipsModule.GetEquipPartList(heroId, (EnumEquipPart)equipPart);
        // ReloadData makes the table query EquipNumOfRows and GetEquipItem again for the list just
        // fetched.
        equipTableview.ReloadData();
    }

    IListItem GetEquipItem(TableView tableView, int index)
    {
        // A recycled cell is reused if the table has one; otherwise a new one is built from
        // equipItemTemplete. Either way it is refilled for this index.
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;
        if (item == null)
        {
            item = tableView.CreateNewItem(equipItemTemplete) as ListItemBase;
        }
        item.SetItemCellData(equipList[index]);
        return item;
    }

    int EquipNumOfRows(TableView tablew)
    {
        // Returns zero until SetEquipChangeUIData loads a list, so an earlier reload draws no
        // rows.
        return equipList == null ? 0 : equipList.Count;
    }
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("DoEquip", ResponseDoEquipData);
        base.OnRelease();
    }

    #region  按钮回调函数
    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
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
    /// <summary>
    /// Each row's equip button calls this; heroId comes from the last SetEquipChangeUIData call.
    /// </summary>
    public void SendDoEquipMessage(long equipId)
    {
        GameDebug.Log("SendDoEquipMessage 上阵 equipId = " + equipId);
        Notification notification = new Notification("DoEquip", this);
        notification["notification_connect_ui"] = true;
        notification["heroID"] = heroId;
        notification["equipID"] = equipId;
        notification.Send();
    }

    private void ResponseDoEquipData(Notification notify)
    {
        GameDebug.Log("装备成功！！！！");
        Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
        // Passes the reply to EquipsModule, then reopens the team screen if that screen opened
        // this one.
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
