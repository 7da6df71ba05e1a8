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
			player.VipLevel = 0;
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
