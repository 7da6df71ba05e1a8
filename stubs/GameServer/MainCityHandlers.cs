// Stand-in for the game server's requests of the main city: player name, suggestions, CD keys, tourist login: not a rebuilt server.
// It renames the character (changePlayerName, for the gold PlayerModifyNameUI asks), keeps the players'
// suggestions (postSuggestHandler), grants the rewards of the few CD keys it holds, each once (cdk), and lets
// a device play as a tourist (visitorLogin, getVisitorServerList) until it binds its account to a name and
// password (visitorRegister).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class MainCityHandlers
	{
		// The gold a rename costs (PlayerModifyNameUI shows it and checks it before sending).
		public const int RenameGold = 100;

		/// <summary>
		/// A suggestion of ServiceUI: who sent it, its kind (EnumServiveType) and text.
		/// </summary>
		public class Suggestion
		{
			public int ServerId;
			public long AccountId;
			public int Type;
			public string Message;
			public long Time;
		}

		/// <summary>
		/// A device's tourist account, and whether it was bound to a name and password.
		/// </summary>
		public class Visitor
		{
			public long AccountId;
			public bool Bound;
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public MainCityHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			// Two CD keys, each granting one of the first props of the client's table.
			List<Dictionary<string, string>> props = server.Tables.Rows("PropsItemPrototype");
			for (int i = 0; i < 2 && i < props.Count; i++)
			{
				SortedDictionary<int, int> reward = new SortedDictionary<int, int>();
				reward[int.Parse(props[i]["pid"])] = 2 - i;
				state.CdKeys["GIFT000" + (i + 1)] = reward;
			}
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["changePlayerName"] = ChangePlayerName;
			handlers["postSuggestHandler"] = PostSuggest;
			handlers["cdk"] = CdKey;
			handlers["visitorLogin"] = VisitorLogin;
			handlers["getVisitorServerList"] = GetVisitorServerList;
			handlers["visitorRegister"] = VisitorRegister;
		}

		/// <summary>
		/// Renames the character for RenameGold gold; the name shows in the next data load (playerEntity).
		/// PlayerModifyNameUI.ResponseModifyNameData keeps the name it sent; the wallet comes in the itemMap.
		/// </summary>
		private JsonObject ChangePlayerName(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string nickName = AccountHandlers.Text(request.Data, "nickName");
			if (string.IsNullOrWhiteSpace(nickName))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the name is empty");
			if (state.IsNickNameTaken(player.ServerId, nickName))
				return AccountHandlers.Error(AccountHandlers.ErrorNameTaken, "the name " + nickName + " is taken");
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Gold, -RenameGold, itemMap))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "a rename costs " + RenameGold + " gold");
			player.NickName = nickName;
			return new JsonObject { ["nickName"] = nickName, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Keeps the suggestion (ServiceUI: suggestType, message); ServiceUI reads no answer.
		/// </summary>
		private JsonObject PostSuggest(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string message = AccountHandlers.Text(request.Data, "message");
			if (string.IsNullOrWhiteSpace(message))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the suggestion is empty");
			state.Suggestions.Add(new Suggestion
			{
				ServerId = player.ServerId, AccountId = player.AccountId, Type = (int)AccountHandlers.Number(request.Data, "suggestType", 0),
				Message = message, Time = GameState.Now(),
			});
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// Grants the props of a CD key the server holds and not used yet, into the bag; the answer's showMap
		/// lists them (CDKeyUI.ResponseCDKeyResult, Utilities.DecodeShowItemList), its itemMap the bag's new counts.
		/// </summary>
		private JsonObject CdKey(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string key = AccountHandlers.Text(request.Data, "cdk");
			SortedDictionary<int, int> reward;
			if (key == null || !state.CdKeys.TryGetValue(key.Trim(), out reward))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "unknown CD key " + key);
			key = key.Trim();
			if (state.UsedCdKeys.Contains(key))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the CD key " + key + " was used already");
			state.UsedCdKeys.Add(key);
			JsonArray showMap = new JsonArray();
			JsonObject itemMap = new JsonObject();
			foreach (KeyValuePair<int, int> item in reward)
			{
				GameGoods.Give(player, item.Key, item.Value, itemMap);
				showMap.Add(new JsonObject { ["pid"] = item.Key, ["num"] = item.Value });
			}
			return new JsonObject { ["showMap"] = showMap, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Logs a device in as a tourist (LoginModule.ResponseVisitorLoginata): its account, made at the first
		/// tourist login, as visitorID and playerID; a device bound to a name gets bind true and that name.
		/// </summary>
		private JsonObject VisitorLogin(GameServer.Request request)
		{
			string phoneId = AccountHandlers.Text(request.Data, "phoneID");
			if (string.IsNullOrEmpty(phoneId))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no phoneID");
			Visitor visitor;
			if (!state.Visitors.TryGetValue(phoneId, out visitor))
			{
				string name = "tourist:" + phoneId;
				if (state.FindAccount(name) != null)
					return AccountHandlers.Error(AccountHandlers.ErrorAccountExists, "the account " + name + " exists already");
				visitor = new Visitor { AccountId = state.AddAccount(name, null, null).Id };
				state.Visitors.Add(phoneId, visitor);
			}
			JsonObject answer = new JsonObject
			{
				["visitorID"] = visitor.AccountId, ["playerID"] = visitor.AccountId.ToString(), ["bind"] = visitor.Bound,
			};
			if (visitor.Bound)
				answer["playerName"] = state.FindAccount(visitor.AccountId).Name;
			return answer;
		}

		/// <summary>
		/// The server list of the device's tourist account, as GetServerList answers it (LoginData.LoadServerListData).
		/// </summary>
		private JsonObject GetVisitorServerList(GameServer.Request request)
		{
			Visitor visitor;
			string phoneId = AccountHandlers.Text(request.Data, "phoneID");
			if (phoneId == null || !state.Visitors.TryGetValue(phoneId, out visitor))
				return AccountHandlers.Error(AccountHandlers.ErrorNoAccount, "no tourist account for this device");
			JsonObject data = new JsonObject { ["PlatFormID"] = state.FindAccount(visitor.AccountId).Name };
			return account.GetServerList(new GameServer.Request { Sid = request.Sid, Name = request.Name, Data = data });
		}

		/// <summary>
		/// Binds the device's tourist account to a name and password (TouristBindingUI); it keeps its id and
		/// characters. Answered as a login (LoginModule.ResponseUserLoginData logs in with the new name).
		/// </summary>
		private JsonObject VisitorRegister(GameServer.Request request)
		{
			Visitor visitor;
			string phoneId = AccountHandlers.Text(request.Data, "phoneID");
			if (phoneId == null || !state.Visitors.TryGetValue(phoneId, out visitor))
				return AccountHandlers.Error(AccountHandlers.ErrorNoAccount, "no tourist account for this device");
			if (visitor.Bound)
				return AccountHandlers.Error(AccountHandlers.ErrorAccountExists, "this device's account is bound already");
			string name = AccountHandlers.Text(request.Data, "playerName");
			string password = AccountHandlers.Text(request.Data, "password");
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "account name and password are needed");
			if (state.FindAccount(name) != null)
				return AccountHandlers.Error(AccountHandlers.ErrorAccountExists, "the account " + name + " exists already");
			GameState.Account bound = state.FindAccount(visitor.AccountId);
			state.RenameAccount(bound, name);
			bound.Password = password;
			bound.Email = AccountHandlers.Text(request.Data, "email");
			visitor.Bound = true;
			return new JsonObject { ["playerID"] = bound.Id.ToString() };
		}
	}
}
