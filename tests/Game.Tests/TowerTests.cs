using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using StandIn = GameServerStandIn;

/// <summary>
/// The tower as the shared player climbs it from the campaign screen (MainUI's Xiuxing button, CampaignUI's tower
/// cell): TowerUI, a floor's fight from the guardian to its result screen, the hidden floors (TowerHideLayerUI),
/// clearing passed floors, cancelling it and finishing it at once, resets, bought tries and the tower board.
/// </summary>
[Collection("Game")]
public class TowerTests
{
	// The floors of TowerPrototype (第1层 to 第5层) and the prop their special rewards give.
	private const int FirstFloor = 10481001;
	private const int TopFloor = 10481005;
	private const int TowerProp = 10170301;

	private readonly StartedGame game;

	public TowerTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void FloorIsFoughtFromTheGuardianToItsResultAndOpensTheNextFloor()
	{
		int before = game.Exceptions.Count;
		StandIn.GameState.Player player = SetUp(p => SetTower(p, FirstFloor, 0, hearts: 3));
		try
		{
			long silver, soul;
			int props;
			lock (game.Server.State.Sync)
			{
				silver = player.Silver;
				soul = player.HeroSoul;
				props = Count(player, TowerProp);
			}
			TowerUI tower = OpenTower();
			Assert.Equal("第1层", tower.label_LayerCount.text);
			Assert.Equal("3", tower.label_Count.text);
			Assert.False(tower.button_MopUp.gameObject.activeSelf);
			// The floors' special rewards, one row a floor.
			Play.Click(tower.button_Treasure);
			TowerRewardUI rewards = Play.Screen<TowerRewardUI>(game, EnumUIType.theTowerRewardUI);
			Assert.Equal("5", rewards.panel_RewardList.GetComponentsInChildren<TowerRewardCell>()[4].label_Num.text);
			Play.Click(rewards.button_Close);

			// The guardian's tap: its attack, then the floor's battle plays to its end and the result screen follows.
			int sent = game.Server.RequestCount("challenegeTower");
			Play.Click(tower.uiControl);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is TowerScene, 1200), "the battle did not load");
			TowerBattleOverWinUI win = Play.Screen<TowerBattleOverWinUI>(game, EnumUIType.theTowerBattleOverWinUI);
			Assert.Equal(sent + 1, game.Server.RequestCount("challenegeTower"));
			Assert.Equal("第1层", win.label_TowerName.text);
			Assert.Equal("100", win.label_Silver.text);
			Assert.Equal("10", win.label_WillSoul.text);
			TowerModule module = ModuleManager.Instance.GetModule<TowerModule>();
			Assert.Equal(TowerProp, module.towerRewardList[0].Pid);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(FirstFloor, player.TowerPassLevel);
				Assert.Equal(FirstFloor + 1, player.TowerNowLevel);
				Assert.Equal(3, player.TowerHearts);
				Assert.Equal(silver + 100, player.Silver);
				Assert.Equal(soul + 10, player.HeroSoul);
				Assert.Equal(props + 1, Count(player, TowerProp));
				Assert.Equal(10490001, player.HiddenFloors[0].TemplateId);
			}
			Assert.Equal((silver + 100).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
			Assert.Equal(props + 1, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(TowerProp));

			// Back in the tower, the next floor waits and the hidden floor it opened is offered.
			Play.Click(win.button_Confire);
			tower = TowerShown();
			Assert.Equal("第2层", tower.label_LayerCount.text);
			Assert.True(tower.button_Mystery.gameObject.activeSelf);
			Assert.True(tower.button_MopUp.gameObject.activeSelf);

			// No try left and none to buy today: the guardian refuses with its tip, no fight is sent.
			lock (game.Server.State.Sync)
			{
				player.TowerHearts = 0;
				player.TowerHeartBuys = 1;
			}
			tower = Reopen(tower);
			Play.Click(tower.uiControl);
			Assert.Equal(LanguageManager.Instance.GetText(30057), Play.Tip());
			game.RunUntil(() => false, 60);
			Assert.Equal(sent + 1, game.Server.RequestCount("challenegeTower"));
			Assert.True(Game.Instance.CurrentScene is MainScene);
		}
		finally
		{
			Play.SetLevel(game, player, 1);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void HiddenFloorsAreFoughtFromTheirListToTheirResults()
	{
		int before = game.Exceptions.Count;
		// Floors 1 and 2 passed, each having opened a hidden floor (the second one's guards too strong to beat); a third
		// hidden floor closes in four seconds. The strong one is held twice with the same closing time: one row, count 2.
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		StandIn.GameState.Player player = SetUp(p =>
		{
			SetTower(p, FirstFloor + 2, FirstFloor + 1, hearts: 3);
			p.HiddenFloors.Add(new StandIn.TowerHandlers.HiddenFloor { HideId = 901, OverTime = now + 4000, TemplateId = 10490001, FloorId = FirstFloor });
			p.HiddenFloors.Add(new StandIn.TowerHandlers.HiddenFloor { HideId = 902, OverTime = now + 3600000, TemplateId = 10490001, FloorId = FirstFloor });
			p.HiddenFloors.Add(new StandIn.TowerHandlers.HiddenFloor { HideId = 903, OverTime = now + 3600000, TemplateId = 10490002, FloorId = FirstFloor + 1 });
			p.HiddenFloors.Add(new StandIn.TowerHandlers.HiddenFloor { HideId = 904, OverTime = now + 3600000, TemplateId = 10490002, FloorId = FirstFloor + 1 });
			p.Vitatly = 60;
		});
		try
		{
			int props;
			lock (game.Server.State.Sync)
			{
				props = Count(player, TowerProp);
			}
			TowerUI tower = OpenTower();
			TowerHideLayerUI hidden = OpenHiddenFloors(tower);
			Assert.Equal(3, HiddenCells(hidden).Length);
			Assert.Equal("2", HiddenCells(hidden)[2].label_Count.text);

			// The first hidden floor's time runs out while its list is open: refused with its tip, no fight is sent.
			Assert.True(game.RunUntil(() => HiddenCells(hidden)[0].label_Time.text == "已超时", 6000), "the hidden floor did not time out");
			int sent = game.Server.RequestCount("challenegeHideTower");
			Play.Click(HiddenCells(hidden)[0].button_Battle);
			Assert.Equal(LanguageManager.Instance.GetText(30190), Play.Tip());
			game.RunUntil(() => false, 60);
			Assert.Equal(sent, game.Server.RequestCount("challenegeHideTower"));

			// The second: its battle is won for 5 stamina; the result screen names it and shows the special reward of the
			// floor that opened it.
			Play.Click(HiddenCells(hidden)[1].button_Battle);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is HideTowerScene, 1200), "the battle did not load");
			TowerBattleOverWinUI win = Play.Screen<TowerBattleOverWinUI>(game, EnumUIType.theTowerBattleOverWinUI);
			Assert.Equal("神秘层一", win.label_TowerName.text);
			Assert.Equal("0", win.label_Silver.text);
			Assert.Equal(TowerProp, ModuleManager.Instance.GetModule<TowerModule>().towerRewardList[0].Pid);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(55, player.Vitatly);
				Assert.Equal(props + 1, Count(player, TowerProp));
				Assert.DoesNotContain(player.HiddenFloors, h => h.HideId == 902);
			}
			Assert.Equal(55, ModuleManager.Instance.GetModule<PlayerModule>().Vitatly);

			// Back in the tower, only the strong one is left: its battle is lost, the floor stays open.
			Play.Click(win.button_Confire);
			hidden = OpenHiddenFloors(TowerShown());
			Assert.Single(HiddenCells(hidden));
			Play.Click(HiddenCells(hidden)[0].button_Battle);
			TowerBattleOverLoseUI lose = Play.Screen<TowerBattleOverLoseUI>(game, EnumUIType.theTowerBattleOverLoseUI);
			Assert.Equal("神秘层二", lose.label_Name.text);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(50, player.Vitatly);
				Assert.Equal(props + 1, Count(player, TowerProp));
				Assert.Contains(player.HiddenFloors, h => h.HideId == 903);
			}
			Play.Click(lose.button_Confire);
			Assert.True(TowerShown().button_Mystery.gameObject.activeSelf);
		}
		finally
		{
			Play.SetLevel(game, player, 1);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void PassedFloorsAreClearedOverTimeCancelledAndFinishedAtOnceForGold()
	{
		int before = game.Exceptions.Count;
		// All five floors passed before the last reset; back at the first; 10 gold.
		StandIn.GameState.Player player = SetUp(p =>
		{
			SetTower(p, FirstFloor, TopFloor, hearts: 3);
			p.Gold = 10;
		});
		try
		{
			long silver, soul;
			int props;
			lock (game.Server.State.Sync)
			{
				silver = player.Silver;
				soul = player.HeroSoul;
				props = Count(player, TowerProp);
			}
			TowerUI tower = OpenTower();
			Assert.Equal("5", tower.label_FastEndGold.text);

			// Clearing starts: a floor each 30 s.
			Play.Answered(game, "clearTower", () => Play.Click(tower.button_MopUp));
			TowerModule module = ModuleManager.Instance.GetModule<TowerModule>();
			Assert.True(module.towerEntity.Isclear);
			Assert.True(tower.button_MopUpBack.gameObject.activeSelf);
			lock (game.Server.State.Sync)
			{
				Assert.True(player.TowerClearing);
			}
			Assert.InRange(module.towerEntity.OverTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), 4 * 30000, 5 * 30000);

			// While clearing, the guardian refuses a fight with its tip; nothing is sent.
			int sent = game.Server.RequestCount("challenegeTower");
			Play.Click(tower.uiControl);
			Assert.Equal(LanguageManager.Instance.GetText(20110), Play.Tip());

			// The first floor's 30 s pass; cancelled then, the first floor stays cleared with its rewards.
			lock (game.Server.State.Sync)
			{
				player.TowerClearNextTime -= 30000;
			}
			Play.Answered(game, "cancelClear", () => Play.Click(tower.button_MopUpBack));
			Assert.False(module.towerEntity.Isclear);
			Assert.Equal(FirstFloor + 1, module.towerEntity.NowLevel);
			Assert.Equal("第2层", tower.label_LayerCount.text);
			Assert.True(tower.button_MopUp.gameObject.activeSelf);
			lock (game.Server.State.Sync)
			{
				Assert.False(player.TowerClearing);
				Assert.Equal(FirstFloor + 1, player.TowerNowLevel);
				Assert.Equal(silver + 100, player.Silver);
				Assert.Equal(soul + 10, player.HeroSoul);
				Assert.Equal(props + 1, Count(player, TowerProp));
			}

			// Finishing at once: the four floors left for a gold each, the top reached.
			Assert.Equal("4", tower.label_FastEndGold.text);
			Play.Click(tower.button_FastEnd);
			Assert.Equal(string.Format(LanguageManager.Instance.GetText(30161), 4), Play.Box().label_Text.text);
			ConfirmMessageBox("towerQuicklyComplete");
			lock (game.Server.State.Sync)
			{
				Assert.Equal(6, player.Gold);
				Assert.True(player.TowerTopReached);
				Assert.Equal(TopFloor, player.TowerNowLevel);
				Assert.Equal(silver + 1500, player.Silver);
				Assert.Equal(soul + 150, player.HeroSoul);
				Assert.Equal(props + 9, Count(player, TowerProp));
			}
			Assert.True(module.towerEntity.Islock);
			Assert.Equal("6", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
			Assert.Equal(props + 9, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(TowerProp));

			// At the top, the guardian refuses a fight with its tip; nothing is sent.
			Play.Click(tower.uiControl);
			Assert.Equal(LanguageManager.Instance.GetText(20103), Play.Tip());
			game.RunUntil(() => false, 60);
			Assert.Equal(sent, game.Server.RequestCount("challenegeTower"));
			Assert.True(Game.Instance.CurrentScene is MainScene);
		}
		finally
		{
			Play.SetLevel(game, player, 1);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TriesAreBoughtForGoldAndTheTowerIsResetToItsFirstFloor()
	{
		int before = game.Exceptions.Count;
		// At the second floor with no try left; one try may be bought (VIP 0), one free reset; 100 gold.
		StandIn.GameState.Player player = SetUp(p =>
		{
			SetTower(p, FirstFloor + 1, TopFloor, hearts: 0);
			p.Gold = 100;
		});
		try
		{
			TowerUI tower = OpenTower();
			Assert.Equal("0", tower.label_Count.text);
			Assert.Equal("1", tower.label_RefreshCount.text);

			// The guardian offers a try at its price (VIPPricePrototype of 103970: 20 gold the first).
			Play.Click(tower.uiControl);
			Assert.Equal(string.Format(LanguageManager.Instance.GetText(30162), 20), Play.Box().label_Text.text);
			ConfirmMessageBox("buyHeartNum");
			Assert.Equal("1", tower.label_Count.text);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(80, player.Gold);
				Assert.Equal(1, player.TowerHearts);
				Assert.Equal(1, player.TowerHeartBuys);
			}
			Assert.Equal("80", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));

			// The free reset: back to the first floor with full tries.
			Play.Click(tower.button_Refresh);
			Assert.Equal(LanguageManager.Instance.GetText(30158), Play.Box().label_Text.text);
			ConfirmMessageBox("resetTower");
			Assert.Equal("第1层", tower.label_LayerCount.text);
			Assert.Equal("3", tower.label_Count.text);
			Assert.Equal("0", tower.label_RefreshCount.text);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(FirstFloor, player.TowerNowLevel);
				Assert.Equal(3, player.TowerHearts);
				Assert.Equal(0, player.TowerFreeResets);
				Assert.Equal(TopFloor, player.TowerPassLevel);
				Assert.Equal(80, player.Gold);
			}

			// At the first floor a reset is refused with its tip; nothing is sent.
			int sent = game.Server.RequestCount("resetTower");
			Play.Click(tower.button_Refresh);
			Assert.Equal(LanguageManager.Instance.GetText(30059), Play.Tip());
			game.RunUntil(() => false, 60);
			Assert.Equal(sent, game.Server.RequestCount("resetTower"));
		}
		finally
		{
			Play.SetLevel(game, player, 1);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TowerBoardListsTheFloorsPassedMostFirst()
	{
		int before = game.Exceptions.Count;
		// Another character of the server passed three floors; the shared player one (then none), at level 1 (the board
		// reads the player's passed floor's row: RankingListUI).
		StandIn.GameState.Player other = Play.Player(game, "towerclimber");
		StandIn.GameState.Player player = Play.Player(game);
		lock (game.Server.State.Sync)
		{
			other.TowerPassLevel = FirstFloor + 2;
			Play.SetLevel(game, player, 1);
			SetTower(player, FirstFloor + 1, FirstFloor, hearts: 3);
		}
		Play.EnterMainCity(game, reload: true);

		// Below level 28 the campaign's tower cell refuses with the level tip; the tower does not open.
		Play.Click(Play.MainUI().button_Xiuxing);
		CampaignUI campaign = Play.Screen<CampaignUI>(game, EnumUIType.theCampaignUI);
		Play.Click(() => TowerCell(campaign));
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(30074), 28), Play.Tip());
		game.RunUntil(() => false, 30);
		Assert.Null(UIManager.Instance.GetUI<TowerUI>(EnumUIType.theTowerUI));

		try
		{
			Play.SetLevel(game, player, 28);
			Play.EnterMainCity(game, reload: true);
			TowerUI tower = OpenTower();
			Play.Answered(game, "getTowerTopList", () => Play.Click(tower.button_Rank));
			RankingListUI board = Play.Screen<RankingListUI>(game, EnumUIType.theRankingUI);
			TrialTowerRankingCell[] cells = board.trialTower_Info.dragPanel_ListCell.GetComponentsInChildren<TrialTowerRankingCell>();
			Assert.Equal(other.NickName, cells[0].lable_Name.text);
			Assert.Equal("3", cells[0].lable_LayerNum.text);
			TrialTowerRankingCell mine = Array.Find(cells, c => c.lable_Name.text == player.NickName);
			Assert.Equal("1", mine.lable_LayerNum.text);
			Assert.Equal(mine.lable_ranking.text, board.trialTower_Info.lable_ranking.text);
			Assert.Equal("1", board.trialTower_Info.lable_starNum.text);

			// With no floor passed (no row for the passed floor) the board opens too and shows 0 floors.
			lock (game.Server.State.Sync)
				SetTower(player, FirstFloor, 0, hearts: 3);
			Play.EnterMainCity(game, reload: true);
			Play.Answered(game, "getTowerTopList", () => Play.Click(OpenTower().button_Rank));
			Assert.Equal("0", Play.Screen<RankingListUI>(game, EnumUIType.theRankingUI).trialTower_Info.lable_starNum.text);
		}
		finally
		{
			Play.SetLevel(game, player, 1);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	#region Helpers
	/// <summary>
	/// The shared player at level 28 (the tower opens there) with the tower the test sets up, logged in anew.
	/// </summary>
	private StandIn.GameState.Player SetUp(Action<StandIn.GameState.Player> setUp)
	{
		StandIn.GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, 28);
		lock (game.Server.State.Sync)
		{
			setUp(player);
		}
		Play.EnterMainCity(game, reload: true);
		return player;
	}

	/// <summary>
	/// The tower standing at a floor with the highest floor passed (0 none) and the tries left; none bought, its free
	/// reset, not clearing, no hidden floor open, VIP 0.
	/// </summary>
	private static void SetTower(StandIn.GameState.Player player, int nowLevel, int passLevel, int hearts)
	{
		player.TowerNowLevel = nowLevel;
		player.TowerPassLevel = passLevel;
		player.TowerTopReached = false;
		player.TowerHearts = hearts;
		player.TowerHeartBuys = 0;
		player.TowerFreeResets = 1;
		player.TowerPayResets = 0;
		player.TowerClearing = false;
		player.HiddenFloors.Clear();
		player.VipLevel = 0;
	}

	private static int Count(StandIn.GameState.Player player, int itemId)
	{
		int count;
		return player.Items.TryGetValue(itemId, out count) ? count : 0;
	}

	private static CampaignUICell TowerCell(CampaignUI campaign)
	{
		return campaign.panel_List.GetComponentsInChildren<CampaignUICell>()[(int)CampaignType.CampaignType_Tower];
	}

	/// <summary>
	/// Opens the tower from the main city: the campaign screen (Xiuxing), its tower cell; waits for the tower's data.
	/// </summary>
	private TowerUI OpenTower()
	{
		Play.Click(Play.MainUI().button_Xiuxing);
		CampaignUI campaign = Play.Screen<CampaignUI>(game, EnumUIType.theCampaignUI);
		Play.Click(() => TowerCell(campaign));
		return TowerShown();
	}

	/// <summary>
	/// Waits until the tower screen is open with the tower's data (after a result screen too).
	/// </summary>
	private TowerUI TowerShown()
	{
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && UIManager.Instance.GetUI<TowerUI>(EnumUIType.theTowerUI) != null, 1200), "no tower screen");
		TowerUI tower = Play.Screen<TowerUI>(game, EnumUIType.theTowerUI);
		TowerModule module = ModuleManager.Instance.GetModule<TowerModule>();
		Assert.True(game.RunUntil(() => module.towerEntity != null && tower.label_LayerCount.text == module.towerPrototype.Name, 600), "no tower data");
		return tower;
	}

	/// <summary>
	/// Leaves the tower for the campaign screen (its back button) and opens it again, which fetches the tower anew.
	/// </summary>
	private TowerUI Reopen(TowerUI tower)
	{
		Play.Click(tower.button_Back);
		CampaignUI campaign = Play.Screen<CampaignUI>(game, EnumUIType.theCampaignUI);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<TowerUI>(EnumUIType.theTowerUI) == null, 600), "the tower did not close");
		Play.Click(() => TowerCell(campaign));
		return TowerShown();
	}

	private TowerHideLayerUI OpenHiddenFloors(TowerUI tower)
	{
		Assert.True(tower.button_Mystery.gameObject.activeSelf);
		Play.Click(tower.button_Mystery);
		return Play.Screen<TowerHideLayerUI>(game, EnumUIType.theTowerHideLayerUI);
	}

	private static TowerHideLayerCell[] HiddenCells(TowerHideLayerUI hidden)
	{
		return hidden.panel_HideLayerList.GetComponentsInChildren<TowerHideLayerCell>();
	}

	/// <summary>
	/// Confirms the message box on screen and waits for the answer of the request it sends.
	/// </summary>
	private void ConfirmMessageBox(string request)
	{
		Play.Answered(game, request, () => Play.Click(Play.Box().button_Confire));
	}
	#endregion
}
