/*
 * Fills one special skill cell: SetSpecialSkillData stores the prototype and copies its name and
 * description into the two labels, and a null prototype leaves the labels as they were.
 */
using UnityEngine;

/// <summary>
///     宠物特殊技能Cell
/// </summary>
public class PetSpecialSkillCell : MonoBehaviour
{
    public UILabel lable_Name;
    public UILabel lable_Desc;
    public UISprite sprite_Head;
    private PetSpecialSkillPrototype curSpecialSkillData;

    #region 公有函数

    /// <summary>
    ///     设置技能数据
    /// </summary>
    /// <param name="specialSkillData"></param>
    public void SetSpecialSkillData(PetSpecialSkillPrototype specialSkillData)
    {
        curSpecialSkillData = specialSkillData;
        ShowSpecialSkillCellUI();
    }

    #endregion

    #region 私有函数

    /// <summary>
    ///     显示信息界面
    /// </summary>
    private void ShowSpecialSkillCellUI()
    {
        if (curSpecialSkillData != null)
        {
            lable_Name.text = curSpecialSkillData.Name;
            lable_Desc.text = curSpecialSkillData.Desc;
        }
    }

    #endregion
}
