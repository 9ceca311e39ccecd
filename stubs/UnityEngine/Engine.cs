// Stand-in for the Unity engine's player loop: scenes, frames, messages, coroutines, timed destroys and input,
// driven by the host program (the Player) instead of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static string s_PendingLevel;

		public static float FrameStep = 0.02f;
		public static bool MakingAssets;                 // objects made while set are prefabs/assets, not in the scene
		public static Action<string> SceneBuilder;       // builds the named scene's objects
		public static string[] Levels = new string[0];   // the scenes in build order
		public static string LoadedLevel;
		public static int LoadedFrame;                   // the frame whose end loaded it
		public static readonly List<string> Errors = new List<string>();

		// input for the coming frame, set by the host
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		internal static bool s_MouseUp;
		internal static string s_GuiClick;
		internal static bool GuiClicked;

		public static bool IsAsset(GameObject go) { return go.m_Asset; }

		public static GameObject Prefab(string name)
		{
			MakingAssets = true;
			try { return new GameObject(name); }
			finally { MakingAssets = false; }
		}

		// a prefab that Resources.Load(path) gives
		public static void AddResource(string path, GameObject prefab) { Resources.s_Loaded[path] = prefab; }

		public static void LoadLevel(string name) { s_PendingLevel = name; }

		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) Kill(go);
			s_Objects.Clear();
			s_Destroys.Clear();
			s_PendingLevel = null;
			AndroidJavaObject.Answers.Clear();
			PlayerPrefs.s_Values.Clear();
			Time.timeScale = 1f;
			Errors.Clear();
		}

		public static void Load(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.parent == null && !go.m_Keep) Kill(go);
			LoadedLevel = name;
			LoadedFrame = Time.frameCount;
			SceneBuilder(name);
			foreach (MonoBehaviour b in Behaviours()) Message(b, "OnLevelWasLoaded", Array.IndexOf(Levels, name));
		}

		public static void Frame()
		{
			Time.frameCount++;
			// deltaTime is a fixed FrameStep times timeScale, not the real time the frame took as
			// in Unity. With a step of 0.02, every frame counts as 1/50 s.
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			AndroidJavaObject.SendAnswers();

			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
				if (!b.m_Started && Runs(b)) { b.m_Started = true; Message(b, "Start", null); }
			foreach (MonoBehaviour b in live)
				if (Runs(b)) Message(b, "Update", null);
			foreach (MonoBehaviour b in Behaviours())
				foreach (Coroutine co in b.m_Coroutines.ToArray())
					if (co.Ready && Runs(b)) Guard(co.Step);
			GuiClicked = false;
			foreach (MonoBehaviour b in Behaviours())
				if (Runs(b)) Message(b, "OnGUI", null);

			s_Keys.Clear();
			s_KeysUp.Clear();
			s_MouseUp = false;
			s_GuiClick = null;

			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
			{
				if (d.Value <= Time.time)
				{
					s_Destroys.Remove(d);
					GameObject go = d.Key as GameObject;
					if (go != null) Kill(go);
					else if (d.Key is Component) { ((Component)d.Key).gameObject.m_Components.Remove((Component)d.Key); d.Key.m_Destroyed = true; }
				}
			}

			if (s_PendingLevel != null)
			{
				string level = s_PendingLevel;
				s_PendingLevel = null;
				Load(level);
			}
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / FrameStep);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Key(KeyCode key)
		{
			s_Keys.Add(key);
			Frame();
			s_KeysUp.Add(key);
			Frame();
		}

		public static void MouseUp()
		{
			s_MouseUp = true;
			Frame();
		}

		public static bool GuiClick(string text)
		{
			s_GuiClick = text;
			Frame();
			return GuiClicked;
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour && !c.m_Destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		internal static List<Object> LiveObjectsOf(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Destroyed) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
			}
			return list;
		}

		internal static void DestroyLater(Object obj, float t)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void Kill(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Transform child in go.transform.m_Children.ToArray()) Kill(child.gameObject);
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
			{
				if (c is MonoBehaviour) Message(c, "OnDestroy", null);
				c.m_Destroyed = true;
			}
			go.transform.parent = null;
			s_Objects.Remove(go);
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArg, Type returns)
		{
			string key = type.FullName + "." + name + "/" + withArg + "/" + returns;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo[] all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && (returns == null || returns.IsAssignableFrom(m.ReturnType))).ToArray();
				found = all.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
			}
			s_Methods[key] = found;
			return found;
		}

		// calls a Unity message on a component: with the argument where the method takes one
		internal static bool Message(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name, value != null, null);
			if (m == null) return false;
			Guard(() => m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null));
			return true;
		}

		// as Unity does, an exception in a script is logged and the frame goes on
		static void Guard(Action action)
		{
			try { action(); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (Exception e) { LogException(e); }
		}

		static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e.ToString());
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
