// Stand-in for the game server's requests of the official events: not a rebuilt server.
// The events that run are the rows of the client's ActivePrototype (the first-recharge event first), each open from
// yesterday for a week. Their content comes from the client's tables where they hold it (ChargeGiftPrototype,
// ConsumeGiftPrototype, ChargeActivePrototype, ExchangePrototype, GravePrototype, LimitHeroPrototype,
// VIPDailyRewardPrototype, VIPGrowthPrototype, VIPPrototype); where they don't (prices, counts, the prizes of the
// draws and shops), the stand-in takes small numbers and the props the tables name. A reward is granted once (daily
// ones once a day, UTC) with GameGoods, never gold (only a paid purchase grants it); gold the events take counts as
// spent for the expense events and the points draw. What needs a payment (pay rewards, daily pay, the pay draw and
// login pay reward, the month card, VIP gifts above the player's VIP level, gold explorations) is refused: nothing is
// ever paid here (billing answers unpaid).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class EventHandlers
	{
		public const int ErrorEventRule = 70;
		public const int ErrorNotEnough = 71;

		// The events' ActivePrototype ids (EnumOfficialEventsType).
		public const int TimeLimitEventId = 10810001;
		public const int FirstChargeEventId = 10810002;
		public const int ShopEventId = 10810003;
		public const int ChickenEventId = 10810004;
		public const int WarKingEventId = 10810011;
		public const int ExploreEventId = 10810015;
		public const int MonthCardEventId = 10810016;
		public const int TraderEventId = 10810017;
		public const int PayEventId = 10810018;
		public const int DrawPayEventId = 10810019;
		public const int DrawIntegralEventId = 10810020;
		public const int LimitShopEventId = 10810021;
		public const int LoginEventId = 10810022;
		public const int VipShopEventId = 10810023;
		public const int ExchangeEventId = 10810024;
		public const int DailyRechargeEventId = 10810025;
		public const int DailyCostEventId = 10810026;
		public const int LuckyDrawEventId = 10810027;
		public const int WelfareEventId = 10810028;
		public const int MammonEventId = 10810029;
		public const int ExpenseEventId = 10810030;
		public const int VipDailyEventId = 10810031;
		public const int VipGrowEventId = 10810032;
		// The keys under which the lucky draw's and the fortune gifts' answers carry their data (OfficialEventsLuckRewardUI,
		// OfficialEventsMammonUI).
		public const string LuckyDrawKey = "109539";
		public const string MammonKey = "109538";

		// The stand-in's own terms, which no table holds.
		public const int EventDays = 8;
		public const int ChickenVitatly = 30;
		public const int LuckyDrawGold = 20;
		public const int LuckyDrawMax = 10;
		public const long MammonSilver = 1000;
		public const long MammonGold = 20;
		public const int MammonTimes = 3;
		public const long MammonWaitSeconds = 600;
		public const long TimeLimitGold = 200;
		public const int TimeLimitScore = 10;
		public const int IntegralPerDraw = 10;
		public const int IntegralMax = 1000;
		public const long ShopSilver = 1000;
		public const long ShopRefreshGold = 20;
		public const int ShopRefreshItem = 101731;
		public const long TraderGold = 50;
		public const long TraderRefreshGold = 100;
		public const long LimitShopGold = 50;
		public const int LimitShopNum = 5;
		public const long VipShopGold = 30;
		public const long ExchangeRefreshGold = 20;
		public const int LoginDays = 7;
		public const long LoginSilver = 1000;
		public const long WelfareSilver = 2000;
		public const int WelfareVipLevel = 1;
		public const int WelfareVipProps = 2;

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public EventHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["eventAll"] = EventAll;
			handlers["eventChicken"] = EventChicken;
			handlers["eventGetLuckyDrawData"] = EventGetLuckyDrawData;
			handlers["eventLuckyDraw"] = EventLuckyDraw;
			handlers["eventFortunaGifts"] = EventFortunaGifts;
			handlers["TimeLimitDrawHero"] = TimeLimitDrawHero;
			handlers["TimeLimitScoreList"] = TimeLimitScoreList;
			handlers["drawIntegral"] = DrawIntegral;
			handlers["eventGetDrawPayData"] = EventGetDrawPayData;
			handlers["drawPay"] = DrawPay;
			handlers["shop"] = Shop;
			handlers["trader"] = Trader;
			handlers["LimitShopGoodsList"] = LimitShopGoodsList;
			handlers["LimitShopBuy"] = LimitShopBuy;
			handlers["EventVipAgioShop"] = EventVipAgioShop;
			handlers["exchange"] = Exchange;
			handlers["explore"] = Explore;
			handlers["eventGetExpenseData"] = EventGetExpenseData;
			handlers["consume"] = Consume;
			handlers["eventGetPayData"] = EventGetPayData;
			handlers["EventDailyExpenseInit"] = EventDailyExpenseInit;
			handlers["EventDailyExpenseGetReward"] = EventDailyExpenseGetReward;
			handlers["EventPayEveryDayInit"] = EventPayEveryDayInit;
			handlers["EventPayEveryDayGetReward"] = EventPayEveryDayGetReward;
			handlers["DailyLoginPayInit"] = DailyLoginPayInit;
			handlers["GetLoginReward"] = GetLoginReward;
			handlers["GetPayReward"] = GetPayReward;
			handlers["EVENT_MONTH_CARD_REWARD"] = MonthCardReward;
			handlers["vipDaily"] = VipDaily;
			handlers["vipGrow"] = VipGrow;
			handlers["eventGetUniversalVerfareData"] = EventGetUniversalVerfareData;
			handlers["eventUniversalVerfare"] = EventUniversalVerfare;
		}

		#region The events running
		/// <summary>
		/// The events running, in order, and their data by id (OfficialEventsModule.LoadAllOfficialEventsData): the
		/// rows of ActivePrototype whose screen exists (typeID), the first-recharge event first; the data of each
		/// event whose screen reads the module (the others ask for theirs when they open).
		/// </summary>
		private JsonObject EventAll(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray order = new JsonArray();
			if (Running(FirstChargeEventId))
				order.Add(FirstChargeEventId);
			foreach (Dictionary<string, string> row in server.Tables.Rows("ActivePrototype"))
			{
				if (GameTables.Int(row, "pid") != FirstChargeEventId && GameTables.Int(row, "typeID") > 0)
					order.Add(GameTables.Int(row, "pid"));
			}
			JsonObject events = new JsonObject();
			events[TimeLimitEventId.ToString()] = TimeLimitData(player);
			events[ShopEventId.ToString()] = ShopData(player, "shop", ShopSilver, GameGoods.Silver, ShopFreeRefreshes(player), SecondsTo(Tomorrow()));
			events[ChickenEventId.ToString()] = ChickenData(player);
			events[WarKingEventId.ToString()] = new JsonObject
			{
				["name"] = "Power king", ["desc"] = "The strongest of the server", ["contents"] = "1st#" + Props()[0] + "=2;2nd to 10th#" + Props()[0] + "=1",
				["startTime"] = EventStart(), ["endTime"] = EventEnd(),
			};
			events[ExploreEventId.ToString()] = ExploreData(player);
			events[MonthCardEventId.ToString()] = new JsonObject { ["stat"] = 0, ["days"] = 0, ["receive"] = 0 };
			events[TraderEventId.ToString()] = ShopData(player, "trader", TraderGold, GameGoods.Gold, 0, SecondsTo(EventEnd()));
			events[PayEventId.ToString()] = PaidData();
			events[DrawPayEventId.ToString()] = PaidData();
			events[DrawIntegralEventId.ToString()] = IntegralData(player);
			events[LimitShopEventId.ToString()] = Times(new JsonObject());
			events[VipShopEventId.ToString()] = Times(new JsonObject());
			events[ExchangeEventId.ToString()] = ExchangeData(player);
			events[MammonEventId.ToString()] = MammonData(player);
			events[ExpenseEventId.ToString()] = ExpenseData(player);
			events[VipDailyEventId.ToString()] = new JsonObject { ["isReward"] = Count(player, "vipDaily:" + Today()) > 0 };
			events[VipGrowEventId.ToString()] = VipGrowData(player);
			return new JsonObject { ["order"] = order, ["events"] = events };
		}

		private bool Running(int eventId)
		{
			return GameTables.Int(server.Tables.Row("ActivePrototype", eventId), "typeID") > 0;
		}

		/// <summary>
		/// A refusal by the event's terms (claimed, not reached, not due, none left), or of a request naming nothing the
		/// event holds.
		/// </summary>
		private static JsonObject Refused(GameServer.Request request, string why)
		{
			return AccountHandlers.Error(ErrorEventRule, request.Name + ": " + why);
		}

		/// <summary>
		/// The refusal of what needs a payment: nothing is ever paid here.
		/// </summary>
		private static JsonObject Unpaid(GameServer.Request request, string what)
		{
			return AccountHandlers.Error(AccountHandlers.ErrorUnpaid, request.Name + ": " + what + " needs a payment, and nothing was paid");
		}

		private static JsonObject NotEnough(GameServer.Request request, int id)
		{
			return AccountHandlers.Error(ErrorNotEnough, request.Name + ": not enough of " + id);
		}
		#endregion

		#region Draws: chicken, lucky draw, fortune gifts, time-limited heroes, points draw, pay draw
		private JsonObject ChickenData(GameState.Player player)
		{
			return new JsonObject
			{
				["first"] = Count(player, "chicken:first:" + Today()) > 0, ["second"] = Count(player, "chicken:second:" + Today()) > 0,
			};
		}

		/// <summary>
		/// A meal (OfficialEventsChickenUI, read by LoadOfficialEventsChickenData under the event's id): today's first
		/// meal not eaten yet gives vitality; the screen offers it at lunch and at dinner.
		/// </summary>
		private JsonObject EventChicken(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string meal = Count(player, "chicken:first:" + Today()) == 0 ? "first" : Count(player, "chicken:second:" + Today()) == 0 ? "second" : null;
			if (meal == null)
				return Refused(request, "both meals of today are eaten");
			Add(player, "chicken:" + meal + ":" + Today(), 1);
			JsonObject answer = new JsonObject { [ChickenEventId.ToString()] = ChickenData(player) };
			Grant(player, GameGoods.Vitatly, ChickenVitatly, answer);
			return answer;
		}

		private JsonObject LuckyDrawData(GameState.Player player)
		{
			return new JsonObject
			{
				["drawNum"] = Count(player, "lucky:gold:" + Today()), ["overplus"] = 1 - Count(player, "lucky:free:" + Today()),
			};
		}

		/// <summary>
		/// The lucky draw (OfficialEventsLuckRewardUI): today's free draw left, the gold draws made of their daily
		/// most, the price and the props it may give.
		/// </summary>
		private JsonObject EventGetLuckyDrawData(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<string> items = new List<string>();
			foreach (int prop in Props())
				items.Add(prop + "=1");
			JsonObject answer = Times(LuckyDrawData(player));
			answer["luckyDrawData"] = new JsonObject
			{
				["price"] = GameGoods.Gold + "=" + LuckyDrawGold, ["showItem"] = string.Join(",", items), ["maxDraw"] = LuckyDrawMax,
			};
			return answer;
		}

		/// <summary>
		/// A lucky draw (useType 0 free, 1 gold): the first prop it shows.
		/// </summary>
		private JsonObject EventLuckyDraw(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			bool free = AccountHandlers.Number(request.Data, "useType", -1) == 0;
			string key = free ? "lucky:free:" + Today() : "lucky:gold:" + Today();
			if (Count(player, key) >= (free ? 1 : LuckyDrawMax))
				return Refused(request, free ? "today's free draw is made" : "today's gold draws are made");
			JsonObject answer = new JsonObject();
			if (!free && !Spend(player, GameGoods.Gold, LuckyDrawGold, answer))
				return NotEnough(request, GameGoods.Gold);
			Add(player, key, 1);
			answer[LuckyDrawKey] = LuckyDrawData(player);
			Grant(player, Props()[0], 1, answer);
			return answer;
		}

		private JsonObject MammonData(GameState.Player player)
		{
			return Times(new JsonObject
			{
				["lowPrice"] = GameGoods.Silver + "=" + MammonSilver, ["highPrice"] = GameGoods.Gold + "=" + MammonGold,
				["num"] = MammonTimes - Count(player, "mammon:" + Today()), ["receiveTime"] = player.EventMammonTime / 1000,
			});
		}

		/// <summary>
		/// A fortune gift (OfficialEventsMammonUI, which reads its data from the events' load; useType 0 pays silver,
		/// 1 gold): a prop each (the first, the second), a few a day, one in each wait (receiveTime, server seconds).
		/// </summary>
		private JsonObject EventFortunaGifts(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			bool gold = AccountHandlers.Number(request.Data, "useType", 0) == 1;
			if (Count(player, "mammon:" + Today()) >= MammonTimes)
				return Refused(request, "today's gifts are taken");
			if (now < player.EventMammonTime)
				return Refused(request, "the next gift is not due yet");
			JsonObject answer = new JsonObject();
			if (!Spend(player, gold ? GameGoods.Gold : GameGoods.Silver, gold ? MammonGold : MammonSilver, answer))
				return NotEnough(request, gold ? GameGoods.Gold : GameGoods.Silver);
			Add(player, "mammon:" + Today(), 1);
			player.EventMammonTime = now + MammonWaitSeconds * 1000;
			answer[MammonKey] = MammonData(player);
			List<int> props = Props();
			Grant(player, props[gold && props.Count > 1 ? 1 : 0], 1, answer);
			return answer;
		}

		private JsonObject TimeLimitData(GameState.Player player)
		{
			List<GameState.Player> ranked = TimeLimitRanked(player);
			return Times(new JsonObject
			{
				["nick"] = player.NickName, ["score"] = Count(player, "timeLimit:score"), ["buyNums"] = Count(player, "timeLimit:buy"),
				["buyfree"] = 0, ["free"] = 1 - Count(player, "timeLimit:free:" + Today()), ["nextFreeTime"] = Tomorrow(),
				["rank"] = ranked.IndexOf(player) + 1, ["pid"] = GameTables.Int(First("LimitHeroPrototype"), "pid"),
			});
		}

		/// <summary>
		/// The characters of the player's server with a score in the time-limited draw, best first.
		/// </summary>
		private List<GameState.Player> TimeLimitRanked(GameState.Player player)
		{
			List<GameState.Player> ranked = state.AllPlayers.FindAll(p => p.ServerId == player.ServerId && Count(p, "timeLimit:score") > 0);
			ranked.Sort((a, b) => Count(b, "timeLimit:score").CompareTo(Count(a, "timeLimit:score")));
			return ranked;
		}

		private JsonObject TimeLimitAnswer(GameState.Player player)
		{
			JsonArray list = new JsonArray();
			foreach (GameState.Player p in TimeLimitRanked(player))
			{
				if (list.Count < 10)
					list.Add(new JsonObject { ["nick"] = p.NickName, ["score"] = Count(p, "timeLimit:score") });
			}
			return new JsonObject { [TimeLimitEventId.ToString()] = TimeLimitData(player), ["timeLimitList"] = list };
		}

		/// <summary>
		/// The time-limited draw's board (OfficialEventsModule.ResponseEventTimeLimitScoreListData).
		/// </summary>
		private JsonObject TimeLimitScoreList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return TimeLimitAnswer(player);
		}

		/// <summary>
		/// A time-limited draw (drawType 0 today's free one, else gold): the first hero of the LimitHeroPrototype row
		/// (contects), points on the board.
		/// </summary>
		private JsonObject TimeLimitDrawHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			bool free = AccountHandlers.Number(request.Data, "drawType", 1) == 0;
			List<int> heroes = Ids(First("LimitHeroPrototype"), "contects");
			if (heroes.Count == 0)
				return Refused(request, "LimitHeroPrototype names no hero");
			if (free && Count(player, "timeLimit:free:" + Today()) > 0)
				return Refused(request, "today's free draw is made");
			if (!free && !GameGoods.Has(player, GameGoods.Gold, TimeLimitGold))
				return NotEnough(request, GameGoods.Gold);
			JsonObject answer = new JsonObject();
			if (!Grant(player, heroes[0], 1, answer))
				return Refused(request, "the hero " + heroes[0] + " can't be given");
			if (free)
				Add(player, "timeLimit:free:" + Today(), 1);
			else
			{
				Spend(player, GameGoods.Gold, TimeLimitGold, answer);
				Add(player, "timeLimit:buy", 1);
			}
			Add(player, "timeLimit:score", TimeLimitScore);
			foreach (KeyValuePair<string, JsonNode> field in TimeLimitAnswer(player))
				answer[field.Key] = field.Value.DeepClone();
			return answer;
		}

		private JsonObject IntegralData(GameState.Player player)
		{
			return Times(new JsonObject
			{
				["drawNum"] = Count(player, "integral:draws"), ["integralTotal"] = Math.Min(Count(player, "spent"), IntegralMax),
				["maxIntegral"] = IntegralMax,
			});
		}

		/// <summary>
		/// A points draw (FuLiFanPaiUI): a point for each gold spent in the events, a draw for every ten; the first prop,
		/// the others shown on the other cards (showGoodsBeanList).
		/// </summary>
		private JsonObject DrawIntegral(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			if (Math.Min(Count(player, "spent"), IntegralMax) / IntegralPerDraw - Count(player, "integral:draws") <= 0)
				return Refused(request, "no draw left: spend gold in the events for points");
			Add(player, "integral:draws", 1);
			List<int> props = Props();
			JsonObject answer = new JsonObject { [DrawIntegralEventId.ToString()] = IntegralData(player) };
			Grant(player, props[0], 1, answer);
			JsonArray others = new JsonArray();
			for (int i = 1; i < props.Count; i++)
				others.Add(new JsonObject { ["pid"] = props[i], ["num"] = 1 });
			answer["showGoodsBeanList"] = others;
			return answer;
		}

		/// <summary>
		/// The pay draw's cards (OfficialEventsDrawPayUI.ResponseGetList): the rows of ChargeActivePrototype.
		/// </summary>
		private JsonObject EventGetDrawPayData(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray list = new JsonArray();
			foreach (Dictionary<string, string> row in server.Tables.Rows("ChargeActivePrototype"))
			{
				list.Add(new JsonObject
				{
					["pid"] = GameTables.Int(row, "pid"), ["name"] = Text(row, "name"), ["gold"] = GameTables.Int(row, "gold"), ["spriteName"] = Text(row, "spriteName"),
					["dropID"] = GameTables.Int(row, "dropID"), ["reward"] = Text(row, "Reward"),
				});
			}
			return new JsonObject { ["drawPayList"] = list };
		}

		/// <summary>
		/// A pay draw or its first-pay prize: each needs the gold paid in, and nothing was paid.
		/// </summary>
		private JsonObject DrawPay(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return Unpaid(request, "the pay draw");
		}
		#endregion

		#region Shops: the shop, the trader, the limited shop, the VIP shop, exchanges, explorations, expense rewards
		private int ShopFreeRefreshes(GameState.Player player)
		{
			return 1 - Count(player, "shop:refresh:" + Today());
		}

		/// <summary>
		/// The shop's or the trader's goods (OfficialEventsShopData, OfficialEventsTraderData): one of each prop at a
		/// price, those bought since the last refresh, the free refreshes, the seconds to the next list.
		/// </summary>
		private JsonObject ShopData(GameState.Player player, string shop, long price, int coin, int refreshes, long cdTime)
		{
			JsonArray items = new JsonArray();
			JsonArray bought = new JsonArray();
			List<int> props = Props();
			for (int i = 0; i < props.Count; i++)
			{
				items.Add(new JsonObject { ["itemID"] = props[i], ["itemNum"] = 1, ["coinType"] = coin, ["coinValue"] = price * (i + 1) });
				if (Count(player, shop + ":buy:" + props[i]) > 0)
					bought.Add(props[i]);
			}
			return new JsonObject { ["sellItems"] = items, ["buyItems"] = bought, ["refresh"] = refreshes, ["cdTime"] = cdTime };
		}

		/// <summary>
		/// The shop (OfficialEventsShopUI, read under the event's id): buy an item once (itemID) with silver; a
		/// refresh (free once a day, else a refresh order, else gold) offers the goods again; get is the list.
		/// </summary>
		private JsonObject Shop(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject answer = new JsonObject();
			string type = AccountHandlers.Text(request.Data, "shopType");
			switch (type)
			{
				case "buy":
					JsonObject refused = Buy(request, player, "shop", ShopSilver, GameGoods.Silver, answer);
					if (refused != null)
						return refused;
					break;
				case "refresh":
					if (ShopFreeRefreshes(player) <= 0)
						return Refused(request, "today's free refresh is made");
					Add(player, "shop:refresh:" + Today(), 1);
					Restock(player, "shop");
					break;
				case "itemRefresh":
				case "goldRefresh":
					bool item = type == "itemRefresh";
					if (!Spend(player, item ? ShopRefreshItem : GameGoods.Gold, item ? 1 : ShopRefreshGold, answer))
						return NotEnough(request, item ? ShopRefreshItem : GameGoods.Gold);
					Restock(player, "shop");
					break;
				case "get":
					break;
				default:
					return Refused(request, "unknown shopType " + type);
			}
			answer[ShopEventId.ToString()] = ShopData(player, "shop", ShopSilver, GameGoods.Silver, ShopFreeRefreshes(player), SecondsTo(Tomorrow()));
			return answer;
		}

		/// <summary>
		/// The trader (OfficialEventsTraderUI, read under the event's id): buy an item once (itemID) with gold; a gold
		/// refresh offers the goods again.
		/// </summary>
		private JsonObject Trader(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject answer = new JsonObject();
			string type = AccountHandlers.Text(request.Data, "traderType");
			if (type == "buy")
			{
				JsonObject refused = Buy(request, player, "trader", TraderGold, GameGoods.Gold, answer);
				if (refused != null)
					return refused;
			}
			else if (type == "goldRefresh")
			{
				if (!Spend(player, GameGoods.Gold, TraderRefreshGold, answer))
					return NotEnough(request, GameGoods.Gold);
				Restock(player, "trader");
			}
			else if (type != "addExist")
				return Refused(request, "unknown traderType " + type);
			answer[TraderEventId.ToString()] = ShopData(player, "trader", TraderGold, GameGoods.Gold, 0, SecondsTo(EventEnd()));
			return answer;
		}

		/// <summary>
		/// Buys the prop the request names (itemID) in the shop or the trader's list, once; null when bought.
		/// </summary>
		private JsonObject Buy(GameServer.Request request, GameState.Player player, string shop, long price, int coin, JsonObject answer)
		{
			int itemId = (int)AccountHandlers.Number(request.Data, "itemID", 0);
			int index = Props().IndexOf(itemId);
			if (index < 0)
				return Refused(request, "the list holds no " + itemId);
			if (Count(player, shop + ":buy:" + itemId) > 0)
				return Refused(request, itemId + " is bought");
			if (!Spend(player, coin, price * (index + 1), answer))
				return NotEnough(request, coin);
			Add(player, shop + ":buy:" + itemId, 1);
			Grant(player, itemId, 1, answer);
			return null;
		}

		private static void Restock(GameState.Player player, string shop)
		{
			foreach (string key in new List<string>(player.EventCounts.Keys))
			{
				if (key.StartsWith(shop + ":buy:", StringComparison.Ordinal))
					player.EventCounts.Remove(key);
			}
		}

		/// <summary>
		/// The limited shop's goods (OfficialEventsTimeLimitBuyData): a stack of each prop for gold, each bought once.
		/// </summary>
		private JsonObject LimitShopData(GameState.Player player)
		{
			JsonArray list = new JsonArray();
			JsonArray bought = new JsonArray();
			List<int> props = Props();
			for (int i = 0; i < props.Count; i++)
			{
				list.Add(new JsonObject
				{
					["pid"] = i + 1, ["itemID"] = props[i] + "=" + LimitShopNum, ["price"] = GameGoods.Gold + "=" + LimitShopGold * (i + 1),
				});
				if (Count(player, "limitShop:" + (i + 1)) > 0)
					bought.Add(i + 1);
			}
			return Times(new JsonObject { ["shopList"] = list, ["buyList"] = bought });
		}

		private JsonObject LimitShopGoodsList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return LimitShopData(player);
		}

		/// <summary>
		/// Buys a limited shop's entry (pid) once.
		/// </summary>
		private JsonObject LimitShopBuy(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
			List<int> props = Props();
			if (pid < 1 || pid > props.Count)
				return Refused(request, "no entry " + pid);
			if (Count(player, "limitShop:" + pid) > 0)
				return Refused(request, "entry " + pid + " is bought");
			JsonObject answer = new JsonObject();
			if (!Spend(player, GameGoods.Gold, LimitShopGold * pid, answer))
				return NotEnough(request, GameGoods.Gold);
			Add(player, "limitShop:" + pid, 1);
			Grant(player, props[pid - 1], LimitShopNum, answer);
			JsonObject data = LimitShopData(player);
			answer["buyList"] = data["buyList"].DeepClone();
			return answer;
		}

		/// <summary>
		/// The VIP shop (OfficialEventsVipDiscountShopData; shopType init is the list, buy an entry's pid): a prop for
		/// each row of VIPPrototype at half price, for that VIP level and above, each bought once.
		/// </summary>
		private JsonObject EventVipAgioShop(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<int> props = Props();
			List<Dictionary<string, string>> vips = server.Tables.Rows("VIPPrototype");
			int count = Math.Min(props.Count, vips.Count);
			JsonObject answer = new JsonObject();
			if (AccountHandlers.Text(request.Data, "shopType") == "buy")
			{
				int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
				if (pid < 1 || pid > count)
					return Refused(request, "no entry " + pid);
				if (Count(player, "vipShop:" + pid) > 0)
					return Refused(request, "entry " + pid + " is bought");
				if (player.VipLevel < GameTables.Int(vips[pid - 1], "level"))
					return Unpaid(request, "VIP level " + GameTables.Int(vips[pid - 1], "level"));
				if (!Spend(player, GameGoods.Gold, VipShopGold, answer))
					return NotEnough(request, GameGoods.Gold);
				Add(player, "vipShop:" + pid, 1);
				Grant(player, props[pid - 1], 1, answer);
			}
			JsonArray list = new JsonArray();
			JsonArray bought = new JsonArray();
			for (int i = 0; i < count; i++)
			{
				list.Add(new JsonObject
				{
					["pid"] = i + 1, ["itemID"] = props[i] + "=1", ["cost"] = GameGoods.Gold + "=" + VipShopGold,
					["recost"] = GameGoods.Gold + "=" + VipShopGold * 2, ["vipLimit"] = GameTables.Int(vips[i], "pid"),
				});
				if (Count(player, "vipShop:" + (i + 1)) > 0)
					bought.Add(i + 1);
			}
			answer["shopList"] = list;
			answer["historyList"] = bought;
			return Times(answer);
		}

		/// <summary>
		/// The exchanges (OfficialEventsExchangeData): a row of ExchangePrototype each, its gold for its result (the
		/// row's result, or the entry of its resultList that the refreshes reached), dailyTime times a day.
		/// </summary>
		private JsonObject ExchangeData(GameState.Player player)
		{
			JsonArray list = new JsonArray();
			foreach (Dictionary<string, string> row in server.Tables.Rows("ExchangePrototype"))
			{
				int pid = GameTables.Int(row, "pid");
				list.Add(new JsonObject
				{
					["pid"] = pid, ["num"] = Count(player, "exchange:" + pid + ":" + Today()), ["maxNum"] = GameTables.Int(row, "dailyTime"),
					["refrushNum"] = Count(player, "exchange:refresh:" + pid), ["gold"] = GameTables.Int(row, "gold"),
					["result"] = new JsonObject { ["pid"] = ExchangeResult(player, row), ["num"] = 1 }, ["wantList"] = new JsonArray(),
				});
			}
			return Times(new JsonObject { ["exchanges"] = list });
		}

		private static int ExchangeResult(GameState.Player player, Dictionary<string, string> row)
		{
			List<int> results = Ids(row, "resultList");
			return results.Count == 0 ? GameTables.Int(row, "result") : results[Count(player, "exchange:refresh:" + GameTables.Int(row, "pid")) % results.Count];
		}

		/// <summary>
		/// An exchange (exchangeID) or its refresh (exchangeType refresh: free the first time, then more gold each
		/// time, as OfficialEventsExchangeUICell shows).
		/// </summary>
		private JsonObject Exchange(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "exchangeID", 0);
			Dictionary<string, string> row = server.Tables.Row("ExchangePrototype", pid);
			if (row == null)
				return Refused(request, "no exchange " + pid);
			JsonObject answer = new JsonObject();
			if (AccountHandlers.Text(request.Data, "exchangeType") == "refresh")
			{
				long price = Count(player, "exchange:refresh:" + pid) * ExchangeRefreshGold;
				if (price > 0 && !Spend(player, GameGoods.Gold, price, answer))
					return NotEnough(request, GameGoods.Gold);
				Add(player, "exchange:refresh:" + pid, 1);
			}
			else
			{
				if (Count(player, "exchange:" + pid + ":" + Today()) >= GameTables.Int(row, "dailyTime"))
					return Refused(request, "today's exchanges of " + pid + " are made");
				if (!Spend(player, GameGoods.Gold, GameTables.Int(row, "gold"), answer))
					return NotEnough(request, GameGoods.Gold);
				Add(player, "exchange:" + pid + ":" + Today(), 1);
				Grant(player, ExchangeResult(player, row), 1, answer);
			}
			answer[ExchangeEventId.ToString()] = ExchangeData(player);
			return answer;
		}

		private JsonObject ExploreData(GameState.Player player)
		{
			return Times(new JsonObject { ["freeNum"] = 1 - Count(player, "explore:free:" + Today()), ["goldNum"] = 0 });
		}

		/// <summary>
		/// An exploration (exploreType free: today's free one, the first of GravePrototype's threeContents); gold
		/// explorations come with payments, and nothing was paid.
		/// </summary>
		private JsonObject Explore(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			if (AccountHandlers.Text(request.Data, "exploreType") != "free")
				return Unpaid(request, "a gold exploration");
			if (Count(player, "explore:free:" + Today()) > 0)
				return Refused(request, "today's free exploration is made");
			List<KeyValuePair<int, int>> prizes = GameTables.Pairs(First("GravePrototype"), "threeContents");
			if (prizes.Count == 0)
				return Refused(request, "GravePrototype holds no prize");
			Add(player, "explore:free:" + Today(), 1);
			JsonObject answer = new JsonObject { [ExploreEventId.ToString()] = ExploreData(player) };
			Grant(player, prizes[0].Key, prizes[0].Value, answer);
			return answer;
		}

		/// <summary>
		/// The tiers of a gift table (ChargeGiftPrototype, ConsumeGiftPrototype) as the lists read them.
		/// </summary>
		private JsonArray Tiers(string table, string rewardKey)
		{
			JsonArray list = new JsonArray();
			foreach (Dictionary<string, string> row in server.Tables.Rows(table))
			{
				list.Add(new JsonObject
				{
					["pid"] = GameTables.Int(row, "pid"), ["name"] = Text(row, "name"), ["gold"] = GameTables.Int(row, "gold"), [rewardKey] = Text(row, "Reward"),
				});
			}
			return list;
		}

		private JsonObject ExpenseData(GameState.Player player)
		{
			JsonArray claimed = new JsonArray();
			foreach (Dictionary<string, string> row in server.Tables.Rows("ConsumeGiftPrototype"))
			{
				if (Count(player, "consume:" + GameTables.Int(row, "pid")) > 0)
					claimed.Add(GameTables.Int(row, "pid"));
			}
			return Times(new JsonObject { ["expenseTotal"] = Count(player, "spent"), ["rewardList"] = claimed });
		}

		/// <summary>
		/// The expense tiers (OfficialeventsExpenseUI): the rows of ConsumeGiftPrototype.
		/// </summary>
		private JsonObject EventGetExpenseData(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["consumeGiftList"] = Tiers("ConsumeGiftPrototype", "rewardValues") };
		}

		/// <summary>
		/// An expense tier's reward (rewardID), once, when the gold spent in the events reaches it.
		/// </summary>
		private JsonObject Consume(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject refused = Claim(request, player, "ConsumeGiftPrototype", "rewardID", "consume:", Count(player, "spent"));
			if (refused != null)
				return refused;
			JsonObject answer = new JsonObject { [ExpenseEventId.ToString()] = ExpenseData(player) };
			GrantRow(player, server.Tables.Row("ConsumeGiftPrototype", AccountHandlers.Number(request.Data, "rewardID", 0)), "Reward", answer);
			return answer;
		}

		/// <summary>
		/// Marks a tier of a gift table claimed (its key with the tier's pid) when the total reaches its gold; null when
		/// claimed, else the refusal.
		/// </summary>
		private JsonObject Claim(GameServer.Request request, GameState.Player player, string table, string field, string key, int total)
		{
			Dictionary<string, string> row = server.Tables.Row(table, AccountHandlers.Number(request.Data, field, 0));
			if (row == null)
				return Refused(request, "no tier " + AccountHandlers.Text(request.Data, field));
			if (Count(player, key + GameTables.Int(row, "pid")) > 0)
				return Refused(request, "the tier " + GameTables.Int(row, "pid") + " is claimed");
			if (total < GameTables.Int(row, "gold"))
				return Refused(request, "the tier " + GameTables.Int(row, "pid") + " is not reached");
			Add(player, key + GameTables.Int(row, "pid"), 1);
			return null;
		}
		#endregion

		#region Daily, pay and login rewards
		/// <summary>
		/// A pay event's data: nothing paid, nothing claimed (the pay draw's first-pay prize not due: state 0).
		/// </summary>
		private static JsonObject PaidData()
		{
			return Times(new JsonObject { ["payTotal"] = 0, ["rewardList"] = new JsonArray(), ["state"] = 0 });
		}

		/// <summary>
		/// The pay gifts' tiers (OfficialEventsPayUI): the rows of ChargeGiftPrototype; their claim (pay) is refused as
		/// unpaid with the billing requests.
		/// </summary>
		private JsonObject EventGetPayData(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["chargeGiftList"] = Tiers("ChargeGiftPrototype", "rewardValues") };
		}

		private JsonObject DailyCostData(GameState.Player player)
		{
			JsonArray claimed = new JsonArray();
			foreach (Dictionary<string, string> row in server.Tables.Rows("ConsumeGiftPrototype"))
			{
				if (Count(player, "dailyCost:" + Today() + ":" + GameTables.Int(row, "pid")) > 0)
					claimed.Add(GameTables.Int(row, "pid"));
			}
			return new JsonObject { ["rewardList"] = claimed, ["expenseTotal"] = Count(player, "spent:" + Today()) };
		}

		/// <summary>
		/// The daily expense (OfficialEventsDailyCost): the tiers of ConsumeGiftPrototype, today's gold spent in the
		/// events and today's claims.
		/// </summary>
		private JsonObject EventDailyExpenseInit(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject answer = Times(DailyCostData(player));
			answer["giftList"] = Tiers("ConsumeGiftPrototype", "reward");
			return answer;
		}

		/// <summary>
		/// A daily expense tier's reward (pid), once a day.
		/// </summary>
		private JsonObject EventDailyExpenseGetReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject refused = Claim(request, player, "ConsumeGiftPrototype", "pid", "dailyCost:" + Today() + ":", Count(player, "spent:" + Today()));
			if (refused != null)
				return refused;
			JsonObject answer = DailyCostData(player);
			GrantRow(player, server.Tables.Row("ConsumeGiftPrototype", AccountHandlers.Number(request.Data, "pid", 0)), "Reward", answer);
			return answer;
		}

		/// <summary>
		/// The daily pay (OfficialEventsDailyRecharge): the tiers of ChargeGiftPrototype, nothing paid today.
		/// </summary>
		private JsonObject EventPayEveryDayInit(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject answer = PaidData();
			answer["giftList"] = Tiers("ChargeGiftPrototype", "reward");
			return answer;
		}

		private JsonObject EventPayEveryDayGetReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return Unpaid(request, "the daily pay reward");
		}

		private JsonObject LoginData(GameState.Player player)
		{
			JsonArray claimed = new JsonArray();
			for (int day = 1; day <= LoginDays; day++)
			{
				if (Count(player, "login:" + day) > 0)
					claimed.Add(day);
			}
			return new JsonObject { ["loginDrawList"] = claimed, ["payDrawList"] = new JsonArray(), ["payNum"] = 0 };
		}

		/// <summary>
		/// The login gifts (OfficialEventsLoginUI): a row for each day of the event (pid the day), its login reward
		/// (silver) and its pay reward (the first prop), today's row, the claims; nothing was paid.
		/// </summary>
		private JsonObject DailyLoginPayInit(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray rows = new JsonArray();
			for (int day = 1; day <= LoginDays; day++)
			{
				rows.Add(new JsonObject
				{
					["pid"] = day, ["itemID"] = GameGoods.Silver + "=" + LoginSilver * day, ["chargeItemID"] = Props()[0] + "=" + day,
				});
			}
			JsonObject answer = Times(LoginData(player));
			answer["rewardList"] = rows;
			answer["todayReward"] = EventDay();
			return answer;
		}

		/// <summary>
		/// Today's login reward (pid, the day), once.
		/// </summary>
		private JsonObject GetLoginReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long day = AccountHandlers.Number(request.Data, "pid", 0);
			if (day != EventDay())
				return Refused(request, "day " + day + " is not today's");
			if (Count(player, "login:" + day) > 0)
				return Refused(request, "today's login reward is claimed");
			Add(player, "login:" + day, 1);
			JsonObject answer = LoginData(player);
			Grant(player, GameGoods.Silver, LoginSilver * day, answer);
			return answer;
		}

		private JsonObject GetPayReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return Unpaid(request, "the login pay reward");
		}

		/// <summary>
		/// The month card's daily reward: only a bought month card has one, and nothing was paid.
		/// </summary>
		private JsonObject MonthCardReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return Unpaid(request, "the month card");
		}

		/// <summary>
		/// The VIP daily reward (OfficialEventsVipRewardUI, read under the event's id): the VIPDailyRewardPrototype row
		/// of the player's VIP level, once a day.
		/// </summary>
		private JsonObject VipDaily(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Dictionary<string, string> row = server.Tables.Rows("VIPDailyRewardPrototype").Find(r => GameTables.Int(r, "level") == player.VipLevel);
			if (row == null)
				return Refused(request, "no reward of VIP level " + player.VipLevel);
			if (Count(player, "vipDaily:" + Today()) > 0)
				return Refused(request, "today's VIP reward is claimed");
			Add(player, "vipDaily:" + Today(), 1);
			JsonObject answer = new JsonObject { [VipDailyEventId.ToString()] = new JsonObject { ["isReward"] = true } };
			GrantRow(player, row, "reward", answer);
			return answer;
		}

		private JsonObject VipGrowData(GameState.Player player)
		{
			JsonArray claimed = new JsonArray();
			foreach (Dictionary<string, string> row in server.Tables.Rows("VIPGrowthPrototype"))
			{
				if (Count(player, "vipGrow:" + GameTables.Int(row, "pid")) > 0)
					claimed.Add(GameTables.Int(row, "pid"));
			}
			return new JsonObject { ["isBuy"] = Count(player, "vipGrow:buy") > 0, ["rewardList"] = claimed };
		}

		/// <summary>
		/// The VIP growth fund (OfficialEventsVipGrowUpUI, read under the event's id; growType buy or get a tier's
		/// rewardID): bought at the VIP level its rows ask (vipLimit), each tier claimed once from its level on.
		/// </summary>
		private JsonObject VipGrow(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<Dictionary<string, string>> rows = server.Tables.Rows("VIPGrowthPrototype");
			JsonObject answer = new JsonObject();
			if (AccountHandlers.Text(request.Data, "growType") == "buy")
			{
				if (rows.Exists(r => player.VipLevel < GameTables.Int(r, "vipLimit")))
					return Unpaid(request, "the growth fund's VIP level");
				if (Count(player, "vipGrow:buy") > 0)
					return Refused(request, "the fund is bought");
				Add(player, "vipGrow:buy", 1);
			}
			else
			{
				Dictionary<string, string> row = server.Tables.Row("VIPGrowthPrototype", AccountHandlers.Number(request.Data, "rewardID", 0));
				if (row == null || Count(player, "vipGrow:buy") == 0)
					return Refused(request, "no tier of a bought fund");
				if (player.VipLevel < GameTables.Int(row, "vipLimit"))
					return Unpaid(request, "the tier's VIP level");
				if (Count(player, "vipGrow:" + GameTables.Int(row, "pid")) > 0 || TaskHandlers.MajorLevel(player) < GameTables.Int(row, "level"))
					return Refused(request, "the tier " + GameTables.Int(row, "pid") + " is claimed or not reached");
				Add(player, "vipGrow:" + GameTables.Int(row, "pid"), 1);
				GrantRow(player, row, "reward", answer);
			}
			answer[VipGrowEventId.ToString()] = VipGrowData(player);
			return answer;
		}

		private JsonObject WelfareData(GameState.Player player)
		{
			JsonArray normal = new JsonArray();
			JsonArray vip = new JsonArray();
			if (Count(player, "welfare:" + Today()) > 0)
				normal.Add(1);
			if (Count(player, "welfareVip:" + Today()) > 0)
				vip.Add(1);
			return new JsonObject { ["rewardList"] = normal, ["rewardVipList"] = vip };
		}

		/// <summary>
		/// The universal welfare (OfficialEventsAllPeopleGiftUI): today's gift (pid 1) of silver for all, and of the
		/// first prop for VIP players; the claims.
		/// </summary>
		private JsonObject EventGetUniversalVerfareData(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject answer = Times(WelfareData(player));
			answer["dailyRewardData"] = new JsonObject
			{
				["pid"] = 1, ["vipRequest"] = WelfareVipLevel, ["itemIDValue"] = GameGoods.Silver + "=" + WelfareSilver,
				["vIPItemIDValue"] = Props()[0] + "=" + WelfareVipProps,
			};
			return answer;
		}

		/// <summary>
		/// Today's universal gift (useType 0 for all, 1 the VIP one), once a day.
		/// </summary>
		private JsonObject EventUniversalVerfare(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			bool vip = AccountHandlers.Number(request.Data, "useType", 0) == 1;
			if (vip && player.VipLevel < WelfareVipLevel)
				return Unpaid(request, "the VIP gift's VIP level");
			string key = (vip ? "welfareVip:" : "welfare:") + Today();
			if (Count(player, key) > 0)
				return Refused(request, "today's gift is claimed");
			Add(player, key, 1);
			JsonObject answer = WelfareData(player);
			if (vip)
				Grant(player, Props()[0], WelfareVipProps, answer);
			else
				Grant(player, GameGoods.Silver, WelfareSilver, answer);
			return answer;
		}
		#endregion

		#region Time, counts, goods
		private static string Today()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd");
		}

		/// <summary>
		/// The events' start: yesterday, 00:00 UTC (ms); they end EventDays later.
		/// </summary>
		public static long EventStart()
		{
			return new DateTimeOffset(DateTime.UtcNow.Date.AddDays(-1), TimeSpan.Zero).ToUnixTimeMilliseconds();
		}

		public static long EventEnd()
		{
			return EventStart() + EventDays * 24L * 3600 * 1000;
		}

		/// <summary>
		/// Today's day of the events (1 their first).
		/// </summary>
		public static int EventDay()
		{
			return (int)((GameState.Now() - EventStart()) / (24L * 3600 * 1000)) + 1;
		}

		private static long Tomorrow()
		{
			return new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1), TimeSpan.Zero).ToUnixTimeMilliseconds();
		}

		private static long SecondsTo(long time)
		{
			return Math.Max(0, (time - GameState.Now()) / 1000);
		}

		private static JsonObject Times(JsonObject data)
		{
			data["startTime"] = EventStart();
			data["endTime"] = EventEnd();
			return data;
		}

		private static int Count(GameState.Player player, string key)
		{
			int count;
			return player.EventCounts.TryGetValue(key, out count) ? count : 0;
		}

		private static void Add(GameState.Player player, string key, int num)
		{
			player.EventCounts[key] = Count(player, key) + num;
		}

		/// <summary>
		/// The goods of the draws and shops: the first two props of PropsItemPrototype numbered as the table's own items
		/// (1017xxxx; the shorter ids are the items the code names), in table order.
		/// </summary>
		private List<int> Props()
		{
			List<int> props = new List<int>();
			foreach (Dictionary<string, string> row in server.Tables.Rows("PropsItemPrototype"))
			{
				if (GameGoods.Kind(GameTables.Int(row, "pid")) == 1017 && GameTables.Int(row, "pid") >= 10170000 && props.Count < 2)
					props.Add(GameTables.Int(row, "pid"));
			}
			return props;
		}

		/// <summary>
		/// Takes a price; gold taken counts as spent in the events (all and today's). False when too little is held.
		/// </summary>
		private static bool Spend(GameState.Player player, int id, long num, JsonObject answer)
		{
			JsonObject itemMap = ItemMap(answer);
			if (!GameGoods.Has(player, id, num) || !GameGoods.Give(player, id, -num, itemMap))
				return false;
			if (id == GameGoods.Gold)
			{
				Add(player, "spent", (int)num);
				Add(player, "spent:" + Today(), (int)num);
			}
			return true;
		}

		/// <summary>
		/// Gives goods (gold only by a paid purchase, so it is left out), shown in the answer's showMap.
		/// </summary>
		private static bool Grant(GameState.Player player, int id, long num, JsonObject answer)
		{
			if (id == GameGoods.Gold || !GameGoods.Give(player, id, num, ItemMap(answer)))
				return false;
			JsonArray shown = answer["showMap"] as JsonArray;
			if (shown == null)
			{
				shown = new JsonArray();
				answer["showMap"] = shown;
			}
			shown.Add(new JsonObject { ["pid"] = id, ["num"] = num });
			return true;
		}

		private static void GrantRow(GameState.Player player, Dictionary<string, string> row, string key, JsonObject answer)
		{
			foreach (KeyValuePair<int, int> goods in GameTables.Pairs(row, key))
				Grant(player, goods.Key, goods.Value, answer);
		}

		private static JsonObject ItemMap(JsonObject answer)
		{
			JsonObject itemMap = answer["itemMap"] as JsonObject;
			if (itemMap == null)
			{
				itemMap = new JsonObject();
				answer["itemMap"] = itemMap;
			}
			return itemMap;
		}

		private Dictionary<string, string> First(string table)
		{
			List<Dictionary<string, string>> rows = server.Tables.Rows(table);
			return rows.Count > 0 ? rows[0] : null;
		}

		private static string Text(Dictionary<string, string> row, string key)
		{
			string value;
			return row != null && row.TryGetValue(key, out value) ? value : string.Empty;
		}

		/// <summary>
		/// "id,id" (a row's list) as ids.
		/// </summary>
		private static List<int> Ids(Dictionary<string, string> row, string key)
		{
			List<int> ids = new List<int>();
			foreach (string part in Text(row, key).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				if (int.TryParse(part, out id))
					ids.Add(id);
			}
			return ids;
		}

		#endregion
	}
}
