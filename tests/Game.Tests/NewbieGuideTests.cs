using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The newbie guide as a new player goes through it: the first stage's fight before the guide
/// (PVENormalScene 10101, nothing sent), the main city with the chapter's stages, the guide's mask
/// on the first stage and on its fight button, the fight itself, and the guide's last full-screen
/// step back in the main city.
/// </summary>
[Collection("Game")]
public class NewbieGuideTests
{
	// Frames between two clicks: more than UIManager's 0.3 seconds at the game's 40 frames a second.
	private const int ClickPause = 14;

	private readonly StartedGame game;

	public NewbieGuideTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void NewPlayerGoesThroughTheGuideAndItsFightIntoTheMainCity()
	{
		int before = game.Exceptions.Count;
		string account = "guide" + Guid.NewGuid().ToString("N").Substring(0, 8);
		int fightsBefore = game.Server.RequestCount("dungeonStart");
		CreateCharacter(account);

		using Heard saved = Heard.Listen("saveNewPlayerState");
		NewbieGuideModule guide = ModuleManager.Instance.GetModule<NewbieGuideModule>();
		bool triedStarTwo = false;
		string clicked = null;
		int idle = 0;
		Assert.True(game.RunUntil(() =>
		{
			NewbieGuideUI mask = UIManager.Instance.GetUI<NewbieGuideUI>(EnumUIType.theNewbieGuideUI);
			string step = guide.GetCurTrigger();
			// The guide locks the screen for a moment when its mask shows, and a button takes no second click
			// within 0.3 seconds (UIManager.CheckButtonOnClieck): the clicks come after, as a user's would.
			if (++idle > ClickPause && mask != null && mask.State == EnumObjectState.Ready && clicked != step && !Game.Instance.isLockScreen)
			{
				if (step == "1013901")
				{
					// The mask waits for the begin screen: the first stage's cell opens it.
					PVELevelUICell cell = StageCell(10101);
					if (cell != null)
					{
						Play.Click(cell.button_Self);
						clicked = step;
						idle = 0;
					}
				}
				else if (step == "1013902")
				{
					// The mask waits for the fight: the first star's button starts it. The second star is
					// refused first, with its tip, until the first is won.
					PVEBeginUI begin = UIManager.Instance.GetUI<PVEBeginUI>(EnumUIType.thePVEBeginUI);
					PVEBeginUICell[] rows = begin == null ? new PVEBeginUICell[0] : begin.GetComponentsInChildren<PVEBeginUICell>();
					if (rows.Length == 3)
					{
						PVEBeginUICell first = Array.Find(rows, row => row.label_Star.text == "简单");
						PVEBeginUICell second = Array.Find(rows, row => row.label_Star.text == "普通");
						if (!triedStarTwo)
						{
							Play.Click(second.button_Attack);
							Assert.Equal(LanguageManager.Instance.GetText(1000745), Play.Tip());
							triedStarTwo = true;
						}
						else
						{
							Play.Click(first.button_Attack);
							clicked = step;
						}
						idle = 0;
					}
				}
				else if (step == "1013903")
				{
					// The full-screen step ends on a click anywhere.
					Input.SetMouseButtonDown(0);
					clicked = step;
					idle = 0;
				}
			}
			return guide.isFinality && Game.Instance.GuideScene.guidState == NewbieGuideState.NewbieGuide_End
				&& Game.Instance.CurrentScene is MainScene && Play.MainUI() != null && Play.MainUI().State == EnumObjectState.Ready;
		}, 3000), "the guide did not end in the main city (step " + guide.GetCurTrigger() + ")");
		Assert.True(triedStarTwo);
		Assert.Equal(1, game.Server.RequestCount("dungeonStart") - fightsBefore);

		// Each step was saved as it ended, then the guide's end.
		Assert.True(game.RunUntil(() => saved.Count == 3, 600));
		Assert.Equal(new[] { "10741 1013902 False", "10742 1013903 False", "10742 0 True" }, saved.All.ConvertAll(SavedStep));
		GameServerStandIn.GameState.Player player = Player(account);
		lock (game.Server.State.Sync)
		{
			Assert.True(player.GuideFinality);
			Assert.Equal("0", player.GuideTriggerId);
			// The first stage won with one star opened the second, the furthest stage open.
			Assert.Equal(1, player.Stages[10101].StarLevel);
			Assert.Equal(1, player.Stages[10101].AttackNum);
			Assert.True(player.Stages.ContainsKey(10102));
			Assert.Equal(10102, player.GameLevelId);
			Assert.Equal(GameServerStandIn.GameState.StartVitatly - 6, player.Vitatly);
			Assert.Equal(GameServerStandIn.GameState.StartSilver + 100, player.Silver);
		}
		PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
		Assert.True(pve.IsPassPveSmall(10101, 1));
		Assert.NotNull(pve.GetPVESmallItemData(10102));
		Assert.Equal(GameServerStandIn.GameState.StartVitatly - 6, ModuleManager.Instance.GetModule<PlayerModule>().Vitatly);
		Assert.Equal(10102, guide.gameLevelID);

		// Having finished the guide, the player logs in straight to the main city, with no guide step left.
		Play.EnterMainCity(game, account, reload: true);
		guide = ModuleManager.Instance.GetModule<NewbieGuideModule>();
		Assert.True(guide.isFinality);
		Assert.Equal(NewbieGuideState.NewbieGuide_End, Game.Instance.GuideScene.guidState);
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// The account flow of a fresh account (AccountFlowTests): register, the first server, a male character, the data load.
	/// </summary>
	private void CreateCharacter(string account)
	{
		Play.LogOut(game);
		LoginModule loginModule = ModuleManager.Instance.GetModule<LoginModule>();
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			loginModule.SendRegisterUserMessage(account, Play.Password, string.Empty);
			Assert.True(game.RunUntil(() => listed.Count > 0, 600));
		}
		LoginData.Instance.currSelectServerId = game.Server.State.Servers[0].Id;
		loginModule.SendGetPlayerStatusMessage();
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is CreateMajorScene, 600));
		using (Heard created = Heard.Listen("PlayerInfoInit", notify => loginModule.SendAllModulesDataMsg(false)))
		{
			Notification create = new Notification("PlayerInfoInit", this, null);
			create["notification_connect_ui"] = true;
			create["sex"] = 0;
			create["nickName"] = account;
			create["platform"] = Utilities.GetPlatformType();
			create.Send(true, true, null);
			Assert.True(game.RunUntil(() => created.Count > 0, 600));
		}
	}

	private GameServerStandIn.GameState.Player Player(string account)
	{
		lock (game.Server.State.Sync)
		{
			return game.Server.State.FindPlayer(game.Server.State.Servers[0].Id, game.Server.State.FindAccount(account).Id);
		}
	}

	private static PVELevelUICell StageCell(int stageId)
	{
		PVELevelUI levels = UIManager.Instance.GetUI<PVELevelUI>(EnumUIType.thePVELevelUI);
		if (levels == null || levels.State != EnumObjectState.Ready)
			return null;
		foreach (PVELevelUICell cell in levels.panel_List.GetComponentsInChildren<PVELevelUICell>())
		{
			if (cell.Source.TemplateID == stageId)
				return cell;
		}
		return null;
	}

	private static string SavedStep(Notification answer)
	{
		Dictionary<string, object> entity = (answer.Content as Dictionary<string, object>)["newPlayerEntity"] as Dictionary<string, object>;
		return entity["properId"] + " " + entity["triggerId"] + " " + entity["isFinality"];
	}
}
