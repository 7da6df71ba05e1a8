// Stand-in for the Unity player (the host's part): the screens' prefabs, which the project does not carry.
// Each screen's prefab (the path UIManager.GetPrefabPathFromType gives an EnumUIType) carries the BaseUI script whose
// GetUIType() returns that type; the engine stand-in gives its serialized fields their blank widgets (Placeholder).
// Where several scripts return the same type, the prefab carries the one that the code asks UIManager.GetUI<T> for.
// A list's item template (a field typed as the cells' base script) holds the screen's cell script (Templates); a list
// (TableView) has a clip and a row height; slots told apart by where they stand are laid out (Layouts).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class ScreenPrefabs
{
	public static void Register(Assembly game)
	{
		Type baseUI = game.GetType("BaseUI", true);
		Type uiManager = game.GetType("UIManager", true);
		MethodInfo getUIType = baseUI.GetMethod("GetUIType");
		MethodInfo getPath = uiManager.GetMethod("GetPrefabPathFromType", BindingFlags.Instance | BindingFlags.NonPublic);
		object manager = RuntimeHelpers.GetUninitializedObject(uiManager);
		HashSet<Type> asked = AskedOfGetUI(game);

		Dictionary<string, Type> scripts = new Dictionary<string, Type>();
		foreach (Type type in game.GetTypes())
		{
			if (type.IsAbstract || !baseUI.IsAssignableFrom(type))
				continue;
			// GetUIType names a constant, so it needs none of the script's state.
			object uiType = getUIType.Invoke(RuntimeHelpers.GetUninitializedObject(type), null);
			string path = (string)getPath.Invoke(manager, new object[] { uiType });
			if (string.IsNullOrEmpty(path))
				continue;
			Type other;
			if (!scripts.TryGetValue(path, out other) || (!asked.Contains(other) && asked.Contains(type)))
				scripts[path] = type;
		}
		foreach (KeyValuePair<string, Type> screen in scripts)
		{
			Type script = screen.Value;
			Resources.RegisterPrefab(screen.Key, prefab =>
			{
				Component ui = prefab.AddComponent(script);
				FillTemplates(game, ui);
				FillTables(game, prefab);
				LayOut(ui);
			});
		}
	}

	// Slots that a screen's code tells apart by where they stand (a drop on one): laid out in rows on the prefab (screen
	// script, field, slots a row, distance between slots and between rows).
	static readonly object[][] Layouts =
	{
		new object[] { "BattleTeamUIBuzhen", "button_Hero", 3, 100f, 120f },
	};

	static void LayOut(Component ui)
	{
		foreach (object[] layout in Layouts)
		{
			if (ui.GetType().Name != (string)layout[0])
				continue;
			Component[] slots = (Component[])ui.GetType().GetField((string)layout[1]).GetValue(ui);
			int columns = (int)layout[2];
			for (int i = 0; i < slots.Length; i++)
				slots[i].transform.localPosition = new Vector3((i % columns) * (float)layout[3], -(i / columns) * (float)layout[4], 0f);
		}
	}

	// A list (TableView) shows the rows its clip holds; the prefab sets the clip and the row height. Here: the clip that
	// TableView.Awake gives a list without a drag panel (640 x 800, from the top) and rows 70 high.
	static void FillTables(Assembly game, GameObject prefab)
	{
		Type tableView = game.GetType("TableView", true);
		foreach (MonoBehaviour table in prefab.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (!tableView.IsInstanceOfType(table))
				continue;
			FieldInfo cellHeight = tableView.GetField("cellHeight");
			if ((float)cellHeight.GetValue(table) == 0f)
				cellHeight.SetValue(table, 70f);
			Component dragPanel = (Component)tableView.GetField("dragPanel").GetValue(table);
			UIPanel clip = dragPanel.GetComponent<UIPanel>();
			if (clip.clipRange.w == 0f)
				clip.clipRange = new Vector4(320f, -400f, 640f, 800f);
		}
	}

	// Item templates that a screen's prefab holds as its own cells: the list field (typed as the cells' base script) holds
	// the cell script whose rows the screen shows (screen script, field, cell script).
	static readonly string[][] Templates =
	{
		new[] { "HeroUIManager", "heroitemTemplate", "HeroUICell" },
		new[] { "HeroUIManager", "herosoulitemTemplate", "HeroUISoulCell" },
		new[] { "HeroChangeManagerUI", "heroItemTemplate", "HeroChangeUICell" },
		new[] { "TheItemSellUIManager", "heroItemTemplate", "HeroSellUICell" },
	};

	static void FillTemplates(Assembly game, Component ui)
	{
		foreach (string[] template in Templates)
		{
			if (ui.GetType().Name != template[0])
				continue;
			FieldInfo field = ui.GetType().GetField(template[1]);
			Component blank = (Component)field.GetValue(ui);
			GameObject cell = blank.gameObject;
			UnityEngine.Object.DestroyImmediate(blank);
			field.SetValue(ui, cell.AddComponent(game.GetType(template[2], true)));
		}
	}

	// The T of every UIManager.GetUI<T> call in the game: the method instantiations of its metadata (table 0x2B).
	static HashSet<Type> AskedOfGetUI(Assembly game)
	{
		HashSet<Type> asked = new HashSet<Type>();
		Module module = game.ManifestModule;
		for (int row = 1; ; row++)
		{
			MethodBase method;
			try
			{
				method = module.ResolveMethod(0x2B000000 | row);
			}
			catch (ArgumentOutOfRangeException)
			{
				return asked;
			}
			catch (ArgumentException)
			{
				// An instantiation that needs its generic context (inside a generic type or method): not GetUI's.
				continue;
			}
			if (method.Name == "GetUI" && method.IsGenericMethod && method.DeclaringType.Name == "UIManager")
				asked.Add(method.GetGenericArguments()[0]);
		}
	}
}
