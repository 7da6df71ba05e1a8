// Stand-in for the game server's requests of the tower and the hidden tower: not a rebuilt server.
// It keeps each player's tower (TowerModule's towerEntity): the floor to fight next and the highest floor ever passed
// (the floors of TowerPrototype in their nextID order, from its first row), the tries (hearts) left and bought, the
// free and paid resets, the clearing of passed floors (a floor each 30 s, as the client counts it down) and the hidden
// floors open (HideTowerPrototype). It settles what the client reports: a floor's fight (won: the row's silver, will
// soul and special reward, the next floor open and a hidden floor of an hour; lost: a heart), a hidden floor's fight
// (5 stamina; won: the special reward of the floor that opened it), clearing and cancelling it, finishing it at once
// (a gold a floor, the count the tower screen shows), resets and hearts bought for the gold of VIPPricePrototype
// (as many as the VIP level permits, VIPPrototype). The changed goods go back in the answer's itemMap.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class TowerHandlers
	{
		public const int ErrorNotOpen = 1501;
		public const int ErrorNoHearts = 1502;
		public const int ErrorClearing = 1503;
		public const int ErrorNoResets = 1504;
		public const int ErrorNoGold = 1505;
		public const int ErrorNoMoreBuys = 1506;
		public const int ErrorNothingToClear = 1507;
		public const int ErrorNoStamina = 1508;

		// Tries after a reset and free resets of a new character (no table names them).
		public const int HeartsAReset = 3;
		public const int FreeResets = 1;
		// A floor's clearing time (TowerModule counts 30000 ms a floor).
		public const long ClearMilliseconds = 30000;
		// How long a hidden floor stays open (no table names it).
		public const long HiddenFloorMilliseconds = 60 * 60 * 1000;
		// The stamina of a hidden floor's fight (TowerHideLayerCell shows 5).
		public const int HiddenFloorStamina = 5;
		// Price ids of VIPPricePrototype and VIP permissions (VIPPrototype): a heart, a paid reset (TowerModule).
		public const int HeartMethodId = 103970;
		public const int ResetMethodId = 103980;

		/// <summary>
		/// A hidden floor open to the player (TowerHideInfo): its id, when it closes (ms), its HideTowerPrototype row and
		/// the tower floor that opened it.
		/// </summary>
		public class HiddenFloor
		{
			public long HideId;
			public long OverTime;
			public int TemplateId;
			public int FloorId;
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public TowerHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.PlayerCreated += OnPlayerCreated;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("getTowerEntity", GetTowerEntity);
			handlers.Add("challenegeTower", ChallenegeTower);
			handlers.Add("challenegeHideTower", ChallenegeHideTower);
			handlers.Add("clearTower", ClearTower);
			handlers.Add("cancelClear", CancelClear);
			handlers.Add("towerQuicklyComplete", TowerQuicklyComplete);
			handlers.Add("resetTower", ResetTower);
			handlers.Add("buyHeartNum", BuyHeartNum);
		}

		/// <summary>
		/// A new character stands at the tower's first floor with its tries and its free reset.
		/// </summary>
		private void OnPlayerCreated(GameState.Player player)
		{
			List<int> floors = Floors(server.Tables);
			player.TowerNowLevel = floors.Count > 0 ? floors[0] : 0;
			player.TowerHearts = HeartsAReset;
			player.TowerFreeResets = FreeResets;
		}

		#region Floors
		/// <summary>
		/// The tower's floors bottom up: TowerPrototype's first row, then each row's nextID.
		/// </summary>
		internal static List<int> Floors(GameTables tables)
		{
			List<int> floors = new List<int>();
			List<Dictionary<string, string>> rows = tables.Rows("TowerPrototype");
			int id = rows.Count > 0 ? int.Parse(rows[0]["pid"]) : 0;
			while (id != 0 && !floors.Contains(id))
			{
				floors.Add(id);
				id = int.Parse(tables.Row("TowerPrototype", id)["nextID"]);
			}
			return floors;
		}

		/// <summary>
		/// How many floors the player has ever passed (the floor number of its highest passed floor, as the board shows it).
		/// </summary>
		internal static int FloorsPassed(GameTables tables, GameState.Player player)
		{
			return Floors(tables).IndexOf(player.TowerPassLevel) + 1;
		}

		/// <summary>
		/// Passes a floor: its silver, will soul and special reward (its showMap entries), and the highest floor passed.
		/// The next floor opens, or the top is reached.
		/// </summary>
		private JsonArray PassFloor(GameState.Player player, JsonObject itemMap)
		{
			List<int> floors = Floors(server.Tables);
			Dictionary<string, string> row = server.Tables.Row("TowerPrototype", player.TowerNowLevel);
			GameGoods.Give(player, GameGoods.Silver, int.Parse(row["coinReward"]), itemMap);
			GameGoods.GiveHeroSoul(player, int.Parse(row["soulReward"]), itemMap);
			JsonArray shown = SpecialReward(player, row, itemMap);
			if (floors.IndexOf(player.TowerNowLevel) > floors.IndexOf(player.TowerPassLevel))
				player.TowerPassLevel = player.TowerNowLevel;
			int next = int.Parse(row["nextID"]);
			if (next == 0)
				player.TowerTopReached = true;
			else
				player.TowerNowLevel = next;
			return shown;
		}

		/// <summary>
		/// Gives a floor's special reward (TowerPrototype specialReward "id=count,..."); its showMap entries.
		/// </summary>
		private static JsonArray SpecialReward(GameState.Player player, Dictionary<string, string> row, JsonObject itemMap)
		{
			JsonArray shown = new JsonArray();
			foreach (string pair in row["specialReward"].Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] goods = pair.Split('=');
				if (GameGoods.Give(player, int.Parse(goods[0]), int.Parse(goods[1]), itemMap))
					shown.Add(new JsonObject { ["pid"] = int.Parse(goods[0]), ["num"] = int.Parse(goods[1]) });
			}
			return shown;
		}

		/// <summary>
		/// The floors a clearing or a quick completion passes: from the floor to fight up to the highest passed one.
		/// </summary>
		private int FloorsToClear(GameState.Player player)
		{
			List<int> floors = Floors(server.Tables);
			if (player.TowerTopReached)
				return 0;
			return Math.Max(0, floors.IndexOf(player.TowerPassLevel) - floors.IndexOf(player.TowerNowLevel) + 1);
		}

		/// <summary>
		/// Passes the floors whose clearing time is over (each with its rewards), ending the clearing after the last.
		/// </summary>
		private void SettleClearing(GameState.Player player, JsonObject itemMap)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			while (player.TowerClearing && player.TowerClearNextTime <= now)
			{
				PassFloor(player, itemMap);
				player.TowerClearNextTime += ClearMilliseconds;
				if (FloorsToClear(player) == 0)
					player.TowerClearing = false;
			}
		}
		#endregion

		#region Answers
		/// <summary>
		/// The tower as TowerEntity.GetTowerEntity reads it (its clearing's end as overTime, the hidden floors still open as
		/// hideList, the resets and hearts the VIP level permits), with the player status (TowerModule.ResponseRefreshTowerEntity)
		/// and the itemMap of what was settled.
		/// </summary>
		private JsonObject TowerAnswer(GameState.Player player, JsonObject itemMap)
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			player.HiddenFloors.RemoveAll(h => h.OverTime < now);
			JsonArray hideList = new JsonArray();
			foreach (HiddenFloor hidden in player.HiddenFloors)
				hideList.Add(new JsonObject { ["hideID"] = hidden.HideId, ["overTime"] = hidden.OverTime, ["templateID"] = hidden.TemplateId });
			long overTime = player.TowerClearing ? player.TowerClearNextTime + (FloorsToClear(player) - 1) * ClearMilliseconds : 0;
			JsonObject answer = new JsonObject
			{
				["towerEntity"] = new JsonObject
				{
					["nowLevel"] = player.TowerNowLevel, ["passLevel"] = player.TowerPassLevel, ["heartNum"] = player.TowerHearts,
					["freeResetNum"] = player.TowerFreeResets, ["payResetNum"] = player.TowerPayResets,
					["maxPayResetNum"] = CampaignHandlers.VipPermission(server.Tables, player, ResetMethodId), ["overTime"] = overTime,
					["lock"] = player.TowerTopReached, ["clear"] = player.TowerClearing, ["heartBuyNum"] = player.TowerHeartBuys,
					["maxHeartBuyNum"] = CampaignHandlers.VipPermission(server.Tables, player, HeartMethodId), ["hideList"] = hideList,
				},
				["playerStatusEntity"] = AccountHandlers.PlayerStatusEntity(server.Tables, player),
			};
			if (itemMap.Count > 0)
				answer["itemMap"] = itemMap;
			return answer;
		}
		#endregion

		#region Requests
		/// <summary>
		/// The player's tower (TowerModule.ResponseRefreshTowerEntity), the floors cleared meanwhile passed.
		/// </summary>
		private JsonObject GetTowerEntity(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			SettleClearing(player, itemMap);
			return TowerAnswer(player, itemMap);
		}

		/// <summary>
		/// A floor's fight (TowerModule.ChallenegeTower, sent by TowerScene as the battle starts with the result the client
		/// computed against the floor's target: win). Won: the floor is passed with its rewards and opens a hidden floor
		/// (HideTowerPrototype's rows in turn by floor); lost: a heart is gone. The answer's showMap is what
		/// TowerModule.ResponseGetTowerEntity reads for the result screen.
		/// </summary>
		private JsonObject ChallenegeTower(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			SettleClearing(player, itemMap);
			if (player.TowerTopReached)
				return AccountHandlers.Error(ErrorNotOpen, "challenegeTower: the top floor is passed, reset the tower");
			if (player.TowerClearing)
				return AccountHandlers.Error(ErrorClearing, "challenegeTower: the tower is being cleared");
			if (player.TowerHearts <= 0)
				return AccountHandlers.Error(ErrorNoHearts, "challenegeTower: no tries left");
			JsonArray shown = new JsonArray();
			if (AccountHandlers.Text(request.Data, "win") == "true")
			{
				int floor = player.TowerNowLevel;
				shown = PassFloor(player, itemMap);
				List<Dictionary<string, string>> hidden = server.Tables.Rows("HideTowerPrototype");
				if (hidden.Count > 0)
				{
					player.HiddenFloors.Add(new HiddenFloor
					{
						HideId = player.NextHiddenFloorId++,
						OverTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + HiddenFloorMilliseconds,
						TemplateId = int.Parse(hidden[Floors(server.Tables).IndexOf(floor) % hidden.Count]["pid"]),
						FloorId = floor,
					});
				}
			}
			else
			{
				player.TowerHearts--;
			}
			JsonObject answer = new JsonObject { ["showMap"] = shown };
			if (itemMap.Count > 0)
				answer["itemMap"] = itemMap;
			return answer;
		}

		/// <summary>
		/// A hidden floor's fight (TowerModule.ChallenegeHideTower: hideID, win) for its stamina. Won: the floor closes and
		/// gives the special reward of the tower floor that opened it (showMap, TowerModule.ResponseChallenegeHideTower).
		/// </summary>
		private JsonObject ChallenegeHideTower(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long hideId = AccountHandlers.Number(request.Data, "hideID", 0);
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			HiddenFloor hidden = player.HiddenFloors.Find(h => h.HideId == hideId && h.OverTime >= now);
			if (hidden == null)
				return AccountHandlers.Error(ErrorNotOpen, "challenegeHideTower: hidden floor " + hideId + " is not open");
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Vitatly, -HiddenFloorStamina, itemMap))
				return AccountHandlers.Error(ErrorNoStamina, "challenegeHideTower: " + HiddenFloorStamina + " stamina needed");
			JsonArray shown = new JsonArray();
			if (AccountHandlers.Text(request.Data, "win") == "true")
			{
				player.HiddenFloors.Remove(hidden);
				shown = SpecialReward(player, server.Tables.Row("TowerPrototype", hidden.FloorId), itemMap);
			}
			return new JsonObject { ["showMap"] = shown, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Starts clearing the passed floors from the floor to fight (TowerUI's mop-up button): one each 30 s.
		/// </summary>
		private JsonObject ClearTower(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			SettleClearing(player, itemMap);
			if (player.TowerClearing)
				return AccountHandlers.Error(ErrorClearing, "clearTower: the tower is being cleared");
			if (FloorsToClear(player) == 0)
				return AccountHandlers.Error(ErrorNothingToClear, "clearTower: no passed floor to clear");
			player.TowerClearing = true;
			player.TowerClearNextTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClearMilliseconds;
			return TowerAnswer(player, itemMap);
		}

		/// <summary>
		/// Stops the clearing (TowerUI's cancel button); the floors whose time is over stay passed.
		/// </summary>
		private JsonObject CancelClear(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			SettleClearing(player, itemMap);
			player.TowerClearing = false;
			return TowerAnswer(player, itemMap);
		}

		/// <summary>
		/// Passes at once the floors up to the highest passed one (TowerUI's fast-end button), a gold a floor: the count
		/// that the screen's label_FastEndGold shows in its question.
		/// </summary>
		private JsonObject TowerQuicklyComplete(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			SettleClearing(player, itemMap);
			int floors = FloorsToClear(player);
			if (floors == 0)
				return AccountHandlers.Error(ErrorNothingToClear, "towerQuicklyComplete: no passed floor to clear");
			if (!GameGoods.Give(player, GameGoods.Gold, -floors, itemMap))
				return AccountHandlers.Error(ErrorNoGold, "towerQuicklyComplete: " + floors + " gold needed");
			player.TowerClearing = false;
			for (int i = 0; i < floors; i++)
				PassFloor(player, itemMap);
			return TowerAnswer(player, itemMap);
		}

		/// <summary>
		/// Back to the first floor with full tries (TowerUI's reset button): a free reset, else a paid one at the gold
		/// TowerUI shows (VIPPricePrototype of ResetMethodId), as many as the VIP level permits.
		/// </summary>
		private JsonObject ResetTower(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			SettleClearing(player, itemMap);
			List<int> floors = Floors(server.Tables);
			if (player.TowerNowLevel == floors[0] && !player.TowerTopReached)
				return AccountHandlers.Error(ErrorNotOpen, "resetTower: the tower is at its first floor");
			if (player.TowerFreeResets > 0)
			{
				player.TowerFreeResets--;
			}
			else
			{
				if (player.TowerPayResets >= CampaignHandlers.VipPermission(server.Tables, player, ResetMethodId))
					return AccountHandlers.Error(ErrorNoResets, "resetTower: no resets left today");
				int gold = CampaignHandlers.VipPrice(server.Tables, ResetMethodId, player.TowerPayResets + 1);
				if (!GameGoods.Give(player, GameGoods.Gold, -gold, itemMap))
					return AccountHandlers.Error(ErrorNoGold, "resetTower: " + gold + " gold needed");
				player.TowerPayResets++;
			}
			player.TowerNowLevel = floors[0];
			player.TowerTopReached = false;
			player.TowerClearing = false;
			player.TowerHearts = HeartsAReset;
			return TowerAnswer(player, itemMap);
		}

		/// <summary>
		/// Buys a try (TowerUIControl's question when none is left) at the gold it shows (VIPPricePrototype of
		/// HeartMethodId), as many as the VIP level permits.
		/// </summary>
		private JsonObject BuyHeartNum(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			SettleClearing(player, itemMap);
			if (player.TowerHeartBuys >= CampaignHandlers.VipPermission(server.Tables, player, HeartMethodId))
				return AccountHandlers.Error(ErrorNoMoreBuys, "buyHeartNum: no more tries to buy today");
			int gold = CampaignHandlers.VipPrice(server.Tables, HeartMethodId, player.TowerHeartBuys + 1);
			if (!GameGoods.Give(player, GameGoods.Gold, -gold, itemMap))
				return AccountHandlers.Error(ErrorNoGold, "buyHeartNum: " + gold + " gold needed");
			player.TowerHeartBuys++;
			player.TowerHearts++;
			return TowerAnswer(player, itemMap);
		}
		#endregion
	}
}
