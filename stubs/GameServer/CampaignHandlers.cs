// Stand-in for the game server's requests of the campaign (PVE) and the newbie guide's battles: not a rebuilt server.
// It keeps what of the campaign is open to each player: the story stages and chapters (a new character has the first
// chapter and its first stage, as the client's tables list them), the elite stages (the first one) with the elite
// fights of the day, and the activity dungeons (all of ActiveDungeonPrototype, with their free fights). It sends them
// in the data load (PVEModule) and settles what the client reports: a won fight (stamina, stars, fights, the silver,
// will soul and experience that the stage's row names, its first drop, the next stage and chapter opened, the
// furthest stage as the guide's game level), a continuous fight, bought fights and cooldowns (priced by
// VIPPricePrototype, as the client shows them), chapter star rewards, the stars top list and heroes revived in battle.
// The changed stamina, wallet and bag (GameGoods) and experience go back in the answer's itemMap (FiltrationModules).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class CampaignHandlers
	{
		public const int ErrorNotOpen = 101;
		public const int ErrorNoStamina = 102;
		public const int ErrorNoFightsLeft = 103;
		public const int ErrorStarsMissing = 104;
		public const int ErrorNoGold = 105;
		public const int ErrorNoMoreBuys = 106;
		public const int ErrorCoolingDown = 107;
		public const int ErrorNotReached = 108;
		public const int ErrorTaken = 109;
		public const int ErrorNoSilver = 110;

		// Elite fights a day (no table names them).
		public const int EliteFightsADay = 3;
		// The wait after a continuous fight (no table names it).
		public const long ContinuousCooldownMilliseconds = 10 * 60 * 1000;
		// Price ids of VIPPricePrototype and the VIP permissions (VIPPrototype): resetting a stage's fights, buying an
		// elite fight, buying a fight of the money tree and of the book house (PVEBuyCountUI, PVEModule).
		public const int ResetStageMethodId = 103970;
		public const int EliteFightMethodId = 103974;
		public const int TreeFightMethodId = 103976;
		public const int BookHouseFightMethodId = 103977;
		// The silver of one revive, times the revives of the round (BattleTrusteeshipUI).
		public const int ReviveSilver = 200;

		/// <summary>
		/// A story stage open to the player: stars won (0 not passed yet) and fights made today.
		/// </summary>
		public class Stage
		{
			public int StarLevel;
			public int AttackNum;
		}

		/// <summary>
		/// A chapter open to the player: the stars won in its stages and its star rewards (point -> 1 once taken, as
		/// PVELevelUIRewardCell reads the state).
		/// </summary>
		public class Chapter
		{
			public int ActPoint;
			public SortedDictionary<int, int> Rewards = new SortedDictionary<int, int>();
		}

		/// <summary>
		/// An activity dungeon: fights left today and fights bought today.
		/// </summary>
		public class Activity
		{
			public int AttackNum;
			public int PayNum;
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public CampaignHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.PlayerCreated += OpenFirstStages;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("getallpve", GetAllPve);
			handlers.Add("dungeonStart", DungeonStart);
			handlers.Add("ContinuousFight", ContinuousFight);
			handlers.Add("clearContinuousCooldown", ClearContinuousCooldown);
			handlers.Add("recoverDungeonNum", RecoverDungeonNum);
			handlers.Add("getActReward", GetActReward);
			handlers.Add("getDungeonTopList", GetDungeonTopList);
			handlers.Add("dungeonEliteStart", DungeonEliteStart);
			handlers.Add("getEliteDungeonInfo", GetEliteDungeonInfo);
			handlers.Add("recoverDungeonEliteNum", RecoverDungeonEliteNum);
			handlers.Add("dungeonActiveStart", DungeonActiveStart);
			handlers.Add("getActiveDungeonInfo", GetActiveDungeonInfo);
			handlers.Add("dungeonActiveRecover", DungeonActiveRecover);
			handlers.Add("resurgenceHero", ResurgenceHero);
		}

		/// <summary>
		/// A new character has the first chapter of DungeonActPrototype open with its first stage, the first elite stage,
		/// the elite fights of a day and every activity dungeon with its free fights.
		/// </summary>
		private void OpenFirstStages(GameState.Player player)
		{
			List<Dictionary<string, string>> chapters = server.Tables.Rows("DungeonActPrototype");
			if (chapters.Count > 0)
			{
				OpenChapter(player, int.Parse(chapters[0]["pid"]));
				player.Stages[int.Parse(chapters[0]["includeDungeon"].Split(',')[0])] = new Stage();
			}
			List<Dictionary<string, string>> elites = server.Tables.Rows("DungeonElitePrototype");
			if (elites.Count > 0)
				player.EliteStages.Add(int.Parse(elites[0]["pid"]));
			player.EliteAttackNum = EliteFightsADay;
			foreach (Dictionary<string, string> row in server.Tables.Rows("ActiveDungeonPrototype"))
				player.Activities[int.Parse(row["pid"])] = new Activity { AttackNum = int.Parse(row["freeNum"]) };
		}

		private void OpenChapter(GameState.Player player, int chapterId)
		{
			Chapter chapter = new Chapter();
			foreach (int point in ChapterRewards(chapterId).Keys)
				chapter.Rewards[point] = 0;
			player.Chapters[chapterId] = chapter;
		}

		/// <summary>
		/// The star rewards of a chapter (DungeonActPrototype's reward: "point|id=count,...;..."; a point of -1 is the battle
		/// experience): point -> goods id -> count.
		/// </summary>
		private SortedDictionary<int, Dictionary<int, int>> ChapterRewards(int chapterId)
		{
			SortedDictionary<int, Dictionary<int, int>> rewards = new SortedDictionary<int, Dictionary<int, int>>();
			Dictionary<string, string> row = server.Tables.Row("DungeonActPrototype", chapterId);
			foreach (string entry in row["reward"].Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = entry.Split('|');
				int point = int.Parse(parts[0]);
				if (point == -1)
					continue;
				Dictionary<int, int> goods = new Dictionary<int, int>();
				foreach (string pair in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries))
					goods[int.Parse(pair.Split('=')[0])] = int.Parse(pair.Split('=')[1]);
				rewards[point] = goods;
			}
			return rewards;
		}

		#region Data load (PVEModule.LoadServerSource, getallpve)
		/// <summary>
		/// The stages, chapters, elite and activity dungeons (PVEModule.LoadPVEBigLevelData, LoadPVESmallLevelData,
		/// LoadPVEEliteData, LoadPVEActivityData).
		/// </summary>
		internal static void AddDataLoad(GameTables tables, GameState.Player player, JsonObject answer)
		{
			JsonArray chapters = new JsonArray();
			foreach (KeyValuePair<int, Chapter> chapter in player.Chapters)
				chapters.Add(ChapterEntity(chapter.Key, chapter.Value));
			answer["dungeonActMapEntity"] = new JsonObject { ["dungeActList"] = chapters };
			JsonObject stages = new JsonObject();
			foreach (KeyValuePair<int, Stage> stage in player.Stages)
				stages[stage.Key.ToString()] = StageEntity(stage.Key, stage.Value);
			answer["dungeonMapEntity"] = new JsonObject
			{
				["starNum"] = StarNum(player), ["continuousPayNum"] = player.ContinuousPayNum,
				["lastContinuousTime"] = player.LastContinuousTime, ["dungeonMap"] = stages,
			};
			answer["dungeonEliteEntity"] = EliteEntity(tables, player);
			answer["dungeonActiveEntity"] = ActivityEntity(tables, player);
		}

		/// <summary>
		/// The campaign's blocks again (PVEModule.ResponseGetAllPVEData).
		/// </summary>
		private JsonObject GetAllPve(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject answer = new JsonObject();
			AddDataLoad(server.Tables, player, answer);
			return answer;
		}

		private static JsonObject StageEntity(int stageId, Stage stage)
		{
			return new JsonObject { ["templateID"] = stageId, ["starLevel"] = stage.StarLevel, ["attackNum"] = stage.AttackNum };
		}

		private static JsonObject ChapterEntity(int chapterId, Chapter chapter)
		{
			JsonArray rewards = new JsonArray();
			foreach (KeyValuePair<int, int> reward in chapter.Rewards)
				rewards.Add(new JsonObject { ["point"] = reward.Key, ["state"] = reward.Value });
			return new JsonObject { ["templateID"] = chapterId, ["actPoint"] = chapter.ActPoint, ["rewardState"] = rewards };
		}

		private static JsonObject EliteEntity(GameTables tables, GameState.Player player)
		{
			JsonArray elites = new JsonArray();
			foreach (int elite in player.EliteStages)
				elites.Add(elite);
			return new JsonObject
			{
				["eliteList"] = elites, ["attackNum"] = player.EliteAttackNum, ["maxPayNum"] = VipPermission(tables, player, EliteFightMethodId),
				["payNum"] = player.ElitePayNum, ["maxEliteID"] = player.MaxEliteId,
			};
		}

		private static JsonObject ActivityEntity(GameTables tables, GameState.Player player)
		{
			JsonArray activities = new JsonArray();
			foreach (KeyValuePair<int, Activity> activity in player.Activities)
				activities.Add(ActivityItem(tables, activity.Key, activity.Value));
			return new JsonObject { ["dungeonList"] = activities };
		}

		/// <summary>
		/// An activity dungeon as PVEActivityItemData reads it; its buys a day are ActiveDungeonPrototype's payNum.
		/// </summary>
		private static JsonObject ActivityItem(GameTables tables, int activityId, Activity activity)
		{
			return new JsonObject
			{
				["pid"] = activityId, ["attackNum"] = activity.AttackNum,
				["maxPayNum"] = int.Parse(tables.Row("ActiveDungeonPrototype", activityId)["payNum"]), ["payNum"] = activity.PayNum,
			};
		}

		private static int StarNum(GameState.Player player)
		{
			int stars = 0;
			foreach (Chapter chapter in player.Chapters.Values)
				stars += chapter.ActPoint;
			return stars;
		}
		#endregion

		#region Prices, rewards and the itemMap
		/// <summary>
		/// The count of a VIP permission at the player's VIP level (VIPPrototype's permission "method=count,...").
		/// </summary>
		internal static int VipPermission(GameTables tables, GameState.Player player, int methodId)
		{
			foreach (Dictionary<string, string> row in tables.Rows("VIPPrototype"))
			{
				if (int.Parse(row["level"]) != player.VipLevel)
					continue;
				foreach (string pair in row["permission"].Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					if (int.Parse(pair.Split('=')[0]) == methodId)
						return int.Parse(pair.Split('=')[1]);
				}
			}
			return 0;
		}

		/// <summary>
		/// The gold of the nth purchase of a VIPPricePrototype method (price, then pricePlus more each time, as
		/// VipModule.GetVIPPrice shows it).
		/// </summary>
		internal static int VipPrice(GameTables tables, int methodId, int times)
		{
			foreach (Dictionary<string, string> row in tables.Rows("VIPPricePrototype"))
			{
				if (int.Parse(row["methodID"]) == methodId)
					return int.Parse(row["price"]) + (times - 1) * int.Parse(row["pricePlus"]);
			}
			return 0;
		}

		/// <summary>
		/// A BasePropertyPrototype param "item id=count" (the reset item 1000107, the money tree ticket 1000127).
		/// </summary>
		private KeyValuePair<int, int> ItemParam(int propertyId)
		{
			string[] pair = server.Tables.Row("BasePropertyPrototype", propertyId)["param"].Split('=');
			return new KeyValuePair<int, int>(int.Parse(pair[0]), int.Parse(pair[1]));
		}

		/// <summary>
		/// The major hero's experience from a won fight: ten a level of it (what BattleOverWinUI shows).
		/// </summary>
		private void GiveFightExperience(GameState.Player player, int fights, JsonObject itemMap)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			if (major != null)
				GiveExperience(server.Tables, player, major.Level * 10 * fights, itemMap);
		}

		/// <summary>
		/// Experience for the major hero, levels gained as MajorExpPrototype's exp is reached; the itemMap's expInfo.
		/// </summary>
		internal static void GiveExperience(GameTables tables, GameState.Player player, int exp, JsonObject itemMap)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			if (major == null)
				return;
			int level = major.Level;
			major.Exp += exp;
			Dictionary<string, string> row;
			while ((row = tables.Row("MajorExpPrototype", 10471000 + major.Level)) != null && major.Exp >= int.Parse(row["exp"])
				&& tables.Row("MajorExpPrototype", 10471000 + major.Level + 1) != null)
				major.Level++;
			itemMap["expInfo"] = new JsonObject { ["exp"] = major.Exp, ["level"] = major.Level, ["levelUp"] = major.Level > level };
		}

		/// <summary>
		/// The first of a row's showDrop ids, given as many times as the fights (the drop the begin screen shows first;
		/// never gold); its showMap entries.
		/// </summary>
		private static JsonArray GiveDrop(GameState.Player player, Dictionary<string, string> row, int fights, JsonObject itemMap)
		{
			JsonArray shown = new JsonArray();
			string[] drops = row["showDrop"].Split(',', StringSplitOptions.RemoveEmptyEntries);
			int goodsId = drops.Length > 0 ? int.Parse(drops[0]) : 0;
			if (goodsId != GameGoods.Gold && GameGoods.Give(player, goodsId, fights, itemMap))
				shown.Add(new JsonObject { ["pid"] = goodsId, ["num"] = fights });
			return shown;
		}
		#endregion

		#region Story stages
		/// <summary>
		/// A story fight (PVEModule.SendDungeonStartMessage, sent by PVENormalScene at each wave's start with the
		/// result the client computed: gameLevelID, starLevel, win, stage). A won last wave settles the fight; the
		/// answer is what PVEModule.ResponseDungeonStartData reads (nowDungeon, nextDungeon, nowDungeonAct,
		/// nextDungeonAct, showMap, maxGameLevelID, starNum, mystery) and the itemMap. A lost fight or an earlier wave
		/// changes nothing.
		/// </summary>
		private JsonObject DungeonStart(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int stageId = (int)AccountHandlers.Number(request.Data, "gameLevelID", 0);
			int star = (int)AccountHandlers.Number(request.Data, "starLevel", 1);
			Dictionary<string, string> row = server.Tables.Row("DungeonPrototype", stageId);
			Stage stage;
			if (row == null || !player.Stages.TryGetValue(stageId, out stage))
				return AccountHandlers.Error(ErrorNotOpen, "dungeonStart: stage " + stageId + " is not open");
			int waves = row["enemyID"].Split(';', StringSplitOptions.RemoveEmptyEntries).Length;
			if (AccountHandlers.Text(request.Data, "win") != "true" || AccountHandlers.Number(request.Data, "stage", 1) < waves)
				return new JsonObject { ["code"] = 0 };
			if (star < 1 || star > int.Parse(row["maxStarLevel"]) || stage.StarLevel < star - 1)
				return AccountHandlers.Error(ErrorStarsMissing, "dungeonStart: star " + star + " needs star " + (star - 1) + " of stage " + stageId);
			error = CheckFights(player, row, stage, 1, "dungeonStart");
			if (error != null)
				return error;

			JsonObject itemMap = new JsonObject();
			JsonObject answer = new JsonObject { ["code"] = 0 };
			answer["showMap"] = SettleFights(player, row, stage, star, 1, itemMap);
			int chapterId = int.Parse(row["actID"]);
			Chapter chapter = player.Chapters[chapterId];
			if (star > stage.StarLevel)
			{
				chapter.ActPoint += star - stage.StarLevel;
				stage.StarLevel = star;
			}
			answer["nowDungeon"] = StageEntity(stageId, stage);
			answer["nowDungeonAct"] = ChapterEntity(chapterId, chapter);

			int nextId = int.Parse(row["nextOpenID"]);
			Dictionary<string, string> nextRow = server.Tables.Row("DungeonPrototype", nextId);
			if (nextRow != null && !player.Stages.ContainsKey(nextId))
			{
				Stage next = new Stage();
				player.Stages[nextId] = next;
				answer["nextDungeon"] = StageEntity(nextId, next);
				int nextChapterId = int.Parse(nextRow["actID"]);
				if (!player.Chapters.ContainsKey(nextChapterId))
				{
					OpenChapter(player, nextChapterId);
					answer["nextDungeonAct"] = ChapterEntity(nextChapterId, player.Chapters[nextChapterId]);
				}
			}
			// The furthest stage open is the guide's game level (NewbieGuideModule.gameLevelID; LoginModule sends a
			// player who has one beyond the first stage to the main city).
			foreach (int open in player.Stages.Keys)
				player.GameLevelId = Math.Max(player.GameLevelId, open);
			answer["maxGameLevelID"] = player.GameLevelId;
			answer["starNum"] = StarNum(player);
			answer["mystery"] = false;
			answer["itemMap"] = itemMap;
			return answer;
		}

		/// <summary>
		/// Fights left on the stage today and the stamina they take, or the error answer.
		/// </summary>
		private static JsonObject CheckFights(GameState.Player player, Dictionary<string, string> row, Stage stage, int fights, string name)
		{
			if (stage.AttackNum + fights > int.Parse(row["maxAttackNum"]))
				return AccountHandlers.Error(ErrorNoFightsLeft, name + ": no fights left today on stage " + row["pid"]);
			int vitality = int.Parse(row["vitality"]) * fights;
			GameState.Recover(player, GameState.Now());
			if (player.Vitatly < vitality)
				return AccountHandlers.Error(ErrorNoStamina, name + ": " + vitality + " stamina needed, " + player.Vitatly + " left");
			return null;
		}

		/// <summary>
		/// Won fights on a stage: their stamina and fights, the silver and will soul that the begin and win screens show
		/// (the row's, half as much again above the first star), the experience and the drop; the drop's showMap.
		/// </summary>
		private JsonArray SettleFights(GameState.Player player, Dictionary<string, string> row, Stage stage, int star, int fights, JsonObject itemMap)
		{
			GameGoods.Give(player, GameGoods.Vitatly, -int.Parse(row["vitality"]) * fights, itemMap);
			stage.AttackNum += fights;
			double times = star > 1 ? 1.5 : 1.0;
			GameGoods.Give(player, GameGoods.Silver, (long)(int.Parse(row["coinReward"]) * times) * fights, itemMap);
			GameGoods.GiveHeroSoul(player, (long)(int.Parse(row["soulReward"]) * times) * fights, itemMap);
			GiveFightExperience(player, fights, itemMap);
			return GiveDrop(player, row, fights, itemMap);
		}

		/// <summary>
		/// Fights a passed stage several times at once (PVEBeginUICell's continuous fight: gameLevelID, starLevel; the
		/// fights left today, at most ten, as the client counts them), then waits ContinuousCooldownMilliseconds. The answer
		/// is what PVEModule.ResponseMoreDungeonStarteData reads: showMap, nowDungeon, lastContinuousTime, mystery.
		/// </summary>
		private JsonObject ContinuousFight(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int stageId = (int)AccountHandlers.Number(request.Data, "gameLevelID", 0);
			int star = (int)AccountHandlers.Number(request.Data, "starLevel", 1);
			Dictionary<string, string> row = server.Tables.Row("DungeonPrototype", stageId);
			Stage stage;
			if (row == null || !player.Stages.TryGetValue(stageId, out stage))
				return AccountHandlers.Error(ErrorNotOpen, "ContinuousFight: stage " + stageId + " is not open");
			if (stage.StarLevel < star)
				return AccountHandlers.Error(ErrorStarsMissing, "ContinuousFight: star " + star + " of stage " + stageId + " is not won yet");
			long now = GameState.Now();
			if (player.LastContinuousTime > now)
				return AccountHandlers.Error(ErrorCoolingDown, "ContinuousFight: the next continuous fight is at " + player.LastContinuousTime);
			int fights = Math.Min(10, int.Parse(row["maxAttackNum"]) - stage.AttackNum);
			if (fights < 1)
				fights = 1;
			error = CheckFights(player, row, stage, fights, "ContinuousFight");
			if (error != null)
				return error;

			JsonObject itemMap = new JsonObject();
			JsonObject answer = new JsonObject { ["code"] = 0 };
			answer["showMap"] = SettleFights(player, row, stage, star, fights, itemMap);
			player.LastContinuousTime = now + ContinuousCooldownMilliseconds;
			answer["nowDungeon"] = StageEntity(stageId, stage);
			answer["lastContinuousTime"] = player.LastContinuousTime;
			answer["mystery"] = false;
			answer["itemMap"] = itemMap;
			return answer;
		}

		/// <summary>
		/// Ends the continuous fight's wait for gold: ten the first time, ten more each time after
		/// (PVEBeginUICell.ButtonOnClick_CountDown; PVEBeginUI reads continuousPayNum, lastContinuousTime).
		/// </summary>
		private JsonObject ClearContinuousCooldown(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int gold = (player.ContinuousPayNum + 1) * 10;
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Gold, -gold, itemMap))
				return AccountHandlers.Error(ErrorNoGold, "clearContinuousCooldown: " + gold + " gold needed");
			player.ContinuousPayNum++;
			player.LastContinuousTime = 0;
			return new JsonObject
			{
				["continuousPayNum"] = player.ContinuousPayNum, ["lastContinuousTime"] = player.LastContinuousTime, ["itemMap"] = itemMap,
			};
		}

		/// <summary>
		/// Resets a stage's fights of the day (PVEBeginUI.SendRecoverDungeonNumMessage: gameLevelID, recoverType 0 pays
		/// with the reset item of BasePropertyPrototype 1000107, 1 with gold at the price of ResetStageMethodId). The
		/// answer's nowDungeon is what PVEBeginUI reads.
		/// </summary>
		private JsonObject RecoverDungeonNum(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int stageId = (int)AccountHandlers.Number(request.Data, "gameLevelID", 0);
			Stage stage;
			if (!player.Stages.TryGetValue(stageId, out stage))
				return AccountHandlers.Error(ErrorNotOpen, "recoverDungeonNum: stage " + stageId + " is not open");
			JsonObject itemMap = new JsonObject();
			if (AccountHandlers.Number(request.Data, "recoverType", 0) == 0)
			{
				KeyValuePair<int, int> item = ItemParam(1000107);
				if (!GameGoods.Give(player, item.Key, -item.Value, itemMap))
					return AccountHandlers.Error(ErrorNotReached, "recoverDungeonNum: " + item.Value + " of item " + item.Key + " needed");
			}
			else
			{
				int gold = VipPrice(server.Tables, ResetStageMethodId, 1);
				if (!GameGoods.Give(player, GameGoods.Gold, -gold, itemMap))
					return AccountHandlers.Error(ErrorNoGold, "recoverDungeonNum: " + gold + " gold needed");
			}
			stage.AttackNum = 0;
			return new JsonObject { ["nowDungeon"] = StageEntity(stageId, stage), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Takes a chapter's star reward (PVERewardUI: actID, point) once its stars reach the point; the answer's
		/// nowDungeonAct is what PVERewardUI reads, the goods are in the itemMap.
		/// </summary>
		private JsonObject GetActReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int chapterId = (int)AccountHandlers.Number(request.Data, "actID", 0);
			int point = (int)AccountHandlers.Number(request.Data, "point", 0);
			Chapter chapter;
			int taken;
			if (!player.Chapters.TryGetValue(chapterId, out chapter) || !chapter.Rewards.TryGetValue(point, out taken))
				return AccountHandlers.Error(ErrorNotOpen, "getActReward: chapter " + chapterId + " has no reward at " + point + " stars");
			if (chapter.ActPoint < point)
				return AccountHandlers.Error(ErrorNotReached, "getActReward: " + point + " stars needed, " + chapter.ActPoint + " won");
			if (taken == 1)
				return AccountHandlers.Error(ErrorTaken, "getActReward: the reward at " + point + " stars is taken");
			chapter.Rewards[point] = 1;
			JsonObject itemMap = new JsonObject();
			foreach (KeyValuePair<int, int> goods in ChapterRewards(chapterId)[point])
				if (goods.Key != GameGoods.Gold)
					GameGoods.Give(player, goods.Key, goods.Value, itemMap);
			return new JsonObject { ["nowDungeonAct"] = ChapterEntity(chapterId, chapter), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// The players of the request's server by the stars they won, most first, with their furthest chapter
		/// (RankingListModule.ResponsePveRankingList: topList of DungeonTopInfo).
		/// </summary>
		private JsonObject GetDungeonTopList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> ranked = new List<GameState.Player>();
			foreach (GameState.Player other in state.AllPlayers)
			{
				if (other.ServerId == player.ServerId && other.Chapters.Count > 0)
					ranked.Add(other);
			}
			ranked.Sort((a, b) => StarNum(b).CompareTo(StarNum(a)));
			JsonArray topList = new JsonArray();
			foreach (GameState.Player other in ranked)
			{
				GameState.Hero major = other.Heroes.Find(h => h.HeroId == other.MajorHeroId);
				int furthest = 0;
				foreach (int chapterId in other.Chapters.Keys)
					furthest = Math.Max(furthest, chapterId);
				topList.Add(new JsonObject
				{
					["actID"] = furthest, ["name"] = other.NickName, ["photoID"] = 0, ["starNum"] = StarNum(other),
					["level"] = major == null ? 1 : major.Level, ["playerID"] = other.ServerId + "-" + other.AccountId,
					["vipLevel"] = other.VipLevel,
				});
			}
			return new JsonObject { ["topList"] = topList };
		}
		#endregion

		#region Elite stages
		/// <summary>
		/// An elite fight (PVEModule.SendDungeonEliteStartMessage at each wave's start: eliteID, win, stage). A won last
		/// wave takes one of the day's elite fights and gives the row's silver, will soul and first drop, and opens the
		/// next elite stage. PVEModule.ResponseDungeonEliteStartData reads attackNum and maxEliteID in every answer,
		/// openEliteID and showMap.
		/// </summary>
		private JsonObject DungeonEliteStart(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int eliteId = (int)AccountHandlers.Number(request.Data, "eliteID", 0);
			Dictionary<string, string> row = server.Tables.Row("DungeonElitePrototype", eliteId);
			if (row == null || !player.EliteStages.Contains(eliteId))
				return AccountHandlers.Error(ErrorNotOpen, "dungeonEliteStart: elite stage " + eliteId + " is not open");
			if (player.EliteAttackNum <= 0)
				return AccountHandlers.Error(ErrorNoFightsLeft, "dungeonEliteStart: no elite fights left today");
			JsonObject answer = new JsonObject { ["code"] = 0 };
			int waves = row["enemyID"].Split(';', StringSplitOptions.RemoveEmptyEntries).Length;
			if (AccountHandlers.Text(request.Data, "win") == "true" && AccountHandlers.Number(request.Data, "stage", 1) >= waves)
			{
				JsonObject itemMap = new JsonObject();
				player.EliteAttackNum--;
				GameGoods.Give(player, GameGoods.Silver, int.Parse(row["coinReward"]), itemMap);
				GameGoods.GiveHeroSoul(player, int.Parse(row["soulReward"]), itemMap);
				answer["showMap"] = GiveDrop(player, row, 1, itemMap);
				player.MaxEliteId = Math.Max(player.MaxEliteId, eliteId);
				int nextId = int.Parse(row["nextOpenID"]);
				if (server.Tables.Row("DungeonElitePrototype", nextId) != null && player.EliteStages.Add(nextId))
					answer["openEliteID"] = nextId;
				answer["itemMap"] = itemMap;
			}
			answer["attackNum"] = player.EliteAttackNum;
			answer["maxEliteID"] = player.MaxEliteId;
			return answer;
		}

		/// <summary>
		/// The elite block before buying a fight (PVEModule.ResponseGetEliteDungeonInfoData opens PVEBuyCountUI with it).
		/// </summary>
		private JsonObject GetEliteDungeonInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["dungeonEliteEntity"] = EliteEntity(server.Tables, player) };
		}

		/// <summary>
		/// Buys one elite fight for gold at the price PVEBuyCountUI shows, as many times a day as the VIP level permits;
		/// the answer's attackNum and payNum are what it reads.
		/// </summary>
		private JsonObject RecoverDungeonEliteNum(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			if (player.ElitePayNum >= VipPermission(server.Tables, player, EliteFightMethodId))
				return AccountHandlers.Error(ErrorNoMoreBuys, "recoverDungeonEliteNum: no more elite fights to buy today");
			int gold = VipPrice(server.Tables, EliteFightMethodId, player.ElitePayNum + 1);
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Gold, -gold, itemMap))
				return AccountHandlers.Error(ErrorNoGold, "recoverDungeonEliteNum: " + gold + " gold needed");
			player.ElitePayNum++;
			player.EliteAttackNum++;
			return new JsonObject { ["attackNum"] = player.EliteAttackNum, ["payNum"] = player.ElitePayNum, ["itemMap"] = itemMap };
		}
		#endregion

		#region Activity dungeons
		/// <summary>
		/// An activity fight (PVEModule.SendDungeonActivityStartMessage: activeID, damage, stage, win; the money tree
		/// scenes report a win with the damage done to the tree). It takes a fight of the day, or else the money tree's
		/// tickets (BasePropertyPrototype 1000127, as PVEBeginActivityTreeUI counts them), and gives the silver that the
		/// tree's screen shows for the damage (a tenth of it, plus the reward total of the highest ActiveTreeRewardPrototype
		/// damage range reached). The answer's active and showMap are what ResponseDungeonActivityStartData reads.
		/// </summary>
		private JsonObject DungeonActiveStart(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int activityId = (int)AccountHandlers.Number(request.Data, "activeID", 0);
			Activity activity;
			if (!player.Activities.TryGetValue(activityId, out activity))
				return AccountHandlers.Error(ErrorNotOpen, "dungeonActiveStart: activity dungeon " + activityId + " is not open");
			JsonObject answer = new JsonObject { ["code"] = 0 };
			if (AccountHandlers.Text(request.Data, "win") != "true")
				return answer;
			JsonObject itemMap = new JsonObject();
			if (activity.AttackNum > 0)
			{
				activity.AttackNum--;
			}
			else
			{
				KeyValuePair<int, int> ticket = ItemParam(1000127);
				if (activityId != PveMammonId || !GameGoods.Give(player, ticket.Key, -ticket.Value, itemMap))
					return AccountHandlers.Error(ErrorNoFightsLeft, "dungeonActiveStart: no fights left today in " + activityId);
			}
			int damage = (int)Math.Max(0, AccountHandlers.Number(request.Data, "damage", 0));
			int reward = damage / 10;
			int reached = -1;
			foreach (Dictionary<string, string> row in server.Tables.Rows("ActiveTreeRewardPrototype"))
			{
				if (damage >= int.Parse(row["damageRange"]) && int.Parse(row["damageRange"]) >= reached)
				{
					reached = int.Parse(row["damageRange"]);
					reward = damage / 10 + int.Parse(row["rewardTotal"]);
				}
			}
			GameGoods.Give(player, GameGoods.Silver, reward, itemMap);
			answer["active"] = ActivityItem(server.Tables, activityId, activity);
			answer["showMap"] = new JsonArray(new JsonObject { ["pid"] = GameGoods.Silver, ["num"] = reward });
			answer["itemMap"] = itemMap;
			return answer;
		}

		// The money tree (EnumSpecialDungeonId.MammonDungeonID, PVEModule.TREE_MONEY_PID), whose tickets buy fights.
		private const int PveMammonId = 10513;

		/// <summary>
		/// The activity block before buying a fight (PVEModule.ResponseGetActiveDungeonInfoData opens PVEBuyCountUI).
		/// </summary>
		private JsonObject GetActiveDungeonInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["dungeonActiveEntity"] = ActivityEntity(server.Tables, player) };
		}

		/// <summary>
		/// Buys one fight of an activity dungeon (PVEBuyCountUI: activeID, payType) for gold at the price it shows (the
		/// money tree's and the book house's VIPPricePrototype), up to ActiveDungeonPrototype's payNum a day; the
		/// answer's active is what it reads.
		/// </summary>
		private JsonObject DungeonActiveRecover(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int activityId = (int)AccountHandlers.Number(request.Data, "activeID", 0);
			Activity activity;
			if (!player.Activities.TryGetValue(activityId, out activity))
				return AccountHandlers.Error(ErrorNotOpen, "dungeonActiveRecover: activity dungeon " + activityId + " is not open");
			if (activity.PayNum >= int.Parse(server.Tables.Row("ActiveDungeonPrototype", activityId)["payNum"]))
				return AccountHandlers.Error(ErrorNoMoreBuys, "dungeonActiveRecover: no more fights to buy today in " + activityId);
			int method = activityId == PveMammonId ? TreeFightMethodId : BookHouseFightMethodId;
			int gold = VipPrice(server.Tables, method, activity.PayNum + 1);
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Gold, -gold, itemMap))
				return AccountHandlers.Error(ErrorNoGold, "dungeonActiveRecover: " + gold + " gold needed");
			activity.PayNum++;
			activity.AttackNum++;
			return new JsonObject { ["active"] = ActivityItem(server.Tables, activityId, activity), ["itemMap"] = itemMap };
		}
		#endregion

		#region Battle
		/// <summary>
		/// Revives a dead hero between the rounds of a battle (BattleTrusteeshipUI: num, the revives of the round so far
		/// plus one) for ReviveSilver silver times num, the price its message box names; BattleTrusteeshipUI revives the
		/// hero on the answer.
		/// </summary>
		private JsonObject ResurgenceHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int silver = ReviveSilver * (int)Math.Max(1, AccountHandlers.Number(request.Data, "num", 1));
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Silver, -silver, itemMap))
				return AccountHandlers.Error(ErrorNoSilver, "resurgenceHero: " + silver + " silver needed");
			return new JsonObject { ["code"] = 0, ["itemMap"] = itemMap };
		}
		#endregion
	}
}
