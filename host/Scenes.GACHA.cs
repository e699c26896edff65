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
			SetLayers();
			Placed.RegisterCharaUniform();
			Scene_Gacha scene = new GameObject("Scene_Gacha").AddComponent<Scene_Gacha>();
			Transform stage = new GameObject("stage").transform;
			Child(stage, "floor", new Vector3(0f, -0.5f, 0f)).gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);

			Transform[] openAnchors = { Child(stage, "expandAnchor", new Vector3(0f, 2f, 3f)), Child(stage, "openAnchor", new Vector3(0f, 2.5f, 3f)) };
			GachaCapsule[] capsules = new GachaCapsule[5];
			for (int i = 0; i < capsules.Length; i++)
			{
				GameObject go = Child(stage, "capsule" + i, new Vector3(i - 2f, 2f, 6f)).gameObject;
				go.AddComponent<SphereCollider>().radius = 0.3f;
				capsules[i] = go.AddComponent<GachaCapsule>();
				go.GetComponent<Rigidbody>().isKinematic = true;
				Globals.SetField(capsules[i], "moveAnchor", openAnchors);
			}
			Globals.SetField(scene, "capsuleObj", capsules);
			Globals.SetField(scene, "underButtonAcnhor", new[] { Child(scene.transform, "underButtons", Vector3.zero).gameObject });
			GameObject[] charaButtons = new GameObject[5];
			for (int i = 0; i < charaButtons.Length; i++)
			{
				charaButtons[i] = Child(scene.transform, "charaSelectBtn" + i, Vector3.zero).gameObject;
			}
			Globals.SetField(scene, "charaSelectBtn", charaButtons);

			GachaProduction production = Add<GachaProduction>(scene);
			Globals.SetField(scene, "gachaProduction", production);
			Transform cameraRoot = Child(stage, "cameraRoot", new Vector3(0f, 4f, -10f));
			Globals.SetField(production, "stageCameraRoot", cameraRoot);
			Globals.SetField(production, "stageCamera", Child(cameraRoot, "stageCamera", Vector3.zero).gameObject.AddComponent<Camera>());
			Transform[] cameraAnchors = { Child(stage, "cameraAnchor0", new Vector3(0f, 4f, -10f)), Child(stage, "cameraAnchor1", new Vector3(0f, 3f, -4f)), Child(stage, "cameraAnchor2", new Vector3(0f, 3f, -6f)) };
			foreach (Transform anchor in cameraAnchors)
			{
				anchor.localRotation = Quaternion.Euler(15f, 0f, 0f);
			}
			Globals.SetField(production, "cameraMoveAnchor", cameraAnchors);
			Globals.SetField(production, "serviceAnchor", Child(stage, "serviceAnchor", Vector3.zero));
			Globals.SetField(production, "upPower", new Vector3(0f, 3f, 0f));
			Globals.SetField(production, "rareCutinMask", new GameObject[2]);

			GachaCharacter[] charas = new GachaCharacter[5];
			GachaCharaMovePath[] paths = new GachaCharaMovePath[5];
			GameObject[] nameAnchors = new GameObject[5];
			TextMeshPro[] names = new TextMeshPro[5];
			for (int i = 0; i < charas.Length; i++)
			{
				charas[i] = GachaChara(stage, i);
				paths[i] = Child(stage, "path" + i, Vector3.zero).gameObject.AddComponent<GachaCharaMovePath>();
				Globals.SetField(paths[i], "path", new[]
				{
					Child(paths[i].transform, "p0", Vector3.zero), Child(paths[i].transform, "p1", new Vector3(1.5f, 0f, 0f)),
					Child(paths[i].transform, "p2", new Vector3(1.5f, 0f, 1.5f)), Child(paths[i].transform, "p3", new Vector3(0f, 0f, 1.5f)),
					Child(paths[i].transform, "p4", Vector3.zero),
				});
				nameAnchors[i] = Child(production.transform, "charaAnchor" + i, Vector3.zero).gameObject;
				names[i] = Child(nameAnchors[i].transform, "name", Vector3.zero).gameObject.AddComponent<TextMeshPro>();
			}
			Globals.SetField(production, "targetCharaObj", charas);
			Globals.SetField(production, "charaMovePath", paths);
			Globals.SetField(production, "charaAnchor", nameAnchors);
			Globals.SetField(production, "targetCharaNameText", names);

			GachaResult result = Add<GachaResult>(scene);
			result.gameObject.SetActive(false);
			Globals.SetField(scene, "result", result);
			Globals.SetField(result, "sceneGacha", scene);
			Transform items = Child(result.transform, "itemsAnchor", new Vector3(0f, 100f, 0f));
			Globals.SetField(result, "itemsAnchor", items);
			Globals.SetField(result, "formationObj", Child(items, "formationObj", Vector3.zero).gameObject);
			Globals.SetField(result, "itemName", Child(items, "itemName", Vector3.zero).gameObject.AddComponent<TextMeshPro>());
			TextMeshPro[] fiveNames = new TextMeshPro[5];
			for (int i = 0; i < fiveNames.Length; i++)
			{
				fiveNames[i] = Child(items, "fiveItemName" + i, new Vector3(i * 300f - 600f, 0f, 0f)).gameObject.AddComponent<TextMeshPro>();
			}
			Globals.SetField(result, "fiveItemName", fiveNames);

			BallManager balls = Add<BallManager>(scene);
			BallScript idle = Child(stage, "Ball", new Vector3(0f, 0.2f, -20f)).gameObject.AddComponent<BallScript>();
			idle.GetComponent<Rigidbody>().isKinematic = true;
			Globals.SetField(balls, "ball", idle);
		}

		/// <summary>A character: a body that does not turn, a uniformed model, and its ball, which a
		/// capsule knows by its tag.</summary>
		private static GachaCharacter GachaChara(Transform stage, int i)
		{
			GameObject go = Child(stage, "chara" + i, new Vector3(i * 2f - 4f, 0f, -3f)).gameObject;
			CapsuleCollider body = go.AddComponent<CapsuleCollider>();
			body.center = new Vector3(0f, 0.85f, 0f);
			body.radius = 0.3f;
			body.height = 1.7f;
			Rigidbody rigid = go.AddComponent<Rigidbody>();
			rigid.mass = 60f;
			rigid.constraints = RigidbodyConstraints.FreezeRotation;
			Placed.CharaUniform(go.AddComponent<CharaUniform>());
			GachaCharacter chara = go.AddComponent<GachaCharacter>();
			GameObject ball = new GameObject("ball") { tag = "Ball", layer = LayerMask.NameToLayer("Ball") };
			ball.transform.SetParent(go.transform, false);
			chara.ball = ball.AddComponent<BallScript>();
			ball.GetComponent<Rigidbody>().mass = 0.15f;
			ball.GetComponent<SphereCollider>().radius = 0.15f;
			return chara;
		}
	}
}
