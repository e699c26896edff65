/*
 * Sets up and runs a net-court scene. Init picks a stage area, or a random one if none is saved,
 * places the camera, applies stage materials and spawns the stage object. It then lays out each
 * team's formation and bench anchors from the court size measured off the corner anchors.
 * UpdateMethod, called each frame, picks a camera target and speed from the main game state and
 * passes them to MoveCamera, which eases pitch, depth offset and position and clamps the view to
 * the show area. The check, convert and get helpers answer court questions in world space or in
 * each team's anchor-local space, all scaled by the HalfCourtSize stored during Init.
 * ReverseField, StartCameraReverseAnimation and ShowHideObjectBySetNo turn the scene between sets.
 */
using System.Collections;
using UnityEngine;

public class FieldManager : SingletonCustom<FieldManager>
{
    /// <summary>
    /// Camera tuning. The arrays offsetZ, rot and approachDistanceMulti are indexed by MoveCamera's
    /// _offsetNo: index 0 is the resting view and index 1 the serve and rally view. Arrays are
    /// references, so InitCamera rewrites their contents in place in multi mode.
    /// </summary>
    public struct CameraWorkData
    {
        public Vector3 defLocalPos;
        public float multiOffsetY;
        public float[] offsetZ;
        public float[] rot;
        public float moveSpeed;
        public float moveSpeedWhenSetPlay;
        public Vector3 gameShowSize;
        public Vector3 gameShowSizeMulti;
        public float approachDistance;
        public float[] approachDistanceMulti;
        public CameraWorkData(Vector3 _defLocalPos, float _multiOffsetY, float[] _offsetZ, float[] _rot, float _moveSpeed, float _moveSpeedWhenSetPlay,
            Vector3 _gameShowSize, Vector3 _gameShowSizeMulti, float _approachDistance, float[] _approachDistanceMulti)
        {
            defLocalPos = _defLocalPos;
            multiOffsetY = _multiOffsetY;
            offsetZ = _offsetZ;
            rot = _rot;
            moveSpeed = _moveSpeed;
            moveSpeedWhenSetPlay = _moveSpeedWhenSetPlay;
            gameShowSize = _gameShowSize;
            gameShowSizeMulti = _gameShowSizeMulti;
            approachDistance = _approachDistance;
            approachDistanceMulti = _approachDistanceMulti;
        }
    }
    /// <summary>
    /// Court reference transforms set in the Inspector. frontLeft is used as the lowest-x, lowest-z
    /// corner and backRight as the highest, and the center circle's z splits the two teams' sides.
    /// </summary>
    [System.Serializable]
    public struct FieldData
    {
        [Header("ネット")]
        public GameObject net;
        [Header("フィールドアンカー")]
        public Transform fieldAnchor;
        [Header("右手前")]
        public Transform frontLeft;
        [Header("左奥")]
        public Transform backRight;
        [Header("ネット上部")]
        public Transform netTopAnchor;
        [Header("センターサークル")] [SerializeField]
        private Transform centerCircle;
        [Header("アンテナアンカー")]
        public Transform antennaAnchor;

        public Transform CenterCircle
        {
            get => centerCircle;
        }

        /// <summary>
        /// Not serialized, so it stays zero until InitStage calls SetHalfCourtSize; every helper
        /// that scales by HalfCourtSize needs Init to have run. Example: frontLeft at x -4.5, z -9,
        /// backRight at x 4.5 and center at z 0 give x 9, the full width, and z 9, one side's
        /// depth.
        /// </summary>
        private Vector3 halfCourtSize;
        public Vector3 HalfCourtSize {
            get => halfCourtSize;
        }
        
        /// <summary>
        /// Only x and z are set; y stays 0. FieldData is a struct, so calling this on the copy
        /// returned by GetFieldData would not change the stored value; InitStage calls it on the
        /// field itself.
        /// </summary>
        public void SetHalfCourtSize(float _x, float _z)
        {
            halfCourtSize.x = _x;
            halfCourtSize.z = _z;
        }
        
        public Vector3 GetCenterPos()
        {
            return centerCircle.transform.position;
        }

        public Vector3 GetNetTopPos()
        {
            return netTopAnchor.transform.position;
        }
    }
    /// <summary>
    /// One entry per team, indexed by team number in every getter below. formationAnchor needs at
    /// least six transforms because InitFormationAnchor fills six players.
    /// </summary>
    [System.Serializable]
    public struct AnchorList
    {
        [Header("フォーメーション")]
        public Transform[] formationAnchor;
        [Header("サーブ")]
        public Transform serveAnchor;
        [Header("ベンチ")]
        public Transform benchAnchor;
        [Header("チームアンカー")]
        public Transform teamAnchor;
        [Header("アタックライン")]
        public Transform attackLineAnchor;
        [Header("入口アンカー")]
        public Transform enterAnchor;
        [Header("出口アンカー")]
        public Transform exitAnchor;
    }
    /// <summary>
    /// Camera runtime state. defPos is the camera's local position after InitCamera, and offsetPos
    /// is scratch space reused by the move-limit checks. viewSize is the visible width (x) and
    /// depth (y) at the camera's height, recomputed whenever pitch or height may have changed.
    /// </summary>
    [System.Serializable]
    public struct CameradData
    {
        public Camera camera;
        public Transform rotationAnchor;
        public Transform root;
        public Vector3 movePos;
        public Vector3 defPos;
        public Vector3 offsetPos;
        public Vector3 viewSize;
        public float fieldOfViewHalf;
    }

    public enum DirType
    {
        LEFT,
        RIGHT,
        FRONT,
        BACK,
    }

    [SerializeField, Header("オブジェクトアンカー")]
    private Transform objAnchor;
    [SerializeField, Header("背景アンカー")]
    private Transform backgroundAnchor;

    [SerializeField, Header("コートのライン壁")]
    private GameObject courtLineWall;
    [SerializeField, Header("ネット壁")]
    private GameObject netWall;

    [SerializeField, Header("フィールド情報")]
    private FieldData fieldData;
    [SerializeField, Header("アンカーリスト")]
    private AnchorList[] anchorList;

    [SerializeField, Header("プレイヤー守備時のカメラターゲット")]
    private Transform playerDefenseCameraTarget;
    /// <summary>
    /// Current eased depth factor. MoveCamera pulls the camera back along z by viewSize.y times
    /// this value, easing it toward cameraWorkData.offsetZ for the active index.
    /// </summary>
    private float cameraOffsetZ;
    [SerializeField, Header("カメラデータ")]
    private CameradData cameradData;

    /// <summary>
    /// With these values, single play rests at pitch 70 and rallies at pitch 40 with a 0.7 depth
    /// factor. Multi mode replaces both pitches with 90 and both depth factors with 0 in
    /// InitCamera. moveSpeed 0.2 is the base rally easing rate; moveSpeedWhenSetPlay 3 is the rate
    /// for resting and serve views.
    /// </summary>
    CameraWorkData cameraWorkData = new CameraWorkData
    (
        new Vector3(0, 29.0f, -11.5f), 6.0f, new float[] { 0.0f, 0.7f}, new float[] { 70, 40 }, 0.2f, 3.0f, new Vector3(22, 0, 30), new Vector3(22, 0, 30), 11.0f, new float[] { 7.5f, 8.5f }
    );
    /// <summary>
    /// フィールドの各フォーメーションNoを格納
    /// </summary>
    int[] formationNo = new int[2];

    [SerializeField, Header("机")]
    private BoxCollider desk;
    [SerializeField, Header("ライト")]
    private Light fieldLight;
    [SerializeField, Header("フィールド")]
    private MeshRenderer field;
    [SerializeField, Header("床")]
    private MeshRenderer floor;

    /// <summary>
    /// Stage object spawned in InitStage; ReverseField and ShowHideObjectBySetNo use it, so they
    /// need Init first.
    /// </summary>
    private StageData fieldObj;

    public GameObject NetWall { get => netWall; }
    public int[] FormationNo
    {
        get => formationNo;
    }

    /// <summary>
    /// Stage area index from save data, or a random index when the saved value is -1. It selects
    /// the materials, the stage prefab and the bench positions.
    /// </summary>
    private int areaNo;
    public int AreaNo { get => areaNo; }

    /// <summary>
    /// プレイヤー守備時のz座標オフセット
    /// </summary>
    float CAMERA_DEFENCE_OFFSET_Z = -16;
    /// <summary>
    /// プレイヤー守備時のy座標オフセット
    /// </summary>
    float CAMERA_DEFENCE_OFFSET_Y = -12.5f;
    /// <summary>
    /// cameraの角度を更新してよいタイミング
    /// </summary>
    float cameraChangeInterval;

    /// <summary>
    /// コートの左右反転(コート面反転アニメーションを再生した場合true)
    /// </summary>
    bool isReverseField = false;

    /// <summary>
    /// 大会用初期化
    /// </summary>
    public void Init()
    {
        
        // Order matters. areaNo must be set before InitStage reads stage data, and InitStage must
        // measure HalfCourtSize before InitFormationAnchor and GetBenchPos scale by it.
        areaNo = GameSaveData.GetSelectArea(GameSaveData.MainGameMode.NONE);
        // Random.Range with ints excludes the upper bound, so the pick is an index from 0 to the
        // stage count minus one.
        if(areaNo == -1) { areaNo = UnityEngine.Random.Range(0, SingletonCustom<StageListManager>.Instance.GetStageNum()); }
        InitCamera();
        InitStage();
        InitFormationAnchor();
    }

    private void InitCamera()
    {
        // Multi mode looks straight down: both pitches become 90, the depth factors become 0 and
        // the root is raised by multiOffsetY, e.g. 29 + 6 = 35 with z 0. Single mode tilts to
        // rot[0] (70) and sets the root at y 29, z -11.5.
        if (IsMulti())
        {
            for(int i = 0; i < cameraWorkData.offsetZ.Length; ++i)
            {
                cameraWorkData.offsetZ[i] = 0;
            }

            cameraWorkData.gameShowSize = cameraWorkData.gameShowSizeMulti;

            for(int i = 0; i < cameraWorkData.rot.Length; ++i)
            {
                cameraWorkData.rot[i] = 90.0f;
            }
            cameradData.camera.transform.SetLocalEulerAnglesX(90.0f);
            cameradData.root.transform.SetLocalPosition(cameraWorkData.defLocalPos.x, cameraWorkData.defLocalPos.y + cameraWorkData.multiOffsetY, 0);
        }
        else
        {
            cameradData.camera.transform.SetLocalEulerAnglesX(cameraWorkData.rot[0]);
            cameradData.root.transform.SetLocalPosition(0, cameraWorkData.defLocalPos.y, cameraWorkData.defLocalPos.z);
        }

        cameradData.fieldOfViewHalf = cameradData.camera.fieldOfView * 0.5f;
        // Stores the camera's own local position after the pitch change; idle states ease back to
        // this value.
        cameradData.defPos = cameradData.camera.transform.localPosition;

        cameradData.viewSize = CalcManager.CalcCameraViewSize(
            cameradData.camera.fieldOfView,
            cameradData.camera.aspect,
            GetCameraHeight());

        // Applies the initial depth pull-back. offsetZ[0] is 0 in both modes, so the shift is zero
        // here; a nonzero value would move the camera back by that fraction of the visible depth.
        CalcManager.mCalcVector3 = cameradData.defPos;
        cameraOffsetZ = cameraWorkData.offsetZ[0];
        CalcManager.mCalcVector3.z -= cameradData.viewSize.y * cameraOffsetZ;
        cameradData.camera.transform.localPosition = CalcManager.mCalcVector3;
    }

    private void InitStage()
    {
        // Measured from world positions, so the court anchors must already be in place. The x span
        // runs between the two corners, while the z span runs only from the front corner to the
        // center circle.
        fieldData.SetHalfCourtSize
        (
            fieldData.backRight.position.x - fieldData.frontLeft.position.x,
            fieldData.CenterCircle.position.z - fieldData.frontLeft.position.z
        );

        /// フィールドと床
        field.material = SingletonCustom<StageListManager>.Instance.GetStageData(areaNo).fieldMaterial;
        floor.material = SingletonCustom<StageListManager>.Instance.GetStageData(areaNo).floorMaterial;
        /// 机の色
        desk.GetComponent<MeshRenderer>().material = SingletonCustom<StageListManager>.Instance.GetStageData( areaNo).GetDeskMaterial();

        /// ステージオブジェクトの生成
        fieldObj = SingletonCustom<StageListManager>.Instance.InstantiateObj<GameObject>(areaNo, fieldData.fieldAnchor.transform.position, Quaternion.identity).GetComponent<StageData>();
        // Parenting after instantiation keeps the world position given above; ReverseField then
        // turns the object by local yaw relative to this anchor.
        fieldObj.transform.parent = fieldData.fieldAnchor.transform;
        /// ボールのマテリアル入れる
        CAC.BM.GetBall().SetMesh(SingletonCustom<BallListManager>.Instance.GetBallMesh(GameSaveData.GetSelectBallNo((int)GameSaveData.GetSelectMainGameMode())));
        /// ボールの色入れる
        CAC.BM.GetBall().SetMaterial(SingletonCustom<BallListManager>.Instance.GetMaterial(GameSaveData.GetSelectBallNo((int)GameSaveData.GetSelectMainGameMode())));
        // The outline color comes from the spawned stage object, so this must follow its creation;
        // mesh and material come from the saved ball number for the current main mode.
        CAC.BM.GetBall().SetChangeOutlineColor(fieldObj.GetBallOutLineColor());
    }

    private void InitFormationAnchor()
    {
        // formationNo has two slots, so anchorList may hold at most two teams.
        for (int teamNo = 0; teamNo < anchorList.Length; teamNo++)
        {
            formationNo[teamNo] = SchoolData.GetCommonFormationNo(teamNo, GameSaveData.MainGameMode.NONE);
            
            // Six players per team, so the formation data's playerData and the team's
            // formationAnchor array both need at least six entries.
            for (int playerNo = 0; playerNo < 6; playerNo++)
            {
                // Formation ratios become local offsets: x is centered by subtracting 0.5 and
                // scaled by the width, and y maps to z over twice HalfCourtSize.z. Example with
                // width 9 and depth 9: ratio (0.25, 0.3) gives local (-2.25, 0, 5.4).
                Vector3 targetPos = new Vector3
                (
                    (SingletonCustom<FormationListManager>.Instance.GetData(formationNo[teamNo]).playerData[playerNo].pos.x - 0.5f) * fieldData.HalfCourtSize.x,
                    0,
                    (SingletonCustom<FormationListManager>.Instance.GetData(formationNo[teamNo]).playerData[playerNo].pos.y ) * fieldData.HalfCourtSize.z*2
                );
                // Written as localPosition, so the offset is relative to each anchor's parent.
                GetFormationAnchor(teamNo, playerNo).localPosition = targetPos;
            }
            // Set 0 with benchCenter true gives the unmirrored bench spot with no random jitter.
            GetBenchAnchor(teamNo).position = GetBenchPos(teamNo, 0, true);
        }
    }

    public void UpdateMethod()
    {
        float deltaTime = Time.deltaTime;
        // Counts down every frame. The live-play branch resets it to 1, so resting views wait one
        // second after play stops before easing back.
        cameraChangeInterval -= deltaTime;

        Vector3 targetPos;
        float approachDistance = 0;

        switch (SingletonCustom<MainGameManager>.Instance.GetGameState())
        {
            case MainGameManager.GameState.NONE:
                break;
            /// セットの合間等、ボールもキャラも動いていないような場面
            case MainGameManager.GameState.GAME_START:
            case MainGameManager.GameState.GAME_START_STANDBY:
            case MainGameManager.GameState.SCORE_UP:
            case MainGameManager.GameState.SET_INTERVAL:
            case MainGameManager.GameState.GAME_END_WAIT:
            case MainGameManager.GameState.GAME_END:
                // Eases back to defPos only once the interval has run out; until then the camera
                // holds its last rally pose. _changeY is false, so defPos.y is kept and
                // approachDistance has no effect here.
                if (cameraChangeInterval <= 0)
                {
                    approachDistance = cameraWorkData.approachDistance;
                    MoveCamera(cameradData.defPos, cameraWorkData.moveSpeedWhenSetPlay, 0, false, approachDistance);
                }
                break;
            /// サーブ前の静止状態
            case MainGameManager.GameState.SERVE_STANDBY:
            case MainGameManager.GameState.SERVE:
                // Multi mode frames the serving team's attack line with approachDistanceMulti[0]
                // (7.5).
                if (IsMulti())
                {
                    approachDistance = cameraWorkData.approachDistanceMulti[0];
                    targetPos = GetAttackLineAnchor(CAC.MGM.GetSetPlayTeamNo()).position;
                }
                else
                {
                    approachDistance = cameraWorkData.approachDistance;
                    // When team 0 serves, the view aims at its serve anchor. Otherwise it stays on
                    // team 0's side, 0.5 of the side depth in from team 0's end-line anchor (4.5
                    // units with depth 9).
                    if (CAC.MGM.GetSetPlayTeamNo() == 0)
                    {
                        targetPos = GetServeAnchor(0).position;
                    }
                    else
                    {
                        targetPos = GetMyEndLine(0).position;
                        float deskLocalZ = targetPos.z;
                        FieldManager.FieldData field = GetFieldData();
                        Vector3 halfCourtSize = field.HalfCourtSize;
                        targetPos.z = deskLocalZ + (halfCourtSize.z * 0.5f);
                    }
                    // x tracks the serving team's controlled character, so the camera slides
                    // sideways with the server.
                    Vector3 serveCharacterPosition = CAC.MCM.GetControlChara(CAC.MGM.GetSetPlayTeamNo()).GetPos(false);
                    targetPos.x = serveCharacterPosition.x;
                }
                // The world target is turned into cameradData.root's local space before MoveCamera
                // writes it as the camera's localPosition. Index 1 selects the play pitch and
                // depth factor.
                MoveCamera(cameradData.root.InverseTransformPoint(targetPos), cameraWorkData.moveSpeedWhenSetPlay, 1, true, approachDistance);
                break;
            default:
                // Any other state counts as live play. Resetting the interval here is what delays
                // the resting view by one second after play ends.
                cameraChangeInterval = 1;

                if (IsMulti())
                {
                    approachDistance = cameraWorkData.approachDistanceMulti[1];
                    // Multi mode follows the predicted landing point directly, with
                    // approachDistanceMulti[1] (8.5).
                    targetPos = CAC.BM.GetBallDropPrediPosGround();
                }
                else
                {
                    approachDistance = cameraWorkData.approachDistance;
                    targetPos = CAC.BM.GetBallDropPrediPosGround();
                    // ConvertLocalPos puts the landing point in team 0's space, so the front-zone
                    // test compares it against team 0's attack line.
                    if (CheckInFrontZone(ConvertLocalPos(targetPos, 0), 0))
                    {
                        // When CheckLastTouch holds, the view is pulled to the attack line;
                        // otherwise it aims 0.3 of the side depth in from team 0's end line.
                        if(CAC.MCM.CheckLastTouch())
                        {
                            targetPos.z = GetAttackLineAnchor(0).position.z;
                        }
                        else
                        {
                            targetPos.z = GetMyEndLine(0).position.z + GetFieldData().HalfCourtSize.z * 0.3f;
                        }
                    }

                    // Runs after the front-zone step and overrides it. Whenever team 1 holds the
                    // ball or last hit it, the camera aims 0.3 of the side depth in from team 0's
                    // end line (2.7 units with depth 9). GetLastHitChara is null-checked before
                    // TeamNo is read.
                    if ((CAC.MCM.BallControllTeam) == 1 ||
                        (CAC.Ball.GetLastHitChara() != null && (CAC.Ball.GetLastHitChara().TeamNo) == 1))
                    {
                        targetPos.z = GetMyEndLine(0).position.z + GetFieldData().HalfCourtSize.z * 0.3f;
                    }
                }
                // Speed grows with ball speed: 0.2 + 20 * 0.1 = 2.2 for a ball moving at 20 units
                // per second, so fast shots are followed more tightly.
                MoveCamera(
                    cameradData.root.InverseTransformPoint(targetPos),
                    cameraWorkData.moveSpeed + CAC.Ball.GetRigid().velocity.magnitude * 0.1f,
                    1, true,
                    approachDistance);
                break;
        }
        // Refreshed after the move so that helpers and the next frame use the new height.
        cameradData.viewSize = CalcManager.CalcCameraViewSize(cameradData.camera.fieldOfView, cameradData.camera.aspect, GetCameraHeight());
    }

    /// <summary>
    /// Each step eases by t = _moveSpeed * Time.deltaTime. At speed 3 and 60 frames per second t is
    /// 0.05, so 5% of the remaining gap closes per frame; a t of 1 or more reaches the target at
    /// once because Lerp clamps t. With _lerp false, every value snaps.
    /// </summary>
    private void MoveCamera(Vector3 _targetPos, float _moveSpeed, int _offsetNo, bool _changeY, float _approachDistance, bool _lerp = true)
    {
        // Only pitch changes: the target keeps the current yaw and roll and takes rot[_offsetNo]
        // as x.
        CalcManager.mCalcVector3 = cameradData.camera.transform.localEulerAngles;
        CalcManager.mCalcVector3.x = cameraWorkData.rot[_offsetNo];
        if (_lerp)
        {
            cameradData.camera.transform.localEulerAngles =
                Vector3.Lerp(cameradData.camera.transform.localEulerAngles, CalcManager.mCalcVector3, _moveSpeed * Time.deltaTime);
        }
        else
        {
            cameradData.camera.transform.localEulerAngles = CalcManager.mCalcVector3;
        }


        // Recomputed after the pitch change and before the depth pull-back, since both the
        // pull-back and the limit check use viewSize.y.
        cameradData.viewSize = CalcManager.CalcCameraViewSize(cameradData.camera.fieldOfView, cameradData.camera.aspect, GetCameraHeight());

        CalcManager.mCalcVector3 = _targetPos;
        /// ターゲットポジションに係数(cameraOffsetZ)をかけて、カメラの寄り具合を決める
        /// 係数の目標値はcameraWorkData.offsetZから求める
        /// cameraOffsetZの値が増えれば、ターゲットから遠ざかる(offsetZはターゲットポジションのz値から減らす)

        if (_lerp)
        {
            cameraOffsetZ = Mathf.Lerp(cameraOffsetZ, cameraWorkData.offsetZ[_offsetNo], _moveSpeed * Time.deltaTime);
        }
        else
        {
            cameraOffsetZ = cameraWorkData.offsetZ[_offsetNo];
        }
        if (_changeY)
        {
            // The target's y is replaced, so the camera sits _approachDistance below the root's
            // origin in root-local space, e.g. y -11 in single play.
            CalcManager.mCalcVector3.y = -_approachDistance;
        }
        // Pull-back example: viewSize.y 20 and cameraOffsetZ 0.7 subtract 14 from z.
        CalcManager.mCalcVector3.z -= cameradData.viewSize.y * cameraOffsetZ;

        /// カメラ移動制限処理
        if (CheckCameraMoveLimitArea(CalcManager.mCalcVector3, cameraOffsetZ))
        {
            // The clamp applies to the goal rather than the current position, so the eased
            // position always heads toward a goal inside the window.
            CalcManager.mCalcVector3 = GetCameraMoveLimitAreaPos(CalcManager.mCalcVector3, cameraOffsetZ);
        }

        if (_lerp)
        {
            cameradData.camera.transform.localPosition =
                Vector3.Lerp(cameradData.camera.transform.localPosition, CalcManager.mCalcVector3, _moveSpeed * Time.deltaTime);
        }
        else
        {
            cameradData.camera.transform.localPosition = CalcManager.mCalcVector3;
        }
    }

    /// <summary>
    /// カメラが移動範囲外であればtrue
    /// </summary>
    /// <param name="_offset"></param>
    /// <returns></returns>
    private bool CheckCameraMoveLimitArea(float _offset)
    {
        return CheckCameraMoveLimitArea(cameradData.camera.transform.localPosition, _offset);
    }

    /// <summary>
    /// An axis is tested only while the view is narrower than gameShowSize on that axis (22 wide,
    /// 30 deep); a wider view is never limited. On z, both bounds move by viewSize.y * _offset,
    /// matching MoveCamera's pull-back, so the window is judged on the framed target rather than on
    /// the pulled-back camera.
    /// </summary>
    private bool CheckCameraMoveLimitArea(Vector3 _localPos, float _offset)
    {
        // Writes its input into cameradData.offsetPos as scratch, overwriting whatever was there.
        cameradData.offsetPos = _localPos;
        if (cameradData.viewSize.y < cameraWorkData.gameShowSize.z)
        {
            if (cameradData.offsetPos.z - cameradData.viewSize.y * 0.5f < -cameraWorkData.gameShowSize.z * 0.5f - cameradData.viewSize.y * _offset)
            {
                return true;
            }
            if (cameradData.offsetPos.z + cameradData.viewSize.y * 0.5f > cameraWorkData.gameShowSize.z * 0.5f - cameradData.viewSize.y * _offset)
            {
                return true;
            }
        }
        if (cameradData.viewSize.x < cameraWorkData.gameShowSize.x)
        {
            if (cameradData.offsetPos.x - cameradData.viewSize.x * 0.5f < -cameraWorkData.gameShowSize.x * 0.5f)
            {
                return true;
            }
            if (cameradData.offsetPos.x + cameradData.viewSize.x * 0.5f > cameraWorkData.gameShowSize.x * 0.5f)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// カメラが移動しても可視範囲内であることを保証するポジションを返す
    /// </summary>
    /// <param name="_offset"></param>
    /// <returns></returns>
    private Vector3 GetCameraMoveLimitAreaPos(float _offset)
    {
        return GetCameraMoveLimitAreaPos(cameradData.camera.transform.localPosition, _offset);
    }
    /// <summary>
    /// Clamp example: viewSize.x 16 allows x from -3 to 3 because 22 * 0.5 - 16 * 0.5 = 3, so x 5
    /// becomes 3. On z, viewSize.y 20 with _offset 0.7 allows z from -15 + 10 - 14 = -19 up to 15 -
    /// 10 - 14 = -9. Only one side per axis is corrected.
    /// </summary>
    private Vector3 GetCameraMoveLimitAreaPos(Vector3 _localPos, float _offset)
    {
        cameradData.offsetPos = _localPos;
        if (cameradData.viewSize.y < cameraWorkData.gameShowSize.z)
        {
            if (cameradData.offsetPos.z - cameradData.viewSize.y * 0.5f < -cameraWorkData.gameShowSize.z * 0.5f - cameradData.viewSize.y * _offset)
            {
                cameradData.offsetPos.z = -cameraWorkData.gameShowSize.z * 0.5f + cameradData.viewSize.y * 0.5f - cameradData.viewSize.y * _offset;
            }
            else if (cameradData.offsetPos.z + cameradData.viewSize.y * 0.5f > cameraWorkData.gameShowSize.z * 0.5f - cameradData.viewSize.y * _offset)
            {
                cameradData.offsetPos.z = cameraWorkData.gameShowSize.z * 0.5f - cameradData.viewSize.y * 0.5f - cameradData.viewSize.y * _offset;
            }
        }

        if (cameradData.viewSize.x < cameraWorkData.gameShowSize.x)
        {
            if (cameradData.offsetPos.x - cameradData.viewSize.x * 0.5f < -cameraWorkData.gameShowSize.x * 0.5f)
            {
                cameradData.offsetPos.x = -cameraWorkData.gameShowSize.x * 0.5f + cameradData.viewSize.x * 0.5f;
            }
            else if (cameradData.offsetPos.x + cameradData.viewSize.x * 0.5f > cameraWorkData.gameShowSize.x * 0.5f)
            {
                cameradData.offsetPos.x = cameraWorkData.gameShowSize.x * 0.5f - cameradData.viewSize.x * 0.5f;
            }
        }

        return cameradData.offsetPos;
    }

    #region check・convert・get・set [ Filed系 ]

    /// <summary>
    /// コートの内側であるか
    /// </summary>
    /// <param name="_pos">判定するポジション</param>
    /// <param name="_objRadius">オブジェクトの半径</param>
    /// <returns></returns>
    public bool CheckInCourt(Vector3 _pos, float _objRadius = 0)
    {
        // _objRadius widens the box on every side, so an object overlapping the line from outside
        // still counts as in.
        if (CalcManager.CheckRange(_pos.x, fieldData.frontLeft.position.x - _objRadius, fieldData.backRight.position.x + _objRadius) == false) { return false; }
        if (CalcManager.CheckRange(_pos.z, fieldData.frontLeft.position.z - _objRadius, fieldData.backRight.position.z + _objRadius) == false) { return false; }
        return true;
    }
    /// <summary>
    /// 指定チームのコートの内側であるか
    /// ※外だったらfalse、内だったらtrue
    /// </summary>
    /// <param name="_pos"></param>
    public bool CheckInCourt(Vector3 _pos, float _teamNo, float _objRadius = 0)
    {
        // Any _teamNo other than 0 takes team 1's half, from the center circle's z to backRight. x
        // uses the full width for both teams.
        if (CalcManager.CheckRange(_pos.x, fieldData.frontLeft.position.x - _objRadius, fieldData.backRight.position.x + _objRadius) == false) { return false; }
        if (_teamNo == 0)
        {
            if (CalcManager.CheckRange(_pos.z, fieldData.frontLeft.position.z - _objRadius, fieldData.GetCenterPos().z + _objRadius) == false) { return false; }
        }
        else
        {
            if (CalcManager.CheckRange(_pos.z, fieldData.GetCenterPos().z - _objRadius, fieldData.backRight.position.z + _objRadius) == false) { return false; }
        }
       
        return true;
    }

    /// <summary>
    /// キャラがフロントゾーンにいるか
    /// </summary>
    /// <param name="_chara"></param>
    /// <returns></returns>
    public bool CheckInFrontZone(CharacterScript _chara)
    {
        // Greater than the attack line's local z means nearer the net in team-local space.
        // GetPos(true) must return that same team-local space for this comparison to hold.
        return _chara.GetPos(true).z > GetAttackLineAnchor(_chara.TeamNo).localPosition.z;
    }
    /// <summary>
    /// チームローカル座標がフロントゾーンにあるか
    /// </summary>
    /// <param name="_localPos"></param>
    /// <param name="_teamNo"></param>
    /// <returns></returns>
    public bool CheckInFrontZone(Vector3 _localPos, int _teamNo)
    {
        return _localPos.z > GetAttackLineAnchor(_teamNo).localPosition.z;
    }
    /// <summary>
    /// キャラがバックゾーンにいるか
    /// </summary>
    /// <param name="_chara"></param>
    /// <returns></returns>
    public bool CheckInBackZone(CharacterScript _chara)
    {
        // A position exactly on the attack line is not front zone, so it counts as back zone here.
        return !CheckInFrontZone(_chara);
    }

    /// <summary>
    /// テーブルの内側であるか
    /// </summary>
    /// <param name="_pos">判定するポジション</param>
    /// <param name="_objRadius">オブジェクトの半径</param>
    /// <returns></returns>
    public bool CheckOnDesk(Vector3 _pos, float _objRadius = 0)
    {
        // x is bounded with the collider's z size and z with its x size, matching a desk turned a
        // quarter turn about y (ReverseField sets its yaw to 90 or 270). _objRadius shrinks the
        // box so the object must fit fully on the desk: size.z 2, scale 1, center x 0 and radius
        // 0.2 allow x from -0.8 to 0.8.
        if (CalcManager.CheckRange(_pos.x, desk.transform.position.x - desk.size.z * desk.transform.localScale.z * 0.5f + _objRadius, desk.transform.position.x + desk.size.z * desk.transform.localScale.z * 0.5f - _objRadius) == false) { return false; }
        if (CalcManager.CheckRange(_pos.z, desk.transform.position.z - desk.size.x * desk.transform.localScale.x * 0.5f + _objRadius, desk.transform.position.z + desk.size.x * desk.transform.localScale.x * 0.5f - _objRadius) == false) { return false; }
        return true;
    }

    /// <summary>
    /// アンテナの内側であるか
    /// </summary>
    /// <param name="_pos">判定するポジション</param>
    /// <param name="_objRadius">オブジェクトの半径</param>
    /// <returns></returns>
    public bool CheckAntennaInsideArea(Vector3 _pos, float _objRadius = 0)
    {
        // antennaAnchor's local x is used as the half-width around the center circle, shrunk by
        // _objRadius. The position must also be strictly above the net top's y.
        if (CalcManager.CheckRange(_pos.x, fieldData.CenterCircle.position.x - fieldData.antennaAnchor.localPosition.x + _objRadius, fieldData.CenterCircle.position.x + fieldData.antennaAnchor.localPosition.x - _objRadius) == false) { return false; }
        if (_pos.y <= fieldData.GetNetTopPos().y) { return false; }

        return true;
    }

    /// <summary>
    /// ワールド座標からチーム用の座標に変更
    /// </summary>
    /// <returns></returns>
    public Vector3 ConvertLocalPos(Vector3 _pos, int _teamNo)
    {
        return GetTeamAnchor(_teamNo).InverseTransformPoint(_pos);
    }
    /// <summary>
    /// チームローカル座標からワールド座標に変換
    /// </summary>
    /// <returns></returns>
    public Vector3 ConvertWorldPos(Vector3 _localPos, int _teamNo)
    {
        return GetTeamAnchor(_teamNo).TransformPoint(_localPos);
    }

    /// <summary>
    /// ワールド座標からチーム用の座標に変更
    /// その後、フィールドサイズで割りだして割合(x( -0.5 ~ 0.5 )・y( -0.5 ~ 0.5 ))にして返す
    /// </summary>
    /// <returns></returns>
    public Vector3 ConvertLocalPosPer(Vector3 _pos, int _teamNo)
    {
        // With width 9 and depth 9, local (2.25, 1, 9) becomes (0.25, 0, 0.5): x is divided by the
        // full width, z by twice the side depth, and y is dropped.
        Vector3 localPos = GetTeamAnchor(_teamNo).InverseTransformPoint(_pos);
        localPos.x = localPos.x / fieldData.HalfCourtSize.x;
        localPos.z = localPos.z / (fieldData.HalfCourtSize.z * 2);
        localPos.y = 0;
        return localPos;
    }
    /// <summary>
    /// [0.0 ~ 1.0]の比率でvector3の値が入っているベクトルを、フィールドのサイズに変更し、
    /// ワールド座標に変更して返す。
    /// </summary>
    /// <param name="_posPer">position Percentage</param>
    /// <param name="_teamNo"></param>
    public Vector3 ConvertPosPerToWorld(Vector3 _posPer, int _teamNo)
    {
        // Inverse of ConvertLocalPosPer apart from y, which is forced to 0 so the result lies on
        // the team anchor's plane.
        _posPer.x = _posPer.x * fieldData.HalfCourtSize.x;
        _posPer.z = _posPer.z * (fieldData.HalfCourtSize.z * 2);
        _posPer.y = 0;
        return GetTeamAnchor(_teamNo).TransformPoint(_posPer);
    }
    /// <summary>
    /// ワールド座標なら[0.0 ~ 1.0]の比率でvector3の値が入っているベクトルを、フィールドのサイズに変更し、ローカル座標に変更して返す。
    /// </summary>
    /// <param name="_posPer">position Percentage</param>
    public Vector3 ConvertPosPerToLocal(Vector3 _posPer)
    {
        // Same scaling as ConvertPosPerToWorld but without the team anchor, giving team-local
        // offsets.
        _posPer.x = _posPer.x * fieldData.HalfCourtSize.x;
        _posPer.z = _posPer.z * (fieldData.HalfCourtSize.z * 2);
        _posPer.y = 0;
        return _posPer;
    }

    /// <summary>
    /// フィールドグループの左右反転
    /// </summary>
    public void ReverseField(int _setNo)
    {
        // Each call flips the state, so calls must alternate with the set changes. The reversed
        // branch turns the field, floor, stage, desk and background by set parity and snaps the
        // camera rotation anchor to world yaw 180.
        isReverseField = !isReverseField;

        if (isReverseField == true)
        {
            Debug.Log("反転する");
            // The net's yaw is reset to 0 here; _NetRotate later adds 180 to it.
            GetFieldData().net.transform.SetLocalEulerAnglesY(0);
            if (_setNo % 2 == 1)
            {
                field.transform.SetLocalEulerAnglesY(180);
                floor.transform.SetLocalEulerAnglesY(180);
                fieldObj.transform.SetLocalEulerAnglesY(180);
                desk.transform.SetLocalEulerAnglesY(270);
                backgroundAnchor.SetLocalEulerAnglesY(180);
            }
            else
            {
                field.transform.SetLocalEulerAnglesY(0);
                floor.transform.SetLocalEulerAnglesY(0);
                fieldObj.transform.SetLocalEulerAnglesY(0);
                desk.transform.SetLocalEulerAnglesY(90);
                backgroundAnchor.SetLocalEulerAnglesY(0);
            }
            cameradData.rotationAnchor.SetEulerAnglesY(180);
        }
        else
        {
            Debug.Log("もとに戻す");
            // Returning to normal restores only the side-object visibility and the camera yaw. The
            // field, floor, stage, desk and background keep the yaw set on the last reversed call.
            ShowHideObjectBySetNo(_setNo);

            cameradData.rotationAnchor.SetEulerAnglesY(0);
        }
    }

    /// <summary>
    /// カメラ回転用のアニメーション再生
    /// </summary>
    /// <param name="_time"></param>
    public void StartCameraReverseAnimation(float _time)
    {
        // Tweens the rotation anchor's local yaw to 0 with a cubic ease-out and snaps world yaw to
        // 0 at the end. After ReverseField has set yaw 180, this plays the half turn back. The net
        // flips at half the duration.
        iTween.RotateTo(cameradData.rotationAnchor.gameObject, iTween.Hash(
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.Y, 0,
            iTween.PARAM_LIST.TIME, _time,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCubic,
            iTween.PARAM_LIST.CALL_END_METHOD, new System.Action(() =>
            {
                cameradData.rotationAnchor.SetEulerAnglesY(0);
            })));
        StartCoroutine(_NetRotate(_time * 0.5f));
    }
    private IEnumerator _NetRotate(float _time)
    {
        yield return new WaitForSeconds(_time);
        // Adds rather than sets, so the net ends 180 away from its current yaw, e.g. 0 after
        // ReverseField becomes 180.
        GetFieldData().net.transform.AddLocalEulerAnglesY(180);
    }

    /// <summary>
    /// セット番号に従って可視オブジェクト切り替え処理
    /// </summary>
    /// <param name="_setNo"></param>
    public void ShowHideObjectBySetNo(int _setNo)
    {
        // Even sets show the far-side object and hide the near one; odd sets do the reverse.
        // Either object may be missing and is then skipped.
        bool isShow = true;
        if (_setNo % 2 == 1)
        {
            isShow = !isShow;
        }
        GameObject nearSide = fieldObj.GetNearSideObject();
        GameObject farSide = fieldObj.GetFarSideObject();
        if (nearSide)
        {
            nearSide.SetActive(!isShow);
        }
        if (farSide)
        {
            farSide.SetActive(isShow);
        }
    }

    /// <summary>
    /// ボールがどちらのチーム側にあるか
    /// </summary>
    /// <returns>0 = 手前チーム、1 = 奥チーム</returns>
    public int CheckBallWhichTeamArea()
    {
        // Compares the ball's world z with the center circle; a ball exactly on the line counts as
        // team 1's.
        if (CAC.BM.GetBallPos().z < fieldData.CenterCircle.position.z) { return 0; }
        return 1;
    }
    /// <summary>
    /// ボールがどちらのチーム側にあるか
    /// </summary>
    /// <returns>チーム側だったらtrue</returns>
    public bool CheckBallWhichTeamArea(int _teamNo)
    {
        if (CAC.BM.GetBallPos().z < fieldData.CenterCircle.position.z) { return 0 == _teamNo; }
        return 1 == _teamNo;
    }
    /// <summary>
    /// 選択したポジションがどちらのチーム側にあるか
    /// </summary>
    /// <returns>チーム側だったらtrue</returns>
    public bool CheckPosWhichTeamArea(Vector3 _pos, int _teamNo)
    {
        if (_pos.z < fieldData.CenterCircle.position.z) { return 0 == _teamNo; }
        return 1 == _teamNo;
    }
    /// <summary>
    /// ボールが自チームに向かっているか
    /// </summary>
    /// <returns></returns>
    public bool CheckBallThrowAirTeam(int _teamNo)
    {
        // A z speed of 1 or less counts as heading toward neither team. Negative z velocity is
        // toward team 0, positive toward team 1.
        if (Mathf.Abs(CAC.BM.GetBall().GetRigid().velocity.z) <= 1) { return false; }
        if (CAC.BM.GetBall().GetRigid().velocity.z < 0) { return 0 == _teamNo; }
        return 1 == _teamNo;
    }
    /// <summary>
    /// ボールが浮いているか
    /// ※この場合、着地点はfalse
    /// </summary>
    /// <returns></returns>
    public bool CheckBallAir()
    {
        // Airborne means higher than 1.5 ball sizes, e.g. above 0.3 for a size of 0.2.
        return CAC.BM.GetBallPos(false, true).y > CAC.BM.GetBallSize() * 1.5f;
    }
    #endregion
    #region get [ Anchor系 ]

    /// <summary>
    /// オブジェクトアンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetObjAnchor()
    {
        return objAnchor;
    }

    /// <summary>
    /// 背景アンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetBackgroundAnchor()
    {
        return backgroundAnchor;
    }

    /// <summary>
    /// フォーメーションアンカーの位置取得
    /// </summary>
    /// <returns></returns>
    public Transform GetFormationAnchor(int _teamNo, int _no)
    {
        // Team and player numbers must be valid indexes into anchorList and formationAnchor.
        return anchorList[_teamNo].formationAnchor[_no];
    }
    /// <summary>
    /// フォーメーションアンカーの位置取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetFormationPos(int _teamNo, int _no)
    {
        return anchorList[_teamNo].formationAnchor[_no].position;
    }

    /// <summary>
    /// サーブアンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetServeAnchor(int _teamNo)
    {
        return anchorList[_teamNo].serveAnchor;
    }

    /// <summary>
    /// ベンチアンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetBenchAnchor(int _teamNo)
    {
        return anchorList[_teamNo].benchAnchor;
    }

    /// <summary>
    /// チームアンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetTeamAnchor(int _teamNo)
    {
        return anchorList[_teamNo].teamAnchor;
    }

    /// <summary>
    /// アタックラインアンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetAttackLineAnchor(int _teamNo)
    {
        return anchorList[_teamNo].attackLineAnchor;
    }

    /// <summary>
    /// 入口アンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetEnterAnchor(int _teamNo)
    {
        return anchorList[_teamNo].enterAnchor;
    }

    /// <summary>
    /// 退出アンカーの取得
    /// </summary>
    /// <returns></returns>
    public Transform GetExitAnchor(int _teamNo)
    {
        return anchorList[_teamNo].exitAnchor;
    }

    /// <summary>
    /// コートのライン壁取得
    /// </summary>
    /// <returns></returns>
    public GameObject GetCourtLineWall()
    {
        return courtLineWall;
    }


    /// <summary>
    /// 自分の自陣エンドライン取得
    /// </summary>
    /// <returns></returns>
    public Transform GetMyEndLine(int _teamNo)
    {
        // The team anchor doubles as the end line; both the camera framing above and
        // ConvertLocalPos rely on that anchor.
        return GetTeamAnchor(_teamNo);
    }

    /// <summary>
    /// アリーナのフィールドデータ取得
    /// </summary>
    /// <returns></returns>
    public FieldData GetFieldData()
    {
        // Returns a copy of the struct. The transforms inside are shared references, but changing
        // HalfCourtSize on the copy does not reach the stored field.
        return fieldData;
    }

    /// <summary>
    /// カメラの高さ取得
    /// </summary>
    /// <returns></returns>
    public float GetCameraHeight()
    {
        // World height of the camera above the object anchor; CalcCameraViewSize uses it to derive
        // viewSize.
        return cameradData.camera.transform.position.y - objAnchor.transform.position.y;
    }

    /// <summary>
    /// カメラオブジェクトの取得
    /// </summary>
    /// <returns></returns>
    public Camera Get3dCamera()
    {
        return cameradData.camera;
    }

    /// <summary>
    /// 待機ポジション取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetBenchPos(int _teamNo, int _setNo = 0, bool _benchCenter = false)
    {
        // Example with center (0,0,0), width 9, depth 9 and a stage bench offset of (0.5, 0, 1.2)
        // for team 0: z = -9 * 1.2 = -10.8 and x = 4.5. Team 0 is pushed toward negative z, team 1
        // toward positive.
        Vector3 pos = GetFieldData().CenterCircle.position;
        var stageData = SingletonCustom<StageListManager>.Instance.GetStageData(areaNo);
        Vector3 benchPosition = stageData.GetBenchPosition(_teamNo);
        pos.z += GetFieldData().HalfCourtSize.z * benchPosition.z * (_teamNo == 0 ? -1 : 1);
        pos.x += GetFieldData().HalfCourtSize.x * benchPosition.x;
        // From set 2 on, x is mirrored about the center, so 4.5 becomes -4.5.
        if (_setNo > 1)
        {
            pos.x = GetFieldData().CenterCircle.position.x + (GetFieldData().CenterCircle.position.x - pos.x);
        }
        if (_benchCenter == false)
        {
            // Jitter is spread only along z, and areas 3 and 10 use a narrower range.
            if (areaNo == 3 || areaNo == 10)
            {
                pos.z += UnityEngine.Random.Range(-1.2f, 1.2f);
            }
            else
            {
                pos.z += UnityEngine.Random.Range(-2f, 2f);
            }
        }
        return pos;
    }

    /// <summary>
    /// 特定位置から指定方向に移動させた場合の着地点のワールド座標を作成
    /// </summary>
    /// <param name="_teamNo"></param>
    /// <param name="_vec"></param>
    /// <returns></returns>
    public Vector3 GetTargetPos(int _teamNo, Vector3 _vec, float _offsetX = 0, float _offsetZ = 0)
    {
        // Starts from the middle of the team's side: half the side depth plus _offsetZ from the
        // center line, toward negative z for team 0 and positive z for team 1.
        Vector3 returnPos = GetFieldData().CenterCircle.transform.position;
        if (_teamNo == 0)
        {
            returnPos.z -= GetFieldData().HalfCourtSize.z * 0.5f + _offsetZ;
        }
        else
        {
            returnPos.z += GetFieldData().HalfCourtSize.z * 0.5f + _offsetZ;
        }

        // Dividing by the larger absolute component stretches the direction so its longer axis is
        // ±1 before scaling by the magnitude. (0.5, 0, 0) gives 0.5 of the x reach, while (1, 0,
        // 1) gives about 1.41 on both axes. The zero check also covers maxVel, which is 0 only
        // when the vector is zero.
        float maxVel = Mathf.Abs(_vec.x) > Mathf.Abs(_vec.z) ? Mathf.Abs(_vec.x) : Mathf.Abs(_vec.z);
        float mag = _vec.magnitude;

        if (mag != 0)
        {
            returnPos.x += _vec.x / maxVel * mag * (GetFieldData().HalfCourtSize.x * 0.5f - _offsetX);
            // _vec.z is not flipped per team, so a positive z always moves toward world +z.
            returnPos.z += _vec.z / maxVel * mag * (GetFieldData().HalfCourtSize.z * 0.5f - _offsetZ);
        }

        return returnPos;
    }

    /// <summary>
    /// 特定位置から指定方向に移動させた場合の着地点のワールド座標を作成
    /// </summary>
    /// <param name="_teamNo"></param>
    /// <param name="_posPer"></param>
    /// <returns></returns>
    public Vector3 GetTargetPosByPer(int _teamNo, Vector3 _posPer, float _offsetX = 0, float _offsetZ = 0)
    {
        Vector3 returnPos = GetFieldData().CenterCircle.transform.position;
        if (_teamNo == 0)
        {
            returnPos.z -= GetFieldData().HalfCourtSize.z * 0.5f + _offsetZ;
        }
        else
        {
            returnPos.z += GetFieldData().HalfCourtSize.z * 0.5f + _offsetZ;
        }

        // Linear form of GetTargetPos. A ratio of ±1 reaches half the width minus _offsetX on x
        // and half the depth minus _offsetZ on z.
        returnPos.x += _posPer.x * (GetFieldData().HalfCourtSize.x * 0.5f - _offsetX);
        returnPos.z += _posPer.z * (GetFieldData().HalfCourtSize.z * 0.5f - _offsetZ);

        return returnPos;
    }

    /// <summary>
    /// centerPosから指定方向に移動させた場合の着地点を作成
    /// </summary>
    /// <param name="_centerPos"></param>
    /// <param name="_size"></param>
    /// <param name="_vec"></param>
    /// <returns></returns>
    public Vector3 GetTargetPos(Vector3 _centerPos, Vector3 _size, Vector3 _vec)
    {
        // Uses no court data: _size scales each axis of _vec directly, and y stays at
        // _centerPos.y.
        Vector3 returnPos = _centerPos;
        returnPos.x += _vec.x * _size.x;
        returnPos.z += _vec.z * _size.z;

        return returnPos;
    }

    /// <summary>
    /// 試合中に攻撃できる場所である、フロントゾーンを取得する
    /// </summary>
    /// <returns></returns>
    public Vector3 GetFrontZonePos(int _teamNo)
    {
        // Example: an attack line at local z 6 with depth 9 gives local z 7.5 before conversion to
        // world.
        Vector3 returnPos = GetAttackLineAnchor(_teamNo).localPosition;
        // Halfway between the attack line and the net.
        returnPos.z += (GetFieldData().HalfCourtSize.z - returnPos.z) * 0.5f;
        returnPos = ConvertWorldPos(returnPos, _teamNo);
        return returnPos;
    }
    #endregion

    private bool IsMulti()
    {
        return GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
    }

    #region チュートリアル用の初期化や処理
    public void TutorialInit()
    {
        // Runs the full Init first so that the camera, stage and anchors exist before the tutorial
        // camera setup.
        Init();
        TutorialCameraInit();
    }

    public void TutorialCameraInit()
    {
    }
    /// <summary>
    /// プレイヤーがサーブ、もしくはレシーブたときのカメラ位置にリセットする
    /// </summary>
    public void TutorialCameraPosReset()
    {
        // Snaps the camera to the defence offsets with no easing and sets the depth factor to 0.9.
        // MoveCamera then eases cameraOffsetZ from 0.9 toward offsetZ of the active index.
        cameradData.camera.transform.localPosition = new Vector3(0, CAMERA_DEFENCE_OFFSET_Y, CAMERA_DEFENCE_OFFSET_Z);
        cameraOffsetZ = 0.9f;
    }
    public void TutorialUpdate()
    {
        // Uses the same per-frame camera logic as a match.
        UpdateMethod();
    }
    #endregion
}
