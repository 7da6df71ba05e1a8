/*
 * Holds the id of the last online-time reward claimed, where 0 means none yet;
 * GetOfficialWelfareOnLineData reads "rewardID" from a parsed server dictionary and keeps 0 when
 * the key is absent.
 */
using System.Collections.Generic;

//在线礼包数据
public class OfficialWelfareOnLineData {

	public OfficialWelfareOnLineData(int rewardID)
	{
		this.RewardID = rewardID;
	}

	/// <summary>
	/// 最后领取的在线奖励编号(OnlineTimeRewardPrototype), 0 为还没有领取
	/// </summary>
	public int RewardID {get;private set;}

	/// <summary>
	/// "rewardID" defaults to 0.
	/// </summary>
	public static OfficialWelfareOnLineData GetOfficialWelfareOnLineData(Dictionary<string, object> dicData)
	{
		int rewardID = 0;
		if (dicData.ContainsKey("rewardID")) {
			// Going through ToString lets both a boxed number and a numeric string parse.
			rewardID = int.Parse(dicData["rewardID"].ToString());
		}

		return new OfficialWelfareOnLineData(rewardID);
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialWelfareOnLineData: RewardID={0}]", RewardID);
	}
}
