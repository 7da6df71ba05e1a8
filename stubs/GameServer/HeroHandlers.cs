// Stand-in for the game server's requests of heroes, battle team, recruiting, destiny, great soldiers and talents: not a rebuilt server.
// It answers the hero screens (strengthen, advance, compose shards, sell, expand the bag, skins, the major's level-up),
// the battle team (a hero into a slot, the formation, a partner discharged), the shop's hero draws, destiny and the
// great soldiers' gifts, from the player's heroes, shards, items, wallet, team and the rest of this part in GameState,
// with the fields the client's handlers read; what an answer changes in the client's other modules comes in its itemMap
// (FiltrationModules: WalletEntity, addHeroList, removeHeroList, bagItem, manualAddExpInfo; the goods given and taken
// through GameGoods). The costs and gains are the ones the client shows (the tables' prices, the hero experience of
// HeroItemData, the draws' gold); talents are the client's own (TalentModule, from the hero's advance). It also gives
// a new character its starting heroes.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class HeroHandlers
	{
		// Ids of the heroes a player gets (the major heroes have theirs, 10431 and 10432).
		public const long FirstHeroId = 20001;
		// Item ids of the currencies and of a hero's feeding experience (EnumBaseProperties, HeroPrototype.GetBaseExp).
		public const int SilverId = 100053;
		public const int HeroExpId = 100062;
		// A hero in an advance requirement that stands for copies of the advancing hero (HeroAdvanceUI.selfPropsId).
		public const int SelfHeroReq = 9999;
		// Slots one expansion of the hero bag adds.
		public const int HeroBagStep = 5;
		// Recruiting: the item a plain draw uses (ShopUIBuyHeroCell), the gold of the paid draws (BuyHeroItemData), the
		// time until a free draw is due again (the client reads only the time), the heroes of a ten-draw.
		public const int RecruitItemId = 10173;
		public const int MiddleDrawGold = 80;
		public const int HighDrawGold = 280;
		public const int TenDrawGold = 2680;
		public const long FreeDrawInterval = 24L * 3600 * 1000;
		public const int TenDrawHeroes = 10;
		// The draw types as ShopModule.SendBuyHeroMessage sends them (EnumBuyHeroType; 7: the guide's middle draw).
		public const int DrawLow = 0, DrawMiddle = 1, DrawHigh = 2, DrawFirstMiddle = 3, DrawFirstHigh = 4, DrawTen = 5, DrawGuideMiddle = 7;
		// The use of a gift to a great soldier (PropsItemPrototype useFunc: EnumUseType.IncreaseGeneralLike).
		public const int GiftUseType = 5;
		// Destiny: what lighting the next destiny costs (the client reads the costs from the server only).
		public const int DestinyPointCost = 3;
		public const int DestinySilverCost = 1000;
		// Partner slots of the team (HeroPostionPrototype's rows after the six that fight).
		public const int PartnerSlots = 6;
		// Hero experience per level and quality (HeroItemData.expMultipleValue).
		private static readonly int[] expMultiple = { 0, 4, 6, 8, 10, 12 };

		// The character creation and the guide's first draw give (tables: HeroPrototype, HeroComposePrototype,
		// PropsItemPrototype): a hero to raise, two plain heroes to feed or sell, the shards of one hero and an advance pill.
		private static readonly int[] startHeroes = { 10020411, 10020511, 10020511 };
		private const int StartShardId = 10210003;
		private const int StartShardNum = 10;
		private const int StartAdvanceItem = 10170011;

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public HeroHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.PlayerCreated += GiveStartingGoods;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["StrengHero"] = StrengHero;
			handlers["AddHeroExp"] = AddHeroExp;
			handlers["AdvanceHero"] = AdvanceHero;
			handlers["CompoundHero"] = CompoundHero;
			handlers["SellHero"] = SellHero;
			handlers["ExpandHeroBag"] = ExpandHeroBag;
			handlers["ChangeHeroSkin"] = ChangeHeroSkin;
			handlers["HeroAddToTeam"] = HeroAddToTeam;
			handlers["ChangeTroops"] = ChangeTroops;
			handlers["DischargeHero"] = DischargeHero;
			handlers["DrawHero"] = DrawHero;
			handlers["getDestinyNum"] = GetDestinyNum;
			handlers["destinyAdd"] = DestinyAdd;
			handlers["AddManualExp"] = AddManualExp;
		}

		/// <summary>
		/// A great soldier of the player (GreatSoldierItemData): a character's affection level and experience.
		/// </summary>
		public class Manual
		{
			public int CharactorId;
			public int Level = 1;
			public int Exp;
			public int Order;
		}

		private void GiveStartingGoods(GameState.Player player)
		{
			// The team's slots after the six that fight are the partners' (BattleTeamUIPartner: slot 6 on).
			while (player.Team.Count < GameState.TeamSize + PartnerSlots)
				player.Team.Add(0);
			foreach (int templateId in startHeroes)
				AddHero(player, templateId);
			GameGoods.Give(player, StartShardId, StartShardNum, new JsonObject());
			GameGoods.Give(player, StartAdvanceItem, 1, new JsonObject());
		}

		#region Player's heroes
		public static GameState.Hero AddHero(GameState.Player player, int templateId)
		{
			GameState.Hero hero = new GameState.Hero { HeroId = player.NextHeroId++, TemplateId = templateId };
			player.Heroes.Add(hero);
			return hero;
		}

		public static GameState.Hero FindHero(GameState.Player player, long heroId)
		{
			return player.Heroes.Find(h => h.HeroId == heroId);
		}

		public static GameState.Hero Major(GameState.Player player)
		{
			return FindHero(player, player.MajorHeroId);
		}

		/// <summary>
		/// A hero as HeroItemData.GetHeroItemData reads it.
		/// </summary>
		public static JsonObject HeroEntry(GameTables tables, GameState.Player player, GameState.Hero hero)
		{
			return new JsonObject
			{
				["heroID"] = hero.HeroId, ["level"] = hero.Level, ["classLevel"] = hero.ClassLevel,
				["exp"] = hero.Exp, ["templateID"] = hero.TemplateId, ["equipMap"] = GearHandlers.EquipMap(tables, player, hero.HeroId),
			};
		}

		/// <summary>
		/// The shards as HeroShardItemData.GetHeroShardItemData reads them.
		/// </summary>
		public static JsonArray ShardMap(GameState.Player player)
		{
			JsonArray shards = new JsonArray();
			foreach (KeyValuePair<int, int> shard in player.HeroShards)
				shards.Add(new JsonObject { ["shardID"] = shard.Key, ["num"] = shard.Value });
			return shards;
		}

		private static bool InTeam(GameState.Player player, long heroId)
		{
			return player.Team.Contains(heroId) || player.Troops.Contains(heroId);
		}

		private static int HeroesOutsideTeam(GameState.Player player)
		{
			int count = 0;
			foreach (GameState.Hero hero in player.Heroes)
			{
				if (!InTeam(player, hero.HeroId))
					count++;
			}
			return count;
		}

		private static List<long> IdList(JsonObject data, string key)
		{
			List<long> ids = new List<long>();
			JsonArray array = data[key] as JsonArray;
			if (array != null)
			{
				foreach (JsonNode node in array)
				{
					long id;
					if (node != null && long.TryParse(node.ToString(), out id))
						ids.Add(id);
				}
			}
			return ids;
		}

		/// <summary>
		/// A "k=v,k=v" column of a table row (BasePrototype.GetPrototypeDictionary).
		/// </summary>
		private static Dictionary<int, int> Pairs(Dictionary<string, string> row, string key)
		{
			Dictionary<int, int> pairs = new Dictionary<int, int>();
			string text;
			if (row == null || !row.TryGetValue(key, out text))
				return pairs;
			foreach (string pair in text.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split('=');
				int k, v;
				if (parts.Length >= 2 && int.TryParse(parts[0], out k) && int.TryParse(parts[1], out v))
					pairs[k] = v;
			}
			return pairs;
		}

		private Dictionary<string, string> HeroRow(GameState.Hero hero)
		{
			return server.Tables.Row("HeroPrototype", hero.TemplateId) ?? server.Tables.Row("HeroMajorPrototype", hero.TemplateId);
		}

		private int Quality(GameState.Hero hero)
		{
			int quality = GameTables.Int(HeroRow(hero), "quality");
			return quality >= 0 && quality < expMultiple.Length ? quality : 0;
		}

		/// <summary>
		/// The experience a hero gives when fed to another: its own and its table's (ItemData.AllExp).
		/// </summary>
		private int FeedExp(GameState.Hero hero)
		{
			int baseExp;
			Pairs(HeroRow(hero), "swallowExp").TryGetValue(HeroExpId, out baseExp);
			return hero.Exp + baseExp;
		}

		/// <summary>
		/// The total experience at which a hero of the quality stands at the level (HeroItemData.GetNextHasExp: the sum of
		/// k*k for k up to the level, times the quality's multiple).
		/// </summary>
		private static int LevelExp(int level, int quality)
		{
			return level * (level + 1) * (2 * level + 1) / 6 * expMultiple[quality];
		}

		/// <summary>
		/// Raises the hero's level as far as its experience reaches, up to the major's level.
		/// </summary>
		private void ApplyHeroLevel(GameState.Player player, GameState.Hero hero)
		{
			int quality = Quality(hero);
			int cap = Major(player).Level;
			while (hero.Level < cap && quality > 0 && hero.Exp >= LevelExp(hero.Level + 1, quality))
				hero.Level++;
		}
		#endregion

		#region Hero screens
		/// <summary>
		/// Strengthens a hero (HeroUpUI.SendStrengthenHeroMessage): type 1 feeds it the heroes of strengList, type 2 buys the
		/// rest of its level and type 3 up to five levels with hero soul; each point of experience costs a silver (the
		/// screen's cost labels). HeroUpUI.ResponseStrengthenHeroData reads "hero"; the fed heroes and the wallet come in
		/// the itemMap.
		/// </summary>
		private JsonObject StrengHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Hero hero = FindHero(player, AccountHandlers.Number(request.Data, "heroID", 0));
			if (hero == null || hero.HeroId == player.MajorHeroId)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengHero: no hero " + AccountHandlers.Text(request.Data, "heroID") + " to strengthen");
			if (hero.Level >= Major(player).Level)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengHero: the hero is at the major's level");
			long type = AccountHandlers.Number(request.Data, "strengType", 0);
			JsonObject itemMap = new JsonObject();
			int exp = 0;
			if (type == 1)
			{
				List<GameState.Hero> fed = new List<GameState.Hero>();
				foreach (long id in IdList(request.Data, "strengList"))
				{
					GameState.Hero food = FindHero(player, id);
					if (food == null || food == hero || id == player.MajorHeroId || InTeam(player, id) || fed.Contains(food))
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengHero: hero " + id + " cannot be fed");
					fed.Add(food);
					exp += FeedExp(food);
				}
				if (fed.Count == 0)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengHero: no hero to feed");
				if (!GameGoods.Has(player, GameGoods.Silver, exp))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengHero: not enough silver");
				JsonArray removed = new JsonArray();
				foreach (GameState.Hero food in fed)
				{
					player.Heroes.Remove(food);
					removed.Add(food.HeroId);
				}
				itemMap["removeHeroList"] = removed;
			}
			else if (type == 2 || type == 3)
			{
				int quality = Quality(hero);
				int level = hero.Level;
				for (int step = 0; step < (type == 2 ? 1 : 5) && level < Major(player).Level; step++)
				{
					int need = LevelExp(level + 1, quality) - hero.Exp - exp;
					if (need <= 0 || player.HeroSoul < exp + need || player.Silver < exp + need)
						break;
					exp += need;
					level++;
				}
				if (exp == 0)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengHero: not enough hero soul");
				GameGoods.GiveHeroSoul(player, -exp, itemMap);
			}
			else
			{
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengHero: unknown strengType " + type);
			}
			GameGoods.Give(player, GameGoods.Silver, -exp, itemMap);
			hero.Exp += exp;
			ApplyHeroLevel(player, hero);
			return new JsonObject { ["hero"] = HeroEntry(server.Tables, player, hero), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// The major takes the levels its experience reaches (PlayerModule.SendMajorUpLevelMessage): each level uses up the
		/// experience MajorExpPrototype names for it. PlayerModule.ResponseAddHeroExpData reads "expResponse".
		/// </summary>
		private JsonObject AddHeroExp(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Hero major = Major(player);
			bool levelUp = false;
			while (true)
			{
				int need = GameTables.Int(server.Tables.Row("MajorExpPrototype", 10470000 + 1000 + major.Level), "exp");
				Dictionary<string, string> next = server.Tables.Row("MajorExpPrototype", 10470000 + 1000 + major.Level + 1);
				if (need <= 0 || next == null || major.Exp < need)
					break;
				major.Exp -= need;
				major.Level++;
				levelUp = true;
			}
			return new JsonObject { ["expResponse"] = new JsonObject { ["exp"] = major.Exp, ["level"] = major.Level, ["levelUp"] = levelUp } };
		}

		/// <summary>
		/// Advances a hero to its table's next form (HeroAdvanceUI): the requirement's level, silver, items and copies of the
		/// hero are used up. HeroAdvanceUI.ResponseAdvanceHeroData reads "hero".
		/// </summary>
		private JsonObject AdvanceHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Hero hero = FindHero(player, AccountHandlers.Number(request.Data, "heroID", 0));
			if (hero == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "AdvanceHero: no hero " + AccountHandlers.Text(request.Data, "heroID"));
			Dictionary<string, string> row = HeroRow(hero);
			int nextId = GameTables.Int(row, "nextID");
			Dictionary<string, string> req = server.Tables.Row("AdvancedRequestPrototype", GameTables.Int(row, "nextReq"));
			if (nextId == 0 || req == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "AdvanceHero: the hero cannot advance further");
			if (hero.Level < GameTables.Int(req, "levelReq"))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "AdvanceHero: the hero's level is too low");
			Dictionary<int, int> needs = Pairs(req, "itemReq");
			List<GameState.Hero> copies = player.Heroes.FindAll(h => h != hero && h.TemplateId == hero.TemplateId && h.Exp == 0 && !InTeam(player, h.HeroId));
			foreach (KeyValuePair<int, int> need in needs)
			{
				if (need.Key == SelfHeroReq ? copies.Count < need.Value : !GameGoods.Has(player, need.Key, need.Value))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "AdvanceHero: not enough of " + need.Key);
			}
			JsonObject itemMap = new JsonObject();
			JsonArray removed = new JsonArray();
			foreach (KeyValuePair<int, int> need in needs)
			{
				if (need.Key == SelfHeroReq)
				{
					for (int i = 0; i < need.Value; i++)
					{
						player.Heroes.Remove(copies[i]);
						removed.Add(copies[i].HeroId);
					}
				}
				else
				{
					GameGoods.Give(player, need.Key, -need.Value, itemMap);
				}
			}
			hero.TemplateId = nextId;
			hero.ClassLevel++;
			if (removed.Count > 0)
				itemMap["removeHeroList"] = removed;
			return new JsonObject { ["hero"] = HeroEntry(server.Tables, player, hero), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Composes the hero of a shard (HeroUIManager.SendCompoundHeroMessage) from HeroComposePrototype's number of
		/// shards. HeroModule.GotCompoundHeroData reads "heroShard" (the shards left); the hero comes in the itemMap.
		/// </summary>
		private JsonObject CompoundHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			Dictionary<string, string> row = server.Tables.Row("HeroComposePrototype", shardId);
			int have;
			player.HeroShards.TryGetValue(shardId, out have);
			int need = GameTables.Int(row, "composeNum");
			if (row == null || need <= 0 || have < need)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CompoundHero: not enough shards " + shardId);
			if (HeroesOutsideTeam(player) >= player.HeroBagSize)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CompoundHero: the hero bag is full");
			// The shards left come in heroShard, set after the itemMap: a stack used up would come back at 0 after an
			// addHeroShardList entry of 0 had removed it (HeroModule.SetHeroShardItemData adds a stack it lacks).
			GameGoods.Give(player, shardId, -need, new JsonObject());
			JsonObject itemMap = new JsonObject();
			GameGoods.Give(player, GameTables.Int(row, "targetID"), 1, itemMap);
			return new JsonObject { ["heroShard"] = new JsonObject { ["shardID"] = shardId, ["num"] = have - need }, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Sells the heroes of sellList for their tables' silver price (HeroModule.SendSellHeroMessage). The heroes and the
		/// wallet come in the itemMap; TheItemSellUIManager shows the silver of "showMap".
		/// </summary>
		private JsonObject SellHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Hero> sold = new List<GameState.Hero>();
			int silver = 0;
			foreach (long id in IdList(request.Data, "sellList"))
			{
				GameState.Hero hero = FindHero(player, id);
				Dictionary<string, string> row = hero == null ? null : HeroRow(hero);
				if (hero == null || InTeam(player, id) || GameTables.Int(row, "canSell") != 1 || sold.Contains(hero))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "SellHero: hero " + id + " cannot be sold");
				sold.Add(hero);
				int price;
				Pairs(row, "salePrice").TryGetValue(SilverId, out price);
				silver += price;
			}
			if (sold.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "SellHero: no hero to sell");
			JsonArray removed = new JsonArray();
			foreach (GameState.Hero hero in sold)
			{
				player.Heroes.Remove(hero);
				removed.Add(hero.HeroId);
			}
			JsonObject itemMap = new JsonObject { ["removeHeroList"] = removed };
			GameGoods.Give(player, GameGoods.Silver, silver, itemMap);
			return new JsonObject { ["showMap"] = new JsonArray(new JsonObject { ["pid"] = SilverId, ["num"] = silver }), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Adds HeroBagStep slots to the hero bag for the gold HeroModule.HeroBagExpandCost names. HeroUIManager reads the new
		/// size as "maxSellNum"; the wallet comes in the itemMap.
		/// </summary>
		private JsonObject ExpandHeroBag(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int cost = (player.HeroBagSize - 100) * 5 + 25;
			JsonObject itemMap = new JsonObject();
			if (cost < 0 || !GameGoods.Give(player, GameGoods.Gold, -cost, itemMap))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ExpandHeroBag: not enough gold");
			player.HeroBagSize += HeroBagStep;
			return new JsonObject { ["maxSellNum"] = player.HeroBagSize, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// The skins as HeroSkinModule.LoadHeroSkinData reads them: the one worn and those owned, by character id.
		/// </summary>
		public static JsonObject HeroSkinEntity(GameState.Player player)
		{
			JsonObject worn = new JsonObject();
			foreach (KeyValuePair<int, int> skin in player.HeroSkins)
				worn[skin.Key.ToString()] = skin.Value;
			JsonObject owned = new JsonObject();
			foreach (KeyValuePair<int, List<int>> skins in player.OwnedHeroSkins)
			{
				JsonArray list = new JsonArray();
				foreach (int skinId in skins.Value)
					list.Add(skinId);
				owned[skins.Key.ToString()] = list;
			}
			return new JsonObject { ["heroSkin"] = worn, ["allHeroSkin"] = owned };
		}

		/// <summary>
		/// Wears a skin (HeroSkinModule.SendChangeHeroSkinData): skinType 1 is a skin won (SpecialHideScene), which is owned
		/// from then on; skinType 0 puts on an owned one (SkinSetUI), skin 0 being the hero's own look.
		/// ResponseChangeHeroSkinData reads "heroSkinEntity".
		/// </summary>
		private JsonObject ChangeHeroSkin(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int charId = (int)AccountHandlers.Number(request.Data, "charID", 0);
			int skinId = (int)AccountHandlers.Number(request.Data, "skinID", 0);
			List<int> owned;
			player.OwnedHeroSkins.TryGetValue(charId, out owned);
			if (AccountHandlers.Number(request.Data, "skinType", 0) == 1)
			{
				if (owned == null)
					player.OwnedHeroSkins[charId] = owned = new List<int>();
				if (!owned.Contains(skinId))
					owned.Add(skinId);
			}
			else if (skinId != 0 && (owned == null || !owned.Contains(skinId)))
			{
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ChangeHeroSkin: skin " + skinId + " of " + charId + " is not owned");
			}
			player.HeroSkins[charId] = skinId;
			return new JsonObject { ["heroSkinEntity"] = HeroSkinEntity(player) };
		}
		#endregion

		#region Recruiting
		/// <summary>
		/// The draws as ShopModule.LoadShopBuyHeroData reads them: the high draws left to the tenth, the first paid draws
		/// made, and when each free draw is due.
		/// </summary>
		public static JsonObject HeroDrawEntity(GameState.Player player)
		{
			return new JsonObject
			{
				["drawNum"] = (10 - player.HighDraws % 10) % 10, ["firstBule"] = player.FirstMiddleDrawn ? 1 : 0,
				["firstPurple"] = player.FirstHighDrawn ? 1 : 0, ["lastBetterDrawTime"] = player.NextMiddleFreeDraw,
				["lastBestDrawTime"] = player.NextHighFreeDraw,
			};
		}

		/// <summary>
		/// Draws heroes (ShopModule.SendBuyHeroMessage: drawType). A plain draw uses a recruit item; a middle or high draw
		/// is free when due (then due again a day later) and else costs its gold, as do the first paid ones and the
		/// ten-draw. The hero is the first of HeroPrototype that the tier's buySign names (BuyHeroViewUI: low, middle,
		/// high). ShopModule.ResponseBuyHeroData reads heroDrawEntity and showMap; the heroes, the wallet and the bag come
		/// in the itemMap.
		/// </summary>
		private JsonObject DrawHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long type = AccountHandlers.Number(request.Data, "drawType", -1);
			long now = GameState.Now();
			int tier = type == DrawLow ? 0 : type == DrawMiddle || type == DrawFirstMiddle || type == DrawGuideMiddle ? 1 : 2;
			int count = type == DrawTen ? TenDrawHeroes : 1;
			int gold = 0;
			if (type == DrawMiddle && now < player.NextMiddleFreeDraw || type == DrawFirstMiddle)
				gold = MiddleDrawGold;
			else if (type == DrawHigh && now < player.NextHighFreeDraw || type == DrawFirstHigh)
				gold = HighDrawGold;
			else if (type == DrawTen)
				gold = TenDrawGold;
			else if (type != DrawLow && type != DrawMiddle && type != DrawHigh && type != DrawGuideMiddle)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DrawHero: unknown drawType " + type);
			if (type == DrawLow && !GameGoods.Has(player, RecruitItemId, 1))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DrawHero: no recruit item");
			if (!GameGoods.Has(player, GameGoods.Gold, gold))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DrawHero: not enough gold");
			if (HeroesOutsideTeam(player) + count > player.HeroBagSize)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DrawHero: the hero bag is full");
			Dictionary<string, string> drawn = server.Tables.Rows("HeroPrototype").Find(row =>
			{
				string[] signs = row.ContainsKey("buySign") ? row["buySign"].Split(',') : new string[0];
				return tier < signs.Length && signs[tier].Trim() != "0" && signs[tier].Trim() != string.Empty;
			});
			if (drawn == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DrawHero: no hero of that draw in HeroPrototype");

			JsonObject itemMap = new JsonObject();
			if (type == DrawLow)
				GameGoods.Give(player, RecruitItemId, -1, itemMap);
			GameGoods.Give(player, GameGoods.Gold, -gold, itemMap);
			if (gold == 0 && (type == DrawMiddle || type == DrawHigh))
			{
				if (type == DrawMiddle)
					player.NextMiddleFreeDraw = now + FreeDrawInterval;
				else
					player.NextHighFreeDraw = now + FreeDrawInterval;
			}
			if (type == DrawFirstMiddle)
				player.FirstMiddleDrawn = true;
			if (type == DrawFirstHigh)
				player.FirstHighDrawn = true;
			if (tier == 2)
				player.HighDraws += count;
			int templateId = GameTables.Int(drawn, "pid");
			GameGoods.Give(player, templateId, count, itemMap);
			return new JsonObject
			{
				["heroDrawEntity"] = HeroDrawEntity(player),
				["showMap"] = new JsonArray(new JsonObject { ["pid"] = templateId, ["num"] = count }),
				["itemMap"] = itemMap,
			};
		}
		#endregion

		#region Destiny
		/// <summary>
		/// The destiny after the last one lit: DestinyPrototype's first row, then each row's nextID; null after the last.
		/// </summary>
		private static Dictionary<string, string> NextDestiny(GameTables tables, GameState.Player player)
		{
			if (player.DestinyId == 0)
			{
				List<Dictionary<string, string>> rows = tables.Rows("DestinyPrototype");
				return rows.Count > 0 ? rows[0] : null;
			}
			int next = GameTables.Int(tables.Row("DestinyPrototype", player.DestinyId), "nextID");
			return next == 0 ? null : tables.Row("DestinyPrototype", next);
		}

		private static JsonArray Properties(Dictionary<int, int> properties)
		{
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<int, int> property in properties)
				list.Add(new JsonObject { ["pid"] = property.Key, ["value"] = property.Value });
			return list;
		}

		/// <summary>
		/// The destiny as DestinyModule.LoadDestinyData reads it: the last one lit, how many, the points owned, the next
		/// one's cost and properties, and the properties of all those lit (summed by property).
		/// </summary>
		public static JsonObject DestinyEntity(GameTables tables, GameState.Player player)
		{
			Dictionary<int, int> all = new Dictionary<int, int>();
			for (int id = player.DestinyId; id != 0; )
			{
				Dictionary<string, string> row = tables.Row("DestinyPrototype", id);
				foreach (KeyValuePair<int, int> property in Pairs(row, "addition"))
				{
					int value;
					all.TryGetValue(property.Key, out value);
					all[property.Key] = value + property.Value;
				}
				id = GameTables.Int(row, "backID");
			}
			Dictionary<string, string> next = NextDestiny(tables, player);
			return new JsonObject
			{
				["destinyID"] = player.DestinyId, ["destinyNum"] = player.DestinyNum, ["point"] = player.DestinyPoints,
				["nextPoint"] = next == null ? 0 : DestinyPointCost, ["nextSilver"] = next == null ? 0 : DestinySilverCost,
				["nextPrototype"] = Properties(Pairs(next, "addition")), ["prototype"] = Properties(all),
			};
		}

		/// <summary>
		/// The destiny points owned (DestinyUI on opening). DestinyModule.ResponseGetDestinyNum reads "num".
		/// </summary>
		private JsonObject GetDestinyNum(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["num"] = player.DestinyPoints };
		}

		/// <summary>
		/// Lights the next destiny for its points and silver (DestinyUI's light-up). DestinyModule.ResponseActiveDestiny
		/// reads the major ("lead") and "destinyEntity"; the wallet comes in the itemMap.
		/// </summary>
		private JsonObject DestinyAdd(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			Dictionary<string, string> next = NextDestiny(server.Tables, player);
			if (next == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "destinyAdd: every destiny is lit");
			JsonObject itemMap = new JsonObject();
			if (player.DestinyPoints < DestinyPointCost || !GameGoods.Give(player, GameGoods.Silver, -DestinySilverCost, itemMap))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "destinyAdd: not enough destiny points or silver");
			player.DestinyPoints -= DestinyPointCost;
			player.DestinyId = GameTables.Int(next, "pid");
			player.DestinyNum++;
			return new JsonObject
			{
				["lead"] = HeroEntry(server.Tables, player, Major(player)), ["destinyEntity"] = DestinyEntity(server.Tables, player),
				["itemMap"] = itemMap,
			};
		}
		#endregion

		#region Great soldiers
		/// <summary>
		/// A great soldier as GreatSoldierItemData reads it, with the upgrade rate of its level (CelebrityPrototype).
		/// </summary>
		private static JsonObject ManualEntry(GameTables tables, Manual manual)
		{
			return new JsonObject
			{
				["templateID"] = manual.CharactorId, ["level"] = manual.Level, ["exp"] = manual.Exp, ["order"] = manual.Order,
				["rate"] = CelebrityRate(tables, manual.Level),
			};
		}

		private static Dictionary<string, string> Celebrity(GameTables tables, int level)
		{
			return tables.Rows("CelebrityPrototype").Find(row => GameTables.Int(row, "level") == level);
		}

		private static double CelebrityRate(GameTables tables, int level)
		{
			string text;
			double rate;
			Dictionary<string, string> row = Celebrity(tables, level);
			return row != null && row.TryGetValue("rate", out text) && double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rate) ? rate : 0;
		}

		/// <summary>
		/// The great soldiers as GreatSoldierModule.LoadGreatSoldierData reads them.
		/// </summary>
		public static JsonObject HeroManualsEntity(GameTables tables, GameState.Player player)
		{
			JsonArray list = new JsonArray();
			foreach (Manual manual in player.Manuals)
				list.Add(ManualEntry(tables, manual));
			return new JsonObject { ["heroList"] = list };
		}

		/// <summary>
		/// Gives gifts to a great soldier (GreatSoldierUI.SendGivinggift: useIDList, targetID, useType 0 one of each item,
		/// 1 all of them): each gives the affection its useFunc names; the soldier takes the levels its experience
		/// reaches (CelebrityPrototype: the experience that ends a level). GreatSoldierUI reads nothing of the answer; the
		/// soldier (manualAddExpInfo) and the gifts (bagItem) come in the itemMap.
		/// </summary>
		private JsonObject AddManualExp(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int charactorId = (int)AccountHandlers.Number(request.Data, "targetID", 0);
			Manual manual = player.Manuals.Find(m => m.CharactorId == charactorId);
			if (manual == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "AddManualExp: no great soldier " + charactorId);
			bool all = AccountHandlers.Number(request.Data, "useType", 0) == 1;
			int exp = 0;
			JsonObject itemMap = new JsonObject();
			foreach (long id in IdList(request.Data, "useIDList"))
			{
				int have;
				player.Items.TryGetValue((int)id, out have);
				int gain;
				Pairs(server.Tables.Row("PropsItemPrototype", id), "useFunc").TryGetValue(GiftUseType, out gain);
				if (have < 1 || gain <= 0)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "AddManualExp: no gift " + id);
				int used = all ? have : 1;
				exp += used * gain;
				GameGoods.Give(player, (int)id, -used, itemMap);
			}
			if (exp == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "AddManualExp: no gift");
			manual.Exp += exp;
			while (true)
			{
				Dictionary<string, string> level = Celebrity(server.Tables, manual.Level);
				if (level == null || Celebrity(server.Tables, manual.Level + 1) == null || manual.Exp < GameTables.Int(level, "exp"))
					break;
				manual.Level++;
			}
			itemMap["manualAddExpInfo"] = new JsonObject
			{
				["templateID"] = manual.CharactorId, ["level"] = manual.Level, ["exp"] = manual.Exp, ["crit"] = false,
				["rate"] = CelebrityRate(server.Tables, manual.Level),
			};
			return new JsonObject { ["itemMap"] = itemMap };
		}
		#endregion

		#region Battle team
		/// <summary>
		/// The team and the formation as BaseTeamModule.LoadHeroTeamData and LoadHeroTroopsData read them.
		/// </summary>
		private static JsonObject TeamEntity(GameState.Player player)
		{
			return new JsonObject { ["teamList"] = AccountHandlers.IdArray(player.Team), ["troops"] = AccountHandlers.IdArray(player.Troops) };
		}

		/// <summary>
		/// The major's level that opens a team slot (HeroPostionPrototype's row of that slot, in table order).
		/// </summary>
		private int SlotLevel(int slot)
		{
			List<Dictionary<string, string>> rows = server.Tables.Rows("HeroPostionPrototype");
			return slot < rows.Count ? GameTables.Int(rows[slot], "level") : int.MaxValue;
		}

		/// <summary>
		/// Puts a hero in a team slot (HeroChangeManagerUI.SendHeroAddToTeamMessage: heroID, postion), in place of the one
		/// there; a slot of the six that fight also holds the hero in the formation, where the one replaced stood or in the
		/// first free place. HeroChangeManagerUI.ResponseHeroAddToTeamData reads the team and the formation.
		/// </summary>
		private JsonObject HeroAddToTeam(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long heroId = AccountHandlers.Number(request.Data, "heroID", 0);
			int slot = (int)AccountHandlers.Number(request.Data, "postion", -1);
			GameState.Hero hero = FindHero(player, heroId);
			if (hero == null || player.Team.Contains(heroId))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "HeroAddToTeam: hero " + heroId + " cannot join the team");
			if (slot < 0 || slot >= player.Team.Count || Major(player).Level < SlotLevel(slot) || player.Team[slot] == player.MajorHeroId)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "HeroAddToTeam: slot " + slot + " is not open");
			long replaced = player.Team[slot];
			player.Team[slot] = heroId;
			if (slot < GameState.TeamSize)
			{
				int place = replaced != 0 ? player.Troops.IndexOf(replaced) : -1;
				if (place < 0)
					place = player.Troops.IndexOf(0);
				if (place >= 0)
					player.Troops[place] = heroId;
			}
			return TeamEntity(player);
		}

		/// <summary>
		/// Moves a hero of the formation to a place (BattleTeamUIBuzhen: heroID, postion), changing places with the one
		/// there. BattleTeamUIBuzhen.ResponseTroopsData reads "troops".
		/// </summary>
		private JsonObject ChangeTroops(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long heroId = AccountHandlers.Number(request.Data, "heroID", 0);
			int to = (int)AccountHandlers.Number(request.Data, "postion", -1);
			int from = heroId == 0 ? -1 : player.Troops.IndexOf(heroId);
			if (from < 0 || to < 0 || to >= player.Troops.Count)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ChangeTroops: hero " + heroId + " cannot move to " + to);
			player.Troops[from] = player.Troops[to];
			player.Troops[to] = heroId;
			return new JsonObject { ["troops"] = AccountHandlers.IdArray(player.Troops) };
		}

		/// <summary>
		/// Takes a hero out of the team (HeroInfoUI's discharge of a partner: heroID). HeroInfoUI.ResponseHeroXiexiaData reads
		/// the team and the formation.
		/// </summary>
		private JsonObject DischargeHero(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long heroId = AccountHandlers.Number(request.Data, "heroID", 0);
			int slot = heroId == 0 ? -1 : player.Team.IndexOf(heroId);
			if (slot < 0 || heroId == player.MajorHeroId)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "DischargeHero: hero " + heroId + " is not in the team");
			player.Team[slot] = 0;
			int place = player.Troops.IndexOf(heroId);
			if (place >= 0)
				player.Troops[place] = 0;
			return TeamEntity(player);
		}
		#endregion
	}
}
