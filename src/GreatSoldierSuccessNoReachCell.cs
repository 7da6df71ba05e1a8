/*
 * Shows an unreached likeability achievement: its name, the required amount, the current amount,
 * and a progress slider filled to their ratio.
 */
using UnityEngine;
using System.Collections.Generic;
public class GreatSoldierSuccessNoReachCell : MonoBehaviour
{
    public UILabel lable_SuccessName;
    public UILabel lable_Likeability;
    public UILabel lable_ReachLikeability;
    public UILabel lable_CurLikeability;
    public UISlider slider_Likeability;
    public UILabel lable_AdditionProId;
    public UILabel lable_AdditionProValue;

    private int curLikeability;
    private LikeabilitySuccessPrototype curLikeabilityPro;

    public void SetSuccessData(LikeabilitySuccessPrototype likeabilityPro,int likeability)
    {
        curLikeabilityPro = likeabilityPro;
        curLikeability = likeability;
        ShowSuccessNoReachUI();
    }

    void ShowSuccessNoReachUI()
    {
        if (curLikeabilityPro != null)
        {
            lable_SuccessName.text = curLikeabilityPro.Name;
            lable_Likeability.text = "" + curLikeabilityPro.NeedLikeability;
            lable_CurLikeability.text = "" + curLikeability;
            lable_ReachLikeability.text = "" + curLikeabilityPro.NeedLikeability;
            // A requirement of 0 fills the slider fully instead of dividing by zero. Otherwise,
            // with current 30 and need 120, the slider is 0.25; the value is not clamped.
            if (curLikeabilityPro.NeedLikeability == 0)
            {
                slider_Likeability.sliderValue = 1;
            }
            else
            {
                slider_Likeability.sliderValue = ((float)curLikeability) / curLikeabilityPro.NeedLikeability;
            }
            // Every pair writes the same label, so the last pair enumerated wins, and an empty
            // Stamina leaves the label unchanged.
            foreach (KeyValuePair<int, int> pair in curLikeabilityPro.Stamina)
            {
                lable_AdditionProValue.text = "" + pair.Value;
            }
        }
    }
}
