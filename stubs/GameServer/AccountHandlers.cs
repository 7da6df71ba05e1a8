// Stand-in for the game server's request handlers: not a rebuilt server. It answers the account flow
// (register, login, server list, notice, player status, random names, character creation, the player's
// data load with the requests LoginModule queues after it, stamina, newbie guide state, the chat poll
// that carries the heartbeat, statistics) from the in-memory GameState, with the fields the client's
// handlers of those names read. Billing and recharge requests are refused as unpaid; every other
// request gets the error answer.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class AccountHandlers
	{
		public const int ErrorBadRequest = 1;
		public const int ErrorAccountExists = 2;
		public const int ErrorNoAccount = 3;
		public const int ErrorWrongPassword = 4;
		public const int ErrorNoServer = 5;
		public const int ErrorNoPlayer = 6;
		public const int ErrorPlayerExists = 7;
		public const int ErrorNameTaken = 8;
		public const int ErrorUnpaid = 9;
		public const int ErrorUnknownRequest = 10;
		public const int ErrorNotAnswered = 11;
		public const int ErrorBadSignature = 12;

		// Billing, recharge and purchase-order requests: always refused, nothing is granted.
		private static readonly HashSet<string> billingNames = new HashSet<string>(StringComparer.Ordinal)
		{
			"createPayOrder", "createJinliOrder", "createVivoOrder", "CreateCoolPadHandler", "pay", "payAppstore",
			"payGold", "queryPayOrder", "EVENT_MONTH_CARD_BUY",
		};

		// Name parts of the random nick names (getRandomNameList).
		private static readonly string[] nameFirst = { "Li", "Wang", "Zhao", "Chen", "Lin", "Zhou", "Sun", "Ma" };
		private static readonly string[] maleLast = { "Feng", "Yun", "Lei", "Tian", "Long", "Hu" };
		private static readonly string[] femaleLast = { "Xue", "Yue", "Hua", "Lan", "Ling", "Qing" };

		private readonly GameServer server;
		private readonly GameState state;
		private readonly Dictionary<string, Func<GameServer.Request, JsonObject>> handlers;

		public AccountHandlers(GameServer server)
		{
			this.server = server;
			state = server.State;
			handlers = new Dictionary<string, Func<GameServer.Request, JsonObject>>(StringComparer.Ordinal)
			{
				{ "registerUser", RegisterUser },
				{ "UserLogin", UserLogin },
				{ "changePassword", ChangePassword },
				{ "GetServerList", GetServerList },
				{ "getNotice", GetNotice },
				{ "getPlayerStatus", GetPlayerStatus },
				{ "getRandomNameList", GetRandomNameList },
				{ "PlayerInfoInit", PlayerInfoInit },
				{ "loginServer", LoginServer },
				{ "getHeroSkin", GetHeroSkin },
				{ "payInfo", PayInfo },
				{ "legionIsJoin", LegionIsJoin },
				{ "getVitatlyEntity", GetVitatlyEntity },
				{ "saveNewPlayerState", SaveNewPlayerState },
				{ "analyInfo", AnalyInfo },
				{ "clientAnalyInfo", AnalyInfo },
				{ "CHAT_RECEIVE", ChatReceive },
			};
			// The answers of the game's other parts, each in its own file.
			new MainCityHandlers(server, this).Register(handlers);
			new CampaignHandlers(server, this).Register(handlers);
			new HeroHandlers(server, this).Register(handlers);
			new GearHandlers(server, this).Register(handlers);
			new BagHandlers(server, this).Register(handlers);
			new PetHandlers(server, this).Register(handlers);
			new TowerHandlers(server, this).Register(handlers);
			new ArenaHandlers(server, this).Register(handlers);
			new SnatchHandlers(server, this).Register(handlers);
			new BossHandlers(server, this).Register(handlers);
			new SocialHandlers(server, this).Register(handlers);
			new LegionHandlers(server, this).Register(handlers);
			new TaskHandlers(server, this).Register(handlers);
			new EventHandlers(server, this).Register(handlers);
			new WelfareHandlers(server, this).Register(handlers);
			new ShopHandlers(server, this).Register(handlers);
		}

		/// <summary>
		/// The request names this stand-in answers (besides the billing ones it refuses).
		/// </summary>
		public ICollection<string> AnsweredNames
		{
			get { return handlers.Keys; }
		}

		public JsonObject Handle(GameServer.Request request)
		{
			if (billingNames.Contains(request.Name))
				return Error(ErrorUnpaid, request.Name + ": payment is not available here, nothing was paid");
			Func<GameServer.Request, JsonObject> handler;
			if (!handlers.TryGetValue(request.Name, out handler))
				return Error(ErrorNotAnswered, request.Name + " (" + request.Sid + ") has no answer in the server stand-in");
			lock (state.Sync)
			{
				return handler(request);
			}
		}

		public static JsonObject Error(int code, string message)
		{
			return new JsonObject { ["error"] = code, ["message"] = message };
		}

		#region Request fields
		internal static string Text(JsonObject data, string key)
		{
			JsonNode node = data[key];
			if (node == null)
				return null;
			JsonValue value = node as JsonValue;
			string text;
			if (value != null && value.TryGetValue<string>(out text))
				return text;
			return node.ToJsonString();
		}

		internal static long Number(JsonObject data, string key, long fallback)
		{
			long number;
			string text = Text(data, key);
			return text != null && long.TryParse(text, out number) ? number : fallback;
		}

		/// <summary>
		/// A request field holding a list of ids (a JSON array of numbers or numeric strings).
		/// </summary>
		internal static List<long> Ids(JsonObject data, string key)
		{
			List<long> ids = new List<long>();
			JsonArray array = data[key] as JsonArray;
			if (array == null)
				return ids;
			foreach (JsonNode node in array)
			{
				long id;
				if (node != null && long.TryParse(node.ToString().Trim('"'), out id))
					ids.Add(id);
			}
			return ids;
		}

		/// <summary>
		/// The account and server of the request's playerID ("serverId-accountId" once a server is chosen,
		/// as LoginData.SetNowPalyerId makes it). False when it names no account or no server.
		/// </summary>
		internal bool ReadPlayerId(GameServer.Request request, out GameState.Account account, out int serverId)
		{
			account = null;
			serverId = 0;
			string playerId = Text(request.Data, "playerID");
			if (playerId == null)
				return false;
			int dash = playerId.IndexOf('-');
			long accountId;
			if (dash <= 0 || !int.TryParse(playerId.Substring(0, dash), out serverId) || !long.TryParse(playerId.Substring(dash + 1), out accountId))
				return false;
			account = state.FindAccount(accountId);
			return account != null && state.FindServer(serverId) != null;
		}

		/// <summary>
		/// The created character of the request's playerID, or null (then error holds the answer).
		/// </summary>
		internal GameState.Player FindPlayer(GameServer.Request request, out JsonObject error)
		{
			GameState.Account account;
			int serverId;
			error = null;
			if (!ReadPlayerId(request, out account, out serverId))
			{
				error = Error(ErrorNoPlayer, request.Name + ": unknown playerID " + Text(request.Data, "playerID"));
				return null;
			}
			GameState.Player player = state.FindPlayer(serverId, account.Id);
			if (player == null)
				error = Error(ErrorNoPlayer, request.Name + ": no character on server " + serverId);
			return player;
		}
		#endregion

		#region Login server
		private JsonObject RegisterUser(GameServer.Request request)
		{
			string name = Text(request.Data, "playerName");
			string password = Text(request.Data, "password");
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
				return Error(ErrorBadRequest, "account name and password are needed");
			if (state.FindAccount(name) != null)
				return Error(ErrorAccountExists, "the account " + name + " exists already");
			GameState.Account account = state.AddAccount(name, password, Text(request.Data, "email"));
			return new JsonObject { ["playerID"] = account.Id.ToString() };
		}

		private JsonObject UserLogin(GameServer.Request request)
		{
			string name = Text(request.Data, "playerName");
			GameState.Account account = state.FindAccount(name);
			if (account == null)
				return Error(ErrorNoAccount, "no account " + name);
			if (account.Password != Text(request.Data, "password"))
				return Error(ErrorWrongPassword, "wrong password");
			return new JsonObject { ["playerID"] = account.Id.ToString() };
		}

		private JsonObject ChangePassword(GameServer.Request request)
		{
			string name = Text(request.Data, "playerName");
			GameState.Account account = state.FindAccount(name);
			if (account == null)
				return Error(ErrorNoAccount, "no account " + name);
			if (account.Password != Text(request.Data, "oldPassword"))
				return Error(ErrorWrongPassword, "wrong password");
			string newPassword = Text(request.Data, "newPassword");
			if (string.IsNullOrEmpty(newPassword))
				return Error(ErrorBadRequest, "the new password is empty");
			account.Password = newPassword;
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// The servers, each pointing back at this server's own address, and the account's id (LoginData.LoadServerListData).
		/// </summary>
		internal JsonObject GetServerList(GameServer.Request request)
		{
			string name = Text(request.Data, "PlatFormID");
			GameState.Account account = state.FindAccount(name);
			if (account == null)
				return Error(ErrorNoAccount, "no account " + name);
			JsonArray list = new JsonArray();
			foreach (GameState.ServerEntry entry in state.Servers)
			{
				JsonObject item = new JsonObject();
				item["serverID"] = entry.Id;
				item["serverName"] = entry.Name;
				item["url"] = server.BaseUrl + "/game";
				item["status"] = entry.Status;
				item["message"] = string.Empty;
				list.Add(item);
			}
			return new JsonObject { ["serverList"] = list, ["playerID"] = account.Id.ToString(), ["status"] = 0 };
		}

		private JsonObject GetNotice(GameServer.Request request)
		{
			JsonArray list = new JsonArray();
			foreach (GameState.Notice notice in state.Notices)
			{
				list.Add(new JsonObject { ["nid"] = notice.Id, ["title"] = notice.Title, ["content"] = notice.Content, ["stop"] = notice.Stop });
			}
			return new JsonObject { ["noticeInfo"] = list };
		}
		#endregion

		#region Character
		private JsonObject GetPlayerStatus(GameServer.Request request)
		{
			GameState.Account account;
			int serverId;
			if (!ReadPlayerId(request, out account, out serverId))
				return Error(ErrorNoServer, "unknown account or server: " + Text(request.Data, "playerID"));
			return new JsonObject { ["newPlayer"] = state.FindPlayer(serverId, account.Id) == null ? 1 : 0 };
		}

		/// <summary>
		/// Nick names not yet taken on the request's server (male and female lists).
		/// </summary>
		private JsonObject GetRandomNameList(GameServer.Request request)
		{
			GameState.Account account;
			int serverId;
			ReadPlayerId(request, out account, out serverId);
			Random random = new Random();
			return new JsonObject
			{
				["maleNameList"] = FreeNames(serverId, maleLast, random),
				["femaleNameList"] = FreeNames(serverId, femaleLast, random),
			};
		}

		private JsonArray FreeNames(int serverId, string[] lastNames, Random random)
		{
			JsonArray names = new JsonArray();
			for (int tries = 0; tries < 40 && names.Count < 10; tries++)
			{
				string name = nameFirst[random.Next(nameFirst.Length)] + " " + lastNames[random.Next(lastNames.Length)];
				bool listed = false;
				foreach (JsonNode n in names)
					listed |= n.GetValue<string>() == name;
				if (!listed && !state.IsNickNameTaken(serverId, name))
					names.Add(name);
			}
			return names;
		}

		/// <summary>
		/// Creates the character (CreateMajorUI: sex 0 male / 1 female, nickName).
		/// </summary>
		private JsonObject PlayerInfoInit(GameServer.Request request)
		{
			GameState.Account account;
			int serverId;
			if (!ReadPlayerId(request, out account, out serverId))
				return Error(ErrorNoServer, "unknown account or server: " + Text(request.Data, "playerID"));
			if (state.FindPlayer(serverId, account.Id) != null)
				return Error(ErrorPlayerExists, "the character exists already on server " + serverId);
			string nickName = Text(request.Data, "nickName");
			if (string.IsNullOrWhiteSpace(nickName))
				return Error(ErrorBadRequest, "the name is empty");
			if (state.IsNickNameTaken(serverId, nickName))
				return Error(ErrorNameTaken, "the name " + nickName + " is taken");
			int sex = Number(request.Data, "sex", 0) == 1 ? 1 : 0;
			GameState.Player player = state.CreatePlayer(serverId, account.Id, nickName, sex);
			return new JsonObject { ["playerEntity"] = PlayerEntity(player) };
		}
		#endregion

		#region Data load (LoginModule.LoadAllModulesData and the queued requests)
		/// <summary>
		/// Logs the character in on its server: a new uniqueKey, the server time and every block the modules
		/// read in LoginModule.LoadAllModulesData.
		/// </summary>
		private JsonObject LoginServer(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			if (player == null)
				return error;
			long serverId = Number(request.Data, "serverID", player.ServerId);
			if (serverId != player.ServerId)
				return Error(ErrorNoServer, "serverID " + serverId + " does not match playerID " + Text(request.Data, "playerID"));
			long now = GameState.Now();
			GameState.Recover(player, now);
			player.UniqueKey = Guid.NewGuid().ToString("N");

			JsonObject answer = new JsonObject();
			answer["uniqueKey"] = player.UniqueKey;
			answer["serverTime"] = now;
			// PlayerModule
			answer["vitatlyEntity"] = VitatlyEntity(player);
			answer["walletEntity"] = GameGoods.Wallet(player);
			answer["playerStatusEntity"] = PlayerStatusEntity(server.Tables, player);
			// HeroModule, BattleTeamModule
			JsonObject heroList = new JsonObject();
			foreach (GameState.Hero hero in player.Heroes)
				heroList[hero.HeroId.ToString()] = HeroHandlers.HeroEntry(server.Tables, player, hero);
			answer["heroEntity"] = new JsonObject
			{
				["heroList"] = heroList, ["shardMap"] = HeroHandlers.ShardMap(player), ["maxHeroNum"] = player.HeroBagSize,
				["teamList"] = IdArray(player.Team),
			};
			answer["heroTroopsEntity"] = new JsonObject { ["troops"] = IdArray(player.Troops) };
			// PVEModule
			CampaignHandlers.AddDataLoad(server.Tables, player, answer);
			// EquipsModule
			answer["equipMapEntity"] = GearHandlers.EquipMapEntity(player);
			// BagModule
			answer["talismanMapEntity"] = GearHandlers.TalismanMapEntity(player);
			// SnatchModule: the treasure shards
			answer["talismanShardMapEntity"] = GearHandlers.TalismanShardMapEntity(player);
			JsonArray bagList = new JsonArray();
			foreach (KeyValuePair<int, int> item in player.Items)
				bagList.Add(new JsonObject { ["templateID"] = item.Key, ["num"] = item.Value });
			answer["bagEntity"] = new JsonObject { ["maxBagSellNum"] = player.BagSize, ["bagList"] = bagList };
			// PetModule, GreatSoldierModule
			answer["petEntity"] = PetHandlers.PetEntity(server.Tables, player);
			answer["heroManualsEntity"] = HeroHandlers.HeroManualsEntity(server.Tables, player);
			// ArenaModule
			answer["luckRankList"] = ArenaHandlers.LuckRankList(server.Tables, state, player);
			answer["arenaShop"] = ArenaHandlers.ArenaShop(server.Tables, player);
			// DestinyModule
			answer["leadDesitnyEntity"] = HeroHandlers.DestinyEntity(server.Tables, player);
			// ShopModule.LoadShopBuyHeroData: the draws made and when the free ones are due.
			answer["heroDrawEntity"] = HeroHandlers.HeroDrawEntity(player);
			// NewbieGuideModule
			answer["newPlayerEntity"] = NewPlayerEntity(player);
			// LoginData.LoadPlayerInfoData
			answer["playerEntity"] = PlayerEntity(player);
			// PlayerEffectModule
			answer["playerEffectEntity"] = SnatchHandlers.PlayerEffectEntity(player);
			// LimitLevelsToBuyModule, LimitLevelsToBuyVipModule
			answer["actLimitRewardMapEntity"] = ShopHandlers.ActLimitRewardMapEntity(player);
			// HangModule: the stage hung, or the hang's reward waiting (none: no block)
			JsonObject farmEntity = BossHandlers.FarmEntity(server.Tables, player);
			if (farmEntity != null)
				answer["farmEntity"] = farmEntity;
			return answer;
		}

		internal static JsonArray IdArray(List<long> ids)
		{
			JsonArray array = new JsonArray();
			foreach (long id in ids)
				array.Add(id);
			return array;
		}

		internal static JsonObject VitatlyEntity(GameState.Player player)
		{
			return new JsonObject
			{
				["energy"] = player.Energy, ["maxEnergy"] = player.MaxEnergy,
				["vitatly"] = player.Vitatly, ["maxVitatly"] = player.MaxVitatly,
				["lastUpdateVitatlyTime"] = player.LastUpdateVitatlyTime, ["lastUpdateEnergyTime"] = player.LastUpdateEnergyTime,
			};
		}

		/// <summary>
		/// The status flags PlayerModule.LoadPlayerStatusEntityData reads, as MainUI shows them: a friend request
		/// waiting in the mail box (invite), a mail not yet seen in the mail box (news: the mail dot), rewards waiting
		/// in the reward centre (its button), an energy gift the player may take (friend: the friend dot), a chest of
		/// TaskUI (a DailyRewardPrototype row with a reward) that today's score reaches and not claimed (task: the
		/// task dot); experience multiplier 1, no festival.
		/// </summary>
		internal static JsonObject PlayerStatusEntity(GameTables tables, GameState.Player player)
		{
			int score;
			TaskHandlers.NewDay(player);
			TaskHandlers.DayTasks(tables, player, out score);
			bool chest = tables.Rows("DailyRewardPrototype").Exists(r => GameTables.Pairs(r, "reward").Count > 0
				&& GameTables.Int(r, "score") <= score && !player.DayRewardsTaken.Contains(GameTables.Int(r, "pid")));
			return new JsonObject
			{
				["invite"] = player.Mails.Exists(m => m.MailType == SocialHandlers.MailFriend && m.Status == SocialHandlers.StatusRequest) ? 1 : 0,
				["news"] = player.Mails.Exists(m => !m.Seen) ? 1 : 0, ["reward"] = player.RewardCenter.Count > 0 ? 1 : 0,
				["friend"] = player.Presents.Count > 0 && player.PresentNum > 0 ? 1 : 0, ["task"] = chest ? 1 : 0, ["expStatus"] = 1, ["festivalID"] = 0,
			};
		}

		internal static JsonObject PlayerEntity(GameState.Player player)
		{
			return new JsonObject
			{
				["nickName"] = player.NickName, ["sex"] = player.Sex, ["chatPhotoID"] = 0,
				["groupID"] = player.LegionId, ["attackFriendNum"] = player.AttackFriendNum,
			};
		}

		internal static JsonObject NewPlayerEntity(GameState.Player player)
		{
			return new JsonObject
			{
				["isFinality"] = player.GuideFinality, ["properId"] = player.GuideProperId,
				["triggerId"] = player.GuideTriggerId, ["gameLevelID"] = player.GameLevelId,
			};
		}

		private JsonObject GetHeroSkin(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			if (player == null)
				return error;
			// The skins worn and owned (HeroSkinModule.LoadHeroSkinData).
			return new JsonObject { ["heroSkinEntity"] = HeroHandlers.HeroSkinEntity(player) };
		}

		/// <summary>
		/// Recharge info: nothing was ever paid (RechargeModule.LoadRechargeData).
		/// </summary>
		private JsonObject PayInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["pay"] = new JsonObject { ["payTotal"] = 0, ["firstPayList"] = new JsonArray() } };
		}

		private JsonObject LegionIsJoin(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["legionID"] = player.LegionId };
		}
		#endregion

		#region While playing
		private JsonObject GetVitatlyEntity(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Recover(player, GameState.Now());
			return new JsonObject { ["vitatlyEntity"] = VitatlyEntity(player) };
		}

		/// <summary>
		/// Stores the newbie guide step (NewbieGuideModule: properId, isFinality, triggerId).
		/// </summary>
		private JsonObject SaveNewPlayerState(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			if (player == null)
				return error;
			player.GuideProperId = (int)Number(request.Data, "properId", player.GuideProperId);
			string finality = Text(request.Data, "isFinality");
			bool isFinality;
			if (finality != null && bool.TryParse(finality, out isFinality))
				player.GuideFinality = isFinality;
			string triggerId = Text(request.Data, "triggerId");
			if (triggerId != null)
				player.GuideTriggerId = triggerId;
			return new JsonObject { ["code"] = 0, ["newPlayerEntity"] = NewPlayerEntity(player) };
		}

		/// <summary>
		/// Statistics and device reports (LoginModule.sendStatisticsData, NewbieGuideModule.SendStatisticalMsg): kept
		/// as the character's last report.
		/// </summary>
		private JsonObject AnalyInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			Dictionary<string, object> report = new Dictionary<string, object>();
			foreach (KeyValuePair<string, JsonNode> field in request.Data)
				report[field.Key] = field.Value == null ? null : field.Value.ToJsonString();
			// A report sent before logging in (the device report at start) is kept by the state alone.
			if (player == null)
				state.LastDeviceInfo = report;
			else
				player.LastDeviceInfo = report;
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// The chat poll (ChatModule.SendChatReceiveMessage). Channel 5 is the heartbeat: its one message has as
		/// body the player status (HeartbeatModule.Heartbeat). The other channels get the chat messages kept since
		/// startTime (SocialHandlers). starTime is where the next poll starts; systemTime resyncs the client clock.
		/// </summary>
		private JsonObject ChatReceive(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			long channelId = Number(request.Data, "channelID", 0);
			long startTime = Number(request.Data, "startTime", 0);
			long endTime = Number(request.Data, "endTime", 0);
			JsonArray msgList = new JsonArray();
			if (channelId == 5)
			{
				msgList.Add(new JsonObject
				{
					["body"] = new JsonObject { ["playerStatusEntity"] = PlayerStatusEntity(server.Tables, player) },
					["receiverDateTime"] = now, ["receiverType"] = 5, ["receiverID"] = Text(request.Data, "playerID"),
					["senderID"] = "0", ["senderName"] = "system", ["senderSex"] = 0, ["senderPhotoID"] = 0,
					["senderGroupID"] = "0", ["senderVipLevel"] = 0, ["senderType"] = 5, ["type"] = 1,
				});
			}
			SocialHandlers.AddChatMessages(state, player, channelId, startTime, endTime, msgList);
			return new JsonObject
			{
				["code"] = 0, ["channelType"] = channelId, ["starTime"] = endTime > 0 ? endTime : now,
				["msgList"] = msgList, ["systemTime"] = now,
			};
		}
		#endregion
	}
}
