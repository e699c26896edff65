/*
 * Runs a mini-game scene as a chain of state pairs, each an init method and a per-frame method.
 * Resume registers the close callback, shows the banner, starts the BGM and calls ResetScene,
 * which resets the managers and opens the start dialog. From there the start button leads to the
 * camera move, the kick, the shot, then either the ball drop or the result. Starting a play is
 * rate-limited by a start time saved in PlayerPrefs. Update refreshes the remaining-time text once
 * a second.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Scene_MiniGame : StateBaseClass
{
    /// <summary>
    /// PlayerPrefs key that holds the last start time as a DateTime.ToBinary string.
    /// </summary>
    public static string PREF_MINIGAME_SAVE_TIME = "PREF_MINIGAME_SAVE_TIME";
    /// <summary>
    /// Cooldown between plays in seconds: 18000 s is five hours.
    /// </summary>
    public static double PREF_MINIGAME_TIME_SPAN = 18000.0d;

    /// <summary>
    /// Holds the virtual-stick setting captured in ResetScene so that OnDisable can restore it.
    /// </summary>
    public bool showStickDefault = false;
    [SerializeField]
    [Header("カメラアンカー")]
    private Transform cameraRoot = null;

    [SerializeField]
    [Header("カメラ")]
    private Camera mainCamera = null;

    /// <summary>
    /// These values double as indices into cameraMoveAnchor.
    /// </summary>
    public enum CameraType
    {
        START,
        KICK_CHECK,
        SHOOT,
        RESULT,
    }

    [SerializeField]
    [Header("カメラアンカー")]
    private Transform[] cameraMoveAnchor = null;
    [SerializeField]
    [Header("スタートダイアログ")]
    private GameObject startDialog = null;
    [SerializeField]
    [Header("スタートキャラアンカー")]
    private Transform startCharaAnchor = null;
    [SerializeField]
    [Header("時間確認ダイアログ")]
    private GameObject timeCheckDialog = null;
    [SerializeField]
    [Header("残り時間テキスト")]
    private TextMeshPro timeText = null;
    [SerializeField]
    [Header("ターゲット")]
    private MiniGameTarget targetObj = null;
    [SerializeField]
    [Header("リザルト")]
    private MiniGameResult miniGameResult = null;
    [SerializeField]
    [Header("お楽しみキャラクターコントローラー")]
    private MiniGameCharacterController miniGameCharacterController = null;
    /// <summary>
    /// Set by BallDrop so that only the first drop restarts the state timer.
    /// </summary>
    private bool isBallDrop = false;

    /// <summary>
    /// Seconds until the next countdown refresh; because it starts at zero, the first Update
    /// refreshes at once.
    /// </summary>
    private float updateCount;

    [SerializeField]
    private GameObject descBack;

    public int debugParamater = 0;
    /// <summary>
    /// Score shown when the target reports zero points.
    /// </summary>
    private int MIN_POINT = 50;

    //=============================
    // ロジック
    //=============================

    //---------------------------------------------------------------------------------
    /*! 
    * @brief   初期化処理
    * @retval  void
    */
    //---------------------------------------------------------------------------------
    public override void Resume()
    {
        // Registers LayerEnd as the current layer's close callback, which is what IsActive later
        // compares against.
        OpenLayer();
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
        // The BGM restarts only when the mini-game track isn't already playing, so reloading the
        // scene keeps the music going.
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MINIGAME))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MINIGAME, true, 0.0f, 0.75f);
        }
        ResetScene();
    }

    //---------------------------------------------------------------------------------
    /*! 
    * @brief   シーン終了処理
    * @retval  void
    */
    //---------------------------------------------------------------------------------
    void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        ReturnScene();
    }
    //---------------------------------------------------------------------------------
    /*! 
    * @brief   シーンをラスタライズする
    * @retval  void
    */
    //---------------------------------------------------------------------------------
    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    //---------------------------------------------------------------------------------
    /*! 
    * @brief   更新処理
    * @retval  bool    アクティブかどうか
    */
    //---------------------------------------------------------------------------------
    public bool IsActive()
    {
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    //---------------------------------------------------------------------------------
    /*! 
    * @brief   戻る処理
    * @retval  void

    * @detail   登場キャラクターを非表示にして前のステートに戻る
    */
    //---------------------------------------------------------------------------------
    void ReturnScene()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
    }

    void OnDisable()
    {
        CAC.CM.IsShowVirtualStick = showStickDefault;
    }

    void Update()
    {
        base.Update();

        if (updateCount > 0.0f) {
            updateCount -= Time.deltaTime;
        } else {
            updateCount = 1.0f;

            if (!CheckTime()) {
                // Remaining wait is the save time plus five hours minus now. For example, saved at
                // 10:00:00 and now 12:30:15 gives 2:29:45, shown zero-padded as 02:29:45.
                var saveTime = GetSaveTime().AddSeconds(PREF_MINIGAME_TIME_SPAN) - System.DateTime.Now;
                timeText.text = "遊べるまであと" + string.Format("{0:D2}", saveTime.Hours) + ":" +
                    string.Format("{0:D2}", saveTime.Minutes) + ":" +
                    string.Format("{0:D2}", saveTime.Seconds);
            } else {
                // Once the cooldown has passed, the wait dialog is hidden; this is checked once a
                // second.
                timeCheckDialog.SetActive(false);
            }
        }
    }

    /// <summary>
    /// シーンの描画のみをリセット
    /// </summary>
    void ResetScene()
    {
        GameSaveData.SetSelectArea(0, GameSaveData.MainGameMode.NONE);
        CAC.FM.Init();
        mainCamera.transform.localPosition = Vector3.zero;
        miniGameCharacterController.Init();
        CAC.CM.Init();
        // CM.Init runs before the stick setting is captured, so the value restored on disable is
        // the one left after Init.
        showStickDefault = CAC.CM.IsShowVirtualStick;
        CAC.CM.IsShowVirtualStick = false;
        CAC.BM.Init();
        CAC.BM.SetBallState(BallManager.BallState.KEEP);
        SetState(StateStartDialogInit, StateStartDialog);

        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.TRAIN_PANEL);
    }

    //=====================================
    // ステート
    //=====================================
    public void StateStartDialogInit()
    {
        MoveCamera(CameraType.START);
        timeCheckDialog.gameObject.SetActive(false);
        startDialog.SetActive(true);
        SingletonCustom<CharacterManager>.Instance.Show(1, startCharaAnchor.position, CharacterManager.FaceType.NORMAL, 1.05f, false, 0.5f);
        // The wait dialog appears over the start dialog while the cooldown is still running.
        if (!CheckTime()) {
            timeCheckDialog.gameObject.SetActive(true);
        }
    }
    public void StateStartDialog()
    {
    }
    public void StateStartInit()
    {
        Debug.Log("StateStartInit");
        startDialog.SetActive(false);
        // descBack slides by (0, 200, 100) over one second while the camera moves.
        iTween.MoveBy(descBack, new Vector3(0.0f, 200.0f, 100.0f), 1.0f);
        SingletonCustom<CharacterManager>.Instance.Hide(0.0f, false, 0.5f);
        MoveCamera(CameraType.KICK_CHECK, 0.0f, 0.5f);
    }
    public void StateStart()
    {
        // Waits one second of state time so that the 0.5 s camera move has finished before the
        // kick starts.
        if (mStateTime >= 1.0f) {
            SetState(StateKickCheckInit, StateKickCheck);
        }
    }

    /// <summary>
    /// キック演出
    /// </summary>
    public void StateKickCheckInit()
    {
        Debug.Log("StateKickCheckInit");
        miniGameCharacterController.Play();
    }
    public void StateKickCheck()
    {
        // Moves to the shoot state once the character controller reports its ball action.
        if (miniGameCharacterController.IsBallAction) {
            SetState(StateShootInit, StateShoot);
        }
    }

    /// <summary>
    /// キックからのゴールまでのカメラアップ
    /// </summary>
    public void StateShootInit()
    {
        Debug.Log("StateShootInit");
        // The camera waits 1 s, then eases to the SHOOT anchor over 2 s.
        MoveCamera(CameraType.SHOOT, 1.0f, 2.0f, iTween.EaseType.easeInOutQuart);
    }
    public void StateShoot()
    {

        // There are two exits: the controller going inactive leads to the ball drop, and 4 s of
        // state time leads to the result.
        if (!miniGameCharacterController.isActive) {
            SetState(StateBallDropInit, StateBallDrop);
        }

        if (mStateTime >= 4.0f) {
            SetState(StateResultInit, StateResult);
        }
    }

    /// <summary>
    /// ボールを落とす
    /// </summary>
    public void StateBallDropInit()
    {
    }
    public void StateBallDrop()
    {
        // The result follows 2 s into the drop state.
        if (mStateTime >= 2.0f) {
            SetState(StateResultInit, StateResult);
        }
    }

    /// <summary>
    /// ボールを頭に落とす
    /// </summary>
    public void BallDrop()
    {
        // Only the first call resets the state timer; later calls leave it running.
        if (!isBallDrop) {
            mStateTime = 0.0f;
        }
        isBallDrop = true;
    }

    /// <summary>
    /// 結果表示
    /// </summary>
    public void StateResultInit()
    {
        Debug.Log("StateResultInit");
        miniGameCharacterController.Stop();
        var point = targetObj.GetPoint();
        // A score of 0 is shown as MIN_POINT (50); any other score is shown as is, so 30 stays 30.
        miniGameResult.ShowResult(point == 0 ? MIN_POINT : point);
    }
    public void StateResult()
    {
        // The S key reloads the mini-game scene for another round.
        if (Input.GetKeyDown (KeyCode.S)) {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME, LoadingManager.FADE_TYPE.OUT, false);
        }
    }

    // ----------------------------
    // 関数
    // ----------------------------  
    private bool CheckTime()
    {
        // True once at least 18000 s have passed since the saved start; for example, a start saved
        // at 10:00 becomes playable again from 15:00.
        if ((System.DateTime.Now - GetSaveTime()).TotalSeconds >= PREF_MINIGAME_TIME_SPAN) return true;
        return false;
    }

    private System.DateTime GetSaveTime()
    {
        // With no saved key, a fixed time long in the past is used, so a first visit is playable.
        // The stored string must parse as an Int64, or ToInt64 throws.
        var defaultTime = new System.DateTime(2000, 1, 1, 16, 32, 0, System.DateTimeKind.Local).ToBinary().ToString();
        return System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(PREF_MINIGAME_SAVE_TIME, defaultTime)));
    }

    public void MoveCamera(CameraType _type, float _delayTime = 0.0f, float _moveTime = 0.0f, iTween.EaseType _easeType = iTween.EaseType.linear)
    {
        Vector3 targetPos = Vector3.zero;
        Vector3 targetRot = Vector3.zero;
        // RESULT reuses the KICK_CHECK anchor, so three anchors are enough.
        switch (_type)
        {
            case CameraType.START:
                targetPos = cameraMoveAnchor[(int)CameraType.START].localPosition;
                targetRot = cameraMoveAnchor[(int)CameraType.START].localRotation.eulerAngles;
                break;
            case CameraType.KICK_CHECK:
                targetPos = cameraMoveAnchor[(int)CameraType.KICK_CHECK].localPosition;
                targetRot = cameraMoveAnchor[(int)CameraType.KICK_CHECK].localRotation.eulerAngles;
                break;
            case CameraType.SHOOT:
                targetPos = cameraMoveAnchor[(int)CameraType.SHOOT].localPosition;
                targetRot = cameraMoveAnchor[(int)CameraType.SHOOT].localRotation.eulerAngles;
                break;
            case CameraType.RESULT:
                targetPos = cameraMoveAnchor[(int)CameraType.KICK_CHECK].localPosition;
                targetRot = cameraMoveAnchor[(int)CameraType.KICK_CHECK].localRotation.eulerAngles;
                break;
        }

        iTween.MoveTo(cameraRoot.gameObject, iTween.Hash("position", targetPos, "delay", _delayTime, "time", _moveTime, "islocal", true, "easetype", _easeType));
        // The position tween drives cameraRoot and the rotation tween drives mainCamera; only the
        // anchor's x angle is applied.
        iTween.RotateTo(mainCamera.gameObject, iTween.Hash("x", targetRot.x, "delay", _delayTime, "time", _moveTime, "islocal", true, "easetype", _easeType));
    }

    public void ClickStartButton()
    {
        // Ignored while a fade is in progress.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;

        SetState(StateStartInit, StateStart);

        var dt = System.DateTime.Now;
        // Saving the current time here starts the five-hour cooldown that CheckTime and Update
        // read.
        PlayerPrefs.SetString(PREF_MINIGAME_SAVE_TIME, dt.ToBinary().ToString());

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }

    public void ClickReturnBtn()
    {
        // Returns only while this scene's close callback is the current one.
        if (!IsBtnActive()) return;
        ReturnScene();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }

    bool IsBtnActive()
    {
        return IsActive();
    }

    public void ClickDebugButton()
    {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        // Does the same as the start button but saves no time, so the cooldown does not start.
        SetState(StateStartInit, StateStart);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }

    public void ClickDebugRetryButton()
    {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
        // Reloads the scene without touching the saved time.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME, LoadingManager.FADE_TYPE.OUT, false);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
    }
}
