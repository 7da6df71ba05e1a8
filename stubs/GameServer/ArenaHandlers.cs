// Stand-in for the game server's requests of the arena and the tournament: not a rebuilt server.
// Arena: a ladder of the players of each server (a new character joins at its bottom); the opponents around the
// player's rank, the board, a ranked fight (energy, the ranks swapped when a higher rank is beaten, the reward that the
// list shows for the rank beaten and a card of the arena shop's goods), the arena shop (ArenaShopPrototype, paid with
// prestige, daily and lifelong limits), another player's line-up (the social part's getPkInfo answer). Tournament:
// points, honour and the fights of the day; the three players nearest on the board as opponents, a fight's result
// (points and honour for a win, the loser may take revenge), the top ten and the honour shop (TournamentShopPrototype).
// Both kinds of fight leave a battle report in the defender's mail box (SocialHandlers.AddBattleReport).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class ArenaHandlers
	{
		public const int ErrorNoEnergy = 151;
		public const int ErrorNoFightsLeft = 152;
		public const int ErrorNotEnough = 153;
		public const int ErrorLimitReached = 154;
		public const int ErrorLevelTooLow = 155;

		// The energy a fight of the arena or the tournament takes (ArenaUI and TournamentModule.BeginBattle ask for it).
		public const int FightEnergy = 2;
		// The arena list: the ranks above and below the player's own that it shows; the board's length.
		public const int ListAbove = 5;
		public const int ListBelow = 2;
		public const int TopNum = 10;
		// The arena shop's limits (ArenaShopCell: amountLimit's key): a day's, a lifetime's.
		public const int LimitDaily = 1000116;
		public const int LimitLifelong = 1000117;
		// Tournament fights a day (TournamentUI shows them out of 15); the points and honour a won fight gives (no table
		// names them); the opponents a search finds and the board's length.
		public const int PkFightsADay = 15;
		public const int PkWinPoints = 10;
		public const int PkWinHonour = 10;
		public const int PkOpponents = 3;
		public const int PkTopNum = 10;

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;
		private Dictionary<string, Func<GameServer.Request, JsonObject>> handlers;

		public ArenaHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.PlayerCreated += p => state.ArenaLadder.Add(p);
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			this.handlers = handlers;
			handlers.Add("getPkList", GetPkList);
			handlers.Add("RankBattle", RankBattle);
			handlers.Add("pkTopList", PkTopList);
			handlers.Add("ExchangeArenaGoods", ExchangeArenaGoods);
			handlers.Add("getOtherPlayerBattleArray", GetOtherPlayerBattleArray);
			handlers.Add("GetPlayerPkInfo", GetPlayerPkInfo);
			handlers.Add("PkFindPkPlayers", PkFindPkPlayers);
			handlers.Add("SendPkAsk", SendPkAsk);
			handlers.Add("CreatePkInfo", CreatePkInfo);
			handlers.Add("PkGetRevengeList", PkGetRevengeList);
			handlers.Add("GetPkRankTopTen", GetPkRankTopTen);
			handlers.Add("PkExchangePrize", PkExchangePrize);
		}

		#region Players
		/// <summary>
		/// The other character of the server that the request names in the field, or null with the error answer.
		/// </summary>
		private GameState.Player Other(GameServer.Request request, GameState.Player player, string field, out JsonObject error)
		{
			string id = AccountHandlers.Text(request.Data, field);
			GameState.Player other = state.AllPlayers.Find(p => SocialHandlers.PlayerId(p) == id);
			error = null;
			if (other != null && other != player && other.ServerId == player.ServerId)
				return other;
			error = AccountHandlers.Error(AccountHandlers.ErrorBadRequest, request.Name + ": no other player " + id);
			return null;
		}

		/// <summary>
		/// The hero templates of the player's fighting team, slot by slot (0: empty slot).
		/// </summary>
		private static JsonArray TeamTemplates(GameState.Player player)
		{
			JsonArray list = new JsonArray();
			for (int i = 0; i < player.Team.Count && i < GameState.TeamSize; i++)
			{
				GameState.Hero hero = HeroHandlers.FindHero(player, player.Team[i]);
				list.Add(hero == null ? 0 : hero.TemplateId);
			}
			return list;
		}

		private string LegionName(GameState.Player player)
		{
			LegionHandlers.Legion legion = state.Legions.Find(l => l.Id == player.LegionId);
			return legion == null ? string.Empty : legion.Name;
		}
		#endregion

		#region Arena
		/// <summary>
		/// The server's ladder, best rank first.
		/// </summary>
		private List<GameState.Player> Ladder(GameState.Player player)
		{
			return state.ArenaLadder.FindAll(p => p.ServerId == player.ServerId);
		}

		private int Rank(GameState.Player player)
		{
			return Ladder(player).IndexOf(player) + 1;
		}

		/// <summary>
		/// The silver and prestige a rank is worth: the ArenaRewardPrototype row of the rank, else of the nearest rank above
		/// it that the table names.
		/// </summary>
		private void RankReward(int rank, out int silver, out int reputation)
		{
			silver = 0;
			reputation = 0;
			int best = 0;
			foreach (Dictionary<string, string> row in server.Tables.Rows("ArenaRewardPrototype"))
			{
				int rowRank = Column(row, "rank");
				if (rowRank <= rank && rowRank > best)
				{
					best = rowRank;
					silver = Column(row, "coinReward");
					reputation = Column(row, "reputationReward");
				}
			}
		}

		private static int Column(Dictionary<string, string> row, string column)
		{
			string text;
			int value;
			return row.TryGetValue(column, out text) && int.TryParse(text, out value) ? value : 0;
		}

		/// <summary>
		/// A ladder entry as RankingItemData.GetRankingItemData reads it.
		/// </summary>
		private JsonObject ArenaEntry(GameState.Player player, int rank)
		{
			int silver, reputation;
			RankReward(rank, out silver, out reputation);
			return new JsonObject
			{
				["name"] = player.NickName, ["silver"] = silver, ["reputation"] = reputation, ["rank"] = rank,
				["playerID"] = SocialHandlers.PlayerId(player), ["level"] = TaskHandlers.MajorLevel(player),
				["groupName"] = LegionName(player), ["heroList"] = TeamTemplates(player), ["vipLevel"] = player.VipLevel,
			};
		}

		/// <summary>
		/// The ranks around the player's own (ArenaModule.ResponseGetArenaInfoList: arenaList, rank).
		/// </summary>
		private JsonObject GetPkList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> ladder = Ladder(player);
			int rank = ladder.IndexOf(player) + 1;
			JsonArray list = new JsonArray();
			for (int r = Math.Max(1, rank - ListAbove); r <= Math.Min(ladder.Count, rank + ListBelow); r++)
				list.Add(ArenaEntry(ladder[r - 1], r));
			return new JsonObject { ["code"] = 0, ["rank"] = rank, ["arenaList"] = list };
		}

		/// <summary>
		/// The best ranks (ArenaModule.ResponseGetTopInfoList: arenaList).
		/// </summary>
		private JsonObject PkTopList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> ladder = Ladder(player);
			JsonArray list = new JsonArray();
			for (int r = 1; r <= Math.Min(ladder.Count, TopNum); r++)
				list.Add(ArenaEntry(ladder[r - 1], r));
			return new JsonObject { ["code"] = 0, ["rank"] = Rank(player), ["arenaList"] = list };
		}

		/// <summary>
		/// Another player's line-up (ArenaModule.ResponseOtherPlayerBattleArray reads it as getPkInfo's answer, which the
		/// social part gives).
		/// </summary>
		private JsonObject GetOtherPlayerBattleArray(GameServer.Request request)
		{
			return handlers["getPkInfo"](request);
		}

		/// <summary>
		/// The result of a ranked fight that the client has fought (ArenaScene: pkID, win, battleString "data$win"):
		/// the fight's energy, the ranks swapped when the player beat a higher rank, for a win the silver and prestige that
		/// the list shows for the rank beaten and a card (ArenaModule.ResponseRankBattleReward: showMap, drawList; the
		/// goods in itemMap). The defender gets the battle report.
		/// </summary>
		private JsonObject RankBattle(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Player other = Other(request, player, "pkID", out error);
			if (other == null)
				return error;
			GameState.Recover(player, GameState.Now());
			if (player.Energy < FightEnergy)
				return AccountHandlers.Error(ErrorNoEnergy, "RankBattle: not enough energy");
			bool win = AccountHandlers.Text(request.Data, "win") == "true";
			int rank = Rank(player);
			int otherRank = Rank(other);
			JsonObject itemMap = new JsonObject();
			GameGoods.Give(player, GameGoods.Energy, -FightEnergy, itemMap);
			JsonArray showMap = new JsonArray();
			JsonArray drawList = new JsonArray();
			if (win)
			{
				int silver, reputation;
				RankReward(otherRank, out silver, out reputation);
				Reward(player, GameGoods.Silver, silver, showMap, itemMap);
				Reward(player, GameGoods.Prestige, reputation, showMap, itemMap);
				foreach (KeyValuePair<int, int> goods in ShopGoods(3))
				{
					bool drawn = drawList.Count == 0;
					drawList.Add(new JsonObject { ["pid"] = goods.Key, ["num"] = goods.Value, ["draw"] = drawn });
					if (drawn)
						GameGoods.Give(player, goods.Key, goods.Value, itemMap);
				}
				if (otherRank < rank)
				{
					int at = state.ArenaLadder.IndexOf(player);
					int otherAt = state.ArenaLadder.IndexOf(other);
					state.ArenaLadder[at] = other;
					state.ArenaLadder[otherAt] = player;
				}
			}
			string battleString = AccountHandlers.Text(request.Data, "battleString");
			if (!string.IsNullOrEmpty(battleString))
				SocialHandlers.AddBattleReport(state, other, player, battleString);
			return new JsonObject
			{
				["code"] = 0, ["rank"] = Rank(player), ["showMap"] = showMap, ["drawList"] = drawList, ["itemMap"] = itemMap,
			};
		}

		private static void Reward(GameState.Player player, int id, int num, JsonArray showMap, JsonObject itemMap)
		{
			if (num > 0 && GameGoods.Give(player, id, num, itemMap))
				showMap.Add(new JsonObject { ["pid"] = id, ["num"] = num });
		}

		/// <summary>
		/// The goods of the first rows of the arena shop that name any (the cards of a won fight).
		/// </summary>
		private List<KeyValuePair<int, int>> ShopGoods(int count)
		{
			List<KeyValuePair<int, int>> goods = new List<KeyValuePair<int, int>>();
			foreach (Dictionary<string, string> row in server.Tables.Rows("ArenaShopPrototype"))
			{
				List<KeyValuePair<int, int>> pairs = GameTables.Pairs(row, "itemID");
				if (pairs.Count > 0 && goods.Count < count)
					goods.Add(pairs[0]);
			}
			return goods;
		}

		/// <summary>
		/// The counts bought of an earlier day are dropped.
		/// </summary>
		private static void NewArenaShopDay(GameState.Player player)
		{
			long today = GameState.Now() / (24L * 3600 * 1000);
			if (player.ArenaShopDay != today)
			{
				player.ArenaDayBuys.Clear();
				player.ArenaShopDay = today;
			}
		}

		/// <summary>
		/// How many more of a shop row the player may buy (its daily or lifelong limit less what was bought).
		/// </summary>
		private static int ShopLeft(GameState.Player player, Dictionary<string, string> row)
		{
			List<KeyValuePair<int, int>> limit = GameTables.Pairs(row, "amountLimit");
			if (limit.Count == 0)
				return 0;
			int pid = Column(row, "pid");
			int bought;
			(limit[0].Key == LimitDaily ? player.ArenaDayBuys : player.ArenaBuys).TryGetValue(pid, out bought);
			return Math.Max(0, limit[0].Value - bought);
		}

		/// <summary>
		/// The arena shop's rows with what is left of each (ArenaModule.LoadExchangeShopData: the data load's arenaShop).
		/// </summary>
		internal static JsonObject ArenaShop(GameTables tables, GameState.Player player)
		{
			NewArenaShopDay(player);
			JsonArray shopList = new JsonArray();
			foreach (Dictionary<string, string> row in tables.Rows("ArenaShopPrototype"))
			{
				if (GameTables.Pairs(row, "itemID").Count > 0)
					shopList.Add(new JsonObject { ["pid"] = Column(row, "pid"), ["num"] = ShopLeft(player, row) });
			}
			return new JsonObject { ["shopList"] = shopList };
		}

		/// <summary>
		/// The lucky ranks of the coming round with their gold (ArenaLuckyRewardPrototype) and who holds them now; no round
		/// has ended on the stand-in (ArenaModule.LoadArenaData: the data load's luckRankList).
		/// </summary>
		internal static JsonObject LuckRankList(GameTables tables, GameState state, GameState.Player player)
		{
			List<GameState.Player> ladder = state.ArenaLadder.FindAll(p => p.ServerId == player.ServerId);
			JsonArray next = new JsonArray();
			foreach (Dictionary<string, string> row in tables.Rows("ArenaLuckyRewardPrototype"))
			{
				int rank = Column(row, "rank");
				List<KeyValuePair<int, int>> reward = GameTables.Pairs(row, "reward");
				JsonObject entry = new JsonObject { ["rank"] = rank, ["gold"] = reward.Count > 0 ? reward[0].Value : 0 };
				if (rank >= 1 && rank <= ladder.Count)
					entry["name"] = ladder[rank - 1].NickName;
				next.Add(entry);
			}
			return new JsonObject { ["nextRankList"] = next, ["lastRankList"] = new JsonArray() };
		}

		/// <summary>
		/// Buys num of an arena shop row (pid) with its price (ArenaModule.ResponseExchangeShopItem: showMap, arenaShopInfo
		/// with what is left of the row; the goods and the prestige in itemMap).
		/// </summary>
		private JsonObject ExchangeArenaGoods(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
			int num = (int)AccountHandlers.Number(request.Data, "num", 0);
			Dictionary<string, string> row = server.Tables.Row("ArenaShopPrototype", pid);
			List<KeyValuePair<int, int>> goods = GameTables.Pairs(row, "itemID");
			List<KeyValuePair<int, int>> price = GameTables.Pairs(row, "price");
			if (goods.Count == 0 || num <= 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ExchangeArenaGoods: no goods " + pid);
			if (TaskHandlers.MajorLevel(player) < Column(row, "lvLimit"))
				return AccountHandlers.Error(ErrorLevelTooLow, "ExchangeArenaGoods: level too low for " + pid);
			NewArenaShopDay(player);
			if (ShopLeft(player, row) < num)
				return AccountHandlers.Error(ErrorLimitReached, "ExchangeArenaGoods: no more " + pid + " to buy");
			foreach (KeyValuePair<int, int> cost in price)
			{
				if (!GameGoods.Has(player, cost.Key, (long)cost.Value * num))
					return AccountHandlers.Error(ErrorNotEnough, "ExchangeArenaGoods: too little " + cost.Key);
			}
			JsonObject itemMap = new JsonObject();
			foreach (KeyValuePair<int, int> cost in price)
				GameGoods.Give(player, cost.Key, -(long)cost.Value * num, itemMap);
			JsonArray showMap = new JsonArray();
			foreach (KeyValuePair<int, int> item in goods)
			{
				GameGoods.Give(player, item.Key, (long)item.Value * num, itemMap);
				showMap.Add(new JsonObject { ["pid"] = item.Key, ["num"] = item.Value * num });
			}
			Dictionary<int, int> buys = GameTables.Pairs(row, "amountLimit")[0].Key == LimitDaily ? player.ArenaDayBuys : player.ArenaBuys;
			int bought;
			buys.TryGetValue(pid, out bought);
			buys[pid] = bought + num;
			return new JsonObject
			{
				["code"] = 0, ["showMap"] = showMap, ["arenaShopInfo"] = new JsonObject { ["pid"] = pid, ["num"] = ShopLeft(player, row) },
				["itemMap"] = itemMap,
			};
		}
		#endregion

		#region Tournament
		/// <summary>
		/// The fights of an earlier day are renewed and the exchanges counted by the day (or an earlier week's) dropped.
		/// </summary>
		private void NewPkDay(GameState.Player player)
		{
			long today = GameState.Now() / (24L * 3600 * 1000);
			if (player.PkDay == today)
				return;
			bool newWeek = player.PkDay / 7 != today / 7;
			player.PkDay = today;
			player.PkNum = PkFightsADay;
			foreach (int pid in new List<int>(player.PkExchanges.Keys))
			{
				EnumTimes times = Times(server.Tables.Row("TournamentShopPrototype", pid));
				if (times == EnumTimes.Day || (times == EnumTimes.Week && newWeek))
					player.PkExchanges.Remove(pid);
			}
		}

		// TournamentShopPrototype's times kinds (EnumTournamentExchangeType).
		private enum EnumTimes
		{
			Week,
			Day,
			Only,
		}

		private static EnumTimes Times(Dictionary<string, string> row)
		{
			string text;
			int kind;
			if (row != null && row.TryGetValue("times", out text) && int.TryParse(text.Split('=')[0], out kind))
				return (EnumTimes)kind;
			return EnumTimes.Only;
		}

		/// <summary>
		/// The server's tournament board: most points first, then in the order the players were made.
		/// </summary>
		private List<GameState.Player> Board(GameState.Player player)
		{
			List<GameState.Player> board = state.AllPlayers.FindAll(p => p.ServerId == player.ServerId);
			List<GameState.Player> made = new List<GameState.Player>(board);
			board.Sort((a, b) => a.PkPoints != b.PkPoints ? b.PkPoints.CompareTo(a.PkPoints) : made.IndexOf(a).CompareTo(made.IndexOf(b)));
			return board;
		}

		private JsonObject PlayerInfo(GameState.Player player)
		{
			return new JsonObject { ["rankNum"] = Board(player).IndexOf(player) + 1, ["points"] = player.PkPoints, ["num"] = player.PkNum };
		}

		private static JsonObject HistoryMap(GameState.Player player)
		{
			JsonObject history = new JsonObject();
			foreach (KeyValuePair<int, int> exchange in player.PkExchanges)
				history[exchange.Key.ToString()] = exchange.Value;
			return history;
		}

		/// <summary>
		/// A tournament player as TournamentEnemyItem reads it; its type (EnumTournamentEnemyType: 0 weaker, 1 as strong,
		/// 2 stronger) by its points against the player's.
		/// </summary>
		private JsonObject PkEntry(GameState.Player player, GameState.Player other, List<GameState.Player> board)
		{
			JsonArray team = new JsonArray();
			foreach (JsonNode templateId in TeamTemplates(other))
			{
				if ((int)templateId != 0)
					team.Add((int)templateId);
			}
			return new JsonObject
			{
				["playerID"] = SocialHandlers.PlayerId(other), ["fightValue"] = 0,
				["type"] = other.PkPoints < player.PkPoints ? 0 : other.PkPoints == player.PkPoints ? 1 : 2,
				["playerName"] = other.NickName, ["level"] = TaskHandlers.MajorLevel(other), ["rankNum"] = board.IndexOf(other) + 1,
				["points"] = other.PkPoints, ["teamList"] = team, ["vipLevel"] = other.VipLevel, ["groupName"] = LegionName(other),
			};
		}

		/// <summary>
		/// The player's rank, points, fights left, exchanges and honour (TournamentModule.ResponsePlayerPKInfo).
		/// </summary>
		private JsonObject GetPlayerPkInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			NewPkDay(player);
			return new JsonObject
			{
				["code"] = 0, ["playerInfo"] = PlayerInfo(player), ["historyMap"] = HistoryMap(player), ["nowReward"] = player.PkHonour,
			};
		}

		/// <summary>
		/// The players nearest to the player on the board, the one above first (TournamentModule.ResponseFindPKPlayer: pkMap).
		/// </summary>
		private JsonObject PkFindPkPlayers(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> board = Board(player);
			int at = board.IndexOf(player);
			JsonObject pkMap = new JsonObject();
			for (int step = 1; pkMap.Count < PkOpponents && (at - step >= 0 || at + step < board.Count); step++)
			{
				foreach (int i in new[] { at - step, at + step })
				{
					if (i >= 0 && i < board.Count && pkMap.Count < PkOpponents)
						pkMap[SocialHandlers.PlayerId(board[i])] = PkEntry(player, board[i], board);
				}
			}
			return new JsonObject { ["code"] = 0, ["pkMap"] = pkMap };
		}

		/// <summary>
		/// Asks to fight a player (TournamentModule.ResponsePKAsk: code 0 goes on to getPkInfo); refused without fights
		/// left.
		/// </summary>
		private JsonObject SendPkAsk(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			if (Other(request, player, "pkPlayerID", out error) == null)
				return error;
			NewPkDay(player);
			if (player.PkNum <= 0)
				return AccountHandlers.Error(ErrorNoFightsLeft, "SendPkAsk: no tournament fights left today");
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// The result of a tournament fight that the client has fought (TournamentScene: pkPlayerID, result 0 won / 1
		/// lost, battleString): a fight and its energy taken; a win gives points and honour, the beaten player may take
		/// revenge and a revenge taken leaves the player's list; the defender gets the battle report
		/// (TournamentModule.ResponsePK: playerInfo, historyMap, nowReward; the energy in itemMap).
		/// </summary>
		private JsonObject CreatePkInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Player other = Other(request, player, "pkPlayerID", out error);
			if (other == null)
				return error;
			NewPkDay(player);
			GameState.Recover(player, GameState.Now());
			if (player.PkNum <= 0)
				return AccountHandlers.Error(ErrorNoFightsLeft, "CreatePkInfo: no tournament fights left today");
			if (player.Energy < FightEnergy)
				return AccountHandlers.Error(ErrorNoEnergy, "CreatePkInfo: not enough energy");
			JsonObject itemMap = new JsonObject();
			GameGoods.Give(player, GameGoods.Energy, -FightEnergy, itemMap);
			player.PkNum--;
			if (AccountHandlers.Number(request.Data, "result", 1) == 0)
			{
				player.PkPoints += PkWinPoints;
				player.PkHonour += PkWinHonour;
				player.PkLostTo.Remove(other);
				if (!other.PkLostTo.Contains(player))
					other.PkLostTo.Add(player);
			}
			string battleString = AccountHandlers.Text(request.Data, "battleString");
			if (!string.IsNullOrEmpty(battleString))
				SocialHandlers.AddBattleReport(state, other, player, battleString);
			return new JsonObject
			{
				["code"] = 0, ["playerInfo"] = PlayerInfo(player), ["historyMap"] = HistoryMap(player),
				["nowReward"] = player.PkHonour, ["itemMap"] = itemMap,
			};
		}

		/// <summary>
		/// The players who beat the player and were not yet beaten back (TournamentModule.ResponseBitchList: pkLostList).
		/// </summary>
		private JsonObject PkGetRevengeList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> board = Board(player);
			JsonArray list = new JsonArray();
			foreach (GameState.Player other in player.PkLostTo)
				list.Add(PkEntry(player, other, board));
			return new JsonObject { ["code"] = 0, ["pkLostList"] = list };
		}

		/// <summary>
		/// The best of the board (TournamentModule.ResponseRankList: topTen).
		/// </summary>
		private JsonObject GetPkRankTopTen(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Player> board = Board(player);
			JsonArray list = new JsonArray();
			for (int i = 0; i < board.Count && i < PkTopNum; i++)
				list.Add(PkEntry(player, board[i], board));
			return new JsonObject { ["code"] = 0, ["topTen"] = list };
		}

		/// <summary>
		/// Buys num of an honour shop row (pid) with its honour cost, within its limit (TournamentModule.ResponseExchange:
		/// historyMap, nowReward, playerInfo; the goods in itemMap).
		/// </summary>
		private JsonObject PkExchangePrize(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
			int num = (int)AccountHandlers.Number(request.Data, "num", 0);
			Dictionary<string, string> row = server.Tables.Row("TournamentShopPrototype", pid);
			List<KeyValuePair<int, int>> goods = GameTables.Pairs(row, "itemID");
			if (goods.Count == 0 || num <= 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "PkExchangePrize: no goods " + pid);
			if (TaskHandlers.MajorLevel(player) < Column(row, "level"))
				return AccountHandlers.Error(ErrorLevelTooLow, "PkExchangePrize: level too low for " + pid);
			NewPkDay(player);
			int exchanged;
			player.PkExchanges.TryGetValue(pid, out exchanged);
			string times;
			row.TryGetValue("times", out times);
			if (times == null || exchanged + num > int.Parse(times.Split('=')[1]))
				return AccountHandlers.Error(ErrorLimitReached, "PkExchangePrize: no more " + pid + " to exchange");
			long cost = (long)GameTables.Pairs(row, "cost")[0].Value * num;
			if (player.PkHonour < cost)
				return AccountHandlers.Error(ErrorNotEnough, "PkExchangePrize: too little honour");
			JsonObject itemMap = new JsonObject();
			foreach (KeyValuePair<int, int> item in goods)
				GameGoods.Give(player, item.Key, (long)item.Value * num, itemMap);
			player.PkHonour -= cost;
			player.PkExchanges[pid] = exchanged + num;
			return new JsonObject
			{
				["code"] = 0, ["historyMap"] = HistoryMap(player), ["nowReward"] = player.PkHonour,
				["playerInfo"] = PlayerInfo(player), ["itemMap"] = itemMap,
			};
		}
		#endregion
	}
}
