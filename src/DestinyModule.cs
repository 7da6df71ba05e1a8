/*
 * Holds the lead hero's destiny state from server data and applies destiny bonuses to the major
 * hero. HeroProItemData turns a dictionary with pid and value keys into one property bonus.
 * DestinyModule gets its data at load through LoadServerSource or after activation through
 * ResponseActiveDestiny; both pass through LoadDestinyData, which updates only the fields whose
 * keys are present and then refreshes the Notice_Spirit marker. SendActiveDestiny and
 * SendGetDestinyNum post requests, and ResponseActiveDestiny and ResponseGetDestinyNum take the
 * parsed replies.
 */
using System.Collections.Generic;

public class HeroProItemData
{
    public HeroProItemData(int proid, float provalue)
    {
        proId = proid;
        proValue = provalue;

    }

    /// <summary>
    /// Set only by the constructor, so a bonus cannot change after it is parsed.
    /// </summary>
    public int proId
    {
        get;
        private set;
    }

    public float proValue
    {
        get;
        private set;
    }

    ///<summary>
    /// 娣诲姞鍛戒护闆嗗悎
    ///<summary>
    public static HeroProItemData GetHeroProItemData(Dictionary<string, object> dicData)
    {
        // Both pid and value must be present and numeric, or the dictionary lookup or the parse
        // throws.
        int proId = int.Parse(dicData["pid"].ToString());
        float proValue = float.Parse(dicData["value"].ToString());

        HeroProItemData tempData = new HeroProItemData(proId, proValue);

        return tempData;
        
    }
}
public class DestinyModule : BaseObject, ILoadServerSourceData
{
	/// <summary>
	/// Once destinyNum reaches this count, ResponseActiveDestiny opens the hero advance screen.
	/// </summary>
	public const int s_PromotionDestinyNum = 72;

	///<summary>
	/// 当前天命ID
	///<summary>
	public int destinyID;

	///<summary>
	/// 升级要的天命点
	///<summary>
	public int needPoint;

    ///<summary>
    /// 升级需要的银币
    ///<summary>
    public int needSilverCoin;

	///<summary>
	/// 当前拥有的天命点数
	///<summary>
	public int allPoint = 0;

	///<summary>
	/// 激活天命的数量
	///<summary>
	public int destinyNum;

	/// <summary>
	/// allProList holds the bonuses now in force and upgradeProList the bonuses of the next level;
	/// each is cleared and refilled only when its key is in the data.
	/// </summary>
	List<HeroProItemData> allProList;
    List<HeroProItemData> upgradeProList;

	public DestinyModule()
	{
        allProList = new List<HeroProItemData>();
        upgradeProList = new List<HeroProItemData>();
        AutoRegisterToModuleManager = true;
	}

    public void LoadServerSource(System.Collections.Generic.Dictionary<string, object> jsonData)
    {
        // The key is read as spelled here and must be present, or the lookup throws.
        Dictionary<string, object> dictDestiny = jsonData["leadDesitnyEntity"] as Dictionary<string, object>;
        LoadDestinyData(dictDestiny);
    }

    public void ResetServerSource()
    {

    }

	///<summary>
	/// 加载天命的数据
	///<summary>
    private void LoadDestinyData(Dictionary<string, object> dictDestiny)
	{
		if(dictDestiny.ContainsKey("destinyID"))
		{
			destinyID = int.Parse(dictDestiny["destinyID"].ToString());
		}
		if(dictDestiny.ContainsKey("nextPoint"))
		{
			needPoint = int.Parse(dictDestiny["nextPoint"].ToString());
		}
		if(dictDestiny.ContainsKey("destinyNum"))
		{
			destinyNum = int.Parse(dictDestiny["destinyNum"].ToString());
		}
        if (dictDestiny.ContainsKey("nextPrototype"))
		{
            // The next-level list is replaced as a whole, not merged.
            upgradeProList.Clear();
            List<object> proList = dictDestiny["nextPrototype"] as List<object>;
			for(int i = 0; i < proList.Count; i++)
			{
				Dictionary<string, object> val = proList[i] as Dictionary<string, object>;
				HeroProItemData heroProItemData = HeroProItemData.GetHeroProItemData(val);
                upgradeProList.Add(heroProItemData);
			}
		}
        if (dictDestiny.ContainsKey("nextSilver"))
        {
            this.needSilverCoin = int.Parse(dictDestiny["nextSilver"].ToString());
        }

		if(dictDestiny.ContainsKey("point"))
		{
			allPoint = int.Parse(dictDestiny["point"].ToString());
		}

        // The major hero is only used inside the prototype branch below.
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        HeroItemData hd = heroModule.GetMajorHeroItemData();

        // Destiny bonuses on the major hero are replaced only when the "prototype" key is present;
        // without it the hero keeps the ones he has.
        if (dictDestiny.ContainsKey("prototype"))
        {
            hd.ClearPropertiesBySystem(PropertiesRelationSystem.destiny);
            allProList.Clear();
            List<object> proList = dictDestiny["prototype"] as List<object>;
            for (int i = 0; i < proList.Count; i++)
            {
                Dictionary<string, object> val = proList[i] as Dictionary<string, object>;
                HeroProItemData heroProItemData = HeroProItemData.GetHeroProItemData(val);
                allProList.Add(heroProItemData);
                hd.AddPropertiesBySystem(PropertiesRelationSystem.destiny,(EnumSpriteProperties)heroProItemData.proId,heroProItemData.proValue);
            }
        }

        // Runs after every load, so the marker follows the newest point and cost values.
        NoticeUI();
	}

	///<summary>
	/// 获取天命所有属性列表
	///<summary>
    public List<HeroProItemData> GetDestinyAllPro()
    {
        // Returns the module's own list, which the next load with prototype clears and refills.
        return allProList;
    }

    ///<summary>
    /// 获取天命升级的属性列表
    ///<summary>
    public List<HeroProItemData> GetUpgradeDestinyPro()
    {
        return upgradeProList;
    }

	///<summary>
	/// 激活天命协议
	///<summary>
	public void SendActiveDestiny()
	{
		Notification notify = new Notification("destinyAdd",this);
		notify["notification_connect_ui"] = true;
		notify.Send(true);
	}

	///<summary>
	/// 响应激活天命逻辑
	///<summary>
    public void ResponseActiveDestiny(Dictionary<string, object> jsonData)
	{
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // The old hero is read before SetHeroItemData stores the parsed one, so the advance screen
        // can compare stats from before and after the server's update.
        HeroItemData oldHero = heroModule.GetMajorHeroItemData();
        HeroItemData newHero = null;

        if (jsonData.ContainsKey("lead"))
        {
            oldHero = heroModule.GetMajorHeroItemData();
            Dictionary<string, object> val = jsonData["lead"] as Dictionary<string, object>;
            HeroItemData item = HeroItemData.GetHeroItemData(val);
            heroModule.SetHeroItemData(item.HeroId, item);
            newHero = item;
        }
		if(jsonData.ContainsKey("destinyEntity"))
		{
			Dictionary<string, object> val = jsonData["destinyEntity"] as Dictionary<string, object>;
			LoadDestinyData(val);
		}

        // newHero is set only when the reply has lead, so the advance screen needs that key.
        if (oldHero != null && newHero != null)
        {
            HeroAdvanceData oldAdvanceData = new HeroAdvanceData(oldHero.Level, oldHero.HP(), oldHero.Attack(), oldHero.PhysicalDefense(), oldHero.MagicDefense());
            HeroAdvanceData newAdvanceData = new HeroAdvanceData(newHero.Level, newHero.HP(), newHero.Attack(), newHero.PhysicalDefense(), newHero.MagicDefense());
            // destinyNum has already been updated by LoadDestinyData above when destinyEntity was
            // in the reply.
            if (destinyNum >= s_PromotionDestinyNum)
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroAdvanceSuccessUI, new object[] { oldHero, newHero, oldAdvanceData, newAdvanceData, 
                    EnumUIType.none,EnumUIType.theDestinyUI });
            }
        }
	}

	///<summary>
	/// 请求天命点的信息
	///<summary>
	public void SendGetDestinyNum()
	{
		Notification notify = new Notification("getDestinyNum",this);
		notify["notification_connect_ui"] = true;
		notify.Send(true);
	}

	///<summary>
	/// 响应返回天命点数量
	///<summary>
    public void ResponseGetDestinyNum(Dictionary<string, object> jsonData)
	{
		if(jsonData.ContainsKey("num"))
		{
			// Without num, allPoint keeps its previous value, but the marker is still refreshed.
			allPoint = int.Parse(jsonData["num"].ToString());
		}

        NoticeUI();
	}

    public void NoticeUI()
    {
        // Example: with needPoint 100, allPoint 120 adds the Notice_Spirit marker and allPoint 90
        // removes it.
        if (allPoint >= needPoint)
        {
            UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_Spirit, -1800, 1);
        }
        else
        {
            UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_Spirit);
        }
    }

}
