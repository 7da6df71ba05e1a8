/*
 * Serializable group of a skill panel object, its type label and its sprite.
 */
using UnityEngine;

#region 组件类

[System.Serializable]
public class SkillPanelInfo
{
    public GameObject obj_SkillPanel;
    public UILabel lable_SkillType;
    public UISprite sprite_Panel;
}
#endregion
