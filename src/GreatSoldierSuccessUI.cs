/*
 * Lists every likeability achievement from prototype table 1034 and marks each as reached or not
 * by comparing its requirement with the total great soldier level from the module. Reached entries
 * use one cell prefab showing the bonus; the others use a cell that also shows progress. Each
 * rebuild clears the old cells, stacks new ones downward, and slides each in from the right with a
 * staggered delay. OnLoad must run first, since it creates the cell list and loads both prefabs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GreatSoldierSuccessUI : BaseUI
{
    #region Object Define

    public UIButton button_Back;
    public UIPanel panel_CellList;
    private GameObject objReachCell;
    private GameObject objNotReachCell;
    private List<GameObject> curSuccessList;

    #endregion
    private GreatSoldierModule soldiermodule;

    #region MonoBehaviour

    #region Public
    protected override void OnLoad()
    {
        curSuccessList = new List<GameObject>();
        soldiermodule = ModuleManager.Instance.GetModule<GreatSoldierModule>();
        objReachCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/MingJiangChengJiuCell_01") as GameObject;
        objNotReachCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/MingJiangChengJiuCell_02") as GameObject;
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        base.OnLoad();
    }

    protected override void OnStart()
    {
        // The notification argument is never read, so null is passed.
        RefreshUI(null);
        base.OnStart();
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theGreatSoldierSuccessUI;
    }
    #endregion
    #endregion
    #region Private function

    void ClearSuccessCellList()
    {
        for (int i = 0; i < curSuccessList.Count; i++)
        {
            DestroyImmediate(curSuccessList[i]);
        }
        curSuccessList.Clear();
    }
    #endregion
    #region Event

    void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theGreatSoldierUI);
    }


    void RefreshUI(Notification notification)
    {
        ClearSuccessCellList();
        int ydis = 80;
        GameObject goCell = null;
        float celly = 154.31f;
        Vector2 first = new Vector2(0, celly);
        
        int soldierlevel = soldiermodule.GetAllGreatSoldierLevel(); 
        Dictionary<int, LikeabilitySuccessPrototype> successPrototype = PrototypeManager.Instance.GetPrototypeTable<LikeabilitySuccessPrototype>(1034);
        // Rows follow the order in which the table's keys enumerate.
        List<int> successLevelList = new List<int>(successPrototype.Keys);

        for (int i = 0; i < successLevelList.Count; i++)
        {
            // A requirement equal to the current level already counts as reached.
            if (successPrototype[successLevelList[i]].NeedLikeability <= soldierlevel)
            {
                goCell = NGUITools.AddChild(panel_CellList.gameObject, objReachCell);
                GreatSoldierSuccessReachCell reachCell = goCell.GetComponent<GreatSoldierSuccessReachCell>();
                reachCell.SetSuccessData(successPrototype[successLevelList[i]]);
            }
            else
            {
                goCell = NGUITools.AddChild(panel_CellList.gameObject, objNotReachCell);
                GreatSoldierSuccessNoReachCell soldierCell = goCell.GetComponent<GreatSoldierSuccessNoReachCell>();
                soldierCell.SetSuccessData(successPrototype[successLevelList[i]], soldierlevel);
            }
            
            curSuccessList.Add(goCell);
            // Row i starts at x = 300, y = 154.31 - i * 80; iTween then moves it to x = 0 over 0.5
            // s after 0.1 + i * 0.1 s. For i = 2: y = -5.69, delay 0.3 s.
            goCell.transform.localPosition = new Vector3(300, first.y - i * ydis, 0);
            iTween.MoveTo(goCell, iTween.Hash("position", new Vector3(0, goCell.transform.localPosition.y, 0), "islocal", true, "delay", 0.1f + i * 0.1f, "time", 0.5f));

        }
    }

    #endregion
}
