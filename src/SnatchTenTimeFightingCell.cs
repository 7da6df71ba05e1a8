/*
 * Fills one row of a multi-fight summary: the fight number, experience and silver derived from the
 * level, and the won item name, shown only when isReward is true.
 */
using UnityEngine;

public class SnatchTenTimeFightingCell : MonoBehaviour
{
	public UILabel lable_Time;
	public UILabel lable_Exp;
	public UILabel lable_Silver;
	public UILabel lable_WinningDesc;
	public UILabel lable_ShardName;
	
	public void SetTenTimeFightingCellData (int level, int times, bool isReward, string name)
	{
		lable_Time.text = "" + times;
		// Both values are computed in float from the level; level 30 gives exp 60 and silver 3000.
		lable_Exp.text = "" + level * 2f;
		lable_Silver.text = "" + level * 100f;
		if (isReward)
		{
			lable_WinningDesc.gameObject.SetActive (true);
			lable_ShardName.gameObject.SetActive (true);
			lable_ShardName.text = name;
		}
		else
		{
			lable_WinningDesc.gameObject.SetActive (false);
			lable_ShardName.gameObject.SetActive (false);
		}
	}
}
