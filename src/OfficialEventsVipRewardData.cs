/*
 * Wraps a single daily VIP claim flag, read from the optional isReward key of a parsed map; an
 * absent key means false, and a present value must parse as bool.
 */
using System.Collections.Generic;

//VIP每日领取
public class OfficialEventsVipRewardData {

	public OfficialEventsVipRewardData(bool isReward)
	{
		this.IsReward = isReward;
	}
	public bool IsReward{get;private set;}

	
	public static OfficialEventsVipRewardData GetOfficialEventsVipRewardData(Dictionary<string, object> dicData)
	{
		bool isReward = false;
		if (dicData.ContainsKey("isReward")) {
			isReward = bool.Parse(dicData["isReward"].ToString());
		}
		
		OfficialEventsVipRewardData vipData = new OfficialEventsVipRewardData(isReward);
		return vipData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsVipRewardData: IsReward={0}]",IsReward);
	}

}
