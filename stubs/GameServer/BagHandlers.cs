// Stand-in for the game server's requests of the bag, melting and rebirth: not a rebuilt server.
// It answers using a prop (its row's useFunc in PropsItemPrototype, as the client reads it: the use type and its value,
// a chest's key and the goods it holds; feeding a pet), selling props and expanding the props bag (BagUIManager,
// TheItemSellUIManager), melting heroes, equipment and treasures into the goods of their rows' resolveItem and the
// rebirth of one of them (MeltUI), from the player's props, heroes, equipment, treasures and wallet in GameState.
// Goods given or taken go through GameGoods; the answers carry what the client's handlers read, and in "itemMap" the
// blocks its filtration classes apply (FiltrationModules).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class BagHandlers
	{
		// The use types of a prop, the first key of its useFunc (EnumUseType, numbered in order).
		public const int UseEnergy = 0;
		public const int UseVitatly = 1;
		public const int UseSilver = 2;
		public const int UsePetExp = 4;
		public const int UseChest = 7;
		// What Smelt and Rebirth name as the kind of their things (EnumMeltChoseType, numbered in order).
		public const int MeltHeroes = 0;
		public const int MeltEquipment = 1;
		public const int MeltTreasures = 2;
		// The most things one melt takes (MeltUI's five slots).
		public const int MeltMax = 5;
		// A hero in an advance requirement that stands for copies of the advancing hero (HeroAdvanceUI.selfPropsId).
		public const int SelfHeroReq = 9999;

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public BagHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("UseItem", UseItem);
			handlers.Add("ItemSell", ItemSell);
			handlers.Add("ExpandBag", ExpandBag);
			handlers.Add("Smelt", Smelt);
			handlers.Add("Rebirth", Rebirth);
		}

		#region Bag
		/// <summary>
		/// Uses num of a prop held (pid), as its row's useFunc says (PropsItemPrototype.GetUseType, GetUseTypeValue,
		/// GetUseTypeLimit): energy, stamina or silver of the value each; a chest gives the goods its useFunc names after
		/// the use type and its key, each time, and takes a key each time; a pet's experience goes to the pet of petID.
		/// BagUIManager.ResponseUseItem reads showMap (else the prop's own tip); PetFeedCellUI reads petInfo; the goods
		/// changed come in the itemMap.
		/// </summary>
		private JsonObject UseItem(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int pid = (int)AccountHandlers.Number(request.Data, "pid", 0);
			int num = (int)AccountHandlers.Number(request.Data, "num", 1);
			Dictionary<string, string> row = server.Tables.Row("PropsItemPrototype", pid);
			if (row == null || num <= 0 || !GameGoods.Has(player, pid, num))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "UseItem: not " + num + " of prop " + pid + " held");
			List<KeyValuePair<int, int>> useFunc = GameTables.Pairs(row, "useFunc");
			if (GameTables.Int(row, "type") != 1 || useFunc.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "UseItem: prop " + pid + " is not used");
			int useType = useFunc[0].Key;
			long value = (long)useFunc[0].Value * num;
			int useLimit = GameTables.Int(row, "useLimit");
			if (useLimit > MajorLevel(player))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "UseItem: prop " + pid + " needs level " + useLimit);
			JsonObject itemMap = new JsonObject();
			JsonObject answer = new JsonObject { ["itemMap"] = itemMap };
			switch (useType)
			{
				case UseEnergy:
					GameGoods.Give(player, GameGoods.Energy, value, itemMap);
					break;
				case UseVitatly:
					GameGoods.Give(player, GameGoods.Vitatly, value, itemMap);
					break;
				case UseSilver:
					GameGoods.Give(player, GameGoods.Silver, value, itemMap);
					break;
				case UsePetExp:
					PetHandlers.Pet pet = player.Pets.Find(p => p.PetId == AccountHandlers.Number(request.Data, "petID", 0));
					if (pet == null)
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "UseItem: no pet " + AccountHandlers.Text(request.Data, "petID"));
					pet.Exp += (int)value;
					RaisePetLevel(pet);
					answer["petInfo"] = PetHandlers.PetJson(server.Tables, pet);
					break;
				case UseChest:
					// The key, as the client reads it: a chest with no level limit needs the prop of its second key.
					int key = useLimit == 0 && useFunc.Count > 1 ? useFunc[1].Key : 0;
					if (key != 0 && !GameGoods.Has(player, key, num))
						return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "UseItem: the key " + key + " is not held");
					if (key != 0)
						GameGoods.Give(player, key, -num, itemMap);
					JsonArray showMap = new JsonArray();
					for (int i = 1; i < useFunc.Count; i++)
					{
						if (useFunc[i].Key == key)
							continue;
						if (!GameGoods.Give(player, useFunc[i].Key, (long)useFunc[i].Value * num, itemMap))
							return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "UseItem: the stand-in gives no goods " + useFunc[i].Key);
						showMap.Add(new JsonObject { ["pid"] = useFunc[i].Key, ["num"] = useFunc[i].Value * num });
					}
					answer["showMap"] = showMap;
					break;
				default:
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "UseItem: prop " + pid + " is not used from the bag here (use type " + useType + ")");
			}
			GameGoods.Give(player, pid, -num, itemMap);
			return answer;
		}

		/// <summary>
		/// The pet takes the levels its experience reaches: PetLevelupPrototype's exp of a level is what it needs to
		/// leave it (PetModule.GetPetCurrentLevelExp), up to the last level of the table.
		/// </summary>
		private void RaisePetLevel(PetHandlers.Pet pet)
		{
			while (true)
			{
				Dictionary<string, string> level = server.Tables.Rows("PetLevelupPrototype").Find(r => GameTables.Int(r, "level") == pet.Level);
				if (level == null || GameTables.Int(level, "nextID") == 0 || pet.Exp < PetLevelsExp(pet.Level))
					return;
				pet.Level++;
			}
		}

		/// <summary>
		/// The experience of all levels up to and including the level.
		/// </summary>
		private int PetLevelsExp(int level)
		{
			int exp = 0;
			foreach (Dictionary<string, string> row in server.Tables.Rows("PetLevelupPrototype"))
				if (GameTables.Int(row, "level") <= level)
					exp += GameTables.Int(row, "exp");
			return exp;
		}

		/// <summary>
		/// Sells whole stacks of the props of sellList (template ids) that can be sold, at their silver price each
		/// (TheItemSellUIManager.CalcSellList). TheItemSellUIManager reads showMap; BagModule.ResponsePropsSell the
		/// props left (bagList); the props sold and the wallet come in the itemMap.
		/// </summary>
		private JsonObject ItemSell(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			List<int> sold = new List<int>();
			foreach (long id in AccountHandlers.Ids(request.Data, "sellList"))
			{
				if (!player.Items.ContainsKey((int)id) || GameTables.Int(server.Tables.Row("PropsItemPrototype", id), "sell") != 1)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ItemSell: prop " + id + " can't be sold");
				if (!sold.Contains((int)id))
					sold.Add((int)id);
			}
			if (sold.Count == 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "ItemSell: nothing to sell");
			long silver = 0;
			JsonObject itemMap = new JsonObject();
			foreach (int id in sold)
			{
				silver += (long)Price(server.Tables.Row("PropsItemPrototype", id)) * player.Items[id];
				GameGoods.Give(player, id, -player.Items[id], itemMap);
			}
			GameGoods.Give(player, GameGoods.Silver, silver, itemMap);
			return new JsonObject
			{
				["showMap"] = new JsonArray(new JsonObject { ["pid"] = GameGoods.Silver, ["num"] = silver }),
				["bagList"] = BagList(player), ["itemMap"] = itemMap,
			};
		}

		/// <summary>
		/// The props held as BagModule reads them (bagList).
		/// </summary>
		private static JsonArray BagList(GameState.Player player)
		{
			JsonArray bagList = new JsonArray();
			foreach (KeyValuePair<int, int> item in player.Items)
				bagList.Add(new JsonObject { ["templateID"] = item.Key, ["num"] = item.Value });
			return bagList;
		}

		/// <summary>
		/// Adds GearHandlers.ExpandSlots slots to the props bag for (slots - 30) * 5 + 25 gold (BagModule.PropsExpandCost).
		/// BagUIManager.ResponseExpandBagPropsData reads maxNum; the wallet comes in the itemMap.
		/// </summary>
		private JsonObject ExpandBag(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, GameGoods.Gold, -((player.BagSize - 30) * 5 + 25), itemMap))
				return AccountHandlers.Error(GearHandlers.ErrorNotEnough, "ExpandBag: not enough gold");
			player.BagSize += GearHandlers.ExpandSlots;
			return new JsonObject { ["maxNum"] = player.BagSize, ["itemMap"] = itemMap };
		}
		#endregion

		#region Melting and rebirth
		/// <summary>
		/// Melts up to five heroes, pieces of equipment or treasures (smeltType, smletList) that their rows let melt
		/// (canResolve), none worn nor in the team, heroes not advanced (HeroModule, EquipsModule, BagModule
		/// GetXxxMeltList): they are removed and the goods of their rows' resolveItem given. MeltUI.ResponseStartMeltData
		/// reads showMap; the things removed and the goods come in the itemMap.
		/// </summary>
		private JsonObject Smelt(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long type = AccountHandlers.Number(request.Data, "smeltType", -1);
			List<long> ids = AccountHandlers.Ids(request.Data, "smletList");
			if (ids.Count == 0 || ids.Count > MeltMax)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "Smelt: one to five things are melted");
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			foreach (long id in ids)
			{
				Dictionary<string, string> row = MeltRow(player, type, id, false);
				if (row == null || GameTables.Int(row, "canResolve") != 1 || ids.IndexOf(id) != ids.LastIndexOf(id))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "Smelt: " + id + " can't be melted");
				rows.Add(row);
			}
			JsonObject itemMap = new JsonObject();
			JsonArray removed = new JsonArray();
			SortedDictionary<int, long> gained = new SortedDictionary<int, long>();
			foreach (long id in ids)
			{
				if (type == MeltHeroes)
					player.Heroes.RemoveAll(h => h.HeroId == id);
				else if (type == MeltEquipment)
					player.Equipments.RemoveAll(e => e.EquipId == id);
				else
					player.Treasures.RemoveAll(t => t.TalismanId == id);
				removed.Add(id);
			}
			itemMap[type == MeltHeroes ? "removeHeroList" : type == MeltEquipment ? "removeEquipmentList" : "removeTalismanList"] = removed;
			foreach (Dictionary<string, string> row in rows)
				foreach (KeyValuePair<int, int> goods in GameTables.Pairs(row, "resolveItem"))
					Add(gained, goods.Key, goods.Value);
			return Given(player, gained, itemMap);
		}

		/// <summary>
		/// Takes one hero, piece of equipment or treasure (rebirthType, targetID) that its row lets be reborn back to its
		/// first level, for the gold MeltUI.SetRebirthInfo shows, and returns what was spent on it: a hero's experience
		/// as the silver it cost (HeroUpUI: a silver a point), leaving the advanced forms for the first (HeroPrototype
		/// nextID) with the silver and props each advance asked (AdvancedRequestPrototype itemReq); a piece's
		/// strengthening silver; a treasure's strengthening silver (15 a point, BagTreasureStrengthenUI) and what each
		/// refine level asked (IntensifyPrototype: moneyReq, itemReq, 9999 a copy of itself). MeltUI.ResponseStartRebirthData
		/// reads showMap; the thing reborn, the goods and the wallet come in the itemMap.
		/// </summary>
		private JsonObject Rebirth(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long type = AccountHandlers.Number(request.Data, "rebirthType", -1);
			long id = AccountHandlers.Number(request.Data, "targetID", 0);
			Dictionary<string, string> row = MeltRow(player, type, id, true);
			if (row == null || GameTables.Int(row, "canRebirth") != 1)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "Rebirth: " + id + " can't be reborn");
			SortedDictionary<int, long> gained = new SortedDictionary<int, long>();
			JsonObject itemMap = new JsonObject();
			long fee;
			if (type == MeltHeroes)
			{
				GameState.Hero hero = player.Heroes.Find(h => h.HeroId == id);
				fee = (hero.ClassLevel + 1) * 20;
				if (!GameGoods.Has(player, GameGoods.Gold, fee))
					return AccountHandlers.Error(GearHandlers.ErrorNotEnough, "Rebirth: not enough gold");
				Add(gained, GameGoods.Silver, hero.Exp);
				Dictionary<string, string> former;
				while ((former = server.Tables.Rows("HeroPrototype").Find(r => GameTables.Int(r, "nextID") == hero.TemplateId && GameTables.Int(r, "pid") != hero.TemplateId)) != null)
				{
					// The copies of the hero an advance took (SelfHeroReq) are not returned.
					foreach (KeyValuePair<int, int> need in GameTables.Pairs(server.Tables.Row("AdvancedRequestPrototype", GameTables.Int(former, "nextReq")), "itemReq"))
						if (need.Key != SelfHeroReq)
							Add(gained, need.Key, need.Value);
					hero.TemplateId = GameTables.Int(former, "pid");
				}
				hero.Level = 1;
				hero.Exp = 0;
				hero.ClassLevel = 0;
				itemMap["addHeroList"] = new JsonArray(new JsonObject
				{
					["heroID"] = hero.HeroId, ["level"] = hero.Level, ["classLevel"] = hero.ClassLevel, ["exp"] = hero.Exp,
					["templateID"] = hero.TemplateId, ["equipMap"] = GearHandlers.EquipMap(server.Tables, player, hero.HeroId),
				});
			}
			else if (type == MeltEquipment)
			{
				GameState.Equipment equipment = player.Equipments.Find(e => e.EquipId == id);
				fee = 50;
				if (!GameGoods.Has(player, GameGoods.Gold, fee))
					return AccountHandlers.Error(GearHandlers.ErrorNotEnough, "Rebirth: not enough gold");
				Add(gained, GameGoods.Silver, equipment.StrengSilver);
				equipment.StrengLevel = 1;
				equipment.StrengSilver = 0;
				itemMap["equipList"] = new JsonArray(GearHandlers.EquipmentEntity(equipment));
			}
			else
			{
				GameState.Treasure treasure = player.Treasures.Find(t => t.TalismanId == id);
				int quality = GameTables.Int(row, "quality");
				fee = quality == 4 ? 20 : quality == 5 ? 50 : 0;
				if (!GameGoods.Has(player, GameGoods.Gold, fee))
					return AccountHandlers.Error(GearHandlers.ErrorNotEnough, "Rebirth: not enough gold");
				Add(gained, GameGoods.Silver, (long)treasure.Exp * GearHandlers.TreasureExpSilver);
				foreach (Dictionary<string, string> cost in server.Tables.Rows("IntensifyPrototype"))
				{
					if (GameTables.Int(cost, "quality") != quality || GameTables.Int(cost, "intensify") >= treasure.RefineLevel)
						continue;
					Add(gained, GameGoods.Silver, GameTables.Int(cost, "moneyReq"));
					foreach (KeyValuePair<int, int> need in GameTables.Pairs(cost, "itemReq"))
						Add(gained, need.Key == GearHandlers.SelfTreasureId ? treasure.TemplateId : need.Key, need.Value);
				}
				treasure.StrengLevel = 0;
				treasure.Exp = 0;
				treasure.RefineLevel = 0;
				treasure.Refine.Clear();
				itemMap["addTalismanList"] = new JsonArray(GearHandlers.TreasureEntity(treasure));
			}
			GameGoods.Give(player, GameGoods.Gold, -fee, itemMap);
			return Given(player, gained, itemMap);
		}

		/// <summary>
		/// The table row of the player's hero, piece of equipment or treasure of the id, if it may be melted (rebirth:
		/// reborn): not worn, a hero neither the major nor in the team or the formation and, to melt, not advanced; to
		/// be reborn, raised above its first level (HeroModule.GetHeroMeltList, EquipsModule.GetEquipMeltList,
		/// BagModule.GetTreasureMeltList). Null otherwise.
		/// </summary>
		private Dictionary<string, string> MeltRow(GameState.Player player, long type, long id, bool rebirth)
		{
			if (type == MeltHeroes)
			{
				GameState.Hero hero = player.Heroes.Find(h => h.HeroId == id);
				if (hero == null || id == player.MajorHeroId || player.Team.Contains(id) || player.Troops.Contains(id))
					return null;
				if (rebirth ? hero.ClassLevel <= 0 && hero.Level <= 1 : hero.ClassLevel > 0)
					return null;
				return server.Tables.Row("HeroPrototype", hero.TemplateId);
			}
			if (type == MeltEquipment)
			{
				GameState.Equipment equipment = player.Equipments.Find(e => e.EquipId == id);
				if (equipment == null || equipment.HeroId != 0 || (rebirth && equipment.StrengLevel <= 1))
					return null;
				return server.Tables.Row("EquipmentPrototype", equipment.TemplateId);
			}
			if (type == MeltTreasures)
			{
				GameState.Treasure treasure = player.Treasures.Find(t => t.TalismanId == id);
				if (treasure == null || treasure.HeroId != 0 || (rebirth && treasure.StrengLevel < 1 && treasure.RefineLevel < 1))
					return null;
				return server.Tables.Row("TalismanPrototype", treasure.TemplateId);
			}
			return null;
		}

		/// <summary>
		/// Gives the goods gained and answers with them (showMap) and the itemMap.
		/// </summary>
		private static JsonObject Given(GameState.Player player, SortedDictionary<int, long> gained, JsonObject itemMap)
		{
			JsonArray showMap = new JsonArray();
			foreach (KeyValuePair<int, long> goods in gained)
			{
				if (goods.Value > 0 && GameGoods.Give(player, goods.Key, goods.Value, itemMap))
					showMap.Add(new JsonObject { ["pid"] = goods.Key, ["num"] = goods.Value });
			}
			return new JsonObject { ["showMap"] = showMap, ["itemMap"] = itemMap };
		}

		private static void Add(SortedDictionary<int, long> gained, int id, long num)
		{
			long held;
			gained.TryGetValue(id, out held);
			gained[id] = held + num;
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The main character's level (its hero's level, which the data load sends as the player's level).
		/// </summary>
		private static int MajorLevel(GameState.Player player)
		{
			GameState.Hero major = player.Heroes.Find(h => h.HeroId == player.MajorHeroId);
			return major == null ? 1 : major.Level;
		}

		private static int Price(Dictionary<string, string> row)
		{
			foreach (KeyValuePair<int, int> price in GameTables.Pairs(row, "price"))
				if (price.Key == GameGoods.Silver)
					return price.Value;
			return 0;
		}

		#endregion
	}
}
