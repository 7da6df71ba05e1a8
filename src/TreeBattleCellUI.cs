using UnityEngine;

/// <summary>
/// 才神爷副本的伤害与倒计时控件
/// </summary>
public class TreeBattleCellUI : MonoBehaviour
{
    //伤害
    public UILabel lable_Damage = null;
    //银钱
    public UILabel lable_Sliver = null;
    //剩余回合数
    public UILabel lable_TurnCount = null;

    /// <summary>
    /// Labels are assigned in the prefab and written by the tree activity scene.
    /// </summary>
    public TreeBattleCellUI()
    {
    }
}
