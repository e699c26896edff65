// Stand-in for Unity's engine (UnityEngine): the object model, Object, GameObject, Component,
// Behaviour and MonoBehaviour. Nothing is drawn; the player loop is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives the short type name, as "Player (GameObject)", where Unity prints the full name
		/// with its namespace.
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj) { EngineLoop.Destroy(obj); }

		public static void DestroyObject(Object obj) { EngineLoop.Destroy(obj); }

		/// <summary>Keeps a root object alive when another scene is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// The flag is set on any object found, root or child; Unity applies DontDestroyOnLoad
			// only to root objects.
			if (go != null)
			{
				go.m_DontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return EngineLoop.Clone(original, parent, true, position, rotation);
		}

		/// <summary>A live component of the type on an active object; a blank placeholder only
		/// when there is no other.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			Component found = EngineLoop.Find(typeof(T));
			return found != null && found.gameObject.activeInHierarchy ? found as T : null;
		}

		/// <summary>Every live component of the type on an active object.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject go in EngineLoop.Objects)
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components)
					{
						if (c is T found && !c.m_Destroyed)
						{
							list.Add(found);
						}
					}
				}
			}
			return list.ToArray();
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)EngineLoop.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		/// <summary>A blank placeholder: it answers GetComponent with a new component.</summary>
		internal bool m_IsPlaceholder;
		/// <summary>Part of a prefab: not in the scene, receives no messages.</summary>
		internal bool m_IsAsset;
		private Transform m_Transform;

		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = EngineLoop.AssetDepth > 0;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineLoop.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.gameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			if (before != activeInHierarchy)
			{
				EngineLoop.ActiveChanged(this, !before);
			}
		}

		internal void SetTransform(Transform t) { m_Transform = t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			return EngineLoop.AddComponent(this, type, 0);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					return c;
				}
			}
			if (m_IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				return AddComponent(type);
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName, object value)
		{
			EngineLoop.SendMessage(this, methodName, value);
		}

		public void SendMessage(string methodName)
		{
			EngineLoop.SendMessage(this, methodName, null);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		/// <summary>Every component of the type on this object.</summary>
		public T[] GetComponents<T>() { return m_GameObject.m_Components.FindAll(c => c is T && !c.m_Destroyed).ConvertAll(c => (T)(object)c).ToArray(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				if (t.gameObject.activeInHierarchy)
				{
					foreach (Component c in t.gameObject.m_Components)
					{
						if (c is T found && !c.m_Destroyed)
						{
							return found;
						}
					}
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			if (all.Length > 0)
			{
				return all[0];
			}
			if (m_GameObject.m_IsPlaceholder)
			{
				return m_GameObject.GetComponent<T>();
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		private static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in t.gameObject.m_Components)
			{
				if (c is T found && !c.m_Destroyed)
				{
					list.Add(found);
				}
			}
			foreach (Transform child in t.m_Children.ToArray())
			{
				Collect(child, includeInactive, list);
			}
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableCalled;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			Array.ForEach(m_Coroutines.ToArray(), EngineLoop.StopCoroutine);
		}

		/// <summary>Calls the method of that name after the time, in scaled time.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineLoop.Invoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this);
		}
	}
}
