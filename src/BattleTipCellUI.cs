/*
 * Holds the dungeon-name and round labels of the next-round tip.
 */
using UnityEngine;

public class BattleTipCellUI : MonoBehaviour
{
    public UILabel lable_name;
    public UILabel lable_round;
}
