// Stand-in for the game server's requests of snatching treasure shards and avoiding war: not a rebuilt server.
// It answers the shards held (getTalismanShardList), the opponents who hold a shard (PlunderTalisman: the other players
// of the server who hold it and are not avoiding war, and the first robot of TalismanRobotPrototype, whose team
// getPkInfo gives), the check before snatching from a player (checkCanPlunder), a fight's result as the client's
// battle computed it (DoPlunderTalisman: energy spent, silver and experience, the shard taken on a win by its
// TalismanComposePrototype chance, a card of the draw; a fight against a player leaves its report in that player's
// mail), ten fights against the robot at once (ContinuesPlunder), composing the shards into their treasure
// (TalismanShardCompose), the new player's guided snatch (NewPlayerPlunderTalisman, NewPlayerPlunderShard) and the time
// of avoiding war bought with the avoid-war prop or gold (addRefuseBattleHandler), from the player's shards, treasures,
// energy and wallet in GameState. Goods given or taken go through GameGoods; the answers carry what the client's
// handlers read, and in "itemMap" the blocks its filtration classes apply (FiltrationModules). It also gives the data
// load's avoid-war time (PlayerEffectModule's playerEffectEntity).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class SnatchHandlers
	{
		// Energy one fight takes (TreasureSnatchUI and SnatchWinUI refuse a snatch below it).
		public const int FightEnergy = 2;
		// Fights of one continuous snatch (SnatchModule.SendSnatchTenTimesMsg: ten in a row).
		public const int ContinuousFights = 10;
		// Silver and experience of a fight, a level of the player each (SnatchTenTimeFightingCell shows them).
		public const int SilverPerLevel = 100;
		public const int ExpPerLevel = 2;
		// The experience's id in a showMap (SnatchWinUI).
		public const int ExpId = 100050;
		// Avoiding war (AvoidWarUI): the hours one purchase adds (its tip), its gold price, the row naming its prop
		// (first of the param), the player effect it is (PlayerEffectModule: template 1).
		public const int AvoidWarHours = 4;
		public const int AvoidWarGold = 20;
		public const int AvoidWarPropRow = 1000128;
		public const int AvoidWarTemplate = 1;
		// payType of addRefuseBattleHandler: paid with gold, with the prop (AvoidWarUI).
		public const int PayGold = 0;
		public const int PayProp = 1;
		// Answer codes the client reads: shards short for composing (SnatchModule), the opponent can't be snatched
		// from (TreasureSnatchUI, SnatchWinUI: any code but 0).
		public const int CodeShardsShort = 20113;
		public const int CodeCannotPlunder = 20114;
		// A robot's plunderID: "npc" (the client tells robots by it) and its TalismanRobotPrototype pid.
		public const string RobotPrefix = "npc";
		// The chance shown of an opponent (TreasureSnatchHeroCell: the first of BasePropertyPrototype 1000122...).
		public const int ShownProbability = 1;

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;
		private readonly Random random = new Random();

		public SnatchHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("getTalismanShardList", GetTalismanShardList);
			handlers.Add("PlunderTalisman", PlunderTalisman);
			handlers.Add("NewPlayerPlunderTalisman", NewPlayerPlunderTalisman);
			handlers.Add("checkCanPlunder", CheckCanPlunder);
			handlers.Add("DoPlunderTalisman", DoPlunderTalisman);
			handlers.Add("NewPlayerPlunderShard", NewPlayerPlunderShard);
			handlers.Add("ContinuesPlunder", ContinuesPlunder);
			handlers.Add("TalismanShardCompose", TalismanShardCompose);
			handlers.Add("addRefuseBattleHandler", AddRefuseBattle);
		}

		#region Shards and opponents
		/// <summary>
		/// The shards held (SnatchUI.ResponsegetShardList hands the answer to SnatchModule.LoadServerSource, which
		/// reads talismanShardMapEntity and adds the default treasures' shards itself).
		/// </summary>
		private JsonObject GetTalismanShardList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["code"] = 0, ["talismanShardMapEntity"] = GearHandlers.TalismanShardMapEntity(player) };
		}

		/// <summary>
		/// The opponents who hold the shard (SnatchModule.ResponsePlunderInfo: plunderList of plunderID, name, level,
		/// probability, heroList): the other players of the server who hold it and are not avoiding war, then the robot.
		/// </summary>
		private JsonObject PlunderTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			if (Shard(shardId) == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "PlunderTalisman: no treasure shard " + shardId);
			JsonArray plunderList = new JsonArray();
			long now = GameState.Now();
			foreach (GameState.Player other in state.AllPlayers)
			{
				if (other != player && other.ServerId == player.ServerId && CanPlunder(other, shardId, now))
					plunderList.Add(PlunderEntry(SocialHandlers.PlayerId(other), other.NickName, Level(other), TroopTemplates(other)));
			}
			plunderList.Add(RobotEntry());
			return new JsonObject { ["code"] = 0, ["plunderList"] = plunderList };
		}

		/// <summary>
		/// The guided snatch's opponents (TreasureDebrisSnatchUI sends it during the snatch guide; read as
		/// PlunderTalisman): the robot alone. The shard is kept for the fight's result, which names none.
		/// </summary>
		private JsonObject NewPlayerPlunderTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			if (Shard(shardId) == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "NewPlayerPlunderTalisman: no treasure shard " + shardId);
			player.GuideSnatchShardId = shardId;
			return new JsonObject { ["code"] = 0, ["plunderList"] = new JsonArray(RobotEntry()) };
		}

		/// <summary>
		/// Whether the player may still be snatched from (TreasureSnatchUI and SnatchWinUI read code: 0 goes on to the
		/// fight, any other shows 20114): the opponent still holds the shard and is not avoiding war. A robot always may.
		/// </summary>
		private JsonObject CheckCanPlunder(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			string plunderId = AccountHandlers.Text(request.Data, "plunderID");
			GameState.Player other = Opponent(player, plunderId);
			bool can = IsRobot(server.Tables, plunderId) || (other != null && CanPlunder(other, shardId, GameState.Now()));
			return new JsonObject { ["code"] = can ? 0 : CodeCannotPlunder };
		}

		/// <summary>
		/// The robot's team for the fight, as getPkInfo gives a player's (ArenaModule.ResponseChallengerInfo: pkInfo's
		/// heroList, troops, teamList): its row's heroes at their first level, in the first slots.
		/// </summary>
		internal static JsonObject RobotPkInfo(GameTables tables, string plunderId)
		{
			JsonArray heroList = new JsonArray();
			JsonArray troops = new JsonArray();
			List<int> heroes = Ints(tables.Row("TalismanRobotPrototype", RobotPid(plunderId)), "hero");
			for (int i = 0; i < GameState.TeamSize; i++)
			{
				if (i < heroes.Count)
				{
					heroList.Add(new JsonObject
					{
						["heroID"] = i + 1, ["level"] = 1, ["classLevel"] = 0, ["exp"] = 0, ["templateID"] = heroes[i],
						["equipMap"] = new JsonObject(),
					});
				}
				troops.Add(i < heroes.Count ? i + 1 : 0);
			}
			return new JsonObject
			{
				["code"] = 0,
				["pkInfo"] = new JsonObject
				{
					["heroList"] = heroList, ["troops"] = troops, ["teamList"] = troops.DeepClone(), ["vipLevel"] = 0, ["fightValue"] = 0,
				},
				["heroSkinEntity"] = new JsonObject { ["heroSkin"] = new JsonObject() },
			};
		}

		/// <summary>
		/// Whether a plunderID names a robot of TalismanRobotPrototype.
		/// </summary>
		internal static bool IsRobot(GameTables tables, string plunderId)
		{
			return plunderId != null && plunderId.StartsWith(RobotPrefix, StringComparison.Ordinal)
				&& tables.Row("TalismanRobotPrototype", RobotPid(plunderId)) != null;
		}

		private static long RobotPid(string plunderId)
		{
			long pid;
			return long.TryParse(plunderId.Substring(RobotPrefix.Length), out pid) ? pid : 0;
		}

		/// <summary>
		/// The robot the stand-in offers: the first row of TalismanRobotPrototype that names heroes, at level 1.
		/// </summary>
		private JsonObject RobotEntry()
		{
			Dictionary<string, string> row = server.Tables.Rows("TalismanRobotPrototype").Find(r => Ints(r, "hero").Count > 0);
			return PlunderEntry(RobotPrefix + row["pid"], row["name"], 1, Ints(row, "hero"));
		}

		private static JsonObject PlunderEntry(string plunderId, string name, int level, List<int> heroes)
		{
			JsonArray heroList = new JsonArray();
			foreach (int hero in heroes)
				heroList.Add(hero);
			return new JsonObject
			{
				["plunderID"] = plunderId, ["name"] = name, ["level"] = level, ["probability"] = ShownProbability, ["heroList"] = heroList,
			};
		}

		private static List<int> TroopTemplates(GameState.Player player)
		{
			List<int> templates = new List<int>();
			foreach (long heroId in player.Troops)
			{
				GameState.Hero hero = player.Heroes.Find(h => h.HeroId == heroId);
				if (hero != null)
					templates.Add(hero.TemplateId);
			}
			return templates;
		}

		private static bool CanPlunder(GameState.Player other, int shardId, long now)
		{
			return GameGoods.Has(other, shardId, 1) && other.AvoidWarEndTime <= now;
		}

		private GameState.Player Opponent(GameState.Player player, string plunderId)
		{
			GameState.Player other = state.AllPlayers.Find(p => SocialHandlers.PlayerId(p) == plunderId);
			return other == player ? null : other;
		}
		#endregion

		#region Fights
		/// <summary>
		/// The result of a snatch the client's battle computed (SnatchScene.Fight; SnatchModule.ResponsePlunderTalismanReward
		/// reads showMap: silver, experience and the shard when taken; drawList: the three cards, the drawn one granted;
		/// effectEndTime -1: the player's own avoid-war time ended by snatching from a player). The shard goes with a
		/// win by the row's chance, from the player snatched from while that player still may lose it; that player
		/// gets the fight's report by mail.
		/// </summary>
		private JsonObject DoPlunderTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			string plunderId = AccountHandlers.Text(request.Data, "plunderID");
			bool win;
			bool.TryParse(AccountHandlers.Text(request.Data, "win"), out win);
			Dictionary<string, string> shard = Shard(shardId);
			bool robot = IsRobot(server.Tables, plunderId);
			GameState.Player other = robot ? null : Opponent(player, plunderId);
			if (shard == null || (!robot && other == null))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DoPlunderTalisman: no shard " + shardId + " or opponent " + plunderId);
			if (player.Energy < FightEnergy)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DoPlunderTalisman: not enough energy");
			long now = GameState.Now();
			bool taken = win && (robot || CanPlunder(other, shardId, now)) && Chance(shard, robot ? "snatchNPCRate" : "snatchPlayerRate");
			JsonObject itemMap = new JsonObject();
			JsonObject answer = Fight(player, shardId, win, taken, itemMap);
			if (!robot)
			{
				if (taken)
					GameGoods.Give(other, shardId, -1, new JsonObject());
				string battleString = AccountHandlers.Text(request.Data, "battleString");
				if (battleString != null)
					SocialHandlers.AddBattleReport(state, other, player, battleString);
				// Snatching from a player ends the snatcher's own avoid-war time (TreasureSnatchUI's 1000751 warns of it).
				if (player.AvoidWarEndTime > now)
				{
					player.AvoidWarEndTime = 0;
					answer["effectEndTime"] = -1;
				}
			}
			return answer;
		}

		/// <summary>
		/// The result of the guided snatch (SnatchModule.SendPlunderTalismanMsg sends it during the snatch guide; read as
		/// DoPlunderTalisman's): against the robot, the shard of NewPlayerPlunderTalisman taken, since the request names
		/// no result.
		/// </summary>
		private JsonObject NewPlayerPlunderShard(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			if (Shard(player.GuideSnatchShardId) == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "NewPlayerPlunderShard: no guided snatch asked");
			if (player.Energy < FightEnergy)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "NewPlayerPlunderShard: not enough energy");
			JsonObject answer = Fight(player, player.GuideSnatchShardId, true, true, new JsonObject());
			player.GuideSnatchShardId = 0;
			return answer;
		}

		/// <summary>
		/// One fight's goods: the energy it takes, its silver and experience, the shard when taken; on a win the draw's
		/// three cards, the first drawn and granted (silver), the others shown (the shard and the energy).
		/// </summary>
		private JsonObject Fight(GameState.Player player, int shardId, bool win, bool taken, JsonObject itemMap)
		{
			int level = Level(player);
			GameGoods.Give(player, GameGoods.Energy, -FightEnergy, itemMap);
			GameGoods.Give(player, GameGoods.Silver, level * SilverPerLevel, itemMap);
			CampaignHandlers.GiveExperience(server.Tables, player, level * ExpPerLevel, itemMap);
			JsonArray showMap = new JsonArray(Goods(GameGoods.Silver, level * SilverPerLevel), Goods(ExpId, level * ExpPerLevel));
			if (taken)
			{
				GameGoods.Give(player, shardId, 1, itemMap);
				showMap.Add(Goods(shardId, 1));
			}
			JsonArray drawList = new JsonArray();
			if (win)
			{
				GameGoods.Give(player, GameGoods.Silver, level * SilverPerLevel, itemMap);
				drawList.Add(Card(GameGoods.Silver, level * SilverPerLevel, true));
				drawList.Add(Card(shardId, 1, false));
				drawList.Add(Card(GameGoods.Energy, FightEnergy, false));
			}
			return new JsonObject { ["code"] = 0, ["showMap"] = showMap, ["drawList"] = drawList, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Ten fights against the robot at once, each won, until the shard is taken or the energy runs short
		/// (SnatchModule.ResponseSnatchTenTimes: num, the fights fought; showMap, the shard when taken; drawList, all
		/// goods the fights gave).
		/// </summary>
		private JsonObject ContinuesPlunder(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			Dictionary<string, string> shard = Shard(shardId);
			if (shard == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ContinuesPlunder: no treasure shard " + shardId);
			if (player.Energy < FightEnergy)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ContinuesPlunder: not enough energy");
			int level = Level(player);
			JsonObject itemMap = new JsonObject();
			int num = 0;
			bool taken = false;
			while (num < ContinuousFights && !taken && player.Energy >= FightEnergy)
			{
				num++;
				taken = Chance(shard, "snatchNPCRate");
				GameGoods.Give(player, GameGoods.Energy, -FightEnergy, itemMap);
				GameGoods.Give(player, GameGoods.Silver, level * SilverPerLevel, itemMap);
				if (taken)
					GameGoods.Give(player, shardId, 1, itemMap);
			}
			CampaignHandlers.GiveExperience(server.Tables, player, num * level * ExpPerLevel, itemMap);
			JsonArray drawList = new JsonArray(Card(GameGoods.Silver, num * level * SilverPerLevel, false), Card(ExpId, num * level * ExpPerLevel, false));
			JsonArray showMap = new JsonArray();
			if (taken)
			{
				drawList.Add(Card(shardId, 1, false));
				showMap.Add(Goods(shardId, 1));
			}
			return new JsonObject { ["code"] = 0, ["num"] = num, ["showMap"] = showMap, ["drawList"] = drawList, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Whether a won fight takes the shard: the row's rate, in percent.
		/// </summary>
		private bool Chance(Dictionary<string, string> shard, string rate)
		{
			string text;
			int percent;
			int.TryParse(shard.TryGetValue(rate, out text) ? text : null, out percent);
			return random.Next(100) < percent;
		}

		private static JsonObject Goods(int id, long num)
		{
			return new JsonObject { ["pid"] = id, ["num"] = num };
		}

		private static JsonObject Card(int id, long num, bool drawn)
		{
			return new JsonObject { ["pid"] = id, ["num"] = num, ["draw"] = drawn };
		}
		#endregion

		#region Composing
		/// <summary>
		/// Composes one of each of the treasure's shards (TalismanPrototype composeID) into the treasure
		/// (SnatchModule.ResponseTalismanShardCompose: shardList, the shards' counts now; code 20113 when one is short;
		/// the treasure in the itemMap's addTalismanList).
		/// </summary>
		private JsonObject TalismanShardCompose(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int talismanId = (int)AccountHandlers.Number(request.Data, "talismanID", 0);
			List<int> shards = Ints(server.Tables.Row("TalismanPrototype", talismanId), "composeID");
			if (shards.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "TalismanShardCompose: treasure " + talismanId + " has no shards");
			JsonArray shardList = new JsonArray();
			if (!shards.TrueForAll(id => GameGoods.Has(player, id, 1)))
			{
				foreach (int id in shards)
					shardList.Add(GearHandlers.ShardEntity(id, Held(player, id)));
				return new JsonObject { ["code"] = CodeShardsShort, ["shardList"] = shardList };
			}
			JsonObject itemMap = new JsonObject();
			foreach (int id in shards)
			{
				// The shards' counts come in shardList, which the client sets; the itemMap's change would come first.
				GameGoods.Give(player, id, -1, new JsonObject());
				shardList.Add(GearHandlers.ShardEntity(id, Held(player, id)));
			}
			GameGoods.Give(player, talismanId, 1, itemMap);
			return new JsonObject { ["code"] = 0, ["shardList"] = shardList, ["itemMap"] = itemMap };
		}

		private static int Held(GameState.Player player, int shardId)
		{
			int held;
			player.TreasureShards.TryGetValue(shardId, out held);
			return held;
		}
		#endregion

		#region Avoiding war
		/// <summary>
		/// Buys avoid-war time, from now or from the end of the time left: payType 1 with one avoid-war prop (the first of
		/// BasePropertyPrototype 1000128's param), 0 with gold (AvoidWarUI and SnatchUI read the effect's endTime and
		/// templateID; the prop or gold spent in the itemMap).
		/// </summary>
		private JsonObject AddRefuseBattle(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long payType = AccountHandlers.Number(request.Data, "payType", -1);
			JsonObject itemMap = new JsonObject();
			bool paid = payType == PayProp ? GameGoods.Give(player, AvoidWarProp(), -1, itemMap)
				: payType == PayGold && GameGoods.Give(player, GameGoods.Gold, -AvoidWarGold, itemMap);
			if (!paid)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "addRefuseBattleHandler: payType " + payType + " not paid");
			player.AvoidWarEndTime = Math.Max(player.AvoidWarEndTime, GameState.Now()) + AvoidWarHours * 3600000L;
			return new JsonObject { ["code"] = 0, ["effect"] = AvoidWarEffect(player), ["itemMap"] = itemMap };
		}

		private int AvoidWarProp()
		{
			return int.Parse(server.Tables.Row("BasePropertyPrototype", AvoidWarPropRow)["param"].Split('=')[0]);
		}

		private static JsonObject AvoidWarEffect(GameState.Player player)
		{
			return new JsonObject { ["endTime"] = player.AvoidWarEndTime, ["templateID"] = AvoidWarTemplate };
		}

		/// <summary>
		/// The data load's block of PlayerEffectModule (playerEffectEntity): the avoid-war time while it lasts.
		/// </summary>
		internal static JsonObject PlayerEffectEntity(GameState.Player player)
		{
			JsonArray effectMap = new JsonArray();
			if (player.AvoidWarEndTime > GameState.Now())
				effectMap.Add(AvoidWarEffect(player));
			return new JsonObject { ["effectMap"] = effectMap };
		}
		#endregion

		private Dictionary<string, string> Shard(int shardId)
		{
			Dictionary<string, string> row = server.Tables.Row("TalismanComposePrototype", shardId);
			return row != null && Ints(row, "talismanID").Exists(id => id != 0) ? row : null;
		}

		private static int Level(GameState.Player player)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			return major == null ? 1 : major.Level;
		}

		private static List<int> Ints(Dictionary<string, string> row, string key)
		{
			List<int> ints = new List<int>();
			string text;
			if (row == null || !row.TryGetValue(key, out text))
				return ints;
			foreach (string part in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
				ints.Add(int.Parse(part));
			return ints;
		}
	}
}
