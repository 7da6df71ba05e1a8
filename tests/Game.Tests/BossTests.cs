using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// The world boss (CampaignUI's boss cell, BossUI, BossBattleUI and its battle, BossAccountUI), the idle hang of an elite
/// stage (MainUI's hang button, the elite tab's hang button, TheGuaJiUI, ShowItemUI) and the monkey's rescue (MainUI's
/// monkey button, WuxingshanScene, OfficialWelfareResuceMonkeyUI, OfficialWelfareJinDouYunUI).
/// </summary>
[Collection("Game")]
public class BossTests
{
	private readonly StartedGame game;

	public BossTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void WorldBossIsAwaitedThenAttackedInItsBattleAndItsHpFalls()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.EnterMainCity(game);
		try
		{
			// The boss starts in two seconds: its screen waits for it, then its begin button opens the battle screen.
			lock (game.Server.State.Sync)
				game.Server.State.Boss.Schedule(GameState.Now() + 2000);
			BossUI bossUI = OpenBoss<BossUI>(EnumUIType.theBossUI);
			Assert.False(bossUI.button_Begin.isEnabled);
			Assert.True(game.RunUntil(() => bossUI.button_Begin.isEnabled, 3000), "the boss did not start");
			Play.Answered(game, "getBossInfo", () => Play.Click(bossUI.button_Begin));
			BossBattleUI battleUI = Play.Screen<BossBattleUI>(game, EnumUIType.theBossBattleUI);
			BossModule boss = ModuleManager.Instance.GetModule<BossModule>();
			Assert.Equal(2000000, boss.bossUnLockData.bossHp);

			// An attack: the boss's battle, skipped to its end, its damage on the end screen, back to the battle screen.
			Play.Answered(game, "challengeBoss", () =>
			{
				Play.Click(battleUI.button_Attack);
				Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is BossScene, 1200), "the battle did not load");
			});
			Play.SkipToTheEnd(game, (BattleScene)Game.Instance.CurrentScene);
			BossRewardUI rewardUI = Play.Screen<BossRewardUI>(game, EnumUIType.theBossRewardUI);
			boss = ModuleManager.Instance.GetModule<BossModule>();
			long damage = boss.bossUnLockData.damage;
			Assert.True(damage > 0);
			Assert.Equal(damage.ToString(), rewardUI.label_Damage.text);
			Play.Click(rewardUI.button_Back);
			battleUI = Play.Screen<BossBattleUI>(game, EnumUIType.theBossBattleUI);
			Assert.True(Game.Instance.CurrentScene is MainScene);
			Assert.Equal(2000000 - damage, boss.bossUnLockData.bossHp);
			Assert.Equal(1, boss.bossUnLockData.attackNum);
			Assert.Equal(damage.ToString(), battleUI.label_Damage.text);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(2000000 - damage, game.Server.State.Boss.Hp);
				Assert.Equal(damage, BossHandlers.Damage(game.Server.State, player));
			}

			// The next attack waits for its cooldown: refused with its tip, nothing sent.
			int sent = game.Server.RequestCount("challengeBoss");
			Play.Click(battleUI.button_Attack);
			Assert.Equal(LanguageManager.Instance.GetText(30077), Play.Tip());
			Assert.Equal(sent, game.Server.RequestCount("challengeBoss"));
			Assert.True(Game.Instance.CurrentScene is MainScene);
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			EndBoss();
		}
	}

	/// <summary>
	/// The auto attack (VIP 3) fights in the main city; its hit kills the boss: the run is over for everybody, the
	/// settlement shows the killer and the prestige given once, the waiting screen names the killer, and the top ten ranks
	/// the damage of the run (a rival's hit, shown on the battle screen, before the killer's).
	/// </summary>
	[Fact]
	public void BossKilledByAnAutoAttackEndsItsRunWithTheSettlementAndTheTopTenByDamage()
	{
		int before = game.Exceptions.Count;
		GameState.Player rival = Play.Player(game, "bossrival");
		GameState.Player player = Play.Player(game);
		long prestige;
		lock (game.Server.State.Sync)
		{
			player.VipLevel = 3;
			prestige = player.Reputation;
			BossHandlers.WorldBoss running = game.Server.State.Boss;
			running.Schedule(GameState.Now() - 1000);
			// The rival dealt 5000; the others left the boss 1 hp.
			running.Fighters.Add(new BossHandlers.Fighter { Player = rival, Damage = 5000, AttackNum = 1 });
			running.Hits.Add(new BossHandlers.Hit { Name = rival.NickName, Damage = 5000 });
			running.Hp = 1;
		}
		try
		{
			Play.EnterMainCity(game, reload: true);
			BossBattleUI battleUI;
			BossModule boss = ModuleManager.Instance.GetModule<BossModule>();
			using (Heard shown = Heard.Listen("getWorldBossShowList"))
			{
				battleUI = OpenBoss<BossBattleUI>(EnumUIType.theBossBattleUI);
				Assert.True(game.RunUntil(() => shown.Count > 0 && boss.damageList.Count == 0, 600), "the rival's hit was not shown");
			}
			Play.Answered(game, "challengeBoss", () => Play.Click(battleUI.button_AutoAttack));
			Assert.True(Game.Instance.CurrentScene is MainScene);
			BossAccountUI account = Play.Screen<BossAccountUI>(game, EnumUIType.theBossAccountUI);
			Assert.True(boss.isOver);
			Assert.Equal(player.NickName, account.label_LastSkillName.text);
			Assert.True(account.label_Win.gameObject.activeSelf);
			Assert.Equal("2", account.label_Prestige.text);
			lock (game.Server.State.Sync)
			{
				Assert.Equal(0, game.Server.State.Boss.Hp);
				Assert.Equal(player.NickName, game.Server.State.Boss.KillName);
				Assert.Equal(prestige + 2, player.Reputation);
			}

			// The settlement is given once: the battle screen's next look shows it again, nothing more given.
			int looks = game.Server.RequestCount("getWorldBossShowList");
			Assert.True(game.RunUntil(() => game.Server.RequestCount("getWorldBossShowList") > looks, 600));
			lock (game.Server.State.Sync)
				Assert.Equal(prestige + 2, player.Reputation);

			// Back to the campaign: the boss waits for its next start, named by its killer; the top ten by damage.
			Play.Click(account.button_Back);
			BossUI bossUI = OpenBoss<BossUI>(EnumUIType.theBossUI);
			Assert.Equal(player.NickName, bossUI.label_LastSkillName.text);
			Assert.False(bossUI.button_Begin.isEnabled);
			Play.Answered(game, "getWorldBossTopTen", () => Play.Click(bossUI.button_Rank));
			List<TopTenInfo> topTen = ModuleManager.Instance.GetModule<RankingListModule>().GetBossTopIntoList();
			Assert.Equal(new[] { rival.NickName, player.NickName }, new[] { topTen[0].Name, topTen[1].Name });
			Assert.Equal(new long[] { 5000, 1 }, new[] { topTen[0].Damage, topTen[1].Damage });
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			EndBoss();
			lock (game.Server.State.Sync)
				player.VipLevel = 0;
		}
	}

	/// <summary>
	/// In the attack's cooldown the revive (gold, 10 more each time) lets the player attack again; a silver inspire raises
	/// the attack bonus by 5 and waits for its own cooldown: the next one is refused with its tip, nothing sent.
	/// </summary>
	[Fact]
	public void BossBattleScreenRevivesForGoldAndInspiresWithSilverOnceACooldown()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.Player(game);
		lock (game.Server.State.Sync)
		{
			// Gold for a revive, silver for two inspires; an attack made a moment ago.
			player.Gold = 10;
			player.Silver = 2000;
			game.Server.State.Boss.Schedule(GameState.Now() - 1000);
			game.Server.State.Boss.Fighters.Add(new BossHandlers.Fighter { Player = player, Damage = 100, AttackNum = 1, NextAttackTime = GameState.Now() + 60000 });
		}
		try
		{
			Play.EnterMainCity(game, reload: true);
			BossBattleUI battleUI = OpenBoss<BossBattleUI>(EnumUIType.theBossBattleUI);
			BossModule boss = ModuleManager.Instance.GetModule<BossModule>();
			Assert.True(battleUI.button_Relive.isEnabled);
			Assert.Equal("10", battleUI.label_ReliveCost.text);
			Play.Answered(game, "worldBossRevive", () => Play.Click(battleUI.button_Relive));
			Assert.Equal(1, boss.bossUnLockData.reviveNum);
			// The attack's cooldown ends now (the client's clock may lag the stand-in's by the answer's way).
			Assert.True(game.RunUntil(() => !battleUI.button_Relive.isEnabled, 300));
			Assert.Equal("20", battleUI.label_ReliveCost.text);
			Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));

			Play.Answered(game, "inspire", () => Play.Click(battleUI.button_InspireSilver));
			Assert.Equal(LanguageManager.Instance.GetText(30044), Play.Tip());
			Assert.Equal(5f, boss.attackBouns);
			Assert.Equal("5", battleUI.label_AttackBounsLayer.text);
			int sent = game.Server.RequestCount("inspire");
			Play.Click(battleUI.button_InspireSilver);
			Assert.Equal(LanguageManager.Instance.GetText(30078), Play.Tip());
			Assert.Equal(sent, game.Server.RequestCount("inspire"));
			lock (game.Server.State.Sync)
			{
				BossHandlers.Fighter fighter = game.Server.State.Boss.Fighters.Find(f => f.Player == player);
				Assert.Equal(1, fighter.ReviveNum);
				Assert.Equal(1, fighter.InspireNum);
				Assert.True(fighter.NextAttackTime <= GameState.Now());
				Assert.Equal(0, player.Gold);
				Assert.Equal(1000, player.Silver);
			}
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			EndBoss();
		}
	}

	[Fact]
	public void EliteStageIsHungFromTheHangButtonThenEndedAndItsRewardClaimed()
	{
		int before = game.Exceptions.Count;
		// Level 20 opens the hang; the first chapter passed, its first elite stage won (its FarmPrototype row pays 10
		// silver and 1 will soul a minute).
		GameState.Player player = Play.Player(game);
		lock (game.Server.State.Sync)
		{
			Play.SetLevel(game, player, 20);
			PassFirstElite(player);
			player.VipLevel = 0;
			player.FarmStageId = 0;
			player.FarmedTime = 0;
		}
		Play.EnterMainCity(game, reload: true);
		TheGuaJiUI hangUI = OpenHang(10121);
		Assert.Equal("600/小时", hangUI.LblMoney.text);
		Play.Answered(game, "startFarmHandler", () => Play.Click(hangUI.BtnGuaJi));
		HangModule hang = ModuleManager.Instance.GetModule<HangModule>();
		Assert.True(hang.IsHang);
		Assert.Equal(10121, hang.HangDungeonPid);
		long silver, soul;
		lock (game.Server.State.Sync)
		{
			Assert.Equal(10121, player.FarmStageId);
			// VIP 0 hangs for 8 hours (TheGuaJiUI); two of them have passed.
			Assert.Equal(8 * 3600 * 1000L, player.FarmTime);
			Assert.InRange(player.FarmEndTime - GameState.Now(), 8 * 3600 * 1000L - 60000, 8 * 3600 * 1000L);
			player.FarmEndTime -= 2 * 3600 * 1000L;
			silver = player.Silver;
			soul = player.HeroSoul;
		}

		// Back in the game two hours later: the hang's screen ends it, and its reward waits.
		Play.EnterMainCity(game, reload: true);
		hangUI = OpenHang(10121);
		Assert.True(ModuleManager.Instance.GetModule<HangModule>().IsHang);
		Assert.True(game.RunUntil(() => hangUI.BtnGuaJi.isEnabled, 300));
		Play.Answered(game, "cancelFarmHandler", () => Play.Click(hangUI.BtnGuaJi));
		ShowItemUI rewardUI = Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		hang = ModuleManager.Instance.GetModule<HangModule>();
		Assert.Equal(1200, hang.goodsList[0].num);
		Assert.True(rewardUI.panel_multiReward.gameObject.activeSelf);

		// The double reward asks VIP 3: refused with its message box (offering recharge), nothing sent; then the reward
		// once.
		int sent = game.Server.RequestCount("getFarmReward");
		Play.Click(rewardUI.button_doubleReward);
		MessageBox box = Play.Box();
		Assert.Equal(LanguageManager.Instance.GetText(30222), box.label_Text.text);
		Assert.Equal(sent, game.Server.RequestCount("getFarmReward"));
		Play.Click(box.button_Cancle);
		Play.Answered(game, "getFarmReward", () => Play.Click(rewardUI.button_Reward));
		Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		Assert.Null(hang.goodsList);
		Assert.Equal((silver + 1200).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(silver + 1200, player.Silver);
			Assert.Equal(soul + 120, player.HeroSoul);
			Assert.Equal(0, player.FarmStageId);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// A hang whose time runs out while the player plays: the stage's hang button turns to its reward, which the stand-in
	/// counts for the whole time; at VIP 5 it is claimed three times over for gold by the hour.
	/// </summary>
	[Fact]
	public void HangRunOutWhilePlayingIsClaimedThreeTimesOverForGold()
	{
		int before = game.Exceptions.Count;
		GameState.Player player = Play.Player(game);
		long silver, end;
		lock (game.Server.State.Sync)
		{
			Play.SetLevel(game, player, 20);
			PassFirstElite(player);
			// VIP 5 hangs 12 hours; this hang ends in two seconds. Gold for the triple claim (20 an hour).
			player.VipLevel = 5;
			player.Gold = 240;
			player.FarmStageId = 10121;
			player.FarmTime = 12 * 3600 * 1000L;
			end = player.FarmEndTime = GameState.Now() + 2000;
			player.FarmedTime = 0;
			silver = player.Silver;
		}
		try
		{
			Play.EnterMainCity(game, reload: true);
			HangModule hang = ModuleManager.Instance.GetModule<HangModule>();
			Assert.True(hang.IsHang);
			// It runs out while the chapters' map is open.
			Play.Click(Play.MainUI().button_PVE);
			Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
			// The game's frames run faster than the clock: the client's countdown ends first, the stand-in's time after.
			Assert.True(game.RunUntil(() => hang.isTimeComplete && GameState.Now() > end, 3000), "the hang did not run out");
			Play.Click(Play.MainUI().button_Hang);
			Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
			PVEUICell cell = null;
			Assert.True(game.RunUntil(() => (cell = EliteCell(10121)) != null, 300));
			Assert.Equal("可领取", cell.label_HangTime.text);
			Play.Answered(game, "getFarmHandler", () => Play.Click(cell.button_Hang));
			ShowItemUI rewardUI = Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
			Assert.Equal(12 * 60 * 10, ModuleManager.Instance.GetModule<HangModule>().goodsList[0].num);
			Assert.Equal("240", rewardUI.lable_tripleCost.text);
			Play.Answered(game, "getFarmReward", () => Play.Click(rewardUI.button_tripleReward));
			Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
			lock (game.Server.State.Sync)
			{
				Assert.Equal(silver + 3 * 12 * 60 * 10, player.Silver);
				Assert.Equal(0, player.Gold);
				Assert.Equal(0, player.FarmStageId);
			}
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			lock (game.Server.State.Sync)
				player.VipLevel = 0;
		}
	}

	[Fact]
	public void MonkeyIsRescuedOnHisMountainThenTakenAndHisCloudFromLevel40()
	{
		int before = game.Exceptions.Count;
		// Not rescued yet; level 20 (below the cloud's 40).
		GameState.Player player = Play.Player(game);
		lock (game.Server.State.Sync)
		{
			Play.SetLevel(game, player, 20);
			player.RescueOverTime = 0;
			player.RescueGet = false;
			player.RescueGetCloud = false;
		}
		Play.EnterMainCity(game, reload: true);
		Assert.True(Play.MainUI().button_Monkey.gameObject.activeSelf);
		Assert.False(Play.MainUI().button_MonkeyCloud.gameObject.activeSelf);

		// The mountain: the camera moves to the monkey, then his screen opens; the rescue begins.
		OfficialWelfareResuceMonkeyUI monkeyUI = OpenMountain();
		Assert.True(monkeyUI.button_Rescue.gameObject.activeSelf);
		Play.Answered(game, "resuceMonkey", () => Play.Click(monkeyUI.button_Rescue));
		WuxingshanModule wuxingshan = ModuleManager.Instance.GetModule<WuxingshanModule>();
		Assert.True(wuxingshan.IsRescue());
		Assert.False(monkeyUI.button_Rescue.gameObject.activeSelf);
		Assert.False(monkeyUI.button_PreGet.isEnabled);
		lock (game.Server.State.Sync)
		{
			Assert.InRange(player.RescueOverTime - GameState.Now(), BossHandlers.RescueMilliseconds - 60000, BossHandlers.RescueMilliseconds);
			// The rescue's time has run out.
			player.RescueOverTime = GameState.Now() - 1000;
		}

		// Back on the mountain after it: the monkey is taken, breaks free, and his card leads back to the main city.
		Play.EnterMainCity(game, reload: true);
		monkeyUI = OpenMountain();
		Assert.True(monkeyUI.button_PreGet.isEnabled);
		Play.Answered(game, "resuceMonkey", () => Play.Click(monkeyUI.button_PreGet));
		wuxingshan = ModuleManager.Instance.GetModule<WuxingshanModule>();
		Assert.True(wuxingshan.IsGet());
		Assert.Contains(ModuleManager.Instance.GetModule<HeroModule>().GetHeroList(), h => h.TemplateId == BossHandlers.Monkey);
		Assert.True(game.RunUntil(() => monkeyUI.button_Get.gameObject.activeSelf, 600), "no card");
		Play.Click(monkeyUI.button_Get);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && Play.MainUI() != null && Play.MainUI().State == EnumObjectState.Ready, 1200));
		MainUI mainUI = Play.MainUI();
		Assert.False(mainUI.button_Monkey.gameObject.activeSelf);
		Assert.True(mainUI.button_MonkeyCloud.gameObject.activeSelf);

		// His cloud below level 40: its screen tells the level and only closes, nothing sent.
		int sent = game.Server.RequestCount("resuceMonkey");
		Play.Click(mainUI.button_MonkeyCloud);
		OfficialWelfareJinDouYunUI cloudUI = Play.Screen<OfficialWelfareJinDouYunUI>(game, EnumUIType.theOfficialWelfareJinDouYunUI);
		Assert.True(cloudUI.panel_LevelTips.gameObject.activeSelf);
		Assert.False(cloudUI.button_Get.gameObject.activeSelf);
		Play.Click(cloudUI.button_Confire);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<OfficialWelfareJinDouYunUI>(EnumUIType.theOfficialWelfareJinDouYunUI) == null, 300));
		Assert.Equal(sent, game.Server.RequestCount("resuceMonkey"));

		// At level 40 the cloud is taken.
		Play.SetLevel(game, player, 40);
		mainUI = null;
		Play.EnterMainCity(game, reload: true);
		Play.Click(Play.MainUI().button_MonkeyCloud);
		cloudUI = Play.Screen<OfficialWelfareJinDouYunUI>(game, EnumUIType.theOfficialWelfareJinDouYunUI);
		Play.Answered(game, "resuceMonkey", () => Play.Click(cloudUI.button_Get));
		Assert.True(ModuleManager.Instance.GetModule<WuxingshanModule>().IsGetCloud());
		Assert.False(Play.MainUI().button_MonkeyCloud.gameObject.activeSelf);
		lock (game.Server.State.Sync)
		{
			Assert.True(player.RescueGet);
			Assert.True(player.RescueGetCloud);
			Assert.Contains(player.Heroes, h => h.TemplateId == BossHandlers.Monkey);
			Assert.Contains(player.Treasures, t => t.TemplateId == BossHandlers.Cloud);
			Play.SetLevel(game, player, 1);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	#region Helpers
	/// <summary>
	/// MainUI's campaign button (Xiuxing) and the boss cell of CampaignUI: the boss's screen its answer opens.
	/// </summary>
	private T OpenBoss<T>(EnumUIType type) where T : BaseUI
	{
		Play.Click(Play.MainUI().button_Xiuxing);
		CampaignUI campaign = Play.Screen<CampaignUI>(game, EnumUIType.theCampaignUI);
		Play.Answered(game, "getBossInfo", () => Play.Click(campaign.panel_List.GetComponentsInChildren<CampaignUICell>()[(int)CampaignType.CampaignType_Boss]));
		return Play.Screen<T>(game, type);
	}

	/// <summary>
	/// The first chapter's stages won with one star, its first elite stage won and the second open, as fights leave them.
	/// </summary>
	private static void PassFirstElite(GameState.Player player)
	{
		player.Stages.Clear();
		for (int stage = 10101; stage <= 10103; stage++)
			player.Stages[stage] = new CampaignHandlers.Stage { StarLevel = 1 };
		player.Chapters[10111].ActPoint = 3;
		player.EliteStages = new SortedSet<int> { 10121, 10122 };
		player.MaxEliteId = 10121;
	}

	/// <summary>
	/// MainUI's hang button (the elite tab of PVEUI) and the elite stage's hang button: its hang screen.
	/// </summary>
	private TheGuaJiUI OpenHang(int eliteId)
	{
		Play.Click(Play.MainUI().button_Hang);
		Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		PVEUICell cell = null;
		Assert.True(game.RunUntil(() => (cell = EliteCell(eliteId)) != null, 300), "no elite stage " + eliteId);
		Assert.True(cell.button_Hang.gameObject.activeSelf);
		Play.Click(cell.button_Hang);
		return Play.Screen<TheGuaJiUI>(game, EnumUIType.theGuaJiFuBenUI);
	}

	private static PVEUICell EliteCell(int eliteId)
	{
		string name = PrototypeManager.Instance.GetPrototype<DungeonElitePrototype>(eliteId).Name;
		return Array.Find(UIManager.Instance.GetUI<PVEUI>(EnumUIType.thePVEUI).panel_FuBenList.GetComponentsInChildren<PVEUICell>(),
			c => c.panel_Elite.activeSelf && c.label_EliteName.text == name);
	}

	/// <summary>
	/// MainUI's monkey button: the mountain's scene, its camera's move, then the monkey's screen.
	/// </summary>
	private OfficialWelfareResuceMonkeyUI OpenMountain()
	{
		Play.Click(Play.MainUI().button_Monkey);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is WuXingShanScene, 1200), "the mountain did not load");
		return Play.Screen<OfficialWelfareResuceMonkeyUI>(game, EnumUIType.theOfficialWelfareResuceMonkeyUI);
	}

	/// <summary>
	/// The player leaves the boss's battle screen (its back button), whose look at the boss every 3 seconds stops, and its
	/// last look is answered; the boss waits for its next daily start again, nobody having fought it (the top ten ranks
	/// nobody by damage).
	/// </summary>
	private void EndBoss()
	{
		BossBattleUI battleUI = UIManager.Instance.GetUI<BossBattleUI>(EnumUIType.theBossBattleUI);
		if (battleUI != null && Game.Instance.CurrentScene is MainScene)
		{
			Play.Click(battleUI.button_Back);
			Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<BossBattleUI>(EnumUIType.theBossBattleUI) == null, 600));
			game.RunUntil(() => false, 60);
		}
		lock (game.Server.State.Sync)
			game.Server.State.Boss.Schedule(BossHandlers.NextStart(GameState.Now()));
	}
	#endregion
}
