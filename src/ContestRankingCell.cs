/*
 * Holds the NGUI widgets for one row of a contest ranking list and has no logic of its own.
 */
using UnityEngine;

public class ContestRankingCell : MonoBehaviour {
	public UISprite sprite_Head;
	public UILabel lable_ranking;
	public UILabel lable_Name;
	public UILabel lable_level;
	public UILabel lable_legion;
	public UILabel lable_integral;
}
