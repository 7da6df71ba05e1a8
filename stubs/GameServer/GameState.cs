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
		public const int MaxHeroNum = 50;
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
			// Main city (MainCityHandlers)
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
			// Equipment and treasures (GearHandlers)
			// Bag, melting, rebirth (BagHandlers)
			// Pets, battle souls, divination (PetHandlers)
			// Tower (TowerHandlers)
			// Arena and tournament (ArenaHandlers)
			// Snatch and avoiding war (SnatchHandlers)
			// World boss, idle hang, monkey (BossHandlers)
			// Friends, chat, mail (SocialHandlers)
			// Legion (LegionHandlers)
			// Tasks, achievements, rankings, reward centre (TaskHandlers)
			// Official events (EventHandlers)
			// Welfare and festivals (WelfareHandlers)
			// Shop, VIP, limited packages, recharge (ShopHandlers)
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
		private long nextAccountId = 10001;

		/// <summary>
		/// A character was created: the parts give what the character creation and the guide give (their handler files).
		/// </summary>
		public event Action<Player> PlayerCreated;

		public readonly List<ServerEntry> Servers = new List<ServerEntry>();
		public readonly List<Notice> Notices = new List<Notice>();
		// What the game's other parts keep for all players, each part under its heading.
		// Main city (MainCityHandlers)
		// Campaign and newbie guide (CampaignHandlers)
		/// <summary>
		/// Every character on every server (the stage top list ranks those of one server).
		/// </summary>
		public IEnumerable<Player> AllPlayers
		{
			get { return players.Values; }
		}
		// Heroes, team, recruiting, destiny (HeroHandlers)
		// Equipment and treasures (GearHandlers)
		// Bag, melting, rebirth (BagHandlers)
		// Pets, battle souls, divination (PetHandlers)
		// Tower (TowerHandlers)
		// Arena and tournament (ArenaHandlers)
		// Snatch and avoiding war (SnatchHandlers)
		// World boss, idle hang, monkey (BossHandlers)
		// Friends, chat, mail (SocialHandlers)
		// Legion (LegionHandlers)
		// Tasks, achievements, rankings, reward centre (TaskHandlers)
		// Official events (EventHandlers)
		// Welfare and festivals (WelfareHandlers)
		// Shop, VIP, limited packages, recharge (ShopHandlers)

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
