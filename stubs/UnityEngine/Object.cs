// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine owns.
// Like the engine, a destroyed object compares equal to null.
namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// Takes effect at the end of the frame (PlayerLoop), calling OnDestroy.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { PlayerLoop.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		// Keeps the object's root through scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if ((object)go != null)
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// A GameObject (or a component's GameObject) is cloned with its components and children (a game script with
		// the fields the engine serializes); any other object is copied field by field.
		public static Object Instantiate(Object original) { return PlayerLoop.Instantiate(original); }

		// The first component of the type on an active object of the scene, or null.
		public static Object FindObjectOfType(System.Type type)
		{
			foreach (GameObject go in PlayerLoop.Objects)
				if (go.activeInHierarchy && go.GetComponent(type) != null)
					return go.GetComponent(type);
			return null;
		}

		// Field copy for Instantiate of a plain asset (material, texture...).
		internal virtual Object CloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_Destroyed = false;
			return copy;
		}

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null)
				return false;
			return this == o;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}
}
