/*
 * Lists the heroes that can be placed into a team slot and returns to the team screen once a
 * placement is confirmed. SetHeroChangeUIData must be called after the screen opens: it records
 * the opener and the slot index, then reloads heroTableView. The table gets its row count and
 * cells from GetHeroNumOfRow and GetChanegHero, both reading changeHeroList.
 * SendHeroAddToTeamMessage sends a "HeroAddToTeam" request for the slot. ResponseHeroAddToTeamData
 * stores the returned team, hero, equipment and talisman data in their modules before opening the
 * team screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroChangeManagerUI : BaseUI
{
    List<HeroItemData> changeHeroList;

    /// <summary>
    /// Slot index passed to each cell and sent as "postion" in the request. Values at or above
    /// BattleTeamUIData.teamHeroCount make the team screen open with true instead of false.
    /// </summary>
    public int addTeamPos = 0;

    EnumUIType openType = EnumUIType.none;

    float cellPosY = -70;

    HeroModule heroModule;
    EquipsModule equipsModule;
    BagModule bagModule;
    BattleTeamModule battleTeamModule;

    public TableView heroTableView;
    public ListItemBase heroItemTemplate;
    public UIButton button_Close;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theHeroChangeUI;
    }

    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();

        // The table pulls rows through these two delegates. Until SetHeroChangeUIData loads
        // changeHeroList, it reports 0 rows.
        heroTableView.itemForRowAtIndexPath = GetChanegHero;
        heroTableView.numOfRows = GetHeroNumOfRow;

        UIManager.SetButtonEventHandler (button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);

        MessageController.Instance.AddNotification("HeroAddToTeam", ResponseHeroAddToTeamData);

        base.OnLoad();
    }

    protected override void SetUI (params object[] uiParams)
    {
        base.SetUI (uiParams);
    }

    void InitHeroList()
    {
        changeHeroList = heroModule.GetChangeHeroList();
        heroTableView.ReloadData();
    }

    private IListItem GetChanegHero(TableView tableView, int index)
    {
        // A dequeued item is reused when the table has one, and a new one is created from
        // heroItemTemplate only otherwise. The cell's slot is set every time, since a reused cell
        // may still hold the value from an earlier load.
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;

        if (item == null)
        {
            item = tableView.CreateNewItem(heroItemTemplate) as ListItemBase;
        }

        HeroChangeUICell heroChangeUICell = item.GetComponent<HeroChangeUICell>();

        if(heroChangeUICell != null)
        {
            heroChangeUICell.SetAddTeamPos(this.addTeamPos);
        }

        item.SetItemCellData(changeHeroList[index]);

        return item;
    }

    private int GetHeroNumOfRow (TableView tablew)
    {
        return changeHeroList == null ? 0 : changeHeroList.Count;
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("HeroAddToTeam", ResponseHeroAddToTeamData);
        base.OnRelease();
    }

    public void SetHeroChangeUIData(EnumUIType openType, int addTeamPos)
    {
        this.openType = openType;
        this.addTeamPos = addTeamPos;

        InitHeroList();
    }

    void ButtonOnClick_Close (ButtonScript obj, object args, object param1, object param2)
    {   
        // For theTeamUI, the flag follows the same slot test used after a placement. Any opener
        // other than the two listed closes only this screen.
        switch (openType)
        {
            case EnumUIType.theTeamUI:
                if (addTeamPos >= BattleTeamUIData.teamHeroCount)
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, true);
                }
                else
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                }
                break;

            case EnumUIType.theHeroInfoUI:
                UIManager.Instance.OpenMutexUI (true, EnumUIType.theTeamUI, false);
                break;

            default:
                UIManager.Instance.CloseMutexUI(EnumUIType.theHeroChangeUI);
                break;
        }
    }

    public void SendHeroAddToTeamMessage(long heroId)
    {
        GameDebug.Log("SendHeroAddToTeamMessage 上阵 heroid = " + heroId);
        Notification notification = new Notification("HeroAddToTeam", this, null);
        notification ["notification_connect_ui"] = true;
        notification ["heroID"] = heroId;
        notification ["postion"] = addTeamPos;
        notification.Send ();
    }

    void ResponseHeroAddToTeamData(Notification notify)
    {
        GameDebug.Log("武将上阵成功！！！！");
        Dictionary<string, object> data = notify.Content as Dictionary<string, object>;

        // Team and troop data are loaded on every reply. The remaining sections are applied only
        // when their key is present, each overwriting the module entry with the same id.
        battleTeamModule.LoadHeroTeamData(data);
        battleTeamModule.LoadHeroTroopsData(data);

        if (data.ContainsKey("hero"))
        {
            Dictionary<string, object> heroTable = data["hero"] as Dictionary<string, object>;
            HeroItemData changeHeroItemData = HeroItemData.GetHeroItemData(heroTable);
            heroModule.SetHeroItemData(changeHeroItemData.HeroId, changeHeroItemData);
        }

        if (data.ContainsKey("changeHero"))
        {
            Dictionary<string, object> changeTable = data["changeHero"] as Dictionary<string, object>;
            HeroItemData changeHeroItemData = HeroItemData.GetHeroItemData(changeTable);
            heroModule.SetHeroItemData(changeHeroItemData.HeroId, changeHeroItemData);
        }

        if (data.ContainsKey("equipmentList"))
        {
            List<object> equplist = data["equipmentList"] as List<object>;

            // Each list entry is converted and stored under its own EquipId. Talismans below
            // follow the same pattern, keyed by ItemId.
            foreach (object equip in equplist)
            {
                Dictionary<string,object> equipTable = equip as Dictionary<string,object>;
                EquipItemData changeEquipItemData = EquipItemData.GetEquipItemData(equipTable);
                equipsModule.SetEquipItemData(changeEquipItemData.EquipId, changeEquipItemData);
            }
        }

        if (data.ContainsKey("talismanList"))
        {
            List<object> talismanlist = data["talismanList"] as List<object>;

            foreach (object talisman in talismanlist)
            {
                Dictionary<string,object> talismanTable = talisman as Dictionary<string,object>;
                TreasureItemData changeTreasureItemData = TreasureItemData.GetTreasureItemData(talismanTable);
                bagModule.SetTalismanData(changeTreasureItemData.ItemId, changeTreasureItemData);
            }
        }

        // Same slot test as the close button. For example, with a teamHeroCount of 6, slot 6 opens
        // the team screen with true and slot 2 opens it with false.
        if (addTeamPos >= BattleTeamUIData.teamHeroCount)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, true);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
        }
    }
}
