/*
 * Replaces Game's startup to run a test battle. OnLoad loads all configuration synchronously and
 * registers scene 4 as ChangeScene with no scene class. It registers scene 5 under a fixed dungeon
 * prototype's Prefab name with TestBattleScene. It then loads its own module list, creates the
 * default pool, marks the game Ready and enters scene 5 through the loading-scene path of
 * ChangeScene. Because this override never calls the base, StartLoadScene and the black texture
 * are not set up here.
 */
using UnityEngine;

public class GameBattle : Game {
	protected override void OnLoad() {
		dragDeltaOff = 360 / (float)Screen.width;
		if (dragDeltaOff > 1) {
			dragDeltaOff = 1;
		}
		// Reads version data without using the cache path, unlike the normal GameLoad startup.
		ConfigVersionManager.Instance.isLoadFromCachePath = false;
		ConfigVersionManager.Instance.LoadConfigVersionData();
		PrototypeManager.Instance.LoadConfigData(0, 9999);
		PrototypeManager.Instance.Load();
		AudioManager.Instance.Load();
		LanguageManager.Instance.LoadLanguageData();

		SceneManager.Instance.RegisterScene(4, "ChangeScene", null, null);
		DungeonPrototype dungeonPrototype = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(10109998);
		SceneManager.Instance.RegisterScene(5, dungeonPrototype.Prefab.ToString(), typeof(TestBattleScene), null);

		#region 注册管理器
		RegisterModules();
		#endregion

		GameObject poolGameObject = new GameObject();
		poolGameObject.name = "poolManager";
		// Where Game.OnLoad calls CreateGlobalPool, this creates a pool and makes it the default.
		ObjectPoolManager.Instance.SetDefaultPool(ObjectPoolManager.Instance.CreatePool("Game", poolGameObject));
		poolGameObject.transform.parent = gameObject.transform;

		// Marked Ready before the scene change so Update ticks the new scene.
		State = EnumObjectState.Ready;

		HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		// Set before ChangeScene so the battle scene reads Test when it loads.
		heroModule.currentBattleType = EnumBattleType.Test;

		ChangeScene(5);
	}

	/// <summary>
	/// A separate list from Game.RegisterAllModules, loaded in this order.
	/// </summary>
	private void RegisterModules() {
		LoadModulesData(typeof(FiltrationModules));
		LoadModulesData(typeof(LoginModule));
		LoadModulesData(typeof(PlayerModule));
		LoadModulesData(typeof(CountDownTimeModule));
		LoadModulesData(typeof(HeroModule));
		LoadModulesData(typeof(BattleDataManager));
		LoadModulesData(typeof(SkillModule));
		LoadModulesData(typeof(BattleTeamModule));
		LoadModulesData(typeof(EnemyTeamModule));
		LoadModulesData(typeof(PVEModule));
		LoadModulesData(typeof(EquipsModule));
		LoadModulesData(typeof(BagModule));
		LoadModulesData(typeof(FriendshipModule));
		LoadModulesData(typeof(TalentModule));
		LoadModulesData(typeof(TournamentModule));
		LoadModulesData(typeof(PetModule));
		LoadModulesData(typeof(GreatSoldierModule));
		LoadModulesData(typeof(DivineModule));
		LoadModulesData(typeof(BattleSoulModule));
		LoadModulesData(typeof(SnatchModule));
		LoadModulesData(typeof(TowerModule));
		LoadModulesData(typeof(ArenaModule));
		LoadModulesData(typeof(DestinyModule));
		LoadModulesData(typeof(LegionModule));
		LoadModulesData(typeof(HeartbeatModule));
		LoadModulesData(typeof(ChatModule));
		LoadModulesData(typeof(FriendModule));
		LoadModulesData(typeof(EmailModule));
		LoadModulesData(typeof(TaskModule));
		LoadModulesData(typeof(AchievementModule));
		LoadModulesData(typeof(OfficialWelfareModule));
		LoadModulesData(typeof(OfficialEventsModule));
		LoadModulesData(typeof(VipModule));
		LoadModulesData(typeof(NewbieGuideModule));
		LoadModulesData(typeof(RechargeModule));
		LoadModulesData(typeof(ShopModule));
		LoadModulesData(typeof(BossModule));
		LoadModulesData(typeof(RankingListModule));
		LoadModulesData(typeof(SystemMenuModule));
	}
}
