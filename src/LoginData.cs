/*
 * Holds login state as a lazily created singleton: the account and tourist credentials and the
 * login type, all persisted in PlayerPrefs; the server list sent by the server; the recently used
 * servers for each player; and the player id sent with requests. LoadServerListData fills the
 * servers, currMaxServerId and SrcPlayerID. LoadMyServerList needs to come after it, because it
 * defaults the selection to currMaxServerId and reads history keyed by SrcPlayerID. SetNowPalyerId
 * then combines currSelectServerId with SrcPlayerID into PlayerID. Male and female nickname lists
 * are also kept here and handed out in rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginData
{
    /// <summary>
    /// 玩家账户类型
    /// </summary>
    
    private int logionIdentity;   
    /// <summary>
    /// 游客Id自动生成.直接获取出来
    /// </summary>
    private long touristId;

    /// <summary>
    /// 当前最大服务器ID
    /// </summary>
    public int currMaxServerId;

    /// <summary>
    /// 当前帐号是否是新玩家
    /// </summary>
    public int NewPlayer;

    /// <summary>
    /// sdk初始化是否成功
    /// </summary>
    public bool IsUserInitSuccess;

    /// <summary>
    /// sdk登录是否成功
    /// </summary>
    public bool IsUserLoginSuccess;

    private string accountName = string.Empty;

    private string accountPwd = string.Empty;

    private string touristAccountName = string.Empty;

    /// <summary>
    /// Keyed by serverID. LoadServerListData keeps the last entry when an id repeats.
    /// </summary>
    private Dictionary<int,ServerInfo> dicAllServer = new Dictionary<int, ServerInfo>();

    /// <summary>
    /// Ordered most recent first by SaveMyServerList.
    /// </summary>
    public List<int> myServerList = new List<int>();

    /// <summary>
    /// Stays at -1 until LoadMyServerList sets it.
    /// </summary>
    public int currSelectServerId = -1;

    /// <summary>
    /// One rotating index is shared by both nickname lists.
    /// </summary>
    private int nameIndex;

    public string UniqueKey = "0";

    public string PlatformID = string.Empty;

    public bool IsForbiddenPlay;

    public bool IsSwitchUserOk;

    public string SwitchUID = string.Empty;

    public string SwitchSession = string.Empty;

    public List<string> WhiteNameList = new List<string>();

    private Dictionary<int, List<string>> dicPlayerNickList = new Dictionary<int, List<string>>();

    private LoginData()
    {
        PlayerID = string.Empty;
        SrcPlayerID = string.Empty;
        accountName = PlayerPrefs.GetString(PlayerPrefsKeyManager.Instance.SaveNameKey);
        accountPwd = PlayerPrefs.GetString(PlayerPrefsKeyManager.Instance.SavePwdKey);
        touristAccountName = PlayerPrefs.GetString(PlayerPrefsKeyManager.Instance.SaveTouristNameKey);
        // logionIdentity is 1 for tourist login and 0 for account login. PlayerPrefs returns 0 and
        // empty strings for missing keys, so a fresh install starts as account login with empty
        // names.
        logionIdentity = PlayerPrefs.GetInt(PlayerPrefsKeyManager.Instance.SaveIdentityKey);
    }

    private static LoginData instance = null;

    public string PlayerID { get; private set; }

    public string SrcPlayerID{ get; private set; }

    public static LoginData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LoginData();
            }
            return instance;
        }
    }

    /// <summary>
    /// 服务器ID，玩家ID，
    /// 设置原始id
    /// </summary>
    public void SetSrcPlayerID(string playerId)
    {
        // Both ids start equal. PlayerID changes only when SetNowPalyerId prefixes it.
        SrcPlayerID = playerId;
        PlayerID = playerId;
    }
    /// <summary>
    /// 设置当前调用接口的ID
    /// </summary>
    /// <param name="playerId"></param>
    public void SetNowPalyerId(string playerId)
    {
        // With server 5 and SrcPlayerID "abc", PlayerID becomes "5-abc". The playerId argument is
        // used only when SrcPlayerID is empty.
        if (currSelectServerId > 0)
        {
            if (SrcPlayerID == string.Empty || SrcPlayerID.Equals(string.Empty))
            {
                PlayerID = currSelectServerId + "-" + playerId;
            }
            else
            {
                PlayerID = currSelectServerId + "-" + SrcPlayerID;
            }
        }
        else
        {
            if (SrcPlayerID == string.Empty || SrcPlayerID.Equals(string.Empty))
            {
                PlayerID = playerId;
            }
            else
            {
                PlayerID = SrcPlayerID;
            }
        }
    }

    public int IsStopServer { get; private set; }

    public string StopServerTips { get; private set; }

    public void LoadServerListData(Dictionary<string,object> jd)
    {
        List<object> serverList = jd["serverList"] as List<object>;
        // Reset even when the list is empty, but dicAllServer is cleared only for a non-empty
        // list, so an empty list keeps the old servers with a max id of 0.
        currMaxServerId = 0;
        if (serverList != null && serverList.Count > 0)
        {
            dicAllServer.Clear();
            for (int i = 0; i < serverList.Count; i++)
            {
                Dictionary<string, object> serialData = serverList[i] as Dictionary<string, object>;
                // A missing key or a non-numeric value throws here.
                var serverID = int.Parse(serialData["serverID"].ToString());
                var serverName = serialData["serverName"].ToString();
                var url = serialData["url"].ToString();
                var status = int.Parse(serialData["status"].ToString());
                //相应：0：火爆，1：繁忙，2：维护，3：新区
                if (status < 0 || status > 3)
                {
                    // For example, a status of 7 becomes 3.
                    status = 3;//默認為新區
                }
                string message = string.Empty;
                if (serialData.ContainsKey("message"))
                {
                    message = serialData["message"].ToString();
                }
                ServerInfo item = new ServerInfo(serverID, serverName, url, (EnumServerInfoStatus)status,message);
                if (dicAllServer.ContainsKey(serverID))
                {
                    dicAllServer[serverID] = item;
                }
                else
                {
                    dicAllServer.Add(serverID, item);
                }

                if (serverID > currMaxServerId)
                {
                    currMaxServerId = serverID;
                }
            }
        }

        // The "playerID" key is required, and setting it also resets PlayerID to the raw id.
        LoginData.Instance.SetSrcPlayerID( jd["playerID"].ToString());
        // For tourist accounts, loading the server list is what sets IsUserLoginSuccess.
        if (instance.IsTouristLogion() && !LoginData.Instance.IsUserLoginSuccess)
        {
            LoginData.Instance.IsUserLoginSuccess = true;
        }
        if (jd.ContainsKey("status"))
        {
            // When "status" is absent, the previous IsStopServer value is kept.
            IsStopServer = int.Parse(jd["status"].ToString());
        }

        if (jd.ContainsKey("stopServerMessage"))
        {
            StopServerTips = jd["stopServerMessage"].ToString();
        }
    }

    public void LoadPlayerInfoData(Dictionary<string, object> jd)
    {
        //取得分区角色的昵称和性别
        var playerEntity = (jd["playerEntity"]) as Dictionary<string, object>;
        // "playerEntity" is required, but each field inside it is optional and is written only
        // when present.
        if (playerEntity.ContainsKey("nickName"))
        {
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.PlayerName, playerEntity["nickName"].ToString());
        }
        if (playerEntity.ContainsKey("sex"))
        {
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.PlayerSex, playerEntity["sex"].ToString());
        }
        if (playerEntity.ContainsKey("chatPhotoID"))
        {
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.PhotoID,int.Parse( playerEntity["chatPhotoID"].ToString()));
        }
        if (playerEntity.ContainsKey("groupID"))
        {
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.GroupID, playerEntity["groupID"].ToString());
            GameDebug.Log("军团id = " + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID));
        }
        if (playerEntity.ContainsKey("attackFriendNum"))
        {
            PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.AttackFriendNum, int.Parse(playerEntity["attackFriendNum"].ToString()));
        }
    }

    /// <summary>
    /// 保存玩家账号和密码
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pwd"></param>
    public void SaveUserAccount(string name, string pwd)
    {
        // A null argument leaves the stored value unchanged, while an empty string is saved as is.
        if (name != null)
        {
            accountName = name;
            PlayerPrefs.SetString(PlayerPrefsKeyManager.Instance.SaveNameKey,accountName);
        }
        if (pwd != null)
        {
            accountPwd = pwd;
            PlayerPrefs.SetString(PlayerPrefsKeyManager.Instance.SavePwdKey,accountPwd);
        }

        // Every call switches the identity to account login, even when both arguments are null.
        logionIdentity = 0;
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveIdentityKey, 0);
    }


    /// <summary>
    /// 游客注册时保存游客帐号
    /// </summary>
    public void SaveTouristAccount(string touristName)
    {
        // A null name changes nothing, including the login identity.
        if (touristName != null)
        {
            touristAccountName = touristName;
            PlayerPrefs.SetString(PlayerPrefsKeyManager.Instance.SaveTouristNameKey,touristAccountName);

            logionIdentity = 1;
            PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveIdentityKey, 1);
        }
    }

    /// <summary>
    /// 设置游客Id自动生成.
    /// </summary>
    /// <returns></returns>
    public void SetTouristId(long touristid)
    {
        touristId=touristid ;
    }

    /// <summary>
    /// 获取账号
    /// </summary>
    /// <returns></returns>
    public string GetAccountName()
    {
        return accountName;
    }

    /// <summary>
    /// 获取密码
    /// </summary>
    /// <returns></returns>
    public string GetAccountPwd()
    {
        return accountPwd;
    }

    /// <summary>
    /// 获取游客名字
    /// </summary>
    /// <returns></returns>
    public string GetTouristName()
    {
        return touristAccountName;
    }

    /// <summary>
    /// 当前是否是游客方式登陆
    /// </summary>
    /// <returns></returns>
    public bool IsTouristLogion()
    {
        return logionIdentity == 1;
    }	

    /// <summary>
    /// 获取游客Id
    /// </summary>
    /// <returns></returns>
    public long GetTouristId()
    {
        return touristId;
    }

    /// <summary>
    /// 保存最近访问的服务器id
    /// </summary>
    public void SaveMyServerList()
    {
        // Moves the selected server to the front. For example, [3,5,8] with 5 selected becomes
        // [5,3,8], saved as "5,3,8," under a key specific to SrcPlayerID.
        if (myServerList.Contains(currSelectServerId))
        {
            myServerList.Remove(currSelectServerId);
        }
        myServerList.Insert(0, currSelectServerId);
        string save = string.Empty;
        foreach (var item in myServerList)
        {
            save = save + item+",";
        }
        string key = PlayerPrefsKeyManager.Instance.SaveServerIdKey+Instance.SrcPlayerID;
        PlayerPrefs.SetString(key, save);
    }

    public void LoadMyServerList()
    {
        myServerList.Clear();
        // Without saved history, the highest server id becomes the selection.
        currSelectServerId = currMaxServerId;
        string key = PlayerPrefsKeyManager.Instance.SaveServerIdKey + Instance.SrcPlayerID;
        string save = PlayerPrefs.GetString(key);
        if (save.Equals(string.Empty))
            return;
        string[] saveArray = save.Split(',');
        foreach (var item in saveArray)
        {
            // Skips the empty piece produced by the trailing comma.
            if (item.Equals(string.Empty))
                continue;
            int v = int.Parse(item);
            myServerList.Add(v);
        }
        if (myServerList.Count > 0)
        {
            // The most recently used server becomes the selection.
            currSelectServerId = myServerList[0];
        }
    }

    public List<ServerInfo> GetAllServerList()
    {
        List<ServerInfo> lst = new List<ServerInfo>(dicAllServer.Values);
        // Sorted by ServerId, highest first.
        lst.Sort(delegate(ServerInfo x, ServerInfo y)
        {
            return y.ServerId.CompareTo(x.ServerId);
        });
        return lst;
    }

    public List<ServerInfo> GetMyServerList()
    {
        List<ServerInfo> lst = new List<ServerInfo>();
        foreach (var item in myServerList)
        {
            if (dicAllServer.ContainsKey(item))
            {
                ServerInfo info = dicAllServer[item];
                lst.Add(info);
            }
        }
        // Sorting by descending id drops the recency order. History ids that are not in the
        // current server list are skipped.
        lst.Sort(delegate(ServerInfo x, ServerInfo y)
        {
            return y.ServerId.CompareTo(x.ServerId);
        });
        return lst;
    }

    public ServerInfo GetSeverInfoData(int serverId)
    {
        if (dicAllServer.ContainsKey(serverId))
        {
            return dicAllServer[serverId];
        }
        else
        {
            // For an unknown id, this falls back to the first key in enumeration order. It returns
            // null only when no servers are loaded.
            List<int> lst = new List<int>(dicAllServer.Keys);
            if (lst.Count > 0 && dicAllServer.ContainsKey(lst[0]))
            {
                return dicAllServer[lst[0]];
            }
        }
        return null;
    }

    public ServerInfo GetCurrSeverInfoData()
    {
        // Before LoadMyServerList runs, -1 matches no server, so the fallback entry is returned.
        return GetSeverInfoData(currSelectServerId);
    }

    public void SendNickNameMessage()
    {
        PlayerModule module = ModuleManager.Instance.GetModule<PlayerModule>();
        module.SendNickNameMessage();
    }

    public void AddPlayerNickName(List<string> maleList, List<string> famaleList)
    {
        // Sex 0 maps to the first list and 1 to the second. Clearing first lets repeated calls
        // replace both lists.
        dicPlayerNickList.Clear();
        dicPlayerNickList.Add(0, maleList);
        dicPlayerNickList.Add(1, famaleList);
    }

    public string GetRandomName(int sex)
    {
        if (!dicPlayerNickList.ContainsKey(sex))
        {
            return string.Empty;
        }
        List<string> lst = dicPlayerNickList[sex];
        if (lst == null || lst.Count == 0)
        {
            return string.Empty;
        }
        // The index advances before it is read, so from 0 the first name returned is lst[1]. It
        // wraps to 0 once it passes the end of the current list.
        nameIndex++;
        if (nameIndex >= lst.Count)
        {
            nameIndex = 0;
        }

        return lst[nameIndex];
    }
}
