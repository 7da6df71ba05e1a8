// Stand-in for the game server's requests of friends, chat and mail: not a rebuilt server.
// Friends: the list with the energy gifts waiting, recommended players and search by name (the players of the
// same server), friend requests by mail and their answers, breaking off, giving and taking energy, leaving a
// message, the friend's team for a friendly fight and its count. Chat: messages kept per channel and handed to
// the players of that channel by the poll (the heartbeat stays on channel 5). Mail: the mail box, friend
// requests answered from it, and the battle reports it points at.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class SocialHandlers
	{
		// Energy gifts a player may take (FriendModule.MaxPresentNum's default) and the energy one gift gives.
		public const int MaxPresentNum = 30;
		public const int PresentEnergy = 1;
		// Players a recommendation lists (FriendUI's page of recommended players).
		public const int RecommendNum = 10;
		// Chat messages kept for all channels together.
		public const int KeepChatNum = 200;
		// EmailType (the client's): friend mail, battle report, system mail.
		public const int MailFriend = 1;
		public const int MailFightReport = 2;
		// Friend mail status (EmailUICell.showFriendCell): a request waiting, agreed, refused; the other side
		// agreed, refused, broke off; a message.
		public const int StatusRequest = 1;
		public const int StatusAgreed = 2;
		public const int StatusRefused = 3;
		public const int StatusWasAgreed = 4;
		public const int StatusWasRefused = 5;
		public const int StatusBrokenOff = 6;
		public const int StatusMessage = 9;
		// Chat channels (EnumChannelType): private, world, legion; 5 carries the heartbeat.
		public const int ChannelPerson = 2;
		public const int ChannelLegion = 4;
		public const int ChannelHeartbeat = 5;

		/// <summary>
		/// An energy gift waiting: who gave it, when, and its index (FriendModule.giftList).
		/// </summary>
		public class Present
		{
			public string FriendId;
			public long CreateTime;
			public int Index;
		}

		/// <summary>
		/// One mail (EmailData).
		/// </summary>
		public class Mail
		{
			public int Index;
			public int MailType;
			public int Status;
			public string SendPlayerId;
			public string Name;
			public int Sex;
			public string Title;
			public string Message;
			public long CreateTime;
			public long ReportId;
			// Listed by getMailBox since it came (else the status's news flag lights the mail dot).
			public bool Seen;
		}

		/// <summary>
		/// A chat message as the sender's ChatModule wrote it, with the time the server took it and its sender.
		/// </summary>
		public class ChatMessage
		{
			public long Time;
			public int Channel;
			public GameState.Player Sender;
			public string ReceiverName;
			public string Body;
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public SocialHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("getFriendList", GetFriendList);
			handlers.Add("getRecommendFriendList", GetRecommendFriendList);
			handlers.Add("findPlayerByName", FindPlayerByName);
			handlers.Add("addFriend", AddFriend);
			handlers.Add("breakFriendShip", BreakFriendShip);
			handlers.Add("giveFriendEnergy", GiveFriendEnergy);
			handlers.Add("getFriendEnergy", GetFriendEnergy);
			handlers.Add("getAllFriendEnergy", GetAllFriendEnergy);
			handlers.Add("leaveFriendMessage", LeaveFriendMessage);
			handlers.Add("getPkInfo", GetPkInfo);
			handlers.Add("friendFight", FriendFight);
			handlers.Add("CHAT_USER_SEND", ChatUserSend);
			handlers.Add("getMailBox", GetMailBox);
			handlers.Add("friendHandler", FriendHandler);
			handlers.Add("getBattleReportHandler", GetBattleReport);
		}

		#region Players
		/// <summary>
		/// The player id the client knows a character by (LoginData.PlayerID).
		/// </summary>
		public static string PlayerId(GameState.Player player)
		{
			return player.ServerId + "-" + player.AccountId;
		}

		private GameState.Player ById(string playerId)
		{
			return state.AllPlayers.Find(p => PlayerId(p) == playerId);
		}

		/// <summary>
		/// The other character the request names in the field (friendID, pkID), or null with the error answer.
		/// </summary>
		private GameState.Player Other(GameServer.Request request, GameState.Player player, string field, out JsonObject error)
		{
			string id = AccountHandlers.Text(request.Data, field);
			GameState.Player other = id == null ? null : ById(id);
			error = null;
			if (other != null && other != player)
				return other;
			error = AccountHandlers.Error(AccountHandlers.ErrorBadRequest, request.Name + ": no other player " + id);
			return null;
		}

		private static int Level(GameState.Player player)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			return major == null ? 1 : major.Level;
		}

		/// <summary>
		/// A player as FriendData reads it (friendID, name, level, fightValue required).
		/// </summary>
		private static JsonObject FriendEntry(GameState.Player player, GameState.Player other)
		{
			int attackNum;
			player.FriendAttackNum.TryGetValue(PlayerId(other), out attackNum);
			return new JsonObject
			{
				["friendID"] = PlayerId(other), ["name"] = other.NickName, ["level"] = Level(other), ["fightValue"] = 0,
				["sex"] = other.Sex, ["online"] = other.UniqueKey != "0" ? 1 : 0,
				["present"] = player.EnergyGivenTo.Contains(PlayerId(other)) ? 1 : 0,
				["attackNum"] = attackNum, ["beAttackNum"] = other.BeAttackNum,
			};
		}

		private static JsonArray PresentList(GameState.Player player)
		{
			JsonArray list = new JsonArray();
			foreach (Present present in player.Presents)
				list.Add(new JsonObject { ["friendID"] = present.FriendId, ["createTime"] = present.CreateTime, ["index"] = present.Index });
			return list;
		}
		#endregion

		#region Friends
		/// <summary>
		/// The friends and the energy gifts waiting (FriendModule.ResponseGetFriendListData).
		/// </summary>
		private JsonObject GetFriendList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray friends = new JsonArray();
			foreach (string id in player.Friends)
			{
				GameState.Player friend = ById(id);
				if (friend != null)
					friends.Add(FriendEntry(player, friend));
			}
			return new JsonObject
			{
				["code"] = 0, ["friendList"] = friends, ["presentList"] = PresentList(player),
				["presentNum"] = player.PresentNum, ["maxPresentNum"] = MaxPresentNum,
			};
		}

		/// <summary>
		/// The newest players of the server that are neither the player nor its friends
		/// (FriendModule.ResponseGetRecommendFriendListData).
		/// </summary>
		private JsonObject GetRecommendFriendList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray list = new JsonArray();
			for (int i = state.AllPlayers.Count - 1; i >= 0 && list.Count < RecommendNum; i--)
			{
				GameState.Player other = state.AllPlayers[i];
				if (other != player && other.ServerId == player.ServerId && !player.Friends.Contains(PlayerId(other)))
					list.Add(FriendEntry(player, other));
			}
			return new JsonObject { ["code"] = 0, ["friendList"] = list };
		}

		/// <summary>
		/// The players of the server whose name holds the searched text (FriendModule.ResponseFindPlayerByNameData).
		/// </summary>
		private JsonObject FindPlayerByName(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string name = AccountHandlers.Text(request.Data, "name");
			if (string.IsNullOrWhiteSpace(name))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "findPlayerByName: no name");
			JsonArray list = new JsonArray();
			foreach (GameState.Player other in state.AllPlayers)
			{
				if (other.ServerId == player.ServerId && other.NickName.IndexOf(name.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
					list.Add(FriendEntry(player, other));
			}
			return new JsonObject { ["code"] = 0, ["friendList"] = list };
		}

		/// <summary>
		/// Sends the other player a friend request by mail, with the postscript msg (FriendModule.ResponseAddFriendData).
		/// </summary>
		private JsonObject AddFriend(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Player other = Other(request, player, "friendID", out error);
			if (other == null)
				return error;
			if (player.Friends.Contains(PlayerId(other)))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, other.NickName + " is a friend already");
			SendMail(other, player, MailFriend, StatusRequest, AccountHandlers.Text(request.Data, "msg") ?? string.Empty);
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// Ends the friendship on both sides and tells the other by mail (FriendModule.ResponseBreakFriendShipData).
		/// </summary>
		private JsonObject BreakFriendShip(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Player other = Other(request, player, "friendID", out error);
			if (other == null)
				return error;
			if (!player.Friends.Remove(PlayerId(other)))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, other.NickName + " is no friend");
			other.Friends.Remove(PlayerId(player));
			SendMail(other, player, MailFriend, StatusBrokenOff, string.Empty);
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// Gives a friend energy once: a gift waits in its list (FriendModule.ResponseGiveFriendEnergyData).
		/// </summary>
		private JsonObject GiveFriendEnergy(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Player friend = Other(request, player, "friendID", out error);
			if (friend == null)
				return error;
			if (!player.Friends.Contains(PlayerId(friend)))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, friend.NickName + " is no friend");
			if (!player.EnergyGivenTo.Add(PlayerId(friend)))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "energy was given to " + friend.NickName + " already");
			friend.Presents.Add(new Present { FriendId = PlayerId(player), CreateTime = GameState.Now(), Index = friend.NextPresentIndex++ });
			return new JsonObject { ["code"] = 0, ["present"] = 1 };
		}

		/// <summary>
		/// Takes the gift of the index (FriendModule.ResponseGetFriendEnergyData: presentNum, showMap; the energy in
		/// itemMap, whose blocks FiltrationModules hands to the classes of their names).
		/// </summary>
		private JsonObject GetFriendEnergy(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long index = AccountHandlers.Number(request.Data, "index", -1);
			Present present = player.Presents.Find(p => p.Index == index);
			if (present == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no energy gift " + index);
			if (player.PresentNum <= 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no more energy gifts can be taken");
			player.Presents.Remove(present);
			return TakeEnergy(player, 1);
		}

		/// <summary>
		/// Takes every gift waiting, as many as may still be taken (FriendModule.ResponseGetAllFriendEnergyData).
		/// </summary>
		private JsonObject GetAllFriendEnergy(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int count = Math.Min(player.Presents.Count, player.PresentNum);
			if (count <= 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no energy gift to take");
			player.Presents.RemoveRange(0, count);
			return TakeEnergy(player, count);
		}

		private static JsonObject TakeEnergy(GameState.Player player, int gifts)
		{
			GameState.Recover(player, GameState.Now());
			JsonObject itemMap = new JsonObject();
			GameGoods.Give(player, GameGoods.Energy, gifts * PresentEnergy, itemMap);
			player.PresentNum -= gifts;
			return new JsonObject
			{
				["code"] = 0, ["presentList"] = PresentList(player), ["presentNum"] = player.PresentNum,
				["showMap"] = new JsonArray(new JsonObject { ["pid"] = GameGoods.Energy, ["num"] = gifts * PresentEnergy }),
				["itemMap"] = itemMap,
			};
		}

		/// <summary>
		/// Leaves a friend a message by mail (FriendModule.ResponseLeaveFriendMessageData).
		/// </summary>
		private JsonObject LeaveFriendMessage(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Player friend = Other(request, player, "friendID", out error);
			if (friend == null)
				return error;
			string message = AccountHandlers.Text(request.Data, "msg");
			if (string.IsNullOrWhiteSpace(message))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the message is empty");
			SendMail(friend, player, MailFriend, StatusMessage, message);
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// The other player's team for a fight (ArenaModule.ResponseChallengerInfo: pkInfo with heroList, troops,
		/// teamList; no equipment, treasures, destiny or great soldiers kept here).
		/// </summary>
		private JsonObject GetPkInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			// A snatch's robot (SnatchModule.SendSnatchTreasureShard asks its team by its plunderID).
			if (SnatchHandlers.IsRobot(server.Tables, AccountHandlers.Text(request.Data, "pkID")))
				return SnatchHandlers.RobotPkInfo(server.Tables, AccountHandlers.Text(request.Data, "pkID"));
			GameState.Player other = Other(request, player, "pkID", out error);
			if (other == null)
				return error;
			JsonArray heroList = new JsonArray();
			foreach (GameState.Hero hero in other.Heroes)
			{
				heroList.Add(new JsonObject
				{
					["heroID"] = hero.HeroId, ["level"] = hero.Level, ["classLevel"] = hero.ClassLevel,
					["exp"] = hero.Exp, ["templateID"] = hero.TemplateId, ["equipMap"] = new JsonObject(),
				});
			}
			return new JsonObject
			{
				["code"] = 0,
				["pkInfo"] = new JsonObject
				{
					["heroList"] = heroList, ["troops"] = AccountHandlers.IdArray(other.Troops), ["teamList"] = AccountHandlers.IdArray(other.Team),
					["vipLevel"] = other.VipLevel, ["fightValue"] = 0,
				},
				["heroSkinEntity"] = new JsonObject { ["heroSkin"] = new JsonObject() },
			};
		}

		/// <summary>
		/// Counts a friendly fight the client has fought (FriendModule.ResponseFriendFightData: the fights against
		/// this friend, how often the friend was challenged, the player's own fights).
		/// </summary>
		private JsonObject FriendFight(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Player friend = Other(request, player, "friendID", out error);
			if (friend == null)
				return error;
			if (!player.Friends.Contains(PlayerId(friend)))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, friend.NickName + " is no friend");
			int attackNum;
			player.FriendAttackNum.TryGetValue(PlayerId(friend), out attackNum);
			player.FriendAttackNum[PlayerId(friend)] = ++attackNum;
			player.AttackFriendNum++;
			friend.BeAttackNum++;
			return new JsonObject
			{
				["code"] = 0, ["friendID"] = PlayerId(friend), ["friendAtkNum"] = attackNum,
				["friendAllAtkNum"] = friend.BeAttackNum, ["myAllAtkNum"] = player.AttackFriendNum,
			};
		}
		#endregion

		#region Chat
		/// <summary>
		/// Keeps a message the player sent on a channel (ChatModule.SendChatRoomMessage: message is the
		/// ChatMessage_Response as JSON text; the answer's code is all ResponseChatRoomData reads).
		/// </summary>
		private JsonObject ChatUserSend(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject message = null;
			try
			{
				message = JsonNode.Parse(AccountHandlers.Text(request.Data, "message") ?? string.Empty) as JsonObject;
			}
			catch (System.Text.Json.JsonException)
			{
			}
			if (message == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CHAT_USER_SEND: no message");
			string body = AccountHandlers.Text(message, "body");
			int channel = (int)AccountHandlers.Number(message, "receiverType", 0);
			if (string.IsNullOrWhiteSpace(body) || channel <= 0 || channel == ChannelHeartbeat)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CHAT_USER_SEND: no text or no channel");
			string receiverName = AccountHandlers.Text(message, "receiverName");
			if (channel == ChannelPerson && state.AllPlayers.Find(p => p.ServerId == player.ServerId && p.NickName == receiverName) == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no player named " + receiverName);
			if (channel == ChannelLegion && player.LegionId == "0")
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no legion to talk to");
			state.ChatMessages.Add(new ChatMessage { Time = GameState.Now(), Channel = channel, Sender = player, ReceiverName = receiverName, Body = body });
			if (state.ChatMessages.Count > KeepChatNum)
				state.ChatMessages.RemoveAt(0);
			return new JsonObject { ["code"] = 0 };
		}

		/// <summary>
		/// Whether the player hears a message: the world hears the players of its server, a private message its
		/// sender and the player named, the legion channel the members of the sender's legion.
		/// </summary>
		private static bool Hears(GameState.Player player, ChatMessage message)
		{
			if (message.Sender.ServerId != player.ServerId)
				return false;
			if (message.Channel == ChannelPerson)
				return message.Sender == player || message.ReceiverName == player.NickName;
			if (message.Channel == ChannelLegion)
				return message.Sender.LegionId == player.LegionId;
			return true;
		}

		/// <summary>
		/// Adds to the chat poll's answer (AccountHandlers.ChatReceive) the messages of the channel that the player
		/// hears, that came after startTime and up to endTime (a first poll, 0 to 0: all kept), its own included
		/// (ChatChannel.addMessageList leaves those out), as ChatMessageData reads them.
		/// </summary>
		internal static void AddChatMessages(GameState state, GameState.Player player, long channelId, long startTime, long endTime, JsonArray msgList)
		{
			foreach (ChatMessage message in state.ChatMessages)
			{
				if (message.Channel != channelId || message.Time <= startTime || (endTime > 0 && message.Time > endTime) || !Hears(player, message))
					continue;
				GameState.Player sender = message.Sender;
				msgList.Add(new JsonObject
				{
					["body"] = message.Body, ["receiverDateTime"] = message.Time, ["receiverType"] = message.Channel,
					["receiverID"] = message.Channel == ChannelPerson ? PlayerId(player) : "0",
					["senderID"] = PlayerId(sender), ["senderName"] = sender.NickName, ["senderSex"] = sender.Sex,
					["senderPhotoID"] = 0, ["senderGroupID"] = sender.LegionId, ["senderVipLevel"] = sender.VipLevel,
					["level"] = Level(sender), ["fightValue"] = 0, ["senderType"] = message.Channel, ["type"] = 0,
				});
			}
		}
		#endregion

		#region Mail
		/// <summary>
		/// Puts a mail from the sender in the receiver's mail box.
		/// </summary>
		private static Mail SendMail(GameState.Player receiver, GameState.Player sender, int mailType, int status, string message)
		{
			Mail mail = new Mail
			{
				Index = receiver.NextMailIndex++, MailType = mailType, Status = status, SendPlayerId = PlayerId(sender),
				Name = sender.NickName, Sex = sender.Sex, Message = message, CreateTime = GameState.Now(),
			};
			receiver.Mails.Add(mail);
			return mail;
		}

		/// <summary>
		/// Keeps the battle string of a fight the attacker fought against the defender ("data$win", as the client sends
		/// it with RankBattle or PlunderTalisman) and puts its report in the defender's mail box. Returns the report id.
		/// </summary>
		public static long AddBattleReport(GameState state, GameState.Player defender, GameState.Player attacker, string battleString)
		{
			long reportId = state.NextReportId++;
			state.BattleReports[reportId] = battleString;
			bool attackerWon = battleString.EndsWith("$1", StringComparison.Ordinal);
			Mail mail = SendMail(defender, attacker, MailFightReport, 0,
				attacker.NickName + (attackerWon ? " challenged you and won" : " challenged you and lost"));
			mail.Title = attacker.NickName;
			mail.ReportId = reportId;
			return reportId;
		}

		private static JsonObject MailEntry(Mail mail)
		{
			JsonObject entry = new JsonObject
			{
				["index"] = mail.Index, ["mailType"] = mail.MailType, ["status"] = mail.Status, ["createTime"] = mail.CreateTime,
				["sendPlayerID"] = mail.SendPlayerId, ["name"] = mail.Name, ["sex"] = mail.Sex, ["message"] = mail.Message,
				["reportID"] = mail.ReportId,
			};
			if (mail.Title != null)
				entry["title"] = mail.Title;
			return entry;
		}

		/// <summary>
		/// The mail box, newest first, its mails seen from then on (EmailModule.ResponseGetMailBoxData: mailEntity.mailList).
		/// </summary>
		private JsonObject GetMailBox(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonArray mailList = new JsonArray();
			for (int i = player.Mails.Count - 1; i >= 0; i--)
			{
				mailList.Add(MailEntry(player.Mails[i]));
				player.Mails[i].Seen = true;
			}
			return new JsonObject { ["code"] = 0, ["mailEntity"] = new JsonObject { ["mailList"] = mailList } };
		}

		/// <summary>
		/// Answers a friend request of the mail box: handlerType 0 agrees (both become friends), 1 refuses; the
		/// asker hears of it by mail (EmailModule.ResponseFriendHandlerData: the mail as it is now in mailInfo).
		/// </summary>
		private JsonObject FriendHandler(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long index = AccountHandlers.Number(request.Data, "index", -1);
			Mail mail = player.Mails.Find(m => m.Index == index);
			if (mail == null || mail.MailType != MailFriend || mail.Status != StatusRequest)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no friend request " + index);
			GameState.Player asker = ById(mail.SendPlayerId);
			if (asker == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the asker " + mail.SendPlayerId + " is gone");
			if (AccountHandlers.Number(request.Data, "handlerType", -1) == 0)
			{
				mail.Status = StatusAgreed;
				if (!player.Friends.Contains(PlayerId(asker)))
					player.Friends.Add(PlayerId(asker));
				if (!asker.Friends.Contains(PlayerId(player)))
					asker.Friends.Add(PlayerId(player));
				SendMail(asker, player, MailFriend, StatusWasAgreed, string.Empty);
			}
			else
			{
				mail.Status = StatusRefused;
				SendMail(asker, player, MailFriend, StatusWasRefused, string.Empty);
			}
			return new JsonObject { ["code"] = 0, ["mailInfo"] = MailEntry(mail) };
		}

		/// <summary>
		/// The battle string of a report (EmailModule.ResponseGetBattleReport: battleString "data$win").
		/// </summary>
		private JsonObject GetBattleReport(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long reportId = AccountHandlers.Number(request.Data, "reportID", 0);
			string battleString;
			if (!state.BattleReports.TryGetValue(reportId, out battleString))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "no battle report " + reportId);
			return new JsonObject { ["code"] = 0, ["battleString"] = battleString };
		}
		#endregion
	}
}
