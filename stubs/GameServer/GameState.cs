// Stand-in for the game server's storage: not a rebuilt server. A small in-memory state (accounts,
// one player per account and server with its major hero, heroes, items, stamina and wallet) so that a
// sequence of requests hangs together. Nothing is saved: a restart starts empty.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public class GameState
	{
		// Starting values of a newly created character.
		public const int StartVitatly = 60;
		public const int StartEnergy = 30;
		public const long StartSilver = 1000;
		// The hero bag of a new character: HeroModule.HeroBagExpandCost prices its first expansion at 25 gold from 100.
		public const int MaxHeroNum = 100;
		public const int MaxEquipNum = 100;
		public const int MaxFragmentNum = 100;
		public const int MaxTalismanNum = 100;
		public const int MaxBagSellNum = 100;
		public const int TeamSize = 6;
		// Seconds for one point of stamina (vitatly) and of energy, as the client counts them (PlayerModule).
		public const long VitatlyRecoverSeconds = 360;
		public const long EnergyRecoverSeconds = 15 * 60;
		// Hero ids the client reads as the male and female major character, and their templates (CreateMajorInit).
		public const long MaleMajorHeroId = 10431;
		public const long FemaleMajorHeroId = 10432;
		public const int MaleMajorTemplateId = 1042101;
		public const int FemaleMajorTemplateId = 1042201;
		// Newbie guide start (NewbieGuideModule's own defaults) and the first newbie level.
		public const int StartProperId = 10741;
		public const string StartTriggerId = "1013901";
		public const int StartGameLevelId = 10101;
		// The last client report sent before logging in (the device report at start).
		public Dictionary<string, object> LastDeviceInfo;

		public class Account
		{
			public long Id;
			public string Name;
			public string Password;
			public string Email;
		}

		public class Hero
		{
			public long HeroId;
			public int TemplateId;
			public int Level = 1;
			public int ClassLevel;
			public int Exp;
		}

		/// <summary>
		/// A piece of equipment (EquipItemData): its template, strengthen level and the silver spent on it, the refine
		/// values kept and those offered by the last refine and not yet kept or dropped, the hero wearing it (0: none).
		/// </summary>
		public class Equipment
		{
			public long EquipId;
			public int TemplateId;
			public int StrengLevel = 1;
			public long StrengSilver;
			public SortedDictionary<int, float> Refine = new SortedDictionary<int, float>();
			public SortedDictionary<int, float> RefineShow = new SortedDictionary<int, float>();
			public long HeroId;
		}

		/// <summary>
		/// A treasure (TreasureItemData): its template, strengthen level and experience, refine level and values,
		/// the hero wearing it (0: none).
		/// </summary>
		public class Treasure
		{
			public long TalismanId;
			public int TemplateId;
			public int StrengLevel;
			public int Exp;
			public int RefineLevel;
			public SortedDictionary<int, int> Refine = new SortedDictionary<int, int>();
			public long HeroId;
		}

		public class Player
		{
			public int ServerId;
			public long AccountId;
			public string NickName;
			public int Sex;
			public string UniqueKey = "0";
			public long CreateTime;
			public int Vitatly;
			public int MaxVitatly;
			public long LastUpdateVitatlyTime;
			public int Energy;
			public int MaxEnergy;
			public long LastUpdateEnergyTime;
			public long Gold;
			public long Silver;
			public long HeroSoul;
			public long JewelSoul;
			public long Reputation;
			public int VipLevel;
			public string LegionId = "0";
			public long MajorHeroId;
			public List<Hero> Heroes = new List<Hero>();
			public List<long> Team = new List<long>();
			public List<long> Troops = new List<long>();
			// Props in the bag: template id -> count.
			public SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
			public bool GuideFinality;
			public int GuideProperId = StartProperId;
			public string GuideTriggerId = StartTriggerId;
			public int GameLevelId = StartGameLevelId;
			public Dictionary<string, object> LastDeviceInfo;
			// What the game's other parts keep of the player, each part under its heading.
			// Campaign and newbie guide (CampaignHandlers)
			// The story stages open to the player (stage id -> stars won, fights today) and the chapters open
			// (chapter id -> stars in it, chapter rewards taken); the repeat-fight cooldown and its paid resets.
			public SortedDictionary<int, CampaignHandlers.Stage> Stages = new SortedDictionary<int, CampaignHandlers.Stage>();
			public SortedDictionary<int, CampaignHandlers.Chapter> Chapters = new SortedDictionary<int, CampaignHandlers.Chapter>();
			public long LastContinuousTime;
			public int ContinuousPayNum;
			// The elite stages open, the elite fights left today and bought, the furthest elite won; the activity
			// dungeons (id -> fights left, fights bought).
			public SortedSet<int> EliteStages = new SortedSet<int>();
			public int EliteAttackNum;
			public int ElitePayNum;
			public int MaxEliteId;
			public SortedDictionary<int, CampaignHandlers.Activity> Activities = new SortedDictionary<int, CampaignHandlers.Activity>();
			// Heroes, team, recruiting, destiny (HeroHandlers)
			public int HeroBagSize = MaxHeroNum;
			public long NextHeroId = HeroHandlers.FirstHeroId;
			// Hero shards: shard id (HeroComposePrototype) -> count.
			public SortedDictionary<int, int> HeroShards = new SortedDictionary<int, int>();
			// Skins by character id: the one worn, and those owned.
			public SortedDictionary<int, int> HeroSkins = new SortedDictionary<int, int>();
			public SortedDictionary<int, List<int>> OwnedHeroSkins = new SortedDictionary<int, List<int>>();
			// Recruiting (DrawHero): when the free middle and high draws are due (ms; 0: now), whether the first paid
			// middle and high draws were made, the high draws made.
			public long NextMiddleFreeDraw;
			public long NextHighFreeDraw;
			public bool FirstMiddleDrawn;
			public bool FirstHighDrawn;
			public int HighDraws;
			// Destiny: the last destiny lit (DestinyPrototype; 0: none), how many, the destiny points owned.
			public int DestinyId;
			public int DestinyNum;
			public int DestinyPoints;
			// Great soldiers (hero manuals): by character id.
			public List<HeroHandlers.Manual> Manuals = new List<HeroHandlers.Manual>();
			// Equipment and treasures (GearHandlers)
			public List<Equipment> Equipments = new List<Equipment>();
			// Equipment shards and treasure shards: template id -> count.
			public SortedDictionary<int, int> EquipmentShards = new SortedDictionary<int, int>();
			public List<Treasure> Treasures = new List<Treasure>();
			public SortedDictionary<int, int> TreasureShards = new SortedDictionary<int, int>();
			// Bag sizes (grown by expanding).
			public int EquipBagSize = MaxEquipNum;
			public int EquipShardBagSize = MaxFragmentNum;
			public int TreasureBagSize = MaxTalismanNum;
			// The id the next piece of equipment or treasure gets.
			public long NextGearId = 1;
			// Bag, melting, rebirth (BagHandlers)
			// The props bag's size (grown by expanding).
			public int BagSize = MaxBagSellNum;
			// Pets, battle souls, divination (PetHandlers)
			public List<PetHandlers.Pet> Pets = new List<PetHandlers.Pet>();
			// Pet shards: shard id (PetComposePrototype) -> count.
			public SortedDictionary<int, int> PetShards = new SortedDictionary<int, int>();
			// Tower (TowerHandlers)
			// The floor to fight next and the highest floor ever passed (TowerPrototype ids, 0 none); the top floor
			// passed since the last reset.
			public int TowerNowLevel;
			public int TowerPassLevel;
			public bool TowerTopReached;
			// Tries (hearts) left, hearts bought, free resets left and resets paid for.
			public int TowerHearts;
			public int TowerHeartBuys;
			public int TowerFreeResets;
			public int TowerPayResets;
			// Clearing passed floors: whether it runs and when (ms) its current floor is done.
			public bool TowerClearing;
			public long TowerClearNextTime;
			// Hidden floors open to the player, and the id the next one gets.
			public List<TowerHandlers.HiddenFloor> HiddenFloors = new List<TowerHandlers.HiddenFloor>();
			public long NextHiddenFloorId = 1;
			// Arena and tournament (ArenaHandlers)
			// Arena shop rows bought (row pid -> count): those of a daily limit on the day ArenaShopDay (days since 1970,
			// UTC), those of a lifelong limit.
			public Dictionary<int, int> ArenaDayBuys = new Dictionary<int, int>();
			public long ArenaShopDay;
			public Dictionary<int, int> ArenaBuys = new Dictionary<int, int>();
			// Tournament: points, honour to spend, fights left on the day PkDay (days since 1970, UTC), the honour shop's
			// exchanges (row pid -> count in the row's period), the players who beat this one and were not beaten back.
			public int PkPoints;
			public long PkHonour;
			public int PkNum;
			public long PkDay;
			public SortedDictionary<int, int> PkExchanges = new SortedDictionary<int, int>();
			public List<Player> PkLostTo = new List<Player>();
			// Snatch and avoiding war (SnatchHandlers)
			// When the avoid-war time ends (ms; 0: never bought), and the shard the guided snatch is for (the
			// NewPlayerPlunderTalisman asked; NewPlayerPlunderShard names none).
			public long AvoidWarEndTime;
			public int GuideSnatchShardId;
			// World boss, idle hang, monkey (BossHandlers)
			// The monkey's rescue (WuxingshanModule.rescueSunEntity): when it ends (ms, 0 not begun), the monkey and
			// the cloud collected.
			public long RescueOverTime;
			public bool RescueGet;
			public bool RescueGetCloud;
			// The idle hang: the elite stage hung (0 none), when the hang ends and its length (ms), the time hung of a
			// hang ended whose reward waits (ms, 0 none).
			public int FarmStageId;
			public long FarmEndTime;
			public long FarmTime;
			public long FarmedTime;
			// Friends, chat, mail (SocialHandlers)
			// Friends' player ids ("serverId-accountId", as the client's LoginData.PlayerID).
			public List<string> Friends = new List<string>();
			// Friends this player gave energy to, energy gifts waiting to be taken, and how many more it may take.
			public HashSet<string> EnergyGivenTo = new HashSet<string>();
			public List<SocialHandlers.Present> Presents = new List<SocialHandlers.Present>();
			public int NextPresentIndex = 1;
			public int PresentNum = SocialHandlers.MaxPresentNum;
			// Friendly fights: this player's against each friend, all of its own, and how often it was challenged.
			public Dictionary<string, int> FriendAttackNum = new Dictionary<string, int>();
			public int AttackFriendNum;
			public int BeAttackNum;
			public List<SocialHandlers.Mail> Mails = new List<SocialHandlers.Mail>();
			public int NextMailIndex = 1;
			// Legion (LegionHandlers)
			// Contribution to spend in the legion (member "devote") and all earned ("maxDevote").
			public long LegionDevote;
			public long LegionDevoteTotal;
			// The last hall donation: when (ms, 0 none) and its tier (a LegionDevotePrototype id, "" none).
			public long LegionBuildTime;
			public string LegionBuildType = "";
			// Visits paid with contribution still open (member "visit") and visits paid with gold made.
			public int LegionVisitNum = 1;
			public int LegionGoldVisits;
			// Bought in the legion shop: item id -> count (props tab, gem tab).
			public Dictionary<string, int> LegionBuyProps = new Dictionary<string, int>();
			public Dictionary<string, int> LegionBuyGems = new Dictionary<string, int>();
			// Tasks, achievements, rankings, reward centre (TaskHandlers)
			// Main tasks taken and not yet claimed, and those claimed (QuestPrototype pids).
			public List<int> MainTasks = new List<int>();
			public List<int> MainTasksDone = new List<int>();
			// The achievement each chain is at, and those claimed (AchievementPrototype pids).
			public List<int> Achievements = new List<int>();
			public List<int> AchievementsDone = new List<int>();
			// Daily chests claimed (DailyRewardPrototype pids) on the day DayRewardsDay (days since 1970, UTC).
			public List<int> DayRewardsTaken = new List<int>();
			public long DayRewardsDay;
			// Rewards waiting in the reward centre, by reward id.
			public SortedDictionary<long, TaskHandlers.RewardCenterEntry> RewardCenter = new SortedDictionary<long, TaskHandlers.RewardCenterEntry>();
			// Official events (EventHandlers)
			// What the player did in the events, by key (an event's word and the reward's id, a daily one with its day
			// UTC): claims (1), draws, buys, points, the gold spent.
			public Dictionary<string, int> EventCounts = new Dictionary<string, int>(StringComparer.Ordinal);
			// When the next fortune gift is due (ms).
			public long EventMammonTime;
			// Welfare and festivals (WelfareHandlers)
			// The days (UTC, yyyy-MM-dd) the player logged in on, as its welfare data was asked for.
			public SortedSet<string> LoginDays = new SortedSet<string>(StringComparer.Ordinal);
			// Level and login rewards claimed (LevelRewardPrototype, LoginRewardPrototype pids).
			public SortedSet<int> LevelRewards = new SortedSet<int>();
			public SortedSet<int> LoginRewards = new SortedSet<int>();
			// The month (yyyy-MM) of the sign-in rewards claimed (MonthRewardPrototype pids) in it.
			public string SignMonth = string.Empty;
			public SortedSet<int> SignRewards = new SortedSet<int>();
			// The day (yyyy-MM-dd) of the last online reward claimed (OnlineTimeRewardPrototype pid, 0 none that day).
			public string OnlineDay = string.Empty;
			public int OnlineReward;
			// The festival these festival values belong to ("id:start", as the server ran it).
			public string Festival = string.Empty;
			// Recharge paid in the festival and its tiers claimed (SpringChargePrototype pids); recharged gold not yet
			// exchanged and all of it (the gift boxes). Only a paid purchase raises them.
			public long FestivalPay;
			public SortedSet<int> FestivalPayRewards = new SortedSet<int>();
			public long FestivalGold;
			public long FestivalGoldAll;
			// Gold spent on recruiting in the festival (the ten-draw pages show it; recruiting would raise it).
			public long FestivalDrawGold;
			// Firecrackers (or likes) of each kind left on the day FireDay (yyyy-MM-dd).
			public string FireDay = string.Empty;
			public int CopperFires;
			public int GoldFires;
			// Shop, VIP, limited packages, recharge (ShopHandlers)
			// The time-limited packages offered to the player (LimitLevelsToBuyUI): act id (a dungeon) -> end time (ms).
			public SortedDictionary<int, long> LimitOffers = new SortedDictionary<int, long>();
			// The VIP packages bought of each offer (LimitLevelsToBuyVipUI): act id -> the packages' VIP levels.
			public SortedDictionary<int, List<int>> LimitVipBought = new SortedDictionary<int, List<int>>();
			// Shop goods bought on the day ShopBuyDay (days since 1970, UTC): item id -> count; the VIP gift packages
			// bought (VIPPackagePrototype pids, once each).
			public Dictionary<string, int> ShopBuys = new Dictionary<string, int>(StringComparer.Ordinal);
			public long ShopBuyDay;
			public List<int> VipGifts = new List<int>();
		}

		public class ServerEntry
		{
			public int Id;
			public string Name;
			// 0 hot, 1 busy, 2 maintenance, 3 new (LoginData.LoadServerListData)
			public int Status;
		}

		public class Notice
		{
			public string Id;
			public string Title;
			public string Content;
			public bool Stop;
		}

		private readonly object sync = new object();
		private readonly Dictionary<string, Account> accountsByName = new Dictionary<string, Account>(StringComparer.Ordinal);
		private readonly Dictionary<long, Account> accountsById = new Dictionary<long, Account>();
		private readonly Dictionary<string, Player> players = new Dictionary<string, Player>(StringComparer.Ordinal);
		private readonly List<Player> playersInOrder = new List<Player>();
		private long nextAccountId = 10001;

		/// <summary>
		/// A character was created: the parts give what the character creation and the guide give (their handler files).
		/// </summary>
		public event Action<Player> PlayerCreated;

		public readonly List<ServerEntry> Servers = new List<ServerEntry>();
		public readonly List<Notice> Notices = new List<Notice>();
		// What the game's other parts keep for all players, each part under its heading.
		// Main city (MainCityHandlers)
		// The players' suggestions (ServiceUI), in order.
		public readonly List<MainCityHandlers.Suggestion> Suggestions = new List<MainCityHandlers.Suggestion>();
		// The CD keys the server holds (CDKeyUI): key -> its rewards (template id -> count); a key once used is refused.
		public readonly Dictionary<string, SortedDictionary<int, int>> CdKeys = new Dictionary<string, SortedDictionary<int, int>>(StringComparer.Ordinal);
		public readonly HashSet<string> UsedCdKeys = new HashSet<string>(StringComparer.Ordinal);
		// The tourists' accounts by their device (phoneID of visitorLogin).
		public readonly Dictionary<string, MainCityHandlers.Visitor> Visitors = new Dictionary<string, MainCityHandlers.Visitor>(StringComparer.Ordinal);

		/// <summary>
		/// Gives the account a new name (a tourist's account bound to a name of its own).
		/// </summary>
		public void RenameAccount(Account account, string name)
		{
			accountsByName.Remove(account.Name);
			account.Name = name;
			accountsByName.Add(name, account);
		}
		// Arena and tournament (ArenaHandlers)
		// The arena's ladder: every character, best rank first (a player's rank counts those of its server before it).
		public readonly List<Player> ArenaLadder = new List<Player>();
		// World boss, idle hang, monkey (BossHandlers)
		// The world boss of the server (its run, hp and fighters).
		public readonly BossHandlers.WorldBoss Boss = new BossHandlers.WorldBoss();
		// Friends, chat, mail (SocialHandlers)
		// Chat messages of all channels, oldest first; the battle reports that mail points at (report id -> battle string).
		public readonly List<SocialHandlers.ChatMessage> ChatMessages = new List<SocialHandlers.ChatMessage>();
		public readonly Dictionary<long, string> BattleReports = new Dictionary<long, string>();
		public long NextReportId = 1;
		// Legion (LegionHandlers)
		public readonly List<LegionHandlers.Legion> Legions = new List<LegionHandlers.Legion>();
		public long NextLegionId = 1;
		// Tasks, achievements, rankings, reward centre (TaskHandlers)
		public long NextRewardCenterId = 1;
		// Welfare and festivals (WelfareHandlers)
		// The festival the server runs (a FestivalActivePrototype id, 0 none) and its start and end (ms).
		public int FestivalId;
		public long FestivalStartTime;
		public long FestivalEndTime;

		public GameState()
		{
			Servers.Add(new ServerEntry { Id = 1, Name = "Server 1", Status = 0 });
			Servers.Add(new ServerEntry { Id = 2, Name = "Server 2", Status = 3 });
			Notices.Add(new Notice { Id = "1", Title = "Welcome", Content = "This is the local game server stand-in.", Stop = false });
		}

		/// <summary>
		/// All reads and changes of the state run under this lock (requests arrive on several threads).
		/// </summary>
		public object Sync
		{
			get { return sync; }
		}

		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		public Account FindAccount(string name)
		{
			Account account;
			return name != null && accountsByName.TryGetValue(name, out account) ? account : null;
		}

		public Account FindAccount(long id)
		{
			Account account;
			return accountsById.TryGetValue(id, out account) ? account : null;
		}

		public Account AddAccount(string name, string password, string email)
		{
			Account account = new Account { Id = nextAccountId++, Name = name, Password = password, Email = email };
			accountsByName.Add(name, account);
			accountsById.Add(account.Id, account);
			return account;
		}

		public ServerEntry FindServer(int id)
		{
			return Servers.Find(s => s.Id == id);
		}

		private static string PlayerKey(int serverId, long accountId)
		{
			return serverId + "-" + accountId;
		}

		public Player FindPlayer(int serverId, long accountId)
		{
			Player player;
			return players.TryGetValue(PlayerKey(serverId, accountId), out player) ? player : null;
		}

		/// <summary>
		/// Every character on every server, in the order they were created (the top lists, friends, chat and mail).
		/// </summary>
		public List<Player> AllPlayers
		{
			get { return playersInOrder; }
		}

		public bool IsNickNameTaken(int serverId, string nickName)
		{
			foreach (Player p in players.Values)
			{
				if (p.ServerId == serverId && p.NickName == nickName)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Creates the character of an account on a server: the major hero (male or female by sex) in the
		/// first team and formation slot, full stamina and energy, the starting silver.
		/// </summary>
		public Player CreatePlayer(int serverId, long accountId, string nickName, int sex)
		{
			long now = Now();
			Player player = new Player();
			player.ServerId = serverId;
			player.AccountId = accountId;
			player.NickName = nickName;
			player.Sex = sex;
			player.CreateTime = now;
			player.Vitatly = StartVitatly;
			player.MaxVitatly = StartVitatly;
			player.LastUpdateVitatlyTime = now;
			player.Energy = StartEnergy;
			player.MaxEnergy = StartEnergy;
			player.LastUpdateEnergyTime = now;
			player.Silver = StartSilver;

			Hero major = new Hero();
			major.HeroId = sex == 1 ? FemaleMajorHeroId : MaleMajorHeroId;
			major.TemplateId = sex == 1 ? FemaleMajorTemplateId : MaleMajorTemplateId;
			player.Heroes.Add(major);
			player.MajorHeroId = major.HeroId;
			for (int i = 0; i < TeamSize; i++)
			{
				player.Team.Add(i == 0 ? major.HeroId : 0);
				player.Troops.Add(i == 0 ? major.HeroId : 0);
			}
			players.Add(PlayerKey(serverId, accountId), player);
			playersInOrder.Add(player);
			if (PlayerCreated != null)
				PlayerCreated(player);
			return player;
		}

		/// <summary>
		/// Adds the stamina and energy recovered since the last update (one point per interval, up to the
		/// maximum), moving the update times on by the whole intervals used.
		/// </summary>
		public static void Recover(Player player, long now)
		{
			Recover(ref player.Vitatly, player.MaxVitatly, ref player.LastUpdateVitatlyTime, VitatlyRecoverSeconds * 1000, now);
			Recover(ref player.Energy, player.MaxEnergy, ref player.LastUpdateEnergyTime, EnergyRecoverSeconds * 1000, now);
		}

		private static void Recover(ref int value, int max, ref long lastUpdate, long interval, long now)
		{
			if (value >= max)
			{
				lastUpdate = now;
				return;
			}
			long points = (now - lastUpdate) / interval;
			if (points <= 0)
				return;
			if (value + points >= max)
			{
				value = max;
				lastUpdate = now;
			}
			else
			{
				value += (int)points;
				lastUpdate += points * interval;
			}
		}
	}
}
