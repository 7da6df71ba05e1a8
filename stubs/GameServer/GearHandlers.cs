// Stand-in for the game server's requests of equipment and treasures: not a rebuilt server.
// It answers wearing and taking off, strengthening, refining, composing shards, selling and bag expansion of
// equipment and treasures, and the team screen's auto equip and auto strengthen, from the player's equipment,
// shards and treasures in GameState; costs and gains come from the client's tables (EquipmentPrototype,
// EquipmentComposePrototype, EquipLevelUpPrototype, TalismanPrototype, IntensifyPrototype). Answers carry what the
// client's handlers read, and in "itemMap" the blocks its filtration classes apply (FiltrationModules: equipList,
// removeEquipmentList, removeEquipmentShardList, removeTalismanList, bagItem, WalletEntity; the goods given and taken
// through GameGoods).
// It also gives the data load's blocks of them (equipment and its shards, treasures and their shards, what each hero
// wears), and a new character one piece of equipment for each equipment part and one treasure for each treasure part.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class GearHandlers
	{
		public const int ErrorNoGear = 40;
		public const int ErrorGearRule = 41;
		public const int ErrorNotEnough = 42;

		// Equipment parts and treasure parts: the hero's equipment slots (EnumEquipPart).
		public static readonly int[] EquipParts = { 1000101, 1000102, 1000103, 1000104 };
		public static readonly int[] TreasureParts = { 1000105, 1000106 };
		// Silver (the price and cost key of the tables), the treasure experience key (TalismanPrototype baseEXP),
		// the refining stone (EquipRinseUI) and the treasure refine table's "a copy of itself" (TreasureRefiningUI).
		public const int SilverId = 100053;
		public const int TreasureExpId = 100063;
		public const int RefineStoneId = 10176;
		public const int SelfTreasureId = 9999;
		// Equipment refine (EquipRinseUI): stones per reroll of the normal kind (the others take one), and the silver
		// and gold per reroll of the silver and gold kinds, as the screen shows them.
		public const int NormalRefineStones = 2;
		public const int SilverRefineCost = 3000;
		public const int GoldRefineCost = 5;
		// Treasure strengthening: silver per point of experience fed, and the highest level (BagTreasureStrengthenUI).
		public const int TreasureExpSilver = 15;
		public const int TreasureMaxLevel = 40;
		// Slots one bag expansion adds; the gold it costs grows by 5 a slot above the base (EquipsModule, BagModule).
		public const int ExpandSlots = 5;

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public GearHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.PlayerCreated += GiveStartingGear;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("DoEquip", DoEquip);
			handlers.Add("UnEquip", UnEquip);
			handlers.Add("StrengEquip", StrengEquip);
			handlers.Add("EquipmentRefine", EquipmentRefine);
			handlers.Add("DoRefine", DoRefine);
			handlers.Add("EquipShardCompose", EquipShardCompose);
			handlers.Add("SellEquipment", SellEquipment);
			handlers.Add("SellEquipmentShard", SellEquipmentShard);
			handlers.Add("expandEquipmentBag", ExpandEquipmentBag);
			handlers.Add("ExpandEquipShardBag", ExpandEquipShardBag);
			handlers.Add("EquipTalisman", EquipTalisman);
			handlers.Add("UnEquipTalisman", UnEquipTalisman);
			handlers.Add("StrengTalisman", StrengTalisman);
			handlers.Add("RefineTalisman", RefineTalisman);
			handlers.Add("SellTalisman", SellTalisman);
			handlers.Add("ExpendTalismanBag", ExpendTalismanBag);
			handlers.Add("atuoEquip", AutoEquip);
			handlers.Add("AutoStrengEquipment", AutoStrengEquipment);
		}

		#region Starting goods
		/// <summary>
		/// A new character's equipment and treasures: for each equipment part the lowest-quality piece of that part
		/// in EquipmentPrototype, for each treasure part the lowest-quality treasure of that part that can be worn in
		/// TalismanPrototype; none of them worn yet (the guide's auto equip puts them on).
		/// </summary>
		private void GiveStartingGear(GameState.Player player)
		{
			foreach (int part in EquipParts)
			{
				Dictionary<string, string> row = Lowest(server.Tables.Rows("EquipmentPrototype"), part, false);
				if (row != null)
					AddEquipment(player, int.Parse(row["pid"]));
			}
			foreach (int part in TreasureParts)
			{
				Dictionary<string, string> row = Lowest(server.Tables.Rows("TalismanPrototype"), part, true);
				if (row != null)
					AddTreasure(player, int.Parse(row["pid"]));
			}
		}

		private static Dictionary<string, string> Lowest(List<Dictionary<string, string>> rows, int part, bool wearable)
		{
			Dictionary<string, string> lowest = null;
			foreach (Dictionary<string, string> row in rows)
			{
				if (GameTables.Int(row, "part") != part || (wearable && GameTables.Int(row, "canEquip") != 1))
					continue;
				if (lowest == null || GameTables.Int(row, "quality") < GameTables.Int(lowest, "quality"))
					lowest = row;
			}
			return lowest;
		}

		/// <summary>
		/// A new piece of equipment of the template in the player's bag (level 1, not worn).
		/// </summary>
		public static GameState.Equipment AddEquipment(GameState.Player player, int templateId)
		{
			GameState.Equipment equipment = new GameState.Equipment { EquipId = player.NextGearId++, TemplateId = templateId };
			player.Equipments.Add(equipment);
			return equipment;
		}

		/// <summary>
		/// A new treasure of the template in the player's bag (level 0, not worn).
		/// </summary>
		public static GameState.Treasure AddTreasure(GameState.Player player, int templateId)
		{
			GameState.Treasure treasure = new GameState.Treasure { TalismanId = player.NextGearId++, TemplateId = templateId };
			player.Treasures.Add(treasure);
			return treasure;
		}
		#endregion

		#region Answer blocks (also the data load's)
		/// <summary>
		/// An equipment record as EquipItemData.GetEquipItemData reads it.
		/// </summary>
		public static JsonObject EquipmentEntity(GameState.Equipment equipment)
		{
			return new JsonObject
			{
				["equipID"] = equipment.EquipId, ["templateID"] = equipment.TemplateId, ["strengLevel"] = equipment.StrengLevel,
				["strengSilver"] = equipment.StrengSilver, ["equiped"] = equipment.HeroId != 0, ["heroID"] = equipment.HeroId,
				["refine"] = Map(equipment.Refine), ["refineShow"] = Map(equipment.RefineShow),
			};
		}

		/// <summary>
		/// A treasure record as TreasureItemData.GetTreasureItemData reads it.
		/// </summary>
		public static JsonObject TreasureEntity(GameState.Treasure treasure)
		{
			JsonObject refine = new JsonObject();
			foreach (KeyValuePair<int, int> value in treasure.Refine)
				refine[value.Key.ToString()] = value.Value;
			return new JsonObject
			{
				["talismanID"] = treasure.TalismanId, ["templateID"] = treasure.TemplateId, ["strengLevel"] = treasure.StrengLevel,
				["exp"] = treasure.Exp, ["refineLevel"] = treasure.RefineLevel, ["heroID"] = treasure.HeroId,
				["refinePrototype"] = refine,
			};
		}

		/// <summary>
		/// A shard stack as EquipShardItemData.GetEquipShardItemData (and TreasureDebrisItemData) read it.
		/// </summary>
		public static JsonObject ShardEntity(int shardId, int num)
		{
			return new JsonObject { ["shardID"] = shardId, ["num"] = num };
		}

		/// <summary>
		/// The data load's block of EquipsModule (equipMapEntity).
		/// </summary>
		public static JsonObject EquipMapEntity(GameState.Player player)
		{
			JsonObject equipMap = new JsonObject();
			foreach (GameState.Equipment equipment in player.Equipments)
				equipMap[equipment.EquipId.ToString()] = EquipmentEntity(equipment);
			JsonArray shardList = new JsonArray();
			foreach (KeyValuePair<int, int> shard in player.EquipmentShards)
				shardList.Add(ShardEntity(shard.Key, shard.Value));
			return new JsonObject
			{
				["equipMap"] = equipMap, ["shardList"] = shardList,
				["maxEquipNum"] = player.EquipBagSize, ["maxFragmentNum"] = player.EquipShardBagSize,
			};
		}

		/// <summary>
		/// The data load's treasure block of BagModule (talismanMapEntity).
		/// </summary>
		public static JsonObject TalismanMapEntity(GameState.Player player)
		{
			JsonObject talismanMap = new JsonObject();
			foreach (GameState.Treasure treasure in player.Treasures)
				talismanMap[treasure.TalismanId.ToString()] = TreasureEntity(treasure);
			return new JsonObject { ["maxTalismanNum"] = player.TreasureBagSize, ["talismanMap"] = talismanMap };
		}

		/// <summary>
		/// The data load's treasure shards (SnatchModule's talismanShardMapEntity).
		/// </summary>
		public static JsonArray TalismanShardMapEntity(GameState.Player player)
		{
			JsonArray shards = new JsonArray();
			foreach (KeyValuePair<int, int> shard in player.TreasureShards)
				shards.Add(ShardEntity(shard.Key, shard.Value));
			return shards;
		}

		/// <summary>
		/// What a hero wears, part -> id of the equipment or treasure (HeroItemData's equipMap).
		/// </summary>
		public static JsonObject EquipMap(GameTables tables, GameState.Player player, long heroId)
		{
			JsonObject map = new JsonObject();
			foreach (GameState.Equipment equipment in player.Equipments)
				if (equipment.HeroId == heroId)
					map[GameTables.Int(tables.Row("EquipmentPrototype", equipment.TemplateId), "part").ToString()] = equipment.EquipId;
			foreach (GameState.Treasure treasure in player.Treasures)
				if (treasure.HeroId == heroId)
					map[GameTables.Int(tables.Row("TalismanPrototype", treasure.TemplateId), "part").ToString()] = treasure.TalismanId;
			return map;
		}

		private static JsonObject Map(SortedDictionary<int, float> values)
		{
			JsonObject map = new JsonObject();
			foreach (KeyValuePair<int, float> value in values)
				map[value.Key.ToString()] = value.Value;
			return map;
		}
		#endregion

		#region Equipment
		/// <summary>
		/// Puts a piece of equipment on a hero (heroID, equipID): the piece the hero wore on that part comes off, and
		/// a hero who wore this piece loses it (EquipsModule.GotDoEquipData: equipHero, unEquipHero, equipment,
		/// unEquipment).
		/// </summary>
		private JsonObject DoEquip(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Hero hero = FindHero(player, request);
			GameState.Equipment equipment = FindEquipment(player, AccountHandlers.Number(request.Data, "equipID", 0));
			if (hero == null || equipment == null)
				return AccountHandlers.Error(ErrorNoGear, "DoEquip: no such hero or equipment");
			int part = EquipmentPart(equipment);
			JsonObject answer = new JsonObject();
			GameState.Hero formerWearer = equipment.HeroId != 0 && equipment.HeroId != hero.HeroId ? FindHero(player, equipment.HeroId) : null;
			GameState.Equipment replaced = player.Equipments.Find(e => e.HeroId == hero.HeroId && e != equipment && EquipmentPart(e) == part);
			if (replaced != null)
			{
				replaced.HeroId = 0;
				answer["unEquipment"] = EquipmentEntity(replaced);
			}
			equipment.HeroId = hero.HeroId;
			answer["equipHero"] = HeroHandlers.HeroEntry(server.Tables, player, hero);
			if (formerWearer != null)
				answer["unEquipHero"] = HeroHandlers.HeroEntry(server.Tables, player, formerWearer);
			answer["equipment"] = EquipmentEntity(equipment);
			return answer;
		}

		/// <summary>
		/// Takes a piece of equipment off its hero (equipID) (EquipsModule.GotUnEquipData: equipHero, equipment).
		/// </summary>
		private JsonObject UnEquip(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Equipment equipment = FindEquipment(player, AccountHandlers.Number(request.Data, "equipID", 0));
			GameState.Hero hero = equipment == null ? null : FindHero(player, equipment.HeroId);
			if (hero == null)
				return AccountHandlers.Error(ErrorNoGear, "UnEquip: no such equipment worn by a hero");
			if (EquipmentBagUsed(player) >= player.EquipBagSize)
				return AccountHandlers.Error(ErrorGearRule, "UnEquip: the equipment bag is full");
			equipment.HeroId = 0;
			return new JsonObject { ["equipHero"] = HeroHandlers.HeroEntry(server.Tables, player, hero), ["equipment"] = EquipmentEntity(equipment) };
		}

		/// <summary>
		/// Strengthens a piece of equipment (equipID; strengType 0 one level, 1 as many levels as the silver pays),
		/// up to twice the main character's level, each level costing the silver of EquipLevelUpPrototype for its
		/// level and the piece's quality; no critical strengthening (EquipUpUI, EquipsModule.GotStrengEquipData:
		/// equipment, strengList; itemMap: WalletEntity).
		/// </summary>
		private JsonObject StrengEquip(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Equipment equipment = FindEquipment(player, AccountHandlers.Number(request.Data, "equipID", 0));
			if (equipment == null)
				return AccountHandlers.Error(ErrorNoGear, "StrengEquip: no such equipment");
			JsonObject itemMap = new JsonObject();
			int levels = Strengthen(player, equipment, AccountHandlers.Number(request.Data, "strengType", 0) == 1 ? int.MaxValue : 1, itemMap);
			if (levels == 0)
				return AccountHandlers.Error(ErrorNotEnough, "StrengEquip: at the highest level or not enough silver");
			return new JsonObject { ["equipment"] = EquipmentEntity(equipment), ["strengList"] = new JsonArray(), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Raises the piece by up to the levels while below the cap and the silver pays; returns the levels gained.
		/// </summary>
		private int Strengthen(GameState.Player player, GameState.Equipment equipment, int levels, JsonObject itemMap)
		{
			int cap = 2 * MajorLevel(player);
			int quality = GameTables.Int(EquipmentRow(equipment), "quality");
			int gained = 0;
			while (gained < levels && equipment.StrengLevel < cap)
			{
				long cost = StrengthenCost(quality, equipment.StrengLevel);
				if (!GameGoods.Give(player, GameGoods.Silver, -cost, itemMap))
					break;
				equipment.StrengSilver += cost;
				equipment.StrengLevel++;
				gained++;
			}
			return gained;
		}

		/// <summary>
		/// The silver of strengthening a piece of the quality from the level (the last EquipLevelUpPrototype row of
		/// that level, as EquipLevelUpPrototype.GetEquipUpCost reads it; 0 without one).
		/// </summary>
		private long StrengthenCost(int quality, int level)
		{
			Dictionary<string, string> levelRow = null;
			foreach (Dictionary<string, string> row in server.Tables.Rows("EquipLevelUpPrototype"))
				if (GameTables.Int(row, "level") == level)
					levelRow = row;
			int cost;
			return levelRow != null && Pairs(levelRow, "cost").TryGetValue(quality, out cost) ? cost : 0;
		}

		/// <summary>
		/// Refines a piece of equipment (equipID, num rerolls, refineType 1 normal, 2 silver, 3 gold): takes the
		/// refining stones (two a reroll for the normal kind, one else) and the silver or gold, and offers for each
		/// refine value of the piece's EquipmentPrototype row that value once a reroll, kept until DoRefine
		/// (EquipRinseUI: refineShowMap; itemMap: bagItem, WalletEntity).
		/// </summary>
		private JsonObject EquipmentRefine(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Equipment equipment = FindEquipment(player, AccountHandlers.Number(request.Data, "equipID", 0));
			if (equipment == null)
				return AccountHandlers.Error(ErrorNoGear, "EquipmentRefine: no such equipment");
			int num = (int)Math.Max(1, AccountHandlers.Number(request.Data, "num", 1));
			long refineType = AccountHandlers.Number(request.Data, "refineType", 1);
			int stones = (refineType == 1 ? NormalRefineStones : 1) * num;
			long silver = refineType == 2 ? (long)SilverRefineCost * num : 0;
			long gold = refineType == 3 ? (long)GoldRefineCost * num : 0;
			if (!GameGoods.Has(player, RefineStoneId, stones) || !GameGoods.Has(player, GameGoods.Silver, silver)
				|| !GameGoods.Has(player, GameGoods.Gold, gold))
				return AccountHandlers.Error(ErrorNotEnough, "EquipmentRefine: not enough refining stones, silver or gold");
			JsonObject itemMap = new JsonObject();
			GameGoods.Give(player, RefineStoneId, -stones, itemMap);
			GameGoods.Give(player, GameGoods.Silver, -silver, itemMap);
			GameGoods.Give(player, GameGoods.Gold, -gold, itemMap);
			equipment.RefineShow.Clear();
			foreach (KeyValuePair<int, int> value in Pairs(EquipmentRow(equipment), "refine"))
				equipment.RefineShow[value.Key] = value.Value * num;
			return new JsonObject { ["refineShowMap"] = Map(equipment.RefineShow), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Keeps (handleType 1) or drops (2) the values the last refine offered (EquipsModule.GotDoEquipRinseData:
		/// equipment).
		/// </summary>
		private JsonObject DoRefine(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Equipment equipment = FindEquipment(player, AccountHandlers.Number(request.Data, "equipID", 0));
			if (equipment == null || equipment.RefineShow.Count == 0)
				return AccountHandlers.Error(ErrorNoGear, "DoRefine: no refine waiting on this equipment");
			if (AccountHandlers.Number(request.Data, "handleType", 0) == 1)
			{
				foreach (KeyValuePair<int, float> value in equipment.RefineShow)
				{
					float kept;
					equipment.Refine.TryGetValue(value.Key, out kept);
					equipment.Refine[value.Key] = kept + value.Value;
				}
			}
			equipment.RefineShow.Clear();
			return new JsonObject { ["equipment"] = EquipmentEntity(equipment) };
		}

		/// <summary>
		/// Composes the shards (shardID) into the piece of EquipmentComposePrototype's targetID, taking composeNum of
		/// them (EquipsModule.GotCompoundEquipData: shard; itemMap: equipList).
		/// </summary>
		private JsonObject EquipShardCompose(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			Dictionary<string, string> row = server.Tables.Row("EquipmentComposePrototype", shardId);
			int held;
			if (row == null || !player.EquipmentShards.TryGetValue(shardId, out held))
				return AccountHandlers.Error(ErrorNoGear, "EquipShardCompose: no such shards");
			int needed = GameTables.Int(row, "composeNum");
			if (needed <= 0 || held < needed)
				return AccountHandlers.Error(ErrorNotEnough, "EquipShardCompose: not enough shards");
			if (EquipmentBagUsed(player) >= player.EquipBagSize)
				return AccountHandlers.Error(ErrorGearRule, "EquipShardCompose: the equipment bag is full");
			// The shards left come in shard, set after the itemMap: a stack used up would come back at 0 after an
			// equipShardList entry of 0 had removed it (EquipsModule.SetEquipShardItemData adds a stack it lacks).
			GameGoods.Give(player, shardId, -needed, new JsonObject());
			JsonObject itemMap = new JsonObject();
			GameGoods.Give(player, GameTables.Int(row, "targetID"), 1, itemMap);
			return new JsonObject { ["shard"] = ShardEntity(shardId, held - needed), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Sells pieces of equipment not worn (equipIDList) for their price and the silver spent strengthening them
		/// (EquipItemData.SellCost) (TheItemSellUIManager: showMap; itemMap: removeEquipmentList, WalletEntity).
		/// </summary>
		private JsonObject SellEquipment(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Equipment> sold = new List<GameState.Equipment>();
			foreach (long id in AccountHandlers.Ids(request.Data, "equipIDList"))
			{
				GameState.Equipment equipment = FindEquipment(player, id);
				if (equipment == null || equipment.HeroId != 0 || GameTables.Int(EquipmentRow(equipment), "sell") != 1)
					return AccountHandlers.Error(ErrorGearRule, "SellEquipment: equipment " + id + " can't be sold");
				if (!sold.Contains(equipment))
					sold.Add(equipment);
			}
			if (sold.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "SellEquipment: nothing to sell");
			long silver = 0;
			JsonArray removed = new JsonArray();
			foreach (GameState.Equipment equipment in sold)
			{
				silver += Price(EquipmentRow(equipment)) + equipment.StrengSilver;
				player.Equipments.Remove(equipment);
				removed.Add(equipment.EquipId);
			}
			return Sold(player, silver, new JsonObject { ["removeEquipmentList"] = removed });
		}

		/// <summary>
		/// Sells whole stacks of equipment shards (sellList) at their price each (TheItemSellUIManager: showMap;
		/// itemMap: removeEquipmentShardList, WalletEntity).
		/// </summary>
		private JsonObject SellEquipmentShard(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<int> sold = new List<int>();
			foreach (long id in AccountHandlers.Ids(request.Data, "sellList"))
			{
				if (!player.EquipmentShards.ContainsKey((int)id))
					return AccountHandlers.Error(ErrorGearRule, "SellEquipmentShard: no shards " + id);
				if (!sold.Contains((int)id))
					sold.Add((int)id);
			}
			if (sold.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "SellEquipmentShard: nothing to sell");
			long silver = 0;
			JsonArray removed = new JsonArray();
			foreach (int shardId in sold)
			{
				silver += Price(server.Tables.Row("EquipmentComposePrototype", shardId)) * player.EquipmentShards[shardId];
				// The stacks go in removeEquipmentShardList: an equipShardList count of 0 would flag a shard whose
				// composeNum is 0 as ready to compose (EquipsModule.SetEquipShardItemData).
				GameGoods.Give(player, shardId, -player.EquipmentShards[shardId], new JsonObject());
				removed.Add(shardId);
			}
			return Sold(player, silver, new JsonObject { ["removeEquipmentShardList"] = removed });
		}

		/// <summary>
		/// A sale's answer: the silver gained given (GameGoods) and shown (showMap), and the itemMap with the sold things
		/// removed and the wallet.
		/// </summary>
		private static JsonObject Sold(GameState.Player player, long silver, JsonObject itemMap)
		{
			GameGoods.Give(player, GameGoods.Silver, silver, itemMap);
			return new JsonObject { ["showMap"] = new JsonArray(new JsonObject { ["pid"] = SilverId, ["num"] = silver }), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Adds ExpandSlots slots to the equipment bag for (slots - 30) * 5 + 25 gold (EquipsModule.EquipsExpandCost)
		/// (EquipUIManager: maxEquipNum; itemMap: WalletEntity).
		/// </summary>
		private JsonObject ExpandEquipmentBag(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = Expand(player, ref player.EquipBagSize, 30);
			if (itemMap == null)
				return AccountHandlers.Error(ErrorNotEnough, "expandEquipmentBag: not enough gold");
			return new JsonObject { ["maxEquipNum"] = player.EquipBagSize, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Adds ExpandSlots slots to the equipment shard bag for (slots - 50) * 5 + 25 gold
		/// (EquipsModule.EquipShardExpandCost) (EquipUIManager: maxShardNum; itemMap: WalletEntity).
		/// </summary>
		private JsonObject ExpandEquipShardBag(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = Expand(player, ref player.EquipShardBagSize, 50);
			if (itemMap == null)
				return AccountHandlers.Error(ErrorNotEnough, "ExpandEquipShardBag: not enough gold");
			return new JsonObject { ["maxShardNum"] = player.EquipShardBagSize, ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Takes the gold of a bag expansion and adds the slots: the itemMap with the wallet, null without the gold.
		/// </summary>
		private static JsonObject Expand(GameState.Player player, ref int size, int baseSize)
		{
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Gold, -((size - baseSize) * 5 + 25), itemMap))
				return null;
			size += ExpandSlots;
			return itemMap;
		}
		#endregion

		#region Treasures
		/// <summary>
		/// Puts a treasure on a hero (heroID, talismanID), as DoEquip does for equipment
		/// (BagModule.GotDoTalismanData: equipHero, unEquipHero, equipTalisman, unEquipTalisman).
		/// </summary>
		private JsonObject EquipTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Hero hero = FindHero(player, request);
			GameState.Treasure treasure = FindTreasure(player, AccountHandlers.Number(request.Data, "talismanID", 0));
			if (hero == null || treasure == null)
				return AccountHandlers.Error(ErrorNoGear, "EquipTalisman: no such hero or treasure");
			if (GameTables.Int(TreasureRow(treasure), "canEquip") != 1)
				return AccountHandlers.Error(ErrorGearRule, "EquipTalisman: this treasure can't be worn");
			int part = TreasurePart(treasure);
			JsonObject answer = new JsonObject();
			GameState.Hero formerWearer = treasure.HeroId != 0 && treasure.HeroId != hero.HeroId ? FindHero(player, treasure.HeroId) : null;
			GameState.Treasure replaced = player.Treasures.Find(t => t.HeroId == hero.HeroId && t != treasure && TreasurePart(t) == part);
			if (replaced != null)
			{
				replaced.HeroId = 0;
				answer["unEquipTalisman"] = TreasureEntity(replaced);
			}
			treasure.HeroId = hero.HeroId;
			answer["equipHero"] = HeroHandlers.HeroEntry(server.Tables, player, hero);
			if (formerWearer != null)
				answer["unEquipHero"] = HeroHandlers.HeroEntry(server.Tables, player, formerWearer);
			answer["equipTalisman"] = TreasureEntity(treasure);
			return answer;
		}

		/// <summary>
		/// Takes a treasure off its hero (talismanID) (BagModule.UnEquipTalismanData: unEquipHero, unEquipTalisman).
		/// </summary>
		private JsonObject UnEquipTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Treasure treasure = FindTreasure(player, AccountHandlers.Number(request.Data, "talismanID", 0));
			GameState.Hero hero = treasure == null ? null : FindHero(player, treasure.HeroId);
			if (hero == null)
				return AccountHandlers.Error(ErrorNoGear, "UnEquipTalisman: no such treasure worn by a hero");
			if (TreasureBagUsed(player) >= player.TreasureBagSize)
				return AccountHandlers.Error(ErrorGearRule, "UnEquipTalisman: the treasure bag is full");
			treasure.HeroId = 0;
			return new JsonObject { ["unEquipHero"] = HeroHandlers.HeroEntry(server.Tables, player, hero), ["unEquipTalisman"] = TreasureEntity(treasure) };
		}

		/// <summary>
		/// Feeds treasures not worn (talismanList) to a treasure (talismanID): it gains their base experience
		/// (TalismanPrototype baseEXP) and their own, for 15 silver a point, and takes the level that experience
		/// reaches by the formula BagTreasureStrengthenUI shows, up to level 40 (BagModule.ResponseTreasureStrengthen:
		/// equipTalisman; itemMap: removeTalismanList, WalletEntity).
		/// </summary>
		private JsonObject StrengTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Treasure treasure = FindTreasure(player, AccountHandlers.Number(request.Data, "talismanID", 0));
			if (treasure == null || GameTables.Int(TreasureRow(treasure), "canIntensify") != 1)
				return AccountHandlers.Error(ErrorNoGear, "StrengTalisman: no such treasure to strengthen");
			if (treasure.StrengLevel >= TreasureMaxLevel)
				return AccountHandlers.Error(ErrorGearRule, "StrengTalisman: at the highest level");
			List<GameState.Treasure> fed = new List<GameState.Treasure>();
			int exp = 0;
			foreach (long id in AccountHandlers.Ids(request.Data, "talismanList"))
			{
				GameState.Treasure material = FindTreasure(player, id);
				if (material == null || material == treasure || material.HeroId != 0 || fed.Contains(material))
					return AccountHandlers.Error(ErrorGearRule, "StrengTalisman: treasure " + id + " can't be fed");
				int baseExp;
				Pairs(TreasureRow(material), "baseEXP").TryGetValue(TreasureExpId, out baseExp);
				exp += baseExp + material.Exp;
				fed.Add(material);
			}
			if (fed.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "StrengTalisman: nothing to feed");
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Silver, -(long)exp * TreasureExpSilver, itemMap))
				return AccountHandlers.Error(ErrorNotEnough, "StrengTalisman: not enough silver");
			JsonArray removed = new JsonArray();
			foreach (GameState.Treasure material in fed)
			{
				player.Treasures.Remove(material);
				removed.Add(material.TalismanId);
			}
			treasure.Exp += exp;
			int quality = GameTables.Int(TreasureRow(treasure), "quality");
			while (treasure.StrengLevel < TreasureMaxLevel && TreasureLevelExp(treasure.StrengLevel + 1, quality) <= treasure.Exp)
				treasure.StrengLevel++;
			itemMap["removeTalismanList"] = removed;
			return new JsonObject { ["equipTalisman"] = TreasureEntity(treasure), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// The experience a treasure of the quality needs in all to reach the level: quality * 5 * (1² + ... + level²)
		/// + level * quality * 10 (BagTreasureStrengthenUI.getTalismanNextExp).
		/// </summary>
		public static long TreasureLevelExp(int level, int quality)
		{
			long squares = (long)level * (level + 1) * (2 * level + 1) / 6;
			return quality * 5 * squares + (long)level * quality * 10;
		}

		/// <summary>
		/// Refines a treasure (talismanID) one level below its refineMax: takes what IntensifyPrototype asks for its
		/// quality and refine level (itemReq: treasures of that template, 9999 copies of its own, not worn, never
		/// strengthened or refined; moneyReq silver); its refine value becomes the TalismanPrototype refine value times
		/// the level (TreasureRefiningUI; BagModule.ResponseTreasureRefining: equipTalisman; itemMap:
		/// removeTalismanList, WalletEntity).
		/// </summary>
		private JsonObject RefineTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Treasure treasure = FindTreasure(player, AccountHandlers.Number(request.Data, "talismanID", 0));
			if (treasure == null || GameTables.Int(TreasureRow(treasure), "canRefine") != 1)
				return AccountHandlers.Error(ErrorNoGear, "RefineTalisman: no such treasure to refine");
			Dictionary<string, string> row = TreasureRow(treasure);
			if (treasure.RefineLevel >= GameTables.Int(row, "refineMax"))
				return AccountHandlers.Error(ErrorGearRule, "RefineTalisman: at the highest refine level");
			Dictionary<string, string> cost = null;
			foreach (Dictionary<string, string> intensify in server.Tables.Rows("IntensifyPrototype"))
				if (cost == null && GameTables.Int(intensify, "quality") == GameTables.Int(row, "quality") && GameTables.Int(intensify, "intensify") == treasure.RefineLevel)
					cost = intensify;
			if (cost == null)
				return AccountHandlers.Error(ErrorGearRule, "RefineTalisman: no refine cost for this treasure");
			long silver = GameTables.Int(cost, "moneyReq");
			List<GameState.Treasure> used = new List<GameState.Treasure>();
			foreach (KeyValuePair<int, int> need in Pairs(cost, "itemReq"))
			{
				int templateId = need.Key == SelfTreasureId ? treasure.TemplateId : need.Key;
				List<GameState.Treasure> found = player.Treasures.FindAll(t => t != treasure && t.TemplateId == templateId && t.HeroId == 0
					&& t.Exp == 0 && t.RefineLevel == 0 && !used.Contains(t));
				if (found.Count < need.Value)
					return AccountHandlers.Error(ErrorNotEnough, "RefineTalisman: not enough treasures " + templateId);
				used.AddRange(found.GetRange(0, need.Value));
			}
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Silver, -silver, itemMap))
				return AccountHandlers.Error(ErrorNotEnough, "RefineTalisman: not enough silver");
			JsonArray removed = new JsonArray();
			foreach (GameState.Treasure material in used)
			{
				player.Treasures.Remove(material);
				removed.Add(material.TalismanId);
			}
			treasure.RefineLevel++;
			foreach (KeyValuePair<int, int> value in Pairs(row, "refine"))
				treasure.Refine[value.Key] = value.Value * treasure.RefineLevel;
			itemMap["removeTalismanList"] = removed;
			return new JsonObject { ["equipTalisman"] = TreasureEntity(treasure), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Sells treasures not worn (sellList) for their price and 15 silver a point of their experience
		/// (TheItemSellUIManager.CalcSellList) (showMap; itemMap: removeTalismanList, WalletEntity).
		/// </summary>
		private JsonObject SellTalisman(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<GameState.Treasure> sold = new List<GameState.Treasure>();
			foreach (long id in AccountHandlers.Ids(request.Data, "sellList"))
			{
				GameState.Treasure treasure = FindTreasure(player, id);
				if (treasure == null || treasure.HeroId != 0 || GameTables.Int(TreasureRow(treasure), "sell") != 1)
					return AccountHandlers.Error(ErrorGearRule, "SellTalisman: treasure " + id + " can't be sold");
				if (!sold.Contains(treasure))
					sold.Add(treasure);
			}
			if (sold.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "SellTalisman: nothing to sell");
			long silver = 0;
			JsonArray removed = new JsonArray();
			foreach (GameState.Treasure treasure in sold)
			{
				silver += Price(TreasureRow(treasure)) + (long)treasure.Exp * TreasureExpSilver;
				player.Treasures.Remove(treasure);
				removed.Add(treasure.TalismanId);
			}
			return Sold(player, silver, new JsonObject { ["removeTalismanList"] = removed });
		}

		/// <summary>
		/// Adds ExpandSlots slots to the treasure bag for (slots - 30) * 5 + 25 gold (BagModule.TreasureExpandCost)
		/// (BagUIManager: maxNum; itemMap: WalletEntity).
		/// </summary>
		private JsonObject ExpendTalismanBag(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = Expand(player, ref player.TreasureBagSize, 30);
			if (itemMap == null)
				return AccountHandlers.Error(ErrorNotEnough, "ExpendTalismanBag: not enough gold");
			return new JsonObject { ["maxNum"] = player.TreasureBagSize, ["itemMap"] = itemMap };
		}
		#endregion

		#region Team screen
		/// <summary>
		/// Auto equip (heroID): on each of the hero's empty equipment and treasure slots, the piece of that part not
		/// worn by anyone with the highest quality (BattleTeamUIControl, EquipsModule.GotAutoEquipData: equipHero,
		/// equipList, talismanList).
		/// </summary>
		private JsonObject AutoEquip(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Hero hero = FindHero(player, request);
			if (hero == null)
				return AccountHandlers.Error(ErrorNoGear, "atuoEquip: no such hero");
			JsonArray equipList = new JsonArray();
			foreach (int part in EquipParts)
			{
				if (player.Equipments.Exists(e => e.HeroId == hero.HeroId && EquipmentPart(e) == part))
					continue;
				GameState.Equipment best = null;
				foreach (GameState.Equipment equipment in player.Equipments)
					if (equipment.HeroId == 0 && EquipmentPart(equipment) == part
						&& (best == null || GameTables.Int(EquipmentRow(equipment), "quality") > GameTables.Int(EquipmentRow(best), "quality")))
						best = equipment;
				if (best == null)
					continue;
				best.HeroId = hero.HeroId;
				equipList.Add(EquipmentEntity(best));
			}
			JsonArray talismanList = new JsonArray();
			foreach (int part in TreasureParts)
			{
				if (player.Treasures.Exists(t => t.HeroId == hero.HeroId && TreasurePart(t) == part))
					continue;
				GameState.Treasure best = null;
				foreach (GameState.Treasure treasure in player.Treasures)
					if (treasure.HeroId == 0 && TreasurePart(treasure) == part && GameTables.Int(TreasureRow(treasure), "canEquip") == 1
						&& (best == null || GameTables.Int(TreasureRow(treasure), "quality") > GameTables.Int(TreasureRow(best), "quality")))
						best = treasure;
				if (best == null)
					continue;
				best.HeroId = hero.HeroId;
				talismanList.Add(TreasureEntity(best));
			}
			return new JsonObject { ["equipHero"] = HeroHandlers.HeroEntry(server.Tables, player, hero), ["equipList"] = equipList, ["talismanList"] = talismanList };
		}

		/// <summary>
		/// Auto strengthen (heroID): each piece of equipment the hero wears, in part order, strengthened as far as
		/// the cap and the silver allow (EquipsModule.AutoStrengthenEquip: upList of equipID and upLevel, equipList;
		/// itemMap: WalletEntity).
		/// </summary>
		private JsonObject AutoStrengEquipment(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			GameState.Hero hero = FindHero(player, request);
			if (hero == null)
				return AccountHandlers.Error(ErrorNoGear, "AutoStrengEquipment: no such hero");
			JsonArray upList = new JsonArray();
			JsonArray equipList = new JsonArray();
			JsonObject itemMap = new JsonObject();
			foreach (int part in EquipParts)
			{
				GameState.Equipment equipment = player.Equipments.Find(e => e.HeroId == hero.HeroId && EquipmentPart(e) == part);
				if (equipment == null)
					continue;
				int levels = Strengthen(player, equipment, int.MaxValue, itemMap);
				if (levels == 0)
					continue;
				upList.Add(new JsonObject { ["equipID"] = equipment.EquipId, ["upLevel"] = equipment.StrengLevel });
				equipList.Add(EquipmentEntity(equipment));
			}
			if (upList.Count == 0)
				return AccountHandlers.Error(ErrorNotEnough, "AutoStrengEquipment: nothing could be strengthened");
			return new JsonObject { ["upList"] = upList, ["equipList"] = equipList, ["itemMap"] = itemMap };
		}
		#endregion

		#region Helpers
		private static GameState.Hero FindHero(GameState.Player player, GameServer.Request request)
		{
			return FindHero(player, AccountHandlers.Number(request.Data, "heroID", 0));
		}

		private static GameState.Hero FindHero(GameState.Player player, long heroId)
		{
			return heroId == 0 ? null : player.Heroes.Find(h => h.HeroId == heroId);
		}

		private static GameState.Equipment FindEquipment(GameState.Player player, long equipId)
		{
			return player.Equipments.Find(e => e.EquipId == equipId);
		}

		private static GameState.Treasure FindTreasure(GameState.Player player, long talismanId)
		{
			return player.Treasures.Find(t => t.TalismanId == talismanId);
		}

		private Dictionary<string, string> EquipmentRow(GameState.Equipment equipment)
		{
			return server.Tables.Row("EquipmentPrototype", equipment.TemplateId) ?? new Dictionary<string, string>();
		}

		private Dictionary<string, string> TreasureRow(GameState.Treasure treasure)
		{
			return server.Tables.Row("TalismanPrototype", treasure.TemplateId) ?? new Dictionary<string, string>();
		}

		private int EquipmentPart(GameState.Equipment equipment)
		{
			return GameTables.Int(EquipmentRow(equipment), "part");
		}

		private int TreasurePart(GameState.Treasure treasure)
		{
			return GameTables.Int(TreasureRow(treasure), "part");
		}

		/// <summary>
		/// Equipment bag slots in use: the pieces no hero wears (EquipsModule.GetEquipListGuidNum).
		/// </summary>
		private static int EquipmentBagUsed(GameState.Player player)
		{
			return player.Equipments.FindAll(e => e.HeroId == 0).Count;
		}

		/// <summary>
		/// Treasure bag slots in use: the treasures no hero wears (BagModule.GetBagTreasureNum).
		/// </summary>
		private static int TreasureBagUsed(GameState.Player player)
		{
			return player.Treasures.FindAll(t => t.HeroId == 0).Count;
		}

		/// <summary>
		/// The main character's level (its hero's level, which the data load sends as the player's level).
		/// </summary>
		private static int MajorLevel(GameState.Player player)
		{
			GameState.Hero major = FindHero(player, player.MajorHeroId);
			return major == null ? 1 : major.Level;
		}

		private long Price(Dictionary<string, string> row)
		{
			int price;
			return row != null && Pairs(row, "price").TryGetValue(SilverId, out price) ? price : 0;
		}

		/// <summary>
		/// A table column of "key=value,key=value" pairs (BasePrototype.GetPrototypeDictionary).
		/// </summary>
		private static Dictionary<int, int> Pairs(Dictionary<string, string> row, string column)
		{
			Dictionary<int, int> pairs = new Dictionary<int, int>();
			string text;
			if (row == null || !row.TryGetValue(column, out text))
				return pairs;
			foreach (string pair in text.Split(','))
			{
				string[] parts = pair.Split('=');
				int key, value;
				if (parts.Length >= 2 && int.TryParse(parts[0], out key) && int.TryParse(parts[1], out value))
					pairs[key] = value;
			}
			return pairs;
		}

		#endregion
	}
}
