/*
 * Builds the match scene in code. BuildMatch registers factories for the character, result and
 * pause prefabs. It then creates the Scene_MainGame root with its debug labels, the court from
 * BuildField, the touch controls and the managers as its children. BuildField lays the court out
 * in metres around the origin from the three constants and fills FieldManager with its anchors,
 * camera and ball. It returns the camera and ball so other builders can place them. Many manager
 * arrays are only sized here, so their entries start null.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		// The court: 9 wide and 18 long, its centre under the net at the origin, the floor at y 0.
		private const float CourtHalfWidth = 4.5f;
		private const float CourtHalfLength = 9f;
		private const float NetTop = 1.8f;

		/// <summary>The match: the court, the ball and the managers that Scene_MainGame starts.</summary>
		public static void MAIN_GAME()
		{
			// The plain CharacterScript goes with the "Character" prefab name; TUTORIAL passes its
			// own character type and name through the same path.
			BuildMatch<CharacterScript>("Character");
		}

		/// <summary>The match scene; the tutorial builds the same with its own characters.</summary>
		private static void BuildMatch<T>(string characterPrefab) where T : CharacterScript
		{
			// The lambda is only stored here; no character object exists until the registered
			// factory is invoked.
			Resources.Register(characterPrefab, () => CharacterPrefab<T>());
			Resources.Register("ResultManager", () =>
			{
				ResultManager result = new GameObject("ResultManager").AddComponent<ResultManager>();
				// Two-slot arrays whose entries stay null until filled elsewhere.
				Globals.SetField(result, "getPointList", new TMPro.TextMeshPro[2]);
				Globals.SetField(result, "charaNameList", new TMPro.TextMeshPro[2]);
				Globals.SetField(result, "scoreTable", ScoreTable(result));
				// The buttons name themselves; the return and rematch buttons and the winner's mark
				// show only when the result asks for them.
				Transform buttons = Globals.Child<Transform>(result, "btnAnchor");
				// Label creates each button as a child of this anchor, so moving btnAnchor moves
				// all four.
				Globals.SetField(result, "btnAnchor", buttons);
				Globals.SetField(result, "titleButton", Label(buttons, "titleButton", "タイトル", true));
				Globals.SetField(result, "retryButton", Label(buttons, "retryButton", "リトライ", true));
				Globals.SetField(result, "rtnButton", Label(buttons, "rtnButton", "戻る", false));
				Globals.SetField(result, "reMatchButton", Label(buttons, "reMatchButton", "再試合", false));
				tk2dSpriteController mark = Globals.Child<tk2dSpriteController>(result, "playerMarkBig");
				// The big mark starts with the "result_player0" texture and stays hidden until
				// shown.
				mark.TextureName = "result_player0";
				mark.gameObject.SetActive(false);
				Globals.SetField(result, "playerMarkBig", mark);
				return result.gameObject;
			});
			Resources.Register("PauseManager", () =>
			{
				PauseManager pause = new GameObject("PauseManager").AddComponent<PauseManager>();
				Globals.SetField(pause, "scoreTable", ScoreTable(pause));
				return pause.gameObject;
			});

			Scene_MainGame scene = new GameObject("MainGame").AddComponent<Scene_MainGame>();
			// The scene root sits on the UI plane, and the labels created under it below take that
			// offset.
			scene.transform.position = Globals.UiPlane;
			// The debug panel and its parts, named by their labels, are hidden until their buttons open them.
			scene.debugSelect = Label(scene.transform, "debugSelect", "デバッグ", false);
			scene.formationSelect = Label(scene.debugSelect.transform, "formationSelect", "フォーメーション選択", false);
			scene.speedMagSelect = Label(scene.debugSelect.transform, "speedMagSelect", "スピード", false);
			// This text is active, but its parent speedMagSelect and the debug panel above it are
			// hidden, so it cannot be seen until those are opened.
			scene.debugSpeedMagText = Label(scene.speedMagSelect.transform, "speedMagText", "", true).GetComponent<TMPro.TextMeshPro>();
			scene.showVirtualStick = Label(scene.debugSelect.transform, "showVirtualStick", "仮想コントローラ", false);
			scene.showVirtualStickText = Label(scene.showVirtualStick.transform, "showVirtualStickText", "", true).GetComponent<TMPro.TextMeshPro>();
			// The returned camera and ball are discarded here; FieldManager and BallManager
			// already hold them.
			BuildField<BallScript>();
			// The ControllerManager is created under the scene and then given its sticks and touch
			// area.
			Controls(Globals.Child<ControllerManager>(scene));

			MainCharacterManager characters = Globals.Child<MainCharacterManager>(scene);
			// Cursor, pass circle and gauge arrays each get two null slots.
			Globals.SetField(characters, "cursor", new CharacterCursor[2]);
			Globals.SetField(characters, "passCircle", new CharacterCursor[2]);
			Globals.SetField(characters, "superGauge", new SuperGauge[2]);

			CharacterNameManager names = Globals.Child<CharacterNameManager>(scene);
			// The first list has one name slot and the second has two.
			Globals.SetField(names, "characterNameList", new[]
			{
				new CharacterNameManager.CharacterNameList { characterName = new CharacterName[1] },
				new CharacterNameManager.CharacterNameList { characterName = new CharacterName[2] },
			});
			// Only created under the scene; nothing is set on the MainGameManager here.
			Globals.Child<MainGameManager>(scene);
			Globals.SetField(Globals.Child<GameUiManager>(scene), "playerMark", new GameObject[2]);
			Globals.Child<AudienceManager>(scene);
			Globals.Child<SchoolDataDialog>(scene);
		}

		/// <summary>The score table shows five sets.</summary>
		private static ScoreTable ScoreTable(Component parent)
		{
			ScoreTable table = Globals.Child<ScoreTable>(parent);
			// Five slots per player and five slash anchors, one for each set.
			Globals.SetField(table, "scorePlayerTM0", new TMPro.TextMeshPro[5]);
			Globals.SetField(table, "scorePlayerTM1", new TMPro.TextMeshPro[5]);
			Globals.SetField(table, "slashAnchorList", new GameObject[5]);
			return table;
		}

		/// <summary>Two sticks; the whole screen takes touches.</summary>
		private static void Controls(ControllerManager controller)
		{
			Globals.SetField(controller, "stickObj", new ControllerManager.StickObj[2]);
			BoxCollider touchArea = Globals.Child<BoxCollider>(controller, "touchArea");
			// The size is in screen pixels taken when the scene is built, so a later resolution
			// change does not resize it; the collider starts disabled.
			touchArea.size = new Vector3(Screen.width, Screen.height, 1f);
			touchArea.enabled = false;
			Globals.SetField(controller, "touchArea", touchArea.gameObject);
		}

		/// <summary>A child that shows a text, shown or hidden.</summary>
		private static GameObject Label(Transform parent, string name, string text, bool active)
		{
			TMPro.TextMeshPro label = Globals.Child<TMPro.TextMeshPro>(parent, name);
			label.text = text;
			label.gameObject.SetActive(active);
			return label.gameObject;
		}

		/// <summary>The court with its lines, net, anchors and floor, the camera and the ball.</summary>
		private static (Camera, T) BuildField<T>() where T : BallScript
		{
			FieldManager field = new GameObject("FieldManager").AddComponent<FieldManager>();
			Transform root = field.transform;
			Transform objAnchor = Globals.Child<Transform>(root, "objAnchor");
			Globals.SetField(field, "objAnchor", objAnchor);

			// A box 1 high centred at y -0.5 has its top face at y 0, the court floor; the "Field"
			// tag is what BallScript.OnCollisionEnter checks for.
			BoxCollider floor = Globals.Child<BoxCollider>(root, "floorCollider", new Vector3(0f, -0.5f, 0f));
			floor.tag = "Field";
			floor.size = new Vector3(60f, 1f, 80f);
			BoxCollider net = Globals.Child<BoxCollider>(root, "net", new Vector3(0f, NetTop * 0.5f, 0f));
			// The net is a sheet: its top is an edge that a ball rolls off, to one side.
			net.size = new Vector3(CourtHalfWidth * 2f + 1f, NetTop, 0f);
			GameObject netWall = Globals.Child<Transform>(root, "netWall", new Vector3(0f, 3f, 0f)).gameObject;
			netWall.layer = LayerMask.NameToLayer("NetWall");
			// 4.5*2+4 = 13 wide and 6 high, centred at y 3 so it spans y 0 to 6, on the "NetWall"
			// layer.
			netWall.AddComponent<BoxCollider>().size = new Vector3(CourtHalfWidth * 2f + 4f, 6f, 0.1f);
			Globals.SetField(field, "netWall", netWall);

			// Held as object so the later SetField on centerCircle writes into the same instance
			// that is then stored on the FieldManager.
			object data = new FieldManager.FieldData
			{
				net = net.gameObject,
				fieldAnchor = Globals.Child<Transform>(root, "fieldAnchor"),
				frontLeft = Globals.Child<Transform>(root, "frontLeft", new Vector3(-CourtHalfWidth, 0f, -CourtHalfLength)),
				backRight = Globals.Child<Transform>(root, "backRight", new Vector3(CourtHalfWidth, 0f, CourtHalfLength)),
				netTopAnchor = Globals.Child<Transform>(root, "netTop", new Vector3(0f, NetTop, 0f)),
				antennaAnchor = Globals.Child<Transform>(root, "antenna", new Vector3(CourtHalfWidth, NetTop, 0f)),
			};
			Globals.SetField(data, "centerCircle", Globals.Child<Transform>(root, "centerCircle"));
			Globals.SetField(field, "fieldData", data);

			FieldManager.AnchorList[] anchors = new FieldManager.AnchorList[2];
			for (int team = 0; team < 2; team++)
			{
				// Team 0 stands on the baseline at z -9 and team 1 at z +9. The 180° turn for team
				// 1 makes the local +z of both point toward the net, so the same local offsets
				// below mirror across it.
				Transform teamAnchor = Globals.Child<Transform>(root, "team" + team, new Vector3(0f, 0f, team == 0 ? -CourtHalfLength : CourtHalfLength));
				teamAnchor.localRotation = Quaternion.Euler(0f, team * 180f, 0f);
				anchors[team].teamAnchor = teamAnchor;
				// Six formation anchors are created at the team anchor's origin.
				anchors[team].formationAnchor = new Transform[6];
				for (int i = 0; i < 6; i++)
				{
					anchors[team].formationAnchor[i] = Globals.Child<Transform>(teamAnchor, "formation" + i);
				}
				// Local (3, 0, -1) puts team 0's server at world (3, 0, -10) and team 1's at (-3,
				// 0, 10), 1 m behind each baseline.
				anchors[team].serveAnchor = Globals.Child<Transform>(teamAnchor, "serve", new Vector3(3f, 0f, -1f));
				anchors[team].benchAnchor = Globals.Child<Transform>(teamAnchor, "bench");
				// Local z 9-3 = 6 gives world z -3 for team 0 and +3 for team 1, 3 m from the net.
				anchors[team].attackLineAnchor = Globals.Child<Transform>(teamAnchor, "attackLine", new Vector3(0f, 0f, CourtHalfLength - 3f));
			}
			Globals.SetField(field, "anchorList", anchors);

			// The hierarchy is rotation, then cameraRoot, then camera, and CameradData keeps all
			// three.
			Transform rotation = Globals.Child<Transform>(root, "cameraRotation");
			Transform cameraRoot = Globals.Child<Transform>(rotation, "cameraRoot");
			Camera camera = Globals.Child<Camera>(cameraRoot, "camera");
			camera.fieldOfView = 40f;
			Globals.SetField(field, "cameradData", new FieldManager.CameradData { camera = camera, rotationAnchor = rotation, root = cameraRoot });

			MeshRenderer desk = Globals.Child<MeshRenderer>(root, "desk", new Vector3(0f, -0.5f, 0f));
			desk.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
			// The 40 by 1 by 30 desk collider starts disabled.
			BoxCollider deskBox = desk.gameObject.AddComponent<BoxCollider>();
			deskBox.size = new Vector3(40f, 1f, 30f);
			deskBox.enabled = false;
			Globals.SetField(field, "desk", deskBox);

			// The ball goes under objAnchor, the same parent FieldManager holds.
			T ball = Globals.Child<T>(objAnchor, "Ball");
			ball.tag = "Ball";
			ball.gameObject.layer = LayerMask.NameToLayer("Ball");
			// BallScript's RequireComponent brings a Rigidbody and a SphereCollider with it, so
			// these lookups find them.
			ball.GetComponent<Rigidbody>().mass = 0.15f;
			// At unit scale BallSize() returns this 0.2.
			ball.GetComponent<SphereCollider>().radius = 0.2f;
			BallManager balls = Globals.Child<BallManager>(field);
			Globals.SetField(balls, "ball", ball);
			Globals.SetField(balls, "dropPrediPosMark", new tk2dSpriteController[2]);
			return (camera, ball);
		}

		/// <summary>A player: a heavy body turning about y only, and a capsule on its obj child.</summary>
		private static GameObject CharacterPrefab<T>() where T : CharacterScript
		{
			GameObject go = new GameObject("Character") { tag = "Character" };
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.mass = 100f;
			// Only x and z rotation are frozen, so the body can turn about y alone; mass 100
			// against the ball's 0.15 lets contacts barely move it.
			body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			Transform obj = Globals.Child<Transform>(go.transform, "obj");
			// Both the root and its obj child carry the "Character" tag, since the capsule
			// collider lives on obj.
			obj.gameObject.tag = "Character";
			CapsuleCollider capsule = obj.gameObject.AddComponent<CapsuleCollider>();
			// A centre of 0.85 with height 1.7 spans the capsule from obj's origin up to 1.7.
			capsule.center = new Vector3(0f, 0.85f, 0f);
			capsule.radius = 0.3f;
			capsule.height = 1.7f;
			T chara = go.AddComponent<T>();
			Globals.SetField(chara, "obj", obj);
			// Nine renderer and nine filter slots start null; the body anchor is the "body" child
			// of obj.
			Globals.SetField(chara, "bodyParts", new CharacterScript.BodyParts
			{
				bodyAnchor = Globals.Child<Transform>(obj, "body").gameObject,
				rendererList = new MeshRenderer[9],
				filterList = new MeshFilter[9],
			});
			return go;
		}
	}
}
