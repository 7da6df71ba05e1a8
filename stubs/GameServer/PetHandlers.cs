// Stand-in for the game server's requests of pets, battle souls and divination: not a rebuilt server.
// It answers the pet requests of PetModule and the pet screens (compose from shards, rank up, put to
// work, train into a field, inherit a level, learn, lock and forget skills, the special skill's item)
// from the player's pets and shards in GameState, with the fields PetItemData and PetSkillData read.
// What the server decides comes from the client's tables: the shard counts (PetComposePrototype,
// PetRankupPrototype), the skill slots and special skill (PetPrototype), a learned skill (the first
// PetSkillPrototype row the pet lacks), its values (property + intensify x level) and the special
// skill's item and interval (PetSpecialSkillPrototype), a skill lock's gold (PetLockSkillPrototype;
// the gold and the item through GameGoods, in the answer's itemMap). Battle souls and divination send
// nothing: their modules hold what their screens show.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class PetHandlers
	{
		// Property ids of a pet skill's values (EnumSpriteProperties), as PetSkillPrototype's property keys.
		private const string PropertyHp = "100011";
		private const string PropertyAttack = "100012";
		private const string PropertyPhysicalDefense = "100013";
		private const string PropertyMagicDefense = "100014";

		/// <summary>
		/// A pet of the player (PetItemData).
		/// </summary>
		public class Pet
		{
			public long PetId;
			public int TemplateId;
			public int Level = 1;
			public int Exp;
			public int SkillPoint;
			public int SpecialSkillId;
			public long SpecialSkillTime;
			public int FieldId;
			public bool Trained;
			public bool Worked;
			public int Rank;
			public List<PetSkill> Skills = new List<PetSkill>();
		}

		/// <summary>
		/// A skill slot of a pet (PetSkillData); skill id 0 is an empty slot.
		/// </summary>
		public class PetSkill
		{
			public int SkillId;
			public int Level = 1;
			public int Position;
			public bool Locked;
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public PetHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers.Add("CompoundPet", CompoundPet);
			handlers.Add("petAdvanced", PetAdvanced);
			handlers.Add("petWork", PetWork);
			handlers.Add("trainPet", TrainPet);
			handlers.Add("eatPet", EatPet);
			handlers.Add("LearnPetSkill", LearnPetSkill);
			handlers.Add("lockSkill", LockSkill);
			handlers.Add("ResetPetSkill", ResetPetSkill);
			handlers.Add("GetSpecialSkillItem", GetSpecialSkillItem);
		}

		#region Data load
		/// <summary>
		/// The pets and shards as PetModule.LoadPetBagData reads them (petEntity: petMap, shardMap).
		/// </summary>
		internal static JsonObject PetEntity(GameTables tables, GameState.Player player)
		{
			JsonArray petMap = new JsonArray();
			foreach (Pet pet in player.Pets)
				petMap.Add(PetJson(tables, pet));
			JsonArray shardMap = new JsonArray();
			foreach (KeyValuePair<int, int> shard in player.PetShards)
				shardMap.Add(ShardJson(shard.Key, shard.Value));
			return new JsonObject { ["petMap"] = petMap, ["shardMap"] = shardMap };
		}

		internal static JsonObject PetJson(GameTables tables, Pet pet)
		{
			JsonArray skillList = new JsonArray();
			foreach (PetSkill skill in pet.Skills)
				skillList.Add(SkillJson(tables, skill));
			return new JsonObject
			{
				["petID"] = pet.PetId, ["level"] = pet.Level, ["exp"] = pet.Exp, ["skillPoint"] = pet.SkillPoint,
				["specialSkillID"] = pet.SpecialSkillId, ["specialSkillTime"] = pet.SpecialSkillTime,
				["templateID"] = pet.TemplateId, ["trained"] = pet.Trained, ["worked"] = pet.Worked,
				["fieldID"] = pet.FieldId, ["rank"] = pet.Rank, ["skillList"] = skillList,
			};
		}

		/// <summary>
		/// A skill slot with its values: the skill row's property plus its intensify times the level.
		/// </summary>
		private static JsonObject SkillJson(GameTables tables, PetSkill skill)
		{
			Dictionary<string, string> row = skill.SkillId == 0 ? null : tables.Row("PetSkillPrototype", skill.SkillId);
			Dictionary<string, int> property = Pairs(row, "property");
			Dictionary<string, int> intensify = Pairs(row, "intensify");
			return new JsonObject
			{
				["skillID"] = skill.SkillId, ["level"] = skill.Level, ["postion"] = skill.Position,
				["sellLock"] = false, ["skillLock"] = skill.Locked,
				["attack"] = Value(property, intensify, PropertyAttack, skill.Level),
				["hp"] = Value(property, intensify, PropertyHp, skill.Level),
				["pdef"] = Value(property, intensify, PropertyPhysicalDefense, skill.Level),
				["mdef"] = Value(property, intensify, PropertyMagicDefense, skill.Level),
			};
		}

		private static JsonObject ShardJson(int shardId, int num)
		{
			return new JsonObject { ["shardID"] = shardId, ["num"] = num };
		}
		#endregion

		#region Requests
		/// <summary>
		/// Composes the shards' pet (PetInfoItem's unlock button; PetModule.ResponseCompoundPet reads pet and
		/// petShard, the shards left).
		/// </summary>
		private JsonObject CompoundPet(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			Dictionary<string, string> compose = server.Tables.Row("PetComposePrototype", shardId);
			if (compose == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CompoundPet: no pet shard " + shardId);
			int templateId = int.Parse(compose["targetID"]);
			int need = int.Parse(compose["composeNum"]);
			if (player.Pets.Exists(p => p.TemplateId == templateId))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CompoundPet: the pet " + templateId + " is owned already");
			int shards = ShardCount(player, shardId);
			if (shards < need)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CompoundPet: " + shards + " of " + need + " shards");
			Dictionary<string, string> prototype = server.Tables.Row("PetPrototype", templateId);
			if (prototype == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "CompoundPet: no pet " + templateId);
			Pet pet = new Pet();
			pet.PetId = NextPetId(player);
			pet.TemplateId = templateId;
			pet.SpecialSkillId = Attribute(prototype, "petSpecialSkillID");
			int slots = Attribute(prototype, "skillSlots");
			for (int i = 0; i < slots; i++)
				pet.Skills.Add(new PetSkill { Position = i, Level = 0 });
			player.Pets.Add(pet);
			SetShards(player, shardId, shards - need);
			return new JsonObject { ["pet"] = PetJson(server.Tables, pet), ["petShard"] = ShardJson(shardId, shards - need) };
		}

		/// <summary>
		/// Raises the pet's rank by the shards of the next PetRankupPrototype row (PetInfoItem's level-up button;
		/// PetModule.ResponsePetRank reads pet and petShard).
		/// </summary>
		private JsonObject PetAdvanced(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			GameState.Player player = account.FindPlayer(request, out error);
			int shardId = (int)AccountHandlers.Number(request.Data, "shardID", 0);
			Dictionary<string, string> compose = server.Tables.Row("PetComposePrototype", shardId);
			if (compose == null || int.Parse(compose["targetID"]) != pet.TemplateId)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "petAdvanced: " + shardId + " are not shards of pet " + pet.PetId);
			Dictionary<string, string> next = server.Tables.Rows("PetRankupPrototype").Find(r => Attribute(r, "level") == pet.Rank + 1);
			if (next == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "petAdvanced: pet " + pet.PetId + " is at the top rank");
			int need = Attribute(next, "exp");
			int shards = ShardCount(player, shardId);
			if (shards < need)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "petAdvanced: " + shards + " of " + need + " shards");
			pet.Rank++;
			SetShards(player, shardId, shards - need);
			return new JsonObject { ["pet"] = PetJson(server.Tables, pet), ["petShard"] = ShardJson(shardId, shards - need) };
		}

		/// <summary>
		/// Puts the pet to work, the pet working before stops; its special skill's time starts now
		/// (PetUI's go-out button; PetModule.ResponsePetWork reads workPet, unWorkPet and SpecialSkillTime).
		/// </summary>
		private JsonObject PetWork(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			GameState.Player player = account.FindPlayer(request, out error);
			Pet before = player.Pets.Find(p => p.Worked && p != pet);
			if (before != null)
				before.Worked = false;
			pet.Worked = true;
			pet.SpecialSkillTime = GameState.Now();
			return new JsonObject
			{
				["workPet"] = pet.PetId, ["unWorkPet"] = before == null ? 0 : before.PetId, ["SpecialSkillTime"] = pet.SpecialSkillTime,
			};
		}

		/// <summary>
		/// Trains the pet into the field; a pet trained there before leaves it (PetChoseUI; PetModule.ResponseTrainPet
		/// reads pet and oldPet).
		/// </summary>
		private JsonObject TrainPet(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			GameState.Player player = account.FindPlayer(request, out error);
			int fieldId = (int)AccountHandlers.Number(request.Data, "fieldID", 0);
			Pet old = player.Pets.Find(p => p.Trained && p.FieldId == fieldId && p != pet);
			pet.Trained = true;
			pet.FieldId = fieldId;
			JsonObject answer = new JsonObject { ["pet"] = PetJson(server.Tables, pet) };
			if (old != null)
			{
				old.Trained = false;
				answer["oldPet"] = PetJson(server.Tables, old);
			}
			return answer;
		}

		/// <summary>
		/// Passes the level and exp of the eaten pet (eatID) to the pet petID; the eaten pet starts again at
		/// level 1 (PetInheritUI; PetModule.ResponseInherit reads petMap, the changed pets by id).
		/// </summary>
		private JsonObject EatPet(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			Pet eaten = FindPet(request, "eatID", out error);
			if (eaten == null)
				return error;
			if (eaten == pet || eaten.Level <= pet.Level)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "eatPet: the eaten pet must be of a higher level than pet " + pet.PetId);
			pet.Level = eaten.Level;
			pet.Exp = eaten.Exp;
			eaten.Level = 1;
			eaten.Exp = 0;
			return new JsonObject
			{
				["petMap"] = new JsonObject { [pet.PetId.ToString()] = PetJson(server.Tables, pet), [eaten.PetId.ToString()] = PetJson(server.Tables, eaten) },
			};
		}

		/// <summary>
		/// Learns, for one skill point, the first skill row the pet lacks into its first empty slot
		/// (PetComprehendCellUI; PetModule.ResponseLearnPetSkill reads petID, skillPoint, state and petSkillList).
		/// </summary>
		private JsonObject LearnPetSkill(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			if (pet.SkillPoint <= 0)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "LearnPetSkill: pet " + pet.PetId + " has no skill point");
			PetSkill slot = pet.Skills.Find(s => s.SkillId == 0);
			if (slot == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "LearnPetSkill: pet " + pet.PetId + " has no empty skill slot");
			Dictionary<string, string> row = server.Tables.Rows("PetSkillPrototype").Find(r => !pet.Skills.Exists(s => s.SkillId == Attribute(r, "pid")));
			if (row == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "LearnPetSkill: pet " + pet.PetId + " knows every skill");
			slot.SkillId = Attribute(row, "pid");
			slot.Level = 1;
			pet.SkillPoint--;
			return new JsonObject
			{
				["petID"] = pet.PetId, ["skillPoint"] = pet.SkillPoint, ["state"] = 0, ["petSkillList"] = new JsonArray(SkillJson(server.Tables, slot)),
			};
		}

		/// <summary>
		/// Locks the pet's skill for the gold of the PetLockSkillPrototype row of one lock more than it has (refused
		/// with too little), or unlocks it for nothing (PetSkillViewUI; PetModule.ResponseLockSkill reads petID and
		/// petSkill; the wallet comes in the itemMap).
		/// </summary>
		private JsonObject LockSkill(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			int skillId = (int)AccountHandlers.Number(request.Data, "skillID", 0);
			PetSkill skill = pet.Skills.Find(s => s.SkillId == skillId && skillId != 0);
			if (skill == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "lockSkill: pet " + pet.PetId + " has no skill " + skillId);
			JsonObject itemMap = new JsonObject();
			if (!skill.Locked)
			{
				// The gold is the row's price after its "=" (PetModule.GetLockSkillCost).
				int locks = pet.Skills.FindAll(s => s.Locked).Count + 1;
				Dictionary<string, string> row = server.Tables.Rows("PetLockSkillPrototype").Find(r => Attribute(r, "locks") == locks);
				if (row == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "lockSkill: no price for lock " + locks);
				int gold = GameTables.Pairs(row, "price")[0].Value;
				if (!GameGoods.Give(account.FindPlayer(request, out error), GameGoods.Gold, -gold, itemMap))
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "lockSkill: lock " + locks + " costs " + gold + " gold");
			}
			skill.Locked = !skill.Locked;
			return new JsonObject { ["petID"] = pet.PetId, ["petSkill"] = SkillJson(server.Tables, skill), ["itemMap"] = itemMap };
		}

		/// <summary>
		/// Forgets the pet's skills that are not locked, one skill point back for each (PetComprehendCellUI;
		/// PetModule.ResponseResetPetSkill reads pet).
		/// </summary>
		private JsonObject ResetPetSkill(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			foreach (PetSkill skill in pet.Skills)
			{
				if (skill.SkillId == 0 || skill.Locked)
					continue;
				skill.SkillId = 0;
				skill.Level = 0;
				pet.SkillPoint++;
			}
			return new JsonObject { ["pet"] = PetJson(server.Tables, pet) };
		}

		/// <summary>
		/// The working pet's special skill item, once its interval (rewardTime seconds) has passed since the time
		/// started; the time starts again (PetSpecialSkillControl; PetModule.ResponseSpecialSkill reads petID,
		/// SpecialSkillTime and the items shown, showMap; the bag's new counts come in the itemMap).
		/// </summary>
		private JsonObject GetSpecialSkillItem(GameServer.Request request)
		{
			JsonObject error;
			Pet pet = FindPet(request, "petID", out error);
			if (pet == null)
				return error;
			GameState.Player player = account.FindPlayer(request, out error);
			Dictionary<string, string> special = pet.SpecialSkillId == 0 ? null : server.Tables.Row("PetSpecialSkillPrototype", pet.SpecialSkillId);
			if (!pet.Worked || special == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "GetSpecialSkillItem: pet " + pet.PetId + " is not at work with a special skill");
			long now = GameState.Now();
			long due = pet.SpecialSkillTime + Attribute(special, "rewardTime") * 1000L;
			if (now < due)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "GetSpecialSkillItem: the item is due in " + (due - now) / 1000 + " s");
			JsonArray showMap = new JsonArray();
			JsonObject itemMap = new JsonObject();
			foreach (KeyValuePair<string, int> item in Pairs(special, "rewardItem"))
			{
				int templateId = int.Parse(item.Key);
				GameGoods.Give(player, templateId, item.Value, itemMap);
				showMap.Add(new JsonObject { ["pid"] = templateId, ["num"] = item.Value });
			}
			pet.SpecialSkillTime = now;
			return new JsonObject { ["petID"] = pet.PetId, ["SpecialSkillTime"] = pet.SpecialSkillTime, ["showMap"] = showMap, ["itemMap"] = itemMap };
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The request's player's pet named by the field, or null (then error holds the answer).
		/// </summary>
		private Pet FindPet(GameServer.Request request, string field, out JsonObject error)
		{
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return null;
			long petId = AccountHandlers.Number(request.Data, field, 0);
			Pet pet = player.Pets.Find(p => p.PetId == petId);
			if (pet == null)
				error = AccountHandlers.Error(AccountHandlers.ErrorBadRequest, request.Name + ": no pet " + petId);
			return pet;
		}

		private static long NextPetId(GameState.Player player)
		{
			long id = 1;
			foreach (Pet pet in player.Pets)
				id = Math.Max(id, pet.PetId + 1);
			return id;
		}

		private static int ShardCount(GameState.Player player, int shardId)
		{
			int count;
			return player.PetShards.TryGetValue(shardId, out count) ? count : 0;
		}

		private static void SetShards(GameState.Player player, int shardId, int count)
		{
			if (count > 0)
				player.PetShards[shardId] = count;
			else
				player.PetShards.Remove(shardId);
		}

		private static int Attribute(Dictionary<string, string> row, string name)
		{
			string value;
			int number;
			return row != null && row.TryGetValue(name, out value) && int.TryParse(value, out number) ? number : 0;
		}

		/// <summary>
		/// A table attribute of "key=value" pairs joined by commas, as BasePrototype.GetPrototypeDictionary reads it.
		/// </summary>
		private static Dictionary<string, int> Pairs(Dictionary<string, string> row, string name)
		{
			Dictionary<string, int> pairs = new Dictionary<string, int>(StringComparer.Ordinal);
			string value;
			if (row == null || !row.TryGetValue(name, out value))
				return pairs;
			foreach (string pair in value.Split(','))
			{
				string[] parts = pair.Split('=');
				int number;
				if (parts.Length >= 2 && int.TryParse(parts[1], out number))
					pairs[parts[0]] = number;
			}
			return pairs;
		}

		private static int Value(Dictionary<string, int> property, Dictionary<string, int> intensify, string id, int level)
		{
			int value, growth;
			property.TryGetValue(id, out value);
			intensify.TryGetValue(id, out growth);
			return value + growth * level;
		}
		#endregion
	}
}
