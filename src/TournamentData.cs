/*
 * Holds tournament data parsed from config strings and server dictionaries. A reward entry pairs a
 * prototype with a count, an exchange entry is a plain id and count pair, and an opponent record
 * fills only the fields whose keys are present in the incoming dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// 锦标赛商店货币奖励随机Item
/// </summary>
public class TournamentRewardItem
{
	/// <summary>
	/// Expects at least two entries: the prototype id first and the count second. Fewer entries
	/// throw IndexOutOfRangeException, and non-numeric text throws FormatException.
	/// </summary>
	public TournamentRewardItem(string[] strArray)
	{
		RewardPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(int.Parse(strArray[0]));
		Num = int.Parse(strArray[1]);
	}

	public BasePrototype RewardPrototype { get; set; }

	public int Num { get; set; }
}

public class TournamentExchangeItem
{
	public TournamentExchangeItem()
	{}

	public int Id { get; set; }

	public int Num { get; set; }
}

/// <summary>
/// 锦标赛对手Item
/// </summary>
public class TournamentEnemyItem
{
	public TournamentEnemyItem(Dictionary<string, object> dic)
	{
		// Missing keys leave properties at their defaults, so PlayerId, PlayerName and TeamList
		// can stay null and the numbers stay 0. LegionName is the exception and becomes an empty
		// string.
		if(dic.ContainsKey("playerID"))
		{
			PlayerId = dic["playerID"].ToString();
		}
		if(dic.ContainsKey("fightValue"))
		{
			FightValue = int.Parse(dic["fightValue"].ToString());
		}
		if (dic.ContainsKey("type"))
		{
			EnemyType = (EnumTournamentEnemyType)int.Parse(dic["type"].ToString());
		}
		if(dic.ContainsKey("playerName"))
		{
			PlayerName = dic["playerName"].ToString();
		}
		if(dic.ContainsKey("level"))
		{
			PlayerLevel = int.Parse(dic["level"].ToString());
		}
		if(dic.ContainsKey("rankNum"))
		{
			Rank = int.Parse(dic["rankNum"].ToString());
		}
		if(dic.ContainsKey("points"))
		{
			Score = int.Parse(dic["points"].ToString());
		}
		if(dic.ContainsKey("teamList"))
		{
			TeamList = new List<int>();
			// The team list must be a list of objects, and each element is parsed from its text
			// form as an int.
			List<object> heroIdList = dic["teamList"] as List<object>;
			foreach(var hero in heroIdList)
			{
				TeamList.Add(int.Parse(hero.ToString()));
			}
		}
		if(dic.ContainsKey("vipLevel"))
		{
			VipLevel = int.Parse(dic["vipLevel"].ToString());
		}
		if(dic.ContainsKey("groupName"))
		{
			LegionName = dic["groupName"].ToString();
		}
		else
		{
			LegionName = string.Empty;
		}
	}

	public string PlayerId { get; set; }

	public EnumTournamentEnemyType EnemyType { get; set; }

	public string PlayerName { get; set; }

	public int PlayerLevel { get; set; }

	public int Rank { get; set; }

	public int Score { get; set; }

	public int FightValue { get; set; }

	public List<int> TeamList { get; set; }

	public int VipLevel { get; set; }

	public string LegionName { get; set; }
}
