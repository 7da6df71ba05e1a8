// Stand-in for the game server's requests of welfare and festivals: not a rebuilt server.
// It answers the welfare data (welfareAll: the kinds open, the login days, the month's sign-in, the online reward, the
// monkey's rescue, the rewards claimed) and grants each welfare reward once, from its row of the client's tables, once
// reached (eventLevel: the major hero's level; eventLogin: the days logged in; eventMonth: this month's days logged
// in; eventOnline: the next online reward of the day). It answers the festival that runs (festivalActive) with its
// pages' data, fires the firecrackers and likes the stand-in gives each day (FESTIVAL_FIRECRACKER, FESTIVAL_DIANZAN),
// and grants a recharge tier or a gift box only from what a paid recharge brought (FESTIVAL_CHONGZHIJIAMA,
// FESTIVAL_WUYICHONGZHIJIAMA, FESTIVAL_EXCHANGEDIAMOND, FESTIVAL_EXCHANGEFOOLDAYMAGICBOX): the stand-in's billing
// pays nothing, so only a test gives them.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class WelfareHandlers
	{
		public const int ErrorUnknownReward = 40;
		public const int ErrorNotReached = 41;
		public const int ErrorClaimed = 42;
		public const int ErrorNoFestival = 43;

		// Firecrackers (or likes) of each kind a player may fire a day, all free: the tables hold no counts and no
		// prices, so the stand-in gives ten (one ten-firing) of each.
		public const int FiresADay = 10;

		// The gift boxes: the recharged gold one box takes and the prizes it gives
		// (OfficialFestivalDiamondGiftBoxUI, OfficialFestivalTrickyMagicBoxUI).
		private static readonly int[] DiamondBox = { 1314, 25 };
		private static readonly int[] MagicBox = { 2222, 22 };

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public WelfareHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["welfareAll"] = WelfareAll;
			handlers["eventLevel"] = EventLevel;
			handlers["eventLogin"] = EventLogin;
			handlers["eventMonth"] = EventMonth;
			handlers["eventOnline"] = EventOnline;
			handlers["festivalActive"] = FestivalActive;
			handlers["FESTIVAL_FIRECRACKER"] = request => Fire(request, 1106003);
			handlers["FESTIVAL_DIANZAN"] = request => Fire(request, 1106010);
			handlers["FESTIVAL_CHONGZHIJIAMA"] = ChargeReward;
			handlers["FESTIVAL_WUYICHONGZHIJIAMA"] = ChargeReward;
			handlers["FESTIVAL_EXCHANGEDIAMOND"] = request => GiftBox(request, 1106006, DiamondBox);
			handlers["FESTIVAL_EXCHANGEFOOLDAYMAGICBOX"] = request => GiftBox(request, 1106013, MagicBox);
		}

		#region Welfare (OfficialWelfareModule and its screens)
		/// <summary>
		/// The welfare kinds open (EnumOfficialWelfareType names) and their data, as OfficialWelfareModule.
		/// LoadAllOfficialWelfareData reads it: the days logged in (this request comes with each login, so today
		/// counts), this month's sign-in, the online reward claimed today, the level, login and sign-in rewards
		/// claimed.
		/// </summary>
		private JsonObject WelfareAll(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			player.LoginDays.Add(DateTime.UtcNow.ToString("yyyy-MM-dd"));
			return new JsonObject
			{
				["welfare"] = new JsonArray("login", "level", "month", "online"),
				["login"] = LoginEntity(player),
				["level"] = new JsonObject { ["rewardList"] = Ids(player.LevelRewards) },
				["month"] = MonthEntity(player),
				["online"] = new JsonObject { ["rewardID"] = OnlineReward(player) },
				["rescueSun"] = new JsonObject
				{
					["overTime"] = player.RescueOverTime, ["get"] = player.RescueGet, ["getCloud"] = player.RescueGetCloud,
				},
			};
		}

		/// <summary>
		/// Claims a level reward (rewardID: LevelRewardPrototype) once the major hero reaches its level
		/// (OfficialWelfareLevelUI.ResponseGetOfficialWelfareLevelData: level).
		/// </summary>
		private JsonObject EventLevel(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "rewardID", 0);
			Dictionary<string, string> row = server.Tables.Row("LevelRewardPrototype", pid);
			if (row == null)
				return AccountHandlers.Error(ErrorUnknownReward, "no level reward " + pid);
			if (player.LevelRewards.Contains(pid))
				return AccountHandlers.Error(ErrorClaimed, "the level reward " + pid + " was claimed");
			if (TaskHandlers.MajorLevel(player) < GameTables.Int(row, "level"))
				return AccountHandlers.Error(ErrorNotReached, "the level reward " + pid + " needs level " + GameTables.Int(row, "level"));
			player.LevelRewards.Add(pid);
			JsonObject answer = new JsonObject { ["level"] = new JsonObject { ["rewardList"] = Ids(player.LevelRewards) } };
			Grant(player, GameTables.Pairs(row, "reward"), 1, answer);
			return answer;
		}

		/// <summary>
		/// Claims a login reward (rewardID: LoginRewardPrototype) once the player logged in on its number of days
		/// (OfficialWelfareLoginUI.ResponseGetOfficialWelfareLoginData: login).
		/// </summary>
		private JsonObject EventLogin(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "rewardID", 0);
			Dictionary<string, string> row = server.Tables.Row("LoginRewardPrototype", pid);
			if (row == null)
				return AccountHandlers.Error(ErrorUnknownReward, "no login reward " + pid);
			if (player.LoginRewards.Contains(pid))
				return AccountHandlers.Error(ErrorClaimed, "the login reward " + pid + " was claimed");
			if (player.LoginDays.Count < GameTables.Int(row, "days"))
				return AccountHandlers.Error(ErrorNotReached, "the login reward " + pid + " needs " + GameTables.Int(row, "days") + " days");
			player.LoginRewards.Add(pid);
			JsonObject answer = new JsonObject { ["login"] = LoginEntity(player) };
			Grant(player, GameTables.Pairs(row, "reward"), 1, answer);
			return answer;
		}

		/// <summary>
		/// Claims a sign-in reward of this month (rewardID: MonthRewardPrototype) once the player logged in on its
		/// number of days this month (OfficialWelfareSignUI.ResponseGetOfficialWelfareMonthData: month).
		/// </summary>
		private JsonObject EventMonth(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "rewardID", 0);
			Dictionary<string, string> row = server.Tables.Row("MonthRewardPrototype", pid);
			if (row == null || GameTables.Int(row, "month") != DateTime.UtcNow.Month)
				return AccountHandlers.Error(ErrorUnknownReward, "no sign-in reward " + pid + " this month");
			MonthEntity(player);
			if (player.SignRewards.Contains(pid))
				return AccountHandlers.Error(ErrorClaimed, "the sign-in reward " + pid + " was claimed");
			if (MonthLoginDays(player) < GameTables.Int(row, "days"))
				return AccountHandlers.Error(ErrorNotReached, "the sign-in reward " + pid + " needs " + GameTables.Int(row, "days") + " days this month");
			player.SignRewards.Add(pid);
			JsonObject answer = new JsonObject { ["month"] = MonthEntity(player) };
			Grant(player, GameTables.Pairs(row, "reward"), 1, answer);
			return answer;
		}

		/// <summary>
		/// Claims the day's next online reward (rewardID: OnlineTimeRewardPrototype, the first row first, then each
		/// row's nextID), whose time the client counts (OfficialWelfareOnLineUI.ResponseGetOfficialWelfareOnLineData:
		/// online).
		/// </summary>
		private JsonObject EventOnline(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "rewardID", 0);
			Dictionary<string, string> row = server.Tables.Row("OnlineTimeRewardPrototype", pid);
			if (row == null)
				return AccountHandlers.Error(ErrorUnknownReward, "no online reward " + pid);
			int last = OnlineReward(player);
			List<Dictionary<string, string>> rows = server.Tables.Rows("OnlineTimeRewardPrototype");
			int next = last == 0 ? GameTables.Int(rows[0], "pid") : GameTables.Int(server.Tables.Row("OnlineTimeRewardPrototype", last), "nextID");
			if (pid != next)
				return AccountHandlers.Error(ErrorClaimed, "the online reward due today is " + next + ", not " + pid);
			player.OnlineDay = DateTime.UtcNow.ToString("yyyy-MM-dd");
			player.OnlineReward = pid;
			JsonObject answer = new JsonObject { ["online"] = new JsonObject { ["rewardID"] = pid } };
			Grant(player, GameTables.Pairs(row, "reward"), 1, answer);
			return answer;
		}

		private static JsonObject LoginEntity(GameState.Player player)
		{
			return new JsonObject { ["loginNum"] = player.LoginDays.Count, ["rewardList"] = Ids(player.LoginRewards) };
		}

		/// <summary>
		/// This month's sign-in (OfficialWelfareMonthData): the days logged in, the rewards claimed and those that
		/// these days reach; the rewards of an earlier month are dropped.
		/// </summary>
		private JsonObject MonthEntity(GameState.Player player)
		{
			DateTime today = DateTime.UtcNow;
			if (player.SignMonth != today.ToString("yyyy-MM"))
			{
				player.SignMonth = today.ToString("yyyy-MM");
				player.SignRewards.Clear();
			}
			int loginNum = MonthLoginDays(player);
			int reached = 0;
			foreach (Dictionary<string, string> row in server.Tables.Rows("MonthRewardPrototype"))
			{
				if (GameTables.Int(row, "month") == today.Month && GameTables.Int(row, "days") <= loginNum)
					reached++;
			}
			return new JsonObject
			{
				["month"] = today.Month, ["loginNum"] = loginNum, ["currentMonthRewardNum"] = player.SignRewards.Count,
				["currentMonthTotalNum"] = reached, ["rewardList"] = Ids(player.SignRewards),
			};
		}

		private static int MonthLoginDays(GameState.Player player)
		{
			string month = DateTime.UtcNow.ToString("yyyy-MM-");
			int days = 0;
			foreach (string day in player.LoginDays)
			{
				if (day.StartsWith(month, StringComparison.Ordinal))
					days++;
			}
			return days;
		}

		/// <summary>
		/// The online reward claimed last today, 0 none (the online rewards begin anew each day).
		/// </summary>
		private static int OnlineReward(GameState.Player player)
		{
			return player.OnlineDay == DateTime.UtcNow.ToString("yyyy-MM-dd") ? player.OnlineReward : 0;
		}
		#endregion

		#region Festivals (OfficialFestivalModule and the festival pages)
		/// <summary>
		/// The festival the server runs, while it runs, and its pages' data (OfficialFestivalModule.
		/// ResponseGetFestivalInfo: festivalType 0 is none).
		/// </summary>
		private JsonObject FestivalActive(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return FestivalEntity(player);
		}

		/// <summary>
		/// Fires firecrackers (FESTIVAL_FIRECRACKER, the spring festival's) or gives likes (FESTIVAL_DIANZAN, labour
		/// day's): type (EnumOfficialFestivalFirecracker) one or ten copper or gold ones of the day's; each gives the
		/// first prize of the lowest tier of its page's row (FestivalActiveDetailPrototype threeContents, the prizes
		/// HuangLingTanBaoUI shows). OfficialFestivalModule.ResponseFangBianPao reads the festival's data and showMap.
		/// </summary>
		private JsonObject Fire(GameServer.Request request, int page)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Dictionary<string, string> row = server.Tables.Row("FestivalActiveDetailPrototype", page);
			if (!Running() || GameTables.Int(row, "festivalID") != state.FestivalId)
				return AccountHandlers.Error(ErrorNoFestival, request.Name + ": its festival does not run");
			int type = (int)AccountHandlers.Number(request.Data, "type", -1);
			if (type < 0 || type > 3)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no firecracker of type " + type);
			int count = type == 1 || type == 3 ? 10 : 1;
			Festival(player);
			if ((type < 2 ? player.CopperFires : player.GoldFires) < count)
				return AccountHandlers.Error(ErrorNotReached, "fewer than " + count + " left today");
			if (type < 2)
				player.CopperFires -= count;
			else
				player.GoldFires -= count;
			JsonObject answer = FestivalEntity(player);
			Grant(player, First(row, "threeContents"), count, answer);
			return answer;
		}

		/// <summary>
		/// Claims a recharge tier (pid: SpringChargePrototype) of the spring festival or labour day once the
		/// recharge paid in the festival reaches it: its gold (OfficialFestivalModule.ResponseChongZhiJiaMa).
		/// </summary>
		private JsonObject ChargeReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
			Dictionary<string, string> row = server.Tables.Row("SpringChargePrototype", pid);
			if (row == null)
				return AccountHandlers.Error(ErrorUnknownReward, "no recharge tier " + pid);
			if (!Running() || (state.FestivalId != 1105001 && state.FestivalId != 1105005))
				return AccountHandlers.Error(ErrorNoFestival, "no festival with recharge tiers runs");
			Festival(player);
			if (player.FestivalPayRewards.Contains(pid))
				return AccountHandlers.Error(ErrorClaimed, "the recharge tier " + pid + " was claimed");
			if (player.FestivalPay < GameTables.Int(row, "charge"))
				return AccountHandlers.Error(ErrorNotReached, "the recharge tier " + pid + " needs " + GameTables.Int(row, "charge") + " paid");
			player.FestivalPayRewards.Add(pid);
			JsonObject answer = FestivalEntity(player);
			Grant(player, new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(GameGoods.Gold, GameTables.Int(row, "gold")) }, 1, answer);
			return answer;
		}

		/// <summary>
		/// Opens the gift boxes that the recharged gold not yet exchanged fills (Valentine's diamond box, April
		/// fools' magic box): box[1] prizes a box, each the first prize of the lowest tier of its page's row
		/// (OfficialFestivalModule.ResponseZuanShiLihe, ResponseTrickyMagicBox).
		/// </summary>
		private JsonObject GiftBox(GameServer.Request request, int page, int[] box)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Dictionary<string, string> row = server.Tables.Row("FestivalActiveDetailPrototype", page);
			if (!Running() || GameTables.Int(row, "festivalID") != state.FestivalId)
				return AccountHandlers.Error(ErrorNoFestival, request.Name + ": its festival does not run");
			Festival(player);
			long boxes = player.FestivalGold / box[0];
			if (boxes == 0)
				return AccountHandlers.Error(ErrorNotReached, "a box needs " + box[0] + " gold recharged");
			player.FestivalGold -= boxes * box[0];
			JsonObject answer = FestivalEntity(player);
			Grant(player, First(row, "threeContents"), (int)boxes * box[1], answer);
			return answer;
		}

		private bool Running()
		{
			long now = GameState.Now();
			return state.FestivalId != 0 && now >= state.FestivalStartTime && now < state.FestivalEndTime;
		}

		/// <summary>
		/// The player's values of the festival that runs: those of an earlier festival dropped, the day's
		/// firecrackers given on its first request of a day.
		/// </summary>
		private void Festival(GameState.Player player)
		{
			string festival = state.FestivalId + ":" + state.FestivalStartTime;
			if (player.Festival != festival)
			{
				player.Festival = festival;
				player.FestivalPay = 0;
				player.FestivalPayRewards.Clear();
				player.FestivalGold = 0;
				player.FestivalGoldAll = 0;
				player.FestivalDrawGold = 0;
				player.FireDay = string.Empty;
			}
			string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
			if (player.FireDay != today)
			{
				player.FireDay = today;
				player.CopperFires = FiresADay;
				player.GoldFires = FiresADay;
			}
		}

		/// <summary>
		/// The festival that runs and the player's data of its pages, as OfficialFestivalModule.LoadFestivalData
		/// reads them: the recharge tiers and the firecrackers (spring festival, labour day), the gold recharged and
		/// spent on recruiting (Valentine's, April fools').
		/// </summary>
		private JsonObject FestivalEntity(GameState.Player player)
		{
			if (!Running())
				return new JsonObject { ["festivalType"] = 0 };
			Festival(player);
			JsonObject festival = new JsonObject
			{
				["festivalType"] = state.FestivalId, ["startTime"] = state.FestivalStartTime, ["endTime"] = state.FestivalEndTime,
			};
			switch (state.FestivalId)
			{
				case 1105001:
				case 1105005:
					festival["congZhi"] = new JsonObject { ["payTotal"] = player.FestivalPay, ["rewardList"] = Ids(player.FestivalPayRewards) };
					festival["fangBianPao"] = new JsonObject
					{
						["redFreeCount"] = player.CopperFires, ["redMaxCount"] = player.CopperFires,
						["goldFreeCount"] = player.GoldFires, ["goldMaxCount"] = player.GoldFires,
					};
					break;
				case 1105002:
				case 1105004:
					festival["qingRenJie"] = new JsonObject
					{
						["goldNum"] = player.FestivalGold, ["drawGoldNum"] = player.FestivalDrawGold, ["allGoldNum"] = player.FestivalGoldAll,
					};
					break;
			}
			return festival;
		}
		#endregion

		#region Rows and goods
		private static List<KeyValuePair<int, int>> First(Dictionary<string, string> row, string key)
		{
			List<KeyValuePair<int, int>> pairs = GameTables.Pairs(row, key);
			if (pairs.Count > 1)
				pairs.RemoveRange(1, pairs.Count - 1);
			return pairs;
		}

		/// <summary>
		/// Gives the goods times times through GameGoods, and puts in the answer the itemMap the client's filtration
		/// classes apply and the showMap that Utilities.DecodeShowItemList reads.
		/// </summary>
		private static void Grant(GameState.Player player, List<KeyValuePair<int, int>> goods, int times, JsonObject answer)
		{
			JsonObject itemMap = new JsonObject();
			JsonArray showMap = new JsonArray();
			foreach (KeyValuePair<int, int> item in goods)
			{
				if (GameGoods.Give(player, item.Key, (long)item.Value * times, itemMap))
					showMap.Add(new JsonObject { ["pid"] = item.Key, ["num"] = item.Value * times });
			}
			answer["itemMap"] = itemMap;
			answer["showMap"] = showMap;
		}

		private static JsonArray Ids(IEnumerable<int> ids)
		{
			JsonArray array = new JsonArray();
			foreach (int id in ids)
				array.Add(id);
			return array;
		}
		#endregion
	}
}
