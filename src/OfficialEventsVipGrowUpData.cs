/*
 * Holds a VIP growth plan's purchase flag and reward id list, built from a parsed map by
 * GetOfficialEventsVipGrowUpData.
 */
using System.Collections.Generic;

//VIP成长计划
public class OfficialEventsVipGrowUpData {

	public OfficialEventsVipGrowUpData(List<int> list,bool isBuy)
	{
		this.IsBuy = isBuy;
		if (list != null) {
			this.RewardList = list;
		}
	}
	public List<int> RewardList = new List<int>();
	
	public bool IsBuy {get;private set;}
	
	public static OfficialEventsVipGrowUpData GetOfficialEventsVipGrowUpData(Dictionary<string, object> dicData)
	{
		bool isBuy = false;
		if (dicData.ContainsKey("isBuy")) {
			// Both keys are optional. isBuy defaults to false and must be text that bool.Parse
			// accepts, such as "True" or "false"; a missing rewardList yields an empty list.
			isBuy = bool.Parse(dicData["isBuy"].ToString());
		}
		
		List<int> list = new List<int>();

		if (dicData.ContainsKey("rewardList")) {
			List<object> itemData = dicData["rewardList"] as List<object>;
			foreach (object item in itemData) {
				list.Add(int.Parse(item.ToString()));
			}
		}

		OfficialEventsVipGrowUpData vipData = new OfficialEventsVipGrowUpData(list,isBuy);
		
		return vipData;
	}

	
	public override string ToString ()
	{
		return string.Format ("[OfficialEventsVipGrowUpData]");
	}

}
