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
		// The battle scene files (a dungeon's prefab value, e.g. "1001"; "1004" for the arena-like battles): their SceneRender
		// and main camera.
		foreach (string battleScene in new[] { "1001", "1004" })
			PlayerLoop.RegisterScene(battleScene, BuildBattleScene);
		// The main city (newLevel_a, scene 3): its camera, which ManageCamera gives CameraManager as the main camera (a scene
		// change from the city resets its clipping planes).
		PlayerLoop.RegisterScene("newLevel_a", BuildMainCityScene);
		// MethodEditorScene (GameMethodEditor's scene 5): a battle scene's contents and the editor's hero list.
		PlayerLoop.RegisterScene("MethodEditorScene", BuildMethodEditorScene);
		// The fighters' models (HeroPrototype's prefabPath): their render component with its mount points, and a
		// character controller for the walks between stages.
		Resources.RegisterPrefab("Prefabs/Hero/", FillModel);
		Resources.RegisterPrefab("Prefabs/Monster/", FillModel);
		// The tip and the message box that UIManager shows (server errors, stopped or full servers).
		Resources.RegisterPrefab("Prefabs/UI/TheXiaoPromptUI", ui => ui.AddComponent(s_Game.GetType("MessageTips", true)));
		Resources.RegisterPrefab("Prefabs/UI/ThePromptUI", ui => ui.AddComponent(s_Game.GetType("MessageBox", true)));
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

	// The main city's scene: its main camera with the ManageCamera script (it wakes with its camera there).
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
		GameObject mesh = Point("Mesh", model, Vector3.zero);
		Component render = model.AddComponent(s_Game.GetType("BaseRenderComponent", true));
		SetField(render, "render", mesh.AddComponent<SkinnedMeshRenderer>());
		SetField(render, "spriteAnimation", model.animation);
		SetField(render, "chestPoint", Point("ChestPoint", model, new Vector3(0f, 1f, 0f)));
		SetField(render, "headPoint", Point("HeadPoint", model, new Vector3(0f, 2f, 0f)));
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
