/*
 * Reads one achievement record from an XML node into four optional integer attributes and two
 * integer-to-integer maps, then hands the node to the base loader. The three getters each read the
 * first entry of one map, or return 0 when that map is empty or was never loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class AchievementPrototype : BasePrototype {
	public int Type { private set; get; }
	public int NextID { private set; get; }
	public int BackID { private set; get; }
	public int IsOrigin { private set; get; }
	public Dictionary<int, int> achievement;
	public Dictionary<int, int> reward;

	/// <summary>
	/// A missing attribute leaves its property unchanged, so it is 0 on a fresh object. A present
	/// but non-numeric value makes int.Parse throw.
	/// </summary>
	protected override void OnLoadData(XmlNode data) {
		if (data.Attributes["type"] != null) {
			Type = int.Parse(data.Attributes["type"].Value);
		}

		if (data.Attributes["nextID"] != null) {
			NextID = int.Parse(data.Attributes["nextID"].Value);
		}

		if (data.Attributes["backID"] != null) {
			BackID = int.Parse(data.Attributes["backID"].Value);
		}

		if (data.Attributes["isOrigin"] != null) {
			IsOrigin = int.Parse(data.Attributes["isOrigin"].Value);
		}

		// Both maps are rebuilt on each call. String keys that parse to the same number, such as
		// "01" and "1", make Add throw.
		achievement = new Dictionary<int, int>();
		Dictionary<string, string> dicAchievement = GetPrototypeDictionary(data, "achievement");
		foreach (KeyValuePair<string, string> item in dicAchievement) {
			achievement.Add(int.Parse(item.Key), int.Parse(item.Value));
		}

		reward = new Dictionary<int, int>();
		Dictionary<string, string> dicReward = GetPrototypeDictionary(data, "reward");
		foreach (KeyValuePair<string, string> item in dicReward) {
			reward.Add(int.Parse(item.Key), int.Parse(item.Value));
		}

		base.OnLoadData(data);
	}

	/// <summary>
	/// "First" follows Dictionary enumeration order, which is not guaranteed. With a single entry
	/// it is simply that entry's value.
	/// </summary>
	public int getAchievementValue() {
		if (achievement != null) {
			List<int> list = new List<int>(achievement.Values);
			if (list != null && list.Count > 0) {
				return list[0];
			}
		}
		return 0;
	}

	public int getRewardPid() {
		if (reward != null) {
			List<int> list = new List<int>(reward.Keys);
			if (list != null && list.Count > 0) {
				return list[0];
			}
		}
		return 0;
	}

	public int getRewardNum() {
		if (reward != null) {
			List<int> list = new List<int>(reward.Values);
			if (list != null && list.Count > 0) {
				return list[0];
			}
		}
		return 0;
	}

}
