using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// What the scenes that are not in src/ (title, tournament, lists) give the components that
	/// `add` places: each public static method named after a component type gets that component
	/// of the new object and sets only the arrays, children and values its jobs cannot run
	/// without. Blank placeholders fill the rest afterwards, as in a loaded scene.
	/// </summary>
	public static partial class Placed
	{
		public static void Give(GameObject go)
		{
			foreach (Component c in go.transform.GetComponents<Component>())
			{
				typeof(Placed).GetMethod(c.GetType().Name, BindingFlags.Public | BindingFlags.Static)?.Invoke(null, new object[] { c });
			}
		}

		/// <summary>Children named name0, name1, … with the component, at the positions.</summary>
		private static T[] Children<T>(Component owner, string name, params Vector3[] positions) where T : Component
		{
			T[] children = new T[positions.Length];
			for (int i = 0; i < positions.Length; i++)
			{
				children[i] = Child<T>(owner, name + i, positions[i]);
			}
			return children;
		}

		private static T Child<T>(Component owner, string name, Vector3 position) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			go.transform.localPosition = position;
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		/// <summary>The list is the content of a scroll view.</summary>
		public static void InfiniteScroll(InfiniteScroll list)
		{
			list.transform.SetParent(new GameObject("ScrollView").AddComponent<ScrollRect>().transform, false);
		}
	}
}
