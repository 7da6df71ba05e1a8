/*
 * Shows one level-unlocked attribute row: the level, the attribute's localized name, and a bonus
 * computed from level and quality.
 */
using UnityEngine;

public class GreatSoldierProCell : MonoBehaviour
{
    public UILabel lable_Level;
    public UILabel lable_ProId;
    public UILabel lable_proValue;

    private int curLevel;
    private int curQuality;
    private int curProId;
    private int curSoliderLevel;

    public void SetSoldierPrototype(int quality,int level,int proId,int soliderlevel)
    {
        curQuality = quality;
        curLevel = level;
        curProId = proId;
        curSoliderLevel = soliderlevel;
        ShowPrototypeUI();
    }

    void ShowPrototypeUI()
    {
        lable_Level.text = "" + curLevel;
        // The name turns green once the soldier's level has reached this row's level; the other
        // branch sets no color.
        if (curLevel <= curSoliderLevel)
        {
            lable_ProId.color = Color.green;
            lable_ProId.text = LanguageManager.Instance.GetText(curProId);
        }
        else
        {
            lable_ProId.text = LanguageManager.Instance.GetText(curProId);
        }

        // The bonus is ceil(level / 5) * quality, multiplied by 10 for attribute 100011. Level 7,
        // quality 3: ceil(1.4) = 2, giving +6, or +60 for that attribute.
        if (curProId == 100011)
        {
            lable_proValue.text = "+" + Mathf.CeilToInt(curLevel / 5f) * curQuality*10 ;
        }
        else
        {
            lable_proValue.text = "+" + Mathf.CeilToInt(curLevel / 5f) * curQuality;
        }
    }
}
