/*
 * Holds an act id and the package ids listed under buyPackage. A missing buyPackage key gives an
 * empty list, and a null list passed to the constructor keeps the field's initial empty list;
 * ToString shows only ActId.
 */
using System.Collections.Generic;

public class LimitLevelsVipRewardData
{
	public List<int> buyRewardList = new List<int>();
	public LimitLevelsVipRewardData (int actId, List<int> list )
	{
		ActId = actId;
		if( list != null )
		{
			this.buyRewardList = list;
		}
	}

	public int ActId
	{
		get;
		private set;
	}
		
	public static LimitLevelsVipRewardData GetLimitLevelsVipRewardData(Dictionary<string , object> dicData)
	{
		int actId = int.Parse( dicData["actID"].ToString() );
		List<int> list = new List<int> ();
		if (dicData.ContainsKey ("buyPackage")) 
		{
			var buyList = dicData["buyPackage"] as List<object>;
			for (int i = 0; i < buyList.Count; i++)
			{
				int buyId = int.Parse( buyList[i].ToString());
				list.Add( buyId );
			}
		}

		LimitLevelsVipRewardData data = new LimitLevelsVipRewardData (actId, list );
		return data;
	}

	public override string ToString ()
	{
		return string.Format ("[LimitLevelsVipRewardData: ActId={0}]", ActId);
	}
}
