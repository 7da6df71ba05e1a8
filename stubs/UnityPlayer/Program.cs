// Stand-in for the Unity player (the host's part): starts a start component and runs the engine stand-in's frames.
//   dotnet run --project stubs/UnityPlayer -- [Game|GameBattle|GameMethodEditor] [seconds]
// It puts a GameObject with the start component (found by name in Assembly-CSharp) in the first scene,
// registers what the scenes that the scripts load must hold (the scene files themselves are not carried),
// then runs frames at Application.targetFrameRate for the given seconds, or until Application.Quit.
// No game logic here; the game's types are reached by name so that this stays independent of them.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	static Assembly s_Game;

	static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		string start = args.Length > 0 ? args[0] : "Game";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 0f;

		if (Start(start) == null)
		{
			Console.Error.WriteLine("No start component named " + start + " in Assembly-CSharp.");
			return 2;
		}

		if (seconds > 0f)
			PlayerLoop.RunSeconds(seconds);
		else
			while (PlayerLoop.RunSeconds(60f))
			{
			}
		// The engine saves them when the player ends.
		PlayerPrefs.Save();
		return 0;
	}

	// Registers the scenes' contents and puts the start component in the first scene; tests call it too.
	// Returns null when Assembly-CSharp holds no start component of that name.
	public static GameObject Start(string start)
	{
		s_Game = Assembly.Load("Assembly-CSharp");
		Type startType = s_Game.GetType(start);
		if (startType == null || !typeof(MonoBehaviour).IsAssignableFrom(startType))
			return null;

		// Scene file names as SceneManager.RegisterBaseScene (and GameBattle, GameMethodEditor) register them.
		// StartGameLoadScene (id 15): GameLoad shows its progress on the slider and label.
		PlayerLoop.RegisterScene("StartGameLoadScene", () => Build("GameLoad", "GameLoad", "slider_Loading", "Lbl_Progress"));
		// ChangeScene (id 4): Game.AsyncLoadScene looks up "TheLoadingUI" and its ChangeSceneUI.
		PlayerLoop.RegisterScene("ChangeScene", () => Build("TheLoadingUI", "ChangeSceneUI",
			"slider_Loading", "sprite_Monkey", "Lbl_Progress", "Lbl_Tips", "Lbl_Content", "Sprite_Content"));
		// The main city's scene file (id 3): its main camera, which ManageCamera hands to CameraManager (Game.ChangeSceneDirect
		// resets that camera when the main city is left).
		PlayerLoop.RegisterScene("newLevel_a", BuildMainCityScene);
		// The battle scene files (a dungeon's prefab value, e.g. "1001"; "1004" for the arena-like battles): their SceneRender
		// and main camera.
		foreach (string battleScene in new[] { "1001", "1004" })
			PlayerLoop.RegisterScene(battleScene, BuildBattleScene);
		// MethodEditorScene (GameMethodEditor's scene 5): a battle scene's contents and the editor's hero list.
		PlayerLoop.RegisterScene("MethodEditorScene", BuildMethodEditorScene);
		// The hero draw's scene (SelectionScence_Final, id 6): BuyHeroControll with its single and ten-draw places.
		PlayerLoop.RegisterScene("SelectionScence_Final", BuildDrawScene);
		// The monkey's mountain (wuxingshan, id 18): its SceneRender's other objects, as WuXingShanScene reaches them.
		PlayerLoop.RegisterScene("wuxingshan", BuildWuxingshanScene);
		// The fighters' models (HeroPrototype's prefabPath): their render component with its mount points, and a
		// character controller for the walks between stages.
		Resources.RegisterPrefab("Prefabs/Hero/", FillModel);
		Resources.RegisterPrefab("Prefabs/Monster/", FillModel);
		// The world boss's models that its screens show (BossUI, BossBattleUI), as the fighters' models.
		Resources.RegisterPrefab("Prefabs/Role/hunshimowang", FillModel);
		Resources.RegisterPrefab("Prefabs/Role/Nianshou", FillModel);
		// The floating text (EffectManager.ShowEffectText): its panel holds a sprite and a label apart, as EffectText shows
		// the one and hides the other.
		Resources.RegisterPrefab("Prefabs/Effect/EffectText", FillEffectText);
		// The tip and the message box that UIManager shows (server errors, stopped or full servers).
		Resources.RegisterPrefab("Prefabs/UI/TheXiaoPromptUI", ui => ui.AddComponent(s_Game.GetType("MessageTips", true)));
		Resources.RegisterPrefab("Prefabs/UI/ThePromptUI", ui => ui.AddComponent(s_Game.GetType("MessageBox", true)));
		// The pool's marker, which ObjectPoolManager adds to what it spawns; no prefab carries it.
		Resources.RegisterNotCarried(s_Game.GetType("PreLoadObject", true));
		// The battle team screen's parts (BattleTeamUI), each with its script.
		Resources.RegisterPrefab("Prefabs/UI/Control/TheTeamUI_Select", p => p.AddComponent(s_Game.GetType("BattleTeamUISelect", true)));
		Resources.RegisterPrefab("Prefabs/UI/Control/TheTeamUI_Control", FillTeamControl);
		Resources.RegisterPrefab("Prefabs/UI/Control/TheTeamUI_Partner", p => p.AddComponent(s_Game.GetType("BattleTeamUIPartner", true)));
		// Another player's team screen's parts (BattleOtherTeamUI), each with its script.
		Resources.RegisterPrefab("Prefabs/UI/Control/TheTeamUI_Select_1", p => p.AddComponent(s_Game.GetType("BattleOtherTeamUISelect", true)));
		Resources.RegisterPrefab("Prefabs/UI/Control/TheTeamUI_Control_01", FillOtherTeamControl);
		Resources.RegisterPrefab("Prefabs/UI/Control/TheTeamUI_Partner_01", p => p.AddComponent(s_Game.GetType("BattleOtherTeamUIPartner", true)));
		// The tournament's honour shop cell (TournamentUI), with the bag check that it gets from itself.
		Resources.RegisterPrefab("Prefabs/UI/Control/TheBiWuDuiHuanCell", p =>
		{
			p.AddComponent(s_Game.GetType("TournamnetExchangeCell", true));
			p.AddComponent(s_Game.GetType("BagCheckFull", true));
		});
		// The screens, each with its script.
		ScreenPrefabs.Register(s_Game);

		// The UI camera that the screens' prefabs are drawn by, kept through the scene loads.
		GameObject uiCamera = new GameObject("UI Root");
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		UnityEngine.Object.DontDestroyOnLoad(uiCamera);

		GameObject go = new GameObject(start);
		go.AddComponent(startType);
		return go;
	}

	// A battle scene as its file holds it: the main camera, and the SceneRender with its prefabs (set before it wakes):
	// sceneRoot with the stages' centre points CenterPoint1..3, positionGroupObj with its PositionGroup
	// (camera point, six places per camp; the heroes face +z, the enemies -z).
	static void BuildBattleScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		GameObject root = new GameObject("SceneRoot");
		for (int i = 1; i <= 3; i++)
			Point("CenterPoint" + i, root, new Vector3(0f, 0f, (i - 1) * 30f));
		GameObject group = new GameObject("PositionGroup");
		Component positionGroup = group.AddComponent(s_Game.GetType("PositionGroup", true));
		GameObject cameraPoint = Point("CameraPoint", group, new Vector3(0f, 6f, -12f));
		cameraPoint.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
		GameObject[] self = new GameObject[6], enemy = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			// Front row 0..2, back row 3..5.
			float x = (i % 3 - 1) * 2f, z = 3f + i / 3 * 2f;
			self[i] = Point("SelfPosition" + i, group, new Vector3(x, 0f, -z));
			enemy[i] = Point("EnemyPosition" + i, group, new Vector3(x, 0f, z));
		}
		SetField(positionGroup, "cameraPoint", cameraPoint);
		SetField(positionGroup, "selfPosition", self);
		SetField(positionGroup, "enemyPosition", enemy);

		GameObject go = new GameObject("SceneRender");
		go.SetActive(false);
		Component render = go.AddComponent(s_Game.GetType("SceneRender", true));
		SetField(render, "sceneRoot", root);
		SetField(render, "positionGroupObj", group);
		SetField(render, "centerPointCount", 3);
		go.SetActive(true);
	}

	// The hero draw's scene: BuyHeroControll with the single draw's place (objSingle) and the ten-draw's ten (objMore), a
	// hero's stand and its parent at each.
	static void BuildDrawScene()
	{
		GameObject go = new GameObject("BuyHeroControll");
		go.SetActive(false);
		Component control = go.AddComponent(s_Game.GetType("BuyHeroControll", true));
		GameObject single = Point("objSingle", go, Vector3.zero);
		GameObject more = Point("objMore", go, Vector3.zero);
		SetField(control, "objSingle", single);
		SetField(control, "objMore", more);
		SetField(control, "heroSingleObjparent", Point("heroSingleObjparent", single, Vector3.zero));
		SetField(control, "heroSingleObj", Point("heroSingleObj", single, Vector3.zero));
		GameObject[] parents = new GameObject[10], stands = new GameObject[10];
		for (int i = 0; i < parents.Length; i++)
		{
			parents[i] = Point("heroMoreObjParent" + i, more, new Vector3((i % 5 - 2) * 2f, 0f, i / 5 * 2f));
			stands[i] = Point("heroMoreObj" + i, more, parents[i].transform.localPosition);
		}
		SetField(control, "heroMoreObjParent", parents);
		SetField(control, "heroMoreObj", stands);
		go.SetActive(true);
	}

	// The monkey's mountain as its file holds it: the SceneRender and its other objects, in the order WuXingShanScene
	// reads them (0 the monkey the camera looks at, 1 the camera, 2 the card, 3 the mountain, 4 the seal's effect, 5 the
	// monkey under the mountain, 6 the monkey freed, 7 the effect after the rescue, 8 and 9 the card's effects), each
	// with its animation; the freed monkey and the later effects start hidden.
	static void BuildWuxingshanScene()
	{
		string[] names = { "Target", "ShanCamera", "Card", "Shan", "SealEffect", "Wukong", "WukongFree", "RescueEffect",
			"CardEffect", "CardEffect2" };
		GameObject go = new GameObject("SceneRender");
		go.SetActive(false);
		Component render = go.AddComponent(s_Game.GetType("SceneRender", true));
		GameObject[] others = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			others[i] = Point(names[i], go, new Vector3(0f, 0f, i == 1 ? -10f : 0f));
			others[i].AddComponent<Animation>();
			if (i >= 6)
				others[i].SetActive(false);
		}
		others[1].AddComponent<Camera>();
		SetField(render, "otherGameObject", others);
		go.SetActive(true);
	}

	// The main city as its file holds it: the main camera with ManageCamera.
	static void BuildMainCityScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.SetActive(false);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent(s_Game.GetType("ManageCamera", true));
		camera.SetActive(true);
	}

	// The skill method editor's scene: the battle scene's camera and SceneRender, and MethodEditorSpriteList with its
	// hero list panel (draggable), the hero cell it copies into the panel (a button with a label) and three skill buttons.
	static void BuildMethodEditorScene()
	{
		BuildBattleScene();
		GameObject go = new GameObject("MethodEditorSpriteList");
		go.SetActive(false);
		Component list = go.AddComponent(s_Game.GetType("MethodEditorSpriteList", true));
		GameObject panel = Point("panel_HeroList", go, Vector3.zero);
		SetField(list, "panel_HeroList", panel.AddComponent<UIPanel>());
		panel.AddComponent<UIDraggablePanel>();
		GameObject cell = Point("objHeroCell", go, Vector3.zero);
		cell.AddComponent<UIButton>();
		Point("Label", cell, Vector3.zero).AddComponent<UILabel>();
		SetField(list, "objHeroCell", cell);
		UIButton[] buttons = new UIButton[3];
		for (int i = 0; i < buttons.Length; i++)
			buttons[i] = Point("button_Skill" + i, go, Vector3.zero).AddComponent<UIButton>();
		SetField(list, "buttonList", buttons);
		go.SetActive(true);
	}

	static void FillModel(GameObject model)
	{
		model.AddComponent<CharacterController>();
		// Object1: the model's mesh, as Utilities.CreateUIModel finds it.
		GameObject mesh = Point("Object1", model, Vector3.zero);
		Component render = model.AddComponent(s_Game.GetType("BaseRenderComponent", true));
		SetField(render, "render", mesh.AddComponent<SkinnedMeshRenderer>());
		SetField(render, "spriteAnimation", model.animation);
		SetField(render, "chestPoint", Point("ChestPoint", model, new Vector3(0f, 1f, 0f)));
		SetField(render, "headPoint", Point("HeadPoint", model, new Vector3(0f, 2f, 0f)));
	}

	static void FillEffectText(GameObject prefab)
	{
		Component script = prefab.AddComponent(s_Game.GetType("EffectText", true));
		GameObject panel = ((Component)script.GetType().GetField("myPanel").GetValue(script)).gameObject;
		Point("Sprite", panel, Vector3.zero).AddComponent<UISprite>();
		Point("Label", panel, Vector3.zero).AddComponent<UILabel>();
	}

	// BattleTeamUIControl as its prefab holds it: for each of the six equipment slots (the parts 1000101..1000106) a
	// button, icons, name, level and signs, the part in the names of the button and of the name label
	// ("Button_1000101", "Label_EquipName_1000101"); a name label for each slot's bond; the two treasures' refine marks.
	static void FillTeamControl(GameObject control)
	{
		Component script = control.AddComponent(s_Game.GetType("BattleTeamUIControl", true));
		foreach (string field in new[] { "button_Equips", "sprite_EquipsBackIcon", "sprite_EquipsIcon", "label_EquipsName",
			"label_EquipsLevel", "sprite_EquipsLevelBack", "animation_EquipSuit", "sprite_EquipLevelUpSign", "label_FriendShip" })
			Shorten(script, field, 6);
		Shorten(script, "label_BaowuJinglian", 2);
		Shorten(script, "sprite_BaowuJinglian", 2);
		Array buttons = (Array)script.GetType().GetField("button_Equips").GetValue(script);
		Array names = (Array)script.GetType().GetField("label_EquipsName").GetValue(script);
		for (int i = 0; i < 6; i++)
		{
			((Component)buttons.GetValue(i)).gameObject.name = "Button_" + (1000101 + i);
			((Component)names.GetValue(i)).gameObject.name = "Label_EquipName_" + (1000101 + i);
		}
	}

	// BattleOtherTeamUIControl as its prefab holds it: the six equipment slots as BattleTeamUIControl's (FillTeamControl).
	static void FillOtherTeamControl(GameObject control)
	{
		Component script = control.AddComponent(s_Game.GetType("BattleOtherTeamUIControl", true));
		foreach (string field in new[] { "Button_Equips", "Sprite_EquipsBackIcon", "Sprite_EquipsIcon", "Label_EquipsName",
			"Label_EquipsLevel", "Sprite_EquipsLevelBack", "Animation_EquipSuit", "label_FriendShip" })
			Shorten(script, field, 6);
		Shorten(script, "label_BaowuJinglian", 2);
		Shorten(script, "sprite_BaowuJinglian", 2);
		Array buttons = (Array)script.GetType().GetField("Button_Equips").GetValue(script);
		Array names = (Array)script.GetType().GetField("Label_EquipsName").GetValue(script);
		for (int i = 0; i < 6; i++)
		{
			((Component)buttons.GetValue(i)).gameObject.name = "Button_" + (1000101 + i);
			((Component)names.GetValue(i)).gameObject.name = "Label_EquipName_" + (1000101 + i);
		}
	}

	// Keeps the first length elements of an array field.
	static void Shorten(Component component, string name, int length)
	{
		FieldInfo field = component.GetType().GetField(name);
		Array array = (Array)field.GetValue(component);
		Array shorter = Array.CreateInstance(array.GetType().GetElementType(), length);
		Array.Copy(array, shorter, length);
		field.SetValue(component, shorter);
	}

	static GameObject Point(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject point = new GameObject(name);
		point.transform.parent = parent.transform;
		point.transform.localPosition = localPosition;
		return point;
	}

	static void SetField(Component component, string name, object value)
	{
		component.GetType().GetField(name).SetValue(component, value);
	}

	// A scene object as the scene file would hold it: the component, and for each named field a child object
	// holding a component of the field's type, set on the field before the object wakes (as the engine does).
	static GameObject Build(string objectName, string componentName, params string[] fieldNames)
	{
		GameObject go = new GameObject(objectName);
		go.SetActive(false);
		Component component = go.AddComponent(s_Game.GetType(componentName, true));
		foreach (string fieldName in fieldNames)
		{
			FieldInfo field = component.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			GameObject child = new GameObject(fieldName);
			child.transform.parent = go.transform;
			field.SetValue(component, field.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(field.FieldType));
		}
		go.SetActive(true);
		return go;
	}
}
