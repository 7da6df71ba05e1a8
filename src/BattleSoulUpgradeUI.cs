/*
 * Shows the upgrade screen for one battle soul. Awake prepares the cell list, the module, the cell
 * prefab and the back button. The caller then opens this UI and passes in the soul and the UI to
 * return to through SetUpgradeUIData, which fills the labels and rebuilds a five-column grid of
 * hunt soul fragments. The back button reopens the stored UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSoulUpgradeUI : BaseUI 
{
    public UISprite sprite_Head;
    public UILabel lable_Name;
    public UILabel lable_BattleSoulType;
    public UILabel lable_Level;
    public UILabel lable_ProId;
    public UILabel lable_ProValue;
    public UILabel lable_Exp;
    public UISlider slider_Exp;
    /// <summary>
    /// panel
    /// </summary>
    public UIPanel panel_CellList;
    /// <summary>
    /// 下面的选择按钮
    /// </summary>
    public UIButton button_Back;
    public UIButton button_AutoSelect;
    public UIButton button_CancelSelect;
    public UIButton button_Affirm;

    /// <summary>
    /// 狩魂碎片的cell
    /// </summary>
    private GameObject objBattleSouleCell;
    /// <summary>
    /// 缓存碎片
    /// </summary>
    private List<GameObject> battleSoulList;
    private BattleSoulItemData curBattleSoulData;
    private BattleSoulModule battleSoulModule;
    /// <summary>
    /// Stays none until SetUpgradeUIData is called; the back button opens whatever type is stored
    /// here.
    /// </summary>
    private EnumUIType backUIType = EnumUIType.none;

    /// <summary>
    /// Setup sits in Awake, which Unity runs when the object is created, so the list and the prefab
    /// exist before a caller can pass data in.
    /// </summary>
    void Awake() 
    {
        battleSoulList = new List<GameObject>();
        battleSoulModule = ModuleManager.Instance.GetModule<BattleSoulModule>();
        objBattleSouleCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ZhanHunCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, true, null);
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleSoulUpgradeUI;
    }
    protected override void OnLoad()
    {
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// 设置强化数据
    /// </summary>
    public void SetUpgradeUIData(EnumUIType uiType,BattleSoulItemData battleSouleData) 
    {
        backUIType = uiType;
        curBattleSoulData = battleSouleData;
        ShowUpgradeData();
    }
    /// <summary>
    /// 放置横厂数据
    /// </summary>
    private void ShowUpgradeData() 
    {
        //头像
        AtlasManager.SetSpriteName(sprite_Head, curBattleSoulData.BattleSoulProInfo.Icon);
        lable_Name.text = curBattleSoulData.BattleSoulProInfo.Name;
        lable_BattleSoulType.text = curBattleSoulData.BattleSoulProInfo.GetStrType();
        lable_Level.text = string.Empty + curBattleSoulData.Level;
        lable_Exp.text = string.Empty + curBattleSoulData.Exp;
        // Experience maps onto the slider over a fixed scale of 10000; for example, 2500
        // experience gives 0.25.
        slider_Exp.sliderValue = curBattleSoulData.Exp / 10000f;
        int proId = 0;
        int proValue = 0;
        // The property labels only change when GetProperty returns true; otherwise they keep their
        // previous text.
        if (curBattleSoulData.BattleSoulProInfo.GetProperty(out proId, out proValue)) 
        {
            lable_ProId.text = LanguageManager.Instance.GetText(proId);
            lable_ProValue.text = string.Empty + proValue;
        }
        // Old fragment cells are destroyed before the grid is rebuilt, so repeated calls don't
        // pile up cells.
        for (int i = 0; i < battleSoulList.Count; ++i)
        {
            GameObject.DestroyImmediate(battleSoulList[i]);
        }
        battleSoulList.Clear();
        Vector2 startpos = new Vector2(-107.8f, 60.84866f);
        Vector2 cellOffset = new Vector2(54, 60);

        Vector3 setPos = Vector3.zero;
        List<BattleSoulItemData> list = battleSoulModule.GetHuntSoulList();
        for (int i = 0; i < list.Count; ++i)
        {
            // Uses the same five-column layout as the hunt soul list: cell 5 starts the second row
            // at x = -107.8, y = 0.84866.
            setPos.x = startpos.x + i % 5 * cellOffset.x;
            setPos.y = startpos.y - i / 5 * cellOffset.y;
            GameObject retObj = NGUITools.AddChild(panel_CellList.gameObject, objBattleSouleCell);
            retObj.transform.localPosition = setPos;
            HuntSoulCellUI script = retObj.GetComponent<HuntSoulCellUI>();
            script.SetHuntSoulCellData(list[i]);
            battleSoulList.Add(retObj); 
        }
    }
    /// <summary>
    /// 点击回退按钮
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj,object args,object param1, object param2) 
    {
        UIManager.Instance.OpenMutexUI(true, backUIType, new object[0]);
    }
}
