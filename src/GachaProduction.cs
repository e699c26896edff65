/*
 * Runs a Unity capsule-gacha presentation as a series of coroutines started from outside. Init
 * scatters the target characters along distinct looping paths, draws a unique team and player
 * number for each and dresses them. Init also resets the selection, five-shot and rare flags, so
 * SetProductionType must come after it. CharaMoveSetPosition stores the chosen character in
 * charaObj and the others in nonPlayChara, which ShootOne and ShootFiveTimes read, so it has to
 * run first. Each coroutine sets IsPlayingAnimation while it runs, so a caller can poll it before
 * starting the next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GachaProduction : MonoBehaviour {
  private const float CHARA_DISTANCE = 1.3f;
  private const float CHARA_MOVE_TIME = 2f;
  private const float SERVE_INTERVAL = 0.7f;
  private const float CAMERA_MOVE_TIME_0 = 0.5f;
  private const float CAMERA_MOVE_TIME_1 = 1f;
  private const float CAMERA_MOVE_TIME_2 = 0.5f;
  /// <summary>
  /// Durations per camera phase: index 0 for the approach after selection, 1 for following a shot
  /// to its capsule, 2 for the move to the serving position.
  /// </summary>
  private float[] CameraMoveTime = { CAMERA_MOVE_TIME_0, CAMERA_MOVE_TIME_1, CAMERA_MOVE_TIME_2 };

  [Header("カメラルート"), SerializeField] private Transform stageCameraRoot;
  [Header("カメラ"), SerializeField] private Camera stageCamera;
  [Header("カメラ移動アンカー"), SerializeField] private Transform[] cameraMoveAnchor;

  private GachaCharacter charaObj;
  /// <summary>
  /// Filled in order with the unselected targets; CapsuleRelay reads indices 0 to 3 and hands their
  /// balls along.
  /// </summary>
  private GachaCharacter[] nonPlayChara = new GachaCharacter[4];
  [Header("ターゲットキャラオブジェクト"), SerializeField] private GachaCharacter[] targetCharaObj;
  [Header("キャラ移動パス"), SerializeField] private GachaCharaMovePath[] charaMovePath;
  public bool IsPlayingAnimation { get; set; }
  [SerializeField] private Vector3 upPower;
  [Header("サーブ位置"), SerializeField] private Transform serviceAnchor;

  // レアカットイン
  [Header("レアカットイン"), SerializeField] private GameObject rareCutin;
  [Header("レアカットインのマスク"), SerializeField] private GameObject[] rareCutinMask;
  /// <summary>
  /// Original local Y of each mask, recorded in Init while the masks are parked at plus and minus
  /// 240; the cut-in slides them back to these values and then out to 240 again.
  /// </summary>
  private float[] cutinMaskMovePosY = new float[2];
  CharaUniform charaUniform;
  [Header("カットイン用キャラアンカー"), SerializeField] private Transform cutInCharaAnchor;
  private Vector3 cutinCharaStartPos;

  private int selectCharaNo;        // ユーザーが選んだ番号
  private bool isFive;              // 単発か５回か
  private bool isRareDecision;      // あたりはずれか
  /// <summary>
  /// One row per character, with the team number in column 0 and the player number in column 1, and
  /// -1 while unassigned; row i dresses and names target i.
  /// </summary>
  private int[,] charaNameTable = new int[6, 2];

  [Header("選手名テキスト"), SerializeField] private TextMeshPro[] targetCharaNameText;
  [Header("キャラアンカー"), SerializeField] private GameObject[] charaAnchor;

  public GachaCapsule[] capsuleObj;
  private float SELECT_CHARA_MOVE_TIME = 1f;

  /// <summary>
  /// Call after Init, since Init resets all three values to 0 and false.
  /// </summary>
  public void SetProductionType(int _selectNo, bool _isFive, bool _isRare) {
    this.selectCharaNo = _selectNo;
    this.isFive = _isFive;
    this.isRareDecision = _isRare;
  }

  public void Init() {
    // Saved so each cut-in restarts from here after the anchor has been tweened out to local x
    // -800.
    cutinCharaStartPos = cutInCharaAnchor.transform.position;

    CAC.BM.Init();

    // 状態初期化
    IsPlayingAnimation = false;
    SetProductionType(0, false, false);
    rareCutin.SetActive(false);      // カットインはいったん非表示

    cutinMaskMovePosY[0] = rareCutinMask[0].transform.localPosition.y;
    cutinMaskMovePosY[1] = rareCutinMask[1].transform.localPosition.y;
    rareCutinMask[0].transform.SetLocalPositionY(240f);
    rareCutinMask[1].transform.SetLocalPositionY(-240f);

    // ランダムにプレイヤーを配置
    int setIndex = 0;
    // ランダムパスから  -  既に登場しているパス上に登場しないよう抽選  -  キャラに座標を合わせる  -  パス再生
    Vector3[] temp;
    // Rejection sampling: an already taken path index is drawn again, so charaMovePath must hold
    // at least as many paths as there are targets or this loop never ends.
    List<int> registed = new List<int>();   // 同じパスが登場しないようにリストでロック
    for (int i = 0; i < targetCharaObj.Length; i++) {
      // ランダムパスから抽選
      do {
        setIndex = UnityEngine.Random.Range(0, charaMovePath.Length);
      } while (registed.Contains(setIndex));

      registed.Add(setIndex);

      // パスの初期位置を抽選したキャラの位置へ移動
      charaMovePath[setIndex].transform.position = targetCharaObj[i].transform.position;

      // パス取得し、再生
      temp = new Vector3[charaMovePath[setIndex].GetPath().Length];
      // When true, the waypoints are read back to front: with four points the order becomes 3, 2,
      // 1, 0, so the same path is run the other way.
      bool isHalfRandom = CalcManager.GetHalfProbability();
      for (int j = 0; j < charaMovePath[setIndex].GetPath().Length; j++) {
        temp[j] = charaMovePath[setIndex].GetPath()[isHalfRandom ? charaMovePath[setIndex].GetPath().Length - 1 - j : j].position;
      }

      // Snapping to the first waypoint keeps the looping tween from jumping at its start; the loop
      // runs until iTween.Stop in _CharaMoveSetPosition.
      targetCharaObj[i].transform.position = temp[0];
      iTween.MoveTo(targetCharaObj[i].gameObject, iTween.Hash(
        "time", charaMovePath[setIndex].MoveTime,
        "path", temp,
        "easetype", iTween.EaseType.linear,
        "orienttopath", true,
        "loopType", iTween.LoopType.loop
      ));
    }

    // チームの選手番号を初期化
    for (int i = 0; i < charaNameTable.GetLength(0); i++) {
      charaNameTable[i, 0] = -1;
      charaNameTable[i, 1] = -1;
    }

    // 当たりキャラの決定
    charaNameTable[charaNameTable.GetLength(0) - 1, 0] = UnityEngine.Random.Range(0, 4);                                                      // ベース進学以外(0～3)のチームから決定
    // The integer Random.Range excludes its upper bound, so player numbers run 0 to 6; with teams
    // 0 to 3 that gives 28 pairs.
    charaNameTable[charaNameTable.GetLength(0) - 1, 1] = UnityEngine.Random.Range(0, 7);   // 選手番号を決定

    // キャラの決定
    for (int i = 0; i < charaNameTable.GetLength(0) - 1; i++) {
      // Redrawn until the pair differs from every earlier row; with 28 pairs and five rows to fill
      // this can always finish.
      do {
        charaNameTable[i, 0] = UnityEngine.Random.Range(0, 4);                                                  // ベース進学以外(0～3)のチームから決定
        charaNameTable[i, 1] = UnityEngine.Random.Range(0, 7);                   // 選手番号を決定
      } while (CheckCharaAlreadySelected(i, charaNameTable[i, 0], charaNameTable[i, 1]));
    }

    // キャラのユニフォーム、名前の反映
    for (int i = 0; i < targetCharaObj.Length; i++) {
      // Uniform number and female flag both come from the row's team, so characters of one team
      // get identical SetUniform arguments.
      targetCharaObj[i].GetComponent<CharaUniform>().SetUniform(SchoolData.GetUniformNo(charaNameTable[i, 0], SchoolData.DataType.OWN), SchoolData.GetGenderType(charaNameTable[i, 0], SchoolData.DataType.OWN) == SchoolData.GenderType.FEMALE, false, false, 0);
      targetCharaNameText[i].text = SchoolData.GetCharacterName(charaNameTable[i, 0], charaNameTable[i, 1], SchoolData.DataType.OWN);
    }
    // Init on the characters runs only after every uniform is set.
    for (int i = 0; i < targetCharaObj.Length; i++) {
      targetCharaObj[i].Init(false);
    }
  }

  public void CharaNameUpdate() {
    for (int i = 0; i < targetCharaObj.Length; i++) {
      // Maps each character from the stage camera to the main camera: world to screen through
      // stageCamera, then screen back to world through the main camera. mCalcVector3 is a shared
      // scratch vector, so it is read at once.
      CalcManager.mCalcVector3 = SingletonCustom<GlobalCameraManager>.Instance.GetMainCamera<Camera>().ScreenToWorldPoint(stageCamera.WorldToScreenPoint(targetCharaObj[i].transform.position));
      // The name anchor sits 225 units above the mapped point and keeps its own z.
      charaAnchor[i].transform.SetPosition(CalcManager.mCalcVector3.x, CalcManager.mCalcVector3.y + 225, charaAnchor[i].transform.position.z);
    }
  }

  // 既に生成している選手番号と重複していないかチェック
  private bool CheckCharaAlreadySelected(int _index, int _teamNo, int _charaNo) {
    // Only rows before _index are compared, since later rows are not drawn yet.
    for (int i = 0; i < _index; i++) {
      if (charaNameTable[i, 0] == _teamNo && charaNameTable[i, 1] == _charaNo) {
        return true;
      }
    }

    return false;
  }

  // カメラの移動を開始する
  public void StartCameraMove() {
    // 動き出す
    StartCoroutine(_CameraMove());

  }

  // キャラが最終位置へ移動
  // これは、選手が選択された時に呼ばれるので、名前を非表示にする処理を入れる
  public void CharaMoveSetPosition() {
    // Every name except the selected character's is hidden.
    for(int i = 0; i < targetCharaNameText.Length; i++) {
      if(i == selectCharaNo) {
        continue;
      }
      targetCharaNameText[i].gameObject.SetActive(false);
    }
    StartCoroutine(_CharaMoveSetPosition());
  }

  public IEnumerator _CharaMoveSetPosition() {
    IsPlayingAnimation = true;
    int nonCount = 0;
    for (int i = 0; i < targetCharaObj.Length; i++) {
      // Stops the looping path tween from Init on every character, selected or not.
      iTween.Stop(targetCharaObj[i].gameObject);   // 動き回っているのをストップ
      if (i == selectCharaNo) {
        // 選んだキャラを決定位置に移動
        iTween.MoveTo(targetCharaObj[i].gameObject, iTween.Hash(
          "position", serviceAnchor.position,
          "time", CHARA_MOVE_TIME / 2,
          "easeType", iTween.EaseType.easeInOutQuad,
          "orienttopath", true
        )); // 選んだキャラ番号の位置へ移動
        // Kept for the shots; rotation frozen and kinematic until physics resumes after the turn
        // below.
        charaObj = targetCharaObj[i];
        charaObj.GetRigid().constraints = RigidbodyConstraints.FreezeRotation;
        charaObj.GetRigid().isKinematic = true;
      } else {
        // 余りのキャラを決定位置外に移動
        if (isFive) {
          // Five-shot mode lines the others up along -x from the serving spot at 1.3-unit steps:
          // the first at -1.3, the second at -2.6.
          CalcManager.mCalcVector3.Set((-1 - nonCount) * CHARA_DISTANCE, 0.0f, 0.0f);
        } else {
          // Single mode moves them 10 units toward -x, stepping z down from 6: 6, 5, 4, 3.
          CalcManager.mCalcVector3.Set(-10f, 0.0f, 6f - nonCount);
        }
        iTween.MoveTo(targetCharaObj[i].gameObject, iTween.Hash(
          "position", serviceAnchor.position + CalcManager.mCalcVector3,
          "time", CHARA_MOVE_TIME,
          "easeType", iTween.EaseType.easeInOutQuad,
          "orienttopath", true
        ));
        // Physics is stopped and the collider switched off, so the waiting characters take no part
        // in collisions.
        targetCharaObj[i].RigidStop();
        targetCharaObj[i].GetCollider().enabled = false;
        // nonCount counts only the others, so nonPlayChara is packed without gaps.
        nonPlayChara[nonCount] = targetCharaObj[i];
        ++nonCount;
      }
    }

    // カメラ移動
    MoveCamera(cameraMoveAnchor[2], CameraMoveTime[2]);
    // The camera tween to anchor 2 takes 0.5 s, but the coroutine waits a full second.
    yield return new WaitForSeconds(1f);

    // キャラ登場
    charaObj.Init(false);
    iTween.RotateTo(charaObj.gameObject, serviceAnchor.eulerAngles, 1f);
    yield return new WaitForSeconds(1f);

    // 余り者はストップして向きを変える
    foreach (var tempChara in targetCharaObj) {
      tempChara.StopRun();
    }
    foreach (var tempChara in nonPlayChara) {
      iTween.RotateTo(tempChara.gameObject, Vector3.forward, 0.3f);
    }
    yield return new WaitForSeconds(0.3f);
    // Physics returns only after the turns have had their 0.3 s.
    charaObj.GetRigid().isKinematic = false;

    // レアだったらカットイン再生してから、そのまま待つ
    // それ以外だったら、終わり
    if (isRareDecision) {
      // Waited on so IsPlayingAnimation stays true until the cut-in ends.
      yield return StartCoroutine(_RareGachaProduction(isFive));   // カットイン再生
    }

    IsPlayingAnimation = false;
  }

  // 選手選択後のプロダクション。カメラを寄せる
  private IEnumerator _CameraMove() {
    IsPlayingAnimation = true;

    MoveCamera(cameraMoveAnchor[0], CameraMoveTime[0]);

    // The camera tween takes 0.5 s, but the flag stays set for SELECT_CHARA_MOVE_TIME, one second.
    yield return new WaitForSeconds(SELECT_CHARA_MOVE_TIME);
    IsPlayingAnimation = false;
  }

  private IEnumerator _RareGachaProduction(bool _fiveGacha) {
    // Dresses the cut-in model in the selected character's team uniform, taken from the same table
    // row.
    ChangeCharaMaterial(
      SchoolData.GetUniformNo(charaNameTable[selectCharaNo, 0], SchoolData.DataType.OWN),
      SchoolData.GetGenderType(charaNameTable[selectCharaNo, 0], SchoolData.DataType.OWN) == SchoolData.GenderType.FEMALE
    );

    cutInCharaAnchor.transform.position = cutinCharaStartPos;
    rareCutin.SetActive(true);

    iTween.MoveTo(rareCutinMask[0], iTween.Hash(
      "time", 0.3f,
      "y", cutinMaskMovePosY[0],
      "islocal", true,
      "easetype", iTween.EaseType.linear
    ));
    iTween.MoveTo(rareCutinMask[1], iTween.Hash(
      "time", 0.3f,
      "y", cutinMaskMovePosY[1],
      "islocal", true,
      "easetype", iTween.EaseType.linear
    ));

    // The three anchor tweens are chained through their delays: to x 50 in 0.25 s, to -50 from
    // 0.25 s for one second, then to -800 from 1.25 s for 0.25 s. That ends at 1.5 s, which the
    // wait below matches.
    iTween.MoveTo(cutInCharaAnchor.gameObject, iTween.Hash(
      "time", 0.25f,
      "x", 50f,
      "islocal", true,
      "easetype", iTween.EaseType.linear
    ));
    iTween.MoveTo(cutInCharaAnchor.gameObject, iTween.Hash(
      "delay", 0.25f,
      "time", 1f,
      "x", -50f,
      "islocal", true,
      "easetype", iTween.EaseType.linear
    ));
    iTween.MoveTo(cutInCharaAnchor.gameObject, iTween.Hash(
      "delay", 0.25f + 1f,
      "time", 0.25f,
      "x", -800f,
      "islocal", true,
      "easetype", iTween.EaseType.linear
    ));

    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_CUTIN, false, 0f, 1f, 1f, 0f);

    yield return new WaitForSeconds(1.5f);

    // After the wait the masks slide back out over 0.2 s; the coroutine returns without waiting
    // for them.
    iTween.MoveTo(rareCutinMask[0], iTween.Hash(
      "time", 0.2f,
      "y", 240f,
      "islocal", true,
      "easetype", iTween.EaseType.easeOutQuad
    ));
    iTween.MoveTo(rareCutinMask[1], iTween.Hash(
      "time", 0.2f,
      "y", -240f,
      "islocal", true,
      "easetype", iTween.EaseType.easeOutQuad
    ));
  }

  public void ChangeCharaMaterial(int _uniformNo, bool _isFemale) {
    // The cut-in model is loaded and created once under cutInCharaAnchor, then reused with new
    // uniform settings each time.
    if (charaUniform == null) {
      charaUniform = ((GameObject)Instantiate(Resources.Load(ResourceName.CHARA_UNIFORM), cutInCharaAnchor.position, Quaternion.identity, cutInCharaAnchor)).GetComponent<CharaUniform>();
      charaUniform.transform.SetLocalScale(1f, 1f, 1f);
    }
    charaUniform.SetUniform(_uniformNo, _isFemale, false, false, 0);
  }

  /// <summary>
  /// 選手選択後的一球
  /// </summary>
  public void ShootOne() {
    // Only the selected capsule reports hits; its index equals selectCharaNo.
    capsuleObj[selectCharaNo].hitCallBack = (GameObject obj) => HitProductionCallBack(obj);
    StartCoroutine(_ShootOne());
  }

  private IEnumerator _ShootOne() {
    IsPlayingAnimation = true;

    Vector3 pos = GetCapsulePosition(capsuleObj[selectCharaNo]);
    // charaObj serves its own ball at the selected capsule.
    charaObj.GachaServe(upPower, pos, charaObj.ball, SERVE_INTERVAL);

    for (int i = 0; i < capsuleObj.Length; ++i) {
      if (i == selectCharaNo) {
        continue;
      }
      // All other capsules are made kinematic, so only the target reacts to physics.
      capsuleObj[i].Rigid.isKinematic = true;
    }

    yield return new WaitForSeconds(SERVE_INTERVAL);
    // The camera follows to 0.5 above the capsule over one second, and the flag is held for two
    // more seconds.
    pos += new Vector3(0, 0.5f, 0);
    MoveCamera(pos, CameraMoveTime[1]);
    // カメラ動く

    yield return new WaitForSeconds(2f);
    IsPlayingAnimation = false;
  }

  /// <summary>
  /// 選手選択後的五球(ここからスタート)
  /// </summary>
  public void ShootFiveTimes() {
    // Only the last capsule gets the hit callback, so the zoom and slow motion come on the fifth
    // hit alone.
    capsuleObj[capsuleObj.Length - 1].hitCallBack = (GameObject obj) => HitProductionCallBack(obj);
    StartCoroutine(_ShootFiveTimes());
  }

  private IEnumerator _ShootFiveTimes() {
    IsPlayingAnimation = true;
    yield return StartCoroutine(CapsuleRelay());      // 順番にカプセルを当てていく
    Vector3 pos = GetCapsulePosition(capsuleObj[capsuleObj.Length - 1]);
    pos += new Vector3(0, 0.5f, 0);
    MoveCamera(pos, CameraMoveTime[1]);
    yield return new WaitForSeconds(1.5f);   // 少し待つ

    IsPlayingAnimation = false;
  }

  /// <summary>
  /// Five serves at 0.7 s steps: charaObj first serves its own ball at capsule 0, then for k from 0
  /// to 3 SeriviceCapsule takes nonPlayChara[k]'s ball and serves it at capsule k+1. Between serves
  /// the others swing between +60 and -60 degrees, while waiting balls are reparented from
  /// character to character toward nonPlayChara[0]. The nine waits add up to 6.3 s.
  /// </summary>
  private IEnumerator CapsuleRelay() {
    Transform tempParent = transform;
    var wait = new WaitForSeconds(SERVE_INTERVAL);
    float angle = 60;

    //１枚目
    charaObj.GachaServe(upPower, GetCapsulePosition(capsuleObj[0]), charaObj.ball, SERVE_INTERVAL);
    yield return wait;

    //２枚目
    RotateChara(nonPlayChara[0], angle);
    yield return wait;
    SeriviceCapsule(0, 1);
    RotateChara(nonPlayChara[0], -angle);
    RotateChara(nonPlayChara[1], angle);
    yield return wait;

    //３枚目
    nonPlayChara[1].ball.transform.SetParent(nonPlayChara[0].transform, true);    //キャラ->ボール
    RotateChara(nonPlayChara[0], angle);
    RotateChara(nonPlayChara[1], -angle);
    RotateChara(nonPlayChara[2], angle);
    yield return wait;
    SeriviceCapsule(1, 2);
    nonPlayChara[2].ball.transform.SetParent(nonPlayChara[1].transform, true);
    RotateChara(nonPlayChara[0], -angle);
    RotateChara(nonPlayChara[1], angle);
    RotateChara(nonPlayChara[2], -angle);
    RotateChara(nonPlayChara[3], angle);
    yield return wait;

    //４枚目
    nonPlayChara[3].ball.transform.SetParent(nonPlayChara[2].transform, true);
    nonPlayChara[2].ball.transform.SetParent(nonPlayChara[0].transform, true);
    RotateChara(nonPlayChara[0], angle);
    RotateChara(nonPlayChara[1], -angle);
    RotateChara(nonPlayChara[2], angle);
    yield return wait;
    SeriviceCapsule(2, 3);
    nonPlayChara[3].ball.transform.SetParent(nonPlayChara[1].transform, true);
    RotateChara(nonPlayChara[0], -angle);
    RotateChara(nonPlayChara[1], angle);
    yield return wait;

    //５枚目
    nonPlayChara[3].ball.transform.SetParent(nonPlayChara[0].transform, true);
    RotateChara(nonPlayChara[0], angle);
    yield return wait;
    SeriviceCapsule(3, 4);

    yield return wait;
  }

  private void HitProductionCallBack(GameObject obj) {
    // A hit by anything not tagged Ball is ignored.
    if (obj.tag == "Ball") {
      ZoomCamera(4, 0.1f);
      StartCoroutine(SlowTimeScale(1));
    }
  }


  /// <summary>
  /// WaitForSecondsRealtime ignores timeScale, so the tenfold slow motion lasts _slowSeconds of
  /// real time, one second from the callback, before normal speed returns.
  /// </summary>
  private IEnumerator SlowTimeScale(float _slowSeconds) {
    Time.timeScale = 0.1f;
    yield return new WaitForSecondsRealtime(_slowSeconds);
    Time.timeScale = 1;
  }

  private void SeriviceCapsule(int _ballNo, int _targetNo) {
    // Reparented to the server first, so the ball leaves from charaObj.
    nonPlayChara[_ballNo].ball.transform.SetParent(charaObj.transform, true);    //キャラ->ボール
    charaObj.GachaServe(upPower, GetCapsulePosition(capsuleObj[_targetNo]), nonPlayChara[_ballNo].ball, SERVE_INTERVAL);          //ボール発射
  }

  private Vector3 GetCapsulePosition(GachaCapsule capsule) {
    return capsule.transform.position;
  }

  private void RotateChara(GachaCharacter chara, float angle) {
    // Stopping first cancels a running turn on the same character, so the new rotation starts
    // cleanly; 0.63 s fits inside the 0.7 s relay step.
    iTween.Stop(chara.gameObject);
    // The rotation is absolute: Vector3.up * angle sets y to angle, so +60 and -60 swing the
    // character between two fixed facings.
    iTween.RotateTo(chara.gameObject, iTween.Hash(
      "rotation", Vector3.up * angle,
      "time", 0.63f,
      "easeType", iTween.EaseType.easeInOutSine
    ));
  }

  /// <summary>
  /// Halts every target's ball and takes it out of physics.
  /// </summary>
  public void FreezeBalls() {
    foreach (var chara in targetCharaObj) {
      chara.ball.GetRigid().velocity = Vector3.zero;
      chara.ball.GetRigid().isKinematic = true;
    }
  }

  private void ZoomCamera(float distanceFromTarget, float _time) {
    // Moves the camera itself, not its root, to local (0, 0, -distance), centring it on the root.
    iTween.MoveTo(stageCamera.gameObject, iTween.Hash(
      "time", _time,
      "position", new Vector3(0f, 0f, -distanceFromTarget),
      "islocal", true,
      "easetype", iTween.EaseType.easeOutExpo
    ));
  }

  /// <summary>
  /// Position comes from the anchor's local position, but only the x of the anchor's world rotation
  /// is applied, as a local angle.
  /// </summary>
  private void MoveCamera(Transform anchor, float _time) {
    iTween.MoveTo(stageCameraRoot.gameObject, iTween.Hash(
      "time", _time,
      "position", anchor.localPosition,
      "islocal", true,
      "easetype", iTween.EaseType.easeOutQuad
    ));
    iTween.RotateTo(stageCameraRoot.gameObject, iTween.Hash(
      "time", _time,
      "x", anchor.rotation.eulerAngles.x,
      "islocal", true,
      "easetype", iTween.EaseType.easeOutQuad
    ));
  }

  /// <summary>
  /// Unlike the anchor overload, this one moves in world space and leaves rotation alone.
  /// </summary>
  private void MoveCamera(Vector3 _vec, float _time) {
    iTween.MoveTo(stageCameraRoot.gameObject, iTween.Hash(
      "time", _time,
      "position", _vec,
      "easetype", iTween.EaseType.easeOutQuad
    ));
  }
}
