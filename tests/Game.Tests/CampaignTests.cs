using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using StandIn = GameServerStandIn;

/// <summary>
/// The campaign (PVE) as the shared player plays it from the main city: the chapters (PVEUI), a chapter's stages
/// (PVELevelUI), a stage's begin screen (PVEBeginUI), the fight and its result screen, and the elite and activity
/// dungeons, continuous fights, bought fights, chapter rewards, the top list and revives.
/// </summary>
[Collection("Game")]
public class CampaignTests
{
	private readonly StartedGame game;

	public CampaignTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void NormalStageIsFoughtFromItsScreensToItsResultAndOpensTheNextStage()
	{
		int before = game.Exceptions.Count;
		// The first stage won (as the guide leaves it), the second open; stamina full.
		StandIn.GameState.Player player = SetUp(p =>
		{
			PassStages(p, 10101);
			p.Vitatly = p.MaxVitatly;
		});
		long silver, soul;
		int exp, stamina;
		lock (game.Server.State.Sync)
		{
			stamina = player.MaxVitatly;
			silver = player.Silver;
			soul = player.HeroSoul;
			exp = Major(player).Exp;
		}

		PVEBeginUI begin = OpenStage(10111, 10102);
		// Changing the line-up waits until the first chapter is passed: refused with its tip, nothing sent.
		int sent = game.Server.RequestCount("dungeonStart");
		Click(begin.button_Buzhen);
		Assert.Equal(LanguageManager.Instance.GetText(1000738), Play.Tip());

		Click(StarRow(begin, 1).button_Attack);
		BattleOverWinUI win = Play.Screen<BattleOverWinUI>(game, EnumUIType.theBattleOverWinUI);
		Assert.Equal(sent + 1, game.Server.RequestCount("dungeonStart"));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(1, player.Stages[10102].StarLevel);
			Assert.Equal(1, player.Stages[10102].AttackNum);
			Assert.Equal(0, player.Stages[10103].StarLevel);
			Assert.Equal(stamina - 6, player.Vitatly);
			Assert.Equal(silver + 100, player.Silver);
			Assert.Equal(soul + 10, player.HeroSoul);
			Assert.Equal(exp + 10, Major(player).Exp);
			Assert.Equal(1, player.Items[10170001]);
			Assert.Equal(2, player.Chapters[10111].ActPoint);
		}
		PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
		Assert.True(pve.IsPassPveSmall(10102, 1));
		Assert.NotNull(pve.GetPVESmallItemData(10103));
		Assert.Equal(10170001, pve.pveNormalDropList[0].Pid);
		Assert.Equal(2, pve.GetPVEBigItemData(10111).ActPoint);
		Assert.Equal(stamina - 6, ModuleManager.Instance.GetModule<PlayerModule>().Vitatly);
		Assert.Equal((silver + 100).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Assert.Equal(1, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(10170001));

		// The result screen leads back to the chapter's stages, the third one open now.
		Click(win.button_Confire);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && StageCell(10103) != null, 1200));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void EliteStageIsFoughtFromTheEliteTabToItsResultUntilNoFightIsLeft()
	{
		int before = game.Exceptions.Count;
		// Level 15 opens the elite tab; the first chapter passed makes its elite stage active; one elite fight left.
		StandIn.GameState.Player player = SetUp(p =>
		{
			PassStages(p, 10103);
			Major(p).Level = 15;
			p.EliteAttackNum = 1;
		});
		try
		{
			long silver;
			lock (game.Server.State.Sync)
			{
				silver = player.Silver;
			}
			PVEBeginEliteUI begin = OpenElite(10121);
			Click(begin.button_Confire);
			BattleOverWinUI win = Play.Screen<BattleOverWinUI>(game, EnumUIType.theBattleOverWinUI);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(0, player.EliteAttackNum);
				Assert.Equal(10121, player.MaxEliteId);
				Assert.Contains(10122, player.EliteStages);
				Assert.Equal(silver + 200, player.Silver);
				Assert.Equal(1, player.Items[10170002]);
			}
			PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
			Assert.Equal(0, pve.pveEliteAttackNum);
			Assert.True(pve.CheckEliteLevelPass(10121));
			Assert.NotNull(pve.GetPVEEliteItemData(10122));
			Assert.Equal(10170002, pve.pveEliteDropList[0].Pid);

			// Back on the elite tab, the next elite stage waits, but no elite fight is left today: refused, nothing sent.
			Click(win.button_Confire);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && EliteCell(10122) != null, 1200));
			int sent = game.Server.RequestCount("dungeonEliteStart");
			Click(EliteCell(10122).button_Self);
			begin = Play.Screen<PVEBeginEliteUI>(game, EnumUIType.thePVEBeginEliteUI);
			Click(begin.button_Confire);
			Assert.Equal(LanguageManager.Instance.GetText(1000802), Play.Tip());
			game.RunUntil(() => false, 20);
			Assert.Equal(sent, game.Server.RequestCount("dungeonEliteStart"));
			Assert.True(Game.Instance.CurrentScene is MainScene);
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			lock (game.Server.State.Sync)
			{
				Major(player).Level = 1;
			}
		}
	}

	[Fact]
	public void ActivityDungeonIsFoughtFromTheActivityTabToItsResultUntilNoFightIsLeft()
	{
		int before = game.Exceptions.Count;
		// Level 25 opens the activity tab; the gold dungeon has its one free fight of the day.
		StandIn.GameState.Player player = SetUp(p =>
		{
			Major(p).Level = 25;
			p.Activities[10511].AttackNum = 1;
		});
		try
		{
			long silver;
			lock (game.Server.State.Sync)
			{
				silver = player.Silver;
			}
			OpenActivityTab();
			Click(ActivityCell(10511).button_Self);
			BattleOverActivityTreeUI result = Play.Screen<BattleOverActivityTreeUI>(game, EnumUIType.theBattleOverActivityTreeUI);
			PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
			// The silver for the damage done to the tree, as its screen shows it.
			int reward = pve.pveActivityDropList[0].Num;
			Assert.Equal(pve.treeDamage / 10, reward);
			Assert.Equal(reward.ToString(), result.label_Reward.text);
			Assert.True(reward > 0);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(0, player.Activities[10511].AttackNum);
				Assert.Equal(silver + reward, player.Silver);
			}
			Assert.Equal(0, pve.GetPVEActivityItemData(10511).AttackNum);
			Assert.Equal((silver + reward).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

			// Back on the activity tab, no fight is left today: refused with its tip, nothing sent.
			Click(result.button_Close);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && ActivityCell(10511) != null, 1200));
			int sent = game.Server.RequestCount("dungeonActiveStart");
			Click(ActivityCell(10511).button_Self);
			Assert.Equal(LanguageManager.Instance.GetText(30141), Play.Tip());
			game.RunUntil(() => false, 20);
			Assert.Equal(sent, game.Server.RequestCount("dungeonActiveStart"));
			Assert.True(Game.Instance.CurrentScene is MainScene);
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			lock (game.Server.State.Sync)
			{
				Major(player).Level = 1;
			}
		}
	}

	#region Helpers
	private void Click(Component button)
	{
		CampaignPlay.Click(game, button);
	}

	/// <summary>
	/// Sets the shared player up on the stand-in, then logs in again so that the data load shows it.
	/// </summary>
	private StandIn.GameState.Player SetUp(Action<StandIn.GameState.Player> setUp)
	{
		StandIn.GameState.Player player = Play.EnterMainCity(game);
		lock (game.Server.State.Sync)
		{
			setUp(player);
		}
		CampaignPlay.LogInAgain(game);
		return player;
	}

	/// <summary>
	/// The stages up to the one named won with one star (and the chapter's stars), the next one open, as fights
	/// would leave them.
	/// </summary>
	private static void PassStages(StandIn.GameState.Player player, int lastStage)
	{
		player.Stages.Clear();
		player.Chapters[10111].ActPoint = 0;
		for (int stage = 10101; stage <= lastStage; stage++)
		{
			player.Stages[stage] = new StandIn.CampaignHandlers.Stage { StarLevel = 1, AttackNum = 0 };
			player.Chapters[10111].ActPoint++;
		}
		if (lastStage < 10103)
			player.Stages[lastStage + 1] = new StandIn.CampaignHandlers.Stage();
	}

	private static StandIn.GameState.Hero Major(StandIn.GameState.Player player)
	{
		return player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
	}

	/// <summary>
	/// MainUI's campaign button, the chapter's cell, the stage's cell: the stage's begin screen.
	/// </summary>
	private PVEBeginUI OpenStage(int chapterId, int stageId)
	{
		Click(Play.MainUI().button_PVE);
		PVEUI chapters = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		PVEUICell chapter = Array.Find(chapters.panel_FuBenList.GetComponentsInChildren<PVEUICell>(),
			cell => cell.label_NormalName.text == PrototypeManager.Instance.GetPrototype<DungeonActPrototype>(chapterId).Name);
		Click(chapter.button_Self);
		Play.Screen<PVELevelUI>(game, EnumUIType.thePVELevelUI);
		Click(StageCell(stageId).button_Self);
		return Play.Screen<PVEBeginUI>(game, EnumUIType.thePVEBeginUI);
	}

	/// <summary>
	/// MainUI's campaign button, the elite tab, the elite stage's cell: its begin screen.
	/// </summary>
	private PVEBeginEliteUI OpenElite(int eliteId)
	{
		Click(Play.MainUI().button_PVE);
		PVEUI chapters = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		Click(chapters.checkbox_Elite);
		Assert.True(game.RunUntil(() => EliteCell(eliteId) != null, 200));
		Click(EliteCell(eliteId).button_Self);
		return Play.Screen<PVEBeginEliteUI>(game, EnumUIType.thePVEBeginEliteUI);
	}

	private static PVEUICell EliteCell(int eliteId)
	{
		PVEUI chapters = UIManager.Instance.GetUI<PVEUI>(EnumUIType.thePVEUI);
		if (chapters == null || chapters.State != EnumObjectState.Ready)
			return null;
		string name = PrototypeManager.Instance.GetPrototype<DungeonElitePrototype>(eliteId).Name;
		return Array.Find(chapters.panel_FuBenList.GetComponentsInChildren<PVEUICell>(),
			cell => cell.panel_Elite.activeSelf && cell.label_EliteName.text == name);
	}

	/// <summary>
	/// MainUI's campaign button and the activity tab.
	/// </summary>
	private void OpenActivityTab()
	{
		Click(Play.MainUI().button_PVE);
		PVEUI chapters = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		Click(chapters.checkbox_Activity);
		Assert.True(game.RunUntil(() => ActivityCell(10511) != null, 200));
	}

	private static PVEUICell ActivityCell(int activityId)
	{
		PVEUI chapters = UIManager.Instance.GetUI<PVEUI>(EnumUIType.thePVEUI);
		if (chapters == null || chapters.State != EnumObjectState.Ready)
			return null;
		string name = PrototypeManager.Instance.GetPrototype<ActiveDungeonPrototype>(activityId).Name;
		return Array.Find(chapters.panel_FuBenList.GetComponentsInChildren<PVEUICell>(),
			cell => cell.panel_Activity.activeSelf && cell.label_ActivityName.text == name);
	}

	private static PVELevelUICell StageCell(int stageId)
	{
		PVELevelUI levels = UIManager.Instance.GetUI<PVELevelUI>(EnumUIType.thePVELevelUI);
		if (levels == null || levels.State != EnumObjectState.Ready)
			return null;
		return Array.Find(levels.panel_List.GetComponentsInChildren<PVELevelUICell>(), cell => cell.Source.TemplateID == stageId);
	}

	/// <summary>
	/// The begin screen's row of a star (its label names the difficulty).
	/// </summary>
	private static PVEBeginUICell StarRow(PVEBeginUI begin, int star)
	{
		string[] names = { "简单", "普通", "困难" };
		return Array.Find(begin.GetComponentsInChildren<PVEBeginUICell>(), row => row.label_Star.text == names[star - 1]);
	}
	#endregion
}

/// <summary>
/// A user's clicks and a user's second login, for the campaign's and the guide's tests.
/// </summary>
internal static class CampaignPlay
{
	private static float lastClick = -1f;

	/// <summary>
	/// Clicks as a user can: not while a screen locks the touch (MainUI and the guide's mask do for a moment) and not
	/// within 0.3 seconds of the last click (UIManager.CheckButtonOnClieck drops those).
	/// </summary>
	public static void Click(StartedGame game, Component button)
	{
		Assert.True(game.RunUntil(() => !Game.Instance.isLockScreen && UIManager.Instance.openUITimeCount - lastClick >= 0.35f, 400),
			"the screen stayed locked");
		Play.Click(button);
		lastClick = UIManager.Instance.openUITimeCount;
	}

	/// <summary>
	/// Logs out to the login screen, which logs the stored account in again by itself (LoginUI) and shows the server
	/// list; then enters the game on the first server, into the main city, so that the data load shows what the test set
	/// up on the stand-in.
	/// </summary>
	public static void LogInAgain(StartedGame game)
	{
		LogOut(game);
		LoginData.Instance.currSelectServerId = game.Server.State.Servers[0].Id;
		ModuleManager.Instance.GetModule<LoginModule>().SendGetPlayerStatusMessage();
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && Game.Instance.CurrentScene.State == EnumObjectState.Ready
			&& Play.MainUI() != null && Play.MainUI().State == EnumObjectState.Ready, 3000), "the main city did not open");
	}

	/// <summary>
	/// Logs out to the login screen and waits until it has logged the stored account in again and shown the servers.
	/// </summary>
	public static void LogOut(StartedGame game)
	{
		Game.Instance.Logout(true);
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is LoginScene && listed.Count > 0, 600));
		}
	}
}
