using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// Friends, chat and mail, driven from the main city as a user does, between the shared player and
/// players of this file's own.
/// </summary>
[Collection("Game")]
public class SocialTests : IDisposable
{
	private readonly StartedGame game;

	public SocialTests(StartedGame game)
	{
		this.game = game;
	}

	/// <summary>
	/// Back at the login screen, as the game starts: the tests here log in as several players.
	/// </summary>
	public void Dispose()
	{
		LogOut();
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
		GameState.Player a = SwitchTo(Play.SharedAccount);
		string aId = SocialPlayerId(a), bId = SocialPlayerId(b);
		FriendUI friendUI = OpenFriends();
		FriendModule friends = ModuleManager.Instance.GetModule<FriendModule>();
		Assert.DoesNotContain(friends.friendList, f => f.PlayerID == bId);

		// An empty search is refused with its tip, and nothing is sent.
		int finds = game.Server.RequestCount("findPlayerByName");
		friendUI.input_SearchName.text = "  ";
		Click(friendUI.button_Search);
		Assert.Equal(LanguageManager.Instance.GetText(30093), Play.Tip());
		Assert.Equal(finds, game.Server.RequestCount("findPlayerByName"));

		// Find by name, then the recommended players: both list the other player.
		AddRecommendCells(friendUI);
		using (Heard found = Heard.Listen("findPlayerByName"))
		{
			friendUI.input_SearchName.text = "friendsB";
			Click(friendUI.button_Search);
			Assert.True(game.RunUntil(() => found.Count > 0, 600));
		}
		Assert.Contains(friends.recommendFriendList, f => f.PlayerID == bId && f.PlayerName == "friendsB");
		using (Heard recommended = Heard.Listen("getRecommendFriendList"))
		{
			Click(friendUI.checkbox_Recommend);
			Assert.True(game.RunUntil(() => recommended.Count > 0, 600));
		}
		Assert.Contains(friends.recommendFriendList, f => f.PlayerID == bId);
		Assert.DoesNotContain(friends.recommendFriendList, f => f.PlayerID == aId);

		// Invite it from its cell, with a postscript: a friend request in its mail box.
		Click(() => Cell(friendUI.draggablePanel_Recommend, bId).Button_YaoQing);
		FriendJiaoLiuYaoQingUI invite = Play.Screen<FriendJiaoLiuYaoQingUI>(game, EnumUIType.theFriendJiaoLiuYaoQingUI);
		invite.Input_Message.text = "Let us be friends";
		Answered("addFriend", () => Click(invite.Button_FaSong));
		Assert.Equal(LanguageManager.Instance.GetText(30046), Play.Tip());
		lock (game.Server.State.Sync)
			Assert.Contains(b.Mails, m => m.SendPlayerId == aId && m.Status == SocialHandlers.StatusRequest && m.Message == "Let us be friends");

		// The other player agrees in its mail box; both are friends now.
		SwitchTo("friendsB");
		EmailUI emailUI = OpenFromFunctionPanel<EmailUI>(f => f.button_Mail, EnumUIType.theEmailUI);
		Assert.True(game.RunUntil(() => MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == aId) != null, 600));
		Answered("friendHandler", () => Click(() => MailCell(emailUI.draggablePanel_All, m => m.SendPlayerID == aId).Button_Yes));
		Assert.Equal(SocialHandlers.StatusAgreed, ModuleManager.Instance.GetModule<EmailModule>().allEmailList.Find(m => m.SendPlayerID == aId).Status);
		lock (game.Server.State.Sync)
		{
			Assert.Contains(bId, a.Friends);
			Assert.Contains(aId, b.Friends);
		}
		Click(emailUI.button_Close);

		// Its friend list holds the shared player: give it energy, leave it a message.
		friendUI = OpenFriends();
		friends = ModuleManager.Instance.GetModule<FriendModule>();
		Assert.Contains(friends.friendList, f => f.PlayerID == aId);
		Answered("giveFriendEnergy", () => Click(() => Cell(friendUI.draggablePanel_Friend, aId).Button_SongNai));
		Assert.Equal(1, friends.friendList.Find(f => f.PlayerID == aId).Present);
		Click(() => Cell(friendUI.draggablePanel_Friend, aId).Button_JiaoLiu);
		FriendJiaoLiuUI jiaoLiu = Play.Screen<FriendJiaoLiuUI>(game, EnumUIType.theFriendJiaoLiuUI);
		Click(jiaoLiu.Button_LiuYan);
		FriendJiaoLiuLiuYanUI liuYan = Play.Screen<FriendJiaoLiuLiuYanUI>(game, EnumUIType.theFriendJiaoLiuLiuYanUI);
		liuYan.Input_Message.text = "Thanks";
		Answered("leaveFriendMessage", () => Click(liuYan.Button_FaSong));
		Assert.Equal(LanguageManager.Instance.GetText(30049), Play.Tip());
		lock (game.Server.State.Sync)
		{
			Assert.Single(a.Presents, p => p.FriendId == bId);
			Assert.Contains(a.Mails, m => m.SendPlayerId == bId && m.Status == SocialHandlers.StatusMessage && m.Message == "Thanks");
		}

		// A friendly fight against the shared player's team: the battle scene loads with it, plays its first actions,
		// the user skips to the end (BattleUI's fast end), the result screen follows and leads back to the friends.
		Click(() => Cell(friendUI.draggablePanel_Friend, aId).Button_JiaoLiu);
		jiaoLiu = Play.Screen<FriendJiaoLiuUI>(game, EnumUIType.theFriendJiaoLiuUI);
		Click(jiaoLiu.Button_TiaoZhan);
		FriendJiaoLiuTiaoZhanUI tiaoZhan = Play.Screen<FriendJiaoLiuTiaoZhanUI>(game, EnumUIType.theFriendJiaoLiuTiaoZhanUI);
		Answered("friendFight", () =>
		{
			Click(tiaoZhan.Button_TiaoZhan);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is ChallengeScene, 1200), "the battle did not load");
		});
		ChallengeScene battle = (ChallengeScene)Game.Instance.CurrentScene;
		Assert.Equal(aId, ModuleManager.Instance.GetModule<EnemyTeamModule>().EnemyID);
		Assert.True(game.RunUntil(() => battle.CurrentActionSprite != null && battle.CurrentActionSprite.currentMethod != null, 3000), "no action played");
		Click(UIManager.Instance.GetUI<BattleUI>(EnumUIType.theBattleUI).button_Login);
		BaseUI result = null;
		Assert.True(game.RunUntil(() => (result = (BaseUI)UIManager.Instance.GetUI<FriendTiaoZhanWinUI>(EnumUIType.theFriendTiaoZhanWinUI)
			?? UIManager.Instance.GetUI<FriendTiaoZhanLoseUI>(EnumUIType.theFriendTiaoZhanLoseUI)) != null, 3000), "no result screen");
		Assert.Equal(battle.IsVictory, result is FriendTiaoZhanWinUI);
		Assert.Equal(1, ModuleManager.Instance.GetModule<FriendModule>().friendList.Find(f => f.PlayerID == aId).AttackNum);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(1, b.FriendAttackNum[aId]);
			Assert.Equal(1, a.BeAttackNum);
		}
		Answered("getFriendList", () => Click(result is FriendTiaoZhanWinUI ? ((FriendTiaoZhanWinUI)result).button_Confirm : ((FriendTiaoZhanLoseUI)result).button_Confirm));
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene, 600));

		// The shared player takes the energy its friend gave (its energy lowered on the stand-in, so that it may
		// take some), then breaks off.
		lock (game.Server.State.Sync)
			a.Energy = GameState.StartEnergy - 5;
		SwitchTo(Play.SharedAccount);
		friendUI = OpenFriends();
		friends = ModuleManager.Instance.GetModule<FriendModule>();
		Click(friendUI.checkbox_Naili);
		Assert.Single(friends.giftList, g => g.PlayerID == bId);
		Answered("getFriendEnergy", () => Click(() => Cell(friendUI.draggablePanel_Naili, bId).Button_LingQu));
		Assert.Empty(friends.giftList);
		Assert.Equal(LanguageManager.Instance.GetText(30166), Play.Tip());
		lock (game.Server.State.Sync)
		{
			Assert.Empty(a.Presents);
			Assert.Equal(GameState.StartEnergy - 5 + SocialHandlers.PresentEnergy, a.Energy);
			Assert.Equal(SocialHandlers.MaxPresentNum - 1, a.PresentNum);
		}
		Click(friendUI.checkbox_Friend);
		Click(() => Cell(friendUI.draggablePanel_Friend, bId).Button_JiaoLiu);
		jiaoLiu = Play.Screen<FriendJiaoLiuUI>(game, EnumUIType.theFriendJiaoLiuUI);
		Click(jiaoLiu.Button_ShanHaoYou);
		Answered("breakFriendShip", () => Click(GameObject.Find("ThePromptUI(Clone)").GetComponent<MessageBox>().button_Confire));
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
	/// Opens the friend screen from the main city and waits for its list.
	/// </summary>
	private FriendUI OpenFriends()
	{
		FriendUI friendUI = null;
		Answered("getFriendList", () => friendUI = OpenFromFunctionPanel<FriendUI>(f => f.button_Friend, EnumUIType.theFriendUI));
		return friendUI;
	}

	/// <summary>
	/// Runs the action and frames until the request of that name is answered.
	/// </summary>
	private void Answered(string request, System.Action action)
	{
		using (Heard heard = Heard.Listen(request))
		{
			action();
			Assert.True(game.RunUntil(() => heard.Count > 0, 600), request + " was not answered");
		}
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

	/// <summary>
	/// FriendUI shows the recommended players in the cells its prefab holds under the recommend panel (ShowList
	/// fills and hides those, it makes none): a page of them, as the prefab would hold.
	/// </summary>
	private static void AddRecommendCells(FriendUI friendUI)
	{
		GameObject cellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFriendUICell_01") as GameObject;
		for (int i = 0; i < 10; i++)
			NGUITools.AddChild(friendUI.draggablePanel_Recommend.gameObject, cellPrefab).GetComponent<FriendUICell>();
	}

	/// <summary>
	/// Makes an account and its character on the stand-in (as Play.EnterMainCity does), without logging in.
	/// </summary>
	private GameState.Player MakePlayer(string account)
	{
		GameState state = game.Server.State;
		lock (state.Sync)
		{
			GameState.Account known = state.FindAccount(account) ?? state.AddAccount(account, Play.Password, null);
			GameState.Player player = state.FindPlayer(state.Servers[0].Id, known.Id);
			if (player == null)
			{
				player = state.CreatePlayer(state.Servers[0].Id, known.Id, account, 0);
				player.GuideFinality = true;
				player.GameLevelId = GameState.StartGameLevelId + 1;
			}
			return player;
		}
	}

	private static string SocialPlayerId(GameState.Player player)
	{
		return SocialHandlers.PlayerId(player);
	}

	/// <summary>
	/// Logs in as the account (Play.EnterMainCity), first logging out and letting the login screen's own
	/// login of the remembered account finish, so that it does not overtake the new one.
	/// </summary>
	private GameState.Player SwitchTo(string account)
	{
		if (LoginData.Instance.GetAccountName() != account)
			LogOut();
		return Play.EnterMainCity(game, account);
	}

	/// <summary>
	/// Logs out to the login screen and lets its own login of the remembered account finish.
	/// </summary>
	private void LogOut()
	{
		if (Game.Instance.CurrentScene is LoginScene)
			return;
		Assert.True(game.RunUntil(() => Game.Instance.State == EnumObjectState.Ready && Game.Instance.CurrentScene != null
			&& Game.Instance.CurrentScene.State == EnumObjectState.Ready, 3000), "no scene to log out from");
		// Logout drops every listener, so this one is added after it.
		Game.Instance.Logout(true);
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is LoginScene && listed.Count > 0, 600), "the login screen did not log in");
		}
	}

	/// <summary>
	/// Clicks a button as a user does, a moment after the last click (ButtonScript ignores clicks that
	/// come within 0.3 seconds of the one before: UIManager.CheckButtonOnClieck).
	/// </summary>
	private void Click(Component button)
	{
		Click(() => button);
	}

	/// <summary>
	/// Clicks the button found when the moment has passed (a list rebuilt meanwhile has new cells).
	/// </summary>
	private void Click(Func<Component> button)
	{
		float start = UIManager.Instance.openUITimeCount;
		game.RunUntil(() => UIManager.Instance.openUITimeCount - start > 0.31f, 300);
		Play.Click(button());
	}

	/// <summary>
	/// Opens a screen from MainUI's function panel (button_System, then the panel's button).
	/// </summary>
	private T OpenFromFunctionPanel<T>(Func<FunctionUI, UIButton> button, EnumUIType type) where T : BaseUI
	{
		MainUI mainUI = Play.MainUI();
		Click(mainUI.button_System);
		Click(button(mainUI.panel_Function.GetComponent<FunctionUI>()));
		return Play.Screen<T>(game, type);
	}
}
