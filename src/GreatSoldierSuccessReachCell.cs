/*
 * Shows a reached likeability achievement: its name, the required amount and its stamina bonus
 * value.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreatSoldierSuccessReachCell : MonoBehaviour
{
    public UILabel lable_SuccessName;
    public UILabel lable_Likeability;
    public UILabel lable_AdditionProId;
    public UILabel lable_AdditionProValue;
    
    private LikeabilitySuccessPrototype curLikeabilityPro;
    
    public void SetSuccessData(LikeabilitySuccessPrototype likeabilityPro)
    {
        curLikeabilityPro = likeabilityPro;
        ShowSuccessReachUI();
    }

    void ShowSuccessReachUI()
    {
        if (curLikeabilityPro != null)
        {
            lable_SuccessName.text =curLikeabilityPro.Name;
            lable_Likeability.text = "" + curLikeabilityPro.NeedLikeability;
            // Each pair overwrites the label, so only the last pair's value shows; with no pairs
            // the label is left as it was.
            foreach (KeyValuePair<int,int> pair in curLikeabilityPro.Stamina)
            {                
                lable_AdditionProValue.text = "" + pair.Value;
            }
        }
    }
}
