// Stand-in for the game server's goods: not a rebuilt server. Puts the goods of a reward, a purchase or a price into
// the player's state by the id's kind (the currencies' ids of EnumBaseProperties; else the table its first four digits
// name, as Utilities.GetItemType reads them; will soul, which has no goods id, by GiveHeroSoul), and writes the blocks
// of the answer's "itemMap" that the client's filtration classes (FiltrationModules) apply: WalletEntity,
// vitatlyEntity, bagItem, equipList, equipShardList, addTalismanList, addTalismanShardList, petShardList, addHeroList,
// addHeroShardList.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class GameGoods
	{
		// The currencies' ids (EnumBaseProperties).
		public const int Vitatly = 100051;
		public const int Energy = 100052;
		public const int Silver = 100053;
		public const int Gold = 100054;
		public const int Prestige = 100056;

		/// <summary>
		/// The kind of a goods id: a currency, or the table of its first four digits (1002 heroes, 1014 equipment,
		/// 1016 treasures, 1017 props, 1021 hero shards, 1022 equipment shards, 1023 treasure shards, 1024 pet shards).
		/// </summary>
		public static int Kind(int id)
		{
			string text = id.ToString();
			return text.Length < 4 ? 0 : int.Parse(text.Substring(0, 4));
		}

		/// <summary>
		/// Adds num of the goods (num below 0 takes them away) to the player, and what changed to the itemMap.
		/// False (nothing changed) for an id of no kind the stand-in keeps, or when the player has too few to take.
		/// </summary>
		public static bool Give(GameState.Player player, int id, long num, JsonObject itemMap)
		{
			switch (id)
			{
				case Silver:
					return Wallet(ref player.Silver, num, player, itemMap);
				case Gold:
					return Wallet(ref player.Gold, num, player, itemMap);
				case Prestige:
					return Wallet(ref player.Reputation, num, player, itemMap);
				case Vitatly:
				case Energy:
					if (id == Vitatly ? player.Vitatly + num < 0 : player.Energy + num < 0)
						return false;
					if (id == Vitatly)
						player.Vitatly += (int)num;
					else
						player.Energy += (int)num;
					itemMap["vitatlyEntity"] = AccountHandlers.VitatlyEntity(player);
					return true;
			}
			switch (Kind(id))
			{
				case 1002:
					if (num < 0)
						return false;
					// A new hero wears nothing, so its entry needs no table.
					for (long i = 0; i < num; i++)
						List(itemMap, "addHeroList").Add(HeroHandlers.HeroEntry(null, player, HeroHandlers.AddHero(player, id)));
					return true;
				case 1014:
					if (num < 0)
						return false;
					for (long i = 0; i < num; i++)
						List(itemMap, "equipList").Add(GearHandlers.EquipmentEntity(GearHandlers.AddEquipment(player, id)));
					return true;
				case 1016:
					if (num < 0)
						return false;
					for (long i = 0; i < num; i++)
						List(itemMap, "addTalismanList").Add(GearHandlers.TreasureEntity(GearHandlers.AddTreasure(player, id)));
					return true;
				case 1017:
					return Stack(player.Items, id, num, itemMap, "bagItem", "templateID");
				case 1021:
					return Stack(player.HeroShards, id, num, itemMap, "addHeroShardList", "shardID");
				case 1022:
					return Stack(player.EquipmentShards, id, num, itemMap, "equipShardList", "shardID");
				case 1023:
					// SnatchModule.AddTestDebris adds the entry's num to the shards held: the entry is the change.
					return Stack(player.TreasureShards, id, num, itemMap, "addTalismanShardList", "shardID", true);
				case 1024:
					return Stack(player.PetShards, id, num, itemMap, "petShardList", "shardID");
				default:
					return false;
			}
		}

		/// <summary>
		/// Adds num of will soul (the wallet's heroSoul; num below 0 takes it away): EnumBaseProperties names no goods id
		/// for it (WillSoul is a property). False (nothing changed) when the player has too little to take.
		/// </summary>
		public static bool GiveHeroSoul(GameState.Player player, long num, JsonObject itemMap)
		{
			return Wallet(ref player.HeroSoul, num, player, itemMap);
		}

		/// <summary>
		/// Whether the player holds at least num of a currency or a stack (prop or shard).
		/// </summary>
		public static bool Has(GameState.Player player, int id, long num)
		{
			switch (id)
			{
				case Silver:
					return player.Silver >= num;
				case Gold:
					return player.Gold >= num;
				case Prestige:
					return player.Reputation >= num;
			}
			SortedDictionary<int, int> stacks = Stacks(player, id);
			int held;
			return stacks != null && stacks.TryGetValue(id, out held) && held >= num;
		}

		private static SortedDictionary<int, int> Stacks(GameState.Player player, int id)
		{
			switch (Kind(id))
			{
				case 1017:
					return player.Items;
				case 1021:
					return player.HeroShards;
				case 1022:
					return player.EquipmentShards;
				case 1023:
					return player.TreasureShards;
				case 1024:
					return player.PetShards;
				default:
					return null;
			}
		}

		/// <summary>
		/// The wallet as PlayerModule.LoadPlayerWalletEntity reads it (the data load's walletEntity, the itemMap's WalletEntity).
		/// </summary>
		public static JsonObject Wallet(GameState.Player player)
		{
			return new JsonObject
			{
				["gold"] = player.Gold, ["heroSoul"] = player.HeroSoul, ["jewelSoul"] = player.JewelSoul,
				["silver"] = player.Silver, ["reputation"] = player.Reputation,
			};
		}

		private static bool Wallet(ref long value, long num, GameState.Player player, JsonObject itemMap)
		{
			if (value + num < 0)
				return false;
			value += num;
			itemMap["WalletEntity"] = Wallet(player);
			return true;
		}

		/// <summary>
		/// A stack's new count, as the filtration classes read it ({key: id, num: count}; 0 removes the stack), or with
		/// byChange what the answer changed of it.
		/// </summary>
		private static bool Stack(SortedDictionary<int, int> stacks, int id, long num, JsonObject itemMap, string block, string key,
			bool byChange = false)
		{
			int held;
			stacks.TryGetValue(id, out held);
			if (held + num < 0)
				return false;
			int now = (int)(held + num);
			if (now == 0)
				stacks.Remove(id);
			else
				stacks[id] = now;
			long shown = byChange ? num : now;
			JsonArray list = List(itemMap, block);
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if ((int)list[i][key] == id)
				{
					if (byChange)
						shown += (long)list[i]["num"];
					list.RemoveAt(i);
				}
			}
			list.Add(new JsonObject { [key] = id, ["num"] = shown });
			return true;
		}

		private static JsonArray List(JsonObject itemMap, string block)
		{
			JsonArray list = itemMap[block] as JsonArray;
			if (list == null)
			{
				list = new JsonArray();
				itemMap[block] = list;
			}
			return list;
		}
	}
}
