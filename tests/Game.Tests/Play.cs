using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// What the tests do as a user does: log in, wait for screens, click, and listen to the answers.
/// </summary>
public static class Play
{
	public const string Password = "pass123";

	/// <summary>
	/// The player most tests share.
	/// </summary>
	public const string SharedAccount = "player1";

	/// <summary>
	/// Logs the account in as a returning player (LoginUI: login, the server list, the chosen server, the
	/// player status) and runs frames until the main city (MainScene) is ready with MainUI open. The account and
	/// its character are made on the server stand-in first when it does not hold them, the newbie guide finished.
	/// With reload, a player already in the main city logs out and in again, so that the data load shows what
	/// the test changed on the stand-in.
	/// </summary>
	public static GameServerStandIn.GameState.Player EnterMainCity(StartedGame game, string account = SharedAccount, bool reload = false)
	{
		GameServerStandIn.GameState.Player player = Player(game, account);
		if (!reload && Game.Instance.CurrentScene is MainScene && LoginData.Instance.GetAccountName() == account && MainUI() != null)
			return player;

		// The device remembers the account: the login screen logs it in by itself and fetches the server list.
		LogOut(game, account);
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			Assert.True(game.RunUntil(() => listed.Count > 0, 600), "no server list");
		}
		// The chosen server, then "go to the game" (LoginUI.GoToGame).
		LoginData.Instance.currSelectServerId = player.ServerId;
		ModuleManager.Instance.GetModule<LoginModule>().SendGetPlayerStatusMessage();
		// MainUI locks the screen for a moment after it opens (Game.LockScreenMouseAndTouch).
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && Game.Instance.CurrentScene.State == EnumObjectState.Ready
			&& MainUI() != null && MainUI().State == EnumObjectState.Ready && !Game.Instance.isLockScreen, 3000), "the main city did not open");
		return player;
	}

	/// <summary>
	/// The account's character on the stand-in, the account and character made first when it does not hold them
	/// (the newbie guide finished), as a returning player has them.
	/// </summary>
	public static GameServerStandIn.GameState.Player Player(StartedGame game, string account = SharedAccount)
	{
		GameServerStandIn.GameState state = game.Server.State;
		lock (state.Sync)
		{
			GameServerStandIn.GameState.Account known = state.FindAccount(account) ?? state.AddAccount(account, Password, null);
			int serverId = state.Servers[0].Id;
			GameServerStandIn.GameState.Player player = state.FindPlayer(serverId, known.Id);
			if (player == null)
			{
				player = state.CreatePlayer(serverId, known.Id, account, 0);
				// The guide finished, its first level (10101) passed.
				player.GuideFinality = true;
				player.GameLevelId = GameServerStandIn.GameState.StartGameLevelId + 1;
			}
			return player;
		}
	}

	/// <summary>
	/// Logs out (Game.Logout) to the login scene, the device remembering the account given (none: the login screen
	/// waits for the player to enter one), and runs frames until the login scene is ready.
	/// </summary>
	public static void LogOut(StartedGame game, string rememberedAccount = null)
	{
		// From a settled screen: the answers on their way come first.
		game.RunUntil(() => false, 30);
		LoginData.Instance.SaveUserAccount(rememberedAccount ?? string.Empty, rememberedAccount == null ? string.Empty : Password);
		Game.Instance.Logout(true);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is LoginScene && Game.Instance.CurrentScene.State == EnumObjectState.Ready, 600), "no login scene");
	}

	/// <summary>
	/// Sets the player's level on the stand-in: its major hero's level, which the data load gives the client
	/// (HeroItemData: MajorLevel). Takes effect at the next data load.
	/// </summary>
	public static void SetLevel(StartedGame game, GameServerStandIn.GameState.Player player, int level)
	{
		lock (game.Server.State.Sync)
		{
			player.Heroes.Find(h => h.HeroId == player.MajorHeroId).Level = level;
		}
	}

	public static MainUI MainUI()
	{
		return UIManager.Instance.GetUI<MainUI>(EnumUIType.theMainUI);
	}

	/// <summary>
	/// The text of the tip (MessageTips) or else of the message box (MessageBox) that UIManager shows now, or null.
	/// </summary>
	public static string Tip()
	{
		// A tip that a new one replaced goes at the frame's end.
		PlayerLoop.RunFrame();
		GameObject tip = GameObject.Find("TheXiaoPromptUI(Clone)");
		if (tip != null)
			return tip.GetComponent<MessageTips>().label_Text.text;
		GameObject box = GameObject.Find("ThePromptUI(Clone)");
		return box == null ? null : box.GetComponent<MessageBox>().label_Text.text;
	}

	private static float lastClick = float.MinValue;

	/// <summary>
	/// The message box (MessageBox) that UIManager shows now, after a replaced one is gone.
	/// </summary>
	public static MessageBox Box()
	{
		PlayerLoop.RunFrame();
		GameObject box = GameObject.Find("ThePromptUI(Clone)");
		Assert.NotNull(box);
		return box.GetComponent<MessageBox>();
	}

	/// <summary>
	/// Clicks a button as NGUI does: SendMessage("OnClick") on its object. Like a user's next tap, it comes when the
	/// game takes taps again: not while the screen is locked, nor within 0.3 s of the last (UIManager.CheckButtonOnClieck).
	/// </summary>
	public static void Click(Component button)
	{
		Click(() => button);
	}

	/// <summary>
	/// Clicks the button found when the game takes taps again (a list rebuilt meanwhile has new cells).
	/// </summary>
	public static void Click(Func<Component> button)
	{
		for (int i = 0; i < 300 && (Game.Instance.isLockScreen || Math.Abs(UIManager.Instance.openUITimeCount - lastClick) < 0.3f); i++)
			PlayerLoop.RunFrame();
		lastClick = UIManager.Instance.openUITimeCount;
		button().gameObject.SendMessage("OnClick");
	}

	/// <summary>
	/// Does the action (a click) and runs frames until the answer of the request has come and been handled; returns it.
	/// </summary>
	public static Dictionary<string, object> Answered(StartedGame game, string request, System.Action action)
	{
		using (Heard heard = Heard.Listen(request))
		{
			action();
			Assert.True(game.RunUntil(() => heard.Count > 0, 600), request + " was not answered");
			return heard.LastContent;
		}
	}

	/// <summary>
	/// Lets the battle play its first action, then skips to its end as the user does (BattleUI's fast-end button).
	/// </summary>
	public static void SkipToTheEnd(StartedGame game, BattleScene battle)
	{
		Assert.True(game.RunUntil(() => battle.CurrentActionSprite != null && battle.CurrentActionSprite.currentMethod != null, 3000), "no action played");
		Click(UIManager.Instance.GetUI<BattleUI>(EnumUIType.theBattleUI).button_Login);
	}

	/// <summary>
	/// Runs frames until the screen of the type is open and Ready; returns its script.
	/// </summary>
	public static T Screen<T>(StartedGame game, EnumUIType type) where T : BaseUI
	{
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<T>(type) != null && UIManager.Instance.GetUI<T>(type).State == EnumObjectState.Ready, 600),
			type + " did not open");
		return UIManager.Instance.GetUI<T>(type);
	}
}

/// <summary>
/// Counts the notifications of one name from now on (and runs an action on each, as a screen would).
/// </summary>
public sealed class Heard : IDisposable
{
	public int Count;
	public Notification Last;
	public readonly List<Notification> All = new List<Notification>();
	private string name;
	private ControllerHandler handler;

	public static Heard Listen(string name, Action<Notification> action = null)
	{
		Heard heard = new Heard();
		heard.name = name;
		heard.handler = notify =>
		{
			heard.Count++;
			heard.Last = notify;
			heard.All.Add(notify);
			if (action != null)
				action(notify);
		};
		MessageController.Instance.AddNotification(name, heard.handler);
		return heard;
	}

	public Dictionary<string, object> LastContent
	{
		get { return Last == null ? null : Last.Content as Dictionary<string, object>; }
	}

	public void Dispose()
	{
		MessageController.Instance.RemoveNotification(name, handler);
	}
}
