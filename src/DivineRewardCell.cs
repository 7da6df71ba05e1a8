using UnityEngine;

/// <summary>
/// 战星奖励Item
/// </summary>
public class DivineRewardCell : MonoBehaviour {

    public UILabel lable_RewardName;        //物品名称
    public UISprite sprite_Head;            //头像
    /// <summary>
    /// Nothing is filled in yet, so the name label and head sprite keep their prefab values.
    /// </summary>
    public void SetRewardData() {
    }
}
