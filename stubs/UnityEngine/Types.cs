// Stand-in for the Unity engine's value types, static services and built-in components, called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0f) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector3(x / m, y / m, z / m) : new Vector3(); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d * (maxDistanceDelta / m);
		}

		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// the rotation whose forward (z) axis looks along forward, with its y axis towards upwards
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.magnitude == 0f) return identity;
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float s2 = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, 0.25f * s2, (r.y - u.x) / s2);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
	}

	public static class Random
	{
		static readonly System.Random s_Random = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in memory only and are lost when the program ends, whereas Unity's
		/// PlayerPrefs keeps them on disk.
		/// </summary>
		internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		public static int GetInt(string key) { object v; return s_Values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static string GetString(string key) { object v; return s_Values.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>
		/// This is always LinuxPlayer here, so checks for IPhonePlayer or Android are false.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/'); } }
		public static string persistentDataPath { get { return Path.Combine(AppContext.BaseDirectory, "persistent").Replace('\\', '/'); } }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// This only logs; no browser opens.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum KeyCode { A, B, C, D, Escape }

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Engine.s_Keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.s_KeysUp.Contains(key); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.s_MouseUp; }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public enum FullScreenMovieControlMode { Hidden }

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			// This only logs and returns at once, whereas on a device Unity plays the movie before
			// going on.
			Debug.Log("PlayFullScreenMovie " + path + " (" + controlMode + ")");
		}
	}

	public static class GUI
	{
		// true for the button whose text the host clicked in this frame
		public static bool Button(Rect position, string text)
		{
			// Nothing is drawn; only the first button in a frame whose text equals the host's
			// click returns true.
			if (Engine.GuiClicked || Engine.s_GuiClick != text) return false;
			Engine.GuiClicked = true;
			return true;
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> s_Loaded = new Dictionary<string, GameObject>();

		// art is not shipped: a path the host gave no prefab for is a blank placeholder of its name
		public static Object Load(string path)
		{
			// A missing path never gives null here, unlike Unity.
			GameObject go;
			if (!s_Loaded.TryGetValue(path, out go))
			{
				go = Engine.Prefab(path.Substring(path.LastIndexOf('/') + 1));
				s_Loaded[path] = go;
			}
			return go;
		}
	}

	public sealed class AssetBundle
	{
		readonly Dictionary<string, GameObject> m_Loaded = new Dictionary<string, GameObject>();

		public Object Load(string name, Type type)
		{
			GameObject go;
			// Any name gives a blank prefab and the type is ignored, whereas Unity gives null for
			// a name that is not in the bundle.
			if (!m_Loaded.TryGetValue(name, out go)) m_Loaded[name] = go = Engine.Prefab(name);
			return go;
		}

		/// <summary>
		/// The flag is ignored and objects already loaded stay alive, whereas Unity destroys them
		/// when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_Loaded.Clear(); }
	}

	public sealed class WWW
	{
		readonly Task<byte[]> m_Task;
		AssetBundle m_Bundle;

		public WWW(string url)
		{
			if (url.StartsWith("file://")) m_Task = Task.Run(() => File.ReadAllBytes(url.Substring(7)));
			else m_Task = Get(url);
		}

		// a real GET; the standard http_proxy setting points it at a proxy
		static async Task<byte[]> Get(string url)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			HttpClientHandler handler = new HttpClientHandler();
			handler.UseProxy = !string.IsNullOrEmpty(proxy);
			if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
			using (HttpClient client = new HttpClient(handler))
			{
				client.Timeout = TimeSpan.FromSeconds(10);
				HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
			}
		}

		// a coroutine that yields this waits in the frame until the request is answered
		internal void WaitDone()
		{
			try { m_Task.Wait(); }
			catch (AggregateException) { }
		}

		public bool isDone { get { return m_Task.IsCompleted; } }
		/// <summary>
		/// Progress is only 0 or 1, with no partial values like those Unity reports.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return m_Task.IsFaulted ? m_Task.Exception.GetBaseException().Message : null; } }
		public byte[] bytes { get { return m_Task.IsCompletedSuccessfully ? m_Task.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return m_Bundle ?? (m_Bundle = new AssetBundle()); } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying;
		/// <summary>
		/// No sound plays, and isPlaying never turns false again; Unity still plays a muted source,
		/// only silently.
		/// </summary>
		public void Play() { isPlaying = !mute; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class Animation : Behaviour
	{
		public string playing;
		public void Play() { playing = "default"; }
		public void Play(string animation) { playing = animation; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : Attribute
	{
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// the game imports this namespace and uses none of it
	public class GameCenterPlatform
	{
	}
}
