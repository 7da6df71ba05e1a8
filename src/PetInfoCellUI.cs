using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 宠物界面的宠物信息面板：等级、经验、技能点。未拥有的宠物（null）不显示信息
/// </summary>
public class PetInfoCellUI : MonoBehaviour
{
    public GameObject obj_PetInfo; //已拥有宠物的信息
    public UILabel lable_Name;
    public UILabel lable_Level;
    public UILabel lable_Exp;
    public UISlider slider_Exp;
    public UILabel lable_SkillPoint;

    /// <summary>
    /// 设置宠物信息
    /// </summary>
    /// <param name="data"> 当前选择的宠物，未拥有时为 null </param>
    public void SetPetInfoData(PetItemData data)
    {
        // A null pet (not owned) only hides the panel, so its labels keep the previous pet's
        // values while hidden.
        if (data == null)
        {
            obj_PetInfo.SetActive(false);
            return;
        }
        obj_PetInfo.SetActive(true);

        PetModule petModule = ModuleManager.Instance.GetModule<PetModule>();
        lable_Name.text = Utilities.GetQualityColorStr(data.PetProData.Quality) + data.PetProData.Name + "[-]";
        lable_Level.text = data.PetLevel.ToString();
        lable_SkillPoint.text = data.SkillPoint.ToString();

        // The row of the current level holds the exp needed to reach the next level.
        int curExp = petModule.GetPetCurrentLevelExp(data);
        List<PetLevelupPrototype> levelUp = PrototypeManager.Instance.GetPrototypeList<PetLevelupPrototype>((int)EnumPrototype.PetLevelupPrototype);
        // The pet's level must have a row here, or levelData has no Exp to show.
        PetLevelupPrototype levelData = levelUp.Find(p => p.Level == data.PetLevel);
        lable_Exp.text = curExp + "/" + levelData.Exp;
        // The float cast keeps the fraction. For example, 45 of 90 gives 0.5, where int division
        // would give 0.
        slider_Exp.sliderValue = (float)curExp / levelData.Exp;
    }
}
