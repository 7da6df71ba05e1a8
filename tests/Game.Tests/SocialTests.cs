using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// Friends, chat and mail, driven from the main city as a user does, between the shared player and
/// players of this file's own.
/// </summary>
[Collection("Game")]
public class SocialTests
{
	private readonly StartedGame game;

	public SocialTests(StartedGame game)
	{
		this.game = game;
	}

	/// <summary>
	/// The shared player finds another by name and among the recommended players and invites it; the other
	/// agrees in its mail box, leaves a message, gives energy and fights a friendly fight; the shared player takes
	/// the energy and breaks off. An empty search is refused with its tip.
	/// </summary>
	[Fact]
	public void FriendsFindInviteGiveAndTakeEnergyLeaveAMessageFightAndBreakOff()
	{
		int before = game.Exceptions.Count;
		GameState.Player b = MakePlayer("friendsB");
		GameState.Player a = Play.EnterMainCity(game);
		string aId = SocialPlayerId(a), bId = SocialPlayerId(b);
		FriendUI friendUI = OpenFriends();
		FriendModule friends = ModuleManager.Instance.GetModule<FriendModule>();
		Assert.DoesNotContain(friends.friendList, f => f.PlayerID == bId);

		// An empty search is refused with its tip, and nothing is sent.
		int finds = game.Server.RequestCount("findPlayerByName");
		friendUI.input_SearchName.text = "  ";
		Play.Click(friendUI.button_Search);
		Assert.Equal(LanguageManager.Instance.GetText(30093), Play.Tip());
		Assert.Equal(finds, game.Server.RequestCount("findPlayerByName"));

		// The recommended players, then find by name: both list the other player, found in a cell of the screen's own.
		Play.Answered(game, "getRecommendFriendList", () => Play.Click(friendUI.checkbox_Recommend));
		Assert.Contains(friends.recommendFriendList, f => f.PlayerID == bId);
		Assert.DoesNotContain(friends.recommendFriendList, f => f.PlayerID == aId);
		friendUI.input_SearchName.text = "friendsB";
		Play.Answered(game, "findPlayerByName", () => Play.Click(friendUI.button_Search));
		Assert.Contains(friends.recommendFriendList, f => f.PlayerID == bId && f.PlayerName == "friendsB");
		Assert.Equal("friendsB", Cell(friendUI.draggablePanel_Recommend, bId).Label_Name.text);

		// Invite it from its cell, with a postscript: a friend request in its mail box.
		Play.Click(() => Cell(friendUI.draggablePanel_Recommend, bId).Button_YaoQing);
		FriendJiaoLiuYaoQingUI invite = Play.Screen<FriendJiaoLiuYaoQingUI>(game, EnumUIType.theFriendJiaoLiuYaoQingUI);
		invite.Input_Message.text = "Let us be friends";
		Play.Answered(game, "addFriend", () => Play.Click(invite.Button_FaSong));
		Assert.Equal(LanguageManager.Instance.GetText(30046), Play.Tip());
		lock (game.Server.State.Sync)
			Assert.Contains(b.Mails, m => m.SendPlayerId == aId && m.Status == SocialHandlers.StatusRequest && m.Message == "Let us be friends");

		// The other player agrees in its mail box; both are friends now.
		Play.EnterMainCity(game, "friendsB");
		EmailUI emailUI = OpenFromFunctionPanel<EmailUI>(f => f.button_Mail, EnumUIType.theEmailUI);
		Assert.True(game.RunUntil(() => MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == aId) != null, 600));
		Play.Answered(game, "friendHandler", () => Play.Click(() => MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == aId).Button_Yes));
		Assert.Equal(SocialHandlers.StatusAgreed, ModuleManager.Instance.GetModule<EmailModule>().allEmailList.Find(m => m.SendPlayerID == aId).Status);
		lock (game.Server.State.Sync)
		{
			Assert.Contains(bId, a.Friends);
			Assert.Contains(aId, b.Friends);
		}
		Play.Click(emailUI.button_Close);

		// Its friend list holds the shared player: give it energy, leave it a message.
		friendUI = OpenFriends();
		friends = ModuleManager.Instance.GetModule<FriendModule>();
		Assert.Contains(friends.friendList, f => f.PlayerID == aId);
		Play.Answered(game, "giveFriendEnergy", () => Play.Click(() => Cell(friendUI.draggablePanel_Friend, aId).Button_SongNai));
		Assert.Equal(1, friends.friendList.Find(f => f.PlayerID == aId).Present);
		Play.Click(() => Cell(friendUI.draggablePanel_Friend, aId).Button_JiaoLiu);
		FriendJiaoLiuUI jiaoLiu = Play.Screen<FriendJiaoLiuUI>(game, EnumUIType.theFriendJiaoLiuUI);
		Play.Click(jiaoLiu.Button_LiuYan);
		FriendJiaoLiuLiuYanUI liuYan = Play.Screen<FriendJiaoLiuLiuYanUI>(game, EnumUIType.theFriendJiaoLiuLiuYanUI);
		liuYan.Input_Message.text = "Thanks";
		Play.Answered(game, "leaveFriendMessage", () => Play.Click(liuYan.Button_FaSong));
		Assert.Equal(LanguageManager.Instance.GetText(30049), Play.Tip());
		lock (game.Server.State.Sync)
		{
			Assert.Single(a.Presents, p => p.FriendId == bId);
			Assert.Contains(a.Mails, m => m.SendPlayerId == bId && m.Status == SocialHandlers.StatusMessage && m.Message == "Thanks");
		}

		// A friendly fight against the shared player's team, back to the friends after it.
		BaseUI result = Fight(friendUI, aId);
		Assert.Equal(1, ModuleManager.Instance.GetModule<FriendModule>().friendList.Find(f => f.PlayerID == aId).AttackNum);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(1, b.FriendAttackNum[aId]);
			Assert.Equal(1, a.BeAttackNum);
		}
		Play.Answered(game, "getFriendList", () => Play.Click(result is FriendTiaoZhanWinUI ? ((FriendTiaoZhanWinUI)result).button_Confirm : ((FriendTiaoZhanLoseUI)result).button_Confirm));
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene, 600));

		// The shared player takes the energy its friend gave (its energy lowered on the stand-in, so that it may
		// take some), then breaks off.
		lock (game.Server.State.Sync)
			a.Energy = GameState.StartEnergy - 5;
		Play.EnterMainCity(game);
		friendUI = OpenFriends();
		friends = ModuleManager.Instance.GetModule<FriendModule>();
		Play.Click(friendUI.checkbox_Naili);
		Assert.Single(friends.giftList, g => g.PlayerID == bId);
		Play.Answered(game, "getFriendEnergy", () => Play.Click(() => Cell(friendUI.draggablePanel_Naili, bId).Button_LingQu));
		Assert.Empty(friends.giftList);
		Assert.Equal(LanguageManager.Instance.GetText(30166), Play.Tip());
		lock (game.Server.State.Sync)
		{
			Assert.Empty(a.Presents);
			Assert.Equal(GameState.StartEnergy - 5 + SocialHandlers.PresentEnergy, a.Energy);
			Assert.Equal(SocialHandlers.MaxPresentNum - 1, a.PresentNum);
		}
		Play.Click(friendUI.checkbox_Friend);
		Play.Click(() => Cell(friendUI.draggablePanel_Friend, bId).Button_JiaoLiu);
		jiaoLiu = Play.Screen<FriendJiaoLiuUI>(game, EnumUIType.theFriendJiaoLiuUI);
		Play.Click(jiaoLiu.Button_ShanHaoYou);
		Play.Answered(game, "breakFriendShip", () => Play.Click(Play.Box().button_Confire));
		Assert.Equal(LanguageManager.Instance.GetText(30050), Play.Tip());
		Assert.Empty(friends.friendList);
		lock (game.Server.State.Sync)
		{
			Assert.Empty(a.Friends);
			Assert.Empty(b.Friends);
			Assert.Contains(b.Mails, m => m.SendPlayerId == aId && m.Status == SocialHandlers.StatusBrokenOff);
		}

		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// One player talks on the world channel and privately to another; the other, logging in, hears both and
	/// answers on the world channel, and its own poll brings its answer back once (after the poll's time). An
	/// empty message is refused with its tip. Both are level 10, the level the chat channels ask for.
	/// </summary>
	[Fact]
	public void ChatMessagesReachThePlayersOfTheirChannel()
	{
		int before = game.Exceptions.Count;
		GameState.Player a = MakePlayer("chatA", 10);
		GameState.Player b = MakePlayer("chatB", 10);
		Play.EnterMainCity(game, "chatA");
		Play.Click(Play.MainUI().button_Chat);
		ChatUI chatUI = Play.Screen<ChatUI>(game, EnumUIType.theChatUI);

		// An empty message is refused with its tip, and nothing is sent.
		int sent = game.Server.RequestCount("CHAT_USER_SEND");
		chatUI.chatInput.text = " ";
		Play.Click(chatUI.button_FaSong);
		Assert.Equal(LanguageManager.Instance.GetText(30081), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("CHAT_USER_SEND"));

		// On the world channel, then privately to chatB.
		chatUI.chatInput.text = "Hello all";
		Play.Answered(game, "CHAT_USER_SEND", () => Play.Click(chatUI.button_FaSong));
		ChatModule chat = ModuleManager.Instance.GetModule<ChatModule>();
		Assert.Contains(chat.getChatChannel((int)EnumChannelType.World).GetMessageList(), m => (string)m.body == "Hello all");
		Assert.Contains(ChatCells(chatUI.draggablePanel_ShiJie), c => c.label_Msg.text == "Hello all");
		Play.Click(chatUI.checkbox_SiLiao);
		chatUI.receiverNametInput.text = "chatB";
		chatUI.chatInput.text = "Just for you";
		Play.Answered(game, "CHAT_USER_SEND", () => Play.Click(chatUI.button_FaSong));
		lock (game.Server.State.Sync)
			Assert.Equal(2, game.Server.State.ChatMessages.FindAll(m => m.Sender == a).Count);

		// chatB hears both when it logs in, and its chat screen shows the world message.
		Play.EnterMainCity(game, "chatB");
		chat = ModuleManager.Instance.GetModule<ChatModule>();
		Assert.True(game.RunUntil(() => chat.getChatChannel((int)EnumChannelType.Person).GetMessageList().Count > 0
			&& chat.getChatChannel((int)EnumChannelType.World).GetMessageList().Count > 0, 600), "the messages did not arrive");
		ChatMessageData heard = chat.getChatChannel((int)EnumChannelType.World).GetMessageList().Find(m => (string)m.body == "Hello all");
		Assert.Equal("chatA", heard.senderName);
		Assert.Equal(SocialPlayerId(a), heard.senderID);
		Assert.Contains(chat.getChatChannel((int)EnumChannelType.Person).GetMessageList(), m => (string)m.body == "Just for you");
		Play.Click(Play.MainUI().button_Chat);
		chatUI = Play.Screen<ChatUI>(game, EnumUIType.theChatUI);
		Assert.Contains(ChatCells(chatUI.draggablePanel_ShiJie), c => c.label_Msg.text == "Hello all");

		// Its answer comes back to it in the next poll of the world channel, once, and the older message not again.
		using (Heard polled = Heard.Listen("CHAT_RECEIVE"))
		{
			chatUI.chatInput.text = "Hi chatA";
			Play.Answered(game, "CHAT_USER_SEND", () => Play.Click(chatUI.button_FaSong));
			int from = polled.Count;
			Assert.True(game.RunUntil(() => WorldBodies(polled, from).Contains("Hi chatA"), 6000), "the poll did not bring the answer");
			int after = polled.All.Count;
			Assert.True(game.RunUntil(() => WorldPolls(polled, after) > 0, 6000), "no later poll");
			Assert.Equal(new List<string> { "Hi chatA" }, WorldBodies(polled, from));
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// A player's mail box: a message answered from it (an empty answer refused with its tip), one friend request
	/// refused and one agreed; the new friend fights it, and the battle report of that fight, in the friend's mail
	/// box, replays the battle.
	/// </summary>
	[Fact]
	public void MailAnswersFriendRequestsAndMessagesAndReplaysBattleReports()
	{
		int before = game.Exceptions.Count;
		GameState.Player a = MakePlayer("mailA"), b = MakePlayer("mailB"), c = MakePlayer("mailC");
		string aId = SocialPlayerId(a), bId = SocialPlayerId(b), cId = SocialPlayerId(c);
		// In mailB's mail box, as addFriend and leaveFriendMessage leave them: requests of mailA and mailC, a message of mailC.
		lock (game.Server.State.Sync)
		{
			GiveMail(b, a, SocialHandlers.StatusRequest, "Be my friend");
			GiveMail(b, c, SocialHandlers.StatusRequest, "Me too");
			GiveMail(b, c, SocialHandlers.StatusMessage, "Hello there");
		}
		Play.EnterMainCity(game, "mailB");
		EmailUI emailUI = OpenFromFunctionPanel<EmailUI>(f => f.button_Mail, EnumUIType.theEmailUI);
		Assert.True(game.RunUntil(() => ModuleManager.Instance.GetModule<EmailModule>().friendEmailList.Count == 3, 600), "no mail");
		EmailModule mail = ModuleManager.Instance.GetModule<EmailModule>();
		Assert.Equal("Hello there", mail.friendEmailList[0].Message);

		// Answering the message: an empty answer is refused with its tip and nothing is sent; then a real one.
		Play.Click(() => MailCell(emailUI.draggablePanel_All, m => m.Status == SocialHandlers.StatusMessage).Button_HuiFu);
		FriendJiaoLiuLiuYanUI answer = Play.Screen<FriendJiaoLiuLiuYanUI>(game, EnumUIType.theFriendJiaoLiuLiuYanUI);
		int left = game.Server.RequestCount("leaveFriendMessage");
		answer.Input_Message.text = "";
		Play.Click(answer.Button_FaSong);
		Assert.Equal(LanguageManager.Instance.GetText(30090), Play.Tip());
		Assert.Equal(left, game.Server.RequestCount("leaveFriendMessage"));
		answer.Input_Message.text = "Hello you";
		Play.Answered(game, "leaveFriendMessage", () => Play.Click(answer.Button_FaSong));

		// mailC's request refused, mailA's agreed: the cells show it, the askers hear of it by mail.
		Play.Answered(game, "friendHandler", () => Play.Click(() => MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == cId && m.Status == SocialHandlers.StatusRequest).Button_No));
		Play.Answered(game, "friendHandler", () => Play.Click(() => MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == aId && m.Status == SocialHandlers.StatusRequest).Button_Yes));
		EmailUICell refused = MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == cId && m.Status == SocialHandlers.StatusRefused);
		Assert.True(refused.Label_TongYi.gameObject.activeSelf);
		Assert.False(refused.Button_Yes.gameObject.activeSelf);
		Assert.NotNull(MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == aId && m.Status == SocialHandlers.StatusAgreed));
		lock (game.Server.State.Sync)
		{
			Assert.Contains(c.Mails, m => m.SendPlayerId == bId && m.Status == SocialHandlers.StatusMessage && m.Message == "Hello you");
			Assert.Contains(c.Mails, m => m.SendPlayerId == bId && m.Status == SocialHandlers.StatusWasRefused);
			Assert.Contains(a.Mails, m => m.SendPlayerId == bId && m.Status == SocialHandlers.StatusWasAgreed);
			Assert.Equal(new List<string> { aId }, b.Friends);
			Assert.Empty(c.Friends);
		}
		Play.Click(emailUI.button_Close);
		// The mails seen, the mail dot goes out; a mail of another player lights it at the next heartbeat.
		Assert.True(game.RunUntil(() => !Play.MainUI().sprite_Mail.gameObject.activeSelf, 3000), "the mail dot stays lit");
		lock (game.Server.State.Sync)
			GiveMail(b, c, SocialHandlers.StatusMessage, "Still there?");
		Assert.True(game.RunUntil(() => Play.MainUI().sprite_Mail.gameObject.activeSelf, 3000), "no mail dot");

		// mailB fights its new friend; the report of that fight goes to mailA's mail box (as the battles that send
		// their battle string leave one). The device writes numbers with a decimal comma (as in Germany), and the
		// record has fractions in it (fighters' properties such as 52.5).
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Fight(OpenFriends(), aId);
			BattleDataManager battles = ModuleManager.Instance.GetModule<BattleDataManager>();
			string battleString = battles.LastBattleData + "$" + (battles.LastBattleIsWin ? "1" : "0");
			lock (game.Server.State.Sync)
				SocialHandlers.AddBattleReport(game.Server.State, a, b, battleString);

			// mailA sees the agreement and the report, and replays the battle from it, back to the main city after.
			Play.EnterMainCity(game, "mailA");
			emailUI = OpenFromFunctionPanel<EmailUI>(f => f.button_Mail, EnumUIType.theEmailUI);
			Assert.True(game.RunUntil(() => ModuleManager.Instance.GetModule<EmailModule>().battleEmailList.Count == 1, 600), "no battle report");
			mail = ModuleManager.Instance.GetModule<EmailModule>();
			Assert.Contains(mail.friendEmailList, m => m.SendPlayerID == bId && m.Status == SocialHandlers.StatusWasAgreed);
			Play.Click(emailUI.checkbox_Battle);
			EmailUICell report = MailCell(emailUI.draggablePanel_Battle, m => m.ReportID > 0);
			Assert.True(report.Button_ChaKan.gameObject.activeSelf);
			Play.Answered(game, "getBattleReportHandler", () => Play.Click(report.Button_ChaKan));
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is PlayBackScene, 1200), "the replay did not load");
			battles = ModuleManager.Instance.GetModule<BattleDataManager>();
			// The replay reads the record as written: the same actions, damage ranges and fighters (the scene aside).
			string replayed = battles.ToString();
			Assert.Equal(battles.LastBattleData.Remove(battles.LastBattleData.LastIndexOf('$')), replayed.Remove(replayed.LastIndexOf('$')));
			Assert.Equal(EnumBattleType.PVP_REPORT, battles.LastBattleType);
			Assert.Equal(battleString.EndsWith("$1"), battles.LastBattleIsWin);
			Play.SkipToTheEnd(game, (BattleScene)Game.Instance.CurrentScene);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && Play.MainUI() != null, 3000), "the replay did not end");
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// What the friend screens refuse without asking the stand-in: taking energy at full energy (one gift or all),
	/// a sixth fight against the same friend, inviting oneself. Below full energy, all gifts are taken at once.
	/// </summary>
	[Fact]
	public void FriendsRefuseTakingEnergyWhenFullASixthFightAndInvitingOneself()
	{
		int before = game.Exceptions.Count;
		GameState.Player a = MakePlayer("refuseA"), b = MakePlayer("refuseB");
		string aId = SocialPlayerId(a), bId = SocialPlayerId(b);
		// Friends, two gifts of refuseB waiting for refuseA (whose energy is full, as a new character's), five fights fought.
		lock (game.Server.State.Sync)
		{
			a.Friends.Add(bId);
			b.Friends.Add(aId);
			for (int i = 0; i < 2; i++)
				a.Presents.Add(new SocialHandlers.Present { FriendId = bId, CreateTime = GameState.Now(), Index = a.NextPresentIndex++ });
			a.FriendAttackNum[bId] = 5;
			a.AttackFriendNum = 5;
		}
		Play.EnterMainCity(game, "refuseA");
		FriendUI friendUI = OpenFriends();
		int requestsBefore = game.Server.RequestCount("getFriendEnergy") + game.Server.RequestCount("getAllFriendEnergy")
			+ game.Server.RequestCount("getPkInfo") + game.Server.RequestCount("addFriend");
		Play.Click(friendUI.checkbox_Naili);
		Assert.Equal(LanguageManager.Instance.GetText(30092), TipAfter(() => Cell(friendUI.draggablePanel_Naili, bId).Button_LingQu));
		Assert.Equal(LanguageManager.Instance.GetText(30092), TipAfter(() => friendUI.button_Lingqu));

		Play.Click(friendUI.checkbox_Friend);
		Play.Click(() => Cell(friendUI.draggablePanel_Friend, bId).Button_JiaoLiu);
		Play.Click(Play.Screen<FriendJiaoLiuUI>(game, EnumUIType.theFriendJiaoLiuUI).Button_TiaoZhan);
		FriendJiaoLiuTiaoZhanUI tiaoZhan = Play.Screen<FriendJiaoLiuTiaoZhanUI>(game, EnumUIType.theFriendJiaoLiuTiaoZhanUI);
		Assert.Equal("5", tiaoZhan.Label_HadKeTiaoZhanTimes.text);
		Assert.Equal("5", tiaoZhan.Label_MyKeTiaoZhanTimes.text);
		Assert.Equal(LanguageManager.Instance.GetText(30091), TipAfter(() => tiaoZhan.Button_TiaoZhan));
		Play.Click(tiaoZhan.Button_Close);

		friendUI.input_SearchName.text = "refuseA";
		Play.Answered(game, "findPlayerByName", () => Play.Click(friendUI.button_Search));
		Assert.Equal(LanguageManager.Instance.GetText(30096), TipAfter(() => Cell(friendUI.draggablePanel_Recommend, aId).Button_YaoQing));
		Assert.Null(UIManager.Instance.GetUI<FriendJiaoLiuYaoQingUI>(EnumUIType.theFriendJiaoLiuYaoQingUI));

		Assert.Equal(0, game.Server.RequestCount("getFriendEnergy") + game.Server.RequestCount("getAllFriendEnergy")
			+ game.Server.RequestCount("getPkInfo") + game.Server.RequestCount("addFriend") - requestsBefore);

		// With its energy spent (on the stand-in, then logging in again), refuseA takes both gifts at once, with
		// the second page of its eleven friends shown: the refresh shows the first page again. The ten more are on
		// the second server, out of the first one's boards.
		lock (game.Server.State.Sync)
		{
			a.Energy = GameState.StartEnergy - 5;
			for (int i = 0; i < 10; i++)
				a.Friends.Add(SocialPlayerId(game.Server.State.CreatePlayer(game.Server.State.Servers[1].Id,
					game.Server.State.AddAccount("refuseF" + i, Play.Password, null).Id, "refuseF" + i, 0)));
		}
		Play.LogOut(game);
		Play.EnterMainCity(game, "refuseA");
		friendUI = OpenFriends();
		Transform friendRows = friendUI.draggablePanel_Friend.transform;
		Play.Click(friendRows.GetChild(friendRows.childCount - 1).GetComponent<FriendUICell>().Button_GengDuo);
		Play.Click(friendUI.checkbox_Naili);
		Assert.Equal(2, ModuleManager.Instance.GetModule<FriendModule>().giftList.Count);
		Play.Answered(game, "getAllFriendEnergy", () => Play.Click(friendUI.button_Lingqu));
		Assert.Empty(ModuleManager.Instance.GetModule<FriendModule>().giftList);
		Assert.Equal(LanguageManager.Instance.GetText(30166), Play.Tip());
		Play.Click(friendUI.checkbox_Friend);
		game.RunUntil(() => false, 1);
		Assert.Equal(10, Array.FindAll(friendRows.GetComponentsInChildren<FriendUICell>(), c => c.friendData != null).Length);
		lock (game.Server.State.Sync)
		{
			Assert.Empty(a.Presents);
			Assert.Equal(GameState.StartEnergy - 5 + 2 * SocialHandlers.PresentEnergy, a.Energy);
			Assert.Equal(SocialHandlers.MaxPresentNum - 2, a.PresentNum);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// Clicks the button and answers the tip it shows (a frame later, when the tip before it is gone).
	/// </summary>
	private string TipAfter(Func<Component> button)
	{
		Play.Click(button);
		game.RunUntil(() => false, 1);
		return Play.Tip();
	}

	/// <summary>
	/// The mail box's tabs: the friend tab keeps ten friend mails, the battle tab still shows a battle report that
	/// comes after them.
	/// </summary>
	[Fact]
	public void MailShowsBattleReportsBesideAFullFriendTab()
	{
		int before = game.Exceptions.Count;
		GameState.Player a = MakePlayer("tabsA"), b = MakePlayer("tabsB");
		// An older battle report (its battle string is not opened here), then eleven messages.
		lock (game.Server.State.Sync)
		{
			SocialHandlers.AddBattleReport(game.Server.State, a, b, "1$$0");
			for (int i = 0; i < 11; i++)
				GiveMail(a, b, SocialHandlers.StatusMessage, "Message " + i);
		}
		Play.EnterMainCity(game, "tabsA");
		EmailUI emailUI = OpenFromFunctionPanel<EmailUI>(f => f.button_Mail, EnumUIType.theEmailUI);
		Assert.True(game.RunUntil(() => ModuleManager.Instance.GetModule<EmailModule>().allEmailList.Count == 12, 600), "no mail");
		EmailModule mail = ModuleManager.Instance.GetModule<EmailModule>();
		Assert.Equal(10, mail.friendEmailList.Count);
		Assert.Single(mail.battleEmailList);
		Play.Click(emailUI.checkbox_Battle);
		Assert.True(MailCell(emailUI.draggablePanel_Battle, m => m.ReportID > 0).Button_ChaKan.gameObject.activeSelf);
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// Puts a friend mail from the sender in the receiver's mail box on the stand-in.
	/// </summary>
	private static void GiveMail(GameState.Player receiver, GameState.Player sender, int status, string message)
	{
		receiver.Mails.Add(new SocialHandlers.Mail
		{
			Index = receiver.NextMailIndex++, MailType = SocialHandlers.MailFriend, Status = status, SendPlayerId = SocialPlayerId(sender),
			Name = sender.NickName, Message = message, CreateTime = GameState.Now(),
		});
	}

	/// <summary>
	/// What the chat screen refuses without sending: a private message without a receiver, the legion channel
	/// without a legion, talking below the channels' level (10).
	/// </summary>
	[Fact]
	public void ChatRefusesAMessageWithoutReceiverOrLegionOrBelowItsLevel()
	{
		int before = game.Exceptions.Count;
		MakePlayer("chatLow");
		Play.EnterMainCity(game, "chatLow");
		int sent = game.Server.RequestCount("CHAT_USER_SEND");
		Play.Click(Play.MainUI().button_Chat);
		ChatUI chatUI = Play.Screen<ChatUI>(game, EnumUIType.theChatUI);
		chatUI.chatInput.text = "Hello";
		Assert.Equal(LanguageManager.Instance.GetText(30084), TipAfter(() => chatUI.button_FaSong));
		Play.Click(chatUI.checkbox_JunTuan);
		Assert.Equal(LanguageManager.Instance.GetText(30083), TipAfter(() => chatUI.button_FaSong));
		Play.Click(chatUI.checkbox_SiLiao);
		chatUI.receiverNametInput.text = "";
		Assert.Equal(LanguageManager.Instance.GetText(30082), TipAfter(() => chatUI.button_FaSong));
		Assert.Equal(sent, game.Server.RequestCount("CHAT_USER_SEND"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// The bodies of the world channel's messages that the polls heard from the index on.
	/// </summary>
	private static List<string> WorldBodies(Heard polled, int from)
	{
		List<string> bodies = new List<string>();
		for (int i = from; i < polled.All.Count; i++)
		{
			Dictionary<string, object> content = polled.All[i].Content as Dictionary<string, object>;
			if (content["channelType"].ToString() == ((int)EnumChannelType.World).ToString())
				foreach (object message in (List<object>)content["msgList"])
					bodies.Add(((Dictionary<string, object>)message)["body"].ToString());
		}
		return bodies;
	}

	private static int WorldPolls(Heard polled, int from)
	{
		int count = 0;
		for (int i = from; i < polled.All.Count; i++)
			if ((polled.All[i].Content as Dictionary<string, object>)["channelType"].ToString() == ((int)EnumChannelType.World).ToString())
				count++;
		return count;
	}

	private static List<ChatUICell> ChatCells(UIDraggablePanel panel)
	{
		List<ChatUICell> cells = new List<ChatUICell>();
		foreach (Transform child in panel.transform)
		{
			ChatUICell cell = child.GetComponent<ChatUICell>();
			if (cell != null)
				cells.Add(cell);
		}
		return cells;
	}

	/// <summary>
	/// A friendly fight from the friend's cell: the battle scene loads with the friend's team, plays its first
	/// actions, the user skips to the end (BattleUI's fast end) and the result screen follows; returns it.
	/// </summary>
	private BaseUI Fight(FriendUI friendUI, string friendId)
	{
		Play.Click(() => Cell(friendUI.draggablePanel_Friend, friendId).Button_JiaoLiu);
		FriendJiaoLiuUI jiaoLiu = Play.Screen<FriendJiaoLiuUI>(game, EnumUIType.theFriendJiaoLiuUI);
		Play.Click(jiaoLiu.Button_TiaoZhan);
		FriendJiaoLiuTiaoZhanUI tiaoZhan = Play.Screen<FriendJiaoLiuTiaoZhanUI>(game, EnumUIType.theFriendJiaoLiuTiaoZhanUI);
		Play.Answered(game, "friendFight", () =>
		{
			Play.Click(tiaoZhan.Button_TiaoZhan);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is ChallengeScene, 1200), "the battle did not load");
		});
		ChallengeScene battle = (ChallengeScene)Game.Instance.CurrentScene;
		Assert.Equal(friendId, ModuleManager.Instance.GetModule<EnemyTeamModule>().EnemyID);
		Play.SkipToTheEnd(game, battle);
		BaseUI result = null;
		Assert.True(game.RunUntil(() => (result = (BaseUI)UIManager.Instance.GetUI<FriendTiaoZhanWinUI>(EnumUIType.theFriendTiaoZhanWinUI)
			?? UIManager.Instance.GetUI<FriendTiaoZhanLoseUI>(EnumUIType.theFriendTiaoZhanLoseUI)) != null, 3000), "no result screen");
		Assert.Equal(battle.IsVictory, result is FriendTiaoZhanWinUI);
		return result;
	}

	/// <summary>
	/// Opens the friend screen from the main city and waits for its list.
	/// </summary>
	private FriendUI OpenFriends()
	{
		FriendUI friendUI = null;
		Play.Answered(game, "getFriendList", () => friendUI = OpenFromFunctionPanel<FriendUI>(f => f.button_Friend, EnumUIType.theFriendUI));
		return friendUI;
	}

	/// <summary>
	/// The friend cell of the player in the panel.
	/// </summary>
	private static FriendUICell Cell(UIDraggablePanel panel, string playerId)
	{
		foreach (Transform child in panel.transform)
		{
			FriendUICell cell = child.GetComponent<FriendUICell>();
			if (cell != null && cell.friendData != null && cell.friendData.PlayerID == playerId && child.gameObject.activeSelf)
				return cell;
		}
		return null;
	}

	/// <summary>
	/// The mail cell whose mail matches, or null.
	/// </summary>
	private static EmailUICell MailCell(UIDraggablePanel panel, Predicate<EmailData> match)
	{
		foreach (Transform child in panel.transform)
		{
			EmailUICell cell = child.GetComponent<EmailUICell>();
			if (cell != null && cell.emailData != null && match(cell.emailData))
				return cell;
		}
		return null;
	}

	private static string SocialPlayerId(GameState.Player player)
	{
		return SocialHandlers.PlayerId(player);
	}

	/// <summary>
	/// Opens a screen from MainUI's function panel (button_System, then the panel's button).
	/// </summary>
	private T OpenFromFunctionPanel<T>(Func<FunctionUI, UIButton> button, EnumUIType type) where T : BaseUI
	{
		MainUI mainUI = Play.MainUI();
		Play.Click(mainUI.button_System);
		Play.Click(button(mainUI.panel_Function.GetComponent<FunctionUI>()));
		return Play.Screen<T>(game, type);
	}

	/// <summary>
	/// The account's character on the stand-in (Play.Player), its major hero at the level.
	/// </summary>
	private GameState.Player MakePlayer(string account, int level = 1)
	{
		GameState.Player player = Play.Player(game, account);
		Play.SetLevel(game, player, level);
		return player;
	}
}
