using System;
using System.Collections.Generic;
using DataCenter;
using UnityEngine;
using Xunit;

/// <summary>
/// Daily tasks, main tasks and achievements; the rankings and the reward centre: opened from their entries,
/// claimed as a user claims them, against the server stand-in.
/// </summary>
[Collection("Game")]
public class TaskTests
{
	// LevelLimitManager's TaskLevelLimit: the task button opens from this level of the major character.
	private const int TaskLevel = 31;

	private readonly StartedGame game;

	public TaskTests(StartedGame game)
	{
		this.game = game;
	}

	// A player of its own: the task button's level gate needs a character below level 31, which the shared
	// player may have passed.
	[Fact]
	public void DailyTasksMainTasksAndAchievementsAreClaimedAndTheirRewardsLoad()
	{
		int before = game.Exceptions.Count;
		GameServerStandIn.GameState.Player player = Enter("taskplayer");

		// Below the task level the button is refused with the level tip and asks nothing.
		int infoAsked = game.Server.RequestCount("getDayTaskInfo");
		Press(Play.MainUI().button_Task);
		Assert.True(game.RunUntil(() => Play.Tip() != null, 100));
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(30074), TaskLevel), Play.Tip());
		Assert.Null(UIManager.Instance.GetUI<TaskUI>(EnumUIType.theTaskUI));
		Assert.Equal(infoAsked, game.Server.RequestCount("getDayTaskInfo"));

		// At the task level (the data load sends the major hero's level): log in, 20 of 30 points.
		long silver;
		lock (game.Server.State.Sync)
		{
			player.Heroes.Find(h => h.HeroId == player.MajorHeroId).Level = TaskLevel;
			silver = player.Silver;
		}
		Enter("taskplayer");
		TaskModule taskModule = ModuleManager.Instance.GetModule<TaskModule>();
		using (Heard listed = Heard.Listen("ui_Load_Task_List"))
		{
			Press(Play.MainUI().button_Task);
			Play.Screen<TaskUI>(game, EnumUIType.theTaskUI);
			Assert.True(game.RunUntil(() => listed.Count > 0, 600));
		}
		Assert.Equal(20, taskModule.DayTaskEntity.Score);
		Assert.Equal(30, taskModule.DayTaskEntity.TotalScore);
		Assert.Equal(3, taskModule.DayTaskEntity.TaskInfoList.Count);

		// The first chest (10 points) is claimed: its silver is granted.
		TaskUI taskUI = UIManager.Instance.GetUI<TaskUI>(EnumUIType.theTaskUI);
		Press(taskUI.Button_BaoXiangs[0]);
		TaskRewardUI rewardUI = Play.Screen<TaskRewardUI>(game, EnumUIType.theTaskRewardUI);
		Assert.True(rewardUI.Button_FaSong.gameObject.activeSelf);
		using (Heard claimed = Heard.Listen("getDayTaskReward"))
		{
			Press(rewardUI.Button_FaSong);
			Assert.True(game.RunUntil(() => claimed.Count > 0, 600));
		}
		Assert.True(taskModule.DayTaskEntity.isReceiveReward(10641));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(silver + 500, player.Silver);
			Assert.Contains(10641, player.DayRewardsTaken);
		}

		// The main task of a new player (log in once) is claimed; the next of its chain (level 40) follows.
		MainTaskModule mainTaskModule = ModuleManager.Instance.GetModule<MainTaskModule>();
		Press(Play.MainUI().button_MainTask);
		MainTaskUI mainTaskUI = Play.Screen<MainTaskUI>(game, EnumUIType.theMainTaskUI);
		MainTaskCell[] cells = null;
		Assert.True(game.RunUntil(() => (cells = mainTaskUI.Grid.GetComponentsInChildren<MainTaskCell>()).Length == 1 && !cells[0].Btn_Go.gameObject.activeSelf, 600));
		MainTaskCell cell = cells[0];
		Assert.Equal(11130001, cell.TaskInfo.TaskPrototype.PrototypeId);
		Assert.True(cell.Btn_Reward.gameObject.activeSelf);
		Press(cell.Btn_Reward);
		Assert.True(game.RunUntil(() => mainTaskModule.TaskList.Count == 1 && mainTaskModule.TaskList[0].TaskPrototype.PrototypeId == 11130002, 600));
		Assert.Equal(new List<int> { 11130001 }, mainTaskModule.ComplateTaskList);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(silver + 1000, player.Silver);
		}

		// Achievements (PracticeUI's cell opens them; nothing in the game opens PracticeUI itself): the major
		// character's first (level 10) is claimed, the next of its chain (level 40) takes its place.
		AchievementModule achievementModule = ModuleManager.Instance.GetModule<AchievementModule>();
		UIManager.Instance.OpenMutexUI(true, EnumUIType.thePracticeUI);
		PracticeUI practiceUI = Play.Screen<PracticeUI>(game, EnumUIType.thePracticeUI);
		PracticeCell achievementsCell = Array.Find(practiceUI.panle_CellList.GetComponentsInChildren<PracticeCell>(), c => c.label_Name.text == "成就");
		Press(achievementsCell.button_OpenUI);
		AchievementUI achievementUI = Play.Screen<AchievementUI>(game, EnumUIType.theAchievementUI);
		Assert.True(game.RunUntil(() => achievementModule.AchievementEntity.AchievementInfoList.Count == 2, 600));
		Press(achievementUI.checkbox_Card[(int)AchievementType.RenWu - 1]);
		AchievementUICell[] achievementCells = null;
		Assert.True(game.RunUntil(() => (achievementCells = achievementUI.draggablePanel_Cell.GetComponentsInChildren<AchievementUICell>()).Length == 1, 600));
		Assert.Equal(10660001, achievementCells[0].getAchievementId());
		Assert.True(achievementCells[0].button_LingQu.gameObject.activeSelf);
		Press(achievementCells[0].button_LingQu);
		Assert.True(game.RunUntil(() => achievementCells[0].getAchievementId() == 10660002, 600));
		Assert.False(achievementCells[0].button_LingQu.gameObject.activeSelf);
		Assert.Equal("40", achievementCells[0].lable_JinDu_Total.text);

		// The next data load shows what was granted: 2000 silver, the chest's prop; the chest stays claimed today.
		lock (game.Server.State.Sync)
		{
			Assert.Equal(silver + 2000, player.Silver);
			Assert.Equal(new List<int> { 10660001 }, player.AchievementsDone);
		}
		Enter("taskplayer");
		Assert.Equal((silver + 2000).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Assert.Equal(1, ModuleManager.Instance.GetModule<BagModule>().GetPropsData(10170001).ItemNum);
		Assert.Equal(new List<int> { 11130001 }, ModuleManager.Instance.GetModule<MainTaskModule>().ComplateTaskList);
		Press(Play.MainUI().button_Task);
		Play.Screen<TaskUI>(game, EnumUIType.theTaskUI);
		Assert.True(game.RunUntil(() => ModuleManager.Instance.GetModule<TaskModule>().DayTaskEntity.isReceiveReward(10641), 600));

		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// Logs the account in and waits for the main city, as Play.EnterMainCity does (the character made on the
	/// stand-in first, the guide finished), logging out first when the game is past the login scene, so that the
	/// data load shows the stand-in's state. With an account stored LoginUI logs it in by itself; that login and
	/// its server list (requests with the connect screen) are let finish first, so that two logins don't cross.
	/// </summary>
	private GameServerStandIn.GameState.Player Enter(string account)
	{
		GameServerStandIn.GameState state = game.Server.State;
		GameServerStandIn.GameState.Player player;
		lock (state.Sync)
		{
			GameServerStandIn.GameState.Account known = state.FindAccount(account) ?? state.AddAccount(account, Play.Password, null);
			player = state.FindPlayer(state.Servers[0].Id, known.Id);
			if (player == null)
			{
				player = state.CreatePlayer(state.Servers[0].Id, known.Id, account, 0);
				player.GuideFinality = true;
				player.GameLevelId = GameServerStandIn.GameState.StartGameLevelId + 1;
			}
		}
		LoginModule loginModule = ModuleManager.Instance.GetModule<LoginModule>();
		if (!(Game.Instance.CurrentScene is LoginScene))
		{
			Game.Instance.Logout(true);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is LoginScene, 600));
		}
		if (LoginData.Instance.GetAccountName().Length > 0)
		{
			Assert.True(game.RunUntil(() => LoginData.Instance.IsUserLoginSuccess && UIManager.Instance.GetUI<TheConnectUI>(EnumUIType.theConnectUI) == null, 600));
		}
		if (!LoginData.Instance.IsUserLoginSuccess || LoginData.Instance.GetAccountName() != account)
		{
			using (Heard listed = Heard.Listen("login_ServerList_Ok"))
			{
				loginModule.SendUserLoginMessage(account, Play.Password);
				Assert.True(game.RunUntil(() => listed.Count > 0, 600));
			}
		}
		LoginData.Instance.currSelectServerId = player.ServerId;
		loginModule.SendGetPlayerStatusMessage();
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && Game.Instance.CurrentScene.State == EnumObjectState.Ready
			&& Play.MainUI() != null && Play.MainUI().State == EnumObjectState.Ready, 3000), "the main city did not open");
		return player;
	}

	/// <summary>
	/// Clicks a button once UIManager takes clicks again (it drops those within 0.3 s of the last one).
	/// </summary>
	private void Press(Component button)
	{
		float start = UIManager.Instance.openUITimeCount;
		Assert.True(game.RunUntil(() => UIManager.Instance.openUITimeCount - start >= 0.3f, 600));
		Play.Click(button);
	}
}
