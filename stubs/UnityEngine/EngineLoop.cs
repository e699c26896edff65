// Stand-in for Unity's engine (UnityEngine): the player loop that the host drives. One Tick runs
// Start, FixedUpdate with the physics step, Update, coroutines, Invoke, LateUpdate and the
// destroys of that frame; Unity messages are found by name, private ones too. It also keeps the
// live objects, loads scenes through the builders the host registered, clones objects for
// Instantiate and gives unassigned serialized references blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private const BindingFlags DeclaredInstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>How deep placeholders are made inside placeholders.</summary>
		private const int PlaceholderDepth = 3;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<Component> fillQueue = new List<Component>();
		private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		private static int buildDepth;
		private static float fixedTime;
		private static string pendingScene;

		internal static int AssetDepth;

		/// <summary>Scene builders by scene name, registered by the host.</summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		/// <summary>Where Debug.Log prints; every line starts with the game time.</summary>
		public static TextWriter Output = Console.Out;

		#region the frame

		/// <summary>Runs one frame of the given length in seconds.</summary>
		public static void Tick(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.m_Destroyed && !mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled)
				{
					mb.m_Started = true;
					object result = Call(mb, "Start");
					if (result is IEnumerator routine)
					{
						StartCoroutine(mb, routine);
					}
				}
			}
			float frameTime = Time.deltaTime;
			fixedTime += frameTime;
			// in the fixed step deltaTime is the fixed step's length, as in Unity
			Time.deltaTime = Time.fixedDeltaTime;
			// At most ten fixed steps run in one frame, and any time beyond that stays in
			// fixedTime for later frames, unlike Unity, which limits a frame's time with
			// Time.maximumDeltaTime.
			for (int step = 0; fixedTime >= Time.fixedDeltaTime && step < 10; step++)
			{
				fixedTime -= Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameTime;
			Broadcast("Update");
			RunCoroutines();
			RunInvokes();
			Broadcast("LateUpdate");
			RunDestroys();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadSceneNow(scene);
			}
			Input.EndFrame();
		}

		/// <summary>Sends a message to every started, active and enabled MonoBehaviour.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled)
				{
					Call(mb, message, args);
				}
			}
		}

		/// <summary>Destroys everything and starts the clock again, for a fresh run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.m_Parent == null)
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			fillQueue.Clear();
			SceneBuilders.Clear();
			pendingScene = null;
			fixedTime = 0f;
			buildDepth = 0;
			AssetDepth = 0;
			Time.Reset();
			Input.EndFrame();
			Input.EndFrame();
			Resources.Reset();
			Physics.Reset();
			SceneManagement.SceneManager.Reset();
		}

		internal static void Print(string message)
		{
			Output.WriteLine("{0,8:F2} {1}", Time.unscaledTime, message);
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			Print("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		#endregion

		#region objects

		internal static void Register(GameObject go)
		{
			if (!go.m_IsAsset)
			{
				objects.Add(go);
			}
		}

		/// <summary>The live objects, in the order they were made.</summary>
		public static IEnumerable<GameObject> Objects
		{
			get
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.m_Destroyed)
					{
						yield return go;
					}
				}
			}
		}

		/// <summary>The live component of the type that a reference would most likely mean: the
		/// first on an active object that is not a blank placeholder, else the newest active
		/// placeholder one, else an inactive one.</summary>
		public static Component Find(Type type)
		{
			Component placeholder = null;
			Component inactive = null;
			foreach (GameObject go in objects)
			{
				if (go.m_Destroyed)
				{
					continue;
				}
				foreach (Component c in go.m_Components)
				{
					if (!type.IsInstanceOfType(c) || c.m_Destroyed)
					{
						continue;
					}
					if (!go.activeInHierarchy)
					{
						inactive = inactive ?? c;
					}
					else if (go.m_IsPlaceholder)
					{
						placeholder = c;
					}
					else
					{
						return c;
					}
				}
			}
			return placeholder ?? inactive;
		}

		/// <summary>Objects made until EndBuild get their placeholders, Awake and OnEnable then,
		/// after the builder has set their fields, as a loaded scene does.</summary>
		public static void BeginBuild() { buildDepth++; }

		public static void EndBuild()
		{
			FlushFills();
			if (--buildDepth > 0)
			{
				return;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_ActiveSelf)
				{
					Activate(go);
				}
			}
		}

		private static void FlushFills()
		{
			while (fillQueue.Count > 0)
			{
				Component c = fillQueue[0];
				fillQueue.RemoveAt(0);
				FillSerialized(c, 0);
			}
		}

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			if (type == typeof(RectTransform))
			{
				return go.transform as RectTransform ?? SwapToRect(go);
			}
			foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
			{
				if (!go.m_Components.Exists(c => require.m_Type.IsInstanceOfType(c)))
				{
					AddComponent(go, require.m_Type, depth);
				}
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.m_GameObject = go;
			go.m_Components.Add(component);
			MonoBehaviour mb = component as MonoBehaviour;
			if (mb != null && !go.m_IsAsset)
			{
				behaviours.Add(mb);
			}
			if (buildDepth > 0 || AssetDepth > 0)
			{
				fillQueue.Add(component);
				return component;
			}
			FillSerialized(component, depth);
			if (mb != null && !go.m_IsAsset && go.activeInHierarchy)
			{
				ActivateBehaviour(mb);
			}
			return component;
		}

		private static RectTransform SwapToRect(GameObject go)
		{
			Transform old = go.transform;
			RectTransform rect = new RectTransform();
			rect.m_GameObject = go;
			rect.m_LocalPosition = old.m_LocalPosition;
			rect.m_LocalRotation = old.m_LocalRotation;
			rect.m_LocalScale = old.m_LocalScale;
			rect.m_Parent = old.m_Parent;
			if (old.m_Parent != null)
			{
				old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rect;
			}
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = rect;
				rect.m_Children.Add(child);
			}
			go.m_Components[go.m_Components.IndexOf(old)] = rect;
			go.SetTransform(rect);
			return rect;
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.m_IsAsset || buildDepth > 0)
			{
				return;
			}
			if (nowActive)
			{
				Activate(go);
			}
			else
			{
				Deactivate(go);
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour mb = behaviour as MonoBehaviour;
			if (mb == null || mb.gameObject.m_IsAsset || buildDepth > 0 || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.m_Enabled)
			{
				ActivateBehaviour(mb);
			}
			else
			{
				DisableBehaviour(mb);
			}
		}

		private static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					ActivateBehaviour(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf && go.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		private static void ActivateBehaviour(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.m_EnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		private static void DisableBehaviour(MonoBehaviour mb)
		{
			if (mb.m_EnableCalled)
			{
				mb.m_EnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		private static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					DisableBehaviour(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj && !destroyQueue.Contains(obj))
			{
				destroyQueue.Add(obj);
			}
		}

		private static void RunDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
			objects.RemoveAll(go => go.m_Destroyed);
			behaviours.RemoveAll(mb => mb.m_Destroyed);
		}

		private static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy && !go.m_IsAsset)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					DisableBehaviour(mb);
					if (mb.m_Awoken)
					{
						Call(mb, "OnDestroy");
					}
				}
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					if (mb.m_Awoken && !mb.m_Destroyed)
					{
						Call(mb, "OnDestroy");
					}
				}
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
		}

		#endregion

		#region scenes

		/// <summary>Loads the scene at the end of this frame.</summary>
		internal static void RequestScene(string sceneName)
		{
			pendingScene = sceneName;
		}

		/// <summary>Destroys what is not kept across loads and runs the scene's builder.</summary>
		public static void LoadSceneNow(string sceneName)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			RunDestroys();
			BeginBuild();
			try
			{
				if (SceneBuilders.TryGetValue(sceneName, out Action builder))
				{
					builder();
				}
			}
			finally
			{
				EndBuild();
			}
			SceneManagement.SceneManager.Loaded();
		}

		#endregion

		#region messages

		private static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(DeclaredInstanceMembers))
				{
					if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1)
					{
						found = m;
						if (m.GetParameters().Length == 0)
						{
							break;
						}
					}
				}
				if (found != null)
				{
					break;
				}
			}
			methodCache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the named method of the behaviour, if it has one; exceptions are logged.</summary>
		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
			{
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = ps.Length == 0 ? null : new object[] { Convert(args.Length > 0 ? args[0] : null, ps[0].ParameterType) };
			try
			{
				return m.Invoke(mb, callArgs);
			}
			catch (Exception e)
			{
				LogException(e);
				return null;
			}
		}

		private static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			try
			{
				return System.Convert.ChangeType(value, type);
			}
			catch (Exception)
			{
				return value;
			}
		}

		/// <summary>
		/// A method that no component has is skipped silently here, unlike Unity's SendMessage,
		/// which by default logs an error when nothing receives it.
		/// </summary>
		internal static void SendMessage(GameObject go, string methodName, object value)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					Call(mb, methodName, value);
				}
			}
		}

		#endregion

		#region coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
			owner.m_Coroutines.Add(c);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c == null || c.m_Done)
			{
				return;
			}
			c.m_Done = true;
			c.m_Owner.m_Coroutines.Remove(c);
			if (c.m_Wait is Coroutine child && child.m_Parent == c)
			{
				StopCoroutine(child);
			}
		}

		private static void StopCoroutines(MonoBehaviour mb)
		{
			mb.StopAllCoroutines();
			CancelInvoke(mb);
		}

		private static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				StopCoroutine(c);
				return;
			}
			object wait = c.m_Routine.Current;
			c.m_ResumeFrame = Time.frameCount + 1;
			if (wait is WaitForSeconds seconds)
			{
				c.m_ResumeTime = Time.time + seconds.m_Seconds;
			}
			else if (wait is IEnumerator nested)
			{
				Coroutine child = StartCoroutine(c.m_Owner, nested);
				child.m_Parent = c;
				wait = child;
			}
			c.m_Wait = wait;
		}

		private static bool IsReady(Coroutine c)
		{
			if (Time.frameCount < c.m_ResumeFrame)
			{
				return false;
			}
			switch (c.m_Wait)
			{
				case WaitForSeconds _:
					return Time.time >= c.m_ResumeTime;
				case CustomYieldInstruction custom:
					return !custom.keepWaiting;
				case AsyncOperation operation:
					return operation.isDone;
				case Coroutine child:
					return child.m_Done;
				default:
					return true;
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.m_Done && IsReady(c))
				{
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add((owner, method, Time.time + time));
		}

		internal static void CancelInvoke(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => i.owner == owner);
		}

		private static void RunInvokes()
		{
			foreach (var entry in invokes.ToArray())
			{
				if (Time.time >= entry.time && invokes.Remove(entry) && !entry.owner.m_Destroyed)
				{
					Call(entry.owner, entry.method);
				}
			}
		}

		#endregion

		#region placeholders

		private static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		private static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
			{
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(DeclaredInstanceMembers))
				{
					if (IsSerialized(f))
					{
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		private static bool IsSerializableData(Type t)
		{
			return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		private static void FillSerialized(Component c, int depth)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				object value = f.GetValue(c);
				object filled = Fill(f.FieldType, value, f.Name, c.gameObject, depth);
				if (!ReferenceEquals(value, filled))
				{
					f.SetValue(c, filled);
				}
			}
		}

		private static object Fill(Type type, object value, string name, GameObject owner, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				// An unassigned or destroyed object reference gets a blank placeholder here,
				// unlike Unity, where it stays null.
				return (value as Object) ? value : MakePlaceholder(type, name, owner, depth) ?? value;
			}
			if (type.IsArray)
			{
				Array array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
				if (typeof(Object).IsAssignableFrom(type.GetElementType()) || IsSerializableData(type.GetElementType()))
				{
					// An array that the code or the host sized gets a placeholder in each empty slot.
					for (int i = 0; i < array.Length; i++)
					{
						array.SetValue(Fill(type.GetElementType(), array.GetValue(i), name + i, owner, depth), i);
					}
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return value ?? Activator.CreateInstance(type);
			}
			if (IsSerializableData(type) && depth <= PlaceholderDepth)
			{
				object data = value ?? Activator.CreateInstance(type, true);
				foreach (FieldInfo f in SerializedFields(type))
				{
					object inner = f.GetValue(data);
					object filled = Fill(f.FieldType, inner, name + "." + f.Name, owner, depth + 1);
					if (!ReferenceEquals(inner, filled))
					{
						f.SetValue(data, filled);
					}
				}
				return data;
			}
			return value;
		}

		private static Object MakePlaceholder(Type type, string name, GameObject owner, int depth)
		{
			if (depth > PlaceholderDepth || type.IsAbstract)
			{
				return null;
			}
			if (type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				GameObject child = new GameObject(name) { m_IsPlaceholder = true };
				child.transform.SetParent(owner.transform, false);
				if (type == typeof(GameObject) || type == typeof(Object))
				{
					return child;
				}
				return AddComponent(child, type, depth + 1);
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>A blank placeholder object that is not in the scene (an unregistered resource).</summary>
		internal static GameObject MakeAssetPlaceholder(string name)
		{
			AssetDepth++;
			GameObject go = new GameObject(name) { m_IsPlaceholder = true };
			AssetDepth--;
			return go;
		}

		#endregion

		#region Instantiate

		internal static Object Clone(Object original, Transform parent, bool setWorld, Vector3 position, Quaternion rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// Objects other than GameObjects and components get only a shallow copy here, so
				// reference fields such as a Material's property tables stay shared with the
				// original, unlike Unity, which gives an independent copy.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			BeginBuild();
			GameObject root;
			try
			{
				root = CloneTree(source, map);
				root.name = source.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in map)
				{
					if (pair.Key is Component from && !(from is Transform))
					{
						CopyFields(from, pair.Value, from.GetType(), map);
					}
				}
				root.transform.SetParent(parent, false);
				if (setWorld)
				{
					root.transform.position = position;
					root.transform.rotation = rotation;
				}
			}
			finally
			{
				EndBuild();
			}
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name)
			{
				tag = source.tag,
				layer = source.layer,
				m_ActiveSelf = source.m_ActiveSelf,
				m_IsPlaceholder = source.m_IsPlaceholder,
			};
			if (source.transform is RectTransform rect)
			{
				SwapToRect(go).sizeDelta = rect.sizeDelta;
			}
			Transform t = go.transform;
			t.m_LocalPosition = source.transform.m_LocalPosition;
			t.m_LocalRotation = source.transform.m_LocalRotation;
			t.m_LocalScale = source.transform.m_LocalScale;
			map[source] = go;
			map[source.transform] = t;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				if (c is Behaviour b)
				{
					((Behaviour)copy).m_Enabled = b.m_Enabled;
				}
				if (copy is MonoBehaviour mb)
				{
					behaviours.Add(mb);
				}
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.m_Parent = t;
				t.m_Children.Add(childCopy.transform);
			}
			return go;
		}

		private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			// Every instance field is copied, private ones without SerializeField too, unlike
			// Unity's Instantiate, which copies only serialized fields and leaves the rest at
			// their initial values.
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(DeclaredInstanceMembers))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || (f.IsInitOnly && !f.FieldType.IsValueType))
					{
						continue;
					}
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		private static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			if (value is Object o)
			{
				return map.TryGetValue(o, out object mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string)
			{
				return value;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				if (!type.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(Remap(copy.GetValue(i), map), i);
					}
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			if (IsSerializableData(type))
			{
				object copy = type.IsValueType ? value : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				CopyFields(value, copy, type, map);
				return copy;
			}
			return value;
		}

		#endregion
	}
}
