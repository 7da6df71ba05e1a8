// Stand-in for the Unity engine: the engine's player loop, made plain.
// It keeps the scene's objects, calls the scripts' messages by name (reflection), runs coroutines and
// Invoke calls, destroys objects at the frame's end and loads the scenes that the host registered.
// The host (stubs/UnityPlayer) or a test drives it: RegisterScene, then RunFrame / RunSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the scene's objects and scripts in static lists and drives them one frame at a time.
	/// RunFrame advances the clock and calls the scripts' messages by name through cached
	/// reflection. It then resumes coroutines by what they yielded, fires due Invoke calls, and
	/// ends with pending destroys and any pending scene load. Instantiate, Destroy, activation and
	/// enabling feed the same lists and call Awake, OnEnable, OnDisable and OnDestroy as objects
	/// come and go. Reset clears all of it for tests without calling any message.
	/// </summary>
	public static class PlayerLoop
	{
		enum Phase { Fixed, Update, EndOfFrame }

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string methodName;
			public float due;
			public float repeatRate;
			public bool cancelled;
		}

		class PendingDestroy
		{
			public Object target;
			public float due;
		}

		static List<GameObject> s_Objects = new List<GameObject>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static Dictionary<string, System.Action> s_Scenes = new Dictionary<string, System.Action>();
		static string s_PendingScene;
		static List<AsyncOperation> s_PendingOps = new List<AsyncOperation>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int s_FrameCount;
		static bool s_Quit;

		// ---- Public API for the host and tests ----

		// What a scene load builds: the host registers the objects a scene holds.
		public static void RegisterScene(string name, System.Action build) { s_Scenes[name] = build; }

		// Runs one frame of 1 / Application.targetFrameRate seconds (30 when not set).
		public static void RunFrame()
		{
			s_FrameCount++;
			// Time moves by a fixed 1 / frame rate each frame, however long the frame really took,
			// unlike Unity, where deltaTime follows the real clock; RunSeconds only sleeps so that
			// the frames keep pace with it.
			Time.Advance(FrameSeconds());
			// The fixed step runs exactly once per frame here, and WaitForFixedUpdate routines
			// resume before FixedUpdate. In Unity the fixed step runs as many times as the fixed
			// timestep fits into the frame, zero or more, and those routines resume after
			// FixedUpdate.
			RunCoroutines(Phase.Fixed);
			// A script that is enabled for the first time this frame gets FixedUpdate before its
			// Start here, unlike Unity, which calls Start before the first FixedUpdate.
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (IsRunning(b))
					CallMessage(b, "FixedUpdate", null, false);
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (IsRunning(b) && !b.m_Started)
				{
					b.m_Started = true;
					IEnumerator routine = CallMessage(b, "Start", null, false) as IEnumerator;
					if (routine != null)
						StartCoroutine(b, routine);
				}
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (IsRunning(b) && b.m_Started)
					CallMessage(b, "Update", null, false);
			RunInvokes();
			RunCoroutines(Phase.Update);
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (IsRunning(b) && b.m_Started)
					CallMessage(b, "LateUpdate", null, false);
			RunCoroutines(Phase.EndOfFrame);
			RunDestroys();
			RunSceneLoad();
			Input.EndFrame();
		}

		// Runs frames for the given seconds at the frame rate, keeping pace with the clock; false when the game quit.
		public static bool RunSeconds(float seconds)
		{
			Stopwatch clock = Stopwatch.StartNew();
			double played = 0;
			while (played < seconds && !s_Quit)
			{
				double frame = FrameSeconds();
				RunFrame();
				played += frame;
				int wait = (int)((played - clock.Elapsed.TotalSeconds) * 1000.0);
				if (wait > 0)
					Thread.Sleep(wait);
			}
			return !s_Quit;
		}

		// Forgets every object, routine, scene and setting, for tests (no messages are called).
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
				go.m_Destroyed = true;
			foreach (MonoBehaviour b in s_Behaviours)
				b.m_Destroyed = true;
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Scenes.Clear();
			s_PendingScene = null;
			s_PendingOps.Clear();
			s_FrameCount = 0;
			s_Quit = false;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
		}

		// ---- Engine internals ----

		static float FrameSeconds() { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); }

		internal static void RequestQuit() { s_Quit = true; }

		static bool IsRunning(MonoBehaviour b)
		{
			return !b.m_Destroyed && b.m_Awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		// Finds a message by name on the component's class or its bases (any visibility), like the engine.
		internal static MethodInfo FindMethod(Type type, string name, bool allowArgument)
		{
			Dictionary<string, MethodInfo> methods;
			if (!s_Methods.TryGetValue(type, out methods))
				s_Methods[type] = methods = new Dictionary<string, MethodInfo>();
			string key = allowArgument ? name + "/1" : name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = m.GetParameters().Length;
					if (m.Name == name && (count == 0 || (allowArgument && count == 1)))
					{
						found = m;
						if (count == 0)
							break;
					}
				}
			methods[key] = found;
			return found;
		}

		// Calls a message by name; an exception is logged and the caller goes on. Returns what the method returned.
		internal static object CallMessage(Component target, string name, object argument, bool allowArgument)
		{
			MethodInfo method = FindMethod(target.GetType(), name, allowArgument);
			if (method == null)
				return null;
			try
			{
				object[] args = method.GetParameters().Length == 1 ? new object[] { argument } : null;
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		internal static void AddObject(GameObject go) { s_Objects.Add(go); }

		internal static void ComponentAdded(Component component)
		{
			MonoBehaviour b = component as MonoBehaviour;
			if ((object)b == null || component.gameObject.m_IsAsset)
				return;
			s_Behaviours.Add(b);
			if (component.gameObject.activeInHierarchy)
				AwakeAndEnable(b);
		}

		static void AwakeAndEnable(MonoBehaviour b)
		{
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				CallMessage(b, "Awake", null, false);
			}
			EnableIfNeeded(b);
		}

		// A script taken by a blank copy that woke when it was made (Placeholder.Take): Awake as the prefab's script had it,
		// even when the copy is inactive now (a cell put under a hidden list).
		internal static void AwokeAtCopy(Component component)
		{
			MonoBehaviour b = component as MonoBehaviour;
			if ((object)b == null || b.m_Awoken || !component.gameObject.m_AwokeAtCopy)
				return;
			b.m_Awoken = true;
			CallMessage(b, "Awake", null, false);
		}

		static void EnableIfNeeded(MonoBehaviour b)
		{
			if (!b.m_Destroyed && b.m_Awoken && !b.m_OnEnableCalled && b.enabled && b.gameObject.activeInHierarchy)
			{
				b.m_OnEnableCalled = true;
				CallMessage(b, "OnEnable", null, false);
			}
		}

		static void DisableIfNeeded(MonoBehaviour b)
		{
			if (b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				CallMessage(b, "OnDisable", null, false);
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if ((object)b == null || (object)b.gameObject == null || b.gameObject.m_IsAsset)
				return;
			if (b.enabled)
				EnableIfNeeded(b);
			else
				DisableIfNeeded(b);
		}

		// After SetActive or a new parent: messages for the objects below whose activeInHierarchy changed.
		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			if (go.m_IsAsset || go.m_Destroyed || go.activeInHierarchy == wasActive)
				return;
			if (wasActive)
				Deactivate(go);
			else
				Activate(go);
		}

		static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed)
					AwakeAndEnable((MonoBehaviour)c);
			foreach (Transform child in go.transform.m_Children.ToArray())
				Activate(child.m_GameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if ((object)b == null || b.m_Destroyed)
					continue;
				DisableIfNeeded(b);
				StopCoroutines(b);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf)
					Deactivate(child.m_GameObject);
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (Object.IsNull(obj))
				return;
			s_Destroys.Add(new PendingDestroy { target = obj, due = Time.time + delay });
		}

		static void RunDestroys()
		{
			foreach (PendingDestroy pending in s_Destroys.ToArray())
				if (Time.time >= pending.due)
				{
					s_Destroys.Remove(pending);
					DestroyNow(pending.target);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component component = obj as Component;
			if ((object)component == null || component is Transform)
			{
				if ((object)component == null)
					obj.m_Destroyed = true;
				return;
			}
			MonoBehaviour b = component as MonoBehaviour;
			if ((object)b != null)
			{
				DisableIfNeeded(b);
				if (b.m_Awoken)
					CallMessage(b, "OnDestroy", null, false);
				Forget(b);
			}
			component.gameObject.m_Components.Remove(component);
			component.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_Destroyed)
						DisableIfNeeded((MonoBehaviour)c);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_Destroyed && ((MonoBehaviour)c).m_Awoken)
						CallMessage(c, "OnDestroy", null, false);
			Transform parent = go.transform.m_Parent;
			if ((object)parent != null)
				parent.m_Children.Remove(go.transform);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components)
				{
					if (c is MonoBehaviour)
						Forget((MonoBehaviour)c);
					c.m_Destroyed = true;
				}
				g.m_Destroyed = true;
				s_Objects.Remove(g);
			}
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.m_Children)
				CollectTree(child.m_GameObject, tree);
		}

		static void Forget(MonoBehaviour b)
		{
			s_Behaviours.Remove(b);
			StopCoroutines(b);
			CancelInvoke(b, null);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component)
				source = ((Component)original).gameObject;
			if ((object)source == null)
				return original.CloneObject();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> clones = new List<GameObject>();
			GameObject clone = CloneTree(source, map, clones);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			clone.transform.localRotation = source.transform.rotation;
			foreach (object copy in map.Values)
				if (copy is Component && !copy.GetType().Assembly.Equals(typeof(PlayerLoop).Assembly))
					RemapFields(copy, map);
			foreach (GameObject g in clones)
			{
				s_Objects.Add(g);
				foreach (Component c in g.m_Components)
					if (c is MonoBehaviour)
						s_Behaviours.Add((MonoBehaviour)c);
			}
			Activate(clone);
			foreach (GameObject g in clones)
				g.m_AwokeAtCopy = g.m_Blank && g.activeInHierarchy;
			if (original is Component)
				return (Object)map[original];
			return clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<GameObject> clones)
		{
			GameObject clone = new GameObject(source);
			map[source] = clone;
			clones.Add(clone);
			foreach (Component c in source.m_Components)
			{
				if (c.m_Destroyed)
					continue;
				Component copy = (Component)c.CloneObject();
				copy.ResetForClone();
				if (Placeholder.IsGameScript(copy.GetType()))
					ResetUnserialized(copy);
				copy.m_GameObject = clone;
				clone.m_Components.Add(copy);
				if (copy is Transform)
					clone.m_Transform = (Transform)copy;
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childClone = CloneTree(child.m_GameObject, map, clones);
				childClone.m_Transform.m_Parent = clone.m_Transform;
				clone.m_Transform.m_Children.Add(childClone.m_Transform);
			}
			return clone;
		}

		// Like the engine, a clone of a game script has only the fields the engine serializes copied; the others hold what
		// a new instance of the script holds (its field initializers).
		static void ResetUnserialized(Component copy)
		{
			object fresh = null;
			for (Type t = copy.GetType(); t != null && Placeholder.IsGameAssembly(t.Assembly); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerializedField(field))
						continue;
					if (fresh == null)
						fresh = Activator.CreateInstance(copy.GetType(), true);
					field.SetValue(copy, field.GetValue(fresh));
				}
		}

		static bool IsSerializedField(FieldInfo field)
		{
			if (field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
				return false;
			Type type = field.FieldType;
			if (type.IsArray)
				type = type.GetElementType();
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				type = type.GetGenericArguments()[0];
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.IsValueType && type.Assembly == typeof(Object).Assembly)
				|| (type.IsSerializable && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type));
		}

		// References into the copied tree point to the copies; lists, arrays and dictionaries get their own copy (the
		// engine gives each instance its own).
		static void RemapFields(object copy, Dictionary<object, object> map)
		{
			for (Type t = copy.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly)
						continue;
					object value = field.GetValue(copy);
					if (value == null)
						continue;
					object mapped;
					if (value is Object && map.TryGetValue(value, out mapped))
						field.SetValue(copy, mapped);
					else if (value is Array)
					{
						Array array = (Array)((Array)value).Clone();
						for (int i = 0; i < array.Length; i++)
						{
							object item = array.GetValue(i);
							if (item is Object && map.TryGetValue(item, out mapped))
								array.SetValue(mapped, i);
						}
						field.SetValue(copy, array);
					}
					else if (value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						IList list = (IList)Activator.CreateInstance(value.GetType(), value);
						for (int i = 0; i < list.Count; i++)
						{
							object item = list[i];
							if (item is Object && map.TryGetValue(item, out mapped))
								list[i] = mapped;
						}
						field.SetValue(copy, list);
					}
					else if (value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
						field.SetValue(copy, Activator.CreateInstance(value.GetType(), value));
				}
		}

		// ---- Find ----

		internal static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in s_Objects)
					if (go.name == name && go.activeInHierarchy)
						return go;
				return null;
			}
			bool rootOnly = name.StartsWith("/");
			string path = name.Trim('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in s_Objects)
			{
				if (go.name != first || !go.activeInHierarchy || (rootOnly && (object)go.transform.m_Parent != null))
					continue;
				Transform found = rest.Length == 0 ? go.transform : go.transform.Find(rest);
				if ((object)found != null && found.m_GameObject.activeInHierarchy)
					return found.m_GameObject;
			}
			return null;
		}

		internal static IEnumerable<GameObject> Objects { get { return s_Objects; } }

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine up to its next yield; a yielded IEnumerator runs nested, inside it.
		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.m_Done = true;
					return;
				}
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
						c.m_Done = true;
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					c.m_Stack.Push((IEnumerator)yielded);
					continue;
				}
				c.m_Wait = yielded;
				c.m_WaitFrame = s_FrameCount;
				if (yielded is WaitForSeconds)
					c.m_WaitUntil = Time.time + ((WaitForSeconds)yielded).m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object wait = c.m_Wait;
			if (phase == Phase.Fixed)
				return wait is WaitForFixedUpdate && s_FrameCount > c.m_WaitFrame;
			if (phase == Phase.EndOfFrame)
				return wait is WaitForEndOfFrame;
			if (wait is WaitForFixedUpdate || wait is WaitForEndOfFrame || s_FrameCount <= c.m_WaitFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= c.m_WaitUntil;
			if (wait is Coroutine)
				return ((Coroutine)wait).m_Done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			return true;
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done)
					continue;
				if (c.m_Owner.m_Destroyed)
				{
					c.m_Done = true;
					continue;
				}
				if (Ready(c, phase))
					Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines)
				if ((object)c.m_Owner == (object)owner)
					c.m_Done = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = Time.time + time, repeatRate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry entry in s_Invokes)
				if ((object)entry.owner == (object)owner && (methodName == null || entry.methodName == methodName))
					entry.cancelled = true;
			s_Invokes.RemoveAll(e => e.cancelled);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in s_Invokes.ToArray())
			{
				if (entry.cancelled || Time.time < entry.due)
					continue;
				if (entry.owner.m_Destroyed)
				{
					entry.cancelled = true;
					continue;
				}
				if (entry.repeatRate > 0f)
					entry.due += entry.repeatRate;
				else if (entry.repeatRate == 0f)
					entry.due = Time.time;
				else
					entry.cancelled = true;
				if (FindMethod(entry.owner.GetType(), entry.methodName, false) == null)
					Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.methodName + " couldn't be called.");
				else
					CallMessage(entry.owner, entry.methodName, null, false);
			}
			s_Invokes.RemoveAll(e => e.cancelled);
		}

		// ---- Scene loads ----

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingScene = name;
			s_PendingOps.Add(op);
			return op;
		}

		// Destroys what DontDestroyOnLoad did not keep, then builds what the host registered for the scene.
		static void RunSceneLoad()
		{
			if (s_PendingScene == null)
				return;
			string name = s_PendingScene;
			s_PendingScene = null;
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					DestroyGameObject(go);
			System.Action build;
			if (s_Scenes.TryGetValue(name, out build))
			{
				try
				{
					build();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			foreach (AsyncOperation op in s_PendingOps)
				op.m_IsDone = true;
			s_PendingOps.Clear();
		}
	}
}
