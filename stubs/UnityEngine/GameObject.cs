// Stand-in for the Unity engine: UnityEngine.GameObject, a named object in the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		// An asset (a loaded prefab): not in the scene, gets no messages; Instantiate puts copies in the scene.
		internal bool m_IsAsset;
		// Blank art (a placeholder prefab, its copies and its children): see Placeholder.
		internal bool m_Blank;
		// A blank copy that was active when Instantiate made it: a script it takes later was on the prefab and woke then.
		internal bool m_AwokeAtCopy;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool isAsset)
		{
			this.name = name;
			m_IsAsset = isAsset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!isAsset)
				PlayerLoop.AddObject(this);
		}

		// Used by Instantiate: the clone's transform is added by the copy.
		internal GameObject(GameObject original)
		{
			name = original.name;
			layer = original.layer;
			tag = original.tag;
			m_ActiveSelf = original.m_ActiveSelf;
			m_Blank = original.m_Blank;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf)
					return false;
				Transform parent = m_Transform.m_Parent;
				return (object)parent == null || parent.m_GameObject.activeInHierarchy;
			}
		}

		// Deactivating calls OnDisable and stops the coroutines below; activating calls Awake (first time) and OnEnable.
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			PlayerLoop.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Like the engine: the component's Awake then OnEnable run at once when the GameObject is active.
		// A script put on a blank prefab holds what the prefab would (Placeholder.Fill).
		public Component AddComponent(Type componentType)
		{
			return AddComponent(componentType, m_Blank && m_IsAsset ? c => Placeholder.Fill(c, this, 0) : (Action<Component>)null);
		}

		// With the serialized fields set before Awake, as the engine loads them.
		internal Component AddComponent(Type componentType, Action<Component> beforeAwake)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			if (beforeAwake != null)
				beforeAwake(component);
			PlayerLoop.ComponentAdded(component);
			return component;
		}

		// A blank object takes the script asked of it (Placeholder.Take).
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			return m_Blank ? Placeholder.Take(this, type) : null;
		}
		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					return (T)(object)c;
			return m_Blank ? (T)(object)Placeholder.Take(this, typeof(T)) : default(T);
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		// Searches this object then its children, depth first; only active objects, as the engine does. When none
		// holds one, a blank object takes it (Placeholder.Take), as the widget under a blank button.
		public T GetComponentInChildren<T>()
		{
			T found = FindInChildren<T>();
			if (found == null && m_Blank && activeInHierarchy)
				return (T)(object)Placeholder.Take(this, typeof(T));
			return found;
		}
		T FindInChildren<T>()
		{
			if (!activeInHierarchy)
				return default(T);
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					return (T)(object)c;
			foreach (Transform child in m_Transform.m_Children)
			{
				T found = child.m_GameObject.FindInChildren<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(list, includeInactive);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Calls the method by name on every script of this object (disabled ones too), like the engine;
		// nothing when the object is inactive. A test or the host clicks a button with SendMessage("OnClick").
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && PlayerLoop.FindMethod(c.GetType(), methodName, true) != null)
				{
					received = true;
					PlayerLoop.CallMessage(c, methodName, value, true);
				}
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Finds an active object in the scene by name, or by path "a/b/c" (a leading '/' means a root).
		public static GameObject Find(string name) { return PlayerLoop.Find(name); }
	}
}
