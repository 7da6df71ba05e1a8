// Stand-in for the game server's requests of tasks, achievements, rankings and the reward centre: not a rebuilt server.
// Daily tasks, main tasks and achievements come from the client's tables (DailyQuestPrototype, DailyRewardPrototype,
// QuestPrototype, AchievementPrototype); their progress is what the stand-in can count in the player's state (the
// condition kinds below), a reward is granted once into the player's wallet and bag (GameGoods, the answer's itemMap).
// The rankings list the characters of the request's server from their state; the reward centre holds one reward per
// RewardCenterPrototype row, given at character creation, each claimed once.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class TaskHandlers
	{
		public const int ErrorUnknownReward = 40;
		public const int ErrorNotReached = 41;
		public const int ErrorClaimed = 42;

		// Condition kinds (the key of a row's quest or achievement attribute) the stand-in counts.
		public const int ConditionLogin = 1;
		public const int ConditionMajorLevel = 2;
		public const int ConditionHeroes = 3;

		// Achievement types (AchievementType) and the counts AchievementEntity reads for them.
		private static readonly string[] finishedCountNames = { null, "dungeonCount", "leadCount", "heroCount", "equipCount" };

		/// <summary>
		/// A reward waiting in the reward centre (RewardCenterItemData: rewardID, time, type, goodsList).
		/// </summary>
		public class RewardCenterEntry
		{
			public long Id;
			public int Type;
			public long Time;
			public List<KeyValuePair<int, int>> Goods = new List<KeyValuePair<int, int>>();
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public TaskHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.PlayerCreated += GiveStart;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("getDayTaskInfo", GetDayTaskInfo);
			handlers.Add("getDayTaskReward", GetDayTaskReward);
			handlers.Add("getTaskEntity", GetTaskEntity);
			handlers.Add("getTaskReward", GetTaskReward);
			handlers.Add("getAchievementInfo", GetAchievementInfo);
			handlers.Add("getAchievementReward", GetAchievementReward);
			handlers.Add("getTowerTopList", GetTowerTopList);
			handlers.Add("getWorldBossTopTen", GetWorldBossTopTen);
			handlers.Add("worGodRank", WorGodRank);
			handlers.Add("getRewardCenterInfo", GetRewardCenterInfo);
			handlers.Add("getRewardCenterRewrard", GetRewardCenterRewrard);
		}

		/// <summary>
		/// A new character: the main tasks that begin a chain (backID 0), the achievements that begin one (isOrigin 1),
		/// one reward centre entry per RewardCenterPrototype row, and its place in the rankings.
		/// </summary>
		private void GiveStart(GameState.Player player)
		{
			foreach (Dictionary<string, string> row in server.Tables.Rows("QuestPrototype"))
			{
				if (GameTables.Int(row, "backID") == 0)
					player.MainTasks.Add(GameTables.Int(row, "pid"));
			}
			foreach (Dictionary<string, string> row in server.Tables.Rows("AchievementPrototype"))
			{
				if (GameTables.Int(row, "isOrigin") == 1)
					player.Achievements.Add(GameTables.Int(row, "pid"));
			}
			foreach (Dictionary<string, string> row in server.Tables.Rows("RewardCenterPrototype"))
			{
				RewardCenterEntry entry = new RewardCenterEntry { Id = state.NextRewardCenterId++, Type = GameTables.Int(row, "pid"), Time = player.CreateTime };
				// The stand-in's own gift: some silver and the first prop of the tables.
				entry.Goods.Add(new KeyValuePair<int, int>(GameGoods.Silver, 1000));
				List<Dictionary<string, string>> props = server.Tables.Rows("PropsItemPrototype");
				if (props.Count > 0)
					entry.Goods.Add(new KeyValuePair<int, int>(GameTables.Int(props[0], "pid"), 1));
				player.RewardCenter.Add(entry.Id, entry);
			}
		}

		#region Rows, progress and rewards
		internal static int MajorLevel(GameState.Player player)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			return major == null ? 1 : major.Level;
		}

		/// <summary>
		/// What the player did for a condition kind, as the stand-in's state shows it.
		/// </summary>
		private static int Progress(GameState.Player player, int kind)
		{
			switch (kind)
			{
				case ConditionLogin:
					return 1;
				case ConditionMajorLevel:
					return MajorLevel(player);
				case ConditionHeroes:
					return player.Heroes.Count;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The progress of a row's first condition (id=num), capped at what it asks; need is what it asks.
		/// </summary>
		private static int Progress(GameState.Player player, Dictionary<string, string> row, string key, out int need)
		{
			List<KeyValuePair<int, int>> condition = GameTables.Pairs(row, key);
			need = condition.Count > 0 ? condition[0].Value : 0;
			return condition.Count > 0 ? Math.Min(Progress(player, condition[0].Key), need) : 0;
		}

		/// <summary>
		/// Grants the rewards (silver and prestige to the wallet, props to the bag: GameGoods; never gold) into the answer:
		/// what was granted in the form Utilities.DecodeShowItemList reads (showMap), and the itemMap's WalletEntity and
		/// bagItem, which the client applies (no task screen adds the showMap to the wallet or the bag).
		/// </summary>
		private static JsonObject Grant(GameState.Player player, List<KeyValuePair<int, int>> rewards, JsonObject answer)
		{
			JsonArray showMap = new JsonArray();
			JsonObject itemMap = new JsonObject();
			foreach (KeyValuePair<int, int> reward in rewards)
			{
				bool kept = reward.Key == GameGoods.Silver || reward.Key == GameGoods.Prestige || GameGoods.Kind(reward.Key) == 1017;
				if (kept && GameGoods.Give(player, reward.Key, reward.Value, itemMap))
					showMap.Add(new JsonObject { ["pid"] = reward.Key, ["num"] = reward.Value });
			}
			answer["showMap"] = showMap;
			answer["itemMap"] = itemMap;
			return answer;
		}

		private static JsonArray IntArray(List<int> ids)
		{
			JsonArray array = new JsonArray();
			foreach (int id in ids)
				array.Add(id);
			return array;
		}
		#endregion

		#region Daily tasks (TaskModule)
		/// <summary>
		/// A new day (UTC) empties the list of daily chests claimed.
		/// </summary>
		internal static void NewDay(GameState.Player player)
		{
			long today = GameState.Now() / 86400000L;
			if (player.DayRewardsDay != today)
			{
				player.DayRewardsDay = today;
				player.DayRewardsTaken.Clear();
			}
		}

		/// <summary>
		/// Every daily task of the table with its progress; score is the points of those reached (also the main city's
		/// task flag, AccountHandlers.PlayerStatusEntity).
		/// </summary>
		internal static JsonArray DayTasks(GameTables tables, GameState.Player player, out int score)
		{
			score = 0;
			JsonArray tasks = new JsonArray();
			foreach (Dictionary<string, string> row in tables.Rows("DailyQuestPrototype"))
			{
				int need;
				int num = Progress(player, row, "quest", out need);
				if (num >= need)
					score += GameTables.Int(row, "score");
				tasks.Add(new JsonObject { ["taskID"] = GameTables.Int(row, "pid"), ["num"] = num });
			}
			return tasks;
		}

		/// <summary>
		/// The daily tasks, the score and the chests claimed today (TaskModule.ResponseGetDayTaskInfoData, DayTaskEntity.setData).
		/// </summary>
		private JsonObject GetDayTaskInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			NewDay(player);
			int score;
			JsonArray tasks = DayTasks(server.Tables, player, out score);
			return new JsonObject
			{
				["code"] = 0,
				["entity"] = new JsonObject { ["score"] = score, ["taskInfoList"] = tasks, ["rewardList"] = IntArray(player.DayRewardsTaken) },
			};
		}

		/// <summary>
		/// Claims a daily chest (pid: DailyRewardPrototype) once the score reaches it, once a day
		/// (TaskModule.ResponseGetDayTaskRewardData: rewardList, showMap; itemMap: WalletEntity, bagItem).
		/// </summary>
		private JsonObject GetDayTaskReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
			Dictionary<string, string> row = server.Tables.Row("DailyRewardPrototype", pid);
			if (row == null)
				return AccountHandlers.Error(ErrorUnknownReward, "no daily chest " + pid);
			NewDay(player);
			if (player.DayRewardsTaken.Contains(pid))
				return AccountHandlers.Error(ErrorClaimed, "the daily chest " + pid + " was claimed today");
			int score;
			DayTasks(server.Tables, player, out score);
			if (score < GameTables.Int(row, "score"))
				return AccountHandlers.Error(ErrorNotReached, "the daily chest " + pid + " needs " + GameTables.Int(row, "score") + " points, the player has " + score);
			player.DayRewardsTaken.Add(pid);
			return Grant(player, GameTables.Pairs(row, "reward"), new JsonObject { ["code"] = 0, ["rewardList"] = IntArray(player.DayRewardsTaken) });
		}
		#endregion

		#region Main tasks (MainTaskModule)
		/// <summary>
		/// The main tasks taken with their progress and those claimed (MainTaskModule.ResponseGetMainTask).
		/// </summary>
		private JsonObject GetTaskEntity(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray taskList = new JsonArray();
			foreach (int taskId in player.MainTasks)
			{
				int need;
				int num = Progress(player, server.Tables.Row("QuestPrototype", taskId), "quest", out need);
				taskList.Add(new JsonObject { ["taskID"] = taskId, ["num"] = num });
			}
			return new JsonObject { ["mainTask"] = new JsonObject { ["taskList"] = taskList, ["completeList"] = IntArray(player.MainTasksDone) } };
		}

		/// <summary>
		/// Claims a main task reached (taskID); the next task of its chain takes its place
		/// (MainTaskModule.ResponseGetTaskReward: showMap; itemMap: WalletEntity, bagItem).
		/// </summary>
		private JsonObject GetTaskReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int taskId = (int)AccountHandlers.Number(request.Data, "taskID", 0);
			int index = player.MainTasks.IndexOf(taskId);
			if (index < 0)
			{
				if (player.MainTasksDone.Contains(taskId))
					return AccountHandlers.Error(ErrorClaimed, "the main task " + taskId + " was claimed");
				return AccountHandlers.Error(ErrorUnknownReward, "the main task " + taskId + " is not taken");
			}
			Dictionary<string, string> row = server.Tables.Row("QuestPrototype", taskId);
			int need;
			if (Progress(player, row, "quest", out need) < need)
				return AccountHandlers.Error(ErrorNotReached, "the main task " + taskId + " is not reached");
			player.MainTasks.RemoveAt(index);
			player.MainTasksDone.Add(taskId);
			int next = GameTables.Int(row, "nextID");
			if (next != 0 && server.Tables.Row("QuestPrototype", next) != null)
				player.MainTasks.Insert(index, next);
			return Grant(player, GameTables.Pairs(row, "reward"), new JsonObject { ["code"] = 0 });
		}
		#endregion

		#region Achievements (AchievementModule)
		private JsonObject AchievementInfo(GameState.Player player, int pid)
		{
			int need;
			int num = Progress(player, server.Tables.Row("AchievementPrototype", pid), "achievement", out need);
			return new JsonObject { ["pid"] = pid, ["num"] = num };
		}

		/// <summary>
		/// The achievement each chain is at with its progress, and per type how many were claimed
		/// (AchievementModule.ResponseGetAchievementInfoData, AchievementEntity.setData).
		/// </summary>
		private JsonObject GetAchievementInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray list = new JsonArray();
			foreach (int pid in player.Achievements)
				list.Add(AchievementInfo(player, pid));
			JsonObject entity = new JsonObject { ["achievementList"] = list };
			for (int type = 1; type < finishedCountNames.Length; type++)
				entity[finishedCountNames[type]] = 0;
			foreach (int pid in player.AchievementsDone)
			{
				int type = GameTables.Int(server.Tables.Row("AchievementPrototype", pid), "type");
				if (type > 0 && type < finishedCountNames.Length)
					entity[finishedCountNames[type]] = entity[finishedCountNames[type]].GetValue<int>() + 1;
			}
			return new JsonObject { ["code"] = 0, ["achievementEntity"] = entity };
		}

		/// <summary>
		/// Claims an achievement reached (pid); the next of its chain takes its place, sent as acInfo
		/// (AchievementModule.ResponseGetAchievementRewardData: acInfo, showMap; itemMap: WalletEntity, bagItem).
		/// </summary>
		private JsonObject GetAchievementReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
			int index = player.Achievements.IndexOf(pid);
			if (index < 0)
			{
				if (player.AchievementsDone.Contains(pid))
					return AccountHandlers.Error(ErrorClaimed, "the achievement " + pid + " was claimed");
				return AccountHandlers.Error(ErrorUnknownReward, "the achievement " + pid + " is not open");
			}
			Dictionary<string, string> row = server.Tables.Row("AchievementPrototype", pid);
			int need;
			if (Progress(player, row, "achievement", out need) < need)
				return AccountHandlers.Error(ErrorNotReached, "the achievement " + pid + " is not reached");
			player.Achievements.RemoveAt(index);
			player.AchievementsDone.Add(pid);
			JsonObject answer = new JsonObject { ["code"] = 0 };
			int next = GameTables.Int(row, "nextID");
			if (next != 0 && server.Tables.Row("AchievementPrototype", next) != null)
			{
				player.Achievements.Insert(index, next);
				answer["acInfo"] = AchievementInfo(player, next);
			}
			return Grant(player, GameTables.Pairs(row, "reward"), answer);
		}
		#endregion

		#region Rankings (RankingListModule)
		/// <summary>
		/// The characters of the request's server, highest level first (in creation order at equal level).
		/// </summary>
		private List<GameState.Player> Ranked(GameState.Player player, int max)
		{
			List<GameState.Player> ranked = state.AllPlayers.FindAll(p => p.ServerId == player.ServerId);
			List<GameState.Player> sorted = new List<GameState.Player>();
			foreach (GameState.Player p in ranked)
			{
				int at = sorted.FindIndex(q => MajorLevel(q) < MajorLevel(p));
				sorted.Insert(at < 0 ? sorted.Count : at, p);
			}
			if (sorted.Count > max)
				sorted.RemoveRange(max, sorted.Count - max);
			return sorted;
		}

		/// <summary>
		/// A character's entry on a board: its id as the client knows it (LoginData.PlayerID), name, level,
		/// head (its major hero's template), VIP level and legion.
		/// </summary>
		private static JsonObject RankEntry(GameState.Player player)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			return new JsonObject
			{
				["playerID"] = player.ServerId + "-" + player.AccountId, ["name"] = player.NickName, ["level"] = MajorLevel(player),
				["photoID"] = major == null ? 0 : major.TemplateId, ["vipLevel"] = player.VipLevel, ["groupName"] = string.Empty,
			};
		}

		/// <summary>
		/// The tower board (RankingListModule.ResponseTowerRankingList): the floors each character passed (TowerHandlers),
		/// most first (at equal floors, as Ranked has them).
		/// </summary>
		private JsonObject GetTowerTopList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> sorted = new List<GameState.Player>();
			foreach (GameState.Player p in Ranked(player, int.MaxValue))
			{
				int at = sorted.FindIndex(q => TowerHandlers.FloorsPassed(server.Tables, q) < TowerHandlers.FloorsPassed(server.Tables, p));
				sorted.Insert(at < 0 ? sorted.Count : at, p);
			}
			JsonArray topList = new JsonArray();
			foreach (GameState.Player p in sorted.GetRange(0, Math.Min(50, sorted.Count)))
			{
				JsonObject entry = RankEntry(p);
				entry["towerLevel"] = TowerHandlers.FloorsPassed(server.Tables, p);
				topList.Add(entry);
			}
			return new JsonObject { ["topList"] = topList };
		}

		/// <summary>
		/// The world boss's top ten (RankingListModule.ResponseBossRankingList): the most damage dealt to the boss in its
		/// run first (BossHandlers), by level at equal damage.
		/// </summary>
		private JsonObject GetWorldBossTopTen(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> ranked = Ranked(player, int.MaxValue);
			List<GameState.Player> sorted = new List<GameState.Player>();
			foreach (GameState.Player p in ranked)
			{
				int at = sorted.FindIndex(q => BossHandlers.Damage(state, q) < BossHandlers.Damage(state, p));
				sorted.Insert(at < 0 ? sorted.Count : at, p);
			}
			JsonArray topTenList = new JsonArray();
			foreach (GameState.Player p in sorted.GetRange(0, Math.Min(10, sorted.Count)))
			{
				JsonObject entry = RankEntry(p);
				entry["damage"] = BossHandlers.Damage(state, p);
				topTenList.Add(entry);
			}
			return new JsonObject { ["topTenList"] = topTenList };
		}

		/// <summary>
		/// The power board (RankingListModule.ResponseFightValueRankingList: warGodRank.rankList), ranked by level;
		/// the stand-in keeps no fight value.
		/// </summary>
		private JsonObject WorGodRank(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray rankList = new JsonArray();
			foreach (GameState.Player p in Ranked(player, 50))
			{
				JsonObject entry = RankEntry(p);
				entry["rank"] = rankList.Count + 1;
				rankList.Add(entry);
			}
			return new JsonObject { ["warGodRank"] = new JsonObject { ["rankList"] = rankList } };
		}
		#endregion

		#region Reward centre (PlayerModule, RewardCenterUI)
		private static JsonArray GoodsList(List<KeyValuePair<int, int>> goods)
		{
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<int, int> item in goods)
				list.Add(new JsonObject { ["pid"] = item.Key, ["num"] = item.Value });
			return list;
		}

		/// <summary>
		/// The rewards waiting (PlayerModule.ResponseGetRewardCenterInfoData: rewardCenter.rewardList).
		/// </summary>
		private JsonObject GetRewardCenterInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray rewardList = new JsonArray();
			foreach (RewardCenterEntry entry in player.RewardCenter.Values)
			{
				rewardList.Add(new JsonObject
				{
					["rewardID"] = entry.Id, ["time"] = entry.Time, ["type"] = entry.Type, ["goodsList"] = GoodsList(entry.Goods),
				});
			}
			return new JsonObject { ["rewardCenter"] = new JsonObject { ["rewardList"] = rewardList } };
		}

		/// <summary>
		/// Claims one reward (getRewardType 1, rewardID) or all (getRewardType 0) and grants them
		/// (RewardCenterUI.ResponseGetRewardCenterData: showMap; itemMap: WalletEntity, bagItem).
		/// </summary>
		private JsonObject GetRewardCenterRewrard(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<RewardCenterEntry> claimed = new List<RewardCenterEntry>();
			if (AccountHandlers.Number(request.Data, "getRewardType", 1) == 0)
				claimed.AddRange(player.RewardCenter.Values);
			else
			{
				long rewardId = AccountHandlers.Number(request.Data, "rewardID", 0);
				RewardCenterEntry entry;
				if (!player.RewardCenter.TryGetValue(rewardId, out entry))
					return AccountHandlers.Error(ErrorClaimed, "no reward " + rewardId + " waits in the reward centre");
				claimed.Add(entry);
			}
			if (claimed.Count == 0)
				return AccountHandlers.Error(ErrorClaimed, "no reward waits in the reward centre");
			List<KeyValuePair<int, int>> goods = new List<KeyValuePair<int, int>>();
			foreach (RewardCenterEntry entry in claimed)
			{
				player.RewardCenter.Remove(entry.Id);
				goods.AddRange(entry.Goods);
			}
			return Grant(player, goods, new JsonObject { ["code"] = 0 });
		}
		#endregion
	}
}
