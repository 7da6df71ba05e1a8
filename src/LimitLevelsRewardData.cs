/*
 * Holds one timed act from server data, an act id and its end time, read from actID and overTime;
 * parsing throws if either key is missing or not numeric.
 */
using System.Collections.Generic;

public class LimitLevelsRewardData
{
	public LimitLevelsRewardData (int actId, long overTime)
	{
		ActId = actId;
		OverTime = overTime;
	}

	public int ActId
	{
		get;
		private set;
	}

	public long OverTime
	{
		get;
		private set;
	}

	public static LimitLevelsRewardData GetLimitLevelsRewardData(Dictionary<string , object> dicData)
	{
		int actId = int.Parse( dicData["actID"].ToString() );
		long overTime = long.Parse( dicData["overTime"].ToString() );
		LimitLevelsRewardData data = new LimitLevelsRewardData( actId, overTime );
		return data;
	}

	public override string ToString ()
	{
		return string.Format ("[LimitLevelsRewardData: ActId={0}, OverTime={1}]", ActId, OverTime);
	}
}
