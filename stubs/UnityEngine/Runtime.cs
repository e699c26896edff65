// Stand-in for Unity's engine (UnityEngine): Time, Debug, Input, PlayerPrefs, Resources,
// Application, Screen, LayerMask, Gizmos and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		private static float timeScale_ = 1f;

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return timeScale_; }
			set { timeScale_ = Math.Max(0f, value); }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale_;
			time += deltaTime;
		}

		internal static void Reset()
		{
			timeScale_ = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineLoop.Print(message?.ToString() ?? "Null"); }
		public static void LogError(object message) { EngineLoop.Print("Error: " + (message?.ToString() ?? "Null")); }
		/// <summary>
		/// Draws nothing here, unlike Unity, which shows the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		S = 115,
		T = 116,
		LeftShift = 304,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Keys and touches are what the host set for this frame.</summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		private static readonly List<Touch> touches = new List<Touch>();
		private static readonly List<Touch> nextTouches = new List<Touch>();

		/// <summary>
		/// Keys last one frame here, so GetKey equals GetKeyDown, unlike Unity, where GetKey stays
		/// true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>A key pressed on this frame and let go on the next.</summary>
		public static void PressKey(KeyCode key)
		{
			down.Add(key);
		}

		/// <summary>A tap: the finger lands on this frame and lifts on the next.</summary>
		public static void Tap(Vector2 position)
		{
			touches.Add(new Touch { position = position, phase = TouchPhase.Began });
			nextTouches.Add(new Touch { position = position, phase = TouchPhase.Ended });
		}

		internal static void EndFrame()
		{
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			touches.Clear();
			touches.AddRange(nextTouches);
			nextTouches.Clear();
		}
	}

	/// <summary>Kept in memory.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue)
		{
			return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }

		public static string GetString(string key, string defaultValue)
		{
			return values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>
		/// Does nothing here because values live only in memory, unlike Unity, which writes the
		/// prefs to disk.
		/// </summary>
		public static void Save() { }
	}

	/// <summary>Assets by path: prefabs that the host registered, else blank placeholders.</summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Registers what Load returns for the path; a prefab built here is not in the scene.</summary>
		public static void Register(string path, Func<Object> builder)
		{
			builders[path] = builder;
			loaded.Remove(path);
		}


		public static Object Load(string path)
		{
			return Load(path, typeof(GameObject));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>The registered asset of the path, else a blank placeholder of the type.</summary>
		public static Object Load(string path, Type type)
		{
			// A path with no registered builder still yields an object here, a placeholder cached
			// per path and type, unlike Unity, which returns null for a missing asset.
			bool registered = builders.TryGetValue(path, out Func<Object> builder);
			string key = registered ? path : path + "|" + type.Name;
			if (loaded.TryGetValue(key, out Object asset) && asset)
			{
				return asset;
			}
			if (registered)
			{
				EngineLoop.AssetDepth++;
				EngineLoop.BeginBuild();
				try
				{
					asset = builder();
				}
				finally
				{
					EngineLoop.EndBuild();
					EngineLoop.AssetDepth--;
				}
			}
			else if (type == typeof(GameObject) || type == typeof(Object))
			{
				asset = EngineLoop.MakeAssetPlaceholder(path);
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = path;
			}
			loaded[key] = asset;
			return asset;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { m_Asset = Load(path, typeof(T)), m_DoneFrame = Time.frameCount + 1 };
		}

		internal static void Reset()
		{
			builders.Clear();
			loaded.Clear();
		}
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always Japanese here, unlike Unity, which reports the language of the device.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 here, unlike Unity, which reports the actual screen size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public struct LayerMask
	{
		private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>The layer of that name; a name not yet known gets the next free user layer.</summary>
		public static int NameToLayer(string layerName)
		{
			// An unknown name becomes a new layer here while fewer than 32 exist, unlike Unity,
			// which returns -1, so GetMask sets a bit for any name.
			int index = names.IndexOf(layerName);
			if (index < 0 && names.Count < 32)
			{
				names.Add(layerName);
				index = names.Count - 1;
			}
			return index;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
}
