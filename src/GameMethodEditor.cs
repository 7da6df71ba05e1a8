/*
 * Replaces Game's startup to open a method-editor scene. OnLoad loads all configuration
 * synchronously, registers scene 4 as ChangeScene and scene 5 as MethodEditorScene, loads its
 * module list, creates the default pool and marks Ready. Start then sets the hero module's battle
 * type and loads scene 5 directly with ChangeSceneDirect, skipping the loading scene. Because
 * OnLoad never calls the base, StartLoadScene is not loaded.
 */
using UnityEngine;

public class GameMethodEditor : Game {
	protected override void OnLoad() {
		dragDeltaOff = 360 / (float)Screen.width;
		if (dragDeltaOff > 1) {
			dragDeltaOff = 1;
		}

		// Unlike GameBattle, this leaves ConfigVersionManager's isLoadFromCachePath as it is.
		ConfigVersionManager.Instance.LoadConfigVersionData();
		PrototypeManager.Instance.LoadConfigData(0, 9999);
		PrototypeManager.Instance.Load();
		AudioManager.Instance.Load();
		LanguageManager.Instance.LoadLanguageData();

		SceneManager.Instance.RegisterScene(4, "ChangeScene", null, null);
		SceneManager.Instance.RegisterScene(5, "MethodEditorScene", typeof(MethodEditorScene), null);

		#region 注册管理器
		RegisterModules();
		#endregion

		GameObject poolGameObject = new GameObject();
		poolGameObject.name = "poolManager";
		ObjectPoolManager.Instance.SetDefaultPool(ObjectPoolManager.Instance.CreatePool("Game", poolGameObject));
		poolGameObject.transform.parent = gameObject.transform;

		// Marked Ready here, before Start runs, so the scene loaded from Start is ticked.
		State = EnumObjectState.Ready;
	}

	/// <summary>
	/// Runs after Awake has called OnLoad, so HeroModule is already registered when it is fetched.
	/// </summary>
	private void Start() {
		//测试用
		HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		heroModule.currentBattleType = EnumBattleType.MethodEditor;

		ChangeSceneDirect(5);
	}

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
