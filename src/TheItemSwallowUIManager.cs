/*
 * Lets the player pick heroes to be consumed by the hero passed in SetUI, showing the candidates
 * in a TableView. On each data load it snapshots the module's swallowHeroList and fetches the
 * candidates for that hero. Close puts the snapshot back, so only Confirm keeps picks made here.
 * Both buttons then return to the hero upgrade screen with the same hero. CalcSwallowList totals
 * the count and AllExp of the picked heroes. GetUIType returns the same value as TheItemSwallowUI.
 */
using UnityEngine;
using System.Collections.Generic;
///
///吞噬UI
public class TheItemSwallowUIManager : BaseUI
{
    HeroModule heroModule;
    public UIButton button_Close;
    public UIButton button_Confire;
    public UILabel label_Num;
    public UILabel label_Exp;
	public UIPanel panel_List;
    public ListItemBase heroItemTemplate;

	public TableView herotableView;

	List<HeroItemData> swallowList;
	/// <summary>
	/// Copy of the picks taken on entry; Close restores it.
	/// </summary>
	List<long> saveSwallowList;
    EnumItemSwallowType itemSwallowType;
    HeroItemData heroItemData;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theItemSwallowUI;
	}

    protected override void OnLoad()
    {
		saveSwallowList = new List<long> ();
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();

		herotableView.itemForRowAtIndexPath = GetHeroItem;
		herotableView.numOfRows = HeroNumOfRows;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);
        
        base.OnLoad();
    }



	void InitHeroListData()
	{
		// Takes a snapshot of the selection as it was on entry, so Close can put it back. The
		// snapshot list is cleared first, so each reopen starts from the current selection.
		saveSwallowList.Clear();
		saveSwallowList.AddRange(heroModule.swallowHeroList);
		// The candidates depend on the target hero, so SetUI must have set heroItemData first.
		swallowList = heroModule.GetHeroSwallowList (heroItemData.HeroId);

		herotableView.ReloadData ();
	}

	IListItem GetHeroItem(TableView tableView, int index)
	{
        ListItemBase item = tableView.DequeueReusableItem() as ListItemBase;
        // Builds a cell from the template only when the table has none to recycle.
        if (item == null)
        {
            item = tableView.CreateNewItem(heroItemTemplate) as ListItemBase;
        }
        // Past the end of the list, the cell is returned without new data.
        if (index < swallowList.Count)
        {
            HeroSellUICell heroSellUICell = item.GetComponent<HeroSellUICell>();
                heroSellUICell.SetHeroSellUICellType(swallowList[index], EnumHeroSellUICellType.heroSwallow);
        }
		return item;
	}

	int HeroNumOfRows(TableView tablew)
	{
       // Zero rows until InitHeroListData has fetched the list.
       return swallowList == null ? 0 : swallowList.Count;
	}

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
        {
            // With no parameters, base.SetUI is skipped and the previous kind and hero stay in
            // place.
            return;
        }
        itemSwallowType = (EnumItemSwallowType)(int)uiParams[0];
        switch (itemSwallowType)
        {
            case EnumItemSwallowType.hero:
                heroItemData = (HeroItemData)uiParams[1];
                break;
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        SetTheItemSellUIData();

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    void SetTheItemSellUIData()
	{
		switch (itemSwallowType)
        {
            case EnumItemSwallowType.hero:
				InitHeroListData();
				break;
		}

        // The labels are set to zero here and change only when CalcSwallowList runs; the picks
        // themselves are kept.
        label_Num.text = "0";
        label_Exp.text = "0";
    }

	//按钮控制关闭
    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
		// Close restores the entry snapshot by assigning a copy of it, so the module and this
		// screen keep separate list objects.
		heroModule.swallowHeroList = new List<long>(saveSwallowList);
        ConfireSelect();
    }

    void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        ConfireSelect();
    }

    //确认选择
    void ConfireSelect()
    {
        switch (itemSwallowType)
        {
            case EnumItemSwallowType.hero:
                // Same return as Close but without the restore, so confirmed picks stay in the
                // module.
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUpUI, EnumUIType.theHeroUI, heroItemData, false);
                break;
        }
    }

    //计算吞噬列表
    public void CalcSwallowList()
    {
        int num = 0;
        int exp = 0;
        switch (itemSwallowType)
        {
            case EnumItemSwallowType.hero:
                num = heroModule.swallowHeroList.Count;
                
                for (int i = 0; i < num; i++)
                {
                    HeroItemData heroItemData = heroModule.GetHeroItemData(heroModule.swallowHeroList[i]);
                    // Adds up the AllExp of every picked hero: picking heroes worth 100 and 250
                    // shows 2 and 350.
                    exp += heroItemData.AllExp;
                }
                break;
        }
        label_Num.text = string.Empty + num;
        label_Exp.text = string.Empty + exp;
    }

}
