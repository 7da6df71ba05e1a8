// Stand-in for the game server's requests of the world boss, the idle hang and the monkey: not a rebuilt server.
// The world boss is one for the whole server (GameState.Boss): it runs from 20:00 UTC for half an hour, or from when a
// test sets it running, until its hp is gone. getBossInfo answers it waiting (its start, the last killer) or running (the
// player's attacks, damage, inspires, revives, cooldowns and rank); challengeBoss takes the damage the client's battle
// computed off the boss's hp for everybody; inspire and worldBossRevive are paid with the silver or gold the client's
// screen names; getWorldBossShowList hands each player the hits made since its last look. Once the boss is killed or its
// time is up, these answers say it is over, with the killer and the player's settlement (granted once).
// The idle hang (startFarmHandler, cancelFarmHandler, getFarmHandler, getFarmReward, the data load's farmEntity) hangs a
// passed elite stage for the hours the player's VIP level gives (TheGuaJiUI) and pays its FarmPrototype row's silver and
// will soul per minute hung, once, one to three times over as the claim chooses.
// The monkey's rescue (resuceMonkey) starts its countdown, then gives the monkey (the first hero of Sunwukong's
// character) once it has run out, and his cloud (treasure 101640, OfficialWelfareJinDouYunUI) from level 40.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class BossHandlers
	{
		public const int ErrorNotRunning = 150;
		public const int ErrorCoolingDown = 151;
		public const int ErrorNotEnough = 152;
		public const int ErrorNoStage = 153;
		public const int ErrorHanging = 154;
		public const int ErrorNothingToClaim = 155;
		public const int ErrorRescueRule = 156;

		// The world boss: its daily start (UTC hour) and how long it runs; the cooldowns after an attack and after a silver
		// inspire (the tables hold none of these).
		public const int StartHour = 20;
		public const long RunMilliseconds = 30 * 60 * 1000;
		public const long AttackCooldownMilliseconds = 60 * 1000;
		public const long InspireCooldownMilliseconds = 60 * 1000;
		// The prices BossBattleUI checks before it sends: a silver or a gold inspire; a revive costs 10 gold more each time.
		public const int InspireSilver = 1000;
		public const int InspireGold = 20;
		public const int ReviveGold = 10;
		// The settlement (BossAccountUI): a player who dealt damage gets the prestige that the screen tells for the event
		// 109912; one who dealt none, the event -1 (its damage share only).
		public const int DamageEventId = 109912;
		public const int DamagePrestige = 2;
		public const int NoDamageEventId = -1;

		// The monkey: how long the rescue takes (the tables hold no length), the monkey (HeroPrototype's first hero of
		// Sunwukong's character, EnumHeroCharactorID.Skin_Sunwukong) and his cloud (OfficialWelfareJinDouYunUI's treasure),
		// given from the level that screen asks.
		public const long RescueMilliseconds = 3L * 24 * 3600 * 1000;
		public const int Monkey = 10020411;
		public const int Cloud = 101640;
		public const int CloudLevel = 40;

		/// <summary>
		/// The world boss of the server: its level, its run (start, end), its hp, who killed it, the killer of the run
		/// before, the players who fought it this run and their hits in order.
		/// </summary>
		public class WorldBoss
		{
			public int Level = 1;
			public long StartTime;
			public long EndTime;
			public long Hp;
			public string KillName = string.Empty;
			public string LastKillName = string.Empty;
			public List<Fighter> Fighters = new List<Fighter>();
			public List<Hit> Hits = new List<Hit>();

			/// <summary>
			/// Its hp in full, as BossBattleUI counts it: (level + 1) million.
			/// </summary>
			public long MaxHp
			{
				get { return (Level + 1) * 1000000L; }
			}

			/// <summary>
			/// A new run from the start given, with full hp and nobody having fought it; the last run's killer is kept.
			/// </summary>
			public void Schedule(long start)
			{
				LastKillName = KillName;
				KillName = string.Empty;
				StartTime = start;
				EndTime = start + RunMilliseconds;
				Hp = MaxHp;
				Fighters.Clear();
				Hits.Clear();
			}

			public bool Running(long now)
			{
				return StartTime <= now && now < EndTime && Hp > 0;
			}

			public bool Over(long now)
			{
				return StartTime <= now && (now >= EndTime || Hp <= 0);
			}
		}

		/// <summary>
		/// A player's part in a run of the boss: damage dealt, attacks, inspires and revives made, when it may attack
		/// and inspire again (ms), how many of the run's hits it was shown, whether its settlement was given.
		/// </summary>
		public class Fighter
		{
			public GameState.Player Player;
			public long Damage;
			public int AttackNum;
			public int InspireNum;
			public int ReviveNum;
			public long NextAttackTime;
			public long NextInspireTime;
			public int HitsShown;
			public bool Settled;
		}

		public class Hit
		{
			public string Name;
			public long Damage;
		}

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public BossHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
			state.Boss.Schedule(NextStart(GameState.Now()));
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["getBossInfo"] = GetBossInfo;
			handlers["challengeBoss"] = ChallengeBoss;
			handlers["inspire"] = Inspire;
			handlers["worldBossRevive"] = WorldBossRevive;
			handlers["getWorldBossShowList"] = GetWorldBossShowList;
			handlers["startFarmHandler"] = StartFarm;
			handlers["cancelFarmHandler"] = CancelFarm;
			handlers["getFarmHandler"] = GetFarm;
			handlers["getFarmReward"] = GetFarmReward;
			handlers["resuceMonkey"] = ResuceMonkey;
		}

		#region World boss (BossModule, BossUI, BossBattleUI, BossAccountUI)
		/// <summary>
		/// The first daily start (StartHour UTC) after the time given (ms).
		/// </summary>
		public static long NextStart(long after)
		{
			DateTime time = DateTimeOffset.FromUnixTimeMilliseconds(after).UtcDateTime;
			DateTime start = time.Date.AddHours(StartHour);
			if (start <= time)
				start = start.AddDays(1);
			return new DateTimeOffset(start, TimeSpan.Zero).ToUnixTimeMilliseconds();
		}

		/// <summary>
		/// The damage the player dealt to the boss in its run (the top ten ranks by it).
		/// </summary>
		public static long Damage(GameState state, GameState.Player player)
		{
			Fighter fighter = state.Boss.Fighters.Find(f => f.Player == player);
			return fighter == null ? 0 : fighter.Damage;
		}

		/// <summary>
		/// The boss as of now: an ended run gives way to the next at its daily start.
		/// </summary>
		private WorldBoss Boss(long now)
		{
			WorldBoss boss = state.Boss;
			if (boss.Over(now) && now >= NextStart(boss.StartTime))
				boss.Schedule(NextStart(boss.StartTime));
			return boss;
		}

		private static Fighter FighterOf(WorldBoss boss, GameState.Player player)
		{
			Fighter fighter = boss.Fighters.Find(f => f.Player == player);
			if (fighter == null)
			{
				fighter = new Fighter { Player = player };
				boss.Fighters.Add(fighter);
			}
			return fighter;
		}

		/// <summary>
		/// The player's place by damage among those who fought the run (1 the first; 0 none dealt yet).
		/// </summary>
		private static int Rank(WorldBoss boss, Fighter fighter)
		{
			if (fighter.Damage <= 0)
				return 0;
			int rank = 1;
			foreach (Fighter f in boss.Fighters)
			{
				if (f.Damage > fighter.Damage)
					rank++;
			}
			return rank;
		}

		/// <summary>
		/// The boss waiting (state 0: its start, the last run's killer) or running (state 1: the player's part, as
		/// BossUnLockData reads it) (BossModule.ResponseGetBossInfo).
		/// </summary>
		private JsonObject GetBossInfo(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			WorldBoss boss = Boss(now);
			if (!boss.Running(now))
			{
				bool over = boss.Over(now);
				return new JsonObject
				{
					["state"] = 0, ["level"] = boss.Level,
					["startTime"] = over ? NextStart(boss.StartTime) : boss.StartTime,
					["killName"] = over ? boss.KillName : boss.LastKillName, ["topNameList"] = new JsonArray(),
				};
			}
			Fighter fighter = FighterOf(boss, player);
			JsonObject answer = FighterEntity(boss, fighter);
			answer["state"] = 1;
			answer["level"] = boss.Level;
			return answer;
		}

		private static JsonObject FighterEntity(WorldBoss boss, Fighter fighter)
		{
			return new JsonObject
			{
				["attackNum"] = fighter.AttackNum, ["damage"] = fighter.Damage, ["inspireNum"] = fighter.InspireNum,
				["bossHp"] = boss.Hp, ["endTime"] = boss.EndTime, ["reviveNum"] = fighter.ReviveNum, ["rank"] = Rank(boss, fighter),
				["lastInspireTime"] = fighter.NextInspireTime, ["lastAttackTime"] = fighter.NextAttackTime, ["over"] = false,
			};
		}

		/// <summary>
		/// The run is over (BossModule.ResponseOverInfo): the killer, and the player's settlement, given the first time.
		/// Null while the boss runs; an error before it starts.
		/// </summary>
		private JsonObject OverOrNotRunning(WorldBoss boss, GameState.Player player, long now)
		{
			if (boss.Running(now))
				return null;
			if (!boss.Over(now))
				return AccountHandlers.Error(ErrorNotRunning, "the world boss starts at " + boss.StartTime);
			Fighter fighter = FighterOf(boss, player);
			JsonObject answer = new JsonObject { ["over"] = true, ["killName"] = boss.KillName };
			JsonArray goodsList = new JsonArray();
			answer["goodsList"] = goodsList;
			answer["eventID"] = fighter.Damage > 0 ? DamageEventId : NoDamageEventId;
			if (fighter.Damage > 0)
			{
				goodsList.Add(new JsonObject { ["pid"] = GameGoods.Prestige, ["num"] = DamagePrestige });
				if (!fighter.Settled)
				{
					JsonObject itemMap = new JsonObject();
					GameGoods.Give(player, GameGoods.Prestige, DamagePrestige, itemMap);
					answer["itemMap"] = itemMap;
				}
			}
			fighter.Settled = true;
			return answer;
		}

		/// <summary>
		/// An attack (BossModule.ChallengeBoss: damage, what BossScene's battle dealt): its damage off the boss's hp for
		/// everybody, the attack's cooldown; the player's part (BossUnLockData.ChallengeBoss), or the run over when this
		/// attack killed the boss (BossModule.ResponseChallengeBoss).
		/// </summary>
		private JsonObject ChallengeBoss(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			WorldBoss boss = Boss(now);
			JsonObject over = OverOrNotRunning(boss, player, now);
			if (over != null)
				return over;
			Fighter fighter = FighterOf(boss, player);
			if (now < fighter.NextAttackTime)
				return AccountHandlers.Error(ErrorCoolingDown, "the next attack is due at " + fighter.NextAttackTime);
			long damage = Math.Min(Math.Max(AccountHandlers.Number(request.Data, "damage", 0), 0), boss.Hp);
			boss.Hp -= damage;
			fighter.Damage += damage;
			fighter.AttackNum++;
			fighter.NextAttackTime = now + AttackCooldownMilliseconds;
			boss.Hits.Add(new Hit { Name = player.NickName, Damage = damage });
			if (boss.Hp <= 0)
			{
				boss.KillName = player.NickName;
				return OverOrNotRunning(boss, player, now);
			}
			return FighterEntity(boss, fighter);
		}

		/// <summary>
		/// An inspire (BossModule.Inspire: inspireType 0 silver, with its cooldown; 1 gold), paid and counted
		/// (BossModule.ResponseInspire: succeess, BossUnLockData.Inspire).
		/// </summary>
		private JsonObject Inspire(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			WorldBoss boss = Boss(now);
			JsonObject over = OverOrNotRunning(boss, player, now);
			if (over != null)
				return over;
			Fighter fighter = FighterOf(boss, player);
			bool silver = AccountHandlers.Number(request.Data, "inspireType", 0) == 0;
			if (silver && now < fighter.NextInspireTime)
				return AccountHandlers.Error(ErrorCoolingDown, "the next silver inspire is due at " + fighter.NextInspireTime);
			JsonObject itemMap = new JsonObject();
			if (!GameGoods.Give(player, silver ? GameGoods.Silver : GameGoods.Gold, -(silver ? InspireSilver : InspireGold), itemMap))
				return AccountHandlers.Error(ErrorNotEnough, "an inspire costs " + (silver ? InspireSilver + " silver" : InspireGold + " gold"));
			fighter.InspireNum++;
			if (silver)
				fighter.NextInspireTime = now + InspireCooldownMilliseconds;
			JsonObject answer = FighterEntity(boss, fighter);
			answer["succeess"] = true;
			answer["itemMap"] = itemMap;
			return answer;
		}

		/// <summary>
		/// A revive (BossModule.WorldBossRevive): the attack's cooldown ended for gold, 10 more each time as BossBattleUI
		/// shows it (BossUnLockData.WorldBossRevive).
		/// </summary>
		private JsonObject WorldBossRevive(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			WorldBoss boss = Boss(now);
			JsonObject over = OverOrNotRunning(boss, player, now);
			if (over != null)
				return over;
			Fighter fighter = FighterOf(boss, player);
			JsonObject itemMap = new JsonObject();
			int price = fighter.ReviveNum * ReviveGold + ReviveGold;
			if (!GameGoods.Give(player, GameGoods.Gold, -price, itemMap))
				return AccountHandlers.Error(ErrorNotEnough, "a revive costs " + price + " gold");
			fighter.ReviveNum++;
			fighter.NextAttackTime = now;
			JsonObject answer = FighterEntity(boss, fighter);
			answer["itemMap"] = itemMap;
			return answer;
		}

		/// <summary>
		/// The boss's hp, the player's rank and the hits made since the player last looked (BossModule.
		/// ResponseGetWorldBossShowList: damageList of name and damage).
		/// </summary>
		private JsonObject GetWorldBossShowList(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			WorldBoss boss = Boss(now);
			JsonObject over = OverOrNotRunning(boss, player, now);
			if (over != null)
				return over;
			Fighter fighter = FighterOf(boss, player);
			JsonArray damageList = new JsonArray();
			for (; fighter.HitsShown < boss.Hits.Count; fighter.HitsShown++)
			{
				Hit hit = boss.Hits[fighter.HitsShown];
				damageList.Add(new JsonObject { ["name"] = hit.Name, ["damage"] = hit.Damage });
			}
			return new JsonObject { ["over"] = false, ["bossHp"] = boss.Hp, ["rank"] = Rank(boss, fighter), ["damageList"] = damageList };
		}
		#endregion

		#region Idle hang (HangModule, TheGuaJiUI, ShowItemUI)
		/// <summary>
		/// The FarmPrototype row of an elite stage, or null.
		/// </summary>
		private static Dictionary<string, string> FarmRow(GameTables tables, int stageId)
		{
			return tables.Rows("FarmPrototype").Find(r => r["stageID"] == stageId.ToString());
		}

		/// <summary>
		/// The hours a hang lasts at a VIP level, as TheGuaJiUI tells them.
		/// </summary>
		private static int FarmHours(int vipLevel)
		{
			return vipLevel < 5 ? 8 : vipLevel < 8 ? 12 : 24;
		}

		/// <summary>
		/// The hang as HangModule (FarmEntity) reads it: its end, length, the time hung of a hang ended, the stage; the
		/// silver that time earned (baseList) while it waits to be claimed. Null when nothing is hung or waiting.
		/// </summary>
		internal static JsonObject FarmEntity(GameTables tables, GameState.Player player)
		{
			long now = GameState.Now();
			if (player.FarmStageId == 0)
				return null;
			JsonObject entity = new JsonObject
			{
				["endTime"] = player.FarmEndTime, ["farmTime"] = player.FarmTime, ["farmedTime"] = player.FarmedTime,
				["stageID"] = player.FarmStageId,
			};
			long farmed = Farmed(player, now);
			if (farmed > 0)
			{
				entity["farmedTime"] = farmed;
				entity["baseList"] = new JsonArray(new JsonObject { ["pid"] = GameGoods.Silver, ["num"] = FarmReward(tables, player, farmed, "coinReward") });
			}
			return entity;
		}

		/// <summary>
		/// The time hung of the player's hang once it has ended (cancelled, or its time run out), 0 while it runs or none.
		/// </summary>
		private static long Farmed(GameState.Player player, long now)
		{
			if (player.FarmedTime > 0)
				return player.FarmedTime;
			return player.FarmStageId != 0 && player.FarmEndTime <= now ? player.FarmTime : 0;
		}

		/// <summary>
		/// What a reward attribute of the stage's FarmPrototype row (per minute) comes to for the time hung.
		/// </summary>
		private static long FarmReward(GameTables tables, GameState.Player player, long farmed, string attribute)
		{
			Dictionary<string, string> row = FarmRow(tables, player.FarmStageId);
			return row == null ? 0 : int.Parse(row[attribute]) * (farmed / 60000);
		}

		/// <summary>
		/// Hangs a passed elite stage (HangModule.StartFarmHandler: stageID) for the hours of the player's VIP level
		/// (HangModule.ResponseStartFarmHandler: farmEntity).
		/// </summary>
		private JsonObject StartFarm(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			int stageId = (int)AccountHandlers.Number(request.Data, "stageID", 0);
			if (FarmRow(server.Tables, stageId) == null || !player.EliteStages.Contains(stageId) || stageId > player.MaxEliteId)
				return AccountHandlers.Error(ErrorNoStage, "the elite stage " + stageId + " is not passed or not hung");
			if (player.FarmStageId != 0)
				return AccountHandlers.Error(ErrorHanging, "the stage " + player.FarmStageId + " is hung or its reward waits");
			long now = GameState.Now();
			player.FarmStageId = stageId;
			player.FarmTime = FarmHours(player.VipLevel) * 3600L * 1000;
			player.FarmEndTime = now + player.FarmTime;
			player.FarmedTime = 0;
			return new JsonObject { ["farmEntity"] = FarmEntity(server.Tables, player) };
		}

		/// <summary>
		/// Ends the hang now (HangModule.CancelFarmHandler): its reward waits for the time hung
		/// (HangModule.EndHang: farmEntity with baseList).
		/// </summary>
		private JsonObject CancelFarm(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			if (player.FarmStageId == 0 || Farmed(player, now) > 0)
				return AccountHandlers.Error(ErrorNothingToClaim, "no stage is hung");
			player.FarmedTime = Math.Max(now - (player.FarmEndTime - player.FarmTime), 1);
			return new JsonObject { ["farmEntity"] = FarmEntity(server.Tables, player) };
		}

		/// <summary>
		/// The hang whose time ran out (HangModule.SendGetHangStateMsg): its reward waits for the whole time
		/// (HangModule.EndHang: farmEntity with baseList).
		/// </summary>
		private JsonObject GetFarm(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			player.FarmedTime = Farmed(player, GameState.Now());
			if (player.FarmedTime == 0)
				return AccountHandlers.Error(ErrorNothingToClaim, "no hang has ended");
			return new JsonObject { ["farmEntity"] = FarmEntity(server.Tables, player) };
		}

		/// <summary>
		/// Claims the ended hang's reward (ShowItemUI.ButtonOnClick_GetReward: getType 0 once, 1 twice, 2 three times,
		/// the two last for the price of its row per hour begun, from its VIP level): the silver and will soul, the
		/// silver shown (HangModule.ResponseGetFarmReward: showMap).
		/// </summary>
		private JsonObject GetFarmReward(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			player.FarmedTime = Farmed(player, GameState.Now());
			if (player.FarmedTime == 0)
				return AccountHandlers.Error(ErrorNothingToClaim, "no hang reward waits");
			Dictionary<string, string> row = FarmRow(server.Tables, player.FarmStageId);
			int getType = (int)AccountHandlers.Number(request.Data, "getType", 0);
			JsonObject itemMap = new JsonObject();
			if (getType == 1 || getType == 2)
			{
				string prefix = getType == 1 ? "double" : "triple";
				if (player.VipLevel < int.Parse(row[prefix + "VipLimit"]))
					return AccountHandlers.Error(ErrorNotEnough, "the " + prefix + " reward needs VIP " + row[prefix + "VipLimit"]);
				long hours = (player.FarmedTime + 3600L * 1000 - 1) / (3600L * 1000);
				foreach (KeyValuePair<int, int> price in GameTables.Pairs(row, prefix + "Price"))
				{
					if (!GameGoods.Has(player, price.Key, price.Value * hours))
						return AccountHandlers.Error(ErrorNotEnough, "the " + prefix + " reward costs " + price.Value * hours + " of " + price.Key);
					GameGoods.Give(player, price.Key, -price.Value * hours, itemMap);
					break;
				}
			}
			long times = getType + 1;
			long silver = FarmReward(server.Tables, player, player.FarmedTime, "coinReward") * times;
			GameGoods.Give(player, GameGoods.Silver, silver, itemMap);
			GameGoods.GiveHeroSoul(player, FarmReward(server.Tables, player, player.FarmedTime, "soulReward") * times, itemMap);
			player.FarmStageId = 0;
			player.FarmEndTime = 0;
			player.FarmTime = 0;
			player.FarmedTime = 0;
			return new JsonObject
			{
				["showMap"] = new JsonArray(new JsonObject { ["pid"] = GameGoods.Silver, ["num"] = silver }),
				["itemMap"] = itemMap,
			};
		}
		#endregion

		#region The monkey (WuxingshanModule, OfficialWelfareResuceMonkeyUI, OfficialWelfareJinDouYunUI)
		/// <summary>
		/// The rescue (WuxingshanModule.SendResuceMonkeyMessage: rescueType 1 begins it, 2 takes the monkey once it has
		/// run out, 3 takes his cloud from level 40), its state as WuxingshanModule.RefreshRescueSunEntityNotification
		/// reads it (rescueSunEntity) and the goods given.
		/// </summary>
		private JsonObject ResuceMonkey(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			JsonObject itemMap = new JsonObject();
			switch (AccountHandlers.Number(request.Data, "rescueType", 0))
			{
				case 1:
					if (player.RescueOverTime != 0)
						return AccountHandlers.Error(ErrorRescueRule, "the rescue has begun");
					player.RescueOverTime = now + RescueMilliseconds;
					break;
				case 2:
					if (player.RescueOverTime == 0 || player.RescueOverTime > now || player.RescueGet)
						return AccountHandlers.Error(ErrorRescueRule, "the monkey is not free yet or was taken");
					player.RescueGet = true;
					GameGoods.Give(player, Monkey, 1, itemMap);
					break;
				case 3:
					if (!player.RescueGet || player.RescueGetCloud || TaskHandlers.MajorLevel(player) < CloudLevel)
						return AccountHandlers.Error(ErrorRescueRule, "the cloud needs the monkey and level " + CloudLevel);
					player.RescueGetCloud = true;
					GameGoods.Give(player, Cloud, 1, itemMap);
					break;
				default:
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "rescueType 1, 2 or 3");
			}
			return new JsonObject
			{
				["rescueSunEntity"] = new JsonObject
				{
					["overTime"] = player.RescueOverTime, ["get"] = player.RescueGet, ["getCloud"] = player.RescueGetCloud,
				},
				["itemMap"] = itemMap,
			};
		}
		#endregion
	}
}
