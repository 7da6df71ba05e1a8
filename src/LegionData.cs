/*
 * Holds client-side records for a legion, its buildings and its listing, each built by a static
 * factory from a server dictionary of string keys to objects. The factories read fixed keys and
 * convert values through ToString with int.Parse or long.Parse, so a missing key or non-numeric
 * value throws instead of yielding a default. LegionData also works out the local player's role by
 * comparing LoginData.Instance.PlayerID with the legatus and vice-legatus ids. The hall, visiter
 * and shop types each parse their building id to look up a LegionBuildPrototype, and
 * LegionShopData nests LegionShopItemData entries keyed by item id.
 */
using System;
using System.Collections.Generic;

public class LegionData
{
    /// <summary>
    /// Starts empty; when the constructor is given a list, it stores the caller's list itself, not
    /// a copy.
    /// </summary>
    public List<string> LegionViceLegatusList = new List<string>();
    /// <summary>
    /// Stays normal unless the constructor matches the player to the legatus or a vice-legatus.
    /// </summary>
    public EnumLegionState MyLegionState = EnumLegionState.normal;

    public LegionData(string id, string name, string dec, string notice, int level, string legatus, List<string> viceLegatus, int mNum, int mMax, long devote, long fight)
    {
        this.LegionId = id;
        this.LegionName = name;
        this.LegionDeclaration = dec;
        this.LegionNotice = notice;
        this.LegionLevel = level;
        this.LegionLegatus = legatus;
        if (viceLegatus != null)
        {
            this.LegionViceLegatusList = viceLegatus;
        }
        this.LegionMembersNum = mNum;
        this.LegionMembersNumMax = mMax;
        this.LegionDevote = devote;
        this.LegionfightValue = fight;
        // PlayerID is turned into a string by concatenation so it can be compared with the string
        // ids. The legatus check runs first, so a player listed in both places counts as legatus.
        if (this.LegionLegatus.Equals(string.Empty + LoginData.Instance.PlayerID))
        {
            this.MyLegionState = EnumLegionState.legatus;
        }
        else if (this.LegionViceLegatusList.Contains(string.Empty + LoginData.Instance.PlayerID))
        {
            this.MyLegionState = EnumLegionState.viceLegatus;
        }
    }

    public string LegionId
    {
        get;
        private set; //军团id
    }
    public string LegionName
    {
        get;
        private set;//军团名
    }
    public string LegionDeclaration
    {
        get;
        set;//军团宣言
    }
    public string LegionNotice //军团公告
    {
        get;
        set;
    }
    public int LegionLevel
    {
        get;
        private set;
    }
    public string LegionLegatus
    {
        get;
        private set;
    }
    public int LegionMembersNum
    {
        get;
        private set;//军团人数
    }
    public int LegionMembersNumMax
    {
        get;
        private set;//军团人数上限
    }
    public long LegionDevote
    {
        get;
        private set;//军团经验
    }
    public long LegionfightValue
    {
        get;
        private set;//军团战斗力
    }

    /// <summary>
    /// Every key except "legatus2" is required. "legatus2" is an optional list whose items become
    /// vice-legatus id strings; without it the list stays empty.
    /// </summary>
    public static LegionData GetLegionData(Dictionary<string, object> dicData)
    {
        string legionId = dicData["legionID"].ToString();
        string legionName = dicData["legionName"].ToString();
        string legionDeclaration = dicData["legionDeclaration"].ToString();
        string legionNotice = dicData["legionNotice"].ToString();
        int legionLevel = int.Parse(dicData["level"].ToString());
        string legionLegatus = dicData["legatus"].ToString();
        List<string> viceleLegatusList = new List<string>();
        if (dicData.ContainsKey("legatus2"))
        {
            List<object> dicAllViceleLevel = dicData["legatus2"] as List<object>;
            for (int i = 0; i < dicAllViceleLevel.Count; i++)
            {
                viceleLegatusList.Add(dicAllViceleLevel[i].ToString());
            }
        }
        int legionMemberNum = int.Parse(dicData["currentNum"].ToString());
        int legionMemberNumMax = int.Parse(dicData["maxNum"].ToString());
        long legionDevote = long.Parse(dicData["legionDevote"].ToString());
        long legionFightValue = long.Parse(dicData["legionfightValue"].ToString());
        LegionData data = new LegionData(legionId, legionName, legionDeclaration, legionNotice, legionLevel, legionLegatus, viceleLegatusList, legionMemberNum, legionMemberNumMax, legionDevote, legionFightValue);
        return data;
    }

    /// <summary>
    /// Leaves out the vice-legatus list and MyLegionState.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[LegionData: LegionId={0}, LegionName={1}, LegionDeclaration={2}, LegionNotice={3}, LegionLevel={4}, LegionLegatus={5}, LegionMembersNum={6}, LegionMembersNumMax={7}, LegionDevote={8}, LegionfightValue={9}]", LegionId, LegionName, LegionDeclaration, LegionNotice, LegionLevel, LegionLegatus, LegionMembersNum, LegionMembersNumMax, LegionDevote, LegionfightValue);
    }
}

public class LegionHallData
{
    public LegionBuildPrototype legionBuildPrototype;
    /// <summary>
    /// The id must be a numeric string, because int.Parse turns it into the prototype id for the
    /// building lookup.
    /// </summary>
    public LegionHallData(string id)
    {
        this.CurrentPid = id;
        legionBuildPrototype = PrototypeManager.Instance.GetPrototype<LegionBuildPrototype>(int.Parse(this.CurrentPid));
    }

    public string CurrentPid
    {
        get;
        private set;//建筑id
    }

    public static LegionHallData GetLegionHallData(Dictionary<string, object> dicData)
    {
        string currentId = dicData["currentPid"].ToString();
        LegionHallData data = new LegionHallData(currentId);
        return data;
    }

    public override string ToString()
    {
        return string.Format("[LegionHallData: CurrentPid={0}]", CurrentPid);
    }
}

public class LegionVisiterData
{
    /// <summary>
    /// Also picks the visit reward row: the first entry found in prototype table 1061 whose
    /// BulidLimit equals the building id wins. If none matches, visitID stays 0 and the reward
    /// lookup is made with id 0.
    /// </summary>
    public LegionVisiterData(string id, int num, int numMax)
    {
        this.CurrentPid = id;
        this.VisitNum = num;
        this.VisitNumMax = numMax;
        legionBuildPrototype = PrototypeManager.Instance.GetPrototype<LegionBuildPrototype>(int.Parse(this.CurrentPid));
        int visitID = 0;
        var visitProys = PrototypeManager.Instance.GetPrototypeTable<LegionVisitRewardPrototype>(1061);
        foreach (var item in visitProys)
        {
            if (item.Value.BulidLimit == int.Parse(this.CurrentPid))
            {
                visitID = item.Key;
                break;
            }
        }
        legionVisitRewardPrototype = PrototypeManager.Instance.GetPrototype<LegionVisitRewardPrototype>(visitID);
    }

    public string CurrentPid
    {
        get;
        private set;
    }

    public int VisitNum
    {
        get;
        private set;
    }

    public int VisitNumMax
    {
        get;
        private set;
    }

    public LegionBuildPrototype legionBuildPrototype;
    public LegionVisitRewardPrototype legionVisitRewardPrototype;

    /// <summary>
    /// Reads "currentPid", "visitNum" and "maxVisit"; all three are required.
    /// </summary>
    public static LegionVisiterData GetLegionVisiterData(Dictionary<string, object> dicData)
    {
        string currentId = dicData["currentPid"].ToString();
        int visitN = int.Parse(dicData["visitNum"].ToString());
        int visitM = int.Parse(dicData["maxVisit"].ToString());
        LegionVisiterData data = new LegionVisiterData(currentId, visitN, visitM);
        return data;
    }

    public override string ToString()
    {
        return string.Format("[LegionVisiterData: CurrentPid={0}, VisitNum={1}, VisitNumMax={2}]", CurrentPid, VisitNum, VisitNumMax);
    }
}

public class LegionShopData
{
    /// <summary>
    /// A null list keeps the empty default dictionary; otherwise the caller's dictionary is stored
    /// as is.
    /// </summary>
    public LegionShopData(string id, long time, Dictionary<int, LegionShopItemData> list)
    {
        this.CurrentPid = id;
        this.ShopRefreshTimeSecond = time;
        if (list != null)
        {
            this.dicLegionShopList = list;
        }
        legionBuildPrototype = PrototypeManager.Instance.GetPrototype<LegionBuildPrototype>(int.Parse(this.CurrentPid));
    }

    public string CurrentPid
    {
        get;
        private set;
    }

    public long ShopRefreshTimeSecond
    {
        get;
        private set;
    }

    public Dictionary<int, LegionShopItemData> dicLegionShopList = new Dictionary<int, LegionShopItemData>();
    public LegionBuildPrototype legionBuildPrototype;

    public static LegionShopData GetLegionShopData(Dictionary<string, object> dicData)
    {
        string currentId = dicData["currentPid"].ToString();
        // The value is divided by 1000 with integer division to give ShopRefreshTimeSecond; for
        // example 59999 becomes 59.
        long time = long.Parse(dicData["collingTime"].ToString()) / 1000;
        List<object> dicAllItemData = dicData["goods"] as List<object>;
        Dictionary<int, LegionShopItemData> dicShopList = new Dictionary<int, LegionShopItemData>();
        // Each goods entry must be a dictionary. Entries are keyed by ItemId, so two goods with
        // the same item id make Add throw.
        for (int i = 0; i < dicAllItemData.Count; i++)
        {
            Dictionary<string, object> dicItem = dicAllItemData[i] as Dictionary<string, object>;
            LegionShopItemData itemData = LegionShopItemData.GetLegionShopItemData(dicItem);
            dicShopList.Add(itemData.ItemId, itemData);
        }
        LegionShopData data = new LegionShopData(currentId, time, dicShopList);
        return data;
    }

    public override string ToString()
    {
        return string.Format("[LegionShopData: CurrentPid={0}]", CurrentPid);
    }
}

public class LegionShopItemData
{
    public LegionShopItemData(int id, int itemNum, int remainNum, int coinType, int coinValue, int limitLevel)
    {
        this.ItemId = id;
        this.ItemNum = itemNum;

        this.RemainNum = remainNum;
        this.CoinType = coinType;
        this.CoinValue = coinValue;
        this.LimitLevel = limitLevel;
    }
    public int ItemId
    {
        get;
        private set;
    }

    public int ItemNum
    {
        get;
        private set;
    }

    public int RemainNum
    {
        get;
        private set;
    }

    public int CoinType
    {
        get;
        private set;
    }

    public int CoinValue
    {
        get;
        private set;
    }

    public int LimitLevel
    {
        get;
        private set;
    }

    /// <summary>
    /// LimitLevel is not read from the data; this factory always sets it to 0.
    /// </summary>
    public static LegionShopItemData GetLegionShopItemData(Dictionary<string, object> dicData)
    {
        int itemId = int.Parse(dicData["itemID"].ToString());
        int itemNum = int.Parse(dicData["itemNum"].ToString());
        int remainNum = int.Parse(dicData["remainNum"].ToString());
        int coinType = int.Parse(dicData["coinType"].ToString());
        int coinValue = int.Parse(dicData["coinValue"].ToString());
        LegionShopItemData data = new LegionShopItemData(itemId, itemNum, remainNum, coinType, coinValue, 0);
        return data;
    }

    public override string ToString()
    {
        return string.Format("[LegionShopItemData: ItemId={0}, ItemNum={1}, RemainNum={2}, CoinType={3}, CoinValue={4}, LimitLevel={5}]", ItemId, ItemNum, RemainNum, CoinType, CoinValue, LimitLevel);
    }
}

public class LegionItemData
{
    /// <summary>
    /// Flat record pairing a legion's summary with its legatus's profile fields; every property is
    /// fixed at construction.
    /// </summary>
    public LegionItemData(string legatusId, string legatusName, int legatusLevel, string id, string legionName, int sex, long rank, int chatPhotoID, int photoId, int legionlevel, string dec, int num, int numMax, long fightValue)
    {
        this.LegatusId = legatusId;
        this.LegatusName = legatusName;
        this.LegatusLevel = legatusLevel;
        this.LegionId = id;
        this.LegionName = legionName;
        this.LegionSex = sex;
        this.ArenaRank = rank;
        this.LegionChartPhotoId = chatPhotoID;
        this.LegionPhotoId = photoId;
        this.LegionLevel = legionlevel;
        this.LegionDeclaration = dec;
        this.CurrentNum = num;
        this.MaxNum = numMax;
        this.LegionFightValue = fightValue;
    }

    public string LegatusId
    {
        get;
        private set;
    }
    public string LegatusName
    {
        get;
        private set;
    }
    public int LegatusLevel
    {
        get;
        private set;
    }

    public string LegionId
    {
        get;
        private set;
    }

    public string LegionName
    {
        get;
        private set;
    }


    public int LegionSex
    {
        get;
        private set;
    }

    public int LegionChartPhotoId
    {
        get;
        private set;
    }

    public int LegionPhotoId
    {
        get;
        private set;
    }


    public long ArenaRank
    {
        get;
        private set;
    }

    public int LegionLevel
    {
        get;
        private set;
    }


    public string LegionDeclaration
    {
        get;
        private set;
    }


    public int CurrentNum
    {
        get;
        private set;
    }

    public int MaxNum
    {
        get;
        private set;
    }

    public long LegionFightValue
    {
        get;
        private set;
    }

    /// <summary>
    /// Starts false; neither the constructor nor the factory sets it.
    /// </summary>
    public bool isApply = false;

    /// <summary>
    /// All fourteen keys are required; "legatus" fills LegatusId and "legatusSex" fills LegionSex.
    /// </summary>
    public static LegionItemData GetLegionItemData(Dictionary<string, object> dicData)
    {
        string legatusId = dicData["legatus"].ToString();
        string legatusName = dicData["legatusName"].ToString();
        int legatusLevel = int.Parse(dicData["legatusLevel"].ToString());
        string legionId = dicData["legionID"].ToString();
        string legionName = dicData["legionName"].ToString();
        int legionSex = int.Parse(dicData["legatusSex"].ToString());
        long arenaRank = long.Parse(dicData["legatusArenaRank"].ToString());
        int chatPhotoID = int.Parse(dicData["chatPhotoID"].ToString());
        int photoId = int.Parse(dicData["photoID"].ToString());
        int legionLevel = int.Parse(dicData["level"].ToString());
        string legionDeclaration = dicData["legionDeclaration"].ToString();
        int currentNum = int.Parse(dicData["currentNum"].ToString());
        int maxNum = int.Parse(dicData["maxNum"].ToString());
        long legionFightValue = long.Parse(dicData["legionfightValue"].ToString());
        LegionItemData data = new LegionItemData(legatusId, legatusName, legatusLevel, legionId, legionName, legionSex, arenaRank, chatPhotoID, photoId, legionLevel, legionDeclaration, currentNum, maxNum, legionFightValue);
        return data;
    }

    /// <summary>
    /// Leaves out LegatusId, LegionSex, ArenaRank and both photo ids.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[LegionItemData: LegatusName={0}, LegatusLevel={1}, LegionId={2}, LegionName={3}, LegionLevel={4}, LegionDeclaration={5}, CurrentNum={6}, MaxNum={7}, LegionFightValue={8}, isApply={9}]", LegatusName, LegatusLevel, LegionId, LegionName, LegionLevel, LegionDeclaration, CurrentNum, MaxNum, LegionFightValue, isApply);
    }
}
