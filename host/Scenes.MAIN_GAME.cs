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
			BuildMatch<CharacterScript>("Character");
		}

		/// <summary>The match scene; the tutorial builds the same with its own characters.</summary>
		private static void BuildMatch<T>(string characterPrefab) where T : CharacterScript
		{
			SetLayers();
			Resources.Register(characterPrefab, () => CharacterPrefab<T>());
			Resources.Register("ResultManager", () =>
			{
				ResultManager result = new GameObject("ResultManager").AddComponent<ResultManager>();
				Globals.SetField(result, "getPointList", new TMPro.TextMeshPro[2]);
				Globals.SetField(result, "charaNameList", new TMPro.TextMeshPro[2]);
				Globals.SetField(result, "scoreTable", ScoreTable(result));
				// The buttons name themselves; the return and rematch buttons and the winner's mark
				// show only when the result asks for them.
				Transform buttons = Child(result.transform, "btnAnchor", Vector3.zero);
				Globals.SetField(result, "btnAnchor", buttons);
				Globals.SetField(result, "titleButton", Label(buttons, "titleButton", "タイトル", true));
				Globals.SetField(result, "retryButton", Label(buttons, "retryButton", "リトライ", true));
				Globals.SetField(result, "rtnButton", Label(buttons, "rtnButton", "戻る", false));
				Globals.SetField(result, "reMatchButton", Label(buttons, "reMatchButton", "再試合", false));
				tk2dSpriteController mark = Child(result.transform, "playerMarkBig", Vector3.zero).gameObject.AddComponent<tk2dSpriteController>();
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
			scene.transform.position = Globals.UiPlane;
			// The debug panel and its parts, named by their labels, are hidden until their buttons open them.
			scene.debugSelect = Label(scene.transform, "debugSelect", "デバッグ", false);
			scene.formationSelect = Label(scene.debugSelect.transform, "formationSelect", "フォーメーション選択", false);
			scene.speedMagSelect = Label(scene.debugSelect.transform, "speedMagSelect", "スピード", false);
			scene.debugSpeedMagText = Label(scene.speedMagSelect.transform, "speedMagText", "", true).GetComponent<TMPro.TextMeshPro>();
			scene.showVirtualStick = Label(scene.debugSelect.transform, "showVirtualStick", "仮想コントローラ", false);
			scene.showVirtualStickText = Label(scene.showVirtualStick.transform, "showVirtualStickText", "", true).GetComponent<TMPro.TextMeshPro>();
			BuildField();
			ControllerManager controller = Add<ControllerManager>(scene);
			Globals.SetField(controller, "stickObj", new ControllerManager.StickObj[2]);
			// The whole screen takes touches.
			BoxCollider touchArea = Child(controller.transform, "touchArea", Vector3.zero).gameObject.AddComponent<BoxCollider>();
			touchArea.size = new Vector3(Screen.width, Screen.height, 1f);
			touchArea.enabled = false;
			Globals.SetField(controller, "touchArea", touchArea.gameObject);

			MainCharacterManager characters = Add<MainCharacterManager>(scene);
			Globals.SetField(characters, "cursor", new CharacterCursor[2]);
			Globals.SetField(characters, "passCircle", new CharacterCursor[2]);
			Globals.SetField(characters, "superGauge", new SuperGauge[2]);

			CharacterNameManager names = Add<CharacterNameManager>(scene);
			Globals.SetField(names, "characterNameList", new[]
			{
				new CharacterNameManager.CharacterNameList { characterName = new CharacterName[1] },
				new CharacterNameManager.CharacterNameList { characterName = new CharacterName[2] },
			});
			Add<MainGameManager>(scene);
			Globals.SetField(Add<GameUiManager>(scene), "playerMark", new GameObject[2]);
			Add<AudienceManager>(scene);
			Add<SchoolDataDialog>(scene);
		}

		/// <summary>The score table shows five sets.</summary>
		private static ScoreTable ScoreTable(Component parent)
		{
			ScoreTable table = Add<ScoreTable>(parent);
			Globals.SetField(table, "scorePlayerTM0", new TMPro.TextMeshPro[5]);
			Globals.SetField(table, "scorePlayerTM1", new TMPro.TextMeshPro[5]);
			Globals.SetField(table, "slashAnchorList", new GameObject[5]);
			return table;
		}

		private static T Add<T>(Component parent) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		/// <summary>A child that shows a text, shown or hidden.</summary>
		private static GameObject Label(Transform parent, string name, string text, bool active)
		{
			GameObject go = Child(parent, name, Vector3.zero).gameObject;
			go.AddComponent<TMPro.TextMeshPro>().text = text;
			go.SetActive(active);
			return go;
		}

		private static Transform Child(Transform parent, string name, Vector3 localPosition)
		{
			Transform child = new GameObject(name).transform;
			child.SetParent(parent, false);
			child.localPosition = localPosition;
			return child;
		}

		/// <summary>The layers that the game sets apart, as the project's physics settings do.</summary>
		private static void SetLayers()
		{
			int ball = LayerMask.NameToLayer("Ball");
			int chara = LayerMask.NameToLayer("Character");
			int invisible = LayerMask.NameToLayer("InvisibleChara");
			Physics.IgnoreLayerCollision(ball, LayerMask.NameToLayer("CharaIgnoreBall"));
			Physics.IgnoreLayerCollision(ball, LayerMask.NameToLayer("NetWall"));
			Physics.IgnoreLayerCollision(ball, invisible);
			Physics.IgnoreLayerCollision(chara, invisible);
			Physics.IgnoreLayerCollision(invisible, invisible);
		}

		/// <summary>The court with its lines, net, anchors and floor, the camera and the ball.</summary>
		private static void BuildField(System.Type ballType = null)
		{
			FieldManager field = new GameObject("FieldManager").AddComponent<FieldManager>();
			Transform root = field.transform;
			Transform objAnchor = Child(root, "objAnchor", Vector3.zero);
			Globals.SetField(field, "objAnchor", objAnchor);

			GameObject floor = Child(root, "floorCollider", new Vector3(0f, -0.5f, 0f)).gameObject;
			floor.tag = "Field";
			floor.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 80f);
			GameObject net = Child(root, "net", new Vector3(0f, NetTop * 0.5f, 0f)).gameObject;
			// The net is a sheet: its top is an edge that a ball rolls off, to one side.
			net.AddComponent<BoxCollider>().size = new Vector3(CourtHalfWidth * 2f + 1f, NetTop, 0f);
			GameObject netWall = Child(root, "netWall", new Vector3(0f, 3f, 0f)).gameObject;
			netWall.layer = LayerMask.NameToLayer("NetWall");
			netWall.AddComponent<BoxCollider>().size = new Vector3(CourtHalfWidth * 2f + 4f, 6f, 0.1f);
			Globals.SetField(field, "netWall", netWall);

			object data = new FieldManager.FieldData
			{
				net = net,
				fieldAnchor = Child(root, "fieldAnchor", Vector3.zero),
				frontLeft = Child(root, "frontLeft", new Vector3(-CourtHalfWidth, 0f, -CourtHalfLength)),
				backRight = Child(root, "backRight", new Vector3(CourtHalfWidth, 0f, CourtHalfLength)),
				netTopAnchor = Child(root, "netTop", new Vector3(0f, NetTop, 0f)),
				antennaAnchor = Child(root, "antenna", new Vector3(CourtHalfWidth, NetTop, 0f)),
			};
			Globals.SetField(data, "centerCircle", Child(root, "centerCircle", Vector3.zero));
			Globals.SetField(field, "fieldData", data);

			FieldManager.AnchorList[] anchors = new FieldManager.AnchorList[2];
			for (int team = 0; team < 2; team++)
			{
				Transform teamAnchor = Child(root, "team" + team, new Vector3(0f, 0f, team == 0 ? -CourtHalfLength : CourtHalfLength));
				teamAnchor.localRotation = Quaternion.Euler(0f, team * 180f, 0f);
				anchors[team].teamAnchor = teamAnchor;
				anchors[team].formationAnchor = new Transform[6];
				for (int i = 0; i < 6; i++)
				{
					anchors[team].formationAnchor[i] = Child(teamAnchor, "formation" + i, Vector3.zero);
				}
				anchors[team].serveAnchor = Child(teamAnchor, "serve", new Vector3(3f, 0f, -1f));
				anchors[team].benchAnchor = Child(teamAnchor, "bench", Vector3.zero);
				anchors[team].attackLineAnchor = Child(teamAnchor, "attackLine", new Vector3(0f, 0f, CourtHalfLength - 3f));
			}
			Globals.SetField(field, "anchorList", anchors);

			Transform rotation = Child(root, "cameraRotation", Vector3.zero);
			Transform cameraRoot = Child(rotation, "cameraRoot", Vector3.zero);
			Camera camera = Child(cameraRoot, "camera", Vector3.zero).gameObject.AddComponent<Camera>();
			camera.fieldOfView = 40f;
			Globals.SetField(field, "cameradData", new FieldManager.CameradData { camera = camera, rotationAnchor = rotation, root = cameraRoot });

			Transform desk = Child(root, "desk", new Vector3(0f, -0.5f, 0f));
			desk.localRotation = Quaternion.Euler(0f, 90f, 0f);
			desk.gameObject.AddComponent<MeshRenderer>();
			BoxCollider deskBox = desk.gameObject.AddComponent<BoxCollider>();
			deskBox.size = new Vector3(40f, 1f, 30f);
			deskBox.enabled = false;
			Globals.SetField(field, "desk", deskBox);

			GameObject ballObject = new GameObject("Ball") { tag = "Ball", layer = LayerMask.NameToLayer("Ball") };
			ballObject.transform.SetParent(objAnchor, false);
			BallScript ball = (BallScript)ballObject.AddComponent(ballType ?? typeof(BallScript));
			ballObject.GetComponent<Rigidbody>().mass = 0.15f;
			ballObject.GetComponent<SphereCollider>().radius = 0.2f;
			BallManager balls = Add<BallManager>(field);
			Globals.SetField(balls, "ball", ball);
			Globals.SetField(balls, "dropPrediPosMark", new tk2dSpriteController[2]);
		}

		/// <summary>A player: a heavy body turning about y only, and a capsule on its obj child.</summary>
		private static GameObject CharacterPrefab<T>() where T : CharacterScript
		{
			GameObject go = new GameObject("Character") { tag = "Character" };
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.mass = 100f;
			body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			Transform obj = Child(go.transform, "obj", Vector3.zero);
			obj.gameObject.tag = "Character";
			CapsuleCollider capsule = obj.gameObject.AddComponent<CapsuleCollider>();
			capsule.center = new Vector3(0f, 0.85f, 0f);
			capsule.radius = 0.3f;
			capsule.height = 1.7f;
			T chara = go.AddComponent<T>();
			Globals.SetField(chara, "obj", obj);
			Globals.SetField(chara, "bodyParts", new CharacterScript.BodyParts
			{
				bodyAnchor = Child(obj, "body", Vector3.zero).gameObject,
				rendererList = new MeshRenderer[9],
				filterList = new MeshFilter[9],
			});
			return go;
		}
	}
}
