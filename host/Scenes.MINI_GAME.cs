/*
 * Builds the mini game on the match court from BuildField. The ball is parked kinematic at the
 * setter's feet, and the two characters are built from CharacterPrefab under a
 * MiniGameCharacterController. A target board with nine scoring panels stands in the far half.
 * Scene_MiniGame receives the camera, three camera anchors, the time dialog, the target, the
 * result and the controller. Result and dialog objects sit on the UI plane.
 */
using TMPro;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The mini game on the match court: the setter by the net, the spiker behind, the ball on
		/// the floor at the setter's feet, nine point panels standing in the far half in front of
		/// the target board, the camera anchors; the dialogs, the touch area and the result (texts
		/// inside them) on the UI plane.
		/// </summary>
		public static void MINI_GAME()
		{
			(Camera camera, MiniGameBall ball) = BuildField<MiniGameBall>();
			// y 0.2 equals the ball radius, so the ball rests on the floor top at y 0.
			ball.transform.position = new Vector3(0.8f, 0.2f, -1.2f);
			// Kinematic, the ball stays put and is ignored by BallScript's checks until play
			// releases it.
			ball.GetComponent<Rigidbody>().isKinematic = true;

			Scene_MiniGame scene = new GameObject("MiniGame").AddComponent<Scene_MiniGame>();
			scene.transform.position = Globals.UiPlane;
			ControllerManager controls = new GameObject("ControllerManager").AddComponent<ControllerManager>();
			controls.transform.position = Globals.UiPlane;
			Controls(controls);
			// The MainCharacterManager gets one cursor slot.
			Globals.SetField(new GameObject("MainCharacterManager").AddComponent<MainCharacterManager>(), "cursor", new CharacterCursor[1]);

			MiniGameCharacterController controller = new GameObject("MiniGameCharacterController").AddComponent<MiniGameCharacterController>();
			// Setter near the net at (1.2, 0, -0.8) and spiker behind at z -3.5, both on the z < 0
			// side facing the target.
			controller.setter = MiniGameChara(controller, "setter", new Vector3(1.2f, 0f, -0.8f));
			controller.spiker = MiniGameChara(controller, "spiker", new Vector3(0f, 0f, -3.5f));

			MiniGameTarget target = new GameObject("MiniGameTarget").AddComponent<MiniGameTarget>();
			target.tag = "MiniGameTarget";
			target.transform.position = new Vector3(0f, 0f, 7f);
			BoxCollider board = target.gameObject.AddComponent<BoxCollider>();
			// The board spans x -3 to 3 and y 0 to 3, and its face lies 0.4 to 0.6 behind the
			// panels at z 7.
			board.center = new Vector3(0f, 1.5f, 0.5f);
			board.size = new Vector3(6f, 3f, 0.2f);
			MiniGamePanel[] panels = new MiniGamePanel[9];
			int[] points = { 100, 200, 100, 200, 300, 200, 100, 200, 100 };
			for (int i = 0; i < panels.Length; i++)
			{
				// Column i%3-1 gives x -1.2, 0, 1.2, and row i/3 gives y 0.5, 1.7, 2.9; panel 4 is
				// the centre at (0, 1.7).
				panels[i] = Globals.Child<MiniGamePanel>(target, "panel" + i, new Vector3((i % 3 - 1) * 1.2f, 0.5f + i / 3 * 1.2f, 0f));
				// 1.1-wide panels on a 1.2 pitch leave 0.1 gaps between them.
				panels[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(1.1f, 1.1f, 0.1f);
				// Kinematic bodies let the panels register hits without being pushed.
				panels[i].gameObject.AddComponent<Rigidbody>().isKinematic = true;
				Globals.SetField(panels[i], "point", points[i]);
			}
			Globals.SetField(target, "panels", panels);

			MiniGameResult result = new GameObject("MiniGameResult").AddComponent<MiniGameResult>();
			result.transform.position = Globals.UiPlane;
			Transform resultObj = Globals.Child<Transform>(result, "resultObj");
			Globals.SetField(result, "resultObj", resultObj.gameObject);
			Globals.SetField(result, "scoreText", Globals.Child<TextMeshPro>(resultObj, "scoreText"));
			Globals.SetField(result, "pointText", Globals.Child<TextMeshPro>(resultObj, "pointText"));
			Globals.SetField(result, "scene_MiniGame", scene);

			Transform timeCheck = Globals.Child<Transform>(scene, "timeCheckDialog");
			Globals.SetField(scene, "timeCheckDialog", timeCheck.gameObject);
			Globals.SetField(scene, "timeText", Globals.Child<TextMeshPro>(timeCheck, "timeText"));
			// cameraRoot is the camera's parent from BuildField.
			Globals.SetField(scene, "cameraRoot", camera.transform.parent);
			Globals.SetField(scene, "mainCamera", camera);
			// Each anchor is a position with a downward pitch: start high and far back at 35°,
			// kickCheck low at 15°, shoot close at 20°.
			Globals.SetField(scene, "cameraMoveAnchor", new[]
			{
				CameraAnchor(scene, "start", new Vector3(0f, 12f, -14f), 35f),
				CameraAnchor(scene, "kickCheck", new Vector3(0f, 4f, -9f), 15f),
				CameraAnchor(scene, "shoot", new Vector3(0f, 5f, -4f), 20f),
			});
			Globals.SetField(scene, "targetObj", target);
			Globals.SetField(scene, "miniGameResult", result);
			Globals.SetField(scene, "miniGameCharacterController", controller);
		}

		private static MiniGameCharacter MiniGameChara(Component parent, string name, Vector3 position)
		{
			GameObject go = CharacterPrefab<MiniGameCharacter>();
			go.name = name;
			// Parenting keeps local values, then the world position is set directly.
			go.transform.SetParent(parent.transform, false);
			go.transform.position = position;
			return go.GetComponent<MiniGameCharacter>();
		}

		private static Transform CameraAnchor(Component parent, string name, Vector3 position, float pitch)
		{
			Transform anchor = Globals.Child<Transform>(parent, name, position);
			anchor.localRotation = Quaternion.Euler(pitch, 0f, 0f);
			return anchor;
		}
	}
}
