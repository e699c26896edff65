/*
 * Runs the main match scene as a sequence of states. Resume sets up the banner, the music, enemy
 * data in single mode and the game singletons, then moves through the start state to the main
 * state. The main state updates all per-frame managers until the game manager's end callback
 * switches to the end state, which opens the results. The pause button, a layer close and an app
 * suspend all lead to one pause screen that is built on first use. In network mode, a suspend of a
 * minute or more ends instead in a dialog that returns to the title. The remaining public methods
 * drive a debug panel.
 */
using UnityEngine;

/// <summary>
/// メインゲームマネージャー(ゲーム開始処理を兼任する)
/// </summary>
public class Scene_MainGame : StateBaseClass
{
	// ポーズ
	private PauseManager pauseManager;

	[SerializeField]
	[Header("UIアンカー")]
	private Transform uiAnchor;

    // 終了したときの時間
    private System.DateTime saveTime;
    /// <summary>
    /// Ensures the disconnect dialog opens at most once for this scene instance.
    /// </summary>
    private bool isShowCutNetworkDialog = false;

    ////////////////////////////////////////
    // デバッグ用に一時的に用意
    ////////////////////////////////////////
    // デバッグ用帳票
    public GameObject debugSelect;
	// フォーメーション選択
	public GameObject formationSelect;
    // スピードセレクト
    public GameObject speedMagSelect;
    // 仮想コントローラ表示
    public GameObject showVirtualStick;
    public TMPro.TextMeshPro showVirtualStickText;
    // フォーメーション非表示
    public TMPro.TextMeshPro[] formationNot;
    // スピード
    public TMPro.TextMeshPro debugSpeedMagText;
    // デバッグ用
    public static float debugSpeedMag = 1.0f;

    /// <summary>
    /// 復帰処理
    /// </summary>
    public override void Resume()
	{
		base.Resume();

		// Registers LayerEnd as the current layer's close callback, which IsActive checks later.
		OpenLayer();

        // ネットワーク
        switch (GameSaveData.GetSelectMainGameMode())
        {
            case GameSaveData.MainGameMode.MULTI:
                AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
                break;
            default:
                AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
                break;
        }

		// BGMをまだ再生していない場合は再生する
		if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME))
		{
			// The main BGM is started only when it is not already playing, so a repeated Resume
			// does not restart it. BgmStop is called with MAX_NUM before it starts.
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MAIN_GAME, true);
		}

		if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
		{
			// この段階で敵のデータを作る
			SchoolData.CreateEnemyData();
		}
		
        // Initializes the managers in this order: controllers, field, ball, character names,
        // characters, game manager, then UI. The game manager gets a callback that switches to the
        // end states when the match finishes.
        SingletonCustom<ControllerManager>.Instance.Init();
		SingletonCustom<FieldManager>.Instance.Init();
		SingletonCustom<BallManager>.Instance.Init();
		SingletonCustom<CharacterNameManager>.Instance.Init();
		SingletonCustom<MainCharacterManager>.Instance.Init();
		SingletonCustom<MainGameManager>.Instance.Init(() =>
			{
				// ゲーム終了時の初期化
				SetState(StateGameEndInit, StateGameEnd, 0.0f);
			});
		SingletonCustom<GameUiManager>.Instance.Init();
		// Each SetState pairs an init method with a state method; StateStart hands over to
		// StateMain the first time it runs.
		SetState(StateStartInit, StateStart, 0.0f);
	}

	/// <summary>
	/// レイヤーが閉じた時に呼ばれる
	/// </summary>
	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		// Closing this layer opens the pause screen instead of leaving the scene.
		ReturnScene();
	}

	/// <summary>
	/// レイヤーを開く
	/// </summary>
	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	/// <summary>
	/// アクティブどうか
	/// </summary>
	private bool IsActive()
	{
		// 登録されたコールバックが自分ではなかったら以下の処理を行わない
		if (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() != LayerEnd)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 開始初期化
	/// </summary>
	private void StateStartInit()
	{ 
	
	}

	/// <summary>
	/// ゲーム開始
	/// </summary>
	private void StateStart()
	{
		// ステートを更新
		SetState(StateMainInit, StateMain, 0.0f);
	}

	/// <summary>
	/// メインゲーム初期化
	/// </summary>
	private void StateMainInit()
	{

	}

	/// <summary>
	/// メインゲーム
	/// </summary>
	private void StateMain()
	{
		// While the pause screen is visible, no manager is updated, so the match is frozen. Before
		// the first pause, pauseManager is null and updates run normally.
		if (this.pauseManager != null && this.pauseManager.IsShow())
		{
			return;
		}

		SingletonCustom<ControllerManager>.Instance.UpdateMethod();
		SingletonCustom<MainCharacterManager>.Instance.UpdateMethod();
		SingletonCustom<BallManager>.Instance.UpdateMethod();
		SingletonCustom<MainGameManager>.Instance.UpdateMethod();
		SingletonCustom<FieldManager>.Instance.UpdateMethod();
		SingletonCustom<GameUiManager>.Instance.UpdateMethod();
	}

	/// <summary>
	/// ゲーム終了初期化
	/// </summary>
	private void StateGameEndInit()
	{
		// Returns the sleep timeout to the system setting once play ends, then creates the result
		// screen from Resources under the UI anchor.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

        GameObject goResult = Instantiate(Resources.Load("ResultManager"), base.transform.position, Quaternion.identity, this.uiAnchor) as GameObject;
        ResultManager result = goResult.GetComponent<ResultManager>();
        result.Open();
	}

	/// <summary>
	/// ゲーム終了
	/// </summary>
	private void StateGameEnd()
	{

	}


    /// <summary>
    /// ポーズボタンが押された
    /// </summary>
    public void ClickPauseButton()
	{
		if (!IsActive())
		{
			return;
		}

		// ポーズ画面インスタンス
		if (this.pauseManager == null)
		{
            GameObject goPause = Instantiate(Resources.Load("PauseManager"), this.uiAnchor.position, Quaternion.identity, this.uiAnchor) as GameObject;
            this.pauseManager = goPause.GetComponent<PauseManager>();
        }
		this.pauseManager.Open();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}

	private void ShowPause()
	{
	
	}

	/// <summary>
	/// シーン戻る
	/// </summary>
	private void ReturnScene()
	{
        // ポーズボタンを押した場合と同様の動作を行う	
        ClickPauseButton();
	}

    /// <summary>
    /// アプリケーションポーズされたとき呼ばれる
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        // ポーズ開始
        if (isPause)
        {
            // オンライン選択の場合、リザルトに遷移してしまうため別の処理に
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
            {
                // Network mode does not open the pause screen; it records the suspend time for the
                // check made when the app resumes.
                this.saveTime = System.DateTime.Now;
            }
            else
            {
                // ポーズボタンを押した場合と同様の動作を行う	
                ClickPauseButton();
            }
            
        }else
        {
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK) && !this.isShowCutNetworkDialog)
            {
                // For example, a suspend of 65 seconds opens the dialog, whose callback goes to
                // the title, and sets the game-level pause flag. A suspend of 30 seconds does
                // nothing.
                if ((System.DateTime.Now - this.saveTime).TotalSeconds >= 60)
                {
                    this.isShowCutNetworkDialog = true;
                    SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "通信が切断されました" + System.Environment.NewLine + "タイトルへ戻ります",
                        DM.PARAM_LIST.SHOW_BACK_FADE, true,
                        DM.PARAM_LIST.CALL_BACK, (System.Action)(() =>
                        {
                            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
                        }));
                    StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);
                }
            }
            
        }
    }


    /// <summary>
    /// デバッグ選択
    /// </summary>
    public void DebugSelect()
    {
        // Toggles the debug panel. Closing it also closes the formation and speed sub-panels, and
        // closing the speed panel commits its value.
        this.debugSelect.gameObject.SetActive(!this.debugSelect.activeSelf);
        if (!this.debugSelect.activeSelf)
        {
            DebugCloseFormation();
            DebugCloseSpeedMag();
        }
    }

    /// <summary>
    /// 仮想コントローラの表示
    /// </summary>
    public void DebugOpenShowVirtualStick()
    {
        // Refreshes the label before showing the panel, so the label matches the controller
        // manager's current flag.
        SettingShowVirtualStick();
        this.showVirtualStick.SetActive(true);
    }

    /// <summary>
    /// 仮想コントローラの非表示
    /// </summary>
    public void DebugCloseShowVirtualStick()
    {
        this.showVirtualStick.SetActive(false);
    }

    /// <summary>
    /// 仮想コントローラの切り替え
    /// </summary>
    public void DebugChangeShowVirtualStick()
    {
        // Flips the flag on the controller manager, then updates the label to match.
        SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick = !SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick;
        SettingShowVirtualStick();
    }

    private void SettingShowVirtualStick()
    {
        if (SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick)
        {
            showVirtualStickText.text = "非表示";
        }else
        {
            showVirtualStickText.text = "表示";
        }
    }

    /// <summary>
    /// フォーメーション選択表示
    /// </summary>
    public void DebugOpenFormation()
    {
        this.formationSelect.SetActive(true);
    }

    /// <summary>
    /// フォーメーション選択閉じる
    /// </summary>
    public void DebugCloseFormation()
    {
        this.formationSelect.SetActive(false);
    }

    /// <summary>
    /// フォーメーション再描画
    /// </summary>
    public void DebugChangeFormation()
    {
        // Reloads the main game scene instead of rebuilding the field in place.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false);
    }

    /// <summary>
    /// スピード倍率切り替え押し
    /// </summary>
    public void DebugOpenSpeedMag()
    {
        this.debugSpeedMagText.text = debugSpeedMag.ToString();
        this.speedMagSelect.SetActive(true);
    }

    /// <summary>
    /// スピード倍率切り替え離し
    /// </summary>
    public void DebugCloseSpeedMag()
    {
        if (this.speedMagSelect.activeSelf)
        {
            // The value is read back only when the panel was open, so closing an already closed
            // panel keeps the previous multiplier. float.Parse throws if the text is not a number.
            debugSpeedMag = float.Parse(this.debugSpeedMagText.text);
        }
        this.speedMagSelect.SetActive(false);
    }

    /// <summary>
    /// タイトルへ戻る
    /// </summary>
    public void DebugReturnTitle()
    {
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
    }

	/// <summary>
	/// ゲームを再スタート
	/// </summary>
	public void DebugRestart()
	{
		// Ignored unless this scene's layer callback is the active one, like the pause button.
		if (!IsActive())
		{
			return;
		}

		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}

	/// <summary>
	/// ラクガキ画像切り替え
	/// </summary>
	public void DebugGraffiti()
	{
		if (!IsActive())
		{
			return;
		}

		// The desk graffiti may be absent from this scene, so the reshuffle is skipped when there
		// is no instance. The button sound plays either way.
		if (DeskGraffiti.Instance != null)
		{
			DeskGraffiti.Instance.SetGraffiti();
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
	}
}
