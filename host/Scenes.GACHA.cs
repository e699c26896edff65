using TMPro;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The capsule-toy draw: five capsules held 2 above a floor (x -2…2, z 6) that open at two
		/// shared anchors, five characters (x -4…4, z -3) with a ball each, five square paths, the
		/// serve spot at the origin facing the capsules, the stage camera with three anchors, the
		/// result (hidden) and the ball manager that the production starts.
		/// </summary>
		public static void GACHA()
		{
			// This runs before the GachaChara calls below, which hand each CharaUniform to Placed.
			Placed.RegisterCharaUniform();
			Scene_Gacha scene = new GameObject("Scene_Gacha").AddComponent<Scene_Gacha>();
			Transform stage = new GameObject("stage").transform;
			// The box is 40 by 40 and 1 thick, centred 0.5 down, so its top lies at y 0.
			Globals.Child<BoxCollider>(stage, "floor", new Vector3(0f, -0.5f, 0f)).size = new Vector3(40f, 1f, 40f);

			// Every capsule shares these two anchors. The open anchor sits half a unit above the
			// expand anchor.
			Transform[] openAnchors = { Globals.Child<Transform>(stage, "expandAnchor", new Vector3(0f, 2f, 3f)), Globals.Child<Transform>(stage, "openAnchor", new Vector3(0f, 2.5f, 3f)) };
			GachaCapsule[] capsules = new GachaCapsule[5];
			for (int i = 0; i < capsules.Length; i++)
			{
				// Capsule i is placed at x = i - 2, so from -2 to 2.
				GameObject go = Globals.Child<Transform>(stage, "capsule" + i, new Vector3(i - 2f, 2f, 6f)).gameObject;
				go.AddComponent<SphereCollider>().radius = 0.3f;
				capsules[i] = go.AddComponent<GachaCapsule>();
				// The body is kinematic so the capsule stays held at height 2 instead of falling
				// to the floor.
				go.GetComponent<Rigidbody>().isKinematic = true;
				Globals.SetField(capsules[i], "moveAnchor", openAnchors);
			}
			Globals.SetField(scene, "capsuleObj", capsules);
			// The field name must match the field exactly as it is spelt.
			Globals.SetField(scene, "underButtonAcnhor", new[] { Globals.Child<Transform>(scene, "underButtons").gameObject });
			GameObject[] charaButtons = new GameObject[5];
			for (int i = 0; i < charaButtons.Length; i++)
			{
				charaButtons[i] = Globals.Child<Transform>(scene, "charaSelectBtn" + i).gameObject;
			}
			Globals.SetField(scene, "charaSelectBtn", charaButtons);

			GachaProduction production = Globals.Child<GachaProduction>(scene);
			Globals.SetField(scene, "gachaProduction", production);
			Transform cameraRoot = Globals.Child<Transform>(stage, "cameraRoot", new Vector3(0f, 4f, -10f));
			Globals.SetField(production, "stageCameraRoot", cameraRoot);
			Globals.SetField(production, "stageCamera", Globals.Child<Camera>(cameraRoot, "stageCamera"));
			Globals.SetField(production, "cameraMoveAnchor", new[]
			{
				CameraAnchor(stage, "cameraAnchor0", new Vector3(0f, 4f, -10f), 15f),
				CameraAnchor(stage, "cameraAnchor1", new Vector3(0f, 3f, -4f), 15f),
				CameraAnchor(stage, "cameraAnchor2", new Vector3(0f, 3f, -6f), 15f),
			});
			Globals.SetField(production, "serviceAnchor", Globals.Child<Transform>(stage, "serviceAnchor"));
			Globals.SetField(production, "upPower", new Vector3(0f, 3f, 0f));
			// Two empty slots.
			Globals.SetField(production, "rareCutinMask", new GameObject[2]);

			GachaCharacter[] charas = new GachaCharacter[5];
			GachaCharaMovePath[] paths = new GachaCharaMovePath[5];
			GameObject[] nameAnchors = new GameObject[5];
			TextMeshPro[] names = new TextMeshPro[5];
			for (int i = 0; i < charas.Length; i++)
			{
				charas[i] = GachaChara(stage, i);
				paths[i] = Globals.Child<GachaCharaMovePath>(stage, "path" + i);
				// A 1.5-unit square in the path's local space. p0 and p4 both sit at the origin,
				// so the path ends where it starts.
				Globals.SetField(paths[i], "path", new[]
				{
					Globals.Child<Transform>(paths[i], "p0"), Globals.Child<Transform>(paths[i], "p1", new Vector3(1.5f, 0f, 0f)),
					Globals.Child<Transform>(paths[i], "p2", new Vector3(1.5f, 0f, 1.5f)), Globals.Child<Transform>(paths[i], "p3", new Vector3(0f, 0f, 1.5f)),
					Globals.Child<Transform>(paths[i], "p4"),
				});
				nameAnchors[i] = Globals.Child<Transform>(production, "charaAnchor" + i).gameObject;
				names[i] = Globals.Child<TextMeshPro>(nameAnchors[i].transform, "name");
			}
			Globals.SetField(production, "targetCharaObj", charas);
			Globals.SetField(production, "charaMovePath", paths);
			Globals.SetField(production, "charaAnchor", nameAnchors);
			Globals.SetField(production, "targetCharaNameText", names);

			GachaResult result = Globals.Child<GachaResult>(scene);
			result.gameObject.SetActive(false);
			Globals.SetField(scene, "result", result);
			Globals.SetField(result, "sceneGacha", scene);
			// The items anchor is placed 100 units up, clear of the stage.
			Transform items = Globals.Child<Transform>(result, "itemsAnchor", new Vector3(0f, 100f, 0f));
			Globals.SetField(result, "itemsAnchor", items);
			Globals.SetField(result, "formationObj", Globals.Child<Transform>(items, "formationObj").gameObject);
			Globals.SetField(result, "itemName", Globals.Child<TextMeshPro>(items, "itemName"));
			TextMeshPro[] fiveNames = new TextMeshPro[5];
			for (int i = 0; i < fiveNames.Length; i++)
			{
				// The five names are 300 apart: x -600, -300, 0, 300, 600.
				fiveNames[i] = Globals.Child<TextMeshPro>(items, "fiveItemName" + i, new Vector3(i * 300f - 600f, 0f, 0f));
			}
			Globals.SetField(result, "fiveItemName", fiveNames);

			BallManager balls = Globals.Child<BallManager>(scene);
			// The idle ball is parked 20 behind the origin. It is kinematic, so it stays there
			// until something moves it.
			BallScript idle = Globals.Child<BallScript>(stage, "Ball", new Vector3(0f, 0.2f, -20f));
			idle.GetComponent<Rigidbody>().isKinematic = true;
			Globals.SetField(balls, "ball", idle);
		}

		/// <summary>A character: a body that does not turn, a uniformed model, and its ball, which a
		/// capsule knows by its tag.</summary>
		private static GachaCharacter GachaChara(Transform stage, int i)
		{
			// Character i is placed at x = 2i - 4, so from -4 to 4.
			GameObject go = Globals.Child<Transform>(stage, "chara" + i, new Vector3(i * 2f - 4f, 0f, -3f)).gameObject;
			CapsuleCollider body = go.AddComponent<CapsuleCollider>();
			// A centre of 0.85 with a height of 1.7 puts the capsule from the feet at y 0 to y
			// 1.7.
			body.center = new Vector3(0f, 0.85f, 0f);
			body.radius = 0.3f;
			body.height = 1.7f;
			Rigidbody rigid = go.AddComponent<Rigidbody>();
			rigid.mass = 60f;
			// Rotation is frozen so the body stays upright when a ball hits it.
			rigid.constraints = RigidbodyConstraints.FreezeRotation;
			Placed.CharaUniform(go.AddComponent<CharaUniform>());
			GachaCharacter chara = go.AddComponent<GachaCharacter>();
			chara.ball = Globals.Child<BallScript>(go.transform, "ball");
			// The capsule knows this ball by its tag, so the tag must stay "Ball".
			chara.ball.tag = "Ball";
			chara.ball.gameObject.layer = LayerMask.NameToLayer("Ball");
			chara.ball.GetComponent<Rigidbody>().mass = 0.15f;
			chara.ball.GetComponent<SphereCollider>().radius = 0.15f;
			return chara;
		}
	}
}
