/*
 * Drives the client from one persistent MonoBehaviour. OnLoad builds the object pool and the black
 * texture, then loads StartLoadScene. Once State is Ready, each frame ticks the registered IUpdate
 * objects in Order, then the current scene, and handles Escape. ChangeSceneDirect loads the target
 * level itself, while ChangeScene goes through the ChangeScene level and its ChangeSceneUI. Both
 * paths finish by building the scene object, sending "gamescene_changecomplete" and opening any UI
 * held in sceneOpenUIType. Logout and the quit paths save data and release managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root bootstrap object that lives across scene loads. The first instance becomes Game.Instance
/// and runs OnLoad; later instances are destroyed.
/// </summary>
public class Game : MonoBehaviour, IGame {
	private IUpdate element;
	/// <summary>
	/// OnLoad sets this to 360 divided by the screen width, capped at 1. A 1080-pixel-wide screen
	/// gives about 0.333, and a 240-pixel one gives 1.5, which becomes 1.
	/// </summary>
	[HideInInspector]
	public float dragDeltaOff;
	private NewbieGuideScene globalScene;
	public EnumCDNPlatformType gameCDNPlatformType;
	public bool isPrintDebugInfo;
	public bool isShowRechargeInfo;
	[HideInInspector]
	public bool isLockScreen;
	[HideInInspector]
	public bool isLockDragList;
	[HideInInspector]
	public bool IsRecharge;
	[HideInInspector]
	public bool isOpenQuitUI = true;
	private int targetFrameRate = 40;
	/// <summary>
	/// Update ticks nothing until this is Ready. GameLoad sets Ready at step 95, and the subclasses
	/// set it at the end of OnLoad.
	/// </summary>
	private EnumObjectState state = EnumObjectState.Initial;
	private List<IUpdate> lstUpdateObjects = new List<IUpdate>();
	/// <summary>
	/// Starts as an empty BaseScene, so the first scene change releases this placeholder before
	/// loading.
	/// </summary>
	private BaseScene currentScene = new BaseScene();
	public EnumPlatformType gamePlatformType = EnumPlatformType.PLATFORM_TEST;
	public bool isNeedNewbieGuide = true;
	public bool isShowLogoutButton = true;
	[HideInInspector]
	private Texture2D blackScreenTex;
	/// <summary>
	/// Holds the UI to open once the next scene load finishes, with sceneOpenUIParam as its
	/// arguments. The value none means nothing is pending, and every path that opens the UI resets
	/// it to none.
	/// </summary>
	private EnumUIType sceneOpenUIType = EnumUIType.none;
	private object[] sceneOpenUIParam;

	private static Game gameInstance = null;

	public int ChangeSceneId {
		get;
		set;
	}

	public int LastChangeSceneId {
		get;
		private set;
	}

	public static Game Instance {
		get {
			return gameInstance;
		}
	}

	public NewbieGuideScene GuideScene {
		get {
			return globalScene;
		}
	}

	public Texture2D BlackScreenTex {
		get {
			if (blackScreenTex == null) {
				InitBlackScreenTexture();
			}
			return blackScreenTex;
		}
	}

	/// <summary>
	/// Later instances are destroyed and return early. The settings, the timer and
	/// DontDestroyOnLoad below therefore apply once, to the singleton, after OnLoad has run.
	/// </summary>
	private void Awake() {
		if (gameInstance == null) {
			gameInstance = this;
			OnLoad();
		} else if (gameInstance != this) {
			Destroy(gameObject);
			return;
		}

		Screen.sleepTimeout = -1; //屏幕休眠时间：不休眠
		Input.multiTouchEnabled = false;
		Application.targetFrameRate = targetFrameRate;
		GameDebug.Log("Application.targetFrameRate = " + Application.targetFrameRate);
		// Calls GameTimerCount at once and then every second. OnDestroy cancels it.
		InvokeRepeating("GameTimerCount", 0f, 1f);

		if (isShowLogoutButton) {
			gameObject.AddComponent<UnityGuiConsole>();
		}
		DontDestroyOnLoad(this);
	}

	private void Start() {
	}

	private void Update() {
		// Dividing by timeScale measures real elapsed time; frames with a timeScale of 0 are
		// skipped.
		if (Time.timeScale > 0f) {
			UIManager.Instance.openUITimeCount += Time.deltaTime / Time.timeScale;
		}

		if (state != EnumObjectState.Ready) {
			return;
		}

		// Loops by index over the list kept sorted by RegisterUpdateObject, so lower Order values
		// tick first.
		for (int i = 0; i < lstUpdateObjects.Count; i++) {
			element = lstUpdateObjects[i];
			element.OnUpdate(Time.deltaTime);
		}

		// currentScene is null between a scene change's release and LoadSceneObject, and it stays
		// null for scenes without a scene class.
		if (currentScene != null) {
			currentScene.OnUpdate(Time.deltaTime);
		}
		//返回键功能
		if (Input.GetKeyUp(KeyCode.Escape) && isOpenQuitUI) {
			// On Escape, with isOpenQuitUI set, platform "PPS" logs out and "UC" calls its exit.
			// Any other platform opens the quit UI without closing other UI.
			if (Utilities.GetPlatformType() == "PPS") {
				DeviceUtil.Instance.CallLogout();
			} else if (Utilities.GetPlatformType() == "UC") {
				DeviceUtil.Instance.CallUCExit();
			} else {
				UIManager.Instance.OpenMutexUI(false, EnumUIType.theGameQuitUI);
			}
		}
	}

	private void OnDestroy() {
		// Instances destroyed in Awake also arrive here. Only the singleton cancels the timer and
		// saves data.
		if (gameInstance != this) {
			return;
		}
		CancelInvoke();
		OnRelease();
	}

	public void Run() {
		State = EnumObjectState.Loading;
		OnLoad();
	}

	public void Exit() {
		State = EnumObjectState.Disabled;
		OnRelease();
	}

	public void RegisterUpdateObject(IUpdate UpdateObject) {
		// Duplicates are ignored. Each add re-sorts the list ascending by Order cast to int, so
		// Orders 2, 0, 1 tick as 0, 1, 2. List.Sort is not stable, so objects with equal Order may
		// tick in any order.
		if (lstUpdateObjects.Contains(UpdateObject) == false) {
			lstUpdateObjects.Add(UpdateObject);
			lstUpdateObjects.Sort((IUpdate x, IUpdate y) => { return (int)x.Order - (int)y.Order; });
		}
	}

	public void UnRegisterUpdateObject(IUpdate UpdateObject) {
		if (lstUpdateObjects.Contains(UpdateObject)) {
			lstUpdateObjects.Remove(UpdateObject);
		}
	}

	public EnumObjectState State {
		get {
			return this.state;
		}
		set {
			this.state = value;
		}
	}

	/// <summary>
	/// The subclasses override this without calling it, so none of these steps run for them.
	/// </summary>
	protected virtual void OnLoad() {
		dragDeltaOff = 360 / (float)Screen.width;
		if (dragDeltaOff > 1) {
			dragDeltaOff = 1;
		}

		SceneManager.Instance.RegisterBaseScene();

		GameObject poolGameObject = new GameObject();
		poolGameObject.name = "poolManager";
		ObjectPoolManager.Instance.CreateGlobalPool("Game", poolGameObject);
		poolGameObject.transform.parent = gameObject.transform;

		InitBlackScreenTexture();

		// Both ids start at 0, so after the first change LastChangeSceneId is 0.
		ChangeSceneId = 0;
		LastChangeSceneId = 0;
		ChangeSceneDirect((int)SceneID.StartLoadScene);

		GameDebug.Log("数据保存路径 = " + FileTools.GetSaveDataPath());
	}

	public void InitBlackScreenTexture() {
		// Builds the texture only once, as a single black Alpha8 pixel. The BlackScreenTex getter
		// also calls this when the texture is null.
		if (blackScreenTex != null) {
			return;
		}
		blackScreenTex = new Texture2D(1, 1, TextureFormat.Alpha8, false);
		Color[] colorArr = new Color[] { Color.black };
		blackScreenTex.SetPixels(colorArr);
		blackScreenTex.Apply();
	}

	protected virtual void OnRelease() {
		// Runs from the singleton's OnDestroy and from Exit.
		GotGameQuitData();
	}

	/// <summary>
	/// Instantiates and loads each module in this order. GameLoad calls this at step 85, and Logout
	/// calls it after unregistering all modules.
	/// </summary>
	public void RegisterAllModules() {
		LoadModulesData(typeof(CountDownTimeModule));
		LoadModulesData(typeof(FiltrationModules));
		LoadModulesData(typeof(LoginModule));
		LoadModulesData(typeof(PlayerModule));
		LoadModulesData(typeof(HeroModule));
		LoadModulesData(typeof(BattleDataManager));
		LoadModulesData(typeof(SkillModule));
		LoadModulesData(typeof(BattleTeamModule));
		LoadModulesData(typeof(EnemyTeamModule));
		LoadModulesData(typeof(LimitLevelsToBuyModule));
		LoadModulesData(typeof(LimitLevelsToBuyVipModule));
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
		LoadModulesData(typeof(OfficialFestivalModule));
		LoadModulesData(typeof(VipModule));
		LoadModulesData(typeof(NewbieGuideModule));
		LoadModulesData(typeof(RechargeModule));
		LoadModulesData(typeof(ShopModule));
		LoadModulesData(typeof(BossModule));
		LoadModulesData(typeof(PlayerEffectModule));
		LoadModulesData(typeof(HideLevelModule));
		LoadModulesData(typeof(HeroSkinModule));
		LoadModulesData(typeof(HangModule));
		LoadModulesData(typeof(RankingListModule));
		LoadModulesData(typeof(WuxingshanModule));
		LoadModulesData(typeof(MainTaskModule));
		LoadModulesData(typeof(SystemMenuModule));
	}

	protected void LoadModulesData(Type type) {
		// The type needs a public parameterless constructor and must derive from BaseObject.
		// Otherwise the cast yields null and Load throws.
		BaseObject baseObject = Activator.CreateInstance(type) as BaseObject;
		baseObject.Load();
	}

	internal BaseScene GetBaseScene(int sceneId) {
		// Returns null when the id is not registered or its SceneType is null. LoadSceneObject
		// then leaves CurrentScene null.
		GameDebug.Log(" GetBaseScene  sceneId = " + sceneId);
		SceneInfo info = SceneManager.Instance.GetSceneInfo(sceneId);
		if ((info == null) || (info.SceneType == null)) {
			return null;
		}

		BaseScene baseScene = Activator.CreateInstance(info.SceneType) as BaseScene;
		return baseScene;
	}

	public BaseScene CurrentScene {
		set {
			currentScene = value;
		}
		get {
			return currentScene;
		}
	}

	public void ChangeSceneDirect(int sceneId) {
		//先关闭所有界面
		UIManager.Instance.CloseAllUI();

		//如果本次是战斗，就重置一个摄影机的属性
		if (ChangeSceneId == 3) {
			// ChangeSceneId still holds the scene being left, so this runs when leaving scene 3,
			// not when entering it.
			CameraManager.Instance.SetCameraNearClippingPlanes(0);
			CameraManager.Instance.SetCameraFarClippingPlanes(0);
		}
		// The old scene is released before the ids move. CurrentScene stays null until
		// LoadSceneObject runs after the level loads.
		if (CurrentScene != null) {
			CurrentScene.Release();
			CurrentScene = null;
		}

		LastChangeSceneId = ChangeSceneId;
		ChangeSceneId = sceneId;

		string fileName = SceneManager.Instance.GetSceneFileName(ChangeSceneId);
		Instance.StartCoroutine(AsyncLoadOtherScene(fileName));
	}

	/// <summary>
	/// If sceneId is already current, nothing reloads: the UI opens at once, honouring
	/// isCloseOthers, and none does nothing. Otherwise the UI waits for AsyncLoadOtherScene, which
	/// always passes false for closing others.
	/// </summary>
	public void ChangeSceneDirect(int sceneId, EnumUIType ui, bool isCloseOthers = false, params object[] uiParams) {
		sceneOpenUIType = ui;
		sceneOpenUIParam = uiParams;
		if (Instance.ChangeSceneId == sceneId) {
			if (sceneOpenUIType == EnumUIType.none) {
				return;
			}

			UIManager.Instance.OpenMutexUI(isCloseOthers, sceneOpenUIType, sceneOpenUIParam);
			sceneOpenUIType = EnumUIType.none;
			return;
		}
		ChangeSceneDirect(sceneId);
	}

	public IEnumerator<AsyncOperation> AsyncLoadOtherScene(string fileName) {
		// Loads the target level directly, with no loading scene in between.
		var asyncOperation = Application.LoadLevelAsync(fileName);

		yield return asyncOperation;

		// The scene object loads before the notification it listens for, and the pending UI opens
		// after it.
		LoadSceneObject();
		MessageController.Instance.SendNotification("gamescene_changecomplete", this, null);
		if (sceneOpenUIType != EnumUIType.none) {
			UIManager.Instance.OpenMutexUI(false, sceneOpenUIType, sceneOpenUIParam);
			sceneOpenUIType = EnumUIType.none;
		}
		NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
		if (newbieGuideModule != null) {
			newbieGuideModule.SetCompleteScene(ChangeSceneId == 3);
		}
	}

	/// <summary>
	/// Unlike ChangeSceneDirect, this loads the level registered for SceneID.ChangeScene, whose
	/// ChangeSceneUI then loads the target. The newbie guide is told false before loading starts.
	/// </summary>
	public void ChangeScene(int sceneId) {
		//先关闭所有界面
		UIManager.Instance.CloseAllUI();

		//如果本次是战斗，就重置一个摄影机的属性
		if (ChangeSceneId == 3) {
			CameraManager.Instance.SetCameraNearClippingPlanes(0);
			CameraManager.Instance.SetCameraFarClippingPlanes(0);
		}
		if (CurrentScene != null) {
			CurrentScene.Release();
			CurrentScene = null;
		}

		GameDebug.Log("ChangeScene sceneId = " + sceneId);
		LastChangeSceneId = ChangeSceneId;
		ChangeSceneId = sceneId;
		NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
		if (newbieGuideModule != null) {
			newbieGuideModule.SetCompleteScene(false);
		}
		Instance.StartCoroutine(AsyncLoadScene());
	}

	/// <summary>
	/// Uses the same same-scene shortcut as the ChangeSceneDirect overload, but the UI never closes
	/// others. Otherwise the UI waits for HandleLoadCompleted.
	/// </summary>
	public void ChangeScene(int sceneId, EnumUIType ui, params object[] uiParams) {
		sceneOpenUIType = ui;
		sceneOpenUIParam = uiParams;
		if (Instance.ChangeSceneId == sceneId) {
			if (sceneOpenUIType == EnumUIType.none) {
				return;
			}

			UIManager.Instance.OpenMutexUI(false, sceneOpenUIType, sceneOpenUIParam);
			sceneOpenUIType = EnumUIType.none;
			return;
		}
		ChangeScene(sceneId);
	}

	public void StartNewbieGuide() {
		// Creates and loads a new guide scene on each call. EndNewbieGuide, called from Logout,
		// releases it.
		globalScene = new NewbieGuideScene();
		globalScene.Load();
	}

	private void EndNewbieGuide() {
		if (globalScene != null) {
			globalScene.Release();
			globalScene = null;
		}
	}

	private IEnumerator AsyncLoadScene() {
		string fileName = SceneManager.Instance.GetSceneFileName((int)SceneID.ChangeScene);
		AsyncOperation oper = Application.LoadLevelAsync(fileName);
		yield return oper;

		// Needs an object named TheLoadingUI carrying a ChangeSceneUI in the loaded level. If it
		// is absent, these lookups throw.
		if (oper.isDone) {
			GameObject go = GameObject.Find("TheLoadingUI");
			ChangeSceneUI changeSceneUI = go.GetComponent<ChangeSceneUI>();

			BaseScene scene = CurrentScene;
			if (scene != null) {
				scene.CurrentSceneId = ChangeSceneId;
			}
			if (!SceneManager.Instance.isRegisterScene(ChangeSceneId)) {
				GameDebug.Log("没有注册此场景！！！！！");
			}

			changeSceneUI.Load(ChangeSceneId);
			// HandleLoadCompleted finishes the change once the loading UI reports completion.
			changeSceneUI.LoadCompleted += HandleLoadCompleted;
		}
	}

	private void HandleLoadCompleted(object sender, System.EventArgs e) {
		GameDebug.Log("切换场景完成 + " + sender);
		LoadSceneObject();
		MessageController.Instance.SendNotification("gamescene_changecomplete", this, null);
		if (sceneOpenUIType != EnumUIType.none) {
			UIManager.Instance.OpenMutexUI(false, sceneOpenUIType, sceneOpenUIParam);
			sceneOpenUIType = EnumUIType.none;
		}
		NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
		if (newbieGuideModule != null) {
			newbieGuideModule.SetCompleteScene(ChangeSceneId == 3);
		}
	}

	/// <summary>
	/// Creates the scene class registered for the scene just loaded, gives it the scene's SceneRender
	/// (battle scenes hold one), sets it as the current scene and loads it, before the change-complete
	/// message that it listens for.
	/// </summary>
	private void LoadSceneObject() {
		CurrentScene = GetBaseScene(ChangeSceneId);
		if (CurrentScene != null) {
			CurrentScene.CurrentSceneId = ChangeSceneId;
			CurrentScene.sceneRender = FindObjectOfType(typeof(SceneRender)) as SceneRender;
			CurrentScene.Load();
		}
	}

	private void GameTimerCount() {
		// Runs once a second from the InvokeRepeating in Awake and passes false. GotGameQuitData
		// and GameQuit pass true.
		GameTimeManager.Instance.AddGameTimerCount();

		GameController.Instance.GameControllerCount(false);
		GameController.Instance.RefreshZeroHourData();
		MessageController.Instance.SendNotification("GameTimerCount_OneSecond", this, null);
	}

	public void GotGameQuitData() {
		// Saves state on teardown. OnRelease calls this, so it runs from Exit and from the
		// singleton's OnDestroy.
		GameController.Instance.GameControllerCount(true);
		UINoticeCentre.Instance.SaveData();
		PrototypeManager.Instance.Release();
		PlayerPrefs.Save();

		OfficialWelfareModule officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
		if (officialWelfareModule != null) {
			officialWelfareModule.SaveOfficialWelfareOnLineTime();
		}
	}

	public void ResourcesCollection() {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void GameQuit() {
		// Pushes notifications and saves, frees assets and stops the RPC client. On Android or iOS
		// it runs the platform logout (except for PPS) and stops chat. It then quits and kills the
		// current process.
		GameController.Instance.PushLocalNotifications();

		GameController.Instance.GameControllerCount(true);
		PlayerPrefs.Save();
		ResourcesCollection();

		HttpHandler.RpcClient.CancleAsync();
		HttpHandler.RpcClient.StopAsynThread();
		if (GamePlatform.Instance.IsAndroidPlatform() || GamePlatform.Instance.isIosPlatform()) {
			if (Utilities.GetPlatformType() != "PPS") {
				DeviceUtil.Instance.CallLogout();
			}
			DeviceUtil.Instance.CallStopChat();
		}
		Application.Quit();
		//关闭相关进城
		KillProcess("Unity");
	}

	private void KillProcess(string processName) {
		System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
		if (currentProcess != null) {
			currentProcess.Kill();
		}
	}

	public bool ActiveScreenButton(bool isActive) {
		isLockScreen = isActive;
		return isLockScreen;
	}

	/// <summary>
	/// Sets isLockScreen for locktime seconds, then clears it. WaitForSeconds follows
	/// Time.timeScale.
	/// </summary>
	public void LockScreenMouseAndTouch(float locktime) {
		StartCoroutine(LockScreenDelayUnLock(locktime));
	}

	private IEnumerator LockScreenDelayUnLock(float locktime) {
		isLockScreen = true;
		yield return new WaitForSeconds(locktime);
		isLockScreen = false;
	}

	public void Logout(bool needRelogin = false) {
		if (State != EnumObjectState.Ready) {
			return;
		}
		LoginData.Instance.UniqueKey = "0";
		ChatModule chatModule = ModuleManager.Instance.GetModule<ChatModule>();
		chatModule.StopChannelMsg();
		if (needRelogin) {
			LoginData.Instance.IsUserLoginSuccess = false;
		} else {
			LoginData.Instance.IsUserLoginSuccess = true;
		}
		EndNewbieGuide();
		// A scene change in progress leaves CurrentScene null.
		if (CurrentScene != null) {
			CurrentScene.Release();
		}
		// Tears down the guide, scene, managers, notifications, camera, modules and assets. It
		// then re-registers the modules and loads the login level directly.
		ReleaseManager();
		MessageController.Instance.RemoveAllNotification();
		CameraManager.Instance.Init();
		ModuleManager.Instance.UnRegisterAllModule();
		ResourcesCollection();
		RegisterAllModules();
		ChangeSceneDirect((int)SceneID.Login);
	}

	public void ReleaseManager() {
		GameTimeManager.Release();
		GameConfigData.Release();
		GameController.Release();
		PlayerPropertyData.Release();
		EffectManager.Release();
		TriggerManager.Release();
		CameraManager.Release();
	}

	private void OnApplicationPause(bool pause) {
		// Android only. IsRecharge suppresses one background/foreground pair, and every resume
		// clears it so the next pause reports normally.
		if (Application.platform == RuntimePlatform.Android) {
			if (pause) {
				if (!IsRecharge)
					GameController.Instance.EnterBackground();
			} else {
				if (!IsRecharge)
					GameController.Instance.EnterForeground();

				IsRecharge = false;
			}
		}
	}
}
