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
			p.Items.Remove(10170001);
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
		Play.Click(begin.button_Buzhen);
		Assert.Equal(LanguageManager.Instance.GetText(1000738), Play.Tip());

		Play.Click(StarRow(begin, 1).button_Attack);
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
		Play.Click(win.button_Confire);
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
			OpenElites(p, 10121);
			p.EliteAttackNum = 1;
			p.Items.Remove(10170002);
		});
		try
		{
			long silver;
			lock (game.Server.State.Sync)
			{
				silver = player.Silver;
			}
			PVEBeginEliteUI begin = OpenElite(10121);
			Play.Click(begin.button_Confire);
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
			Play.Click(win.button_Confire);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && EliteCell(10122) != null, 1200));
			int sent = game.Server.RequestCount("dungeonEliteStart");
			Play.Click(EliteCell(10122).button_Self);
			begin = Play.Screen<PVEBeginEliteUI>(game, EnumUIType.thePVEBeginEliteUI);
			Play.Click(begin.button_Confire);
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
			p.Activities[(int)EnumSpecialDungeonId.GoldDungeonID].AttackNum = 1;
		});
		try
		{
			long silver;
			lock (game.Server.State.Sync)
			{
				silver = player.Silver;
			}
			OpenActivityTab();
			Play.Click(ActivityCell((int)EnumSpecialDungeonId.GoldDungeonID).button_Self);
			BattleOverActivityTreeUI result = Play.Screen<BattleOverActivityTreeUI>(game, EnumUIType.theBattleOverActivityTreeUI);
			PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
			// The silver for the damage done to the tree, as its screen shows it.
			int reward = pve.pveActivityDropList[0].Num;
			Assert.Equal(pve.treeDamage / 10, reward);
			Assert.Equal(reward.ToString(), result.label_Reward.text);
			Assert.True(reward > 0);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(0, player.Activities[(int)EnumSpecialDungeonId.GoldDungeonID].AttackNum);
				Assert.Equal(silver + reward, player.Silver);
			}
			Assert.Equal(0, pve.GetPVEActivityItemData((int)EnumSpecialDungeonId.GoldDungeonID).AttackNum);
			Assert.Equal((silver + reward).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

			// Back on the activity tab, no fight is left today: refused with its tip, nothing sent.
			Play.Click(result.button_Close);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && ActivityCell((int)EnumSpecialDungeonId.GoldDungeonID) != null, 1200));
			int sent = game.Server.RequestCount("dungeonActiveStart");
			Play.Click(ActivityCell((int)EnumSpecialDungeonId.GoldDungeonID).button_Self);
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

	[Fact]
	public void ContinuousFightOfAWonStageAndItsCooldownEndedForGold()
	{
		int before = game.Exceptions.Count;
		// The first stage won with two of its fights left today; level 15, which continuous fights need.
		StandIn.GameState.Player player = SetUp(p =>
		{
			PassStages(p, 10101);
			p.Stages[10101].AttackNum = 8;
			p.Vitatly = p.MaxVitatly;
			Major(p).Level = 15;
			Major(p).Exp = 0;
			p.VipLevel = 0;
			p.LastContinuousTime = 0;
			p.ContinuousPayNum = 0;
		});
		try
		{
			// Without VIP the continuous fight is refused with its tip, nothing sent.
			PVEBeginUI begin = OpenStage(10111, 10101);
			int sent = game.Server.RequestCount("ContinuousFight");
			Play.Click(StarRow(begin, 1).button_AttackMore);
			Assert.Equal(LanguageManager.Instance.GetText(30176), Play.Tip());
			game.RunUntil(() => false, 20);
			Assert.Equal(sent, game.Server.RequestCount("ContinuousFight"));

			// A VIP player with ten gold (the test's own setting, as a paid purchase would leave it).
			long silver;
			lock (game.Server.State.Sync)
			{
				player.VipLevel = 1;
				player.Gold = 10;
				silver = player.Silver;
			}
			Play.EnterMainCity(game, reload: true);
			begin = OpenStage(10111, 10101);
			Play.Click(StarRow(begin, 1).button_AttackMore);
			Play.Screen<PVEContinuousFIghtRewardUI>(game, EnumUIType.thePVEContinuousFIghtRewardUI);
			PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
			lock (game.Server.State.Sync)
			{
				Assert.Equal(10, player.Stages[10101].AttackNum);
				Assert.Equal(player.MaxVitatly - 12, player.Vitatly);
				Assert.Equal(silver + 200, player.Silver);
				Assert.Equal(300, Major(player).Exp);
				Assert.True(player.LastContinuousTime > StandIn.GameState.Now());
				Assert.Equal(player.LastContinuousTime, pve.LastContinuousTime);
			}
			Assert.Equal(10, pve.GetPVESmallItemData(10101).AttackNum);

			// The cooldown shows on the stage's begin screen; ending it costs ten gold.
			Play.Click(UIManager.Instance.GetUI<PVEContinuousFIghtRewardUI>(EnumUIType.thePVEContinuousFIghtRewardUI).button_Close);
			Play.Click(StageCell(10101).button_Self);
			begin = Play.Screen<PVEBeginUI>(game, EnumUIType.thePVEBeginUI);
			Assert.True(StarRow(begin, 1).button_CountDown.gameObject.activeSelf);
			Play.Click(StarRow(begin, 1).button_CountDown);
			Assert.Equal(string.Format(LanguageManager.Instance.GetText(30154), 10), Play.Tip());
			ConfirmMessageBox("clearContinuousCooldown");
			lock (game.Server.State.Sync)
			{
				Assert.Equal(0, player.Gold);
				Assert.Equal(1, player.ContinuousPayNum);
				Assert.Equal(0, player.LastContinuousTime);
			}
			Assert.Equal(0, pve.LastContinuousTime);
			Assert.Equal(1, pve.ContinuousPayNum);
			Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			lock (game.Server.State.Sync)
			{
				Major(player).Level = 1;
				player.VipLevel = 0;
			}
		}
	}

	[Fact]
	public void FightsAreBoughtForAStageAnEliteStageAndAnActivityDungeon()
	{
		int before = game.Exceptions.Count;
		// Level 25 (elite and activity tabs); the first stage's fights, the elite fights and the money tree's fights
		// used up today; one reset item; forty gold (the test's own setting, as a paid purchase would leave it).
		StandIn.GameState.Player player = SetUp(p =>
		{
			PassStages(p, 10103);
			p.Stages[10101].AttackNum = 10;
			Major(p).Level = 25;
			p.VipLevel = 0;
			OpenElites(p, 10121);
			p.EliteAttackNum = 0;
			p.ElitePayNum = 0;
			p.Activities[(int)EnumSpecialDungeonId.ResDungeonID] = new StandIn.CampaignHandlers.Activity { AttackNum = 1 };
			p.Activities[(int)EnumSpecialDungeonId.MammonDungeonID] = new StandIn.CampaignHandlers.Activity { AttackNum = 0 };
			p.Items[10170001] = 1;
			p.Gold = 40;
		});
		try
		{
			// A stage with no fight left offers a reset, paid with the reset item.
			PVEBeginUI begin = OpenStage(10111, 10101);
			Play.Click(StarRow(begin, 1).button_Attack);
			Assert.Equal(LanguageManager.Instance.GetText(30155), Play.Tip());
			ConfirmMessageBox("recoverDungeonNum");
			Assert.Equal("10/10", begin.label_Count.text);
			PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
			Assert.Equal(0, pve.GetPVESmallItemData(10101).AttackNum);
			Assert.Equal(0, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(10170001));
			lock (game.Server.State.Sync)
			{
				Assert.Equal(0, player.Stages[10101].AttackNum);
				Assert.False(player.Items.ContainsKey(10170001));
			}

			// An elite fight bought on the elite tab, at the price the buy screen shows.
			Play.Click(begin.button_Close);
			Play.Click(UIManager.Instance.GetUI<PVELevelUI>(EnumUIType.thePVELevelUI).button_Back);
			PVEUI chapters = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
			Play.Click(chapters.checkbox_Elite);
			Play.Click(chapters.button_buyEliteNum);
			PVEBuyCountUI buy = Play.Screen<PVEBuyCountUI>(game, EnumUIType.thePVEBuyCountUI);
			Assert.Equal("20", buy.label_Money.text);
			using (Heard bought = Heard.Listen("recoverDungeonEliteNum"))
			{
				Play.Click(buy.button_Confire);
				Assert.True(game.RunUntil(() => bought.Count > 0, 600));
			}
			Assert.Equal(1, pve.pveEliteAttackNum);
			Assert.Equal(1, pve.pveElitePayNum);
			Assert.Equal("1", chapters.label_EliteNum.text);

			// On the activity tab, a dungeon with a fight left sells none: refused with its tip, nothing sent.
			Play.Click(chapters.checkbox_Activity);
			Assert.True(game.RunUntil(() => ActivityCell((int)EnumSpecialDungeonId.ResDungeonID) != null, 200));
			int asked = game.Server.RequestCount("getActiveDungeonInfo");
			Play.Click(ActivityCell((int)EnumSpecialDungeonId.ResDungeonID).button_ActivityBuy);
			Assert.Equal(LanguageManager.Instance.GetText(30145), Play.Tip());
			game.RunUntil(() => false, 20);
			Assert.Equal(asked, game.Server.RequestCount("getActiveDungeonInfo"));

			// The money tree's used-up fights: one bought.
			Play.Click(ActivityCell((int)EnumSpecialDungeonId.MammonDungeonID).button_ActivityBuy);
			buy = Play.Screen<PVEBuyCountUI>(game, EnumUIType.thePVEBuyCountUI);
			Assert.Equal("20", buy.label_Money.text);
			using (Heard bought = Heard.Listen("dungeonActiveRecover"))
			{
				Play.Click(buy.button_Confire);
				Assert.True(game.RunUntil(() => bought.Count > 0, 600));
			}
			Assert.Equal(1, pve.GetPVEActivityItemData((int)EnumSpecialDungeonId.MammonDungeonID).AttackNum);
			Assert.Equal(1, pve.GetPVEActivityItemData((int)EnumSpecialDungeonId.MammonDungeonID).PayNum);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(1, player.EliteAttackNum);
				Assert.Equal(1, player.ElitePayNum);
				Assert.Equal(1, player.Activities[(int)EnumSpecialDungeonId.MammonDungeonID].AttackNum);
				Assert.Equal(1, player.Activities[(int)EnumSpecialDungeonId.MammonDungeonID].PayNum);
				Assert.Equal(0, player.Gold);
			}
			Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));

			// The money tree tapped: its pre-fight panel shows the table's first damage bracket and its reward.
			Play.Click(ActivityCell((int)EnumSpecialDungeonId.MammonDungeonID).button_Self);
			PVEBeginActivityTreeUI tree = Play.Screen<PVEBeginActivityTreeUI>(game, EnumUIType.thePVEBeginActivityTreeUI);
			ActiveTreeRewardPrototype first = new List<ActiveTreeRewardPrototype>(PrototypeManager.Instance
				.GetPrototypeTable<ActiveTreeRewardPrototype>((int)IdBaseType.ActiveTreeRewardPrototypeId).Values)[0];
			Assert.Equal(first.DamageRange.ToString(), tree.label_Demage[0].text);
			Assert.Equal(first.RewardOnce.ToString(), tree.label_Reward[0].text);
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
	public void ChapterStarRewardIsTakenAndTheStarsTopListShown()
	{
		int before = game.Exceptions.Count;
		// The first chapter's three stages won with one star each: three stars, the first chest's point.
		StandIn.GameState.Player player = SetUp(p =>
		{
			PassStages(p, 10103);
			p.Chapters[10111].Rewards = new SortedDictionary<int, int> { { 3, 0 }, { 6, 0 }, { 9, 0 } };
			p.Items.Remove(10170001);
		});
		OpenChapter(10111);
		PVELevelUIRewardCell chests = UIManager.Instance.GetUI<PVELevelUI>(EnumUIType.thePVELevelUI).panel_List.GetComponentsInChildren<PVELevelUIRewardCell>()[0];
		Assert.Equal("3", chests.label_StarNum1.text);

		// The six-star chest is not reached: its screen's take button is off, nothing is sent.
		int sent = game.Server.RequestCount("getActReward");
		Play.Click(chests.button_Reward[1]);
		PVERewardUI reward = Play.Screen<PVERewardUI>(game, EnumUIType.thePVERewardUI);
		Assert.False(reward.button_Confire.isEnabled);
		Play.Click(reward.button_Close);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<PVERewardUI>(EnumUIType.thePVERewardUI) == null, 200));
		Assert.Equal(sent, game.Server.RequestCount("getActReward"));

		// The three-star chest is taken: its goods go to the bag, the chest shows taken.
		Play.Click(chests.button_Reward[0]);
		reward = Play.Screen<PVERewardUI>(game, EnumUIType.thePVERewardUI);
		using (Heard taken = Heard.Listen("getActReward"))
		{
			Play.Click(reward.button_Confire);
			Assert.True(game.RunUntil(() => taken.Count > 0, 600));
		}
		lock (game.Server.State.Sync)
		{
			Assert.Equal(1, player.Chapters[10111].Rewards[3]);
			Assert.Equal(1, player.Items[10170001]);
		}
		PVEModule pve = ModuleManager.Instance.GetModule<PVEModule>();
		Assert.Equal(1, pve.GetPVEBigItemData(10111).rewardList[3].State);
		Assert.Equal(1, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(10170001));

		// The top list ranks the server's players by their stars.
		Play.Click(UIManager.Instance.GetUI<PVELevelUI>(EnumUIType.thePVELevelUI).button_PaiHang);
		Play.Screen<BaseUI>(game, EnumUIType.theRankingUI);
		List<DungeonTopInfo> top = ModuleManager.Instance.GetModule<RankingListModule>().GetPveTopIntoList();
		DungeonTopInfo mine = top.Find(info => info.PlayerId == LoginData.Instance.PlayerID);
		Assert.Equal(3, mine.StarNum);
		Assert.Equal(10111, mine.LevelId);
		for (int i = 1; i < top.Count; i++)
			Assert.True(top[i - 1].StarNum >= top[i].StarNum);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void HeroDeadInAnEliteFightIsRevivedBeforeItsNextRound()
	{
		int before = game.Exceptions.Count;
		// The second elite stage (two rounds, a strong foe first) open; level 15; a weak second fighter (the tables'
		// weakest, 10190004) behind the major hero, who falls in the first round; one elite fight left.
		StandIn.GameState.Player player = SetUp(p =>
		{
			PassStages(p, 10103);
			Major(p).Level = 15;
			OpenElites(p, 10121, 10122);
			p.EliteAttackNum = 1;
			p.Heroes.RemoveAll(h => h.HeroId == WeakHeroId);
			p.Heroes.Add(new StandIn.GameState.Hero { HeroId = WeakHeroId, TemplateId = 10190004 });
			p.Team[1] = WeakHeroId;
			p.Troops[3] = WeakHeroId;
		});
		try
		{
			long silver;
			lock (game.Server.State.Sync)
			{
				silver = player.Silver;
			}
			PVEBeginEliteUI begin = OpenElite(10122);
			Play.Click(begin.button_Confire);
			// The fight out of the player's hands (BattleDataManager.isTrusteeship), so that it stops between rounds.
			BattleTrusteeshipUI battle = Play.Screen<BattleTrusteeshipUI>(game, EnumUIType.theBattleTrusteeshipUI);
			Play.Click(battle.button_Trusteeship);
			Assert.True(game.RunUntil(() => battle.button_Begin.gameObject.activeSelf && ((TrusteeshipBattleScene)Game.Instance.CurrentScene).GetCurrentRoundCount() == 2, 2000),
				"the second round did not wait");
			TrusteeshipBattleScene scene = (TrusteeshipBattleScene)Game.Instance.CurrentScene;
			Assert.True(scene.GetSpriteByPositionIndex(3, EnumCampType.EnumHeroCamp).IsDead());

			// A living hero takes no revive: nothing offered, nothing sent.
			int revives = game.Server.RequestCount("resurgenceHero");
			Play.Click(battle.button_Position[0]);
			Assert.Null(Play.Tip());
			// The fallen one: revived for the silver its message box names.
			Play.Click(battle.button_Position[3]);
			Assert.Equal(string.Format(LanguageManager.Instance.GetText(1000752), "200"), Play.Tip());
			ConfirmMessageBox("resurgenceHero");
			Assert.Equal(revives + 1, game.Server.RequestCount("resurgenceHero"));
			Assert.False(scene.GetSpriteByPositionIndex(3, EnumCampType.EnumHeroCamp).IsDead());
			lock (game.Server.State.Sync)
			{
				Assert.Equal(silver - 200, player.Silver);
			}

			Play.Click(battle.button_Begin);
			Play.Click(battle.button_Trusteeship);
			Play.Screen<BattleOverWinUI>(game, EnumUIType.theBattleOverWinUI);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(10122, player.MaxEliteId);
				Assert.Equal(silver - 200 + 200, player.Silver);
			}
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			lock (game.Server.State.Sync)
			{
				Major(player).Level = 1;
				player.Heroes.RemoveAll(h => h.HeroId == WeakHeroId);
				player.Team[1] = 0;
				player.Troops[3] = 0;
			}
			BattleDataManager.isTrusteeship = true;
		}
	}

	#region Helpers
	private const long WeakHeroId = 900001;

	/// <summary>
	/// Sets the shared player up on the stand-in, then logs in again so that the data load shows it.
	/// </summary>
	private StandIn.GameState.Player SetUp(Action<StandIn.GameState.Player> setUp)
	{
		// The major hero at level 1 unless the test's set-up raises it (the experience of a fight grows with it).
		StandIn.GameState.Player player = Play.Player(game);
		lock (game.Server.State.Sync)
		{
			Play.SetLevel(game, player, 1);
			setUp(player);
		}
		Play.EnterMainCity(game, reload: true);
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

	/// <summary>
	/// The elite stages open, the ones before the last won, as fights would leave them.
	/// </summary>
	private static void OpenElites(StandIn.GameState.Player player, params int[] open)
	{
		player.EliteStages = new SortedSet<int>(open);
		player.MaxEliteId = open.Length > 1 ? open[open.Length - 2] : 0;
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
		OpenChapter(chapterId);
		Play.Click(StageCell(stageId).button_Self);
		return Play.Screen<PVEBeginUI>(game, EnumUIType.thePVEBeginUI);
	}

	/// <summary>
	/// MainUI's campaign button and the chapter's cell: the chapter's stages.
	/// </summary>
	private void OpenChapter(int chapterId)
	{
		Play.Click(Play.MainUI().button_PVE);
		PVEUI chapters = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		PVEUICell chapter = Array.Find(chapters.panel_FuBenList.GetComponentsInChildren<PVEUICell>(),
			cell => cell.label_NormalName.text == PrototypeManager.Instance.GetPrototype<DungeonActPrototype>(chapterId).Name);
		Play.Click(chapter.button_Self);
		Play.Screen<PVELevelUI>(game, EnumUIType.thePVELevelUI);
	}

	/// <summary>
	/// MainUI's campaign button, the elite tab, the elite stage's cell: its begin screen.
	/// </summary>
	private PVEBeginEliteUI OpenElite(int eliteId)
	{
		Play.Click(Play.MainUI().button_PVE);
		PVEUI chapters = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		Play.Click(chapters.checkbox_Elite);
		Assert.True(game.RunUntil(() => EliteCell(eliteId) != null, 200));
		Play.Click(EliteCell(eliteId).button_Self);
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
		Play.Click(Play.MainUI().button_PVE);
		PVEUI chapters = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		Play.Click(chapters.checkbox_Activity);
		Assert.True(game.RunUntil(() => ActivityCell((int)EnumSpecialDungeonId.GoldDungeonID) != null, 200));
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

	/// <summary>
	/// Confirms the message box on screen and waits for the answer of the request it sends.
	/// </summary>
	private void ConfirmMessageBox(string request)
	{
		using (Heard answered = Heard.Listen(request))
		{
			Play.Click(Play.Box().button_Confire);
			Assert.True(game.RunUntil(() => answered.Count > 0, 600), request + " was not answered");
		}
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
