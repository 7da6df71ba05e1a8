using System;
using System.Collections.Generic;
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
	// The level of the second character on the boards.
	private const int RivalLevel = 99;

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
		GameServerStandIn.GameState.Player player = Play.EnterMainCity(game, "taskplayer", reload: true);

		// Below the task level the button is refused with the level tip and asks nothing.
		int infoAsked = game.Server.RequestCount("getDayTaskInfo");
		Play.Click(Play.MainUI().button_Task);
		Assert.True(game.RunUntil(() => Play.Tip() != null, 100));
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(30074), TaskLevel), Play.Tip());
		Assert.Null(UIManager.Instance.GetUI<TaskUI>(EnumUIType.theTaskUI));
		Assert.Equal(infoAsked, game.Server.RequestCount("getDayTaskInfo"));

		// At the task level (the data load sends the major hero's level): log in, 20 of 30 points.
		long silver;
		int props;
		lock (game.Server.State.Sync)
		{
			player.Heroes.Find(h => h.HeroId == player.MajorHeroId).Level = TaskLevel;
			silver = player.Silver;
			player.Items.TryGetValue(10170001, out props);
		}
		Play.EnterMainCity(game, "taskplayer", reload: true);
		TaskModule taskModule = ModuleManager.Instance.GetModule<TaskModule>();
		using (Heard listed = Heard.Listen("ui_Load_Task_List"))
		{
			Play.Click(Play.MainUI().button_Task);
			Play.Screen<TaskUI>(game, EnumUIType.theTaskUI);
			Assert.True(game.RunUntil(() => listed.Count > 0, 600));
		}
		Assert.Equal(20, taskModule.DayTaskEntity.Score);
		Assert.Equal(30, taskModule.DayTaskEntity.TotalScore);
		Assert.Equal(3, taskModule.DayTaskEntity.TaskInfoList.Count);

		// The first chest (10 points) is claimed: its silver and prop are granted.
		TaskUI taskUI = UIManager.Instance.GetUI<TaskUI>(EnumUIType.theTaskUI);
		Play.Click(taskUI.Button_BaoXiangs[0]);
		TaskRewardUI rewardUI = Play.Screen<TaskRewardUI>(game, EnumUIType.theTaskRewardUI);
		Assert.True(rewardUI.Button_FaSong.gameObject.activeSelf);
		using (Heard claimed = Heard.Listen("getDayTaskReward"))
		{
			Play.Click(rewardUI.Button_FaSong);
			Assert.True(game.RunUntil(() => claimed.Count > 0, 600));
		}
		Assert.True(taskModule.DayTaskEntity.isReceiveReward(10641));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(silver + 500, player.Silver);
			Assert.Equal(props + 1, player.Items[10170001]);
			Assert.Contains(10641, player.DayRewardsTaken);
		}
		Assert.Equal((silver + 500).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// The main task of a new player (log in once) is claimed; the next of its chain (level 40) follows.
		MainTaskModule mainTaskModule = ModuleManager.Instance.GetModule<MainTaskModule>();
		Play.Click(Play.MainUI().button_MainTask);
		MainTaskUI mainTaskUI = Play.Screen<MainTaskUI>(game, EnumUIType.theMainTaskUI);
		MainTaskCell[] cells = null;
		Assert.True(game.RunUntil(() => (cells = mainTaskUI.Grid.GetComponentsInChildren<MainTaskCell>()).Length == 1 && !cells[0].Btn_Go.gameObject.activeSelf, 600));
		MainTaskCell cell = cells[0];
		Assert.Equal(11130001, cell.TaskInfo.TaskPrototype.PrototypeId);
		Assert.True(cell.Btn_Reward.gameObject.activeSelf);
		Play.Click(cell.Btn_Reward);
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
		Play.Click(achievementsCell.button_OpenUI);
		AchievementUI achievementUI = Play.Screen<AchievementUI>(game, EnumUIType.theAchievementUI);
		Assert.True(game.RunUntil(() => achievementModule.AchievementEntity.AchievementInfoList.Count == 2, 600));
		Play.Click(achievementUI.checkbox_Card[(int)AchievementType.RenWu - 1]);
		AchievementUICell[] achievementCells = null;
		Assert.True(game.RunUntil(() => (achievementCells = achievementUI.draggablePanel_Cell.GetComponentsInChildren<AchievementUICell>()).Length == 1, 600));
		Assert.Equal(10660001, achievementCells[0].getAchievementId());
		Assert.True(achievementCells[0].button_LingQu.gameObject.activeSelf);
		Play.Click(achievementCells[0].button_LingQu);
		Assert.True(game.RunUntil(() => achievementCells[0].getAchievementId() == 10660002, 600));
		Assert.False(achievementCells[0].button_LingQu.gameObject.activeSelf);
		Assert.Equal("40", achievementCells[0].lable_JinDu_Total.text);

		// The next data load shows what was granted: 2000 silver, the chest's prop; the chest stays claimed today.
		lock (game.Server.State.Sync)
		{
			Assert.Equal(silver + 2000, player.Silver);
			Assert.Equal(new List<int> { 10660001 }, player.AchievementsDone);
		}
		Play.EnterMainCity(game, "taskplayer", reload: true);
		Assert.Equal((silver + 2000).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Assert.Equal(props + 1, ModuleManager.Instance.GetModule<BagModule>().GetPropsData(10170001).ItemNum);
		Assert.Equal(new List<int> { 11130001 }, ModuleManager.Instance.GetModule<MainTaskModule>().ComplateTaskList);
		Play.Click(Play.MainUI().button_Task);
		Play.Screen<TaskUI>(game, EnumUIType.theTaskUI);
		Assert.True(game.RunUntil(() => ModuleManager.Instance.GetModule<TaskModule>().DayTaskEntity.isReceiveReward(10641), 600));

		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void RewardCentreRewardsAreClaimedOnce()
	{
		int before = game.Exceptions.Count;
		GameServerStandIn.GameState state = game.Server.State;
		GameServerStandIn.GameState.Player player = Play.EnterMainCity(game, reload: true);

		// The reward centre (MainUI shows its button while rewards wait): one reward claimed, then the rest.
		PlayerModule playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
		long silver;
		lock (state.Sync)
		{
			silver = player.Silver;
		}
		Assert.True(Play.MainUI().button_RewardCenter.gameObject.activeSelf);
		Play.Click(Play.MainUI().button_RewardCenter);
		RewardCenterUI rewardCenterUI = Play.Screen<RewardCenterUI>(game, EnumUIType.theRewardCenterUI);
		Assert.Equal(2, playerModule.rewardCenterDic.Count);
		RewardCenterUICell[] rewardCells = rewardCenterUI.panel_List.GetComponentsInChildren<RewardCenterUICell>();
		Assert.Equal(2, rewardCells.Length);
		Play.Click(rewardCells[0].button_Get);
		Assert.True(game.RunUntil(() => playerModule.rewardCenterDic.Count == 1, 600));
		Assert.Equal(LanguageManager.Instance.GetText(30119), Play.Tip());
		lock (state.Sync)
		{
			Assert.Single(player.RewardCenter);
			Assert.Equal(silver + 1000, player.Silver);
		}
		Assert.Equal((silver + 1000).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Play.Click(rewardCenterUI.button_GetAll);
		Assert.True(game.RunUntil(() => playerModule.rewardCenterDic.Count == 0, 600));
		Assert.Equal("0", rewardCenterUI.label_RewardCount.text);

		// Nothing left: "get all" is refused with its tip and asks nothing.
		int claims = game.Server.RequestCount("getRewardCenterRewrard");
		Play.Click(rewardCenterUI.button_GetAll);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30118), 10));
		Assert.Equal(claims, game.Server.RequestCount("getRewardCenterRewrard"));

		// The next data load shows the silver and the props, and no reward waiting.
		lock (state.Sync)
		{
			Assert.Empty(player.RewardCenter);
			Assert.Equal(silver + 2000, player.Silver);
		}
		Play.EnterMainCity(game, reload: true);
		Assert.Equal((silver + 2000).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Assert.Equal(0, ModuleManager.Instance.GetModule<PlayerModule>().playerStatusReward);
		Assert.Equal(before, game.Exceptions.Count);
	}

	// A player of its own, at level 1: nothing here depends on what other tests gave the shared player.
	[Fact]
	public void ClaimsNotReachedOrRepeatedAreRefusedAndGrantNothingAndANewDayOpensTheChestsAgain()
	{
		int before = game.Exceptions.Count;
		GameServerStandIn.GameState.Player player = Play.EnterMainCity(game, "taskrules", reload: true);
		TaskModule taskModule = ModuleManager.Instance.GetModule<TaskModule>();
		MainTaskModule mainTaskModule = ModuleManager.Instance.GetModule<MainTaskModule>();
		AchievementModule achievementModule = ModuleManager.Instance.GetModule<AchievementModule>();
		long silver;
		lock (game.Server.State.Sync)
		{
			silver = player.Silver;
		}

		// Not reached: the third chest (30 points of the 10 a level-1 player has), the achievement of level 10.
		Assert.Equal(GameServerStandIn.TaskHandlers.ErrorNotReached, Refused(() => taskModule.SendGetDayTaskRewardMessage(10643)));
		Assert.Equal(GameServerStandIn.TaskHandlers.ErrorNotReached, Refused(() => achievementModule.SendGetAchievementRewardMessage(10660001)));
		// A main task not taken yet (the second of its chain), then the first claimed twice.
		Assert.Equal(GameServerStandIn.TaskHandlers.ErrorUnknownReward, Refused(() => mainTaskModule.SendGetTaskReward(11130002)));
		using (Heard claimed = Heard.Listen("refreshTaskList"))
		{
			mainTaskModule.SendGetTaskReward(11130001);
			Assert.True(game.RunUntil(() => claimed.Count > 0, 600));
		}
		Assert.Equal(GameServerStandIn.TaskHandlers.ErrorClaimed, Refused(() => mainTaskModule.SendGetTaskReward(11130001)));
		// Its successor (level 40) is taken but not reached.
		Assert.Equal(GameServerStandIn.TaskHandlers.ErrorNotReached, Refused(() => mainTaskModule.SendGetTaskReward(11130002)));
		// The first chest, claimed twice on one day.
		using (Heard claimed = Heard.Listen("ui_Fresh_Task_baoxiang"))
		{
			taskModule.SendGetDayTaskRewardMessage(10641);
			Assert.True(game.RunUntil(() => claimed.Count > 0, 600));
		}
		Assert.Equal(GameServerStandIn.TaskHandlers.ErrorClaimed, Refused(() => taskModule.SendGetDayTaskRewardMessage(10641)));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(silver + 1000, player.Silver);
			Assert.Equal(new List<int> { 11130001 }, player.MainTasksDone);
			Assert.Equal(new List<int> { 11130002 }, player.MainTasks);
			Assert.Empty(player.AchievementsDone);
			// The next day (UTC) the chests claimed are forgotten.
			player.DayRewardsDay--;
		}
		using (Heard listed = Heard.Listen("ui_Load_Task_List"))
		{
			taskModule.SendGetDayTaskInfoMessage();
			Assert.True(game.RunUntil(() => listed.Count > 0, 600));
		}
		Assert.Empty(taskModule.DayTaskEntity.RewardList);
		Assert.Equal(10, taskModule.DayTaskEntity.Score);
		Assert.Equal(before, game.Exceptions.Count);
	}

	// The world boss's top ten and the power board, handed to RankingListModule as BossUI's and
	// OfficialEventsWealUI's rank buttons do: by level, the power board numbered in that order.
	[Fact]
	public void TheBossAndPowerBoardsRankTheCharactersByLevel()
	{
		int before = game.Exceptions.Count;
		AddRival();
		GameServerStandIn.GameState.Player player = Play.EnterMainCity(game, reload: true);
		RankingListModule rankingModule = ModuleManager.Instance.GetModule<RankingListModule>();
		using (Heard.Listen("getWorldBossTopTen", n => rankingModule.ResponseBossRankingList(n.Content as Dictionary<string, object>)))
		{
			rankingModule.SendBossRankingList();
			Assert.True(game.RunUntil(() => rankingModule.GetBossTopIntoList().Count > 0, 600));
		}
		List<TopTenInfo> topTen = rankingModule.GetBossTopIntoList();
		Assert.InRange(topTen.Count, 2, 10);
		Assert.Equal("taskrival", topTen[0].Name);
		for (int i = 1; i < topTen.Count; i++)
		{
			Assert.True(topTen[i - 1].Level >= topTen[i].Level);
		}
		Play.Click(Play.Screen<RankingListUI>(game, EnumUIType.theRankingUI).worldBoss_Info.button_Close);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<RankingListUI>(EnumUIType.theRankingUI) == null, 600));

		using (Heard.Listen("worGodRank", n => rankingModule.ResponseFightValueRankingList(n.Content as Dictionary<string, object>)))
		{
			rankingModule.SendFightValueRankingList();
			Assert.True(game.RunUntil(() => rankingModule.GetFightValueTopIntoList().Count > 0, 600));
		}
		RankingListUI rankingUI = Play.Screen<RankingListUI>(game, EnumUIType.theRankingUI);
		List<FightValueTopInfo> board = rankingModule.GetFightValueTopIntoList();
		for (int i = 0; i < board.Count; i++)
		{
			Assert.Equal(i + 1, board[i].Ranking);
			Assert.True(i == 0 || board[i - 1].Level >= board[i].Level);
		}
		Assert.Equal("taskrival", board[0].Name);
		FightValueTopInfo own = board.Find(e => e.PlayerID == LoginData.Instance.PlayerID);
		Assert.Equal(player.NickName, own.Name);
		Assert.Equal(own.Ranking.ToString(), rankingUI.fightValue_Info.lable_ranking.text);
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// A second character on the shared player's server, made on the stand-in above the levels the tests give,
	/// so that the boards rank more than one.
	/// </summary>
	private void AddRival()
	{
		GameServerStandIn.GameState state = game.Server.State;
		lock (state.Sync)
		{
			if (state.FindAccount("taskrival") == null)
			{
				GameServerStandIn.GameState.Player rival = state.CreatePlayer(state.Servers[0].Id, state.AddAccount("taskrival", Play.Password, null).Id, "taskrival", 1);
				rival.Heroes[0].Level = RivalLevel;
			}
		}
	}

	/// <summary>
	/// Sends a claim as its screen does and returns the error code of the refusal; the refusal's message is shown as a tip.
	/// </summary>
	private long Refused(System.Action send)
	{
		using (Heard error = Heard.Listen(MessageControllerString.notification_message_error))
		{
			send();
			Assert.True(game.RunUntil(() => error.Count > 0, 600));
			Assert.Equal(error.LastContent["message"], Play.Tip());
			return (long)error.LastContent["error"];
		}
	}
}
