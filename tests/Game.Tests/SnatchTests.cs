using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using StandIn = GameServerStandIn;

/// <summary>
/// Snatching treasure shards as a player does it from the main city (MainUI's button_Xiuxing, CampaignUI's snatch
/// cell): the treasures and their shards (SnatchUI), a shard's screen (TreasureDebrisSnatchUI), its opponents
/// (TreasureSnatchUI), the fight (SnatchEffectUI, the snatch battle) and its result (SnatchWinUI), composing the
/// treasure, the continuous snatch, avoiding war (AvoidWarUI) and the new player's guided snatch.
/// </summary>
[Collection("Game")]
public class SnatchTests
{
	// The treasure the tables compose of two shards, both default shards (TalismanComposePrototype isDefult).
	private const int Treasure = 10160104;
	private const int ShardA = 10230003;
	private const int ShardB = 10230004;

	private readonly StartedGame game;

	public SnatchTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void ShardIsSnatchedFromTheRobotAndTheTreasureComposed()
	{
		int before = game.Exceptions.Count;
		// Level 10 opens the snatch; the player holds the treasure's first shard and full energy.
		StandIn.GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, 10);
		lock (game.Server.State.Sync)
		{
			player.TreasureShards[ShardA] = 1;
			player.TreasureShards.Remove(ShardB);
			player.Treasures.RemoveAll(t => t.TemplateId == Treasure);
			player.Energy = player.MaxEnergy;
		}
		Play.EnterMainCity(game, reload: true);
		SnatchUI snatchUI = OpenSnatch();

		// Composing with the second shard missing: refused with its tip, nothing sent.
		int composed = game.Server.RequestCount("TalismanShardCompose");
		Play.Click(snatchUI.button_Compound);
		Assert.Equal(LanguageManager.Instance.GetText(1000805), Play.Tip());
		Assert.Equal(composed, game.Server.RequestCount("TalismanShardCompose"));

		long silver;
		lock (game.Server.State.Sync)
			silver = player.Silver;
		// The robot's shard: the fight won, the shard taken (the row's chance is 100), the fight's silver (100 a level)
		// and experience (2 a level), and the drawn card's silver.
		SnatchWinUI win = Snatch(ShardB);
		Assert.True(win.panel_AlreadySnagged.gameObject.activeSelf);
		Assert.Equal("1000", win.lable_SilverCoin.text);
		Assert.Equal("20", win.lable_Exp.text);
		SnatchModule snatch = ModuleManager.Instance.GetModule<SnatchModule>();
		Assert.Equal(1, snatch.GetTreasureDebrisDict(Treasure)[ShardB].DebrisNum);
		Assert.Equal(1, snatch.GetTreasureDebrisDict(Treasure)[ShardA].DebrisNum);
		Assert.Equal((player.MaxEnergy - 2).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
		Play.Click(win.reward[1].button_Select);
		Assert.True(game.RunUntil(() => win.button_Confirm.isEnabled, 600), "the card was not drawn");
		Assert.Equal("1000", win.reward[1].label_ItemNum.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(1, player.TreasureShards[ShardB]);
			Assert.Equal(player.MaxEnergy - 2, player.Energy);
			Assert.Equal(silver + 2000, player.Silver);
		}

		// The fight replayed from the result screen, skipped to its end, back to the snatch screen.
		BattleDataManager battles = ModuleManager.Instance.GetModule<BattleDataManager>();
		Assert.Equal(EnumBattleType.PVP_SNATCH, battles.LastBattleType);
		Assert.True(battles.LastBattleIsWin);
		Play.Click(win.button_PlayBack);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is PlayBackScene, 1200), "the replay did not load");
		SkipToTheEnd((BattleScene)Game.Instance.CurrentScene);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene, 3000), "the replay did not end");
		snatchUI = Play.Screen<SnatchUI>(game, EnumUIType.theSnatchUI);

		// Both shards composed into the treasure.
		Play.Answered(game, "TalismanShardCompose", () => Play.Click(snatchUI.button_Compound));
		Play.Screen<TreasureNoFetterInfoUI>(game, EnumUIType.theNoFetterTreasureInfoUI);
		snatch = ModuleManager.Instance.GetModule<SnatchModule>();
		Assert.Equal(0, snatch.GetTreasureDebrisNum(Treasure));
		Assert.Contains(ModuleManager.Instance.GetModule<BagModule>().GetTreasureList(), t => t.talismanPrototype.PrototypeId == Treasure);
		lock (game.Server.State.Sync)
		{
			Assert.False(player.TreasureShards.ContainsKey(ShardA));
			Assert.False(player.TreasureShards.ContainsKey(ShardB));
			Assert.Single(player.Treasures, t => t.TemplateId == Treasure);
		}
		Assert.Equal(before, game.Exceptions.Count);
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
	/// Opens SnatchUI from the main city (button_Xiuxing, CampaignUI's snatch cell) and waits for its shards.
	/// </summary>
	private SnatchUI OpenSnatch()
	{
		Play.Click(Play.MainUI().button_Xiuxing);
		CampaignUI campaign = Play.Screen<CampaignUI>(game, EnumUIType.theCampaignUI);
		SnatchUI snatchUI = null;
		Play.Answered(game, "getTalismanShardList", () =>
		{
			Play.Click(() => Array.Find(campaign.GetComponentsInChildren<CampaignUICell>(), c => true));
			snatchUI = Play.Screen<SnatchUI>(game, EnumUIType.theSnatchUI);
		});
		return snatchUI;
	}

	/// <summary>
	/// The shard's cell in SnatchUI (the ring of the treasure shown).
	/// </summary>
	private GoodsCell ShardCell(SnatchUI snatchUI, int shardId)
	{
		GoodsCell cell = null;
		Assert.True(game.RunUntil(() => (cell = Array.Find(snatchUI.GetComponentsInChildren<GoodsCell>(), c => c.Id == shardId)) != null, 600),
			"no cell of shard " + shardId);
		return cell;
	}

	/// <summary>
	/// Snatches the shard from the robot: its cell, the shard's screen, the opponents, the fight, the result screen.
	/// </summary>
	private SnatchWinUI Snatch(int shardId)
	{
		SnatchUI snatchUI = UIManager.Instance.GetUI<SnatchUI>(EnumUIType.theSnatchUI);
		Play.Click(ShardCell(snatchUI, shardId).button_Self);
		TreasureDebrisSnatchUI debris = Play.Screen<TreasureDebrisSnatchUI>(game, EnumUIType.theTreasureDebrisSnatchUI);
		Play.Answered(game, "PlunderTalisman", () => Play.Click(debris.button_Snatch));
		TreasureSnatchUI opponents = Play.Screen<TreasureSnatchUI>(game, EnumUIType.theTreasureSnatchUI);
		TreasureSnatchHeroCell robot = null;
		Assert.True(game.RunUntil(() => (robot = Array.Find(opponents.GetComponentsInChildren<TreasureSnatchHeroCell>(),
			c => c.panel_SnatchSeries.activeSelf)) != null, 600), "no robot listed");
		Play.Answered(game, "DoPlunderTalisman", () => Play.Click(robot.button_SnatchOne));
		return Play.Screen<SnatchWinUI>(game, EnumUIType.thePlunderInfoWinUI);
	}
}
