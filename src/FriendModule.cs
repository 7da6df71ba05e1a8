/*
 * Keeps the client's friend lists and hero bond (friendship) bonuses in step with the server and
 * the team. FriendModule sends named request notifications and receives the server replies under
 * the same names, because OnLoad registers a handler for each one. Each handler first checks that
 * code is 0, then rebuilds or edits friendList, recommendFriendList or giftList, and then posts a
 * ui_ notification or shows a localized tip. A value needed by a handler, such as a friend ID or a
 * gift index, travels in notification_context_parameter so the handler can read it back.
 * FriendshipModule reacts to team, equipment and treasure refresh notifications by marking which
 * bond flags are active on team heroes, and then rebuilds their friendship-system properties.
 * Matching Enemy methods do the same for EnemyTeamModule heroes, but only when something calls
 * them.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Client-side store for friends, recommendations and received energy gifts. Each public Send
/// method posts a request, and the matching private Response method updates the lists when the
/// reply arrives.
/// </summary>
public class FriendModule : BaseObject, IUpdate
{
	/// <summary>
	/// Filled from the getFriendList reply. Gift, energy and fight replies look up friends here by
	/// PlayerID.
	/// </summary>
	public List<FriendData> friendList;
	/// <summary>
	/// Shared by the recommend reply and the search-by-name reply; each of them clears it before
	/// refilling, so whichever reply arrives last decides its contents.
	/// </summary>
	public List<FriendData> recommendFriendList;
	/// <summary>
	/// Each entry is built from a clone of a friendList entry, with Type set to 2 and SendTime and
	/// Index taken from the gift. A gift whose sender is not in friendList is never added.
	/// </summary>
	public List<FriendData> giftList;
	public List<FriendData> blacklistList;
	public int FriendUpLimitNum = 100;
	/// <summary>
	/// Starts at 30. The maxPresentNum and presentNum reply fields both overwrite it; in the
	/// friend-list reply presentNum is applied second, so it wins when both are sent.
	/// </summary>
	public int MaxPresentNum = 30;

	/// <summary>
	/// Parsed from the player property store on every read, so it reflects the last myAllAtkNum
	/// written by ResponseFriendFightData; int.Parse throws if the stored text is not an integer.
	/// </summary>
	public int AttackFriendNum {
		get{return int.Parse (PlayerPropertyData.Instance.GetPropertyData (EnumBaseProperties.AttackFriendNum));}
		private set{ }
	}

	public FriendModule ()
	{
		// Every list is created here, so the reply handlers can call Clear and Add without
		// checking for null.
		this.friendList = new List<FriendData> ();
		this.recommendFriendList = new List<FriendData> ();
		this.giftList = new List<FriendData> ();
		this.blacklistList = new List<FriendData>();

		this.AutoRegisterToModuleManager = true;
	}

	protected override void OnLoad ()
	{
		// Each reply is routed by the same name that its Send method used, so a renamed request
		// must be renamed in both places.
		MessageController.Instance.AddNotification ("addFriend", this.ResponseAddFriendData); 
		MessageController.Instance.AddNotification ("getFriendList", this.ResponseGetFriendListData); 
		MessageController.Instance.AddNotification ("giveFriendEnergy", this.ResponseGiveFriendEnergyData); 
		MessageController.Instance.AddNotification ("getRecommendFriendList", this.ResponseGetRecommendFriendListData); 
		MessageController.Instance.AddNotification ("findPlayerByName", this.ResponseFindPlayerByNameData); 
		MessageController.Instance.AddNotification ("leaveFriendMessage", this.ResponseLeaveFriendMessageData); 
		MessageController.Instance.AddNotification ("getFriendEnergy", this.ResponseGetFriendEnergyData); 
		MessageController.Instance.AddNotification ("getAllFriendEnergy", this.ResponseGetAllFriendEnergyData); 
		MessageController.Instance.AddNotification ("friendFight", this.ResponseFriendFightData); 
		MessageController.Instance.AddNotification ("breakFriendShip", this.ResponseBreakFriendShipData); 

		base.OnLoad ();
	}

	protected override void OnRelease ()
	{
		// Removes exactly the delegates added in OnLoad; a handler left out here would keep
		// receiving replies after release.
		MessageController.Instance.RemoveNotification ("addFriend", this.ResponseAddFriendData); 
		MessageController.Instance.RemoveNotification ("getFriendList", this.ResponseGetFriendListData); 
		MessageController.Instance.RemoveNotification ("giveFriendEnergy", this.ResponseGiveFriendEnergyData); 
		MessageController.Instance.RemoveNotification ("getRecommendFriendList", this.ResponseGetRecommendFriendListData); 
		MessageController.Instance.RemoveNotification ("findPlayerByName", this.ResponseFindPlayerByNameData); 
		MessageController.Instance.RemoveNotification ("leaveFriendMessage", this.ResponseLeaveFriendMessageData); 
		MessageController.Instance.RemoveNotification ("getFriendEnergy", this.ResponseGetFriendEnergyData); 
		MessageController.Instance.RemoveNotification ("getAllFriendEnergy", this.ResponseGetAllFriendEnergyData); 
		MessageController.Instance.RemoveNotification ("friendFight", this.ResponseFriendFightData); 
		MessageController.Instance.RemoveNotification ("breakFriendShip", this.ResponseBreakFriendShipData); 

		base.OnRelease ();
	}

	/// <summary>
	/// All three IUpdate callbacks are empty; the module does all its work from notifications.
	/// </summary>
	public void OnUpdate (float ElapsedSeconds)
	{
		
	}


	public void OnFixedUpdate (float ElapsedSeconds)
	{
		
	}


	public void OnLateUpdate (float ElapsedSeconds)
	{
		
	}

	public EnumUpdateOrder Order {
		get {
			return EnumUpdateOrder.First;
		}
	}

	/// <summary>
	/// Tells whether any items lie past the first page*pageSize entries. Example: with 25 friends
	/// and pageSize 10, page 2 gives 25 &gt; 20, which is true, and page 3 gives 25 &gt; 30, which
	/// is false.
	/// </summary>
	public bool hasNextPageForAllFriendList(List<FriendData> friendList, int page, int pageSize)
	{
		return friendList.Count > (page * pageSize) ? true : false;
	}

	public bool hasNextPageForAllFriendList(int page, int pageSize)
	{
		return hasNextPageForAllFriendList (this.friendList, page, pageSize);
	}

	/// <summary>
	/// The page number counts from 1. Example with 25 items and pageSize 10: page 3 gives index 20,
	/// and since 20 + 10 &gt; 25 the size shrinks to 5, returning items 20 to 24. Page 4 gives
	/// index 30 &gt;= 25 and returns null rather than an empty list, as does page 1 of an empty
	/// list. Page 0 gives a negative index, which makes GetRange throw ArgumentOutOfRangeException.
	/// </summary>
	public List<FriendData> getFriendList(List<FriendData> friendList, int page, int pageSize)
	{  
		int count = friendList.Count;
		int index = pageSize * (page-1);
		if (index >= count)  
		{
			return null;
		}
		if (index + pageSize > count)  
		{
			pageSize = friendList.Count - index;
		}
		return friendList.GetRange (index, pageSize);
	}

	public List<FriendData> getFriendList(int page, int pageSize) 
	{  
		return getFriendList (this.friendList, page, pageSize);
	}

	/// <summary>
	/// Linear search that returns the first entry whose PlayerID equals friendID. It returns null
	/// when the ID is null, the list is null or empty, or nothing matches.
	/// </summary>
	public FriendData getFriendData(string friendID, List<FriendData> friendList) 
	{  
		if (friendID == null || friendList == null || friendList.Count == 0)
		{
			return null;
		}

		foreach (FriendData friend in friendList) {
			if (friend.PlayerID.Equals (friendID)) {
				return friend;
			}
		}
		return null;
	}
							     

	/// <summary>
	/// Walks the given list in place and calls RemoveAt on the entries whose Index equals index. A
	/// null list does nothing.
	/// </summary>
	public void removeFriend(int index, List<FriendData> friendList) 
	{ 
		if (friendList != null) {
			for(int i=0; i < friendList.Count; i++) {
				if(friendList[i].Index == index) {
					friendList.RemoveAt (i);
				}
			}
		}
	}

	/// <summary>
	/// Same walk as the index overload, matching on PlayerID with string equality. Break-friendship
	/// replies use it on friendList.
	/// </summary>
	public void removeFriend(string friendId, List<FriendData> friendList) 
	{ 
		if (friendList != null) {
			for(int i=0; i < friendList.Count; i++) {
				if(friendList[i].PlayerID == friendId) {
					friendList.RemoveAt (i);
				}
			}
		}
	}

	/// <summary>
	/// Finds a gift by the server index stored on it when giftList was rebuilt. Returns null if
	/// there are no gifts or no match.
	/// </summary>
	public FriendData getFriendDataFromGiftList(int index) 
	{  
		List<FriendData> friendList = this.giftList;
		if (friendList == null || friendList.Count == 0)
		{
			return null;
		}
		
		foreach (FriendData friend in friendList) {
			if (friend.Index == index) {
				return friend;
			}
		}
		return null;
	}

	/**
	 * 发送好友邀约消息
	 * message left out: no message, as the callers passing "".
	 */
	public void SendAddFriendMessage (string friendID, string message = "")
	{
		// Calls the full overload with isYaoqing false, so a successful reply shows tip 30047.
		SendAddFriendMessage(friendID, message, false);
	}
	public void SendAddFriendMessage (string friendID, string message, bool isYaoqing)
	{
		Notification notification = new Notification ("addFriend", this, null);
		// Stored as a boxed bool; ResponseAddFriendData unboxes it with a bool cast, so it must
		// stay a bool.
		notification ["notification_context_parameter"] = isYaoqing;
		notification ["friendID"] = friendID;
		// A null or empty message leaves the msg key out of the request entirely.
		if(message != null && !string.Empty.Equals(message)) 
		{
			notification ["msg"] = message;                        
		}
		notification.Send (); 
	}

	/// <summary>
	/// On code 0, chooses tip 30046 or 30047 from the isYaoqing flag that was sent with the
	/// request. Any other code shows nothing.
	/// </summary>
	private void ResponseAddFriendData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		// The code goes through ToString and then int.Parse, so either a numeric or a string value
		// works. A reply with no code key throws KeyNotFoundException.
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			bool isYaoqing = (bool)notify ["notification_context_parameter"];

			if(isYaoqing) {
				UIManager.Instance.OpenMessageTips (LanguageManager.Instance.GetText(30046));
			} else {
				UIManager.Instance.OpenMessageTips (LanguageManager.Instance.GetText(30047));
			}

		}
	}

	/// <summary>
	/// Asks for the full friend list together with pending gifts; the reply replaces friendList and
	/// giftList.
	/// </summary>
	public void SendGetFriendListMessage ()
	{         
		Notification notification = new Notification ("getFriendList", this, null);
		notification ["notification_connect_ui"] = true;
		notification.Send (); 
	}

	/// <summary>
	/// Friends are rebuilt before gifts because each gift is built from the matching entry in the
	/// new friendList. If the reply has no friendList key, the old list is kept and gifts are
	/// matched against it.
	/// </summary>
	private void ResponseGetFriendListData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse(jsonData ["code"].ToString()) == 0) {
			if(jsonData.ContainsKey("maxPresentNum"))
			{
				MaxPresentNum = int.Parse(jsonData ["maxPresentNum"].ToString());
			}
			if (jsonData.ContainsKey ("friendList")) {
				// Cleared only when the key is present, so a reply without friendList leaves the
				// current friends in place.
				this.friendList.Clear ();
				List<object> friendJson = jsonData ["friendList"] as List<object>;
				for (int i = 0; i < friendJson.Count; i ++) {
					Dictionary<string, object> data = friendJson [i] as Dictionary<string, object>;
					// The second constructor argument is 0 for friends. Recommended players pass
					// 1, and gift copies set Type to 2.
					this.friendList.Add (new FriendData (data, 0));
				}
			}

			if (jsonData.ContainsKey ("presentList")) {
				// Cleared whenever presentList is present, even if that list is empty, so an empty
				// list removes all pending gifts.
				this.giftList.Clear ();
				List<object> giftJson = jsonData ["presentList"] as List<object>;
				if (giftJson != null && giftJson.Count > 0) {
					for (int i = 0; i < giftJson.Count; i ++) {
						Dictionary<string, object> giftData = giftJson [i] as Dictionary<string, object>;
						// Entries with no friendID are skipped. The createTime and index keys must
						// exist and parse, or the whole handler throws.
						if(!giftData.ContainsKey("friendID"))
							continue;
						string friendId = giftData["friendID"].ToString();
						long createTime = long.Parse(giftData["createTime"].ToString());
						int index = int.Parse(giftData["index"].ToString());
						FriendData friendData = getFriendData(friendId, this.friendList);
						if (friendData != null) {
							// The gift entry copies the friend through Clone and then carries the
							// gift's own Type 2, creation time and server index.
							// getFriendDataFromGiftList and removeFriend look it up by that index.
							FriendData giftFriendData = friendData.Clone();
							giftFriendData.Type = 2;
							giftFriendData.SendTime = createTime;
							giftFriendData.Index = index;
							this.giftList.Add(giftFriendData);
						}
					}
				}
			}
			if (jsonData.ContainsKey ("presentNum")) {
				// Example: if the reply holds maxPresentNum 30 and presentNum 5, MaxPresentNum
				// ends at 5.
				MaxPresentNum = int.Parse(jsonData ["presentNum"].ToString());
			}
			// Sent only on code 0, after both lists are rebuilt, so listeners see the updated
			// data.
			MessageController.Instance.SendNotification ("ui_Get_Friend_List", this, null, false);
		}
	}

	/// <summary>
	/// The friend ID goes both to the server and into the context, so the reply handler knows which
	/// friend to update.
	/// </summary>
	public void SendGiveFriendEnergyMessage (string friendID)
	{
		Notification notification = new Notification ("giveFriendEnergy", this, null);
		notification ["notification_connect_ui"] = true;
		notification ["notification_context_parameter"] = friendID;
		notification ["friendID"] = friendID;
		notification.Send (); 
	}

	/// <summary>
	/// On code 0, finds the friend by the ID saved when sending and sets Present to 1 when the
	/// reply's present field is "1". It then shows tip 30048 and posts ui_Fresh_Friend_Cell with
	/// that friend as the content.
	/// </summary>
	private void ResponseGiveFriendEnergyData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			string friendID = (string)notify ["notification_context_parameter"];
			FriendData friend = getFriendData (friendID, this.friendList);
			// The reply must contain the present key, because the dictionary indexer throws
			// KeyNotFoundException for a missing key.
			if (jsonData ["present"].ToString () == "1") {
				friend.Present = 1;
			}
			UIManager.Instance.OpenMessageTips (LanguageManager.Instance.GetText(30048));
			MessageController.Instance.SendNotification ("ui_Fresh_Friend_Cell", this, friend, false);
		}
	}

	public void SendGetRecommendFriendListMessage ()
	{
		// The reply replaces recommendFriendList as a whole.
		Notification notification = new Notification ("getRecommendFriendList", this, null);
		notification ["notification_connect_ui"] = true;
		notification.Send (); 
	}

	/// <summary>
	/// On code 0 with a friendList key, replaces the recommendations.
	/// ui_Fresh_Recommend_Friend_Cell is posted only in that case.
	/// </summary>
	private void ResponseGetRecommendFriendListData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			if (jsonData.ContainsKey ("friendList")) {

				this.recommendFriendList.Clear ();
				
				List<object> recommendFriendJson = jsonData ["friendList"] as List<object>;
				for (int i = 0; i < recommendFriendJson.Count; i ++) {
					Dictionary<string, object> data = recommendFriendJson [i] as Dictionary<string, object>;
					
					this.recommendFriendList.Add (new FriendData (data, 1));
				}
				MessageController.Instance.SendNotification ("ui_Fresh_Recommend_Friend_Cell", this, null, false);
			}
		}
	}
	
	/// <summary>
	/// Sends the typed text under the name key. The reply reuses the recommendation list and its UI
	/// refresh.
	/// </summary>
	public void SendFindPlayerByNameMessage (string searchNick)
	{
		Notification notification = new Notification ("findPlayerByName", this, null);
		notification ["notification_connect_ui"] = true;
		notification ["name"] = searchNick;
		notification.Send (); 
	}
	
	/// <summary>
	/// Search results overwrite recommendFriendList, so a search replaces the recommendations shown
	/// and triggers the same cell refresh.
	/// </summary>
	private void ResponseFindPlayerByNameData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			if (jsonData.ContainsKey ("friendList")) {
				
				this.recommendFriendList.Clear ();
				
				List<object> recommendFriendJson = jsonData ["friendList"] as List<object>;
				for (int i = 0; i < recommendFriendJson.Count; i ++) {
					Dictionary<string, object> data = recommendFriendJson [i] as Dictionary<string, object>;
					
					this.recommendFriendList.Add (new FriendData (data, 1));
				}
				MessageController.Instance.SendNotification ("ui_Fresh_Recommend_Friend_Cell", this, null, false);
			}
		}
	}

	/// <summary>
	/// Unlike SendAddFriendMessage, msg is always set here, even when the message is empty or null.
	/// </summary>
	public void SendLeaveFriendMessageMessage (string friendId, string message)
	{
		Notification notification = new Notification ("leaveFriendMessage", this, null);
		notification ["notification_connect_ui"] = true;
		notification ["notification_connect_ui"] = true;
		notification ["friendID"] = friendId;
		notification ["msg"] = message;
		notification.Send (); 
	}
	
	/// <summary>
	/// Only shows tip 30049 on success; no list changes.
	/// </summary>
	private void ResponseLeaveFriendMessageData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			UIManager.Instance.OpenMessageTips (LanguageManager.Instance.GetText(30049));
		}
	}

	/// <summary>
	/// The index is the server gift index stored on giftList entries, not a position in the list.
	/// </summary>
	public void SendGetFriendEnergyMessage (int index)
	{
		Notification notification = new Notification ("getFriendEnergy", this, null);
		notification ["notification_connect_ui"] = true;
		notification ["notification_context_parameter"] = index;
		notification ["index"] = index;
		notification.Send (); 
	}

	/// <summary>
	/// On code 0, removes the claimed gift from giftList, updates MaxPresentNum from presentNum and
	/// posts ui_Fresh_Friend_List. The energy tip step runs for every code.
	/// </summary>
	private void ResponseGetFriendEnergyData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			// The context holds a boxed int from SendGetFriendEnergyMessage, so this unboxing cast
			// needs it to stay an int.
			int index = (int)notify ["notification_context_parameter"];
			removeFriend (index, this.giftList);
			if (jsonData.ContainsKey ("presentNum")) {
				MaxPresentNum = int.Parse(jsonData ["presentNum"].ToString());
			}
			MessageController.Instance.SendNotification ("ui_Fresh_Friend_List", this, null, false);
		}
		// Called outside the code check, so a failed reply still runs the tip logic on whatever
		// show items it carries.
		ResponseGetEnergyTips (jsonData);
	}

	/// <summary>
	/// Adds up num over all show items whose pid is the Energy property. Example: items Energy 5,
	/// Energy 3 and one other give addOffer 8, and text 30166 is formatted with 8. A null
	/// dictionary, a null decoded list or a total of 0 or less shows nothing.
	/// </summary>
	private void ResponseGetEnergyTips(Dictionary<string, object> jsonData)
	{
		if (jsonData != null) {
			bool haveOffer = false;
			int addOffer = 0;
			List<GoodsBean> showItem = Utilities.DecodeShowItemList(jsonData);
			if (showItem == null) {
				return;
			}
			for(int i=0; i<showItem.Count; i++) {
				if(showItem[i].pid == (int)EnumBaseProperties.Energy) {
					haveOffer = true;
					addOffer += showItem[i].num;
				}
			}
			if (haveOffer == true && addOffer > 0) {
				string tips = string.Format(LanguageManager.Instance.GetText(30166), addOffer);
				UIManager.Instance.OpenMessageTips(tips);
			}
		}
	}
	
	/// <summary>
	/// Claims all gifts at once; the reply sends back the remaining presentList.
	/// </summary>
	public void SendGetAllFriendEnergyMessage ()
	{
		Notification notification = new Notification ("getAllFriendEnergy", this, null);
		notification ["notification_connect_ui"] = true;
		notification.Send (); 
	}
	


	/// <summary>
	/// Rebuilds giftList from presentList in the same way as the friend-list reply, matching each
	/// gift against the current friendList. It then updates MaxPresentNum and posts
	/// ui_Fresh_Friend_List.
	/// </summary>
	private void ResponseGetAllFriendEnergyData (Notification notify)
	{

		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			if (jsonData.ContainsKey ("presentList")) {
				this.giftList.Clear ();
				List<object> giftJson = jsonData ["presentList"] as List<object>;
				if (giftJson != null && giftJson.Count > 0) {
					for (int i = 0; i < giftJson.Count; i ++) {
						Dictionary<string, object> giftData = giftJson [i] as Dictionary<string, object>;
						if(!giftData.ContainsKey("friendID"))
							continue;
						string friendId = giftData["friendID"].ToString();
						long createTime = long.Parse(giftData["createTime"].ToString());
						int index = int.Parse(giftData["index"].ToString());
						FriendData friendData = getFriendData(friendId, this.friendList);
						if (friendData != null) {
							FriendData giftFriendData = friendData.Clone();
							giftFriendData.Type = 2;
							giftFriendData.SendTime = createTime;
							giftFriendData.Index = index;
							this.giftList.Add(giftFriendData);
						}
					}

				}
			}
			if (jsonData.ContainsKey ("presentNum")) {
				MaxPresentNum = int.Parse(jsonData ["presentNum"].ToString());
			}
			// Posted only on code 0; the energy tip below runs in every case.
			MessageController.Instance.SendNotification ("ui_Fresh_Friend_List", this, null, false);
		}
		ResponseGetEnergyTips (jsonData);
	}

	/// <summary>
	/// Sends the fight result for one friend; the reply carries updated attack counts.
	/// </summary>
	public void SendFriendFightMessage (string friendID, bool win)
	{
		Notification notification = new Notification ("friendFight", this, null);
		notification ["notification_connect_ui"] = true;
		notification ["friendID"] = friendID;
		notification ["win"] = win;
		notification.Send (); 
	}

	/// <summary>
	/// The friend ID comes from the reply itself, not from the request context. All three counters,
	/// including the player's own myAllAtkNum, are applied only when that friend is found in
	/// friendList.
	/// </summary>
	private void ResponseFriendFightData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			if (jsonData.ContainsKey ("friendID")) {
				string friendID = jsonData ["friendID"].ToString ();
				FriendData friend = getFriendData (friendID, this.friendList);
				if (friend != null) {
					if (jsonData.ContainsKey("friendAtkNum")) {
						friend.AttackNum = int.Parse(jsonData ["friendAtkNum"].ToString());
					}
					if (jsonData.ContainsKey("friendAllAtkNum")) {
						friend.BeAttackNum = int.Parse(jsonData ["friendAllAtkNum"].ToString());
					}
					if (jsonData.ContainsKey("myAllAtkNum")) {
						// The raw reply value is stored, and the AttackFriendNum getter later
						// parses it back with int.Parse.
						PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.AttackFriendNum,jsonData ["myAllAtkNum"]);
					}
				}
			}
		}

		// Posted whether or not the code was 0 and whether or not the friend was found.
		Notification notify1 = new Notification ("battle_MessageBack", this, null);
		notify1.Send (false);

	}

	/// <summary>
	/// The friend ID is kept in the context so the reply handler knows whom to remove.
	/// </summary>
	public void SendBreakFriendShipMessage (string friendID)
	{
		Notification notification = new Notification ("breakFriendShip", this, null);
		notification ["notification_connect_ui"] = true;
		notification ["friendID"] = friendID;
		notification ["notification_context_parameter"] = friendID;
		notification.Send (); 
	}

	/// <summary>
	/// On code 0, removes that friend from friendList, posts ui_Fresh_Friend_List and shows tip
	/// 30050. giftList entries for that friend are left as they are.
	/// </summary>
	private void ResponseBreakFriendShipData (Notification notify)
	{
		Dictionary<string, object> jsonData = (Dictionary<string, object>)notify.Content;
		if (int.Parse (jsonData ["code"].ToString ()) == 0) {
			string friendID = (string)notify ["notification_context_parameter"];
			removeFriend (friendID, this.friendList);
			MessageController.Instance.SendNotification ("ui_Fresh_Friend_List", this, null, false);
			UIManager.Instance.OpenMessageTips (LanguageManager.Instance.GetText(30050));
		}
	}
}
 /// <summary>
 /// Per-bond state on a hero. activateList and heroPrototypeIDList line up entry for entry with the
 /// bond prototype's activeLimitList, and InitFriendshipFlag fills them with false and -1.
 /// isActivate is the combined result that the Add property methods read.
 /// </summary>
 public class FriendshipFlag
{
	public bool isActivate;
	public List<bool> activateList = new List<bool> ();
	public List<int> heroPrototypeIDList = new List<int> ();
	public FriendShipPrototype friendShipPrototype;
}

/// <summary>
/// Works out which bonds are active for team heroes and applies their property bonuses. Team,
/// equipment and treasure refreshes arrive by notification; the enemy versions must be called
/// directly.
/// </summary>
public class FriendshipModule : BaseObject, ILoadServerSourceData
{
	/// <summary>
	/// Both module references are resolved in OnLoad and are null until it runs.
	/// </summary>
	private HeroModule heroModule;
	private BattleTeamModule battleTeamModule;

	/// <summary>
	/// Rebuilt on every team refresh: one CharactorID for each slot, with -1 for an empty slot.
	/// </summary>
	private List<int> teamHeroPrototypeIDListLast; //上次编队各英雄原型IDList

	public FriendshipModule()
	{
		this.AutoRegisterToModuleManager = true;
	}
	protected override void OnLoad ()
	{
		// Modules are fetched before the notifications are registered, because every handler uses
		// them.
		this.battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
		this.heroModule = ModuleManager.Instance.GetModule<HeroModule>();

		MessageController.Instance.AddNotification ("refresh_TeamData", this.RefreshFriendshipProperties);
		MessageController.Instance.AddNotification ("refresh_EquipData", this.RefreshEquipFriendship);
		MessageController.Instance.AddNotification ("refresh_TreasureData", this.RefreshTreasureFriendship);
		base.OnLoad ();
	}

	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification ("refresh_TeamData", this.RefreshFriendshipProperties);
		MessageController.Instance.RemoveNotification ("refresh_EquipData", this.RefreshEquipFriendship);
		MessageController.Instance.RemoveNotification ("refresh_TreasureData", this.RefreshTreasureFriendship);
		base.OnRelease ();
	}
	
	/// <summary>
	/// Both interface methods are empty; no server data feeds this module.
	/// </summary>
	public void LoadServerSource (Dictionary<string, object> jsonData)
	{
	}
	
	public void ResetServerSource ()
	{
	}

	/// <summary>
	/// 刷新阵容内英雄羁绊属性
	/// </summary>
	/// <param name="notify">Notify.</param>
	public void RefreshFriendshipProperties(Notification notify) {

		// A slot value of 0 marks an empty team position.
		List<long> teamHeroList = battleTeamModule.GetTeamHeroList ();
		this.teamHeroPrototypeIDListLast = new List<int>();

		for (int index = 0; index < teamHeroList.Count; index++) {
			if (teamHeroList[index] != 0) {
				HeroItemData heroData = heroModule.GetHeroItemData(teamHeroList[index]);
				this.teamHeroPrototypeIDListLast.Add(heroData.heroPrototype.CharactorID);
			}
			else
			{
				this.teamHeroPrototypeIDListLast.Add(-1);
			}
		}

		// Each hero's flags are rebuilt from scratch. This resets isActivate on every bond,
		// equipment and treasure bonds included, so those stay off until their own refresh runs
		// again.
		for(int index = 0; index < teamHeroList.Count; index++)
		{
			long heroId = teamHeroList [index];
			if (heroId != 0)
			{
				
				this.RefreshFriendshipProperties(heroId, teamHeroList);
			}
		}

		// Applies the bonuses only after every hero's flags are rebuilt, because a bond depends on
		// the whole team.
		this.AddFriendshipProperty();
	}


	/// <summary>
	/// Re-creates the hero's flags, then handles bonds of ActiveType 1. For each of these, it marks
	/// every activeLimitList entry whose prototype ID appears among the team's heroes, the hero
	/// itself included. Example: limits [101, 205] with team prototypes 101 and 300 give
	/// activateList [true, false] and IDs [101, -1], so the bond stays inactive.
	/// </summary>
	private void RefreshFriendshipProperties(long heroID, List<long> teamHeroList)
	{
		HeroItemData heroData = heroModule.GetHeroItemData(heroID);
		int heroPrototypeID = heroData.heroPrototype.CharactorID;
		this.InitFriendshipFlag (heroData);

		for(int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
		{
			FriendShipPrototype friendShipPrototype = heroData.friendshipFlags[friendshipIndex].friendShipPrototype;
			if(friendShipPrototype.ActiveType == 1)//羁绊类型为人际
			{
				for(int index = 0; index < teamHeroList.Count; index++)
				{
					long teamHeroid = teamHeroList [index];
					if (teamHeroid != 0)
					{
						HeroItemData teamHeroData = heroModule.GetHeroItemData(teamHeroid);
						int teamHeroPrototypeID = teamHeroData.heroPrototype.CharactorID;
						for(int i =0; i < friendShipPrototype.activeLimitList.Count; i++)
						{
							if(friendShipPrototype.activeLimitList[i] == teamHeroPrototypeID)//羁绊协议表中的项是否包含队伍中的英雄
							{
								FriendshipFlag friendshipFlag = heroData.friendshipFlags[friendshipIndex];
								friendshipFlag.activateList[i] = true;
								friendshipFlag.heroPrototypeIDList[i] = teamHeroPrototypeID;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears data.friendshipFlags and adds one fresh flag for each bond ID in the hero prototype's
	/// friendshipList, resolved through PrototypeManager. Both lists are sized to activeLimitList
	/// and set to false and -1. It takes ItemData so that own and enemy heroes can share it.
	/// </summary>
	public void InitFriendshipFlag(ItemData data)
	{
		data.friendshipFlags.Clear ();
		HeroPrototype heroPrototype = data.heroPrototype;
		for(int i = 0; i < heroPrototype.friendshipList.Count; i++)
		{
			FriendshipFlag friendFlag = new FriendshipFlag();
			FriendShipPrototype friendShipPrototype = PrototypeManager.Instance.GetPrototype<FriendShipPrototype>(heroPrototype.friendshipList[i]);
			for(int f = 0; f < friendShipPrototype.activeLimitList.Count; f++)
			{
				friendFlag.activateList.Add(false);
				friendFlag.heroPrototypeIDList.Add(-1);
			}
			friendFlag.friendShipPrototype = friendShipPrototype;
			data.friendshipFlags.Add(friendFlag);
		}
	}

	/// <summary>
	/// 刷新所有英雄（当前编队内）的装备羁绊
	/// </summary>
	/// <param name="notify">Notify.</param>
	public void RefreshEquipFriendship(Notification notify)
	{
		// Only the first activeLimitList entry of a bond of ActiveType 2 is compared. The bond
		// turns on if any of four equipment positions, counted from helmet, holds an item with
		// that prototype ID.
		List<long> teamHeroList = battleTeamModule.GetTeamHeroList ();

        // Visits only the first half of the slot list. Example: 12 entries give slots 0 to 5.
        for (int index = 0; index < teamHeroList.Count / 2; index++)
        {
            //越过空的队伍位置（不含有英雄）
            if (teamHeroList[index] == 0)
            {
                continue;
            }

            HeroItemData heroData = heroModule.GetHeroItemData(teamHeroList[index]);
            for (int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
            {
                FriendShipPrototype friendShipPrototype = heroData.friendshipFlags[friendshipIndex].friendShipPrototype;

                if (friendShipPrototype.ActiveType == 2)
                {
                    // Reset before scanning, so taking off the required item turns the bond off.
                    heroData.friendshipFlags[friendshipIndex].isActivate = false;
                    for (int equipIndex = 0; equipIndex < 4; equipIndex++)
                    {
                        int key = (int)EnumTeamPosition.helmet + equipIndex;
                        // A missing key or an ID of 0 means the position is empty.
                        if (heroData.dicHeroEquips.ContainsKey(key) == true && heroData.dicHeroEquips[key] != 0)
                        {
                            long equipId = heroData.dicHeroEquips[key];
                            // Positions equal to baoWu1 or baoWu2 are left to the treasure
                            // refresh.
                            if (key != (int)EnumTeamPosition.baoWu1 && key != (int)EnumTeamPosition.baoWu2)
                            {
                                EquipsModule equipmodule = ModuleManager.Instance.GetModule<EquipsModule>();
                                EquipItemData equipData = equipmodule.GetEquipItemData(equipId);
                                // A null lookup is skipped instead of matching.
                                if (equipData != null && equipData.equipmentPrototype.PrototypeId == friendShipPrototype.activeLimitList[0])
                                {
                                    heroData.friendshipFlags[friendshipIndex].isActivate = true;
                                    // One matching item is enough, so scanning stops at the first
                                    // match.
                                    break;

                                }
                            }

                        }
                    }


                }
            }
        }

		this.AddFriendshipProperty ();
	}

    /// <summary>
    /// 刷新所有英雄（当前编队内）的宝物羁绊
    /// </summary>
    /// <param name="notify">Notify.</param>
    public void RefreshTreasureFriendship(Notification notify)
	{
		// Same pattern as the equipment refresh, for bonds of ActiveType 3. It checks the two
		// positions starting at baoWu1 against the first activeLimitList entry, using treasures
		// from BagModule.
		List<long> teamHeroList = battleTeamModule.GetTeamHeroList ();

        for (int index = 0; index < teamHeroList.Count / 2; index++)
        {
            //越过空的队伍位置（不含有英雄）
            if (teamHeroList[index] == 0)
            {
                continue;
            }

            HeroItemData heroData = heroModule.GetHeroItemData(teamHeroList[index]);
            for (int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
            {
                FriendShipPrototype friendShipPrototype = heroData.friendshipFlags[friendshipIndex].friendShipPrototype;
                if (friendShipPrototype.ActiveType == 3)
                {
                    heroData.friendshipFlags[friendshipIndex].isActivate = false;
                    for (int equipIndex = 0; equipIndex < 2; equipIndex++)
                    {
                        int key = (int)EnumTeamPosition.baoWu1 + equipIndex;
                        if (heroData.dicHeroEquips.ContainsKey(key) == true && heroData.dicHeroEquips[key] != 0)
                        {
                            long treasureId = heroData.dicHeroEquips[key];
                            if (key == (int)EnumTeamPosition.baoWu1 || key == (int)EnumTeamPosition.baoWu2)
                            {
                                BagModule bagmudle = ModuleManager.Instance.GetModule<BagModule>();
                                TreasureItemData treasureData = bagmudle.GetTreasureData(treasureId);
                                if (treasureData != null && treasureData.talismanPrototype.PrototypeId == friendShipPrototype.activeLimitList[0])
                                {
                                    heroData.friendshipFlags[friendshipIndex].isActivate = true;
                                    break;

                                }
                            }

                        }
                    }
                }
            }
        }

		this.AddFriendshipProperty ();
	}

	/// <summary>
	/// For each hero in the first half of the slots, drops all friendship-system properties and
	/// then adds the aicProperty entries of every active bond. Clearing first means that repeated
	/// refreshes replace the bonuses instead of stacking them.
	/// </summary>
	private void AddFriendshipProperty()
	{
		List<long> teamHeroList = battleTeamModule.GetTeamHeroList ();

        for (int index = 0; index < teamHeroList.Count / 2; index++)
        {
            //越过空的队伍位置（不含有英雄）
            if (teamHeroList[index] == 0)
            {
                continue;
            }

            HeroItemData heroData = heroModule.GetHeroItemData(teamHeroList[index]);

            heroData.ClearPropertiesBySystem(PropertiesRelationSystem.friendship);

            for (int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
            {
                FriendshipFlag friendshipFlag = heroData.friendshipFlags[friendshipIndex];

                // Bonds of ActiveType 1 are active only when every activateList entry is true; an
                // empty list leaves the bond active. Other types keep the isActivate set by the
                // equipment or treasure refresh.
                if (friendshipFlag.friendShipPrototype.ActiveType == 1)
                {
                    heroData.friendshipFlags[friendshipIndex].isActivate = true;
                    for (int activeIndex = 0; activeIndex < friendshipFlag.activateList.Count; activeIndex++)
                    {
                        if (!friendshipFlag.activateList[activeIndex])
                        {
                            heroData.friendshipFlags[friendshipIndex].isActivate = false;
                            break;
                        }
                    }
                }

                if (friendshipFlag.isActivate)
                {
                    // Example: an entry with key k and value 50 adds 50 to property
                    // (EnumSpriteProperties)k under the friendship system.
                    foreach (KeyValuePair<int, float> pair in friendshipFlag.friendShipPrototype.aicProperty)
                    {
                        heroData.AddPropertiesBySystem(PropertiesRelationSystem.friendship, (EnumSpriteProperties)pair.Key, pair.Value);
                        
                    }
                }
            }

        }

    }








	/// <summary>
	/// 刷新敌方英雄羁绊属性
	/// </summary>
	public void RefreshEnemyFriendshipProperties() 
	{
		// Mirrors RefreshFriendshipProperties for heroes from EnemyTeamModule, which is looked up
		// on every call; nothing in this class calls it from a notification. It does not rebuild a
		// prototype ID list.
		EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		List<long> teamHeroList = enemyTeamModule.GetTeamHeroList ();
		
		for(int index = 0; index < teamHeroList.Count; index++)
		{
			long heroId = teamHeroList [index];
			if (heroId != 0)
			{
				
				this.RefreshEnemyFriendshipProperties(heroId, teamHeroList);
			}
		}
		
		this.AddEnemyFriendshipProperty();
	}
	
	
	/// <summary>
	/// Same matching as the own-team per-hero method, but the hero and teammate data come from
	/// EnemyTeamModule as ItemData.
	/// </summary>
	private void RefreshEnemyFriendshipProperties(long heroID, List<long> teamHeroList)
	{
		EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		ItemData heroData = enemyTeamModule.GetHeroItemData(heroID);
		int heroPrototypeID = heroData.heroPrototype.CharactorID;
		this.InitFriendshipFlag (heroData);
		
		for(int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
		{
			FriendShipPrototype friendShipPrototype = heroData.friendshipFlags[friendshipIndex].friendShipPrototype;
			if(friendShipPrototype.ActiveType == 1)//羁绊类型为人际
			{
				for(int index = 0; index < teamHeroList.Count; index++)
				{
					long teamHeroid = teamHeroList [index];
					if (teamHeroid != 0)
					{
						ItemData teamHeroData = enemyTeamModule.GetHeroItemData(teamHeroid);
						int teamHeroPrototypeID = teamHeroData.heroPrototype.CharactorID;
						for(int i =0; i < friendShipPrototype.activeLimitList.Count; i++)
						{
							if(friendShipPrototype.activeLimitList[i] == teamHeroPrototypeID)
							{
								FriendshipFlag friendshipFlag = heroData.friendshipFlags[friendshipIndex];
								friendshipFlag.activateList[i] = true;
								friendshipFlag.heroPrototypeIDList[i] = teamHeroPrototypeID;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 刷新敌方英雄装备羁绊
	/// </summary>
	public void RefreshEnemyEquipFriendship()
	{
		// Enemy version of the equipment bond check. Equipment is looked up through
		// EnemyTeamModule instead of EquipsModule.
		EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		List<long> teamHeroList = enemyTeamModule.GetTeamHeroList ();

        for (int index = 0; index < teamHeroList.Count / 2; index++)
        {
            //越过空的队伍位置（不含有英雄）
            if (teamHeroList[index] == 0)
            {
                continue;
            }

            ItemData heroData = enemyTeamModule.GetHeroItemData(teamHeroList[index]);
            for (int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
            {
                FriendShipPrototype friendShipPrototype = heroData.friendshipFlags[friendshipIndex].friendShipPrototype;

                if (friendShipPrototype.ActiveType == 2)
                {
                    heroData.friendshipFlags[friendshipIndex].isActivate = false;
                    for (int equipIndex = 0; equipIndex < 4; equipIndex++)
                    {
                        int key = (int)EnumTeamPosition.helmet + equipIndex;
                        if (heroData.dicHeroEquips.ContainsKey(key) == true && heroData.dicHeroEquips[key] != 0)
                        {
                            long equipId = heroData.dicHeroEquips[key];
                            if (key != (int)EnumTeamPosition.baoWu1 && key != (int)EnumTeamPosition.baoWu2)
                            {
                                EquipItemData equipData = enemyTeamModule.GetEquipItemData(equipId);
                                if (equipData != null && equipData.equipmentPrototype.PrototypeId == friendShipPrototype.activeLimitList[0])
                                {
                                    heroData.friendshipFlags[friendshipIndex].isActivate = true;
                                    break;

                                }
                            }

                        }
                    }


                }
            }
        }

		this.AddEnemyFriendshipProperty ();
	}
	
	/// <summary>
	/// 刷新敌方英雄宝物羁绊
	/// </summary>
	public void RefreshEnemyTreasureFriendship()
	{
		// Enemy version of the treasure bond check. Treasures are looked up through
		// EnemyTeamModule instead of BagModule.
		EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		List<long> teamHeroList = enemyTeamModule.GetTeamHeroList ();

        for (int index = 0; index < teamHeroList.Count / 2; index++)
        {
            //越过空的队伍位置（不含有英雄）
            if (teamHeroList[index] == 0)
            {
                continue;
            }

            ItemData heroData = enemyTeamModule.GetHeroItemData(teamHeroList[index]);
            for (int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
            {
                FriendShipPrototype friendShipPrototype = heroData.friendshipFlags[friendshipIndex].friendShipPrototype;

                if (friendShipPrototype.ActiveType == 3)
                {
                    heroData.friendshipFlags[friendshipIndex].isActivate = false;
                    for (int equipIndex = 0; equipIndex < 2; equipIndex++)
                    {
                        int key = (int)EnumTeamPosition.baoWu1 + equipIndex;
                        if (heroData.dicHeroEquips.ContainsKey(key) == true && heroData.dicHeroEquips[key] != 0)
                        {
                            long treasureId = heroData.dicHeroEquips[key];
                            if (key == (int)EnumTeamPosition.baoWu1 || key == (int)EnumTeamPosition.baoWu2)
                            {
                                TreasureItemData treasureData = enemyTeamModule.GetTreasureItemData(treasureId);
                                if (treasureData != null && treasureData.talismanPrototype.PrototypeId == friendShipPrototype.activeLimitList[0])
                                {
                                    heroData.friendshipFlags[friendshipIndex].isActivate = true;
                                    break;

                                }
                            }

                        }
                    }
                }
            }
        }

        this.AddEnemyFriendshipProperty ();
	}
	
	/// <summary>
	/// Enemy version of AddFriendshipProperty: the same clear-then-add over the first half of the
	/// enemy slots.
	/// </summary>
	private void AddEnemyFriendshipProperty()
	{
		EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		List<long> teamHeroList = enemyTeamModule.GetTeamHeroList ();

        for (int index = 0; index < teamHeroList.Count / 2; index++)
        {
            //越过空的队伍位置（不含有英雄）
            if (teamHeroList[index] == 0)
            {
                continue;
            }

            ItemData heroData = enemyTeamModule.GetHeroItemData(teamHeroList[index]);

            heroData.ClearPropertiesBySystem(PropertiesRelationSystem.friendship);

            for (int friendshipIndex = 0; friendshipIndex < heroData.friendshipFlags.Count; friendshipIndex++)
            {
                FriendshipFlag friendshipFlag = heroData.friendshipFlags[friendshipIndex];

                if (friendshipFlag.friendShipPrototype.ActiveType == 1)
                {
                    heroData.friendshipFlags[friendshipIndex].isActivate = true;
                    for (int activeIndex = 0; activeIndex < friendshipFlag.activateList.Count; activeIndex++)
                    {
                        if (!friendshipFlag.activateList[activeIndex])
                        {
                            heroData.friendshipFlags[friendshipIndex].isActivate = false;
                            break;
                        }
                    }
                }

                if (friendshipFlag.isActivate)
                {
                    foreach (KeyValuePair<int, float> pair in friendshipFlag.friendShipPrototype.aicProperty)
                    {
                        heroData.AddPropertiesBySystem(PropertiesRelationSystem.friendship, (EnumSpriteProperties)pair.Key, pair.Value);

                    }
                }
            }

        }

	}
}
