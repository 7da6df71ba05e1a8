/*
 * Tracks the player's vitality and energy, their recovery countdowns, the status flags and the
 * reward-center items, and pushes parsed server values into PlayerPropertyData. LoadServerSource
 * parses the login payload, and LoadPlayerVitatlyEntity stores the counters before calling
 * SetCountDownTime, which derives the countdowns from the server clock. Each one-second timer
 * notification then runs ResponseSetCountDownTime, which ticks those countdowns down and adds a
 * point when one expires. A new vitality point also sends a getVitatlyEntity request, and the
 * response reloads the counters and recomputes the countdowns. The other Send methods post
 * requests whose responses reach the handlers registered in OnLoad.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;

public class PlayerModule :BaseObject, ILoadServerSourceData
{
	/// <summary>
	/// 玩家状态
	/// </summary>
	public int playerStatusInvite {get;private set;}
	public int playerStatusNews {get;private set;}
	public int playerStatusReward {get;private set;}
	public int playerStatusFriend {get;private set;}
	public int playerStatusTask {get;private set;}
	public int playerStatusExpTimes {get;private set;}
    public int playerStatusFestival {get;private set;}


	/// <summary>
	/// Energy and Vitatly are raised locally by the countdown ticks and overwritten whenever the
	/// server sends a vitality entity.
	/// </summary>
	public int Energy{get;set;}
	public int EnergyMax{get;private set;}
	public int Vitatly{get;set;}
	public int VitatlyMax{get;private set;}
	
	/// <summary>
	/// These timestamps are in milliseconds and are shifted 10000 ms later at load.
	/// SetCountDownTime divides them by 1000 before subtracting them from the server time in
	/// seconds.
	/// </summary>
	public long LastUpdateVitatlyTime{get;private set;}
	public long LastUpdateEnergyTime{get;private set;}
	
	/// <summary>
	/// Holds the reward-center items keyed by RewardID. ResponseGetRewardCenterInfoData refills it,
	/// and OnRelease sets it to null.
	/// </summary>
	public Dictionary<long,RewardCenterItemData> rewardCenterDic;
	
	public PlayerModule():base()
	{
		rewardCenterDic = new Dictionary<long,RewardCenterItemData>();
		this.AutoRegisterToModuleManager = true;
	}
	
	protected override void OnLoad()
	{
		// Each handler registered here is removed under the same name in OnRelease, so any new
		// handler must be added to both places.
		MessageController.Instance.AddNotification("AddHeroExp",new ControllerHandler(this.ResponseAddHeroExpData));
		MessageController.Instance.AddNotification("getRewardCenterInfo",new ControllerHandler(this.ResponseGetRewardCenterInfoData));		
		MessageController.Instance.AddNotification("getRandomNameList",new ControllerHandler(this.ResponseNickNameData));		
		
		MessageController.Instance.AddNotification("getVitatlyEntity",new ControllerHandler(this.ResponseGetVitatlyEntityMsg));	
		MessageController.Instance.AddNotification("GameTimerCount_OneSecond",new ControllerHandler(this.ResponseSetCountDownTime));	
		
		//默认经验倍数为1
		playerStatusExpTimes = 1;
		
		base.OnLoad();
	}
	
	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("AddHeroExp",new ControllerHandler(this.ResponseAddHeroExpData));
		MessageController.Instance.RemoveNotification("getRewardCenterInfo",new ControllerHandler(this.ResponseGetRewardCenterInfoData));	
		MessageController.Instance.RemoveNotification("getRandomNameList",new ControllerHandler(this.ResponseNickNameData));	
		
		MessageController.Instance.RemoveNotification("getVitatlyEntity",new ControllerHandler(this.ResponseGetVitatlyEntityMsg));	
		MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond",new ControllerHandler(this.ResponseSetCountDownTime));	
		
		// The dictionary is dropped only after all handlers have been removed.
		rewardCenterDic = null;
		base.OnRelease();
	}
	
	
	/// <summary>
	/// 恢复信息
	/// 恢复体力
	/// </summary>
	public long countDownVitatlyTime = -1;
	/// <summary>
	/// A value of -1 marks a countdown as off. The per-point countdowns run to the next point, and
	/// the Max countdowns run until the value is full.
	/// </summary>
	public long countDownVitatlyMaxTime = -1;
	public long countDownEnergyTime = -1;
	public long countDownEnergyMaxTime = -1;
	/// <summary>
	/// The recovery intervals are in seconds: 360 per vitality point and 15*60 = 900 per energy
	/// point.
	/// </summary>
	private long recoverVitatlyTime = 360;
	private long recoverEnergyTime = 15*60;
	private void SetCountDownTime()
	{
		if(Vitatly < VitatlyMax)
		{
			// This is the number of seconds since the last server update. It is clamped to 0 so
			// that a timestamp in the future, which the 10000 ms shift can produce, does not push
			// the countdown above the interval.
			long spendSec = GameTimeManager.Instance.getServerTimeSecond()-LastUpdateVitatlyTime/1000;
			if(spendSec<0) spendSec = 0;
			
			// Example: with Vitatly at 8 of 10 and spendSec at 100, the next point comes in 360 -
			// 100 = 260 seconds, and the value is full in 2 * 360 - 100 = 620 seconds.
			countDownVitatlyTime = recoverVitatlyTime-spendSec;
			
			int cdSpeed = VitatlyMax-Vitatly;
			countDownVitatlyMaxTime = cdSpeed*recoverVitatlyTime-spendSec;
			// If more time has passed than the whole refill needs, the full-refill countdown
			// restarts at cdSpeed * recoverVitatlyTime without subtracting spendSec.
			if(countDownVitatlyMaxTime < 0) countDownVitatlyMaxTime = cdSpeed*recoverVitatlyTime;
		}
		else
		{
			// When the value is at or above its maximum, both countdowns are switched off with -1.
			countDownVitatlyTime = -1;
			countDownVitatlyMaxTime = -1;
		}
		
		if(Energy < EnergyMax)
		{
			long spendSec = GameTimeManager.Instance.getServerTimeSecond()-LastUpdateEnergyTime/1000;
			if(spendSec<0) spendSec = 0;
			
			// Energy uses the same derivation with 900 seconds per point. For example, Energy at 5
			// of 6 with spendSec at 30 gives 870 seconds for both countdowns.
			countDownEnergyTime = recoverEnergyTime-spendSec;
			
			int cdSpeed = EnergyMax-Energy;
			countDownEnergyMaxTime = cdSpeed*recoverEnergyTime-spendSec;
			if(countDownEnergyMaxTime < 0) countDownEnergyMaxTime = cdSpeed*recoverEnergyTime;
		}
		else
		{
			countDownEnergyTime = -1;
			countDownEnergyMaxTime = -1;
		}
	}
	
	/// <summary>
	/// Runs once per GameTimerCount_OneSecond notification, and each active countdown drops by one
	/// second.
	/// </summary>
	private void ResponseSetCountDownTime(Notification notify)
	{
		if(countDownVitatlyTime != -1)
		{
			countDownVitatlyTime--;
			if(countDownVitatlyTime < 0)
			{
				// The point is added locally and shown at once. The getVitatlyEntity request then
				// lets the server values replace it through LoadPlayerVitatlyEntity, which also
				// recomputes both countdowns.
				Vitatly += 1;
				SendGetVitatlyEntityMsg();
				PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Vitatly,Vitatly);
				countDownVitatlyTime = recoverVitatlyTime;
			}
		}
		if(countDownVitatlyMaxTime != -1)
		{
			countDownVitatlyMaxTime--;
			// When the full-refill countdown passes zero, both vitality countdowns turn off, so no
			// more local points are added until the next load restarts them.
			if(countDownVitatlyMaxTime < 0)
			{
				countDownVitatlyMaxTime = -1;
				countDownVitatlyTime = -1;
			}
		}
		
		
		if(countDownEnergyTime != -1)
		{
			countDownEnergyTime--;
			if(countDownEnergyTime < 0)
			{
				Energy += 1;
				PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Energy,Energy);
				// The energy countdown restarts at 899 rather than 900. Unlike vitality, no server
				// request is made, so energy stays counted locally until the next vitality entity
				// arrives.
				countDownEnergyTime = recoverEnergyTime-1;
			}
		}
		if(countDownEnergyMaxTime != -1)
		{
			countDownEnergyMaxTime--;
			if(countDownEnergyMaxTime < 0)
			{
				countDownEnergyMaxTime = -1;
				countDownEnergyTime = -1;
			}
		}
	}
	
	/// <summary>
	/// The keys vitatlyEntity and walletEntity are required, and a missing one throws from the
	/// indexer. The keys playerStatusEntity and petInfo are checked inside
	/// LoadPlayerStatusEntityData.
	/// </summary>
	public void LoadServerSource(Dictionary<string,object> jsonData)
	{
		Dictionary<string,object> tempvitatlyEntity = jsonData["vitatlyEntity"] as Dictionary<string,object>;
		LoadPlayerVitatlyEntity(tempvitatlyEntity);
		
		Dictionary<string,object> tempwalletEntity = jsonData["walletEntity"] as Dictionary<string,object>;
		LoadPlayerWalletEntity(tempwalletEntity);
		
		LoadPlayerStatusEntityData(jsonData);
	}
	public void ResetServerSource(){}

	public void LoadPlayerVitatlyEntity(Dictionary<string,object> jd)
	{
		// The keys energy, maxEnergy, vitatly, maxVitatly and both timestamp keys are required.
		this.Energy = int.Parse(jd["energy"].ToString());
		this.EnergyMax = int.Parse(jd["maxEnergy"].ToString());
		this.Vitatly = int.Parse(jd["vitatly"].ToString());
		this.VitatlyMax = int.Parse(jd["maxVitatly"].ToString());
		// Adding 10000 ms makes the elapsed time computed in SetCountDownTime 10 seconds shorter.
		this.LastUpdateVitatlyTime = long.Parse(jd["lastUpdateVitatlyTime"].ToString())+10000;
		this.LastUpdateEnergyTime = long.Parse(jd["lastUpdateEnergyTime"].ToString())+10000;
		
		// Each SetPropertyData call sends a refresh_Player_Data notification, so this block sends
		// four of them.
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Vitatly,Vitatly);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.VitatlyMax,VitatlyMax);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Energy,Energy);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.EnergyMax,EnergyMax);
		// Called after every field is set, because the countdowns depend on the current values,
		// the maxima and the timestamps. Countdowns are switched off when a value is already at its
		// maximum.
		SetCountDownTime();
	}
	
	/// <summary>
	/// All five wallet keys are required and parsed as long. The values of heroSoul, jewelSoul and
	/// reputation are stored under WillSoul, SoulJade and Prestige.
	/// </summary>
	public void LoadPlayerWalletEntity(Dictionary<string,object> jd)
	{
		long gold = long.Parse(jd["gold"].ToString());
		long heroSoul = long.Parse(jd["heroSoul"].ToString());
		long jewelSoul = long.Parse(jd["jewelSoul"].ToString());
		long silver = long.Parse(jd["silver"].ToString());
		long reputation = long.Parse(jd["reputation"].ToString());
		
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Gold,gold);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.WillSoul,heroSoul);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.SoulJade,jewelSoul);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Silver,silver);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.Prestige,reputation);
	}
	
	public void LoadPlayerStatusEntityData(Dictionary<string,object> jd)
	{
		if(jd.ContainsKey("playerStatusEntity"))
		{
			Dictionary<string,object> playerStatus = jd["playerStatusEntity"] as Dictionary<string,object>;
			// Once playerStatusEntity is present, the keys invite, news, reward and task are
			// required. The keys friend, expStatus and festivalID are optional, and their fields
			// keep their previous values when absent.
			this.playerStatusInvite = int.Parse(playerStatus["invite"].ToString());
			this.playerStatusNews = int.Parse(playerStatus["news"].ToString());
			this.playerStatusReward = int.Parse(playerStatus["reward"].ToString());
			if(playerStatus.ContainsKey("friend"))
			{
				this.playerStatusFriend = int.Parse(playerStatus["friend"].ToString());
			}
			this.playerStatusTask = int.Parse(playerStatus["task"].ToString());
			if(playerStatus.ContainsKey("expStatus"))
			{
				this.playerStatusExpTimes = int.Parse(playerStatus["expStatus"].ToString());
				// Clamped so the experience multiplier is never below 1; a value of 0 or less
				// becomes 1.
				if(playerStatusExpTimes < 1){playerStatusExpTimes = 1;}
			}
            // A festivalID that is present but null is also skipped, because calling ToString on
            // null would throw.
            if (playerStatus.ContainsKey("festivalID") && playerStatus["festivalID"] != null)
            {
                playerStatusFestival = int.Parse(playerStatus["festivalID"].ToString());
            }
			
			// These notifications go out only after every field is set. The friend value is sent
			// under the name playerstamina.
			MessageController.Instance.SendNotification("playerStatusInvite",this,playerStatusInvite);	
			MessageController.Instance.SendNotification("playerStatusNews",this,playerStatusNews);	
			MessageController.Instance.SendNotification("playerStatusReward",this,playerStatusReward);	
			MessageController.Instance.SendNotification("playerstamina",this,playerStatusFriend);	
			MessageController.Instance.SendNotification("refreshTask",this,playerStatusTask);
            MessageController.Instance.SendNotification("playerStatusFestival", this, playerStatusFestival);	
		}	
		
		if(jd.ContainsKey("petInfo"))
		{
			Dictionary<string,object> tempPetInfo = jd["petInfo"] as Dictionary<string,object>;
			// Each entry's value is parsed into a PetItemData and passed to PetModule.ChangePet.
			// The refresh notification is sent once, after the whole loop.
			foreach(KeyValuePair<string, object> kvp in tempPetInfo)
			{
				Dictionary<string,object> petInfo = kvp.Value as Dictionary<string,object>;
				PetItemData pid = PetItemData.GetPetItemData(petInfo);
				ModuleManager.Instance.GetModule<PetModule>().ChangePet(pid);
			}
			MessageController.Instance.SendNotification("ui_PetInfo_Fresh",this);
		}
	}
	
	/// <summary>
	/// 获取玩家体力信息
	/// </summary>
	private void SendGetVitatlyEntityMsg()
	{
		Notification sendNotification = new Notification("getVitatlyEntity",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	private void ResponseGetVitatlyEntityMsg(Notification notify)
	{
		if(notify != null)
		{
			// notify.Content must be a dictionary here. The vitality entity inside it is optional,
			// and a response without it changes nothing.
			Dictionary<string,object> jd = notify.Content as Dictionary<string,object>;
			
			if(jd.ContainsKey("vitatlyEntity"))
			{
				Dictionary<string,object> tempVitatlyEntity = jd["vitatlyEntity"] as Dictionary<string,object>;
				LoadPlayerVitatlyEntity(tempVitatlyEntity);
			}
		}
	}
	
	/// <summary>
	/// 发送进阶请求
	/// </summary>
	public void SendMajorUpLevelMessage()
	{
		Notification sendNotification = new Notification("AddHeroExp",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	private void ResponseAddHeroExpData(Notification notify)
	{
		Dictionary<string,object> content = notify.Content as Dictionary<string,object>;
		Dictionary<string,object> dicData = content["expResponse"] as Dictionary<string,object>;
		// bool.Parse accepts only the text True or False, in any letter case; anything else
		// throws.
		int exp = int.Parse(dicData["exp"].ToString());
		int level = int.Parse(dicData["level"].ToString());
		bool isUPLevel = bool.Parse(dicData["levelUp"].ToString());
		
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.MajorExp,exp);
		PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.MajorLevel,level);
		
		HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		// The flag is written on every response, so a response without a level-up clears an
		// earlier true value.
		heroModule.isMajorHeroUpLevel = isUPLevel;
		if(heroModule.isMajorHeroUpLevel)
		{
			//新手引导
			NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
			// Only on a level-up is the newbie guide told that the fight level-up is false and the
			// level-up screen refreshed.
			newbieGuideModule.SetFightLevelUp(false);
			//显示升级界面
			MessageController.Instance.SendNotification("refresh_Player_LevelUP",this);
		}
	}
	
	public void SendGetRewardCenterInfoMessage()
	{
		Notification sendNotification = new Notification("getRewardCenterInfo",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	private void ResponseGetRewardCenterInfoData(Notification notify)
	{
		Dictionary<string,object> content = notify.Content as Dictionary<string,object>;
		Dictionary<string,object> dicDate = content["rewardCenter"] as Dictionary<string,object>;
		List<object> list = dicDate["rewardList"] as List<object>;
		// The stored rewards are replaced only when the list has entries, so a null or empty list
		// keeps the previous ones.
		if(list != null && list.Count > 0)
		{
			rewardCenterDic.Clear();
			for(int i = 0; i < list.Count; i++)
			{
				Dictionary<string,object> tempData = list[i] as Dictionary<string,object>;
				RewardCenterItemData itemData = RewardCenterItemData.GetRewardCenterItemData(tempData);
				// Dictionary.Add throws on a duplicate RewardID, which leaves the dictionary
				// partly filled.
				rewardCenterDic.Add(itemData.RewardID,itemData);
			}
		}
        // The reward-center UI opens whether or not the list changed.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theRewardCenterUI);
	}
	
	/// <summary>
	/// 解析hero升级引导包
	/// </summary>
	/// <param name="jd">Jd.</param>
	public void ResponseHeroUpLevel(Dictionary<string,object> jd)
	{
		HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		// The list is cleared before the key check, so a packet without levelUpList leaves it
		// empty.
		heroModule.heroUpLevelList.Clear();
		if(jd.ContainsKey("levelUpList"))
		{
			List<object> tempData = jd["levelUpList"] as List<object>;
			
			for(int i = 0; i < tempData.Count; i++)
			{
				Dictionary<string,object> dicData = tempData[i] as Dictionary<string,object>;
				GoodsBean goodsBean = GoodsBean.GetGoodsBean(dicData);
				heroModule.heroUpLevelList.Add(goodsBean);
			}
		}
	}
	
	/// <summary>
	///请求user昵称
	/// </summary>
	public void SendNickNameMessage()
	{
		Notification sendNotification = new Notification("getRandomNameList",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	private void ResponseNickNameData(Notification notify)
	{
		Dictionary<string,object> dicData = notify.Content as Dictionary<string,object>;
		
		// A missing name list gives an empty list, so AddPlayerNickName always receives two
		// non-null lists.
		List<string> maleList = new List<string>();
		List<string> femaleList = new List<string>();
		if(dicData.ContainsKey("maleNameList"))
		{
			List<object> tempList = dicData["maleNameList"] as List<object>;
			for(int i = 0; i < tempList.Count; i++)
			{
				maleList.Add(tempList[i].ToString());
			}
		}
		
		if(dicData.ContainsKey("femaleNameList"))
		{
			List<object> tempList = dicData["femaleNameList"] as List<object>;
			for(int i = 0; i < tempList.Count; i++)
			{
				femaleList.Add(tempList[i].ToString());
			}
		}
		
		LoginData.Instance.AddPlayerNickName(maleList,femaleList);
		
		MessageController.Instance.SendNotification("SendNickNameMessageComplete",this);
	}
}
