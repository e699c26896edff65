using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Does the engine's part: creates the global objects, registers the scenes and prefabs, and
	/// turns each command into what a player's taps or the engine would do.
	/// </summary>
	public class GameHost
	{
		/// <summary>
		/// One frame at 60 per second. Wait, key and touch all advance time in steps of this size.
		/// </summary>
		public const float FrameTime = 1f / 60f;

		private static readonly Assembly Game = typeof(SceneManager).Assembly;

		/// <summary>A command could not be carried out.</summary>
		public bool Failed { get; private set; }

		public GameHost(TextWriter output = null)
		{
			// The loop is reset before the output, pause level, scenes and globals are set on it.
			EngineLoop.Reset();
			EngineLoop.Output = output ?? Console.Out;
			StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
			Scenes.Register();
			Globals.Create();
		}

		public void Run(TextReader reader)
		{
			string line;
			// Every line runs until the reader ends. A failing line does not stop the run, because
			// Execute catches the error and records it.
			while ((line = reader.ReadLine()) != null)
			{
				Execute(line);
			}
		}

		/// <summary>Runs frames of 1/60 s for the time.</summary>
		public void Wait(float seconds)
		{
			// The time is rounded to whole frames, and at least one frame always runs. For
			// example, 0.5 s gives 30 frames, and 0.001 s still gives one.
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++)
			{
				EngineLoop.Tick(FrameTime);
			}
		}

		public void Execute(string line)
		{
			line = line.Trim();
			// Blank lines and lines that start with # are skipped before splitting.
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return;
			}
			string[] words = Split(line);
			try
			{
				// A missing argument throws IndexOutOfRangeException. It is caught below and
				// reported like any other failure.
				switch (words[0])
				{
					case "scene":
						SingletonCustom<SceneManager>.Instance.NextScene(Enum.Parse<SceneManager.SceneType>(words[1]));
						break;
					case "wait":
						Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "call":
						Call(words[1], words.Skip(2).ToArray());
						break;
					case "add":
						// The finally block makes sure EndBuild runs even if the type is unknown
						// or AddComponent throws.
						EngineLoop.BeginBuild();
						try
						{
							GameObject go = new GameObject(words[1]);
							go.AddComponent(FindType(words[1]));
							Placed.Give(go);
						}
						finally
						{
							EngineLoop.EndBuild();
						}
						Say("added " + words[1]);
						break;
					case "set":
						Set(words[1], words[2]);
						break;
					case "pref":
						// A value that reads as an int is stored as an int, and anything else as a
						// string, so "pref k 007" stores 7.
						if (int.TryParse(words[2], out int number)) PlayerPrefs.SetInt(words[1], number); else PlayerPrefs.SetString(words[1], words[2]);
						break;
					case "key":
						Input.PressKey(Enum.Parse<KeyCode>(words[1]));
						// Each key or touch runs one frame so the input gets handled.
						EngineLoop.Tick(FrameTime);
						break;
					case "touch":
						Input.Tap(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
						EngineLoop.Tick(FrameTime);
						break;
					case "apppause":
						// The optional third word is the time away in seconds. Clock fields are
						// moved back before the pause broadcast, so the handlers already see the
						// shifted times.
						if (words.Length > 2)
						{
							Away(double.Parse(words[2], CultureInfo.InvariantCulture));
						}
						EngineLoop.Broadcast("OnApplicationPause", bool.Parse(words[1]));
						break;
					case "dump":
						Dump.Print(words.Length > 1 ? FindType(words[1]) : null);
						break;
					default:
						throw new ArgumentException("unknown command");
				}
			}
			catch (Exception e)
			{
				// Failed stays true after the first failure, but later lines still run.
				Failed = true;
				// Methods called through reflection wrap what they throw in
				// TargetInvocationException, so the inner exception is the one reported.
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Say("! " + line + ": " + inner.GetType().Name + ": " + inner.Message);
			}
		}

		/// <summary>
		/// The app was away for the seconds: the device clock moved on by that much while no frame
		/// ran, so the clock times that the scripts keep (their DateTime fields) move back by it. A
		/// clock time that was never set is left as it is.
		/// </summary>
		private static void Away(double seconds)
		{
			// The object list is copied first, so the walk does not depend on the list staying the
			// same.
			foreach (GameObject go in EngineLoop.Objects.ToArray())
			{
				foreach (Component c in go.transform.GetComponents<Component>())
				{
					foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						// Only fields declared exactly as DateTime are moved, private ones
						// included. DateTime? fields and properties are left alone. MinValue
						// counts as never set.
						if (f.FieldType == typeof(DateTime) && (DateTime)f.GetValue(c) != DateTime.MinValue)
						{
							// After 3600 s away, a field holding 12:00 becomes 11:00, so time
							// measured from it up to now grows by an hour.
							f.SetValue(c, ((DateTime)f.GetValue(c)).AddSeconds(-seconds));
						}
					}
				}
			}
		}

		private static void Say(string message)
		{
			Debug.Log(message);
		}

		/// <summary>Words split at spaces; a "quoted text" stays one word.</summary>
		private static string[] Split(string line)
		{
			List<string> words = new List<string>();
			for (int i = 0; i < line.Length;)
			{
				if (line[i] == ' ')
				{
					i++;
					continue;
				}
				if (line[i] == '"')
				{
					// An unclosed quote runs to the end of the line, so the text "a b with no
					// closing quote gives the word a b. Empty quotes give an empty word.
					int end = line.IndexOf('"', i + 1);
					end = end < 0 ? line.Length : end;
					words.Add(line.Substring(i + 1, end - i - 1));
					i = end + 1;
					continue;
				}
				// Runs of spaces are skipped above, so no empty words come from them. Only the
				// space character separates words.
				int space = line.IndexOf(' ', i);
				space = space < 0 ? line.Length : space;
				words.Add(line.Substring(i, space - i));
				i = space;
			}
			return words.ToArray();
		}

		public static Type FindType(string name)
		{
			// A type matches by short or full name. If two types share a short name, the first one
			// GetTypes returns wins.
			Type type = Game.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name);
			if (type == null)
			{
				throw new ArgumentException("no type " + name);
			}
			return type;
		}

		/// <summary>The active component of the type (an inactive one if none is active).</summary>
		public static Component FindComponent(Type type)
		{
			Component found = EngineLoop.Find(type);
			if (found == null)
			{
				throw new ArgumentException("no " + type.Name + " in the scene");
			}
			return found;
		}

		private static (Type, string) Member(string typeAndMember)
		{
			// The split is at the last dot, so "Ns.Type.Member" works. With no dot at all,
			// Substring(0, -1) throws, and that is reported as a failure.
			int dot = typeAndMember.LastIndexOf('.');
			return (FindType(typeAndMember.Substring(0, dot)), typeAndMember.Substring(dot + 1));
		}

		private void Call(string target, string[] args)
		{
			(Type type, string name) = Member(target);
			// Only public methods are tried, in GetMethods order. The first one whose argument
			// count fits and whose arguments all parse is called.
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == name))
			{
				ParameterInfo[] ps = method.GetParameters();
				// The argument count must lie between the number of required parameters and the
				// total number of parameters.
				if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional))
				{
					continue;
				}
				object[] values = new object[ps.Length];
				bool parsed = true;
				for (int i = 0; i < ps.Length && parsed; i++)
				{
					if (i < args.Length)
					{
						parsed = TryParse(args[i], ps[i].ParameterType, out values[i]);
					}
					else
					{
						// Trailing arguments that are left out take their declared default values.
						values[i] = ps[i].DefaultValue;
					}
				}
				if (!parsed)
				{
					continue;
				}
				// An instance method runs on the component FindComponent picks from the scene.
				object result = method.Invoke(method.IsStatic ? null : FindComponent(type), values);
				Say(target + (method.ReturnType == typeof(void) ? "" : " -> " + Format(result)));
				return;
			}
			throw new ArgumentException("no method " + target + " taking " + args.Length + " argument(s)");
		}

		private void Set(string target, string text)
		{
			(Type type, string name) = Member(target);
			const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
			// The search climbs the base types so inherited private members are found.
			// DeclaredOnly keeps each step to that type's own members.
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, any | BindingFlags.DeclaredOnly);
				PropertyInfo property = t.GetProperty(name, any | BindingFlags.DeclaredOnly);
				Type valueType = field?.FieldType ?? property?.PropertyType;
				if (valueType == null)
				{
					continue;
				}
				if (!TryParse(text, valueType, out object value))
				{
					throw new ArgumentException("cannot read " + text + " as " + valueType.Name);
				}
				bool isStatic = field != null ? field.IsStatic : property.GetMethod.IsStatic;
				object owner = isStatic ? null : FindComponent(type);
				if (field != null) field.SetValue(owner, value); else property.SetValue(owner, value);
				Say(target + " = " + Format(value));
				return;
			}
			throw new ArgumentException("no field " + target);
		}

		public static bool TryParse(string text, Type type, out object value)
		{
			value = null;
			CultureInfo inv = CultureInfo.InvariantCulture;
			// The word "null" is accepted only for reference types. For a string target it gives
			// null, not the text "null".
			if (text == "null" && !type.IsValueType)
			{
				return true;
			}
			if (type == typeof(string)) { value = text; return true; }
			if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, inv, out int i)) { value = i; return true; }
			if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, inv, out float f)) { value = f; return true; }
			if (type == typeof(bool) && bool.TryParse(text, out bool b)) { value = b; return true; }
			// Enum.TryParse also accepts numbers such as "3", so IsDefined rejects numbers that
			// name no member.
			if (type.IsEnum && Enum.TryParse(type, text, out object e) && Enum.IsDefined(type, e)) { value = e; return true; }
			// A Vector2 is written "x,y" with no space, because a space would split it into two
			// words, for example "1.5,-2".
			if (type == typeof(Vector2) && text.Split(',') is string[] xy && xy.Length == 2
				&& float.TryParse(xy[0], NumberStyles.Float, inv, out float x) && float.TryParse(xy[1], NumberStyles.Float, inv, out float y)) { value = new Vector2(x, y); return true; }
			// This counts as read whatever the load returns.
			if (typeof(UnityEngine.Object).IsAssignableFrom(type)) { value = Resources.Load(text, type); return true; }
			return false;
		}

		public static string Format(object value)
		{
			switch (value)
			{
				case null: return "null";
				// At most three decimals, with trailing zeros dropped: 1.5f gives "1.5" and
				// 0.12345f gives "0.123".
				case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
				// Newlines are shown as \n and carriage returns are dropped, so each message stays
				// on one line.
				case string s: return "\"" + s.Replace("\n", "\\n").Replace("\r", "") + "\"";
				case UnityEngine.Object o: return o.ToString();
				// A string is also IEnumerable, so the string case has to come before this one.
				// List items are formatted one by one through this same method.
				case System.Collections.IEnumerable list: return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
				default: return value.ToString();
			}
		}
	}
}
