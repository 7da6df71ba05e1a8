/*
 * Shows a skill prototype's name and one line per base attribute, without level scaling; a null
 * prototype leaves the cell unchanged.
 */
using UnityEngine;

public class PetSkillDescribeCell : MonoBehaviour 
{
    public UILabel lable_SkillName;
    public UILabel[] lable_ProId;
    public UILabel[] lable_ProValue;
    public UISprite sprite_Head;
  
    private PetSkillPrototype curSkillPrototype; 

    public void SetSkillInfoData(PetSkillPrototype skillPro)
    {
        curSkillPrototype = skillPro;
        ShowSkillInfo();
    }

    void ShowSkillInfo()
    {
        if (curSkillPrototype != null)
        {
            // All label pairs are hidden first, and only as many as dictPrototype has entries are
            // turned back on, so the arrays need at least that many labels.
            for (int i = 0; i < lable_ProId.Length; i++)
            {
                lable_ProId[i].gameObject.SetActive(false);
                lable_ProValue[i].gameObject.SetActive(false);
            }

            int j = 0;
            foreach (var kvp in curSkillPrototype.dictPrototype)
            {
                lable_ProValue[j].gameObject.SetActive(true);
                lable_ProValue[j].text = string.Empty + kvp.Value;
                lable_ProId[j].gameObject.SetActive(true);
                lable_ProId[j].text = LanguageManager.Instance.GetText(kvp.Key);           
                j++;
            }
            lable_SkillName.text = curSkillPrototype.Name;
            
        }
    }
}
