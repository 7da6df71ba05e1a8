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

			// An attack: the boss's battle, skipped to its end, back to the battle screen with the damage dealt.
			Play.Answered(game, "challengeBoss", () =>
			{
				Play.Click(battleUI.button_Attack);
				Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is BossScene, 1200), "the battle did not load");
			});
			SkipToTheEnd((BattleScene)Game.Instance.CurrentScene);
			battleUI = Play.Screen<BossBattleUI>(game, EnumUIType.theBossBattleUI);
			Assert.True(Game.Instance.CurrentScene is MainScene);
			boss = ModuleManager.Instance.GetModule<BossModule>();
			long damage = boss.bossUnLockData.damage;
			Assert.True(damage > 0);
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
	/// Lets the battle play its first action, then skips to its end as the user does (BattleUI's fast end).
	/// </summary>
	private void SkipToTheEnd(BattleScene battle)
	{
		Assert.True(game.RunUntil(() => battle.CurrentActionSprite != null && battle.CurrentActionSprite.currentMethod != null, 3000), "no action played");
		Play.Click(UIManager.Instance.GetUI<BattleUI>(EnumUIType.theBattleUI).button_Login);
	}

	/// <summary>
	/// The boss waits for its next daily start again, nobody having fought it (the top ten ranks nobody by damage).
	/// </summary>
	private void EndBoss()
	{
		lock (game.Server.State.Sync)
			game.Server.State.Boss.Schedule(BossHandlers.NextStart(GameState.Now()));
	}
	#endregion
}
