using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// The shop (props and gift-bag tabs), the VIP screens, the limited packages and the recharge screen, against the
/// server stand-in. Gold, which only a paid recharge brings, is given by the tests on the stand-in.
/// </summary>
[Collection("Game")]
public class ShopTests
{
	// The shop's first goods (ItemShopPrototype 10258): 20 gold, 10 more each bought today, 2 a day at VIP 0.
	private const int FirstGoods = 10170001;
	private const string VipAccount = "vipPlayer";

	private readonly StartedGame game;

	public ShopTests(StartedGame game)
	{
		this.game = game;
	}

	// Two of the first goods bought at once (20 + 30 gold), the day's limit: the third is refused with its tip; the
	// shop opened again shows the day's count from storeInfo.
	[Fact]
	public void BuyGoodsUpToTheDaysLimit()
	{
		GameState.Player player = Play.EnterMainCity(game);
		int held;
		lock (game.Server.State.Sync)
		{
			Play.SetLevel(game, player, 20);
			player.Gold = 50;
			player.ShopBuys.Clear();
			player.Items.TryGetValue(FirstGoods, out held);
		}
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;
		ShopUI shop = OpenShopTab(EnumShopUIListType.propsList);
		ShopUIPropsCell cell = shop.panel_PropsList.GetComponentsInChildren<ShopUIPropsCell>()[0];
		Assert.Equal(3, shop.panel_PropsList.GetComponentsInChildren<ShopUIPropsCell>().Length);
		Assert.Equal("今日可购买数量2", cell.label_Count.text);
		Assert.Equal("20", cell.label_Money.text);

		Play.Click(cell.button_Buy);
		BatchBuyItemUI batch = Play.Screen<BatchBuyItemUI>(game, EnumUIType.theBatchBuyUI);
		Play.Click(batch.button_Add10);
		Assert.Equal("2", batch.label_Number.text);
		Assert.Equal("50", batch.lable_MoneyNum.text);
		using (Heard bought = Heard.Listen("storeBuy"))
		{
			Play.Click(batch.button_Confire);
			Assert.True(game.RunUntil(() => bought.Count > 0, 600));
		}
		ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();
		Assert.Equal(2, shopModule.buyItemsDic[FirstGoods.ToString()]);
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		Assert.Equal(held + 2, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(FirstGoods));
		Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(0, player.Gold);
			Assert.Equal(2, player.ShopBuys[FirstGoods.ToString()]);
			Assert.Equal(held + 2, player.Items[FirstGoods]);
		}

		// The day's limit reached: refused with its tip, nothing sent; so also after the shop is opened again.
		UIManager.Instance.CloseMutexUI(EnumUIType.theShowItemUI);
		UIManager.Instance.CloseMutexUI(EnumUIType.theShopUI);
		shop = OpenShopTab(EnumShopUIListType.propsList);
		cell = shop.panel_PropsList.GetComponentsInChildren<ShopUIPropsCell>()[0];
		Assert.Equal("今日可购买数量0", cell.label_Count.text);
		Assert.Equal("40", cell.label_Money.text);
		int sent = game.Server.RequestCount("storeBuy");
		Play.Click(cell.button_Buy);
		Assert.Equal(LanguageManager.Instance.GetText(30060), Play.Tip());
		Assert.Null(UIManager.Instance.GetUI<BatchBuyItemUI>(EnumUIType.theBatchBuyUI));
		Assert.Equal(sent, game.Server.RequestCount("storeBuy"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	// The gift-bag tab: a package's rewards viewed; the VIP 1 package refused at VIP 0 with its tip; the VIP 0 package
	// bought once. At VIP 1 (set on the stand-in, standing for a paid recharge) the VIP screen shows it, the VIP 1
	// package without its gold opens the gold-short screen, and its recharge button the recharge screen with VIP 1's
	// choice. A player of its own: the shared player's VIP level stays 0 for the other tests.
	[Fact]
	public void VipGiftPackagesAndTheVipScreens()
	{
		GameState.Player player = Play.Player(game, VipAccount);
		long silver;
		lock (game.Server.State.Sync)
		{
			Play.SetLevel(game, player, 20);
			player.Gold = 20;
			silver = player.Silver;
		}
		Play.EnterMainCity(game, VipAccount, reload: true);
		int before = game.Exceptions.Count;
		ShopUI shop = OpenShopTab(EnumShopUIListType.giftBagList);
		ShopUIGiftBagCell[] cells = shop.panel_GiftBagList.GetComponentsInChildren<ShopUIGiftBagCell>();
		Assert.Equal(4, cells.Length);
		Play.Click(cells[0].button_Icon);
		ShopGiftBagViewUI view = Play.Screen<ShopGiftBagViewUI>(game, EnumUIType.theShopGiftBagViewUI);
		Assert.Equal(2, view.panel_List.GetComponentsInChildren<ShopGiftBagViewUICell>().Length);
		Play.Click(view.button_Close);

		int sent = game.Server.RequestCount("storeBuy");
		Play.Click(cells[1].button_Buy);
		VIPGiftDetailsUI details = Play.Screen<VIPGiftDetailsUI>(game, EnumUIType.theVIPGiftDetailsUI);
		Play.Click(details.BtnOK);
		Assert.Equal(LanguageManager.Instance.GetText(30157), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("storeBuy"));
		Play.Click(details.BtnClose);

		Play.Click(cells[0].button_Buy);
		details = Play.Screen<VIPGiftDetailsUI>(game, EnumUIType.theVIPGiftDetailsUI);
		using (Heard bought = Heard.Listen("storeBuy"))
		{
			Play.Click(details.BtnOK);
			Assert.True(game.RunUntil(() => bought.Count > 0, 600));
		}
		Assert.Contains(10731, ModuleManager.Instance.GetModule<ShopModule>().buyVipGiftList);
		Assert.True(shop.panel_GiftBagList.GetComponentsInChildren<ShopUIGiftBagCell>()[0].button_AlreadyBuy.gameObject.activeSelf);
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		Assert.Equal((silver + 10000).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		lock (game.Server.State.Sync)
		{
			Assert.Equal(new[] { 10731 }, player.VipGifts);
			Assert.Equal(0, player.Gold);
			Assert.Equal(silver + 10000, player.Silver);
			player.VipLevel = 1;
		}

		Play.EnterMainCity(game, VipAccount, reload: true);
		Assert.Equal(1, ModuleManager.Instance.GetModule<VipModule>().GetVipLevel());
		Play.Click(Play.MainUI().button_PlayerInfo);
		Play.Click(Play.Screen<PlayerInfoUI>(game, EnumUIType.thePlayerInfoUI).button_Vip);
		VIPRewardViewUI vipView = Play.Screen<VIPRewardViewUI>(game, EnumUIType.theVIPRewardViewUI);
		Assert.Equal("VIP_1", vipView.sprite_Vip.spriteName);
		Assert.Equal("0/300", vipView.label_Vip.text);
		Assert.Equal(4, vipView.panel_List.GetComponentsInChildren<VIPRewardViewUICell>().Length);
		Play.Click(vipView.button_Close);

		shop = OpenShopTab(EnumShopUIListType.giftBagList);
		cells = shop.panel_GiftBagList.GetComponentsInChildren<ShopUIGiftBagCell>();
		Assert.True(cells[0].button_AlreadyBuy.gameObject.activeSelf);
		Play.Click(cells[1].button_Buy);
		Play.Click(Play.Screen<VIPGiftDetailsUI>(game, EnumUIType.theVIPGiftDetailsUI).BtnOK);
		VipGiftMoneyNotEnoughUI goldShort = Play.Screen<VipGiftMoneyNotEnoughUI>(game, EnumUIType.theVIPGiftMoneyNotEnough);
		Assert.Equal(sent + 1, game.Server.RequestCount("storeBuy"));
		Play.Click(goldShort.BtnRecharge);
		RechargeUI recharge = Play.Screen<RechargeUI>(game, EnumUIType.theRechargeUI);
		Assert.Equal(3, recharge.panel_RechargeList.GetComponentsInChildren<RechargeUICell>().Length);
		Assert.Equal(before, game.Exceptions.Count);
	}

	// The act's package on offer (the client's limited packages are the first act's) with its VIP packages: the VIP 1
	// package refused at VIP 0 with its tip, the VIP 0 package bought (the offer stays), then the act's package from
	// MainUI's button (the offer ends, the button goes).
	[Fact]
	public void LimitedPackagesBoughtFromTheOffer()
	{
		GameState.Player player = Play.EnterMainCity(game);
		int act = int.Parse(game.Server.Tables.Rows("LimitDungeonPackagePrototype")[0]["dungeonID"]);
		long silver;
		lock (game.Server.State.Sync)
		{
			player.Gold = 40;
			player.LimitOffers[act] = GameState.Now() + 3600 * 1000;
			player.LimitVipBought.Remove(act);
			silver = player.Silver;
		}
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;

		// The VIP packages' entry: the campaign screen's chapter cell (PVEUICell) shows the offer's button.
		Play.Click(Play.MainUI().button_PVE);
		PVEUI pveUI = Play.Screen<PVEUI>(game, EnumUIType.thePVEUI);
		PVEUICell chapter = null;
		Assert.True(game.RunUntil(() => (chapter = Array.Find(pveUI.panel_FuBenList.GetComponentsInChildren<PVEUICell>(), c => c.panel_LimitVipBuy.activeInHierarchy)) != null, 300));
		Play.Click(chapter.button_LimitVipBuy);
		LimitLevelsToBuyVipUI vipUI = Play.Screen<LimitLevelsToBuyVipUI>(game, EnumUIType.theLimitLevelsToBuyVipUI);
		LimitLevelsToBuyVipUICell[] vipCells = vipUI.panel_List.GetComponentsInChildren<LimitLevelsToBuyVipUICell>();
		Assert.Equal(2, vipCells.Length);
		Assert.Equal("10", vipCells[0].label_price.text);
		int sent = game.Server.RequestCount("BuyActLimitReward");
		Play.Click(vipCells[1].button_Buy);
		Assert.Equal(LanguageManager.Instance.GetText((int)TheReasonForFailFlag.Not_Vip_Level), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("BuyActLimitReward"));
		using (Heard bought = Heard.Listen("BuyActLimitReward"))
		{
			Play.Click(vipCells[0].button_Buy);
			Assert.True(game.RunUntil(() => bought.Count > 0, 600));
		}
		Assert.Equal(new List<int> { 0 }, ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>().GetLimitLevelsVipRewardData(act).buyRewardList);
		Assert.True(vipUI.panel_List.GetComponentsInChildren<LimitLevelsToBuyVipUICell>()[0].sprite_HasBuy.gameObject.activeSelf);
		Assert.Equal("30", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		UIManager.Instance.CloseMutexUI(EnumUIType.theShowItemUI);
		Play.Click(vipUI.button_Close);

		MainUI mainUI = Play.MainUI();
		Assert.True(mainUI.button_LimitLevelBuy.gameObject.activeSelf);
		Play.Click(mainUI.button_LimitLevelBuy);
		LimitLevelsToBuyUI limitUI = Play.Screen<LimitLevelsToBuyUI>(game, EnumUIType.theLimitLevelsToBuyUI);
		Assert.Equal("30", limitUI.label_Money.text);
		Assert.Equal(2, limitUI.panel_List.GetComponentsInChildren<LimitLevelsToBuyUICell>().Length);
		Play.Click(limitUI.button_Buy);
		Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		Assert.Null(UIManager.Instance.GetUI<LimitLevelsToBuyUI>(EnumUIType.theLimitLevelsToBuyUI));
		Assert.Empty(ModuleManager.Instance.GetModule<LimitLevelsToBuyModule>().limitLevelRewardList);
		Assert.False(mainUI.button_LimitLevelBuy.gameObject.activeSelf);
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		Assert.Equal((silver + 25000).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		lock (game.Server.State.Sync)
		{
			Assert.False(player.LimitOffers.ContainsKey(act));
			Assert.Equal(0, player.Gold);
			Assert.Equal(silver + 25000, player.Silver);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	// Goods dearer than the gold held: refused with the gold-short box (nothing sent), whose button opens the recharge
	// screen with VIP 0's choices. A choice sends the order this platform sends (createPayOrder); the stand-in refuses
	// it as unpaid, the refusal shows, and gold, VIP and the month card stay as they were on both sides.
	[Fact]
	public void RechargeChoiceIsRefusedAsUnpaid()
	{
		GameState.Player player = Play.EnterMainCity(game);
		lock (game.Server.State.Sync)
		{
			Play.SetLevel(game, player, 20);
			player.Gold = 0;
		}
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;
		ShopUI shop = OpenShopTab(EnumShopUIListType.propsList);
		Play.Click(shop.panel_PropsList.GetComponentsInChildren<ShopUIPropsCell>()[2].button_Buy);
		int sent = game.Server.RequestCount("storeBuy");
		Play.Click(Play.Screen<BatchBuyItemUI>(game, EnumUIType.theBatchBuyUI).button_Confire);
		Assert.Equal("[ff0000]" + LanguageManager.Instance.GetText(20005) + "[-]", Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("storeBuy"));
		Play.Click(Play.Box().button_Confire);
		RechargeUI recharge = Play.Screen<RechargeUI>(game, EnumUIType.theRechargeUI);
		RechargeUICell[] choices = recharge.panel_RechargeList.GetComponentsInChildren<RechargeUICell>();
		Assert.Equal(2, choices.Length);
		Assert.Equal("6", choices[0].label_Money.text);
		Assert.Equal("60", choices[0].label_GiveGold.text);
		Assert.True(choices[0].Sprite_First_Back.gameObject.activeSelf);
		Assert.Equal(2, recharge.panel_RewardList.GetComponentsInChildren<GoodsCell>().Length);

		RechargeModule rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
		OfficialEventsMonthCardData monthCard = ModuleManager.Instance.GetModule<OfficialEventsModule>().officialEventsMonthCardData;
		int monthCardStat = monthCard.Stat;
		int orders = game.Server.RequestCount("createPayOrder");
		Play.Click(choices[0].button_Recharge);
		Assert.True(game.RunUntil(() => Play.Tip() == "createPayOrder: payment is not available here, nothing was paid", 600));
		Assert.Equal(orders + 1, game.Server.RequestCount("createPayOrder"));
		Assert.Empty(rechargeModule.orderInfoDict);
		Assert.Equal(0, rechargeModule.PayTotal);
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
		Assert.Equal(monthCardStat, monthCard.Stat);
		lock (game.Server.State.Sync)
		{
			Assert.Equal(0, player.Gold);
			Assert.Equal(0, player.VipLevel);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	// While a festival runs, its goods stand in for those they name (the first goods, 10 gold and 3 a day at VIP 0 at
	// the lantern festival) on both sides; the counts of an earlier day no longer count.
	[Fact]
	public void FestivalGoodsAndANewDay()
	{
		GameState.Player player = Play.EnterMainCity(game);
		GameState state = game.Server.State;
		int festival = state.FestivalId;
		long start = state.FestivalStartTime, end = state.FestivalEndTime;
		lock (state.Sync)
		{
			Play.SetLevel(game, player, 20);
			player.Gold = 10;
			player.ShopBuys[FirstGoods.ToString()] = 2;
			player.ShopBuyDay = GameState.Now() / (24L * 3600 * 1000) - 1;
			state.FestivalId = (int)EnumOfficialFestivalType.yuanxiaojie;
			state.FestivalStartTime = GameState.Now() - 3600 * 1000;
			state.FestivalEndTime = GameState.Now() + 3600 * 1000;
		}
		try
		{
			Play.EnterMainCity(game, reload: true);
			int before = game.Exceptions.Count;
			ShopUI shop = OpenShopTab(EnumShopUIListType.propsList);
			ShopUIPropsCell[] cells = shop.panel_PropsList.GetComponentsInChildren<ShopUIPropsCell>();
			Assert.Equal(3, cells.Length);
			ShopUIPropsCell cell = Array.Find(cells, c => c.label_Money.text == "10" && c.label_Count.text == "今日可购买数量3");
			Play.Click(cell.button_Buy);
			using (Heard bought = Heard.Listen("storeBuy"))
			{
				Play.Click(Play.Screen<BatchBuyItemUI>(game, EnumUIType.theBatchBuyUI).button_Confire);
				Assert.True(game.RunUntil(() => bought.Count > 0, 600));
			}
			Assert.Equal(1, ModuleManager.Instance.GetModule<ShopModule>().buyItemsDic[FirstGoods.ToString()]);
			lock (state.Sync)
			{
				Assert.Equal(0, player.Gold);
				Assert.Equal(1, player.ShopBuys[FirstGoods.ToString()]);
			}
			Assert.Equal(before, game.Exceptions.Count);
		}
		finally
		{
			lock (state.Sync)
			{
				state.FestivalId = festival;
				state.FestivalStartTime = start;
				state.FestivalEndTime = end;
			}
		}
	}

	/// <summary>
	/// Opens the shop from MainUI (storeInfo asked for) and shows the tab.
	/// </summary>
	private ShopUI OpenShopTab(EnumShopUIListType tab)
	{
		int asked = game.Server.RequestCount("storeInfo");
		Play.Click(Play.MainUI().button_Shop);
		ShopUI shop = Play.Screen<ShopUI>(game, EnumUIType.theShopUI);
		Assert.Equal(asked + 1, game.Server.RequestCount("storeInfo"));
		Play.Click(tab == EnumShopUIListType.propsList ? shop.checkbox_PropsList : shop.checkbox_GiftBagList);
		return shop;
	}
}
