// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		internal int m_Id = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		// Unity's == : a destroyed object equals null
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return m_Id; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			Engine.DestroyLater(obj, t);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.m_Keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			// Objects in inactive hierarchies are found too; Unity's FindObjectOfType skips them.
			foreach (Object o in Engine.LiveObjectsOf(type)) return o;
			return null;
		}

		/// <summary>
		/// Only scene objects are listed, never prefabs, unlike Unity, which includes assets.
		/// </summary>
		public static Object[] FindObjectsOfTypeIncludingAssets(Type type)
		{
			List<Object> list = Engine.LiveObjectsOf(type);
			Object[] result = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(result);
			return result;
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied here, and the copy keeps its name, whereas Unity
			// appends "(Clone)".
			return ((GameObject)original).Copy(null);
		}
	}

	public sealed class GameObject : Object
	{
		internal bool m_Asset = Engine.MakingAssets;
		internal bool m_Keep;
		bool m_Active = true;
		internal readonly List<Component> m_Components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.m_GameObject = this;
			m_Components.Add(transform);
			if (!m_Asset) Engine.s_Objects.Add(this);
		}

		public bool activeInHierarchy { get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) { m_Active = value; }

		/// <summary>
		/// Only exact names match, with no '/' path lookup as in Unity; of several matches, the
		/// newest wins.
		/// </summary>
		public static GameObject Find(string name)
		{
			for (int i = Engine.s_Objects.Count - 1; i >= 0; i--)
			{
				GameObject go = Engine.s_Objects[i];
				if (go.name == name && !go.m_Destroyed && go.activeInHierarchy) return go;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			// Awake runs at once even on an inactive object, and OnEnable is never sent; Unity
			// waits for activation.
			if (!m_Asset) Engine.Message(c, "Awake", null);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in m_Components) if (c is T && !c.m_Destroyed) return c as T;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list) where T : class
		{
			if (!activeInHierarchy && !m_Asset) return;
			foreach (Component c in m_Components) if (c is T && !c.m_Destroyed) list.Add(c as T);
			foreach (Transform child in transform.m_Children) child.gameObject.Collect(list);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			// Inactive objects get the message too, whereas Unity sends none to them.
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour) received |= Engine.Message(c, methodName, value);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// copies this object with its children and components; live in the scene, under parent
		internal GameObject Copy(Transform parent)
		{
			bool making = Engine.MakingAssets;
			Engine.MakingAssets = false;
			GameObject go = new GameObject(name);
			Engine.MakingAssets = making;
			go.m_Active = m_Active;
			go.transform.parent = parent;
			go.transform.localPosition = transform.localPosition;
			go.transform.rotation = transform.rotation;
			foreach (Component c in m_Components)
				if (!(c is Transform) && !c.m_Destroyed) go.Attach(c.CloneComponent());
			foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.Copy(go.transform);
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return m_GameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

		/// <summary>
		/// This shallow copy shares arrays and references with the source, whereas Unity copies
		/// serialized fields and remaps references.
		/// </summary>
		internal virtual Component CloneComponent() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started;
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		internal override Component CloneComponent()
		{
			MonoBehaviour c = (MonoBehaviour)base.CloneComponent();
			c.m_Started = false;
			c.m_Coroutines = new List<Coroutine>();
			return c;
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null, typeof(IEnumerator));
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return StartCoroutine(routine, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine(routine, methodName);
			m_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_Coroutines) if (co.m_Name == methodName) co.m_Stopped = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines) co.m_Stopped = true;
		}
	}

	public sealed class Transform : Component
	{
		Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
			}
		}

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

		// no rotation or scale here: a child's world position is its parent's plus its own
		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
	}

	public sealed class Coroutine
	{
		readonly IEnumerator m_Routine;
		internal readonly string m_Name;
		internal bool m_Stopped;
		internal bool m_Done;
		float m_WaitUntil;
		WWW m_WaitWww;
		int m_Frame;

		internal Coroutine(IEnumerator routine, string name) { m_Routine = routine; m_Name = name; }

		internal bool Ready
		{
			get
			{
				if (m_Stopped || m_Done) return false;
				// A pending WWW blocks the whole frame until it finishes, whereas in Unity frames
				// keep running meanwhile.
				if (m_WaitWww != null) m_WaitWww.WaitDone();
				return Time.frameCount > m_Frame && Time.time >= m_WaitUntil;
			}
		}

		internal void Step()
		{
			m_WaitWww = null;
			if (!m_Routine.MoveNext()) { m_Done = true; return; }
			m_Frame = Time.frameCount;
			m_WaitUntil = 0f;
			object current = m_Routine.Current;
			// Any other yielded value, including a Coroutine, resumes on the next frame instead of
			// waiting for it.
			if (current is WaitForSeconds) m_WaitUntil = Time.time + ((WaitForSeconds)current).m_Seconds;
			else if (current is WWW) m_WaitWww = (WWW)current;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
}
