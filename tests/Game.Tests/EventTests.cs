using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// The official events (MainUI's activity button, OfficialEventsUI and its event screens), as the player uses them.
/// Each test has a character of its own: the events' rewards are claimed once a day.
/// </summary>
[Collection("Game")]
public class EventTests
{
	private const int FirstProp = 10170001;
	private const int SecondProp = 10170002;
	// The hero of LimitHeroPrototype's row (contects).
	private const int LimitHero = 10020411;

	private readonly StartedGame game;

	public EventTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheEventsListShowsTheTablesEventsAndTheWarKingsBoard()
	{
		GameState.Player player = Play.EnterMainCity(game, "eventlist");
		int before = game.Exceptions.Count;
		OfficialEventsUI events = OpenEvents();
		OfficialEventsModule module = ModuleManager.Instance.GetModule<OfficialEventsModule>();

		// The first-recharge event first, then the rows of ActivePrototype; a tab each.
		List<EnumOfficialEventsType> expected = new List<EnumOfficialEventsType> { EnumOfficialEventsType.firstCharge };
		foreach (Dictionary<string, string> row in game.Server.Tables.Rows("ActivePrototype"))
		{
			if ((EnumOfficialEventsType)int.Parse(row["pid"]) != EnumOfficialEventsType.firstCharge)
				expected.Add((EnumOfficialEventsType)int.Parse(row["pid"]));
		}
		Assert.Equal(expected, module.allOfficialEventsList);
		Assert.Equal(expected.Count, events.panel_EventList.GetComponentsInChildren<OfficialEventsUICell>().Length);

		// Below level 16 the shop's tab only shows its tip.
		Play.Click(Tab(events, EnumOfficialEventsType.shop).button_Self);
		Assert.Equal(LanguageManager.Instance.GetText(1000801), Play.Tip());
		Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.theOfficialEventsShopUI));

		// The war king's event shows its rewards by rank; its board is the power board (worGodRank).
		OfficialEventsWealUI warKing = Open<OfficialEventsWealUI>(events, EnumOfficialEventsType.warKing, EnumUIType.theOfficialEventsWealUI);
		Assert.Equal(2, warKing.drag_Panel.GetComponentsInChildren<OfficialEventsWealItem>().Length);
		Play.Click(warKing.button_ranking);
		RankingListUI board = Play.Screen<RankingListUI>(game, EnumUIType.theRankingUI);
		RankingListModule ranking = ModuleManager.Instance.GetModule<RankingListModule>();
		Assert.True(game.RunUntil(() => ranking.GetFightValueTopIntoList().Exists(e => e.Name == player.NickName), 600));
		Assert.True(board.fightValue_Info.panle_Main.gameObject.activeSelf);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TheDrawsGiveTheirPrizesAndThePayDrawIsRefusedUnpaid()
	{
		// 40 gold (as a paid purchase would give it): a lucky draw for gold, and some left.
		GameState.Player player = Play.Player(game, "eventdraws");
		lock (game.Server.State.Sync)
			player.Gold = 40;
		Play.EnterMainCity(game, "eventdraws");
		int before = game.Exceptions.Count;
		OfficialEventsModule module = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		OfficialEventsUI events = OpenEvents();

		// The lucky draw: today's free draw, then a draw for gold.
		OfficialEventsLuckRewardUI lucky = Open<OfficialEventsLuckRewardUI>(events, EnumOfficialEventsType.LuckyReward, EnumUIType.theOfficialEventsLuckReward);
		Assert.True(game.RunUntil(() => module.officialLuckRewardData.ItemList != null && module.officialLuckRewardData.ItemList.Count == 2, 600));
		Assert.Equal("1", lucky.LblCurrentCount.text);
		Answered("eventLuckyDraw", () => Play.Click(lucky.BtnGetReward));
		Assert.Equal("0/10", lucky.LblCurrentCount.text);
		Assert.Equal("20", lucky.LblPrice.text);
		Answered("eventLuckyDraw", () => Play.Click(lucky.BtnGetReward));
		Assert.Equal("1/10", lucky.LblCurrentCount.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(2, player.Items[FirstProp]);
			Assert.Equal(20, player.Gold);
		}

		// The fortune gifts: one for silver; the next is not due yet, so the gold one is refused with its tip.
		OfficialEventsMammonUI mammon = Open<OfficialEventsMammonUI>(events, EnumOfficialEventsType.MammonGiveGift, EnumUIType.theOfficialEventsMammonUI);
		Assert.Equal("3", mammon.LblCount.text);
		Answered("eventFortunaGifts", () => Play.Click(mammon.BtnLeft));
		Assert.Equal("2", mammon.LblCount.text);
		int sent = game.Server.RequestCount("eventFortunaGifts");
		Play.Click(mammon.BtnRight);
		Assert.Equal(LanguageManager.Instance.GetText(1000824), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("eventFortunaGifts"));
		lock (game.Server.State.Sync)
			Assert.Equal(new long[] { 3, 0, 20 }, new long[] { player.Items[FirstProp], player.Silver, player.Gold });

		// The meal at lunchtime (the device's clock at 12:30): vitality.
		int vitatly;
		lock (game.Server.State.Sync)
			vitatly = player.Vitatly;
		GameTimeManager.Instance.CheckServerTime(new DateTimeOffset(DateTime.Today.AddHours(12.5)).ToUnixTimeMilliseconds());
		OfficialEventsChickenUI chicken = Open<OfficialEventsChickenUI>(events, EnumOfficialEventsType.chicken, EnumUIType.theOfficialEventsChickenUI);
		Assert.True(chicken.button_Eat.gameObject.activeSelf);
		Answered("eventChicken", () => Play.Click(chicken.button_Eat));
		GameTimeManager.Instance.CheckServerTime(GameState.Now());
		Assert.True(module.officialEventsChickenData.First);
		Assert.False(chicken.button_Eat.gameObject.activeSelf);
		lock (game.Server.State.Sync)
			Assert.Equal(vitatly + EventHandlers.ChickenVitatly, player.Vitatly);

		// The time-limited heroes: the board (no score yet) and today's free draw, which gives the row's hero in the
		// draw's scene.
		OfficialEventsTimeLimitUI timeLimit = Open<OfficialEventsTimeLimitUI>(events, EnumOfficialEventsType.timeLimit, EnumUIType.theOfficialEventsTimeLimitUI);
		Assert.True(game.RunUntil(() => game.Server.RequestCount("TimeLimitScoreList") > 0 && timeLimit.Label_JiFen.text == "0", 600));
		Assert.True(timeLimit.Label_MianFei.gameObject.activeSelf);
		int heroes = ModuleManager.Instance.GetModule<HeroModule>().GetHeroList().Count;
		Answered("TimeLimitDrawHero", () => Play.Click(timeLimit.Button_Free));
		Play.Screen<BuyHeroSuccessUI>(game, EnumUIType.theBuyHeroSuccessUI);
		Assert.Equal(heroes + 1, ModuleManager.Instance.GetModule<HeroModule>().GetHeroList().Count);
		lock (game.Server.State.Sync)
			Assert.Equal(LimitHero, player.Heroes[player.Heroes.Count - 1].TemplateId);
		Play.EnterMainCity(game, "eventdraws", reload: true);
		module = ModuleManager.Instance.GetModule<OfficialEventsModule>();

		// The points draw: the 20 gold spent are 2 draws once the events are loaded again.
		events = OpenEvents();
		OfficialEventsDrawIntegralUI points = Open<OfficialEventsDrawIntegralUI>(events, EnumOfficialEventsType.drawIntegral, EnumUIType.theOfficialEventsCreditsRewardUI);
		Assert.Equal("2", points.label_drawNum.text);
		Play.Click(points.Button_FanPai);
		FuLiFanPaiUI cards = Play.Screen<FuLiFanPaiUI>(game, EnumUIType.theFuLiFanPaiUI);
		Answered("drawIntegral", () => Play.Click(cards.reward[0].button_Select));
		Assert.Equal("1", cards.Label_CiShu.text);
		Assert.Equal("1", points.label_drawNum.text);
		lock (game.Server.State.Sync)
			Assert.Equal(4, player.Items[FirstProp]);
		Play.Click(cards.Button_Close);

		// The pay draw: its cards need the gold paid in; the stand-in refuses a draw as unpaid.
		OfficialEventsDrawPayUI payDraw = Open<OfficialEventsDrawPayUI>(events, EnumOfficialEventsType.drawPay, EnumUIType.theOfficialEventsPayRewardUI);
		Assert.True(game.RunUntil(() => payDraw.Label_RMB.text == "6", 600));
		Assert.False(payDraw.Button_ChouJiang.isEnabled);
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => module.SendEventDrawPayMessage(null, "10921")));
		lock (game.Server.State.Sync)
			Assert.Equal(new long[] { 4, 20 }, new long[] { player.Items[FirstProp], player.Gold });
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TheShopsSellOnceAndTheGoldSpentEarnsTheExpenseRewards()
	{
		// Level 20 (the shop and the trader open at 16) and 500 gold (as a paid purchase would give it) for the buys.
		GameState.Player player = Play.Player(game, "eventshops");
		Play.SetLevel(game, player, 20);
		lock (game.Server.State.Sync)
			player.Gold = 500;
		Play.EnterMainCity(game, "eventshops");
		int before = game.Exceptions.Count;
		OfficialEventsModule module = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		OfficialEventsUI events = OpenEvents();

		// The shop: the first prop for silver, bought once; today's free refresh offers it again.
		OfficialEventsShopUI shop = Open<OfficialEventsShopUI>(events, EnumOfficialEventsType.shop, EnumUIType.theOfficialEventsShopUI);
		OfficialEventsShopUICell[] shopCells = shop.panel_List.GetComponentsInChildren<OfficialEventsShopUICell>();
		Assert.Equal(2, shopCells.Length);
		Answered("shop", () => Play.Click(shopCells[0].button_Exchange));
		Assert.Equal(new List<int> { FirstProp }, module.officialEventsShopData.BuyList);
		Assert.True(shop.panel_List.GetComponentsInChildren<OfficialEventsShopUICell>()[0].button_AlreadyExchange.gameObject.activeSelf);
		Answered("shop", () => Play.Click(shop.button_Refresh));
		Assert.Empty(module.officialEventsShopData.BuyList);
		Assert.Equal(0, module.officialEventsShopData.RefreshCount);

		// The trader: the first prop for gold.
		OfficialEventsTraderUI trader = Open<OfficialEventsTraderUI>(events, EnumOfficialEventsType.trader, EnumUIType.theOfficialEventsTraderUI);
		Answered("trader", () => Play.Click(trader.panel_List.GetComponentsInChildren<OfficialEventsTraderUICell>()[0].button_Exchange));
		Assert.Equal(new List<int> { FirstProp }, module.officialEventsTraderData.BuyList);

		// The limited shop: five of the first prop, once.
		OfficialEventsTimeLimitBuyUI limitShop = Open<OfficialEventsTimeLimitBuyUI>(events, EnumOfficialEventsType.timeLimitBuy, EnumUIType.theOfficialEventsTimeLimitBuy);
		Assert.True(game.RunUntil(() => limitShop.Grid.GetComponentsInChildren<OfficialEventsTimeLimitBuyItem>().Length == 2, 600));
		OfficialEventsTimeLimitBuyItem limitCell = limitShop.Grid.GetComponentsInChildren<OfficialEventsTimeLimitBuyItem>()[0];
		Answered("LimitShopBuy", () => Play.Click(limitCell.BtnBuy));
		Assert.True(limitCell.BtnAlreadyBuy.gameObject.activeSelf);
		Assert.Equal(EventHandlers.ErrorEventRule, Refused(() => Send("LimitShopBuy", "pid", 1)));

		// The VIP shop: the VIP 0 entry for gold; the VIP 1 entry shows the VIP screen and sends nothing, and the
		// stand-in refuses it as unpaid.
		OfficialEventsVipDiscountShopUI vipShop = Open<OfficialEventsVipDiscountShopUI>(events, EnumOfficialEventsType.vipDiscountShop, EnumUIType.theOfficialEventsVipDiscountShop);
		Assert.True(game.RunUntil(() => vipShop.Grid.GetComponentsInChildren<OfficialEventsVipDiscountShopItem>().Length == 2, 600));
		OfficialEventsVipDiscountShopItem[] vipCells = vipShop.Grid.GetComponentsInChildren<OfficialEventsVipDiscountShopItem>();
		Answered("EventVipAgioShop", () => Play.Click(vipCells[0].BtnBuy));
		Assert.True(vipCells[0].SpAlreadyBuy.gameObject.activeSelf);
		int sent = game.Server.RequestCount("EventVipAgioShop");
		Play.Click(vipCells[1].BtnBuy);
		Play.Screen<OfficialEventsVipLevelNotEnoughUI>(game, EnumUIType.theOfficialEventsVipDiscountShopNotEnoughLevel);
		Assert.Equal(sent, game.Server.RequestCount("EventVipAgioShop"));
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => module.SendGetVipDiscountShopInfo(1, 2)));

		// The exchange: its result for gold, then a free refresh to the next result of its list.
		OfficialEventsExchangeUI exchange = Open<OfficialEventsExchangeUI>(events, EnumOfficialEventsType.exchange, EnumUIType.theOfficialEventsExchangeUI);
		OfficialEventsExchangeUICell exchangeCell = exchange.cellPanel.GetComponentsInChildren<OfficialEventsExchangeUICell>()[0];
		Assert.Equal("0/3", exchangeCell.Label_CiShu.text);
		Answered("exchange", () => Play.Click(exchangeCell.Button_DuiHuan));
		Assert.Equal("1/3", exchangeCell.Label_CiShu.text);
		Answered("exchange", () => Play.Click(exchangeCell.Button_ShuaXin));
		Assert.Equal(SecondProp, module.officialEventsExchangeData.ExchangeItemDataList[0].result.Pid);
		Assert.Equal("20", exchangeCell.Label_Gold_1.text);

		// The exploration: today's free one; then none is left, its tip and nothing sent; a gold one is refused unpaid.
		OfficialEventsExploreUI explore = Open<OfficialEventsExploreUI>(events, EnumOfficialEventsType.explore, EnumUIType.theOfficialEventsExploreUI);
		Assert.True(explore.Panel_MianFei.activeSelf);
		Answered("explore", () => Play.Click(explore.button_one));
		Assert.True(explore.Panel_FuFei.activeSelf);
		sent = game.Server.RequestCount("explore");
		Play.Click(explore.button_one);
		Assert.Equal(LanguageManager.Instance.GetText(30127), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("explore"));
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => module.SendExploreMessage("gold")));
		lock (game.Server.State.Sync)
		{
			// A prop from the shop, the trader, the VIP shop, the exchange and the exploration, five from the limited shop.
			Assert.Equal(new long[] { 10, 0, 350 }, new long[] { player.Items[FirstProp], player.Silver, player.Gold });
		}

		// The 150 gold spent, once the events are loaded again: the expense tiers and today's expense tiers.
		events = OpenEvents();
		Assert.Equal(150, module.officialEventsExpenseData.ExpenseTotal);
		OfficialeventsExpenseUI expense = Open<OfficialeventsExpenseUI>(events, EnumOfficialEventsType.expense, EnumUIType.theOfficialEventsExpenseUI);
		Assert.True(game.RunUntil(() => expense.cellPanel.GetComponentsInChildren<OfficialEventsExpenseUICell>().Length == 2, 600));
		Answered("consume", () => Play.Click(expense.cellPanel.GetComponentsInChildren<OfficialEventsExpenseUICell>()[0].Button_Reward));
		Assert.True(module.isRewardExpense(10870001));
		OfficialEventsDailyCost dailyCost = Open<OfficialEventsDailyCost>(events, EnumOfficialEventsType.dailyCost, EnumUIType.theOfficialEventsDailyCost);
		Assert.True(game.RunUntil(() => dailyCost.Grid.GetComponentsInChildren<OfficialEventsDailyCostItem>().Length == 2, 600));
		OfficialEventsDailyCostItem costCell = dailyCost.Grid.GetComponentsInChildren<OfficialEventsDailyCostItem>()[1];
		Assert.True(game.RunUntil(() => costCell.BtnGet.gameObject.activeSelf, 60));
		Answered("EventDailyExpenseGetReward", () => Play.Click(costCell.BtnGet));
		Assert.True(costCell.BtnAlreadyGet.activeSelf);
		lock (game.Server.State.Sync)
			Assert.Equal(new long[] { 11, 2000 + 5000 }, new long[] { player.Items[FirstProp], player.Silver });
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TheDailyRewardsAreClaimedOnceAndThePaidOnesRefused()
	{
		// Level 10: the growth fund's first tier is reached.
		GameState.Player player = Play.Player(game, "eventdaily");
		Play.SetLevel(game, player, 10);
		Play.EnterMainCity(game, "eventdaily");
		int before = game.Exceptions.Count;
		long silver;
		lock (game.Server.State.Sync)
			silver = player.Silver;
		OfficialEventsModule module = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		OfficialEventsUI events = OpenEvents();

		// The login gifts: today's login reward; its pay reward needs a payment: its tip and nothing sent, and the
		// stand-in refuses it as unpaid.
		OfficialEventsLoginUI login = Open<OfficialEventsLoginUI>(events, EnumOfficialEventsType.loginReward, EnumUIType.theOfficialEventsLoginUI);
		Assert.True(game.RunUntil(() => login.ListParent.GetComponentsInChildren<OfficialEventsLoginItem>().Length == 2, 600));
		OfficialEventsLoginItem[] loginRows = login.ListParent.GetComponentsInChildren<OfficialEventsLoginItem>();
		int sent = game.Server.RequestCount("GetPayReward");
		Play.Click(loginRows[1].BtnReward);
		Assert.Equal(LanguageManager.Instance.GetText(1000825), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("GetPayReward"));
		Answered("GetLoginReward", () => Play.Click(loginRows[0].BtnReward));
		Assert.True(loginRows[0].SpAlreadyReward.gameObject.activeSelf);
		Assert.Equal(EventHandlers.ErrorEventRule, Refused(() => Send("GetLoginReward", "pid", EventHandlers.EventDay())));
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => Send("GetPayReward", "pid", EventHandlers.EventDay())));
		long loginSilver = EventHandlers.LoginSilver * EventHandlers.EventDay();

		// The daily pay: nothing paid, nothing to claim; the stand-in refuses a claim as unpaid.
		OfficialEventsDailyRecharge dailyPay = Open<OfficialEventsDailyRecharge>(events, EnumOfficialEventsType.dailyRecharge, EnumUIType.theOfficialEventsDailyRecharge);
		Assert.True(game.RunUntil(() => dailyPay.Grid.GetComponentsInChildren<OfficialEventsDailyRechargeItem>().Length == 2, 600));
		Assert.True(game.RunUntil(() => dailyPay.Grid.GetComponentsInChildren<OfficialEventsDailyRechargeItem>()[0].BtnCantGet.activeSelf, 60));
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => Send("EventPayEveryDayGetReward", "pid", 10860001)));

		// The pay gifts: none reached; their claim is refused with the billing requests.
		OfficialEventsPayUI pay = Open<OfficialEventsPayUI>(events, EnumOfficialEventsType.pay, EnumUIType.theOfficialEventsPayUI);
		Assert.True(game.RunUntil(() => pay.cellPanel.GetComponentsInChildren<OfficialEventsPayUICell>().Length == 2, 600));
		Assert.True(pay.cellPanel.GetComponentsInChildren<OfficialEventsPayUICell>()[0].Button_CantReward.gameObject.activeSelf);
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => module.SendEventPayRewardMessage(10860001)));

		// The month card: not bought, its tip and nothing sent; the stand-in refuses its reward as unpaid.
		OfficialEventsMonthCardUI monthCard = Open<OfficialEventsMonthCardUI>(events, EnumOfficialEventsType.monthCard, EnumUIType.theOfficialEventsMonthCardUI);
		sent = game.Server.RequestCount("EVENT_MONTH_CARD_REWARD");
		Play.Click(monthCard.button_reward);
		Assert.Equal(LanguageManager.Instance.GetText(30129), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("EVENT_MONTH_CARD_REWARD"));
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => module.SendMonthCardRewardMessage()));

		// The VIP daily reward of VIP 0 (its silver; gold only comes with a payment).
		OfficialEventsVipRewardUI vipDaily = Open<OfficialEventsVipRewardUI>(events, EnumOfficialEventsType.vipDaily, EnumUIType.theOfficialEventsVipRewardUI);
		Answered("vipDaily", () => Play.Click(vipDaily.button_Get));
		Assert.False(vipDaily.button_Get.isEnabled);
		Play.Screen<OfficialEventsVIPRewardView>(game, EnumUIType.theVIPBagRewardView);

		// The VIP growth fund: a tier before the fund is bought, its tip and nothing sent; buying it needs VIP 2,
		// refused as unpaid.
		OfficialEventsVipGrowUpUI vipGrow = Open<OfficialEventsVipGrowUpUI>(events, EnumOfficialEventsType.vipGrow, EnumUIType.theOfficialEventsVipGrowUpUI);
		sent = game.Server.RequestCount("vipGrow");
		Play.Click(vipGrow.panel_List.GetComponentsInChildren<OfficialEventsVipGrowUpUICell>()[0].button_Get);
		Assert.Equal(LanguageManager.Instance.GetText(30131), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("vipGrow"));
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => Play.Click(vipGrow.button_Buy)));

		// The universal welfare: today's gift for all; the VIP gift shows the VIP screen and sends nothing, and the
		// stand-in refuses it as unpaid.
		OfficialEventsAllPeopleGiftUI welfare = Open<OfficialEventsAllPeopleGiftUI>(events, EnumOfficialEventsType.wholeReward, EnumUIType.theOfficialEventsAllPeopleGiftUI);
		Assert.True(game.RunUntil(() => welfare.Grid.GetComponentsInChildren<OfficialEventsAllPeopleGiftItem>().Length == 2, 600));
		OfficialEventsAllPeopleGiftItem[] gifts = welfare.Grid.GetComponentsInChildren<OfficialEventsAllPeopleGiftItem>();
		Answered("eventUniversalVerfare", () => Play.Click(gifts[0].BtnGet));
		Assert.False(gifts[0].BtnGet.gameObject.activeSelf);
		sent = game.Server.RequestCount("eventUniversalVerfare");
		Play.Click(gifts[1].BtnGet);
		Play.Screen<OfficialEventsVipLevelNotEnoughUI>(game, EnumUIType.theOfficialEventsVipDiscountShopNotEnoughLevel);
		Assert.Equal(sent, game.Server.RequestCount("eventUniversalVerfare"));
		Assert.Equal(AccountHandlers.ErrorUnpaid, Refused(() => Send("eventUniversalVerfare", "useType", 1)));

		// The silver of the login, VIP and universal gifts, nothing else; the next load shows the VIP reward claimed.
		lock (game.Server.State.Sync)
			Assert.Equal(new long[] { silver + loginSilver + 1000 + EventHandlers.WelfareSilver, 0 }, new long[] { player.Silver, player.Gold });
		OpenEvents();
		Assert.True(module.officialEventsVipRewardData.IsReward);
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// MainUI's activity button: the events' data (eventAll) and their screen.
	/// </summary>
	private OfficialEventsUI OpenEvents()
	{
		Answered("eventAll", () => Play.Click(Play.MainUI().button_Activity));
		return Play.Screen<OfficialEventsUI>(game, EnumUIType.theOfficialEventsUI);
	}

	private static OfficialEventsUICell Tab(OfficialEventsUI events, EnumOfficialEventsType type)
	{
		return Array.Find(events.panel_EventList.GetComponentsInChildren<OfficialEventsUICell>(), c => c.Source == type);
	}

	/// <summary>
	/// An event's tab: its screen.
	/// </summary>
	private T Open<T>(OfficialEventsUI events, EnumOfficialEventsType type, EnumUIType screen) where T : BaseUI
	{
		Play.Click(Tab(events, type).button_Self);
		return Play.Screen<T>(game, screen);
	}

	/// <summary>
	/// Does what sends the request and runs until it is answered (and its handlers ran).
	/// </summary>
	private void Answered(string name, System.Action send)
	{
		using (Heard answered = Heard.Listen(name))
		{
			send();
			Assert.True(game.RunUntil(() => answered.Count > 0, 600), name + " was not answered");
		}
		PlayerLoop.RunFrame();
	}

	/// <summary>
	/// Sends a request of one field, as the screen's own code would were its check passed.
	/// </summary>
	private void Send(string name, string field, object value)
	{
		Notification notification = new Notification(name, this);
		notification[field] = value;
		notification.Send();
	}

	/// <summary>
	/// Sends what the stand-in refuses; returns the refusal's error code, its message shown as a tip.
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
