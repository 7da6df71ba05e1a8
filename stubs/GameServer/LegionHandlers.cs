// Stand-in for the game server's requests of the legion: not a rebuilt server.
// It keeps the legions of each server (GameState.Legions: name, texts, password, leader and vice leaders,
// members, applications, construction points, the hall, shop and visit buildings, the history) and answers the
// legion requests (list, create, apply/cancel/leave, info, members, applications, member management, texts and
// password, disbanding, hall donations and upgrades, shop purchases and upgrades, visits) with the blocks that
// LegionModule and the legion screens read. Costs, rewards and buildings come from the client's legion tables
// (LegionBuildPrototype, LegionDevotePrototype, LegionShopPrototype, LegionVisitRewardPrototype); nothing resets
// by day. The goods given or taken (all but the contribution) go through GameGoods, into the answer's itemMap.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class LegionHandlers
	{
		// Legions listed a page (LegionListUI shows "more" from 10 on).
		public const int ListPageSize = 10;
		// Members a legion holds (LegionData.LegionMembersNumMax): the tables name no number.
		public const int MaxMembers = 30;
		// Silver and gold a legion costs (LegionCreateUI's own checks).
		public const long CreateSilver = 500000;
		public const long CreateGold = 500;
		// Contribution a visit paid with contribution costs (LegionVisitsUI's own check).
		public const long VisitDevote = 50;
		// The VIP purchase of visits paid with gold (LegionModule.LEGION_VISIT_METHOD_ID).
		public const int VisitMethodId = 103978;
		// Item ids of the currencies (EnumBaseProperties) and of the contribution (LegionHistoryUICell).
		public const int Silver = 100053;
		public const int Gold = 100054;
		public const int Contribution = 100057;
		public const int Construction = 100058;
		// LegionBuildPrototype types of the hall, the shop and the visit building.
		public const int HallType = 1;
		public const int ShopType = 2;
		public const int VisitType = 3;

		public class Apply
		{
			public GameState.Player Player;
			public long Time;
		}

		public class History
		{
			public long Id;
			public GameState.Player Player;
			public string Type;
			public string Content = "";
			// Seconds (LegionHistoryUICell reads them so).
			public long Time;
		}

		public class Legion
		{
			public string Id;
			public int ServerId;
			public string Name;
			public string Declaration = "";
			public string Notice = "";
			// "" until the leader sets one.
			public string Password = "";
			public GameState.Player Legatus;
			public List<GameState.Player> ViceLegatus = new List<GameState.Player>();
			// The leader first, then the others in the order they joined.
			public List<GameState.Player> Members = new List<GameState.Player>();
			public List<Apply> Applys = new List<Apply>();
			// Construction points (legion "legionDevote").
			public long Devote;
			// LegionBuildPrototype ids of the buildings.
			public int HallPid;
			public int ShopPid;
			public int VisitPid;
			public int VisitCount;
			// Gem goods left: item id -> count.
			public Dictionary<int, int> GemStock = new Dictionary<int, int>();
			public List<History> Historys = new List<History>();
			public long NextHistoryId = 1;
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public LegionHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("LegionGetList", LegionGetList);
			handlers.Add("LegionCreate", LegionCreate);
			handlers.Add("LegionInfo", LegionInfo);
			handlers.Add("LegionMembers", LegionMembers);
			handlers.Add("LegionApplys", LegionApplys);
			handlers.Add("LegionJoinOut", LegionJoinOut);
			handlers.Add("LegionManage", LegionManage);
			handlers.Add("LegionUpdate", LegionUpdate);
			handlers.Add("LegionHistory", LegionHistoryList);
			handlers.Add("LegionHall", LegionHall);
			handlers.Add("LegionShop", LegionShop);
			handlers.Add("LegionGG", LegionGG);
		}

		#region State
		/// <summary>
		/// The player id the client knows a player by (LoginData.PlayerID: "serverId-accountId").
		/// </summary>
		public static string PlayerId(GameState.Player player)
		{
			return player.ServerId + "-" + player.AccountId;
		}

		private static int Level(GameState.Player player)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			return major == null ? 1 : major.Level;
		}

		private static int PhotoId(GameState.Player player)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			return major == null ? 0 : major.TemplateId;
		}

		/// <summary>
		/// A new legion of the server with the player as its leader and only member, its buildings at their first
		/// level (the first LegionBuildPrototype row of each type) and the gem goods of the legion shop table.
		/// </summary>
		public static Legion NewLegion(GameState state, GameTables tables, GameState.Player legatus, string name)
		{
			Legion legion = new Legion();
			legion.Id = (state.NextLegionId++).ToString();
			legion.ServerId = legatus.ServerId;
			legion.Name = name;
			legion.Legatus = legatus;
			legion.Members.Add(legatus);
			legion.HallPid = FirstBuild(tables, HallType);
			legion.ShopPid = FirstBuild(tables, ShopType);
			legion.VisitPid = FirstBuild(tables, VisitType);
			foreach (Dictionary<string, string> row in tables.Rows("LegionShopPrototype"))
			{
				foreach (KeyValuePair<int, int> item in GameTables.Pairs(row, "itemID"))
					legion.GemStock[item.Key] = (int)Number(row, "dayLimit");
			}
			state.Legions.Add(legion);
			legatus.LegionId = legion.Id;
			AddHistory(legion, legatus, "create", "");
			return legion;
		}

		private static int FirstBuild(GameTables tables, int type)
		{
			foreach (Dictionary<string, string> row in tables.Rows("LegionBuildPrototype"))
			{
				if (Number(row, "type") == type)
					return (int)Number(row, "pid");
			}
			return 0;
		}

		private static void AddHistory(Legion legion, GameState.Player player, string type, string content)
		{
			legion.Historys.Add(new History
			{
				Id = legion.NextHistoryId++, Player = player, Type = type, Content = content, Time = GameState.Now() / 1000,
			});
		}

		private Legion FindLegion(string id)
		{
			return state.Legions.Find(l => l.Id == id);
		}

		/// <summary>
		/// The legion of the request's legionID, which the player must be a member of; or null (then error holds the
		/// answer).
		/// </summary>
		private Legion MyLegion(GameServer.Request request, GameState.Player player, out JsonObject error)
		{
			error = null;
			string id = AccountHandlers.Text(request.Data, "legionID") ?? player.LegionId;
			Legion legion = FindLegion(id);
			if (legion == null || !legion.Members.Contains(player))
			{
				error = AccountHandlers.Error(AccountHandlers.ErrorBadRequest, request.Name + ": not a member of legion " + id);
				return null;
			}
			return legion;
		}

		private GameState.Player FindMember(Legion legion, string playerId)
		{
			return legion.Members.Find(p => PlayerId(p) == playerId);
		}

		private static void Leave(Legion legion, GameState.Player player)
		{
			legion.Members.Remove(player);
			legion.ViceLegatus.Remove(player);
			player.LegionId = "0";
		}

		private static long Number(Dictionary<string, string> row, string key)
		{
			string text;
			long number;
			return row != null && row.TryGetValue(key, out text) && long.TryParse(text, out number) ? number : 0;
		}

		private static int Require(Dictionary<string, string> row, string key, int id)
		{
			foreach (KeyValuePair<int, int> pair in GameTables.Pairs(row, key))
			{
				if (pair.Key == id)
					return pair.Value;
			}
			return 0;
		}

		/// <summary>
		/// What the player has of a currency that a legion table names as a cost.
		/// </summary>
		private static long Wallet(GameState.Player player, int id)
		{
			switch (id)
			{
				case Silver: return player.Silver;
				case Gold: return player.Gold;
				case Contribution: return player.LegionDevote;
				default: return 0;
			}
		}

		/// <summary>
		/// Takes a cost a legion table names: contribution here, the goods through GameGoods (into the itemMap).
		/// </summary>
		private static void Pay(GameState.Player player, int id, long count, JsonObject itemMap)
		{
			if (id == Contribution)
				player.LegionDevote -= count;
			else
				GameGoods.Give(player, id, -count, itemMap);
		}

		/// <summary>
		/// Gives what a legion table names as a reward: contribution here, the goods (silver, prestige, stamina,
		/// props) through GameGoods (into the itemMap).
		/// </summary>
		private static void Give(GameState.Player player, int id, int count, JsonObject itemMap)
		{
			if (id == Contribution)
			{
				player.LegionDevote += count;
				player.LegionDevoteTotal += count;
			}
			else
				GameGoods.Give(player, id, count, itemMap);
		}
		#endregion

		#region Answer blocks
		/// <summary>
		/// LegionData.GetLegionData.
		/// </summary>
		private JsonObject LegionEntity(Legion legion)
		{
			JsonArray vice = new JsonArray();
			foreach (GameState.Player p in legion.ViceLegatus)
				vice.Add(PlayerId(p));
			return new JsonObject
			{
				["legionID"] = legion.Id, ["legionName"] = legion.Name, ["legionDeclaration"] = legion.Declaration,
				["legionNotice"] = legion.Notice, ["level"] = BuildLevel(legion.HallPid), ["legatus"] = PlayerId(legion.Legatus),
				["legatus2"] = vice, ["currentNum"] = legion.Members.Count, ["maxNum"] = MaxMembers,
				["legionDevote"] = legion.Devote, ["legionfightValue"] = 0,
			};
		}

		private int BuildLevel(int pid)
		{
			return (int)Number(server.Tables.Row("LegionBuildPrototype", pid), "buildLevel");
		}

		/// <summary>
		/// LegionItemData.GetLegionItemData: a legion as the list shows it, with its leader.
		/// </summary>
		private JsonObject ListEntry(Legion legion)
		{
			GameState.Player legatus = legion.Legatus;
			return new JsonObject
			{
				["legatus"] = PlayerId(legatus), ["legatusName"] = legatus.NickName, ["legatusLevel"] = Level(legatus),
				["legionID"] = legion.Id, ["legionName"] = legion.Name, ["legatusSex"] = legatus.Sex, ["legatusArenaRank"] = 0,
				["chatPhotoID"] = PhotoId(legatus), ["photoID"] = PhotoId(legatus), ["level"] = BuildLevel(legion.HallPid),
				["legionDeclaration"] = legion.Declaration, ["currentNum"] = legion.Members.Count, ["maxNum"] = MaxMembers,
				["legionfightValue"] = 0,
			};
		}

		/// <summary>
		/// LegionMembersItemData.GetLegionMembersItemData.
		/// </summary>
		private JsonArray Members(Legion legion)
		{
			JsonArray members = new JsonArray();
			foreach (GameState.Player p in legion.Members)
			{
				JsonObject member = new JsonObject
				{
					["playerID"] = PlayerId(p), ["nickName"] = p.NickName, ["level"] = Level(p), ["sex"] = p.Sex, ["fightValue"] = 0,
					["photoID"] = PhotoId(p), ["arenaRank"] = 0, ["loginTime"] = 0, ["isFriend"] = false,
					["devote"] = p.LegionDevote, ["maxDevote"] = p.LegionDevoteTotal, ["buildDay"] = p.LegionBuildTime,
					["visit"] = p.LegionVisitNum, ["compare"] = 0, ["buyItem"] = Counts(p.LegionBuyProps),
					["gemItem"] = Counts(p.LegionBuyGems),
				};
				if (p.LegionBuildType.Length > 0)
					member["build"] = p.LegionBuildType;
				members.Add(member);
			}
			return members;
		}

		private static JsonObject Counts(Dictionary<string, int> counts)
		{
			JsonObject map = new JsonObject();
			foreach (KeyValuePair<string, int> count in counts)
				map[count.Key] = count.Value;
			return map;
		}

		/// <summary>
		/// LegionApplyItemData.GetLegionApplyItemData.
		/// </summary>
		private JsonArray Applys(Legion legion)
		{
			JsonArray applys = new JsonArray();
			foreach (Apply apply in legion.Applys)
			{
				GameState.Player p = apply.Player;
				applys.Add(new JsonObject
				{
					["playerID"] = PlayerId(p), ["nickName"] = p.NickName, ["level"] = Level(p), ["sex"] = p.Sex, ["fightValue"] = 0,
					["photoID"] = PhotoId(p), ["arenaRank"] = 0, ["applyTime"] = apply.Time.ToString(),
				});
			}
			return applys;
		}

		/// <summary>
		/// LegionHistoryItemData.GetLegionHistoryItemData.
		/// </summary>
		private JsonArray Historys(Legion legion)
		{
			JsonArray historys = new JsonArray();
			foreach (History history in legion.Historys)
			{
				GameState.Player p = history.Player;
				historys.Add(new JsonObject
				{
					["historyID"] = history.Id.ToString(), ["playerID"] = PlayerId(p), ["nickName"] = p.NickName, ["sex"] = p.Sex,
					["chatPhotoID"] = PhotoId(p), ["type"] = history.Type, ["content"] = history.Content,
					["time"] = history.Time.ToString(), ["level"] = Level(p),
				});
			}
			return historys;
		}

		private static JsonObject LegionHallEntity(Legion legion)
		{
			return new JsonObject { ["currentPid"] = legion.HallPid };
		}

		/// <summary>
		/// LegionShopData.GetLegionShopData: the gem goods (the legion shop table's items, the legion's stock left);
		/// nothing refreshes them, so no count-down.
		/// </summary>
		private JsonObject LegionShopEntity(Legion legion)
		{
			JsonArray goods = new JsonArray();
			foreach (Dictionary<string, string> row in server.Tables.Rows("LegionShopPrototype"))
			{
				List<KeyValuePair<int, int>> price = GameTables.Pairs(row, "price");
				foreach (KeyValuePair<int, int> item in GameTables.Pairs(row, "itemID"))
				{
					int left;
					legion.GemStock.TryGetValue(item.Key, out left);
					goods.Add(new JsonObject
					{
						["itemID"] = item.Key, ["itemNum"] = item.Value, ["remainNum"] = left,
						["coinType"] = price.Count > 0 ? price[0].Key : Contribution, ["coinValue"] = price.Count > 0 ? price[0].Value : 0,
					});
				}
			}
			return new JsonObject { ["currentPid"] = legion.ShopPid, ["collingTime"] = 0, ["goods"] = goods };
		}

		/// <summary>
		/// LegionVisiterData.GetLegionVisiterData: the visits made in the legion, up to one a member.
		/// </summary>
		private static JsonObject LegionVisitEntity(Legion legion)
		{
			return new JsonObject { ["currentPid"] = legion.VisitPid, ["visitNum"] = legion.VisitCount, ["maxVisit"] = MaxMembers };
		}

		/// <summary>
		/// Every block of the legion (LegionModule.ResponseGetLegionInfoData, LegionCreateUI.ResponseCreateLegionData).
		/// </summary>
		private JsonObject LegionAll(Legion legion)
		{
			return new JsonObject
			{
				["legionEntity"] = LegionEntity(legion), ["members"] = Members(legion), ["legionHall"] = LegionHallEntity(legion),
				["legionShop"] = LegionShopEntity(legion), ["legionGG"] = LegionVisitEntity(legion), ["legionHistorys"] = Historys(legion),
			};
		}
		#endregion

		#region List, create, join and leave
		/// <summary>
		/// A page of the server's legions whose name holds the searched name (LegionModule.ResponseGetLegionListData:
		/// legionList, joinList the legions the player applied to, collingTime no wait before joining).
		/// </summary>
		private JsonObject LegionGetList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long page = Math.Max(1, AccountHandlers.Number(request.Data, "page", 1));
			string name = AccountHandlers.Text(request.Data, "name") ?? "";
			List<Legion> found = state.Legions.FindAll(l => l.ServerId == player.ServerId && l.Name.Contains(name));
			JsonArray list = new JsonArray();
			for (int i = (int)(page - 1) * ListPageSize; i < found.Count && i < page * ListPageSize; i++)
				list.Add(ListEntry(found[i]));
			JsonArray joinList = new JsonArray();
			foreach (Legion legion in state.Legions)
			{
				if (legion.Applys.Exists(a => a.Player == player))
					joinList.Add(legion.Id);
			}
			return new JsonObject { ["legionList"] = list, ["joinList"] = joinList, ["collingTime"] = 0 };
		}

		/// <summary>
		/// Creates a legion paid with silver or gold (legionName, legionType "silver"/"gold"), the player its leader;
		/// answers all its blocks (LegionCreateUI.ResponseCreateLegionData) and the wallet in the itemMap.
		/// </summary>
		private JsonObject LegionCreate(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string name = AccountHandlers.Text(request.Data, "legionName");
			if (string.IsNullOrWhiteSpace(name))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the legion name is empty");
			if (player.LegionId != "0")
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "already in legion " + player.LegionId);
			if (state.Legions.Exists(l => l.ServerId == player.ServerId && l.Name == name))
				return AccountHandlers.Error(AccountHandlers.ErrorNameTaken, "the legion name " + name + " is taken");
			bool gold = AccountHandlers.Text(request.Data, "legionType") == "gold";
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, gold ? Gold : Silver, gold ? -CreateGold : -CreateSilver, itemMap))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not enough " + (gold ? "gold" : "silver"));
			foreach (Legion other in state.Legions)
				other.Applys.RemoveAll(a => a.Player == player);
			JsonObject answer = LegionAll(NewLegion(state, server.Tables, player, name));
			answer["itemMap"] = itemMap;
			return answer;
		}

		/// <summary>
		/// Applies to a legion, cancels the application, or leaves the player's legion (legionID, legionType
		/// join/cancal/exit); answers the legion's id (LegionModule.ResponseLegionJoinOutData).
		/// </summary>
		private JsonObject LegionJoinOut(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string id = AccountHandlers.Text(request.Data, "legionID");
			Legion legion = FindLegion(id);
			if (legion == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no legion " + id);
			switch (AccountHandlers.Text(request.Data, "legionType"))
			{
				case "join":
					if (player.LegionId != "0")
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "already in legion " + player.LegionId);
					if (!legion.Applys.Exists(a => a.Player == player))
						legion.Applys.Add(new Apply { Player = player, Time = GameState.Now() });
					break;
				case "cancal":
					legion.Applys.RemoveAll(a => a.Player == player);
					break;
				case "exit":
					if (!legion.Members.Contains(player))
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not a member of legion " + id);
					if (legion.Legatus == player)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the leader hands the legion over or disbands it");
					Leave(legion, player);
					AddHistory(legion, player, "exit", "");
					break;
				default:
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "unknown legionType " + AccountHandlers.Text(request.Data, "legionType"));
			}
			return new JsonObject { ["legionID"] = legion.Id };
		}
		#endregion

		#region Info, members, applications, history
		/// <summary>
		/// All blocks of the player's legion (LegionModule.ResponseGetLegionInfoData).
		/// </summary>
		private JsonObject LegionInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			return legion == null ? error : LegionAll(legion);
		}

		/// <summary>
		/// Members and applications (LegionModule.ResponseGetLegionMembersListData).
		/// </summary>
		private JsonObject LegionMembers(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			if (legion == null)
				return error;
			return new JsonObject { ["members"] = Members(legion), ["applys"] = Applys(legion) };
		}

		/// <summary>
		/// Applications (LegionModule.ResponseGetLegionApplyListData).
		/// </summary>
		private JsonObject LegionApplys(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			return legion == null ? error : new JsonObject { ["applys"] = Applys(legion) };
		}

		/// <summary>
		/// The history (LegionModule.ResponseGetLegionHistoryData).
		/// </summary>
		private JsonObject LegionHistoryList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			return legion == null ? error : new JsonObject { ["legionHistorys"] = Historys(legion) };
		}
		#endregion

		#region Management
		/// <summary>
		/// Acts on a member or applicant (LegionModule.SendManagerMembersMessage: legionType pass/passAll/refuse/
		/// refuseAll/kick/updown/transfer, legionPlayerID, password for a transfer); answers the legion, its members
		/// and applications (ResponseManagerMembersData).
		/// </summary>
		private JsonObject LegionManage(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			if (legion == null)
				return error;
			string target = AccountHandlers.Text(request.Data, "legionPlayerID") ?? "";
			string type = AccountHandlers.Text(request.Data, "legionType");
			switch (type)
			{
				case "pass":
				case "passAll":
					foreach (Apply apply in legion.Applys.FindAll(a => type == "passAll" || PlayerId(a.Player) == target))
					{
						GameState.Player joiner = apply.Player;
						foreach (Legion other in state.Legions)
							other.Applys.RemoveAll(a => a.Player == joiner);
						if (joiner.LegionId != "0")
							continue;
						legion.Members.Add(joiner);
						joiner.LegionId = legion.Id;
						AddHistory(legion, joiner, "join", "");
					}
					break;
				case "refuse":
				case "refuseAll":
					legion.Applys.RemoveAll(a => type == "refuseAll" || PlayerId(a.Player) == target);
					break;
				case "kick":
				case "updown":
				case "transfer":
					GameState.Player member = FindMember(legion, target);
					if (member == null || member == legion.Legatus)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, type + ": " + target + " is no member besides the leader");
					if (type == "kick")
					{
						Leave(legion, member);
						AddHistory(legion, member, "kick", player.NickName);
					}
					else if (type == "updown")
					{
						bool up = !legion.ViceLegatus.Remove(member);
						if (up)
							legion.ViceLegatus.Add(member);
						AddHistory(legion, member, up ? "up" : "down", "");
					}
					else
					{
						if (AccountHandlers.Text(request.Data, "password") != legion.Password)
							return AccountHandlers.Error(AccountHandlers.ErrorWrongPassword, "wrong legion password");
						legion.ViceLegatus.Remove(member);
						legion.Legatus = member;
						legion.Members.Remove(member);
						legion.Members.Insert(0, member);
						AddHistory(legion, member, "transfer", "");
					}
					break;
				default:
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "unknown legionType " + type);
			}
			return new JsonObject { ["legionEntity"] = LegionEntity(legion), ["members"] = Members(legion), ["applys"] = Applys(legion) };
		}

		/// <summary>
		/// Changes the password (password, newPassword: the old one must match once one is set), the declaration or
		/// the notice, or disbands the legion (kill, with its password). LegionNoticeUI, LegionPWDUI and
		/// LegionRemoveUI read nothing of the answer but its coming; it holds the legion's id.
		/// </summary>
		private JsonObject LegionUpdate(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			if (legion == null)
				return error;
			string password = AccountHandlers.Text(request.Data, "password");
			switch (AccountHandlers.Text(request.Data, "legionType"))
			{
				case "password":
					string newPassword = AccountHandlers.Text(request.Data, "newPassword");
					if (legion.Password.Length > 0 && password != legion.Password)
						return AccountHandlers.Error(AccountHandlers.ErrorWrongPassword, "wrong legion password");
					if (string.IsNullOrEmpty(newPassword))
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the new password is empty");
					legion.Password = newPassword;
					break;
				case "declaration":
					legion.Declaration = AccountHandlers.Text(request.Data, "declaration") ?? "";
					break;
				case "notice":
					legion.Notice = AccountHandlers.Text(request.Data, "notice") ?? "";
					break;
				case "kill":
					if (legion.Legatus != player)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "only the leader disbands the legion");
					if (password != legion.Password)
						return AccountHandlers.Error(AccountHandlers.ErrorWrongPassword, "wrong legion password");
					foreach (GameState.Player member in legion.Members)
						member.LegionId = "0";
					state.Legions.Remove(legion);
					break;
				default:
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "unknown legionType " + AccountHandlers.Text(request.Data, "legionType"));
			}
			return new JsonObject { ["legionID"] = legion.Id };
		}
		#endregion

		#region Buildings
		/// <summary>
		/// Upgrades a building to its next LegionBuildPrototype row, paid with the legion's construction points.
		/// </summary>
		private JsonObject Upgrade(Legion legion, ref int pid)
		{
			Dictionary<string, string> row = server.Tables.Row("LegionBuildPrototype", pid);
			int next = (int)Number(row, "nextID");
			if (next == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the building " + pid + " is at its last level");
			int cost = Require(row, "upgradeRequire", Construction);
			if (legion.Devote < cost)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not enough construction points");
			legion.Devote -= cost;
			pid = next;
			return null;
		}

		/// <summary>
		/// A donation to the hall (legionType build, buildType a LegionDevotePrototype id: its cost paid, its
		/// construction points to the legion and contribution to the player) or the hall's upgrade (upgrade);
		/// answers the legion, the hall, the members and the history (LegionHallUI.ResponseOperateLegionHallData), the
		/// goods in the itemMap.
		/// </summary>
		private JsonObject LegionHall(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			if (legion == null)
				return error;
			JsonObject itemMap = new JsonObject();
			if (AccountHandlers.Text(request.Data, "legionType") == "upgrade")
			{
				error = Upgrade(legion, ref legion.HallPid);
				if (error != null)
					return error;
			}
			else
			{
				string buildType = AccountHandlers.Text(request.Data, "buildType");
				Dictionary<string, string> row = server.Tables.Row("LegionDevotePrototype", AccountHandlers.Number(request.Data, "buildType", 0));
				if (row == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no donation " + buildType);
				if (player.LegionBuildType.Length > 0)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "donated already");
				List<KeyValuePair<int, int>> costs = GameTables.Pairs(row, "devoteRequire");
				foreach (KeyValuePair<int, int> cost in costs)
				{
					if (Wallet(player, cost.Key) < cost.Value)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not enough " + cost.Key);
				}
				foreach (KeyValuePair<int, int> cost in costs)
					Pay(player, cost.Key, cost.Value, itemMap);
				foreach (KeyValuePair<int, int> reward in GameTables.Pairs(row, "devoteReward"))
				{
					if (reward.Key == Construction)
						legion.Devote += reward.Value;
					else
						Give(player, reward.Key, reward.Value, itemMap);
				}
				player.LegionBuildType = buildType;
				player.LegionBuildTime = GameState.Now();
				AddHistory(legion, player, "build", buildType);
			}
			return new JsonObject
			{
				["legionEntity"] = LegionEntity(legion), ["legionHall"] = LegionHallEntity(legion),
				["members"] = Members(legion), ["legionHistorys"] = Historys(legion), ["itemMap"] = itemMap,
			};
		}

		/// <summary>
		/// Buys a prop (legionType buy, itemID: a row of the legion shop table, paid with contribution) or a gem good
		/// (buy3: from the legion's stock, once a player), or upgrades the shop (upgrade); answers the legion, the
		/// shop, the members and the history (LegionShopUI.ResponseOperateLegionShopData), the goods in the itemMap.
		/// </summary>
		private JsonObject LegionShop(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			if (legion == null)
				return error;
			string type = AccountHandlers.Text(request.Data, "legionType");
			JsonObject itemMap = new JsonObject();
			if (type == "upgrade")
			{
				if (BuildLevel(legion.ShopPid) >= BuildLevel(legion.HallPid))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the shop is at the hall's level");
				error = Upgrade(legion, ref legion.ShopPid);
				if (error != null)
					return error;
			}
			else if (type == "buy" || type == "buy3")
			{
				string itemText = AccountHandlers.Text(request.Data, "itemID") ?? "";
				Dictionary<string, string> found = null;
				int num = 0;
				foreach (Dictionary<string, string> row in server.Tables.Rows("LegionShopPrototype"))
				{
					foreach (KeyValuePair<int, int> item in GameTables.Pairs(row, "itemID"))
					{
						if (item.Key.ToString() == itemText)
						{
							found = row;
							num = item.Value;
						}
					}
				}
				if (found == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no goods " + itemText);
				Dictionary<string, int> bought = type == "buy" ? player.LegionBuyProps : player.LegionBuyGems;
				int already;
				bought.TryGetValue(itemText, out already);
				int itemId = int.Parse(itemText);
				int left;
				legion.GemStock.TryGetValue(itemId, out left);
				if (type == "buy" && BuildLevel(legion.ShopPid) < BuildLevel((int)Number(found, "unlockLimit")))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the shop's level is too low");
				if (type == "buy" ? already >= Number(found, "dayLimit") : left <= 0 || already > 0)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "bought up");
				List<KeyValuePair<int, int>> price = GameTables.Pairs(found, "price");
				int cost = price.Count > 0 ? price[0].Value : 0;
				if (player.LegionDevote < cost)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not enough contribution");
				player.LegionDevote -= cost;
				if (type == "buy3")
					legion.GemStock[itemId] = left - 1;
				bought[itemText] = already + 1;
				Give(player, itemId, num, itemMap);
			}
			else
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "unknown legionType " + type);
			return new JsonObject
			{
				["legionEntity"] = LegionEntity(legion), ["legionShop"] = LegionShopEntity(legion),
				["members"] = Members(legion), ["legionHistorys"] = Historys(legion), ["itemMap"] = itemMap,
			};
		}

		/// <summary>
		/// A visit paid with contribution (legionType devote: the player's one open visit) or gold (gold: the VIP
		/// price of the next purchase, counted in vipInfo), which gives the reward of the visit building's
		/// LegionVisitRewardPrototype row; or the building's upgrade (upgrade). Answers the legion, the visit
		/// building, the history and the members (LegionVisitsUI.ResponseOperateLegionVisiterData), the goods in the
		/// itemMap.
		/// </summary>
		private JsonObject LegionGG(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Legion legion = MyLegion(request, player, out error);
			if (legion == null)
				return error;
			JsonObject itemMap = new JsonObject();
			JsonObject answer = new JsonObject { ["itemMap"] = itemMap };
			string type = AccountHandlers.Text(request.Data, "legionType");
			if (type == "upgrade")
			{
				if (BuildLevel(legion.VisitPid) >= BuildLevel(legion.HallPid))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the visit building is at the hall's level");
				error = Upgrade(legion, ref legion.VisitPid);
				if (error != null)
					return error;
			}
			else if (type == "devote" || type == "gold")
			{
				Dictionary<string, string> reward = server.Tables.Rows("LegionVisitRewardPrototype").Find(r => Number(r, "bulidLimit") == legion.VisitPid);
				if (reward == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no visit reward for " + legion.VisitPid);
				if (type == "devote")
				{
					if (player.LegionVisitNum <= 0)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no visit open");
					if (player.LegionDevote < VisitDevote)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not enough contribution");
					player.LegionDevote -= VisitDevote;
					player.LegionVisitNum--;
				}
				else
				{
					Dictionary<string, string> price = server.Tables.Rows("VIPPricePrototype").Find(r => Number(r, "methodID") == VisitMethodId);
					long cost = Number(price, "price") + player.LegionGoldVisits * Number(price, "pricePlus");
					if (!GameGoods.Give(player, Gold, -cost, itemMap))
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not enough gold");
					player.LegionGoldVisits++;
					answer["vipInfo"] = new JsonObject
					{
						["vipLevel"] = player.VipLevel,
						["permission"] = new JsonObject { [VisitMethodId.ToString()] = player.LegionGoldVisits },
					};
				}
				foreach (KeyValuePair<int, int> item in GameTables.Pairs(reward, "reward"))
					Give(player, item.Key, item.Value, itemMap);
				legion.VisitCount++;
				AddHistory(legion, player, "visit", reward["pid"]);
			}
			else
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "unknown legionType " + type);
			answer["legionEntity"] = LegionEntity(legion);
			answer["legionGG"] = LegionVisitEntity(legion);
			answer["legionHistorys"] = Historys(legion);
			answer["members"] = Members(legion);
			return answer;
		}
		#endregion
	}
}
