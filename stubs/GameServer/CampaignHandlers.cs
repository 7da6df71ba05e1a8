// Stand-in for the game server's requests of the campaign (PVE) and the newbie guide's battles: not a rebuilt server.
// It keeps the story stages and chapters open to each player (a new character has the first chapter and its first
// stage, as the client's tables list them), sends them in the data load (PVEModule) and settles a won story fight
// (dungeonStart): stamina spent, stars, the stage's fights, the silver and will soul that the stage's row names, the
// next stage and chapter opened, and the furthest stage open (the guide's game level).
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

		/// <summary>
		/// A story stage open to the player: stars won (0 not passed yet) and fights made today.
		/// </summary>
		public class Stage
		{
			public int StarLevel;
			public int AttackNum;
		}

		/// <summary>
		/// A chapter open to the player: the stars won in its stages and the state of each star reward (point -> 0 not
		/// reached, 1 can be taken, 2 taken).
		/// </summary>
		public class Chapter
		{
			public int ActPoint;
			public SortedDictionary<int, int> Rewards = new SortedDictionary<int, int>();
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public CampaignHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.PlayerCreated += OpenFirstStage;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("dungeonStart", DungeonStart);
		}

		/// <summary>
		/// A new character has the first chapter of DungeonActPrototype open and its first stage.
		/// </summary>
		private void OpenFirstStage(GameState.Player player)
		{
			List<Dictionary<string, string>> chapters = server.Tables.Rows("DungeonActPrototype");
			if (chapters.Count == 0)
				return;
			int chapterId = int.Parse(chapters[0]["pid"]);
			OpenChapter(player, chapterId);
			string[] stages = chapters[0]["includeDungeon"].Split(',');
			player.Stages[int.Parse(stages[0])] = new Stage();
		}

		private void OpenChapter(GameState.Player player, int chapterId)
		{
			Chapter chapter = new Chapter();
			Dictionary<string, string> row = server.Tables.Row("DungeonActPrototype", chapterId);
			// DungeonActPrototype's reward: "point|id=count,...;point|..." (a point of -1 is the battle experience).
			foreach (string entry in row["reward"].Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				int point = int.Parse(entry.Split('|')[0]);
				if (point != -1)
					chapter.Rewards[point] = 0;
			}
			player.Chapters[chapterId] = chapter;
		}

		#region Data load (PVEModule.LoadServerSource)
		/// <summary>
		/// The normal stages and chapters (PVEModule.LoadPVEBigLevelData, LoadPVESmallLevelData).
		/// </summary>
		internal static void AddDataLoad(GameState.Player player, JsonObject answer)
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

		private static int StarNum(GameState.Player player)
		{
			int stars = 0;
			foreach (Chapter chapter in player.Chapters.Values)
				stars += chapter.ActPoint;
			return stars;
		}
		/// <summary>
		/// The wallet as PlayerModule.LoadPlayerWalletEntity reads it (the itemMap's WalletEntity).
		/// </summary>
		internal static JsonObject WalletEntity(GameState.Player player)
		{
			return new JsonObject
			{
				["gold"] = player.Gold, ["heroSoul"] = player.HeroSoul, ["jewelSoul"] = player.JewelSoul,
				["silver"] = player.Silver, ["reputation"] = player.Reputation,
			};
		}
		#endregion

		#region Story stages
		/// <summary>
		/// A story fight (PVEModule.SendDungeonStartMessage, sent by PVENormalScene at each wave's start with the
		/// result the client computed: gameLevelID, starLevel, win, stage). A won last wave settles the fight; the
		/// answer is what PVEModule.ResponseDungeonStartData reads (nowDungeon, nextDungeon, nowDungeonAct,
		/// nextDungeonAct, showMap, maxGameLevelID, starNum, mystery) and the changed stamina and wallet (itemMap,
		/// FiltrationModules). A lost fight or an earlier wave changes nothing.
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
			if (stage.AttackNum >= int.Parse(row["maxAttackNum"]))
				return AccountHandlers.Error(ErrorNoFightsLeft, "dungeonStart: no fights left today on stage " + stageId);
			int vitality = int.Parse(row["vitality"]);
			GameState.Recover(player, GameState.Now());
			if (player.Vitatly < vitality)
				return AccountHandlers.Error(ErrorNoStamina, "dungeonStart: " + vitality + " stamina needed, " + player.Vitatly + " left");

			JsonObject answer = new JsonObject { ["code"] = 0 };
			player.Vitatly -= vitality;
			stage.AttackNum++;
			int chapterId = int.Parse(row["actID"]);
			Chapter chapter = player.Chapters[chapterId];
			if (star > stage.StarLevel)
			{
				chapter.ActPoint += star - stage.StarLevel;
				stage.StarLevel = star;
			}
			// The silver and will soul that the begin and win screens show: the stage's row, half as much again above the
			// first star.
			double times = star > 1 ? 1.5 : 1.0;
			player.Silver += (long)(int.Parse(row["coinReward"]) * times);
			player.HeroSoul += (long)(int.Parse(row["soulReward"]) * times);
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
			answer["showMap"] = new JsonArray();
			answer["mystery"] = false;
			answer["itemMap"] = new JsonObject
			{
				["vitatlyEntity"] = AccountHandlers.VitatlyEntity(player),
				["WalletEntity"] = WalletEntity(player),
			};
			return answer;
		}
		#endregion
	}
}
