// Stand-in for the Unity player (the host's part): the screens' prefabs, which the project does not carry.
// Each screen's prefab (the path UIManager.GetPrefabPathFromType gives an EnumUIType) carries the BaseUI script whose
// GetUIType() returns that type; the engine stand-in gives its serialized fields their blank widgets (Placeholder).
// Where several scripts return the same type, the prefab carries the one that the code asks UIManager.GetUI<T> for;
// where two types share a prefab, it carries the script of the first found. Where the code asks for none of them, the
// prefab carries the script named in s_Unasked.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class ScreenPrefabs
{
	// Screen types whose scripts the code never asks UIManager.GetUI<T> for: the script the prefab carries.
	static readonly Dictionary<string, string> s_Unasked = new Dictionary<string, string>(StringComparer.Ordinal)
	{
		// The bag: BagUIManager, of the kind of the screens' scripts the code asks for (TableView lists, as EquipUIManager
		// and the other *Manager scripts); BagUI starts the coroutine of a chest's rewards with an argument its method
		// does not take.
		{ "theBagUI", "BagUIManager" },
	};

	public static void Register(Assembly game)
	{
		Type baseUI = game.GetType("BaseUI", true);
		Type uiManager = game.GetType("UIManager", true);
		MethodInfo getUIType = baseUI.GetMethod("GetUIType");
		MethodInfo getPath = uiManager.GetMethod("GetPrefabPathFromType", BindingFlags.Instance | BindingFlags.NonPublic);
		object manager = RuntimeHelpers.GetUninitializedObject(uiManager);
		HashSet<Type> asked = AskedOfGetUI(game);

		Dictionary<string, Type> scripts = new Dictionary<string, Type>();
		Dictionary<string, object> types = new Dictionary<string, object>();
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
			string unasked;
			if (s_Unasked.TryGetValue(uiType.ToString(), out unasked) && type.Name != unasked)
				continue;
			if (!scripts.TryGetValue(path, out other) || (uiType.Equals(types[path]) && !asked.Contains(other) && asked.Contains(type)))
			{
				scripts[path] = type;
				types[path] = uiType;
			}
		}
		foreach (KeyValuePair<string, Type> screen in scripts)
		{
			Type script = screen.Value;
			Resources.RegisterPrefab(screen.Key, prefab => ScreenContents.Put(prefab.AddComponent(script)));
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
				// An instantiation over a generic method's own type parameters, which resolves only in its context.
				continue;
			}
			if (method.Name == "GetUI" && method.IsGenericMethod && method.DeclaringType.Name == "UIManager")
				asked.Add(method.GetGenericArguments()[0]);
		}
	}
}
