using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using StandIn = GameServerStandIn;

/// <summary>
/// Snatching treasure shards as a player does it from the main city (MainUI's button_Xiuxing, CampaignUI's snatch
/// cell): the treasures and their shards (SnatchUI), a shard's screen (TreasureDebrisSnatchUI), its opponents
/// (TreasureSnatchUI), the fight (SnatchEffectUI, the snatch battle) and its result (SnatchWinUI), composing the
/// treasure, the continuous snatch, avoiding war (AvoidWarUI) and the new player's guided snatch. The tests play
/// characters of their own: the snatch opens at level 10, and what a snatch leaves (a level, a treasure, VIP) would
/// change what the shared player's tests count on.
/// </summary>
[Collection("Game")]
public class SnatchTests
{
	// The treasure the tables compose of two shards, both default shards (TalismanComposePrototype isDefult).
	private const int Treasure = 10160104;
	private const int ShardA = 10230003;
	private const int ShardB = 10230004;
	// The mount (TalismanPrototype part 1000106) of shard 10230017.
	private const int Mount = 10160102;
	// The avoid-war prop (BasePropertyPrototype 1000128) and the time one purchase gives (AvoidWarUI's tip: 4 hours).
	private const int AvoidWarProp = 101728;
	private const long Hours4 = 4 * 3600000L;

	private readonly StartedGame game;

	public SnatchTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void ShardIsSnatchedFromTheRobotAndTheTreasureComposed()
	{
		int before = game.Exceptions.Count;
		// Level 10 opens the snatch; the player holds the treasure's first shard and a shard of each of twelve more
		// treasures and of the mount (TalismanComposePrototype 10230005-10230017): thirteen treasures, whose last cells
		// still come when the next tap counts (0.3 s after the last).
		StandIn.GameState.Player player = Play.Player(game, "snatchCompose");
		Play.SetLevel(game, player, 10);
		lock (game.Server.State.Sync)
		{
			player.TreasureShards[ShardA] = 1;
			for (int shard = 10230005; shard <= 10230017; shard++)
				player.TreasureShards[shard] = 1;
		}
		Play.EnterMainCity(game, "snatchCompose", reload: true);
		SnatchUI snatchUI = OpenSnatch();

		// The mount tab clicked while the treasure tab's cells past the fourth are still being added (one a frame after
		// 0.1 s): it lists the mount alone, none of the treasures' cells; then back to the treasures.
		Play.Click(snatchUI.checkbox_Mount);
		game.RunUntil(() => false, 20);
		Assert.Equal(new[] { Mount }, Array.ConvertAll(snatchUI.panle_TalismanCellList.GetComponentsInChildren<GoodsCell>(), c => c.Id));
		Play.Click(snatchUI.checkbox_Talisman);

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
		Play.Answered(game, "getTalismanShardList", () =>
		{
			Play.SkipToTheEnd(game, (BattleScene)Game.Instance.CurrentScene);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene, 3000), "the replay did not end");
		});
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

	[Fact]
	public void ContinuousSnatchFightsTheRobotUntilTheShardIsTakenOrTheEnergyRunsShort()
	{
		int before = game.Exceptions.Count;
		// Level 15 and VIP 3 (the test's own setting, as a paid purchase would leave it) open the continuous snatch;
		// energy for four fights and a half (a new character's energy is just refilled).
		StandIn.GameState.Player player = Play.Player(game, "snatchTen");
		Play.SetLevel(game, player, 15);
		long silver;
		lock (game.Server.State.Sync)
		{
			player.VipLevel = 3;
			player.Energy = 9;
			silver = player.Silver;
		}
		Play.EnterMainCity(game, "snatchTen", reload: true);
		SnatchModule snatch = ModuleManager.Instance.GetModule<SnatchModule>();

		// The second shard (the robot's chance 100): taken at the first fight; its screen leads back to the treasures.
		TreasureSnatchUI opponents = Opponents(OpenSnatch(), ShardB);
		Play.Answered(game, "ContinuesPlunder", () => Play.Click(RobotCell(opponents).button_SnatchTen));
		SnatchTenTimePreviewUI preview = Play.Screen<SnatchTenTimePreviewUI>(game, EnumUIType.theSnatchTenTimePreviewUI);
		Assert.Equal("1", preview.lable_SnatchNum.text);
		Assert.Equal(ShardB, snatch.finalTenTimeRewardList[0].Pid);
		Assert.Equal(1, snatch.GetTreasureDebrisDict(Treasure)[ShardB].DebrisNum);
		Play.Click(preview.button_Extracting);
		Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		SnatchUI snatchUI = Play.Screen<SnatchUI>(game, EnumUIType.theSnatchUI);

		// The first shard (the robot's chance 0): fought until the energy is short, three fights, nothing taken.
		opponents = Opponents(snatchUI, ShardA);
		Play.Answered(game, "ContinuesPlunder", () => Play.Click(RobotCell(opponents).button_SnatchTen));
		preview = Play.Screen<SnatchTenTimePreviewUI>(game, EnumUIType.theSnatchTenTimePreviewUI);
		Assert.Equal("3", preview.lable_SnatchNum.text);
		Assert.Equal(LanguageManager.Instance.GetText(1000758), preview.lable_Desc.text);
		Assert.Empty(snatch.finalTenTimeRewardList);
		Assert.Equal(new[] { 3 * 1500, 3 * 30 }, snatch.tenTimesPlunderInfoList.ConvertAll(g => g.Num).ToArray());
		Assert.Equal(0, snatch.GetTreasureDebrisDict(Treasure)[ShardA].DebrisNum);
		Assert.Equal("1", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(1, player.Energy);
			Assert.Equal(silver + 4 * 1500, player.Silver);
			Assert.Equal(1, player.TreasureShards[ShardB]);
			Assert.False(player.TreasureShards.ContainsKey(ShardA));
		}
		Play.Click(preview.button_Extracting);
		Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);

		// Another go with one energy left: the screen to buy energy instead, nothing sent.
		int sent = game.Server.RequestCount("ContinuesPlunder");
		Play.Click(RobotCell(opponents).button_SnatchTen);
		Play.Screen<PVEBuyVitalityUI>(game, EnumUIType.thePVEBuyVitalityUI);
		Assert.Equal(sent, game.Server.RequestCount("ContinuesPlunder"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void AvoidingWarKeepsSnatchersAwayUntilItEnds()
	{
		int before = game.Exceptions.Count;
		// The defender holds the second shard, one avoid-war prop and 20 gold (the test's own setting, as a paid purchase
		// would leave it); the snatcher, stronger, has avoid-war time of its own (a purchase of an earlier day).
		StandIn.GameState.Player defender = Play.Player(game, "snatchB");
		StandIn.GameState.Player snatcher = Play.Player(game, "snatchA");
		Play.SetLevel(game, defender, 10);
		Play.SetLevel(game, snatcher, 15);
		lock (game.Server.State.Sync)
		{
			defender.TreasureShards[ShardB] = 1;
			defender.Items[AvoidWarProp] = 1;
			defender.Gold = 20;
			snatcher.AvoidWarEndTime = StandIn.GameState.Now() + 3600000;
		}

		// The defender buys four hours with the prop, then, the prop used up, four more with gold.
		Play.EnterMainCity(game, "snatchB", reload: true);
		SnatchUI snatchUI = OpenSnatch();
		Assert.Equal("1", snatchUI.lable_AvoidwarNum.text);
		long start = StandIn.GameState.Now();
		AvoidWarUI avoidWar = OpenAvoidWar(snatchUI);
		Play.Answered(game, "addRefuseBattleHandler", () => Play.Click(avoidWar.button_AvoidWar));
		Assert.Equal(LanguageManager.Instance.GetText(30167), Play.Tip());
		Assert.Equal("0", snatchUI.lable_AvoidwarNum.text);
		Assert.True(game.RunUntil(() => snatchUI.lable_AvoidwarTime.gameObject.activeSelf, 200), "no avoid-war time shown");
		lock (game.Server.State.Sync)
		{
			Assert.False(defender.Items.ContainsKey(AvoidWarProp));
			Assert.InRange(defender.AvoidWarEndTime, start + Hours4, StandIn.GameState.Now() + Hours4);
		}
		avoidWar = OpenAvoidWar(snatchUI);
		int bought = game.Server.RequestCount("addRefuseBattleHandler");
		Play.Click(avoidWar.button_AvoidWar);
		Assert.Equal(LanguageManager.Instance.GetText(41001), Play.Tip());
		Assert.Equal(bought, game.Server.RequestCount("addRefuseBattleHandler"));
		Play.Answered(game, "addRefuseBattleHandler", () => Play.Click(avoidWar.button_GoldAvoidWar));
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		long end;
		lock (game.Server.State.Sync)
		{
			end = defender.AvoidWarEndTime;
			Assert.InRange(end, start + 2 * Hours4, StandIn.GameState.Now() + 2 * Hours4);
			Assert.Equal(0, defender.Gold);
		}

		// The snatcher finds only the robot holding the shard while the defender avoids war.
		Play.EnterMainCity(game, "snatchA", reload: true);
		snatchUI = OpenSnatch();
		Assert.True(game.RunUntil(() => snatchUI.lable_AvoidwarTime.gameObject.activeSelf, 200), "no avoid-war time shown");
		string defenderId = StandIn.SocialHandlers.PlayerId(defender);
		TreasureSnatchUI opponents = null;
		Dictionary<string, object> listed = Play.Answered(game, "PlunderTalisman", () => opponents = Opponents(snatchUI, ShardB));
		Assert.DoesNotContain(Listed(listed), id => id == defenderId);
		RobotCell(opponents);

		// Its time over, the defender is listed; it buys again meanwhile (on its own device): the snatch is refused.
		lock (game.Server.State.Sync)
			defender.AvoidWarEndTime = StandIn.GameState.Now() - 1;
		listed = Play.Answered(game, "PlunderTalisman", () => Play.Click(opponents.button_Refresh));
		Assert.Contains(Listed(listed), id => id == defenderId);
		opponents = Play.Screen<TreasureSnatchUI>(game, EnumUIType.theTreasureSnatchUI);
		TreasureSnatchHeroCell defenderCell = OpponentCell(opponents, c => c.lable_Name.text == defender.NickName);
		Assert.True(defenderCell.panel_SnatchNomal.activeSelf);
		lock (game.Server.State.Sync)
			defender.AvoidWarEndTime = end;
		int fights = game.Server.RequestCount("getPkInfo");
		int checks = game.Server.RequestCount("checkCanPlunder");
		DateTime serverTime = GameTimeManager.Instance.getDateTime(GameTimeManager.Instance.getServerTimeMilliSecond());
		Play.Click(defenderCell.button_Snatch);
		if (serverTime.Hour <= 9)
		{
			// No player is snatched from before ten o'clock (server time): refused with its tip, nothing sent.
			Assert.Equal(LanguageManager.Instance.GetText(30210), Play.Tip());
			Assert.Equal(checks, game.Server.RequestCount("checkCanPlunder"));
			Assert.Equal(before, game.Exceptions.Count);
			return;
		}
		// Snatching from a player ends one's own avoid-war time: the snatcher confirms.
		Assert.Equal(LanguageManager.Instance.GetText(1000751), Play.Tip());
		Dictionary<string, object> check = Play.Answered(game, "checkCanPlunder", () => Play.Click(Play.Box().button_Confire));
		Assert.Equal(20114L, check["code"]);
		Assert.Equal(LanguageManager.Instance.GetText(20114), Play.Tip());
		Assert.Equal(fights, game.Server.RequestCount("getPkInfo"));

		// The defender's time over again (the box's button lists the opponents anew): the shard is fought for, the
		// defender gets the fight's report by mail, the snatcher's own avoid-war time ends.
		lock (game.Server.State.Sync)
			defender.AvoidWarEndTime = StandIn.GameState.Now() - 1;
		Play.Answered(game, "PlunderTalisman", () => Play.Click(Play.Box().button_ConfireCenter));
		opponents = Play.Screen<TreasureSnatchUI>(game, EnumUIType.theTreasureSnatchUI);
		Play.Click(() => OpponentCell(opponents, c => c.lable_Name.text == defender.NickName).button_Snatch);
		Dictionary<string, object> result = Play.Answered(game, "DoPlunderTalisman", () => Play.Click(Play.Box().button_Confire));
		Assert.Equal(-1L, result["effectEndTime"]);
		Play.Screen<SnatchWinUI>(game, EnumUIType.thePlunderInfoWinUI);
		Assert.Equal(-1, ModuleManager.Instance.GetModule<PlayerEffectModule>().AvoidWarCountDownId);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(0, snatcher.AvoidWarEndTime);
			Assert.Equal(1, snatcher.TreasureShards[ShardB]);
			Assert.False(defender.TreasureShards.ContainsKey(ShardB));
			StandIn.SocialHandlers.Mail report = defender.Mails.Find(m => m.MailType == StandIn.SocialHandlers.MailFightReport);
			Assert.Equal(StandIn.SocialHandlers.PlayerId(snatcher), report.SendPlayerId);
			Assert.EndsWith("$1", game.Server.State.BattleReports[report.ReportId]);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void NewPlayersGuidedSnatchTakesTheShardFromTheRobot()
	{
		int before = game.Exceptions.Count;
		// A new player at the guide's snatch step (TutorialPrototype 10743), level 10 (the snatch opens).
		string account = "snatchNew" + Guid.NewGuid().ToString("N").Substring(0, 8);
		StandIn.GameState.Player player = Play.Player(game, account);
		Play.SetLevel(game, player, 10);
		lock (game.Server.State.Sync)
		{
			player.GuideFinality = false;
			player.GuideProperId = 10743;
			player.GuideTriggerId = "1013915";
		}
		Play.EnterMainCity(game, account, reload: true);
		NewbieGuideModule guide = ModuleManager.Instance.GetModule<NewbieGuideModule>();
		Assert.Equal(NewbieGuideType.NewbieGuide_Snatch, guide.GetNewbieType());
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<NewbieGuideUI>(EnumUIType.theNewbieGuideUI) != null, 600), "no guide mask");

		// The guide's opponent: the robot alone.
		int plundered = game.Server.RequestCount("PlunderTalisman");
		TreasureSnatchUI opponents = Opponents(OpenSnatch(), ShardB, "NewPlayerPlunderTalisman");
		Assert.Equal(plundered, game.Server.RequestCount("PlunderTalisman"));
		TreasureSnatchHeroCell robot = RobotCell(opponents);

		// Ten snatches at once wait for level 15 and VIP 3: refused with its tip, nothing sent.
		int continued = game.Server.RequestCount("ContinuesPlunder");
		Play.Click(robot.button_SnatchTen);
		Assert.Equal(LanguageManager.Instance.GetText(30177), Play.Tip());
		Assert.Equal(continued, game.Server.RequestCount("ContinuesPlunder"));

		// The guided fight takes the shard; the guide ends with the result.
		int fought = game.Server.RequestCount("DoPlunderTalisman");
		using (Heard saved = Heard.Listen("saveNewPlayerState"))
		{
			Play.Answered(game, "NewPlayerPlunderShard", () => Play.Click(robot.button_SnatchOne));
			SnatchWinUI win = Play.Screen<SnatchWinUI>(game, EnumUIType.thePlunderInfoWinUI);
			Assert.True(win.panel_AlreadySnagged.gameObject.activeSelf);
			Assert.True(game.RunUntil(() => saved.Count == 1, 600), "the guide's end was not saved");
		}
		Assert.Equal(fought, game.Server.RequestCount("DoPlunderTalisman"));
		Assert.True(guide.isFinality);
		Assert.Equal(NewbieGuideState.NewbieGuide_End, Game.Instance.GuideScene.guidState);
		Assert.Equal(1, ModuleManager.Instance.GetModule<SnatchModule>().GetTreasureDebrisDict(Treasure)[ShardB].DebrisNum);
		lock (game.Server.State.Sync)
		{
			Assert.True(player.GuideFinality);
			Assert.Equal("0", player.GuideTriggerId);
			Assert.Equal(1, player.TreasureShards[ShardB]);
			Assert.Equal(StandIn.GameState.StartEnergy - 2, player.Energy);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// A won fight that did not take the shard (the first shard: the robot's chance 0) offers another go from its
	/// result screen, which fights again at once; the energy spent on each.
	/// </summary>
	[Fact]
	public void WinWithoutTheShardIsFoughtAgainFromTheResultScreen()
	{
		int before = game.Exceptions.Count;
		StandIn.GameState.Player player = Play.Player(game, "snatchAgain");
		Play.SetLevel(game, player, 10);
		Play.EnterMainCity(game, "snatchAgain", reload: true);
		OpenSnatch();
		SnatchWinUI win = Snatch(ShardA);
		Assert.True(win.panel_NoSnagged.gameObject.activeSelf);
		Assert.False(win.panel_AlreadySnagged.gameObject.activeSelf);
		Play.Click(win.reward[0].button_Select);
		Assert.True(game.RunUntil(() => win.button_AgainSnagged.isEnabled, 600), "the card was not drawn");
		Play.Answered(game, "DoPlunderTalisman", () => Play.Click(win.button_AgainSnagged));
		win = Play.Screen<SnatchWinUI>(game, EnumUIType.thePlunderInfoWinUI);
		Assert.True(win.panel_NoSnagged.gameObject.activeSelf);
		Assert.Equal(0, ModuleManager.Instance.GetModule<SnatchModule>().GetTreasureDebrisDict(Treasure)[ShardA].DebrisNum);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(player.MaxEnergy - 4, player.Energy);
			Assert.False(player.TreasureShards.ContainsKey(ShardA));
		}
		Assert.Equal(before, game.Exceptions.Count);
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
			// The first cell is the snatch's (CampaignType_Snatch).
			Play.Click(() => campaign.GetComponentsInChildren<CampaignUICell>()[0]);
			snatchUI = Play.Screen<SnatchUI>(game, EnumUIType.theSnatchUI);
		});
		return snatchUI;
	}

	/// <summary>
	/// The plunderIDs of a PlunderTalisman answer.
	/// </summary>
	private static List<string> Listed(Dictionary<string, object> answer)
	{
		return ((List<object>)answer["plunderList"]).ConvertAll(p => (string)((Dictionary<string, object>)p)["plunderID"]);
	}

	private AvoidWarUI OpenAvoidWar(SnatchUI snatchUI)
	{
		Play.Click(snatchUI.button_Avoidwar);
		return Play.Screen<AvoidWarUI>(game, EnumUIType.theAvoidWarUI);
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
	/// The shard's opponents: its cell in SnatchUI, the shard's screen, its snatch button.
	/// </summary>
	private TreasureSnatchUI Opponents(SnatchUI snatchUI, int shardId, string request = "PlunderTalisman")
	{
		Play.Click(ShardCell(snatchUI, shardId).button_Self);
		TreasureDebrisSnatchUI debris = Play.Screen<TreasureDebrisSnatchUI>(game, EnumUIType.theTreasureDebrisSnatchUI);
		Play.Answered(game, request, () => Play.Click(debris.button_Snatch));
		return Play.Screen<TreasureSnatchUI>(game, EnumUIType.theTreasureSnatchUI);
	}

	/// <summary>
	/// The row of an opponent in TreasureSnatchUI, once listed: the robot's shows the continuous snatch (its series panel).
	/// </summary>
	private TreasureSnatchHeroCell OpponentCell(TreasureSnatchUI opponents, Predicate<TreasureSnatchHeroCell> which)
	{
		TreasureSnatchHeroCell cell = null;
		Assert.True(game.RunUntil(() => (cell = Array.Find(opponents.GetComponentsInChildren<TreasureSnatchHeroCell>(), which)) != null, 600),
			"no such opponent listed");
		return cell;
	}

	private TreasureSnatchHeroCell RobotCell(TreasureSnatchUI opponents)
	{
		return OpponentCell(opponents, c => c.panel_SnatchSeries.activeSelf);
	}

	/// <summary>
	/// Snatches the shard from the robot: its cell, the shard's screen, the opponents, the fight, the result screen.
	/// </summary>
	private SnatchWinUI Snatch(int shardId)
	{
		TreasureSnatchUI opponents = Opponents(UIManager.Instance.GetUI<SnatchUI>(EnumUIType.theSnatchUI), shardId);
		Play.Answered(game, "DoPlunderTalisman", () => Play.Click(RobotCell(opponents).button_SnatchOne));
		return Play.Screen<SnatchWinUI>(game, EnumUIType.thePlunderInfoWinUI);
	}
}
