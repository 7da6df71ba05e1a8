/*
 * Keeps the ids of level rewards already claimed; GetOfficialWelfareLevelData converts each item
 * under "rewardList" in a parsed server dictionary to an int and passes the list to the
 * constructor.
 */
using System.Collections.Generic;

//等级礼包数据
public class OfficialWelfareLevelData {

	public OfficialWelfareLevelData(List<int> list)
	{
		// A null list leaves the empty list from the field initializer in place.
		if (list != null) {
			this.RewardList = list;
		}
	}

	/// <summary>
	/// 已领取的奖励编号(LevelRewardPrototype)
	/// </summary>
	public List<int> RewardList = new List<int>();

	/// <summary>
	/// "rewardList" defaults to empty.
	/// </summary>
	public static OfficialWelfareLevelData GetOfficialWelfareLevelData(Dictionary<string, object> dicData)
	{
		List<int> list = new List<int>();
		if (dicData.ContainsKey("rewardList")) {
			List<object> itemData = dicData["rewardList"] as List<object>;
			foreach (object item in itemData) {
				// Parsing the item's string form accepts a boxed number or a numeric string alike,
				// and anything else makes int.Parse throw.
				list.Add(int.Parse(item.ToString()));
			}
		}

		return new OfficialWelfareLevelData(list);
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialWelfareLevelData: RewardList={0}]", RewardList.Count);
	}
}
