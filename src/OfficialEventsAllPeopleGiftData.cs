/*
 * Holds one server-wide gift event's time window, plain reward id lists, and per-id reward amounts
 * for normal and VIP players, all filled from a parsed key/value map by SetData. SetData can be
 * called many times on the same instance. Each collection is created once and cleared only when
 * its key is present, so keys missing from a later map keep their earlier values.
 */
using System;
using System.Collections.Generic;

//全服福利
public class OfficialEventsAllPeopleGiftData
{
	public long StartTime;
	public long EndTime;
	public List<int> NormalRewardList;
	public List<int> VipRewardList;
	public int VipLevel;
	public int Id;

	/// <summary>
	/// Built from the itemIDValue and vIPItemIDValue strings inside dailyRewardData: each
	/// comma-separated "id=value" pair becomes one entry, so "3=5,7=2" gives {3:5, 7:2}.
	/// </summary>
	public Dictionary<int,int> NormalRewardDict;
	public Dictionary<int,int> VipRewardDict;

	public OfficialEventsAllPeopleGiftData ()
	{

	}

	// itemIDValue = 14=1,11=1053,4=1000110
	// VIPitemIDValue = 14=1,11=263,13=1000111

	public void SetData (Dictionary<string,object> dicData)
	{
		// Creating the collections on demand keeps them non-null for callers even when the map
		// lacks their keys.
		if (this.NormalRewardList == null) {
			this.NormalRewardList = new List<int> ();
		}
		if (this.VipRewardList == null) {
			this.VipRewardList = new List<int> ();
		}
		if (this.NormalRewardDict == null) {
			this.NormalRewardDict = new Dictionary<int,int> ();
		}
		if (this.VipRewardDict == null) {
			this.VipRewardDict = new Dictionary<int,int> ();
		}
		if (dicData.ContainsKey ("startTime")) {
			this.StartTime = long.Parse (dicData ["startTime"].ToString ());
		}
		if (dicData.ContainsKey ("endTime")) {
			this.EndTime = long.Parse (dicData ["endTime"].ToString ());
		}
		if (dicData.ContainsKey ("rewardList")) {
			this.NormalRewardList.Clear ();
			List<object> giftData = dicData ["rewardList"] as List<object>;
			foreach (object gift in giftData) {
				this.NormalRewardList.Add (int.Parse (gift.ToString ()));
			}
		}
		if (dicData.ContainsKey ("rewardVipList")) {
			this.VipRewardList.Clear ();
			List<object> giftData = dicData ["rewardVipList"] as List<object>;
			foreach (object gift in giftData) {
				this.VipRewardList.Add (int.Parse (gift.ToString ()));
			}
		}
		if (dicData.ContainsKey ("dailyRewardData")) {
			Dictionary<string,object> giftData = dicData ["dailyRewardData"] as Dictionary<string,object>;
			if (giftData.ContainsKey ("vipRequest")) {
				this.VipLevel = int.Parse (giftData ["vipRequest"].ToString ());
			}
			if (giftData.ContainsKey ("pid")) {
				this.Id = int.Parse (giftData ["pid"].ToString ());
			}
			if (giftData.ContainsKey ("itemIDValue")) {
				this.NormalRewardDict.Clear ();
				// Dictionary.Add throws on a repeated id, and a pair without '=' or with
				// non-numeric parts fails at id[1] or int.Parse, so one malformed pair stops the
				// rest of SetData.
				string [] arr = giftData ["itemIDValue"].ToString ().Split (new char[] {','});
				foreach (string idValue in arr) {
					string [] id = idValue.Split (new char[]{'='});
					this.NormalRewardDict.Add (int.Parse (id[0]), int.Parse (id[1]));
				}
			}
			if (giftData.ContainsKey ("vIPItemIDValue")) {
				this.VipRewardDict.Clear ();
				string [] arr = giftData ["vIPItemIDValue"].ToString ().Split (new char[] {','});
				foreach (string idValue in arr) {
					string [] id = idValue.Split (new char[]{'='});
					this.VipRewardDict.Add (int.Parse (id[0]), int.Parse (id[1]));
				}

			}
		}
	}
}
