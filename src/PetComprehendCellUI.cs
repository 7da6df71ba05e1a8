/*
 * Pet skill panel. RefreshData stores the pet and the owning PetUI, shows the pet's skill points,
 * and rebuilds one PetSkillCell for each skill; SetComprehendUIInfo does nothing but call it. The
 * learn and reset buttons send LearnPetSkill or ResetPetSkill notifications carrying the pet id,
 * and the back button returns PetUI to its info state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 宠物悟性面板：列出宠物的技能，用技能点领悟技能（LearnPetSkill）或遗忘技能（ResetPetSkill）。
/// 点技能打开技能锁定界面。
/// </summary>
public class PetComprehendCellUI : MonoBehaviour
{
    public UIButton button_Back;
    public UIButton button_Learn;
    public UIButton button_Reset;
    public UILabel lable_SkillPoint;
    public UIGrid grid_Skill; //Panel_List/ListCell 下放置技能的列表

    private PetUI petUI;
    private PetItemData curPetData;
    private GameObject objSkillCell;
    private List<GameObject> skillCellList = new List<GameObject>();

    private void Awake()
    {
        // Awake loads the cell prefab and wires the buttons once, but the handlers read curPetData
        // and petUI, so RefreshData must run before any click.
        objSkillCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuJiNengCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Learn.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Learn, null, null);
        UIManager.SetButtonEventHandler(button_Reset.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Reset, null, null);
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Back, null, null);
    }

    /// <summary>
    /// 打开悟性面板时设置宠物的信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="ui"></param>
    public void SetComprehendUIInfo(PetItemData data, PetUI ui)
    {
        RefreshData(data, ui);
    }

    /// <summary>
    /// 宠物数据变化后刷新
    /// </summary>
    /// <param name="data"></param>
    /// <param name="ui"></param>
    public void RefreshData(PetItemData data, PetUI ui)
    {
        curPetData = data;
        petUI = ui;
        lable_SkillPoint.text = curPetData.SkillPoint.ToString();

        // Old skill cells are destroyed before the rebuild, so each refresh shows only the pet's
        // current skills.
        for (int i = 0; i < skillCellList.Count; i++)
        {
            DestroyImmediate(skillCellList[i]);
        }
        skillCellList.Clear();

        // Creates one cell for each entry of PetSkill, and an empty list leaves the grid empty.
        for (int i = 0; i < curPetData.PetSkill.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(grid_Skill.gameObject, objSkillCell);
            obj.GetComponent<PetSkillCell>().SetSkillItemData(curPetData.PetSkill[i], true);
            skillCellList.Add(obj);
        }
        grid_Skill.Reposition();
    }

    #region 按钮响应事件

    /// <summary>
    ///     领悟技能
    /// </summary>
    private void ButtonOnClick_Learn(ButtonScript obj, object args, object param1, object param2)
    {
        Notification notify = new Notification("LearnPetSkill", this);
        notify["notification_connect_ui"] = true;
        // Only the pet id is sent, and this class does not handle the result.
        notify["petID"] = curPetData.PetItemID;
        notify.Send(true);
    }

    /// <summary>
    ///     遗忘技能
    /// </summary>
    private void ButtonOnClick_Reset(ButtonScript obj, object args, object param1, object param2)
    {
        Notification notify = new Notification("ResetPetSkill", this);
        notify["notification_connect_ui"] = true;
        notify["petID"] = curPetData.PetItemID;
        notify.Send(true);
    }

    /// <summary>
    ///     返回
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        petUI.ChagePetUIState(PetUIState.PetUI_Info);
    }

    #endregion
}
