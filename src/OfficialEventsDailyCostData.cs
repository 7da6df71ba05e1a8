/*
 * Holds a daily-spending event: its time window, per-tier entries, reward ids and the player's
 * spend total, refreshed from a parsed map by SetData. Only keys present in the map overwrite
 * fields, and each list is cleared just before it is refilled, so repeated calls update the object
 * in place.
 */
using System.Collections.Generic;

//每日消费
public class OfficialEventsDailyCostData
{
	public long StartTime;
	public long EndTime;
	public List<int> RewardList;
	public List<OfficialEventsDailyCostItemData> ItemList;
	public int TotalCost;

	public OfficialEventsDailyCostData ()
	{

	}

	public void SetData (Dictionary<string,object> dicData)
	{
		if (this.RewardList == null) {
			this.RewardList = new List<int> ();
		}
		if (this.ItemList == null) {
			this.ItemList = new List<OfficialEventsDailyCostItemData> ();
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
				// Each giftList element must be a Dictionary<string,object>; any other element
				// reaches the item constructor as null through the as-cast.
				Dictionary<string,object> info = gift as Dictionary<string,object>;
				OfficialEventsDailyCostItemData eventData = new OfficialEventsDailyCostItemData (info);
				this.ItemList.Add (eventData);
			}
		}
		if (dicData.ContainsKey ("rewardList")) {
			this.RewardList.Clear ();
			List<object> rewardData = dicData ["rewardList"] as List<object>;
			foreach (object gift in rewardData) {
				this.RewardList.Add (int.Parse (gift.ToString ()));
			}
		}
		
		if (dicData.ContainsKey ("expenseTotal")) {
			this.TotalCost = int.Parse (dicData ["expenseTotal"].ToString ());
		}
	}
}
