/*
 * Keeps the client's legion state (the player's legion, its hall, shop and visitor data, the
 * browsable legion list, applications, members and history) and exchanges it with the server
 * through named notifications. Each Send method builds a Notification with the request fields and
 * a context parameter. The matching Response handler, registered in OnLoad under the same name,
 * parses the reply through the Load methods into the dictionaries. It then opens a UI or
 * broadcasts a refresh, chosen by the parameter that came back with the reply. The legion id
 * stored as the player's GroupID property links the steps: LoadLegionData and the legionIsJoin
 * reply write it, and later requests read it. A usual entry point is SendGetLegionIDMessage, whose
 * reply leads either to the legion list request (id "0") or to the full info request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class LegionModule : BaseObject, ILoadServerSourceData
{
	#region constants
	public const int LEGION_VISIT_METHOD_ID = 103978;
	#endregion

	/// <summary>
	/// Member names are sent as text through ToString in SendModifyLegionDataMessage, so renaming
	/// one changes the legionType value the server receives, for example "notice".
	/// </summary>
	public enum EnumModifyLegionDataType
	{
		password = 0,
		declaration = 1,
		notice = 2,
		kill = 3
	}

	/// <summary>
	/// Sent by name as legionType in SendManagerMembersMessage, for example "passAll", so names
	/// must match what the server expects.
	/// </summary>
	public enum EnumManagerMembersType
	{
		pass = 0,
		passAll = 1,
		refuse = 2,
		refuseAll = 3,
		kick = 4,
		updown = 5,
		transfer = 6
	}

	/// <summary>
	/// Sent both by name as legionType and as the enum in the context parameter;
	/// ResponseLegionJoinOutData branches on the returned enum.
	/// </summary>
	public enum EnumLegionJoinOutType
	{
		join = 0,
		exit = 1,
		cancal = 2
	}

    /// <summary>
    /// Replaced whole by LoadLegionData on each info or manage reply that carries legionEntity.
    /// </summary>
    public LegionData legionData;
    public LegionHallData legionHallData;
    public LegionVisiterData legionVisiterData;
    public LegionShopData legionShopData;
    /// <summary>
    /// Keyed by LegionId; grows across pages of list replies and is only emptied by
    /// ClearDicLegionList.
    /// </summary>
    private Dictionary<string, LegionItemData> dicLegionList;
    /// <summary>
    /// Ids from the latest joinList, rebuilt on every list reply before the entries are parsed so
    /// LoadLegionListData can set isApply from it.
    /// </summary>
    private List<string> joinLegionList;
    /// <summary>
    /// Keyed by PlayerID; emptied and refilled whenever a reply carries an applys array.
    /// </summary>
    private Dictionary<string, LegionApplyItemData> dicLegionApplyList;

    /// <summary>
    /// Keyed by PlayerID; emptied and refilled whenever a reply carries a members array.
    /// </summary>
    private Dictionary<string, LegionMembersItemData> dicLegionMembersList;
    /// <summary>
    /// Keyed by HistoryID; emptied and refilled whenever a reply carries legionHistorys.
    /// </summary>
    private Dictionary<string, LegionHistoryItemData> dicLegionHistoryList;

    /// <summary>
    /// Set only when the player's own PlayerID appears in a members reply; it is not cleared when
    /// it does not appear.
    /// </summary>
    public LegionMembersItemData myLegionMembersItemData;
    /// <summary>
    /// Page used by the list request issued from the id reply. Each SendGetLegionListMessage adds
    /// one, and ClearDicLegionList resets it to 1. Example: the first request sends page "1" and
    /// leaves 2.
    /// </summary>
    public int getLegionListPageIndex = 1;
    public string searchName = string.Empty;
    /// <summary>
    /// Seconds, derived from the reply's collingTime milliseconds in ResponseGetLegionListData.
    /// </summary>
    public long legionCDTimeSecond;

    public EnumLegionApplySortType currSortType;
    /// <summary>
    /// Saved by SendGetLegionListMessage and read by its reply to choose between a refresh
    /// broadcast and opening the list UI.
    /// </summary>
    private bool isOpenLegionListUI;

	public LegionModule()
	{
        dicLegionList = new Dictionary<string, LegionItemData>();
        joinLegionList = new List<string>();
        dicLegionApplyList = new Dictionary<string, LegionApplyItemData>();
        dicLegionMembersList = new Dictionary<string, LegionMembersItemData>();
        dicLegionHistoryList = new Dictionary<string, LegionHistoryItemData>();
		this.AutoRegisterToModuleManager = true;
	}
		
	protected override void OnLoad()
	{
		// Each server reply name maps to one handler; OnRelease removes the same eight pairs.
		MessageController.Instance.AddNotification("LegionInfo", new ControllerHandler(this.ResponseGetLegionInfoData));
		MessageController.Instance.AddNotification("LegionGetList", new ControllerHandler(this.ResponseGetLegionListData));
		MessageController.Instance.AddNotification("LegionHistory", new ControllerHandler(this.ResponseGetLegionHistoryData));
		MessageController.Instance.AddNotification("LegionMembers", new ControllerHandler(this.ResponseGetLegionMembersListData));
		MessageController.Instance.AddNotification("LegionApplys", new ControllerHandler(this.ResponseGetLegionApplyListData));
		MessageController.Instance.AddNotification("LegionManage", new ControllerHandler(this.ResponseManagerMembersData));
		MessageController.Instance.AddNotification("LegionJoinOut", new ControllerHandler(this.ResponseLegionJoinOutData));
		MessageController.Instance.AddNotification("legionIsJoin", new ControllerHandler(this.ResponseGetLegionIDData));

		base.OnLoad();
	}
		
	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("LegionInfo", new ControllerHandler(this.ResponseGetLegionInfoData));
		MessageController.Instance.RemoveNotification("LegionGetList", new ControllerHandler(this.ResponseGetLegionListData));
		MessageController.Instance.RemoveNotification("LegionHistory", new ControllerHandler(this.ResponseGetLegionHistoryData));
		MessageController.Instance.RemoveNotification("LegionMembers", new ControllerHandler(this.ResponseGetLegionMembersListData));
		MessageController.Instance.RemoveNotification("LegionApplys", new ControllerHandler(this.ResponseGetLegionApplyListData));
		MessageController.Instance.RemoveNotification("LegionManage", new ControllerHandler(this.ResponseManagerMembersData));
		MessageController.Instance.RemoveNotification("LegionJoinOut", new ControllerHandler(this.ResponseLegionJoinOutData));
		MessageController.Instance.RemoveNotification("legionIsJoin", new ControllerHandler(this.ResponseGetLegionIDData));

		// After release these collections are null, so any accessor or Load method called later
		// throws NullReferenceException.
		this.dicLegionList = null;
        this.joinLegionList = null;
		this.dicLegionApplyList = null;
		this.dicLegionMembersList = null;
		this.dicLegionHistoryList = null;

		base.OnRelease();
	}

	#region ILoadServerSourceData implementation

	/// <summary>
	/// Loads nothing; this class fills its legion state only from the notification replies.
	/// </summary>
	public void LoadServerSource (Dictionary<string, object> jsonData)
	{ 
	}

	public void ResetServerSource ()
	{
	}

	#endregion

    #region local source data
    /// <summary>
    /// Returns the live dictionary itself, so changes made by callers alter the module's state.
    /// </summary>
    public Dictionary<string, LegionItemData> GetDicLegionList()
    {
        return dicLegionList;
    }

    /// <summary>
    /// Resets paging and search along with the entries, so the next list request starts at page 1
    /// with no name filter.
    /// </summary>
    public void ClearDicLegionList()
    {
        this.dicLegionList.Clear();
        this.getLegionListPageIndex = 1;
        this.searchName = string.Empty;
    }

    public LegionItemData GetLegionItemData(string id)
    {
        if (dicLegionList.ContainsKey(id))
        {
            return dicLegionList[id];
        }

        return null;
    }

    /// <summary>
    /// Replaces the entry under id or adds it, so a repeated id never throws, unlike the Add calls
    /// in the Load methods.
    /// </summary>
    public void SetDicLegionList(string id, LegionItemData legionItemData)
    {
        if (dicLegionList.ContainsKey(id))
        {
            dicLegionList[id] = legionItemData;
        }
        else
        {
            dicLegionList.Add(id, legionItemData);
        }
    }

    /// <summary>
    /// Copies the applications into a new list in dictionary enumeration order, without sorting.
    /// </summary>
    public List<LegionApplyItemData> GetLegionApplyList()
    {
        List<LegionApplyItemData> tmpList = new List<LegionApplyItemData>();
        foreach (var item in dicLegionApplyList)
        {
            tmpList.Add(item.Value);
        }
        return tmpList;
    }

    public List<LegionApplyItemData> GetLegionApplySortList(EnumLegionApplySortType sortType)
    {
        Dictionary<string, LegionApplyItemData> tmpDic = new Dictionary<string, LegionApplyItemData>();
        List<LegionApplyItemData> tmpList = new List<LegionApplyItemData>();
        foreach (var item in dicLegionApplyList)
        {
            tmpList.Add(item.Value);
        }

        // Time and arena rank sort ascending; level and fight value sort descending. For example,
        // levels 30, 45 and 12 come out as 45, 30, 12. Any other sort type returns the list
        // unsorted. OrderBy is stable, so ties keep enumeration order.
        switch (sortType)
        {
            case EnumLegionApplySortType.time:
                tmpList = tmpList.OrderBy(p => p.ApplyTime).ToList();
                break;
            case EnumLegionApplySortType.level:
                tmpList = tmpList.OrderByDescending(p => p.Level).ToList();
                break;
            case EnumLegionApplySortType.attackPower:
                tmpList = tmpList.OrderByDescending(p => p.FightValue).ToList();
                break;
            case EnumLegionApplySortType.rank:
                tmpList = tmpList.OrderBy(p => p.ArenaRank).ToList();
                break;
        }

        return tmpList;
    }

    public LegionApplyItemData GetLegionApplyItemData(string id)
    {
        if (dicLegionApplyList.ContainsKey(id))
        {
            return dicLegionApplyList[id];
        }

        return null;
    }

    public void SetLegionApplyItemData(string id, LegionApplyItemData legionApplyItemData)
    {
        if (dicLegionApplyList.ContainsKey(id))
        {
            dicLegionApplyList[id] = legionApplyItemData;
        }
        else
        {
            dicLegionApplyList.Add(id, legionApplyItemData);
        }
    }

    public Dictionary<string, LegionMembersItemData> GetLegionMembersList()
    {
        return dicLegionMembersList;
    }

    public LegionMembersItemData GetLegionMembersItemData(string id)
    {
        if (dicLegionMembersList.ContainsKey(id))
        {
            return dicLegionMembersList[id];
        }

        return null;
    }

    /// <summary>
    /// Same replace-or-add rule as SetDicLegionList, keyed here by player id.
    /// </summary>
    public void SetLegionMembersData(string id, LegionMembersItemData legionMembersItemData)
    {
        if (dicLegionMembersList.ContainsKey(id))
        {
            dicLegionMembersList[id] = legionMembersItemData;
        }
        else
        {
            dicLegionMembersList.Add(id, legionMembersItemData);
        }
    }

	#region enum history list
	//"visit" legion door
	//"build" hall 
	//"up down" job
	//"transfer" deputy
	//"kick out"
	//"pass" audit
	//"exit"
	//"join"
	//"create"
	public Dictionary<string, LegionHistoryItemData> GetLegionHistoryList()
	{
		// Builds a new dictionary holding only the history entries whose Type is in the accepted
		// set; the stored list is not changed.
		Dictionary<string, LegionHistoryItemData> tmpDic = new Dictionary<string, LegionHistoryItemData>();
		foreach (var item in dicLegionHistoryList)
		{
			// Matching is case-sensitive. "up" and "down" are separate values. Any other type,
			// including null, falls to default and is dropped.
			switch (item.Value.Type)
			{
			case "visit":
			case "build":
			case "pass":
			case "kick":
			case "exit":
			case "join":
			case "create":
			case "down":
			case "up":
			case "transfer":
				tmpDic.Add(item.Key, item.Value);
				break;
			default:
				
				break;
			}
		}
		return tmpDic;
	}
	#endregion
    /// <summary>
    /// Keeps only "build" entries. Each entry's Type must be non-null here, since Equals is called
    /// on it.
    /// </summary>
    public Dictionary<string, LegionHistoryItemData> GetLegionHallHistoryList()
    {
        Dictionary<string, LegionHistoryItemData> tmpDic = new Dictionary<string, LegionHistoryItemData>();
        foreach (var item in dicLegionHistoryList)
        {
            if (item.Value.Type.Equals("build"))
            {
                tmpDic.Add(item.Key, item.Value);
            }
        }
        return tmpDic;
    }

    public LegionHistoryItemData GetLegionHistoryItemData(string id)
    {
        if (dicLegionHistoryList.ContainsKey(id))
        {
            return dicLegionHistoryList[id];
        }

        return null;
    }

    public void SetLegionHistoryItemData(string id, LegionHistoryItemData legionHistoryItemData)
    {
        if (dicLegionHistoryList.ContainsKey(id))
        {
            dicLegionHistoryList[id] = legionHistoryItemData;
        }
        else
        {
            dicLegionHistoryList.Add(id, legionHistoryItemData);
        }
    }
    #endregion

    /// <summary>
    /// Replaces legionData and copies its LegionId into the player's GroupID property, which the
    /// later requests in this class send as legionID.
    /// </summary>
    public void LoadLegionData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("legionEntity"))
        {
            Dictionary<string, object> tmpDic = jd["legionEntity"] as Dictionary<string, object>;
            legionData = LegionData.GetLegionData(tmpDic);
            GameDebug.Log(legionData);

            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.GroupID, legionData.LegionId);
        }
    }

    /// <summary>
    /// The hall, visitor and shop loaders each replace their field only when their key is present;
    /// otherwise the previous object stays.
    /// </summary>
    public void LoadLegionHallData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("legionHall"))
        {
            Dictionary<string, object> tmpDic = jd["legionHall"] as Dictionary<string, object>;
            legionHallData = LegionHallData.GetLegionHallData(tmpDic);
        }
    }

    public void LoadLegionVisiterData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("legionGG"))
        {
            Dictionary<string, object> tmpDic = jd["legionGG"] as Dictionary<string, object>;
            legionVisiterData = LegionVisiterData.GetLegionVisiterData(tmpDic);
        }
    }

    public void LoadLegionShopData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("legionShop"))
        {
            Dictionary<string, object> tmpDic = jd["legionShop"] as Dictionary<string, object>;
            legionShopData = LegionShopData.GetLegionShopData(tmpDic);
        }
    }

    /// <summary>
    /// Appends without clearing, so pages accumulate. Add throws if a LegionId already held arrives
    /// again, so callers must clear first when reloading. joinLegionList must already hold the
    /// current joinList for isApply to be right.
    /// </summary>
    public void LoadLegionListData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("legionList"))
        {
            List<object> tmpList = jd["legionList"] as List<object>;
            for (int i = 0; i < tmpList.Count; i++)
            {
                Dictionary<string, object> subJd = tmpList[i] as Dictionary<string, object>;
                LegionItemData legionItemData = LegionItemData.GetLegionItemData(subJd);
                dicLegionList.Add(legionItemData.LegionId, legionItemData);

                if (joinLegionList.Contains(legionItemData.LegionId))
                {
                    legionItemData.isApply = true;
                }
            }
        }
    }

    /// <summary>
    /// The clear happens only inside the key check; a reply without applys keeps the previous
    /// applications.
    /// </summary>
    public void LoadLegionApplyListData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("applys"))
        {
            var tmpList = jd["applys"] as List<object>;
            dicLegionApplyList.Clear();
            for (int j = 0; j < tmpList.Count; j++)
            {
                Dictionary<string, object> subJd = tmpList[j] as Dictionary<string, object>;
                LegionApplyItemData itemData = LegionApplyItemData.GetLegionApplyItemData(subJd);
                dicLegionApplyList.Add(itemData.PlayerID, itemData);
            }
        }
    }

    /// <summary>
    /// Replaces the whole member list and picks out the player's own entry for
    /// myLegionMembersItemData along the way.
    /// </summary>
    public void LoadLegionMembersListData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("members"))
        {
            List<object> tmpList = jd["members"] as List<object>;
            dicLegionMembersList.Clear();
            for (int i = 0; i < tmpList.Count; i++)
            {
                Dictionary<string, object> subJd = tmpList[i] as Dictionary<string, object>;
                LegionMembersItemData legionMembersItemData = LegionMembersItemData.GetLegionMembersItemData(subJd);
                dicLegionMembersList.Add(legionMembersItemData.PlayerID, legionMembersItemData);

                //add my data info
                if (legionMembersItemData.PlayerID.Equals(LoginData.Instance.PlayerID))
                {
                    myLegionMembersItemData = legionMembersItemData;
                }
            }
        }
    }

    public void LoadLegionHistoryListData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("legionHistorys"))
        {
            List<object> tmpList = jd["legionHistorys"] as List<object>;
            dicLegionHistoryList.Clear();
            for (int i = 0; i < tmpList.Count; i++)
            {
                Dictionary<string, object> subJd = tmpList[i] as Dictionary<string, object>;
                LegionHistoryItemData legionHistoryItemData = LegionHistoryItemData.GetLegionHistoryItemData(subJd);
                dicLegionHistoryList.Add(legionHistoryItemData.HistoryID, legionHistoryItemData);
            }
        }
    }

    #region get legion id (is exit legion)
    /// <summary>
    /// Passing none makes the reply skip both the list request and the UI opening.
    /// </summary>
    public void SendGetLegionIDMessageNoOpenUI()
    {
        SendGetLegionIDMessage(EnumUIType.none);
    }

    public void SendGetLegionIDMessage(EnumUIType openType)
    {
        // openType travels in the context parameter and returns with the reply, where it decides
        // what ResponseGetLegionIDData does next.
        Notification notification = new Notification("legionIsJoin", this, null);
        notification["notification_connect_ui"] = true;
        notification["notification_context_parameter"] = openType;
        notification.Send();
    }

    /// <summary>
    /// Stores the returned id as GroupID first, so the follow-up info request sends it. If the id
    /// is "0" and openType is none, nothing more happens.
    /// </summary>
    private void ResponseGetLegionIDData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;
        string legionID = jd["legionID"].ToString();
        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.GroupID, legionID);
        EnumUIType openType = (EnumUIType)notify["notification_context_parameter"];

        if (legionID.Equals("0"))//未加入军团
        {
            if (openType != EnumUIType.none)//加入军团界面
            {
                // The page is the current index as text, for example "1". The false flag makes the
                // list reply open the list UI instead of broadcasting a refresh.
                SendGetLegionListMessage(EnumLegionListType.special, string.Empty + this.getLegionListPageIndex, this.searchName, false);
            }
        }
        else
        {
            //已经加入军团了 去获取军团详细信息 等待返回打开军团界面
            SendGetLegionInfoMessage(openType);
        }
    }
    #endregion

    #region get legion info
    public void SendGetLegionInfoMessage(EnumUIType openType)
    {
        Notification notification = new Notification("LegionInfo", this, null);
        notification["notification_connect_ui"] = true;
        // Reads GroupID, so the legionIsJoin reply or LoadLegionData must have set it beforehand.
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification["notification_context_parameter"] = openType;
        notification.Send();
    }

    /// <summary>
    /// LoadLegionData runs first so GroupID is updated before anything reads it. The UI opens only
    /// after all six parts are stored, and only when a UI type was requested.
    /// </summary>
    private void ResponseGetLegionInfoData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;

        LoadLegionData(jd);
        LoadLegionMembersListData(jd);
        LoadLegionHallData(jd);
        LoadLegionShopData(jd);
        LoadLegionVisiterData(jd);
        LoadLegionHistoryListData(jd);

        EnumUIType openType = (EnumUIType)notify["notification_context_parameter"];

        if (openType != EnumUIType.none)
        {
            UIManager.Instance.OpenMutexUI(true, openType);
        }
    }
    #endregion

    #region get legion list
    /// <summary>
    /// The page argument is sent as given while the stored index is advanced separately; name
    /// becomes searchName for the next request from the id reply.
    /// </summary>
    public void SendGetLegionListMessage(EnumLegionListType type, string page, string name, bool isOpenLegionListUI)
    {
        searchName = name;
        getLegionListPageIndex++;
        this.isOpenLegionListUI = isOpenLegionListUI;

        Notification notification = new Notification("LegionGetList", this, null);
        notification["notification_connect_ui"] = true;
        notification["page"] = page;
        notification["name"] = name;
        notification["notification_context_parameter"] = type;
        notification.Send();
    }

    /// <summary>
    /// joinLegionList is rebuilt before LoadLegionListData because isApply is set from it; an
    /// absent joinList leaves it empty.
    /// </summary>
    private void ResponseGetLegionListData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;

        joinLegionList.Clear();
        if (jd.ContainsKey("joinList"))
        {
            List<object> tmpList = jd["joinList"] as List<object>;
            for (int i = 0; i < tmpList.Count; i++)
            {
                joinLegionList.Add(tmpList[i].ToString());
            }
        }

        LoadLegionListData(jd);
        // Expects collingTime in milliseconds; integer division drops the remainder, for example
        // 90500 gives 90 seconds.
        legionCDTimeSecond = long.Parse(jd["collingTime"].ToString()) / 1000;

        if (isOpenLegionListUI)
        {
            MessageController.Instance.SendNotification("RefreshLegionList", this, null);
        }
        else
        {
            var typeIndex = (EnumLegionListType)notify["notification_context_parameter"];
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionListUI, typeIndex);
        }
    }
    #endregion

    #region get legion members 
    /// <summary>
    /// The audit list type returns as the context parameter and becomes the argument passed when
    /// the audit list UI opens.
    /// </summary>
    public void SendGetLegionMembersListMessage(EnumLegionAuditListType type)
    {
        Notification notification = new Notification("LegionMembers", this, null);
        notification["notification_connect_ui"] = true;
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification["notification_context_parameter"] = type;
        notification.Send();
    }

    /// <summary>
    /// Sends no notification_connect_ui and fixes the type to none, so the reply broadcasts
    /// ui_legion_fresh instead of opening the audit UI.
    /// </summary>
    public void SendGetLegionMembersListMessageNoOpenUI()
    {
        Notification notification = new Notification("LegionMembers", this, null);
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification["notification_context_parameter"] = EnumLegionAuditListType.none;
        notification.Send();
    }

    /// <summary>
    /// A single reply refreshes both members and applications before the UI step.
    /// </summary>
    public void ResponseGetLegionMembersListData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;

        LoadLegionMembersListData(jd);
        LoadLegionApplyListData(jd);

        EnumLegionAuditListType type = (EnumLegionAuditListType)notify["notification_context_parameter"];
        if (type == EnumLegionAuditListType.none)
        {
            MessageController.Instance.SendNotification("ui_legion_fresh", this, null);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionAuditListUI, type);
        }
    }
    #endregion

    #region get legion apply list
    public void SendGetLegionApplyListMessage()
    {
        Notification notification = new Notification("LegionApplys", this, null);
        notification["notification_connect_ui"] = true;
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification.Send();
    }

    /// <summary>
    /// Only stores the applications; no UI is opened and no refresh is broadcast.
    /// </summary>
    private void ResponseGetLegionApplyListData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;
        LoadLegionApplyListData(jd);
    }
    #endregion

    #region get legion history
    public void SendGetLegionHistoryMessage()
    {
        Notification notification = new Notification("LegionHistory", this, null);
        notification["notification_connect_ui"] = true;
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification.Send();
    }

    /// <summary>
    /// Always opens the history UI after storing the entries.
    /// </summary>
    private void ResponseGetLegionHistoryData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;
        LoadLegionHistoryListData(jd);
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionHistoryUI);
    }
    #endregion

    #region modify legion data
    /// <summary>
    /// Only the fields for the chosen type are attached. For example, declaration sends just
    /// declaration, and kill sends the current pwd as password.
    /// </summary>
    public void SendModifyLegionDataMessage(EnumModifyLegionDataType type, string declaration, string notice, string pwd , string newPwd)
    {
        Notification notification = new Notification("LegionUpdate", this, null);
        notification["notification_connect_ui"] = true;
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification["legionType"] = type.ToString();

        switch (type)
        {
            case EnumModifyLegionDataType.password:
                notification["password"] = pwd;
                notification["newPassword"] = newPwd;
                break;
            case EnumModifyLegionDataType.declaration:
                notification["declaration"] = declaration;
                break;
            case EnumModifyLegionDataType.notice:
                notification["notice"] = notice;
                break;
            case EnumModifyLegionDataType.kill:
                notification["password"] = pwd;
                break;
            default:
                break;
        }

        notification.Send();
    }
    #endregion

    #region manager members
    /// <summary>
    /// The password is attached only for transfer. The other actions send type, legion and target
    /// player only.
    /// </summary>
    public void SendManagerMembersMessage(EnumManagerMembersType type, string playerId , string pwd)
    {
        Notification notification = new Notification("LegionManage", this, null);
        notification["notification_connect_ui"] = true;
        notification["legionID"] = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID);
        notification["legionType"] = type.ToString();
        notification["legionPlayerID"] = playerId;
        if (type == EnumManagerMembersType.transfer)
        {
            notification["password"] = pwd;
        }

        notification.Send();
    }

    /// <summary>
    /// Reloads the legion, members and applications from the reply before telling the audit and
    /// member views to refresh.
    /// </summary>
    private void ResponseManagerMembersData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;

        LoadLegionData(jd);
        LoadLegionMembersListData(jd);
        LoadLegionApplyListData(jd);

        MessageController.Instance.SendNotification("RefreshAuditMembersList", this, null);
    }
    #endregion

    #region  join out

    public void SendLegionJoinOutMessage(string legionId, EnumLegionJoinOutType type)
    {
        Notification notification = new Notification("LegionJoinOut", this, null);
        notification["notification_connect_ui"] = true;
        notification["legionID"] = legionId;
        notification["legionType"] = type.ToString();
        notification["notification_context_parameter"] = type;
        notification.Send();
    }

    /// <summary>
    /// On exit, the shown mutex UI is closed and nothing else happens. On join or cancel, the
    /// matching list entry's isApply is set to true or false.
    /// </summary>
    private void ResponseLegionJoinOutData(Notification notify)
    {
        var jd = notify.Content as Dictionary<string, object>;
        string legionID = null;
        if (jd.ContainsKey("legionID"))
        {
            legionID = jd["legionID"].ToString();
        }
        EnumLegionJoinOutType type = (EnumLegionJoinOutType)notify["notification_context_parameter"];

        if (type == EnumLegionJoinOutType.exit)
        {
            //离开军团 关闭主页面 所有界面关闭
            UIManager.Instance.CloseMutexUI();
        }
        else
        {
            // A reply without legionID broadcasts nothing. If the id is not in the local list, the
            // two refresh notices are still sent.
            if (legionID != null)
            {
                LegionItemData itemData = GetLegionItemData(legionID);
                if (itemData != null)
                {
                    switch (type)
                    {
                        case EnumLegionJoinOutType.join:
                            itemData.isApply = true;
                            break;
                        case EnumLegionJoinOutType.cancal:
                            itemData.isApply = false;
                            break;
                    }
                    SetDicLegionList(legionID, itemData);
                }

                MessageController.Instance.SendNotification("RefreshLegionList", this, null);
                MessageController.Instance.SendNotification("RefreshAuditMembersList", this, null);
            }
        }
    }
    #endregion
}
