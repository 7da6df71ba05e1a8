/*
 * Holds four ranking boards: dungeon, tower, world boss damage and fight value. Each Send method
 * posts a server request. The matching Response method clears its list, rebuilds it from the reply
 * with the row class's factory, and then opens the ranking UI on that board's tab. Every getter
 * except the fight-value one returns the stored list itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RankingListModule : BaseObject
{
	/// <summary>
	/// 排行榜列表信息
	/// </summary>
	private List<DungeonTopInfo> pveTopList;
	private List<TowerTopInfo> towerTopList;
	public List<TopTenInfo> damageTopRankingList;
	public List<FightValueTopInfo> fightValueTopList;

	public RankingListModule()
	{
		this.AutoRegisterToModuleManager = true;
		pveTopList = new List<DungeonTopInfo>();
		towerTopList = new List<TowerTopInfo>();
		damageTopRankingList = new List<TopTenInfo>();
		fightValueTopList = new List<FightValueTopInfo>();
	}
	
	/// <summary>
	/// 获取副本榜列表
	/// </summary>
	/// <returns>The PVE top into list.</returns>
	public List<DungeonTopInfo> GetPveTopIntoList()
	{
		// Returns the live list, which the next ResponsePveRankingList call clears and refills in
		// place.
		return pveTopList;
	}
	
	/// <summary>
	/// 发送副本排行榜消息
	/// </summary>
	public void SendPveRankingList()
	{
		Notification sendNotification = new Notification("getDungeonTopList",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	/// <summary>
	/// 处理副本榜请求
	/// </summary>
	/// <param name="jd">Jd.</param>
	public void ResponsePveRankingList(Dictionary<string,object> jd)
	{
		// Because the list is cleared first, a reply without topList shows an empty board instead
		// of the previous one.
		pveTopList.Clear();
		if(jd.ContainsKey("topList"))
		{
			List<object> dicData = jd["topList"] as List<object>;		
			for(int i = 0; i < dicData.Count; i++)
			{
				Dictionary<string,object> tempData = dicData[i] as Dictionary<string, object>;
				// A row missing a required key throws here after earlier rows were added, leaving
				// the list partly filled.
				DungeonTopInfo info = DungeonTopInfo.GetDungeonTopInfoData(tempData);
				pveTopList.Add(info);
			}
		}
		
		// The UI opens even when no rows were parsed, and the Ranking_Type argument picks the
		// board to show.
		UIManager.Instance.OpenMutexUI(false,EnumUIType.theRankingUI, Ranking_Type.Ranking_Pve);
	}
	
	/// <summary>
	/// 获取爬塔榜列表
	/// </summary>
	/// <returns>The tower top into list.</returns>
	public List<TowerTopInfo> GetTowerTopIntoList()
	{
		return towerTopList;
	}
	
	/// <summary>
	/// 发送爬塔排行榜消息
	/// </summary>
	public void SendTowerRankingList()
	{
		Notification sendNotification = new Notification("getTowerTopList",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	/// <summary>
	/// 处理爬塔榜请求
	/// </summary>
	/// <param name="jd">Jd.</param>
	public void ResponseTowerRankingList(Dictionary<string,object> jd)
	{
		towerTopList.Clear();
		if(jd.ContainsKey("topList"))
		{
			List<object> dicData = jd["topList"] as List<object>;		
			
			for(int i = 0; i < dicData.Count; i++)
			{
				Dictionary<string,object> tempData = dicData[i] as Dictionary<string, object>;
				// Tower replies use the same topList key as dungeon replies; only the row parser
				// differs.
				TowerTopInfo info = TowerTopInfo.GetTowerTopInfoData(tempData);
				towerTopList.Add(info);
			}
		}
		
		UIManager.Instance.OpenMutexUI(false,EnumUIType.theRankingUI, Ranking_Type.Ranking_TrialTower);
	}
	
	/// <summary>
	/// 获取Boss榜列表
	/// </summary>
	/// <returns>The boss top into list.</returns>
	public List<TopTenInfo> GetBossTopIntoList()
	{
		return damageTopRankingList;
	}
	
	/// <summary>
	/// 发送Boss排行榜消息
	/// </summary>
	public void SendBossRankingList()
	{
		Notification sendNotification = new Notification("getWorldBossTopTen",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	/// <summary>
	/// 处理Boss榜请求
	/// </summary>
	/// <param name="jd">Jd.</param>
	public void ResponseBossRankingList(Dictionary<string,object> jd)
	{
		damageTopRankingList.Clear();
		// Boss replies carry their rows under topTenList instead of topList.
		if(jd.ContainsKey("topTenList"))
		{
			List<object> dicData = jd["topTenList"] as List<object>;		
			
			for(int i = 0; i < dicData.Count; i++)
			{
				Dictionary<string,object> tempData = dicData[i] as Dictionary<string, object>;
				TopTenInfo info = TopTenInfo.GetTopTenInfoData(tempData);
				damageTopRankingList.Add(info);
			}
		}
		
		UIManager.Instance.OpenMutexUI(false,EnumUIType.theRankingUI, Ranking_Type.Ranking_WorldBoss);
	}


	/// <summary>
	/// 获取战力榜列表
	/// </summary>
	/// <returns>The fight value top into list.</returns>
	public List<FightValueTopInfo> GetFightValueTopIntoList()
	{
		// OrderBy returns a new list sorted by ascending Ranking and keeps the server order for
		// equal ranks. Changes to this new list do not reach fightValueTopList.
		List<FightValueTopInfo> newList = 
				fightValueTopList.OrderBy(p=>p.Ranking).ToList();
		return newList;
	}
	
	/// <summary>
	/// 发送战力排行榜消息
	/// </summary>
	public void SendFightValueRankingList()
	{
		Notification sendNotification = new Notification("worGodRank",this);
		sendNotification["notification_connect_ui"] = true;
		sendNotification.Send();
	}
	
	/// <summary>
	/// 处理战力榜请求
	/// </summary>
	/// <param name="jd">Jd.</param>
	public void ResponseFightValueRankingList(Dictionary<string,object> jd)
	{
		fightValueTopList.Clear();
		// The rows sit two levels deep, under warGodRank and then rankList, and a missing key at
		// either level leaves the board empty.
		if(jd.ContainsKey("warGodRank"))
		{
			Dictionary<string,object> dicData = jd["warGodRank"] as Dictionary<string, object>;
			if(dicData.ContainsKey("rankList"))
			{
				List<object> list = dicData["rankList"] as List<object>;
				for(int i = 0; i < list.Count; i++)
				{
					Dictionary<string,object> tempData = list[i] as Dictionary<string, object>;
					// Every field of a fight-value row is optional, so unlike the other boards, a
					// sparse row does not throw.
					FightValueTopInfo info = FightValueTopInfo.GetFightValueInfoData(tempData);
					fightValueTopList.Add(info);
				}
			}
		}
		
		UIManager.Instance.OpenMutexUI(false,EnumUIType.theRankingUI, Ranking_Type.Ranking_FightValue);
	}
}
