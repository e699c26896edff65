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
				children[i] = Globals.Child<T>(owner, name + i, positions[i]);
			}
			return children;
		}

		/// <summary>A bracket of two players, MYSELF left and ENEMY right: a line up from each,
		/// a line from each to the middle, and the third line up to the winner's slot.</summary>
		public static void TournamentLine(TournamentLine line)
		{
			Globals.SetField(line, "firstLine", Lines(line, "firstLine", 90f, 50f, new Vector3(-100f, 25f, 0f), new Vector3(100f, 25f, 0f)));
			Globals.SetField(line, "secondLine", Lines(line, "secondLine", 0f, 100f, new Vector3(-50f, 50f, 0f), new Vector3(50f, 50f, 0f)));
			Globals.SetField(line, "thirdLine", Lines(line, "thirdLine", 90f, 50f, new Vector3(0f, 75f, 0f))[0]);
			Globals.SetField(line, "animationLine", new tk2dSlicedController[3]);
			Globals.SetField(line, "pointText", new TMPro.TextMeshPro[2]);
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

		/// <summary>Two graffiti collections (three and two pictures) and three desks.</summary>
		public static void DeskGraffiti(DeskGraffiti desk)
		{
			tk2dSpriteCollectionData[] collections = Children<tk2dSpriteCollectionData>(desk, "collection", new Vector3[2]);
			collections[0].spriteDefinitions = new[] { Picture("graffiti_a0"), Picture("graffiti_a1"), Picture("graffiti_a2") };
			collections[1].spriteDefinitions = new[] { Picture("graffiti_b0"), Picture("graffiti_b1") };
			Globals.SetField(desk, "arrayCollectionData", collections);
			Globals.SetField(desk, "arraySprite", Children<tk2dSprite>(desk, "desk", new Vector3(-2f, 0f, 0f), Vector3.zero, new Vector3(2f, 0f, 0f)));
		}

		private static tk2dSpriteDefinition Picture(string name)
		{
			return new tk2dSpriteDefinition { name = name };
		}

		/// <summary>Two cars and the usual and the rare paint.</summary>
		public static void TrainScript(TrainScript train)
		{
			GameObject body = Globals.Child<Transform>(train, "trainObj").gameObject;
			Globals.SetField(train, "trainObj", body);
			Globals.SetField(train, "trainMesh", Children<MeshRenderer>(body.transform, "car", Vector3.zero, new Vector3(0f, 0f, 3f)));
			Globals.SetField(train, "trainMaterial", new[] { new Material { name = "train_usual" }, new Material { name = "train_rare" } });
		}

		/// <summary>Two rows of three people.</summary>
		public static void AudienceManager(AudienceManager audience)
		{
			Transform[] rows = Children<Transform>(audience, "row", Vector3.zero, new Vector3(0f, 1f, 1f));
			foreach (Transform row in rows)
			{
				Children<tk2dSprite>(row, "people", new Vector3(-1f, 0f, 0f), Vector3.zero, new Vector3(1f, 0f, 0f));
			}
			Globals.SetField(audience, "AudienceObj", System.Array.ConvertAll(rows, r => r.gameObject));
		}

		/// <summary>The kicker's four poses, and where the kicker and the ball start, meet and end.</summary>
		public static void AccessAnimation(AccessAnimation kick)
		{
			tk2dSpriteController ball = Globals.Child<tk2dSpriteController>(kick, "ball");
			ball.TextureName = "ball";
			Globals.SetField(kick, "ball", ball);
			Globals.SetField(kick, "charaSpriteList", System.Array.ConvertAll(new[] { "stand", "run", "jump", "kick" }, n => new Sprite { name = "chara_" + n }));
			Globals.SetField(kick, "charaMoveAnchor", Children<Transform>(kick, "charaMoveAnchor", new Vector3(-300f, 0f, 0f), new Vector3(-150f, 0f, 0f), new Vector3(-100f, 0f, 0f)));
			Globals.SetField(kick, "ballMoveAnchor", Children<Transform>(kick, "ballMoveAnchor", new Vector3(300f, 0f, 0f), new Vector3(-120f, 0f, 0f), new Vector3(400f, 100f, 0f)));
		}

		/// <summary>The pole, the backboard and the ring.</summary>
		public static void GoalScript(GoalScript goal)
		{
			Globals.SetField(goal, "parts", Children<MeshRenderer>(goal, "parts", Vector3.zero, new Vector3(0f, 3f, 0f), new Vector3(0f, 2.5f, 0.5f)));
		}

		/// <summary>A model with a body mesh (also the CharaUniform prefab).</summary>
		public static void CharaUniform(CharaUniform chara)
		{
			Globals.Child<SkinnedMeshRenderer>(chara, "body");
		}

		/// <summary>The four dialogs, three help pages and the two uniform unlock pages, all hidden
		/// until shown; the page-change touch, hidden; a point and a victory text; two mannequin
		/// anchors a row; and the mannequin prefab.</summary>
		public static void TournamentRewardDialog(TournamentRewardDialog dialog)
		{
			Globals.SetField(dialog, "pageObjList", new[]
			{
				new TournamentRewardDialog.PageObj { page = Hidden(dialog, "helpPage0", "helpPage1", "helpPage2") },
				new TournamentRewardDialog.PageObj { page = Hidden(dialog, "uniformPage0", "uniformPage1") },
			});
			Globals.SetField(dialog, "dialogList", Hidden(dialog, "helpDialog", "nationalHelpDialog", "rewardDialog", "nationalRewardDialog"));
			Globals.SetField(dialog, "pageChange", Hidden(dialog, "pageChange")[0]);
			Globals.SetField(dialog, "pointText", new TMPro.TextMeshPro[1]);
			Globals.SetField(dialog, "tournamentVictoryNumText", new TMPro.TextMeshPro[1]);
			Globals.SetField(dialog, "charaAnchors", new Transform[2]);
			Globals.SetField(dialog, "charaAnchors2", new Transform[2]);
			RegisterCharaUniform();
		}

		/// <summary>The CharaUniform prefab: a model with a body mesh.</summary>
		internal static void RegisterCharaUniform()
		{
			Resources.Register(ResourceName.CHARA_UNIFORM, () =>
			{
				GameObject model = new GameObject("CharaUniform");
				CharaUniform(model.AddComponent<CharaUniform>());
				return model;
			});
		}

		private static GameObject[] Hidden(Component owner, params string[] names)
		{
			GameObject[] objects = System.Array.ConvertAll(names, n => Globals.Child<Transform>(owner, n).gameObject);
			System.Array.ForEach(objects, o => o.SetActive(false));
			return objects;
		}

		/// <summary>Item 2 of the item list.</summary>
		public static void ItemInfomation(ItemInfomation info)
		{
			Globals.SetField(info, "itemData", SingletonCustom<ItemListManager>.Instance.GetData(2));
		}

		/// <summary>The list is the content of a scroll view.</summary>
		public static void InfiniteScroll(InfiniteScroll list)
		{
			list.transform.SetParent(new GameObject("ScrollView").AddComponent<ScrollRect>().transform, false);
		}
	}
}
