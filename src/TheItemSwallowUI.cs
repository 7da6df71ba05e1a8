/*
 * Lets the player pick heroes to be consumed by the hero passed in SetUI, building one cell per
 * candidate directly from a prefab. RefreshSwallowHeroList clears the module's swallowHeroList and
 * destroys the old cells. It then stacks new cells from y 160 downward in steps of 90, so the
 * third cell sits at -20. CalcSwallowList totals the count and AllExp of the picked heroes. Both
 * buttons return to the hero upgrade screen with the same hero; Close clears the picks first,
 * while Confirm keeps them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TheItemSwallowUI : BaseUI
{
    HeroModule heroModule;
    public UIButton button_Close;
    public UIButton button_Confire;
    public UILabel label_Num;
    public UILabel label_Exp;
    public UIPanel panel_List;
    /// <summary>
    /// Cell prefab loaded once in OnLoad and cloned for every candidate.
    /// </summary>
    GameObject objHeroCell;

    EnumItemSwallowType itemSwallowType;
    HeroItemData heroItemData;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theItemSwallowUI;
    }

    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        objHeroCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheWuJiangSellUICell") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);
        
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        // For the hero kind, the second parameter must be the HeroItemData of the hero being fed.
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
                RefreshSwallowHeroList(null);         
                break;
        }

        // The counters start at zero because the refresh has just cleared all picks.
        label_Num.text = "0";
        label_Exp.text = "0";
    }

    //刷新吞噬武将列表
    void RefreshSwallowHeroList(Notification notify)
    {
        heroModule.swallowHeroList.Clear();
        ClearSwallowHeroListItem();

        UIDraggablePanel panel = panel_List.GetComponent<UIDraggablePanel>();
        // Scrolls the list back to its start before the cells are rebuilt.
        panel.SetDragAmount(0.0f, 0.0f, false);

        float CellInitPosY = 160;

        List<HeroItemData> swallowList = heroModule.GetHeroSwallowList(heroItemData.HeroId);
        for (int i = 0; i < swallowList.Count; i++)
        {
            GameObject item = NGUITools.AddChild(panel_List.gameObject, objHeroCell);
            HeroSellUICell heroSellUICellScript = item.GetComponent<HeroSellUICell>();
                heroSellUICellScript.SetHeroSellUICellType(swallowList[i], EnumHeroSellUICellType.heroSwallow);
            item.transform.localPosition = new Vector3(0f, CellInitPosY, 0f);
            CellInitPosY += -90f;
        }
    }

    //清除吞噬武将列表
    void ClearSwallowHeroListItem()
    {
        HeroSellUICell[] heroSellUICellChildComponet = panel_List.GetComponentsInChildren<HeroSellUICell>();
        for (int index = 0; index < heroSellUICellChildComponet.Length; index++)
        {
            // DestroyImmediate removes the old cells at once rather than at the end of the frame,
            // so they are gone before the new cells are added.
            DestroyImmediate(heroSellUICellChildComponet[index].gameObject);
        }
    }

	//按钮控制关闭
	void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{
        // Clearing the picks before leaving means Close discards every selection made on this
        // screen.
        heroModule.swallowHeroList.Clear();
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
                    // The experience shown is the sum of the AllExp of every picked hero.
                    exp += heroItemData.AllExp;
                }
                break;
        }
        label_Num.text = string.Empty + num;
        label_Exp.text = string.Empty + exp;
    }
}
