/*
 * Fills one talent skill cell for PetSkillInfoUI: SetTalentSkillData stores the prototype and
 * copies its name and description into the two labels, and a null prototype leaves the labels as
 * they were.
 */
using UnityEngine;

/// <summary>
///     宠物天赋技能Cell
/// </summary>
public class PetTalentSkillCell : MonoBehaviour
{
    public UILabel lable_Name;
    public UILabel lable_Desc;
    public UISprite sprite_Head;
    private PetTalentPrototype curTalentSkillData;

    #region 公有函数

    /// <summary>
    ///     设置技能数据
    /// </summary>
    /// <param name="talentSkillData"></param>
    public void SetTalentSkillData(PetTalentPrototype talentSkillData)
    {
        curTalentSkillData = talentSkillData;
        ShowTalentSkillCellUI();
    }

    #endregion

    #region 私有函数

    /// <summary>
    ///     显示信息界面
    /// </summary>
    private void ShowTalentSkillCellUI()
    {
        if (curTalentSkillData != null)
        {
            lable_Name.text = curTalentSkillData.Name;
            lable_Desc.text = curTalentSkillData.Desc;
        }
    }

    #endregion
}
