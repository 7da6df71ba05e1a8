// Stand-in for the Unity engine: what a blank placeholder prefab (art the project does not carry) holds.
// A script on a blank prefab holds what the prefab would for its serialized fields (public or [SerializeField], not
// [HideInInspector], [NonSerialized] or static): a blank child named after the field, in a blank container of its own
// (a plug-in widget's fields beside the widget, in its container), holding a component of the field's type, or the
// child itself for a GameObject field; arrays and lists get ArrayLength such children (or as many as the field's own
// initial array holds); [Serializable] classes are filled the same way. A blank object that holds no script of the game
// yet takes the script that the code first asks of it (GetComponent), as a cell prefab carries the script that its
// screen gets from it (its Awake has run if the copy was active when Instantiate made it, as the prefab's script woke
// then); a widget or a box collider asked of it is added too. Transform.Find on a blank object finds, or makes, a blank
// child.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholder
	{
		internal const int ArrayLength = 10;
		const int MaxDepth = 4;
		internal static readonly HashSet<Type> s_NotCarried = new HashSet<Type>();

		// A blank child of a blank object (an asset below an asset).
		internal static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name, parent.m_IsAsset);
			child.m_Blank = true;
			child.transform.parent = parent.transform;
			return child;
		}

		// The component that GetComponent asks a blank object for and that it lacks, or null when it takes none:
		// engine parts (but the box collider that NGUI's objects take input with), abstract types, a second script of
		// the game, and a script that no prefab carries (the code adds it itself: Resources.RegisterNotCarried), which
		// does not stop the object from taking another either.
		internal static Component Take(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters
				|| (type.Assembly == typeof(Component).Assembly && type != typeof(BoxCollider)) || s_NotCarried.Contains(type))
				return null;
			if (IsGameScript(type))
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && IsGameScript(c.GetType()) && !s_NotCarried.Contains(c.GetType()))
						return null;
			Component taken = go.AddComponent(type, component => Fill(component, go, 0));
			PlayerLoop.AwokeAtCopy(taken);
			return taken;
		}

		internal static bool IsGameScript(Type type)
		{
			return typeof(MonoBehaviour).IsAssignableFrom(type) && IsGameAssembly(type.Assembly);
		}

		// The game's scripts are compiled into Assembly-CSharp, as in the engine.
		internal static bool IsGameAssembly(Assembly assembly)
		{
			return assembly.GetName().Name.StartsWith("Assembly-CSharp", StringComparison.Ordinal);
		}

		// Gives the serialized fields of a component (or of a [Serializable] object) on a blank object their blank children.
		internal static void Fill(object target, GameObject owner, int depth)
		{
			if (depth > MaxDepth)
				return;
			Type stop = target is Component ? typeof(Component) : typeof(object);
			// A plug-in's widget (NGUI) that a field holds names other widgets of the prefab, which sit beside it (in its
			// container), not in it: a list panel's children are its rows (OfficialEventsExchangeUI counts them).
			Transform container = owner.transform.parent;
			GameObject holder = target is Component && !IsGameAssembly(target.GetType().Assembly) && container != null
				&& container.gameObject.m_Blank && container.name == owner.name + "Container" ? container.gameObject : owner;
			for (Type t = target.GetType(); t != null && t != stop && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(field))
						continue;
					Type fieldType = field.FieldType;
					if (fieldType.IsArray && fieldType.GetArrayRank() == 1 && CanHold(fieldType.GetElementType()))
					{
						Array old = field.GetValue(target) as Array;
						Array array = Array.CreateInstance(fieldType.GetElementType(), old != null ? old.Length : ArrayLength);
						for (int i = 0; i < array.Length; i++)
							array.SetValue(Make(fieldType.GetElementType(), holder, field.Name + i, depth), i);
						field.SetValue(target, array);
					}
					else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) && CanHold(fieldType.GetGenericArguments()[0]))
					{
						IList list = (IList)Activator.CreateInstance(fieldType);
						for (int i = 0; i < ArrayLength; i++)
							list.Add(Make(fieldType.GetGenericArguments()[0], holder, field.Name + i, depth));
						field.SetValue(target, list);
					}
					else if (CanHold(fieldType) && field.GetValue(target) == null)
						field.SetValue(target, Make(fieldType, holder, field.Name, depth));
				}
		}

		static bool IsSerialized(FieldInfo field)
		{
			if (field.IsInitOnly || field.IsNotSerialized || field.IsDefined(typeof(HideInInspector), true))
				return false;
			return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
		}

		static bool CanHold(Type type)
		{
			if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
				return true;
			return type.IsClass && !type.IsAbstract && type.IsSerializable && IsGameAssembly(type.Assembly)
				&& type.GetConstructor(Type.EmptyTypes) != null;
		}

		static object Make(Type type, GameObject owner, string name, int depth)
		{
			// A prefab's widget sits in a container of its own (a tab's page, a group), not right under the prefab's
			// root: code that hides a widget's parent (EmailUI's tab pages) hides that container, not the whole prefab.
			GameObject child = Child(Child(owner, name + "Container"), name);
			if (type == typeof(GameObject))
				return child;
			if (type == typeof(Transform))
				return child.transform;
			if (!typeof(Component).IsAssignableFrom(type))
			{
				object value = Activator.CreateInstance(type);
				Fill(value, child, depth + 1);
				return value;
			}
			return child.AddComponent(type, component => Fill(component, child, depth + 1));
		}
	}
}
