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

		GameObject go = new GameObject(start);
		go.AddComponent(startType);
		return go;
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
