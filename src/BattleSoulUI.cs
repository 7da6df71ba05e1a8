/*
 * Runs a two-tab screen that lists hunt soul fragments and owned battle souls. Clicking a tab
 * checkbox calls SetState, which switches the visible panel and rebuilds that tab's list from the
 * battle soul module. Both tabs share one list of spawned cells, so each rebuild destroys the
 * other tab's cells first. Clicking a cell's head button looks the soul up by item id and shows it
 * in a single detail popup, which is created on first use and destroyed along with this UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSoulUI : BaseUI 
{
    //框架
    public UIPanel panel_HuntSoul;
    public UIPanel panle_BattleSoul;

    //包含的物品的列表
    public UIPanel panle_HuntSoulCellList;
    public UIPanel pable_BattleSoulCellList;
    
    //切换
    public UICheckbox checkbox_HuntSoul;
    public UICheckbox checkbox_BattleSoul;

    public UIButton button_HuntSoul;
    public UIButton button_GeneralSoulToken;
    public UIButton button_MuchHuntSoul;

    public UILabel lable_SilverCoin;
   
    /// <summary>
    /// 其他相关的
    /// </summary>
    private GameObject objBattleSouleInfo;
    private GameObject objHuntSoulCell;
    private GameObject objBagBattleSoulCell;
    private BattleSouleInfo battleSoulInfo;
    /// <summary>
    /// Holds the cells of whichever tab is shown; ClearBattleSoulList empties it before every
    /// rebuild.
    /// </summary>
    private List<GameObject> battleSoulList;


    //模块类
    private BattleSoulModule battleSoulModule;
    //当前的状态
    BattleSoulCheckEnum curState;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleSoulUI;
    }
    protected override void OnLoad()
    {
        battleSoulModule = ModuleManager.Instance.GetModule<BattleSoulModule>();
        objBattleSouleInfo = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheZhanHunXinXiUI") as GameObject;
        objHuntSoulCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ZhanHunCell") as GameObject;
        objBagBattleSoulCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheZhanHunUICell") as GameObject;

        // The tab checkboxes pass their enum value as param1, and CheckOnFrameCheckbox converts it
        // back into the tab state.
        UIManager.SetButtonEventHandler(checkbox_HuntSoul.gameObject,  EnumButtonEvent.OnClick, CheckOnFrameCheckbox, BattleSoulCheckEnum.BattleSoulCheck_HuntSoul, null);
        UIManager.SetButtonEventHandler(checkbox_BattleSoul.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, BattleSoulCheckEnum.BattleSoulCheck_BattleSoul, null);

        UIManager.SetButtonEventHandler(button_HuntSoul.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HuntSoul, true, null);
        UIManager.SetButtonEventHandler(button_GeneralSoulToken.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_GeneralSoulToken, true, null);
        UIManager.SetButtonEventHandler(button_MuchHuntSoul.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_MuchHuntSoul, true, null);

        InitData();
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        if (battleSoulInfo != null)
        {
           // The popup is created without a parent, so it is destroyed here explicitly rather than
           // along with this UI's objects.
           GameObject.DestroyImmediate(battleSoulInfo.gameObject);
        }
        battleSoulInfo = null;
        base.OnDoDestroy();
    }

    //初始化数据
    private void InitData() 
    {
        // Created before SetState so that the first rebuild has a list to clear and fill.
        battleSoulList = new List<GameObject>();
        // curState starts at the enum default (no tab), so this call builds the hunt list.
        SetState(BattleSoulCheckEnum.BattleSoulCheck_HuntSoul);
    }
    //设置状态
    private void SetState(BattleSoulCheckEnum state) 
    {
        if (state != curState) 
        {
            curState = state;
            switch (curState) 
            {
                case BattleSoulCheckEnum.BattleSoulCheck_HuntSoul :
                {
                    panel_HuntSoul.gameObject.SetActive(true);
                    panle_BattleSoul.gameObject.SetActive(false);
                    RefreshHuntSoulList();
                }
                break;
                case BattleSoulCheckEnum.BattleSoulCheck_BattleSoul:
                {
                    panel_HuntSoul.gameObject.SetActive(false);
                    panle_BattleSoul.gameObject.SetActive(true);
                    RefreshBattleSoulList();
                }
                break;
            }
        }
    }

    //刷新猎魂碎片的列表
    private void RefreshHuntSoulList() 
    {
        ClearBattleSoulList();
        Vector2 startpos = new Vector2(-107.8f, 60.84866f);
        Vector2  cellOffset = new Vector2(54, 60);

        Vector3  setPos = Vector3.zero;
        List<BattleSoulItemData> list = battleSoulModule.GetHuntSoulList();
        for (int i = 0; i < list.Count;++i )
        {
            // Lays cells out five per row, left to right and then downward. Cell 7 lands in column
            // 2, row 1, at x = -107.8 + 2 * 54 = 0.2 and y = 60.84866 - 60 = 0.84866.
            setPos.x = startpos.x + i % 5 * cellOffset.x;
            setPos.y = startpos.y - i / 5 * cellOffset.y;
            GameObject retObj = NGUITools.AddChild(panle_HuntSoulCellList.gameObject, objHuntSoulCell);
            retObj.transform.localPosition = setPos;
            HuntSoulCellUI script = retObj.GetComponent<HuntSoulCellUI>();
            script.SetHuntSoulCellData(list[i]);
            // The head button carries the item id as param1, which ButtonOnClick_Head unboxes as a
            // long.
            UIManager.SetButtonEventHandler(script.button_head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, list[i].ItemId, null);
            battleSoulList.Add(retObj);
        }
    }

    //刷新战魂的列表
    private void RefreshBattleSoulList() 
    {
        ClearBattleSoulList();
        Vector2 startpos = new Vector2(0, 132);
        Vector2 cellOffset = new Vector2(0, 92);
        Vector3 setPos = Vector3.zero;
        List<BattleSoulItemData> list = battleSoulModule.GetBattleSoulList();
        for (int i = 0; i < list.Count; ++i)
        {
            // Battle souls form a single column spaced 92 units apart, starting from y = 132; the
            // third cell (i = 2) sits at y = -52.
            setPos.y = startpos.y - i * cellOffset.y;
            GameObject retObj = NGUITools.AddChild(pable_BattleSoulCellList.gameObject, objBagBattleSoulCell);
            retObj.transform.localPosition = setPos;
            BattleSoulBagCell script = retObj.GetComponent<BattleSoulBagCell>();
            script.SetBattleSoulData(list[i]); 
            UIManager.SetButtonEventHandler(script.button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, list[i].ItemId, null);
            battleSoulList.Add(retObj);
        }
    }

    //清除战魂列表
    private void ClearBattleSoulList() 
    {
        for (int i = 0; i < battleSoulList.Count; ++i) 
        {
            // DestroyImmediate removes each cell at once instead of at the end of the frame.
            GameObject.DestroyImmediate(battleSoulList[i]);
        }
        battleSoulList.Clear();
    }

    /// <summary>
    /// 点击头像触发的事件
    /// </summary>
    private void ButtonOnClick_Head(ButtonScript obj,object args,object param1,object param2) 
    {
        long dataId = (long)param1;
        BattleSoulItemData itemData = battleSoulModule.GetBattleSoulData(dataId);
        // An id the module can't resolve leaves the popup as it is.
        if (itemData != null) 
        {
            SetBattleDataInfo(itemData);
        }
    }

    /// <summary>
    /// 放置战魂的信息
    /// </summary>
    /// <param name="itemData"></param>
    private void SetBattleDataInfo(BattleSoulItemData itemData) 
    {
        // The popup is instantiated on first use and reused afterwards. Each call reactivates it,
        // since its close buttons only deactivate it.
        if (battleSoulInfo == null)
        {
            GameObject obj = Instantiate(objBattleSouleInfo) as GameObject;
            battleSoulInfo = obj.GetComponent<BattleSouleInfo>();
        }
        battleSoulInfo.gameObject.SetActive(true);
        // Passing this UI's type makes the popup show its battle soul screen buttons rather than
        // the equipment ones.
        battleSoulInfo.SetBattleSoulInfo(this.GetUIType(), itemData);
    }

    //点击头的切换的tog
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        BattleSoulCheckEnum state = (BattleSoulCheckEnum)(int)param1;
        SetState(state);
    }
    /// <summary>
    /// 点击猎魂按钮
    /// </summary>
    private void ButtonOnClick_HuntSoul(ButtonScript obj,object args,object param1,object param2) 
    {
       
    }

    /// <summary>
    /// 点击战魂指引
    /// </summary>
    public void ButtonOnClick_GeneralSoulToken(ButtonScript obj, object args, object param1, object param2) 
    {

    }

    /// <summary>
    /// 点击神将选择
    /// </summary>
    private void ButtonOnClick_MuchHuntSoul(ButtonScript obj,object args,object param1, object param2) 
    {
        
    }
}
