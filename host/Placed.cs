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

		/// <summary>A bracket of two players, MYSELF left and ENEMY right: a line up from each,
		/// a line from each to the middle, and the third line up to the winner's slot.</summary>
		public static void TournamentLine(TournamentLine line)
		{
			Globals.SetField(line, "firstLine", Lines(line, "firstLine", 90f, 50f, new Vector3(-100f, 25f, 0f), new Vector3(100f, 25f, 0f)));
			Globals.SetField(line, "secondLine", Lines(line, "secondLine", 0f, 100f, new Vector3(-50f, 50f, 0f), new Vector3(50f, 50f, 0f)));
			Globals.SetField(line, "thirdLine", Lines(line, "thirdLine", 90f, 50f, new Vector3(0f, 75f, 0f))[0]);
			Globals.SetField(line, "animationLine", Children<tk2dSlicedController>(line, "animationLine", new Vector3[3]));
			Globals.SetField(line, "pointText", Children<TMPro.TextMeshPro>(line, "pointText", new Vector3(-100f, -20f, 0f), new Vector3(100f, -20f, 0f)));
		}

		private static tk2dSlicedController[] Lines(Component owner, string name, float angle, float length, params Vector3[] positions)
		{
			tk2dSlicedController[] lines = Children<tk2dSlicedController>(owner, name, positions);
			foreach (tk2dSlicedController l in lines)
			{
				l.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
				l.Dimensions = new Vector2(length, 4f);
			}
			return lines;
		}

		/// <summary>The list is the content of a scroll view.</summary>
		public static void InfiniteScroll(InfiniteScroll list)
		{
			list.transform.SetParent(new GameObject("ScrollView").AddComponent<ScrollRect>().transform, false);
		}
	}
}
