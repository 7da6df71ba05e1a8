/*
 * Holds a login-reward event: its time window, the reward entries, today's reward id, two id lists
 * from loginDrawList and payDrawList, and a pay count, all filled by SetData from a parsed map.
 * Collections are created on the first call and cleared only when their key arrives. A partial map
 * therefore updates just the fields it names and leaves the rest as they were.
 */
using System.Collections.Generic;

//登录奖励
public class OfficialEventsLoginRewardData
{
	public long StartTime;
	public long EndTime;
	public int CurrentId;
	public List<OfficialEventsLoginItemData> ItemList;
	public List<int> LoginList;
	public List<int> RechargeList;
	public int PayNum;

	public OfficialEventsLoginRewardData ()
	{
	}

	public void SetData (Dictionary<string,object> dicData)
	{
		if (this.ItemList == null) {
			this.ItemList = new List<OfficialEventsLoginItemData> ();
		}
		if (this.LoginList == null) {
			this.LoginList = new List<int> ();
		}
		if (this.RechargeList == null) {
			this.RechargeList = new List<int> ();
		}
		if (dicData.ContainsKey ("startTime")) {
			this.StartTime = long.Parse (dicData ["startTime"].ToString ());
		}
		if (dicData.ContainsKey ("endTime")) {
			this.EndTime = long.Parse (dicData ["endTime"].ToString ());
		}
		if (dicData.ContainsKey ("rewardList")) {
			this.ItemList.Clear ();
			// Here rewardList holds maps, each turned into an OfficialEventsLoginItemData, unlike
			// the int lists below; a non-map element reaches that constructor as null.
			List<object> giftData = dicData ["rewardList"] as List<object>;
			foreach (object gift in giftData) {
				Dictionary<string,object> info = gift as Dictionary<string,object>;
				OfficialEventsLoginItemData eventData = new OfficialEventsLoginItemData (info);
				this.ItemList.Add (eventData);
			}
		}
		if (dicData.ContainsKey ("todayReward")) {
			this.CurrentId = int.Parse (dicData ["todayReward"].ToString ());
		}
		if (dicData.ContainsKey ("loginDrawList")) {
			this.LoginList.Clear ();
			List<object> loginData = dicData ["loginDrawList"] as List<object>;
			foreach (object gift in loginData) {
				this.LoginList.Add (int.Parse (gift.ToString ()));
			}
		}
		if (dicData.ContainsKey ("payDrawList")) {
			this.RechargeList.Clear ();
			List<object> payData = dicData ["payDrawList"] as List<object>;
			foreach (object gift in payData) {
				this.RechargeList.Add (int.Parse (gift.ToString ()));
			}
		}
		if (dicData.ContainsKey ("payNum")) {
			this.PayNum = int.Parse (dicData ["payNum"].ToString ());
		}
	}
}
