/*
 * Holds a daily-recharge event: its time window, per-tier entries, reward ids and the player's
 * recharge total, updated in place by SetData from a parsed map. Fields whose keys are missing
 * keep their previous values, and a list is emptied only when its key is present.
 */
using System.Collections.Generic;

//每日充值
public class OfficialEventsDailyRechargeData
{
	public long StartTime;
	public long EndTime;
	public List<int> RewardList;
	public List<OfficialEventsDailyRechargeItemData> ItemList;
	public int TotalRecharge;

	public OfficialEventsDailyRechargeData ()
	{

	}

	public void SetData (Dictionary<string,object> dicData)
	{
		if (this.RewardList == null) {
			this.RewardList = new List<int> ();
		}
		if (this.ItemList == null) {
			this.ItemList = new List<OfficialEventsDailyRechargeItemData> ();
		}
		if (dicData.ContainsKey ("startTime")) {
			this.StartTime = long.Parse (dicData ["startTime"].ToString ());
		}
		if (dicData.ContainsKey ("endTime")) {
			this.EndTime = long.Parse (dicData ["endTime"].ToString ());
		}
		if (dicData.ContainsKey ("giftList")) {
			this.ItemList.Clear ();
			List<object> giftData = dicData ["giftList"] as List<object>;
			foreach (object gift in giftData) {
				Dictionary<string,object> info = gift as Dictionary<string,object>;
				OfficialEventsDailyRechargeItemData eventData = new OfficialEventsDailyRechargeItemData (info);
				this.ItemList.Add (eventData);
			}
		}
		if (dicData.ContainsKey ("rewardList")) {
			this.RewardList.Clear ();
			// A rewardList value that is not a List<object> becomes null here and the foreach
			// throws; each element's text must parse as an int.
			List<object> rewardData = dicData ["rewardList"] as List<object>;
			foreach (object gift in rewardData) {
				this.RewardList.Add (int.Parse (gift.ToString ()));
			}
		}
		if (dicData.ContainsKey ("payTotal")) {
			this.TotalRecharge = int.Parse (dicData ["payTotal"].ToString ());
		}
	}
}
