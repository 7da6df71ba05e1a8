using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// The arena and the tournament, entered from the main city's campaign screen as a user does, the shared player
/// against players of this file's own.
/// </summary>
[Collection("Game")]
public class ArenaTests
{
	private readonly StartedGame game;

	public ArenaTests(StartedGame game)
	{
		this.game = game;
	}

	/// <summary>
	/// The arena: the opponents around the player's rank, a fight against the rank above won (the battle skipped to
	/// its end, a card taken), the ranks swapped and the rank's reward kept; the board, a line-up seen from it; the
	/// shop's goods bought with the prestige won, a dearer one refused with its tip.
	/// </summary>
	[Fact]
	public void ArenaFightTheRankAboveSeeTheBoardAndBuyInTheShop()
	{
		int before = game.Exceptions.Count;
		GameState.Player first = Play.Player(game, "arenaFirst");
		GameState.Player rival = Play.Player(game, "arenaRival");
		GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, 30);
		int items, pills;
		long silver;
		lock (game.Server.State.Sync)
		{
			// The rival second on the ladder, the player third; full energy, 40 prestige.
			List<GameState.Player> ladder = game.Server.State.ArenaLadder;
			ladder.Remove(first);
			ladder.Remove(rival);
			ladder.Remove(player);
			ladder.InsertRange(0, new[] { first, rival, player });
			player.Energy = player.MaxEnergy;
			player.Reputation = 40;
			player.ArenaBuys.Clear();
			player.ArenaDayBuys.Clear();
			player.Items.TryGetValue(10170001, out items);
			player.Items.TryGetValue(10170002, out pills);
			silver = player.Silver;
		}
		Play.EnterMainCity(game, reload: true);
		ArenaModule arena = ModuleManager.Instance.GetModule<ArenaModule>();
		ArenaUI arenaUI = OpenArena();
		Assert.Equal(3, arena.ranking);
		Assert.Equal(new[] { "arenaFirst", "arenaRival", "player1" }, Names(arena.GetCompetitiveList(), 3));
		// The lucky ranks of the coming round (the data load's), the richest first.
		Play.Click(arenaUI.button_GoodLuckRanking);
		ArenaLuckyRankingUI lucky = Play.Screen<ArenaLuckyRankingUI>(game, EnumUIType.theLuckyRankingUI);
		Assert.Equal(new[] { "3", "50" }, new[] { lucky.Curtime[0].lable_Ranking.text, lucky.Curtime[0].lable_Reward.text });
		Play.Click(lucky.button_Close);

		// Challenge the rival: the battle, skipped to its end, is won.
		string rivalId = SocialHandlers.PlayerId(rival);
		ArenaScene battle = Challenge(arenaUI, rivalId);
		Play.SkipToTheEnd(game, battle);
		Assert.True(battle.IsVictory);
		SnatchWinUI win = Play.Screen<SnatchWinUI>(game, EnumUIType.thePlunderInfoWinUI);
		Assert.Equal("arenaRival", win.lable_SnatchOpposite.text);
		Assert.Equal("2000", win.lable_SilverCoin.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new long[] { 70, 2000 + silver, 1 }, new long[] { player.Reputation, player.Silver, player.Items[10170001] - items });
			Assert.Equal(1, game.Server.State.ArenaLadder.IndexOf(player));
			Assert.Equal(2, game.Server.State.ArenaLadder.IndexOf(rival));
			Assert.Contains(rival.Mails, m => m.MailType == SocialHandlers.MailFightReport && m.SendPlayerId == SocialHandlers.PlayerId(player));
		}

		// A card taken, back to the arena: the player second now.
		Play.Click(win.reward[0].button_Select);
		Assert.True(game.RunUntil(() => win.button_Confirm.isEnabled, 600), "no card turned");
		Play.Answered(game, "getPkList", () =>
		{
			Play.Click(win.button_Confirm);
			arenaUI = Play.Screen<ArenaUI>(game, EnumUIType.theArenaUI);
		});
		Assert.Equal(2, arena.ranking);
		Assert.Equal(new[] { "arenaFirst", "player1", "arenaRival" }, Names(arena.GetCompetitiveList(), 3));

		// The shop: the goods of 20 prestige bought (a lifelong limit of one: its cell goes); two of those of 10 (five a
		// day) through the batch window, three left today; those of 500 refused.
		Play.Click(arenaUI.checkbox_Exchange);
		Assert.True(game.RunUntil(() => ShopCell(arenaUI, "500") != null, 600), "no shop");
		Play.Answered(game, "ExchangeArenaGoods", () => Play.Click(() => ShopCell(arenaUI, "20").button_Exchange));
		Assert.True(game.RunUntil(() => ShopCell(arenaUI, "500") != null && ShopCell(arenaUI, "20") == null, 600), "the shop was not rebuilt");
		Assert.Equal("50", arenaUI.lable_ExchangeReputation.text);
		Play.Click(ShopCell(arenaUI, "10").button_Exchange);
		BatchExchangeItemUI batch = Play.Screen<BatchExchangeItemUI>(game, EnumUIType.theBatchExchangeUI);
		Play.Click(batch.button_Add);
		Play.Answered(game, "ExchangeArenaGoods", () => Play.Click(batch.button_Confire));
		Assert.Equal(new[] { "30", "3" }, new[] { arenaUI.lable_ExchangeReputation.text, ShopCell(arenaUI, "10").lable_EverydayTime.text });
		lock (game.Server.State.Sync)
			Assert.Equal(new long[] { 30, 2, 4 }, new long[] { player.Reputation, player.Items[10170001] - items, player.Items[10170002] - pills });
		int sent = game.Server.RequestCount("ExchangeArenaGoods");
		Play.Click(ShopCell(arenaUI, "500").button_Exchange);
		Assert.Equal(LanguageManager.Instance.GetText(30064), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("ExchangeArenaGoods"));

		// The board, and the rival's line-up from it.
		Play.Answered(game, "pkTopList", () => Play.Click(arenaUI.checkbox_Ranking));
		Assert.Equal(new[] { "arenaFirst", "player1", "arenaRival" }, Names(arena.GetRankingList(), 3));
		Assert.True(game.RunUntil(() => RankingCell(arenaUI, "arenaRival") != null, 600), "no board");
		Play.Answered(game, "getOtherPlayerBattleArray", () => Play.Click(RankingCell(arenaUI, "arenaRival").button_BattleTeam));
		BattleOtherTeamUI team = Play.Screen<BattleOtherTeamUI>(game, EnumUIType.theOtherTeamUI);
		Assert.True(game.RunUntil(() => team.Panel_Control.GetComponentsInChildren<BattleOtherTeamUIControl>().Length > 0
			&& team.Panel_Control.GetComponentsInChildren<BattleOtherTeamUIControl>()[0].label_Name.text.EndsWith("arenaRival", StringComparison.Ordinal), 600),
			"the rival's line-up is not shown");
		Assert.Equal("arenaRival", ModuleManager.Instance.GetModule<EnemyTeamModule>().EnemyName);
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// Ranks move only when a higher rank is beaten: a fight lost against the rank above (nothing won, the ranks kept,
	/// the winner's report), a fight won against the rank below (its reward, the ranks kept). With less energy than a
	/// fight takes, a challenge opens the energy purchase instead and sends nothing.
	/// </summary>
	[Fact]
	public void ArenaRanksMoveOnlyWhenAHigherRankIsBeaten()
	{
		int before = game.Exceptions.Count;
		GameState.Player first = Play.Player(game, "arenaFirst");
		GameState.Player strong = Play.Player(game, "arenaStrong");
		GameState.Player weak = Play.Player(game, "arenaWeak");
		GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, 14);
		Play.SetLevel(game, strong, 60);
		Play.SetLevel(game, weak, 1);
		long silver, reputation;
		lock (game.Server.State.Sync)
		{
			// The strong player second, the player third, the weak one fourth; energy for two fights.
			List<GameState.Player> ladder = game.Server.State.ArenaLadder;
			foreach (GameState.Player p in new[] { first, strong, player, weak })
				ladder.Remove(p);
			ladder.InsertRange(0, new[] { first, strong, player, weak });
			player.Energy = 2 * ArenaHandlers.FightEnergy + 1;
			player.LastUpdateEnergyTime = GameState.Now();
			silver = player.Silver;
			reputation = player.Reputation;
		}
		Play.EnterMainCity(game, reload: true);
		ArenaModule arena = ModuleManager.Instance.GetModule<ArenaModule>();
		ArenaUI arenaUI = OpenArena();

		// Lost against the rank above: nothing won, the ranks kept; the strong player's report tells of its win.
		ArenaScene battle = Challenge(arenaUI, SocialHandlers.PlayerId(strong));
		Play.SkipToTheEnd(game, battle);
		SnatchLoseUI lose = Play.Screen<SnatchLoseUI>(game, EnumUIType.thePlunderInfoLoseUI);
		Assert.False(battle.IsVictory);
		Assert.Empty(arena.GetArenaBattleRewardList());
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new long[] { silver, reputation }, new long[] { player.Silver, player.Reputation });
			Assert.Equal(new[] { 1, 2 }, new[] { game.Server.State.ArenaLadder.IndexOf(strong), game.Server.State.ArenaLadder.IndexOf(player) });
			Assert.EndsWith("$0", game.Server.State.BattleReports[strong.Mails[strong.Mails.Count - 1].ReportId], StringComparison.Ordinal);
		}
		Play.Answered(game, "getPkList", () =>
		{
			Play.Click(lose.button_Confirm);
			arenaUI = Play.Screen<ArenaUI>(game, EnumUIType.theArenaUI);
		});

		// Won against the rank below: the reward of its rank (the fourth), the ranks kept.
		battle = Challenge(arenaUI, SocialHandlers.PlayerId(weak));
		Play.SkipToTheEnd(game, battle);
		SnatchWinUI win = Play.Screen<SnatchWinUI>(game, EnumUIType.thePlunderInfoWinUI);
		Assert.Equal("1000", win.lable_SilverCoin.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new long[] { silver + 1000, reputation + 20 }, new long[] { player.Silver, player.Reputation });
			Assert.Equal(new[] { 2, 3 }, new[] { game.Server.State.ArenaLadder.IndexOf(player), game.Server.State.ArenaLadder.IndexOf(weak) });
		}
		Play.Click(win.reward[1].button_Select);
		Assert.True(game.RunUntil(() => win.button_Confirm.isEnabled, 600), "no card turned");
		Play.Answered(game, "getPkList", () =>
		{
			Play.Click(win.button_Confirm);
			arenaUI = Play.Screen<ArenaUI>(game, EnumUIType.theArenaUI);
		});
		Assert.Equal(3, arena.ranking);

		// One energy left: the energy purchase opens, no challenge is sent.
		int sent = game.Server.RequestCount("getPkInfo");
		Play.Click(() => AthleticsCell(arenaUI, SocialHandlers.PlayerId(weak)).button_Challenge);
		Play.Screen<PVEBuyVitalityUI>(game, EnumUIType.thePVEBuyVitalityUI);
		Assert.Equal(sent, game.Server.RequestCount("getPkInfo"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// The tournament: the opponents nearest on the board, a fight against the one above won (skipped to its end),
	/// points, honour and a fight counted, the beaten rival's report and revenge list; the top ten, the rewards; the
	/// honour shop's goods bought, a second refused for want of honour; the rival without fights left is refused its
	/// revenge with the tip.
	/// </summary>
	[Fact]
	public void TournamentFightTheOneAboveSeeTheTopTenAndExchangeHonour()
	{
		int before = game.Exceptions.Count;
		GameState.Player rival = Play.Player(game, "pkRival");
		GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, 30);
		Play.SetLevel(game, rival, 1);
		int items;
		lock (game.Server.State.Sync)
		{
			// The two at the top of the board, the rival just above; a day's fights, full energy, no honour.
			player.PkPoints = 5000;
			rival.PkPoints = 5005;
			player.PkHonour = 0;
			player.PkDay = 0;
			player.PkExchanges.Clear();
			rival.PkLostTo.Clear();
			player.Energy = player.MaxEnergy;
			player.Items.TryGetValue(10170001, out items);
		}
		Play.EnterMainCity(game, reload: true);
		TournamentModule tournament = ModuleManager.Instance.GetModule<TournamentModule>();
		TournamentUI tournamentUI = OpenTournament();
		Assert.Equal(new[] { "2", "5000", "15/15" }, new[] { tournamentUI.label_Rank.text, tournamentUI.label_Point.text, tournamentUI.label_Energy.text });
		string rivalId = SocialHandlers.PlayerId(rival);
		int at = tournament.EnemyList.FindIndex(e => e.PlayerId == rivalId);
		Assert.Equal(0, at);
		Assert.Equal(EnumTournamentEnemyType.Bitch, tournament.EnemyList[at].EnemyType);

		// The fight: the cell's attack, the rival's team, the battle skipped to its end and won.
		Play.Answered(game, "CreatePkInfo", () =>
		{
			Play.Click(tournamentUI.FightCells[at].Btn_Fight);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is TournamentScene, 1200), "the battle did not load");
		});
		TournamentScene battle = (TournamentScene)Game.Instance.CurrentScene;
		Play.SkipToTheEnd(game, battle);
		FriendTiaoZhanWinUI win = Play.Screen<FriendTiaoZhanWinUI>(game, EnumUIType.theFriendTiaoZhanWinUI);
		Assert.True(battle.IsVictory);
		Assert.Equal("pkRival", win.lable_SnatchOpposite.text);
		Assert.Equal(new[] { 5010, 14, 10 }, new[] { tournament.Score, tournament.FightCount, tournament.Honour });
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new long[] { 5010, 14, 10 }, new long[] { player.PkPoints, player.PkNum, player.PkHonour });
			Assert.Contains(player, rival.PkLostTo);
			Assert.Contains(rival.Mails, m => m.MailType == SocialHandlers.MailFightReport && m.SendPlayerId == SocialHandlers.PlayerId(player));
		}

		// Back to the tournament: first on the board now; the top ten and the rewards.
		Play.Click(win.button_Confirm);
		tournamentUI = Play.Screen<TournamentUI>(game, EnumUIType.theTournamentUI);
		Assert.True(game.RunUntil(() => tournamentUI.label_Rank.text == "1", 600));
		Play.Answered(game, "GetPkRankTopTen", () => Play.Click(tournamentUI.button_Rank));
		TournamentRankUI rankUI = Play.Screen<TournamentRankUI>(game, EnumUIType.theTournamentRankUI);
		Assert.Equal(new[] { "player1", "pkRival" }, new[] { tournament.RankList[0].PlayerName, tournament.RankList[1].PlayerName });
		Assert.Equal("5010", rankUI.Lbl_Score.text);
		Play.Click(rankUI.Btn_Close);
		Play.Click(tournamentUI.button_Treasure);
		TournamentRewardUI rewardUI = Play.Screen<TournamentRewardUI>(game, EnumUIType.theTournamentRewardUI);
		Assert.Equal("1", First<TournamentRewardCell>(rewardUI.Gd_List).Go_Reward[0].transform.Find("num").GetComponent<UILabel>().text);
		Play.Click(rewardUI.Btn_Close);

		// The honour shop: the goods of 10 honour bought; a second time refused for want of honour.
		Play.Answered(game, "PkGetRevengeList", () => Play.Click(tournamentUI.button_Chouren));
		Play.Click(tournamentUI.button_Duihuan);
		TournamnetExchangeCell shopCell = null;
		Assert.True(game.RunUntil(() => (shopCell = First<TournamnetExchangeCell>(tournamentUI.Gd_Exchange)) != null, 600));
		Play.Answered(game, "PkExchangePrize", () => Play.Click(shopCell.Btn_Exchange));
		Assert.Equal(new[] { "0", "4" }, new[] { tournamentUI.Lbl_Honour.text, shopCell.Lbl_DayNum.text });
		lock (game.Server.State.Sync)
			Assert.Equal(new long[] { 0, 1, 1 }, new long[] { player.PkHonour, player.PkExchanges[11150001], player.Items[10170001] - items });
		int sent = game.Server.RequestCount("PkExchangePrize");
		Play.Click(shopCell.Btn_Exchange);
		Assert.Equal(LanguageManager.Instance.GetText(1000815), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("PkExchangePrize"));

		// The rival's revenge list holds the player; without fights left, its revenge is refused with the tip.
		Play.SetLevel(game, rival, 30);
		lock (game.Server.State.Sync)
		{
			rival.PkDay = GameState.Now() / (24L * 3600 * 1000);
			rival.PkNum = 0;
		}
		Play.EnterMainCity(game, "pkRival");
		tournamentUI = OpenTournament();
		Play.Answered(game, "PkGetRevengeList", () => Play.Click(tournamentUI.button_Chouren));
		TournamentBitchCell revenge = null;
		Assert.True(game.RunUntil(() => (revenge = First<TournamentBitchCell>(tournamentUI.Gd_Bitch)) != null, 600));
		Assert.Equal("player1", revenge.Lbl_Name.text);
		sent = game.Server.RequestCount("SendPkAsk");
		Play.Click(revenge.Btn_KickAss);
		Assert.Equal(LanguageManager.Instance.GetText(30126), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("SendPkAsk"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// Opens the tournament from the campaign screen. The tournament is closed on Sundays and late on Saturdays: the
	/// device's clock is at a Wednesday noon for the tap.
	/// </summary>
	private TournamentUI OpenTournament()
	{
		Play.Click(Play.MainUI().button_Xiuxing);
		CampaignUI campaign = Play.Screen<CampaignUI>(game, EnumUIType.theCampaignUI);
		Play.Click(() =>
		{
			AtWednesdayNoon();
			return CampaignCell(campaign, CampaignType.CampaignType_Tournament);
		});
		GameTimeManager.Instance.CheckServerTime(GameState.Now());
		return Play.Screen<TournamentUI>(game, EnumUIType.theTournamentUI);
	}

	/// <summary>
	/// Sets the device's clock to the coming Wednesday's noon (the chat poll sets it back to the server's).
	/// </summary>
	private static void AtWednesdayNoon()
	{
		DateTime wednesday = DateTime.Today.AddDays(((int)DayOfWeek.Wednesday - (int)DateTime.Today.DayOfWeek + 7) % 7).AddHours(12);
		GameTimeManager.Instance.CheckServerTime(new DateTimeOffset(wednesday).ToUnixTimeMilliseconds());
	}

	/// <summary>
	/// Challenges the player of the list and waits until the battle has loaded and its result was answered. Challenges
	/// wait in the reward hour (22:00): the device's clock is at noon for the tap, as the screen reads it each second.
	/// </summary>
	private ArenaScene Challenge(ArenaUI arenaUI, string playerId)
	{
		Play.Answered(game, "RankBattle", () =>
		{
			Play.Click(() =>
			{
				AtWednesdayNoon();
				arenaUI.gameObject.SendMessage("SetCountdown");
				return AthleticsCell(arenaUI, playerId).button_Challenge;
			});
			GameTimeManager.Instance.CheckServerTime(GameState.Now());
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is ArenaScene, 1200), "the battle did not load");
		});
		return (ArenaScene)Game.Instance.CurrentScene;
	}

	private ArenaUI OpenArena()
	{
		Play.Click(Play.MainUI().button_Xiuxing);
		CampaignUI campaign = Play.Screen<CampaignUI>(game, EnumUIType.theCampaignUI);
		ArenaUI arenaUI = null;
		Play.Answered(game, "getPkList", () =>
		{
			Play.Click(CampaignCell(campaign, CampaignType.CampaignType_Arena));
			arenaUI = Play.Screen<ArenaUI>(game, EnumUIType.theArenaUI);
		});
		return arenaUI;
	}

	/// <summary>
	/// The campaign screen's cell of the kind (the cells stand in the order of CampaignType).
	/// </summary>
	private static CampaignUICell CampaignCell(CampaignUI campaign, CampaignType type)
	{
		return campaign.panel_List.GetComponentsInChildren<CampaignUICell>()[(int)type];
	}

	private static ArenaAthleticsCell AthleticsCell(ArenaUI arenaUI, string playerId)
	{
		foreach (ArenaAthleticsCell cell in arenaUI.panel_AthleticsCellList.GetComponentsInChildren<ArenaAthleticsCell>())
		{
			if (cell.label_Ranking.text != null && ModuleManager.Instance.GetModule<ArenaModule>().GetCompetitiveList()[long.Parse(cell.label_Ranking.text)].PlayerID == playerId)
				return cell;
		}
		return null;
	}

	/// <summary>
	/// The first cell of the kind under the list, or null.
	/// </summary>
	private static T First<T>(Component list) where T : Component
	{
		T[] cells = list.GetComponentsInChildren<T>();
		return cells.Length > 0 ? cells[0] : null;
	}

	/// <summary>
	/// The shop's cell of the price shown.
	/// </summary>
	private static ArenaShopCell ShopCell(ArenaUI arenaUI, string price)
	{
		foreach (ArenaShopCell cell in arenaUI.panel_ExchangeCellList.GetComponentsInChildren<ArenaShopCell>())
		{
			if (cell.lable_NeedReputation.text == price)
				return cell;
		}
		return null;
	}

	private static ArenaRankingCell RankingCell(ArenaUI arenaUI, string name)
	{
		foreach (ArenaRankingCell cell in arenaUI.panel_RankingCellList.GetComponentsInChildren<ArenaRankingCell>())
		{
			if (cell.lable_Name.text == name)
				return cell;
		}
		return null;
	}

	private static string[] Names(SortedList<long, RankingItemData> list, int count)
	{
		List<string> names = new List<string>();
		foreach (RankingItemData item in list.Values)
		{
			if (names.Count < count)
				names.Add(item.Name);
		}
		return names.ToArray();
	}
}
