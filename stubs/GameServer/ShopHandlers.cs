// Stand-in for the game server's requests of the shop, VIP, limited packages and recharge: not a rebuilt server.
// It answers the shop's goods bought today and the VIP gift packages bought (storeInfo), a purchase of goods or of a
// VIP gift package with game currency (storeBuy) from the client's tables (ItemShopPrototype, VIPPackagePrototype),
// the VIP level and the VIP purchases counted (getVipInfo, reduce), and a limited package bought (BuyActLimitReward,
// LimitDungeonPackagePrototype, LimitDungeonVipPackagePrototype); the data load's list of the time-limited packages
// on offer comes from here. The VIP level comes only from paid recharge, which never happens here: the recharge and
// billing requests stay refused as unpaid (AccountHandlers), and nothing here grants gold, VIP or a month card.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class ShopHandlers
	{
		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public ShopHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["storeInfo"] = StoreInfo;
			handlers["storeBuy"] = StoreBuy;
			handlers["getVipInfo"] = GetVipInfo;
			handlers["reduce"] = Reduce;
			handlers["BuyActLimitReward"] = BuyActLimitReward;
		}

		/// <summary>
		/// The packages still on offer, ordered by act id (LimitLevelsToBuyModule.LoadLimitLevelRewardData stops at
		/// the first one that ended; LimitLevelsToBuyVipModule reads buyPackage: the VIP packages bought).
		/// </summary>
		internal static JsonObject ActLimitRewardMapEntity(GameState.Player player)
		{
			long now = GameState.Now();
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<int, long> offer in player.LimitOffers)
			{
				if (offer.Value < now)
					continue;
				JsonArray bought = new JsonArray();
				List<int> vips;
				if (player.LimitVipBought.TryGetValue(offer.Key, out vips))
				{
					foreach (int vip in vips)
						bought.Add(vip);
				}
				list.Add(new JsonObject { ["actID"] = offer.Key, ["overTime"] = offer.Value, ["buyPackage"] = bought });
			}
			return new JsonObject { ["actLimitList"] = list };
		}

		#region Shop
		/// <summary>
		/// The goods bought today by item id and the VIP gift packages bought (ShopModule.ResponseShopInfo).
		/// </summary>
		private static JsonObject StoreInfoEntity(GameState.Player player)
		{
			NewShopDay(player);
			JsonObject buyItems = new JsonObject();
			foreach (KeyValuePair<string, int> bought in player.ShopBuys)
				buyItems[bought.Key] = bought.Value;
			JsonArray gifts = new JsonArray();
			foreach (int gift in player.VipGifts)
				gifts.Add(gift);
			return new JsonObject { ["buyItems"] = buyItems, ["vipGiftList"] = gifts };
		}

		/// <summary>
		/// The counts of an earlier day are dropped.
		/// </summary>
		private static void NewShopDay(GameState.Player player)
		{
			long today = GameState.Now() / (24L * 3600 * 1000);
			if (player.ShopBuyDay != today)
			{
				player.ShopBuys.Clear();
				player.ShopBuyDay = today;
			}
		}

		/// <summary>
		/// ShopModule.ResponseShopInfoData: the shop's purchases so far.
		/// </summary>
		private JsonObject StoreInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["storeInfo"] = StoreInfoEntity(player) };
		}

		/// <summary>
		/// Buys itemNum of the goods itemID (storeType "item": the shop's row of that item on sale, the price rising by
		/// pricePlus with each bought today, at most vipLimit's count for the player's VIP level a day) or the VIP gift
		/// package itemID (storeType "gift": once, from its VIP level, for its gold). ShopModule.ResponseShopBuyData
		/// reads storeInfo and showMap (the goods shown); itemMap brings the goods and the wallet.
		/// </summary>
		private JsonObject StoreBuy(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			string itemText = AccountHandlers.Text(request.Data, "itemID") ?? "";
			long num = AccountHandlers.Number(request.Data, "itemNum", 0);
			if (num < 1)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "storeBuy: itemNum " + num);
			JsonObject itemMap = new JsonObject();
			JsonArray showMap = new JsonArray();
			NewShopDay(player);
			if (AccountHandlers.Text(request.Data, "storeType") == "gift")
			{
				Dictionary<string, string> gift = server.Tables.Row("VIPPackagePrototype", AccountHandlers.Number(request.Data, "itemID", 0));
				if (gift == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "storeBuy: no VIP gift package " + itemText);
				int giftId = (int)Number(gift, "pid");
				if (player.VipGifts.Contains(giftId))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "storeBuy: the gift package " + giftId + " was bought already");
				if (player.VipLevel < Number(gift, "vipLevel"))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "storeBuy: the gift package needs VIP " + gift["vipLevel"]);
				error = Pay(player, GameGoods.Gold, Number(gift, "price"), GameTables.Pairs(gift, "reward"), itemMap, showMap);
				if (error != null)
					return error;
				player.VipGifts.Add(giftId);
			}
			else
			{
				Dictionary<string, string> goods = OnSale(itemText);
				if (goods == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "storeBuy: the shop sells no " + itemText);
				int bought;
				player.ShopBuys.TryGetValue(itemText, out bought);
				string limitText;
				goods.TryGetValue("vipLimit", out limitText);
				string[] limits = (limitText ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
				if (limits.Length > 0)
				{
					long limit = player.VipLevel < limits.Length ? long.Parse(limits[player.VipLevel]) : 0;
					if (bought + num > limit)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "storeBuy: " + (limit - bought) + " more of " + itemText + " may be bought today");
				}
				long price = Number(goods, "price");
				long pricePlus = Number(goods, "pricePlus");
				long cost = 0;
				for (long i = 0; i < num; i++)
					cost += price + pricePlus * (bought + i);
				List<KeyValuePair<int, int>> got = new List<KeyValuePair<int, int>>();
				got.Add(new KeyValuePair<int, int>((int)Number(goods, "itemID"), (int)num));
				error = Pay(player, (int)Number(goods, "currencyType"), cost, got, itemMap, showMap);
				if (error != null)
					return error;
				player.ShopBuys[itemText] = bought + (int)num;
			}
			return new JsonObject { ["storeInfo"] = StoreInfoEntity(player), ["showMap"] = showMap, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// The shop's row of the item on sale (ShopModule.GetShopItemProps): those of no festival, a row of the festival
		/// running in place of the row it names (changeShop); null when none sells it.
		/// </summary>
		private Dictionary<string, string> OnSale(string itemId)
		{
			long now = GameState.Now();
			int festival = state.FestivalId != 0 && now >= state.FestivalStartTime && now < state.FestivalEndTime ? state.FestivalId : 0;
			List<Dictionary<string, string>> rows = server.Tables.Rows("ItemShopPrototype");
			foreach (Dictionary<string, string> row in rows)
			{
				if (festival != 0 && Number(row, "activeID") == festival && row["itemID"] == itemId
					&& rows.Exists(r => r["pid"] == row["changeShop"] && Number(r, "activeID") == 0))
					return row;
			}
			foreach (Dictionary<string, string> row in rows)
			{
				if (Number(row, "activeID") != 0 || row["itemID"] != itemId)
					continue;
				if (festival != 0 && rows.Exists(r => Number(r, "activeID") == festival && r["changeShop"] == row["pid"]))
					continue;
				return row;
			}
			return null;
		}
		#endregion

		#region VIP
		/// <summary>
		/// VipModule.ResponseGetVipInfoData: the VIP level (0 unless paid for), no VIP rewards claimed, and the
		/// purchases counted against the VIP level (permission: VIPPricePrototype methodID -> bought; the legion's
		/// visits paid with gold).
		/// </summary>
		private JsonObject GetVipInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject
			{
				["vipInfo"] = new JsonObject
				{
					["vipLevel"] = player.VipLevel, ["vipLoginReward"] = 0, ["vipReward"] = new JsonArray(),
					["permission"] = new JsonObject { [LegionHandlers.VisitMethodId.ToString()] = player.LegionGoldVisits },
				},
			};
		}

		/// <summary>
		/// VipModule.SendReduceMessage (nothing in the client calls it); its handler reads only code 0. Nothing changes.
		/// </summary>
		private JsonObject Reduce(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["code"] = 0 };
		}
		#endregion

		#region Limited packages
		/// <summary>
		/// Buys the package of the offer actID for gold (the table's price): without packageID the act's package
		/// (LimitDungeonPackagePrototype, from its vipLimit), which ends the offer; with packageID the act's VIP package
		/// of that VIP level (LimitDungeonVipPackagePrototype), once. LimitLevelsToBuyUI and LimitLevelsToBuyVipUI read
		/// actLimitRewardMapEntity; itemMap brings the rewards and the wallet.
		/// </summary>
		private JsonObject BuyActLimitReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int actId = (int)AccountHandlers.Number(request.Data, "actID", 0);
			long overTime;
			if (!player.LimitOffers.TryGetValue(actId, out overTime) || overTime < GameState.Now())
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "BuyActLimitReward: no offer " + actId + " runs");
			JsonObject itemMap = new JsonObject();
			if (AccountHandlers.Text(request.Data, "packageID") == null)
			{
				Dictionary<string, string> package = server.Tables.Rows("LimitDungeonPackagePrototype").Find(r => Number(r, "dungeonID") == actId);
				if (package == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "BuyActLimitReward: the act " + actId + " has no package");
				if (player.VipLevel < Number(package, "vipLimit"))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "BuyActLimitReward: the package needs VIP " + package["vipLimit"]);
				error = Pay(player, GameGoods.Gold, Price(GameTables.Pairs(package, "price")), GameTables.Pairs(package, "reward"), itemMap, new JsonArray());
				if (error != null)
					return error;
				player.LimitOffers.Remove(actId);
				player.LimitVipBought.Remove(actId);
			}
			else
			{
				int vip = (int)AccountHandlers.Number(request.Data, "packageID", -1);
				Dictionary<string, string> package = server.Tables.Rows("LimitDungeonVipPackagePrototype").Find(r => Number(r, "dungeonID") == actId);
				Dictionary<int, List<KeyValuePair<int, int>>> rewards = Groups(package, "reward");
				if (package == null || !rewards.ContainsKey(vip))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "BuyActLimitReward: the act " + actId + " has no VIP " + vip + " package");
				if (player.VipLevel < vip)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "BuyActLimitReward: the package needs VIP " + vip);
				List<int> bought;
				if (!player.LimitVipBought.TryGetValue(actId, out bought))
				{
					bought = new List<int>();
					player.LimitVipBought[actId] = bought;
				}
				if (bought.Contains(vip))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "BuyActLimitReward: the VIP " + vip + " package was bought already");
				List<KeyValuePair<int, int>> price;
				Groups(package, "price").TryGetValue(vip, out price);
				error = Pay(player, GameGoods.Gold, Price(price), rewards[vip], itemMap, new JsonArray());
				if (error != null)
					return error;
				bought.Add(vip);
			}
			return new JsonObject { ["actLimitRewardMapEntity"] = ActLimitRewardMapEntity(player), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// The gold of a price (100054), 0 when it names none.
		/// </summary>
		private static long Price(List<KeyValuePair<int, int>> price)
		{
			if (price != null)
			{
				foreach (KeyValuePair<int, int> pair in price)
				{
					if (pair.Key == GameGoods.Gold)
						return pair.Value;
				}
			}
			return 0;
		}
		#endregion

		#region Table values
		// The goods GameGoods.Give keeps: the currencies, and the kinds of equipment, treasures, props and shards.
		private static readonly int[] keptIds = { GameGoods.Vitatly, GameGoods.Energy, GameGoods.Silver, GameGoods.Gold, GameGoods.Prestige };
		private static readonly int[] keptKinds = { 1014, 1016, 1017, 1022, 1023, 1024 };

		/// <summary>
		/// Takes cost of the currency and gives the goods (into itemMap and showMap); null, or the error answer when the
		/// player has too little or a good is of no kind the stand-in keeps (then nothing changed).
		/// </summary>
		private static JsonObject Pay(GameState.Player player, int currency, long cost, List<KeyValuePair<int, int>> goods, JsonObject itemMap, JsonArray showMap)
		{
			if (!GameGoods.Has(player, currency, cost))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "not enough of " + currency + ": " + cost + " needed");
			foreach (KeyValuePair<int, int> good in goods)
			{
				if (Array.IndexOf(keptIds, good.Key) < 0 && Array.IndexOf(keptKinds, GameGoods.Kind(good.Key)) < 0)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "the goods " + good.Key + " are not kept here");
			}
			GameGoods.Give(player, currency, -cost, itemMap);
			foreach (KeyValuePair<int, int> good in goods)
			{
				GameGoods.Give(player, good.Key, good.Value, itemMap);
				showMap.Add(new JsonObject { ["pid"] = good.Key, ["num"] = good.Value });
			}
			return null;
		}

		private static long Number(Dictionary<string, string> row, string key)
		{
			string text;
			long number;
			return row != null && row.TryGetValue(key, out text) && long.TryParse(text, out number) ? number : 0;
		}

		/// <summary>
		/// A grouped column ("group|id=num,id=num;group|...", as LimitDungeonVipPackagePrototype reads it).
		/// </summary>
		private static Dictionary<int, List<KeyValuePair<int, int>>> Groups(Dictionary<string, string> row, string key)
		{
			Dictionary<int, List<KeyValuePair<int, int>>> groups = new Dictionary<int, List<KeyValuePair<int, int>>>();
			string text;
			if (row == null || !row.TryGetValue(key, out text))
				return groups;
			foreach (string group in text.Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = group.Split('|');
				groups[int.Parse(parts[0])] = GameTables.Pairs(parts[1]);
			}
			return groups;
		}
		#endregion
	}
}
