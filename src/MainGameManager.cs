/*
 * Runs a volleyball match as a state machine: each frame UpdateMethod calls whichever state method
 * gameStateMethod holds, and each state hands control to the next by reassigning that delegate.
 * The path runs from start standby to serve standby, serve and in-play. A rally ends through
 * InCourt, OutCourt, RuleViolation or ServeMiss, which all lead to ScoreUp. From there the match
 * goes back to serve standby, through the set-interval court change, or to the end-of-match
 * callback. The per-set score arrays, setNo and setPlayTeamNo are shared by every state, and the
 * single restartTime field is reused as the timer by each timed state.
 */
using UnityEngine;

/// <summary>
/// ゲームメインマネージャー
/// 試合を進行したりするための管理クラス
/// </summary>
public class MainGameManager : SingletonCustom<MainGameManager>
{
    /// <summary>
    /// ゲームの状態
    /// </summary>
    public enum GameState
    {
        /// <summary>
        /// The order of these values is not used for comparisons in this class. Only equality is
        /// tested, through CheckGameState.
        /// </summary>
        GAME_START,         // ゲーム開始
        GAME_START_STANDBY, // ゲーム開始準備
        SERVE_STANDBY,      // サーブ準備状態
        SERVE,              // サーブ中
        IN_PLAY,            // インプレー
        SCORE_UP,           // 得点計算
        SET_INTERVAL_WAIT,  // セット間ウェイト中
        SET_INTERVAL,       // セット間
        GAME_END_WAIT,      // 試合修了ウェイト中
        GAME_END,           // 終了
        NONE,
    }

    /// <summary>
    /// ルール違反の種類
    /// </summary>
    public enum RuleViolationType
    {
        FOUR_HITS,          // フォアヒット
        OUT_OF_BOUNDS,      // アウトオブバウンズ
    }

    /// <summary>
    /// The state as reported to callers. It is changed alongside gameStateMethod, but a few states,
    /// such as SET_INTERVAL and SCORE_UP, cover several consecutive state methods.
    /// </summary>
    public GameState gameState = GameState.GAME_START;	// ゲーム状態
    /// <summary>
    /// Holds a value other than NONE only from EndSet or EndGame until their wait method runs.
    /// IsWaitState reports this window.
    /// </summary>
    public GameState gameStateWait = GameState.NONE;

    bool isGameStart = false;               // 開始準備完了
    bool isFieldChange = false;             // フィールド変更中
    int gameStartTeamNo = 0;                // ゲームを始める方
    public delegate void GameStateMethod();
    /// <summary>
    /// The current per-frame state handler. Once it is null, UpdateMethod does nothing further,
    /// which is how StateGameEnd stops the machine.
    /// </summary>
    GameStateMethod gameStateMethod;
    bool isAutoAction = false;										// プレイヤーのキャラの行動の自動化
    bool isStopChara = false;                                       // プレイヤーキャラ操作不能
    bool isFirstServe = false;										// 最初のコート側か
    /// <summary>
    /// Shared timer. The start and score states count it down to zero, while the set-interval and
    /// court-change states count it up from zero, so each state resets it before handing over.
    /// </summary>
    float restartTime = 0f;											// 状態の設定をすぐに行わない処理用時間
    System.Action gameEndCallBack = null;

#region パラメーター
    #region 変数
    [SerializeField, Header("UIエフェクトアンカー")]
    Transform effectAnchor = null;
    GameObject faultEffect = null;
    OutEffect outEffect = null;
    SafeEffect safeEffect = null;
    [SerializeField, Header("クラッカーエフェクト")]
    ParticleSystem[] crackerEffect = null;
    KickOffEffect gameStartEffect = null;
    EndSetEffect endSetEffect = null;
    StartSetEffect startSetEffect = null;
    PerfectSetEffect perfectSetEffect = null;
    TextEffect matchPointEffect = null;
    TextEffect setPointEffect = null;
    #endregion

    #region パラメーター外部参照
    public bool IsGameStart { get { return isGameStart; } set { isGameStart = value; } }
    int selectSetNum = 0;   // 試合数
    public int SelectSetNum { get { return selectSetNum; } }
    int winNeedSetNum = 0;  // 勝利判定に必要なセット数
    int selectPointNum = 15;    // 設定された獲得必要ポイント数
    public int SelectPointNum
    {
        // In a match whose set count equals GameDataParams.GetPlaySetNum(2), the last set (setNo
        // == selectSetNum - 1) uses the last-set point table instead of selectPointNum. Every
        // set-end, set-point and match-point check reads this property, so it changes the target
        // as soon as setNo advances.
        get
        {
            // 3セット目なら3セット目用の必要ポイント数を返す
            if(selectSetNum == GameDataParams.GetPlaySetNum(2) && setNo == selectSetNum - 1)
            {
                return GameDataParams.PLAY_POINT_LAST_SET[GameSaveData.GetSelectPointNum(true, GameSaveData.MainGameMode.NONE)];
            }
            return selectPointNum;
        }
    }

    /// <summary>
    /// The team that won the last rally and therefore serves next. It stays -1 until the first
    /// SetSetPlayTeamNo call.
    /// </summary>
    int setPlayTeamNo = -1;     // 今操作できるチームの番号
    int setPlayTeamNoPrev = -1; // 前に操作できたチーム

    int setNo;					// 現在行われているセットの番号(Prefabのマネージャー画像を切り替える用に公開)
    public int SetNo {
        get { return setNo; }
        set{ setNo = value; }
    }

    /// <summary>
    /// Indexed [team, set] and sized by InitScoreData. The displayed value is capped at 99 by
    /// AddScore.
    /// </summary>
    int[,] score;				// それぞれのスコア表示用変数
    /// <summary>
    /// Incremented alongside score but never capped.
    /// </summary>
    int[,] realScore;               // ルールに違反した場合のスコアを含むスコア
    /// <summary>
    /// Count of sets won per team. ScoreUp increments it, and CheckEndGame compares it with
    /// winNeedSetNum.
    /// </summary>
    int[] getSet;               // 取ったセット数

    CharaScore charaScore = new CharaScore();

    CharacterScript characterTemp = null;	// 仮キャラ格納用
    CharacterScript server = null;              // サーブを打つ人

    #endregion

	/// <summary>
	/// 試合の開始準備
	/// </summary>
	/// <param name="_gameEndCallBack">試合終了時に呼ぶ処理</param>
    public void Init(System.Action _gameEndCallBack)
	{
        // ゲーム開始していない状態にする
        isGameStart = false;

        selectSetNum      = GameSaveData.GetSelectSetNum();		        			// 選ばれてる試合数
        // Majority of the selected sets. For example, 3 sets gives 3 / 2 + 1 = 2, 5 gives 3, and 1
        // gives 1.
        winNeedSetNum     = selectSetNum / 2 + 1;                                           // 勝利に必要な試合数
        selectPointNum    = GameSaveData.GetSelectPointNum();					        // 決まってる獲得必要ポイント数

        // 最初に始めるチームの番号を取得
        gameStartTeamNo = GameSaveData.IsFirstPlayerFirstAttack() ? 0 : 1;

        setNo = 0; // 今は１設目

        // コンポーネントに現在のセットを教える
        CAC.GUM.SetSetNo(setNo);

        // スコアデータの初期化
        InitScoreData(selectSetNum);             // スコアを０に初期化する


        //　現在のスコアを表示する
        CAC.GUM.UpdateScoreDisplay(0, 0);
        CAC.GUM.UpdateScoreDisplay(1, 0);
        // マルチ対戦か
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            // 中央に合わせる位置が高い
            effectAnchor.SetLocalPositionY(77.0f);
        }
        else
        {
            effectAnchor.SetLocalPositionY(55.0f);
        }

        // キャラのスコアをリセットする
        charaScore.Init();

        // Stored here and invoked only by StateGameEnd once the end-of-match effect time has
        // elapsed.
        gameEndCallBack = _gameEndCallBack;

        // ゲームスタート処理の開始
        StartGameStart();
	}

	/// <summary>
	/// 状態によって更新をかける先を変更する
	/// </summary>
    public void UpdateMethod()
    {
        // 情報表示用にメソッド名を取得しておく
        if(gameStateMethod != null)
        {
            // The delegate's method name is kept only for the debug display field.
            gameStateMethodDebug = gameStateMethod.Method.Name;
            gameStateMethod();
        }
        else
        {
            gameStateMethodDebug = "Null";
        }
    }

    /// <summary>
    /// スコアデータを初期化する
    /// </summary>
    public void InitScoreData(int _setNum)
    {
        // Must run before any AddScore or GetNowSetScore call, because those index these arrays
        // directly.
        score = new int[2,_setNum];         // ２チーム、２設の初期値０の配列生成
        realScore = new int[2,_setNum];           // リアルスコアも初期化する
        getSet = new int[2];                // ２チーム分、各チーム獲得したセット数を初期化する
    }

    /// <summary>
    /// ポイントを追加
    /// </summary>
    /// <param name="_teamNo">加算するチームの番号</param>
    /// <param name="_setNo">加算する番号</param>
    public void AddScore(int _teamNo, int _setNo)
    {
        // 加算
        score[_teamNo, _setNo]++;

        // ９９で丸めた数値
        if (score[_teamNo, _setNo] >= 99)
        {
            // Clamps only the displayed score. realScore below keeps counting past 99.
            score[_teamNo, _setNo] = 99;
        }

        // リアルスコアも加算
        realScore[_teamNo, _setNo]++;
    }

	/// <summary>
	/// ゲーム開始状態にする
	/// </summary>
	void StartGameStart()
	{
        // Puts characters in the stopped, non-auto state, resets ball tracking, and gives the
        // standby state a one-second countdown before the first serve sequence.
        Debug.Log("ゲーム開始");

        // キャラの設定をリセットする
        CAC.MCM.SettingGameStart();
        isStopChara  = true;
        isAutoAction = false;
        isFirstServe = true;

        // 球データリセット
        CAC.BM.ResetLastBallData();

		// ゲーム状態の設定
		gameState = GameState.GAME_START_STANDBY;
		// Counted down by StateGameStartStandby.
		restartTime = 1.0f;

		// Because setPlayTeamNo is still -1 at match start, this also sets setPlayTeamNoPrev to
		// the same team. The first serve is therefore not seen as a change of serving team.
		SetSetPlayTeamNo(gameStartTeamNo); // サーブビールから

		gameStateMethod = StateGameStartStandby;
	}

	/// <summary>
	/// ゲーム準備中の状態の処理
	/// </summary>
	void StateGameStartStandby()
	{
		// Once the one-second countdown from StartGameStart runs out, it plays the kick-off effect
		// for the first set or the start-set effect for later sets, then waits in
		// StateGameStartWait.
		restartTime -= Time.deltaTime;
		if(restartTime <= 0.0f)
		{
            restartTime = 0.0f;
            gameState = GameState.GAME_START;
			Debug.Log("ゲームスタート準備完了");
            CAC.MCM.ShowCursor(true);   // ゲーム開始時にカーソル表示

            // ゲーム開始エフェクトを再生
            if (setNo == 0)
            {
                PlayKickOffEffect();
            }
            else
            {
                // 設発生エフェクトを再生
                PlayStartSetEffect();
            }
            // The voice index is offset by the zero-based set number, so set 0 plays START_SET1
            // and set 1 plays the next voice in the enum.
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.START_SET1 + setNo);
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.WHISTLE_LONG);

			gameStateMethod = StateGameStartWait;
		}
	}

	/// <summary>
	/// スタート時のウェイト処理
	/// </summary>
	void StateGameStartWait()
	{
		// 試合開始エフェクトが存在しなければウェイト解除
        if (gameStartEffect == null)
        {
            // Polled every frame. The comparison with null also succeeds once the effect's
            // component has been destroyed, because UnityEngine.Object overloads equality.
            // Proceeding to serve standby therefore waits for the kick-off effect to finish.
            StartServeStandby(isFirstServe);
        }
	}

	/// <summary>
	/// サーブ待機状態にする
	/// </summary>
    public void StartServeStandby(bool _isFirstServe)
	{
        // Characters become movable but auto-driven, so they walk to their serve positions until
        // StateServeStandby turns auto action off.
        isStopChara  = false;   // プレイヤキャラを動けるようにする
        isAutoAction = true;
        isFirstServe = false;

        CAC.BM.ResetGravity();

        // チュートリアルか
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TUTORIAL) == false)
        {
            // コートチェンジをしたときコートチェンジして2度目以降の時
            if (_isFirstServe == false && setPlayTeamNoPrev != setPlayTeamNo)
            {
                // 前にローテーションが終わっていた方のローテーション状態を入替する
                CAC.MCM.TeamRotation(setPlayTeamNo);
                // リベロがいなければリベロに交代する
                if (CAC.MCM.CharaList[1 - setPlayTeamNo].charas[5].CheckPositionType(GameDataParams.PositionType.LIBERO) == false)
                {
                    // Reached outside the tutorial when this is not the first serve of a set and
                    // the serve has passed to the other team. The new serving team is rotated, and
                    // slot 5 of the receiving team is switched to its libero if it is not one
                    // already.
                    CAC.MCM.ChangeLibero(1 - setPlayTeamNo, 5);
                }
            }
            // それ以外のとき
            else
            {
                // リベロがいなければリベロに交代する
                if (CAC.MCM.CharaList[setPlayTeamNo].charas[5].CheckPositionType(GameDataParams.PositionType.LIBERO) == false)
                {
                    // On a first serve, or when the same team serves again, slot 5 of both teams
                    // is checked and switched to the libero where needed.
                    CAC.MCM.ChangeLibero(setPlayTeamNo, 5);
                }
                if (CAC.MCM.CharaList[1 - setPlayTeamNo].charas[5].CheckPositionType(GameDataParams.PositionType.LIBERO) == false)
                {
                    CAC.MCM.ChangeLibero(1 - setPlayTeamNo, 5);
                }
            }
        }


        // The net wall is disabled while characters move into place and re-enabled in
        // StateServeStandby.
        CAC.FM.NetWall.gameObject.SetActive(false);

        // キャラの位置調整と状態をサーブ待機状態にさせる

        server = CAC.MCM.SettingServe(setPlayTeamNo);

        // The server is taken from SettingServe for setPlayTeamNo. StateServeStandby polls this
        // character.
        gameState = GameState.SERVE_STANDBY;

        // Characters stay on this layer until the server is ready, then StateServeStandby switches
        // them back to "Character".
        CAC.MCM.SetCharaLayer("InvisibleChara");

        // マッチポイントか
        int pointTeam = CheckMatchPoint(setPlayTeamNo);
        // Match point is checked first, and only when it is absent is set point checked, so at
        // most one of the two effects plays per serve.
        if (pointTeam != -1)
        {
            PlayMatchPointEffect(pointTeam);
        }
        else
        {
            pointTeam = CheckSetPoint(setPlayTeamNo);
            if(pointTeam != -1)
            {
                PlaySetPointEffect(pointTeam);
            }
        }

        // When StateScoreUp returns here, isFirstServe is already false, which sends the rotation
        // check above down its first branch whenever the serve changed hands.
        gameStateMethod = StateServeStandby;
	}

    /// <summary>
    /// サーブ待機開始処理
    /// </summary>
    void StateServeStandby()
    {
        // サーブを打つ人がサーブモーション待機状態までなってるか確認
        if (server.CheckActionState(CharacterScript.ActionState.SERVE_WAIT))
        {
            // Runs once the server reaches SERVE_WAIT. It restores player control, the normal
            // layer and the net wall before the serve state begins.
            isAutoAction = false;

            CAC.MCM.SetCharaLayer("Character");
            CAC.FM.NetWall.gameObject.SetActive(true);

            // サーブ準備完了
            StartServe();
        }
    }

    /// <summary>
    /// サーブ決定状態にする
    /// </summary>
    public void StartServe()
    {
        // ゲーム状態変更
        gameState = GameState.SERVE;

        // StateServe does nothing per frame. The game stays in SERVE until ChangeStateInPlay is
        // called from elsewhere.
        gameStateMethod = StateServe;
    }

	/// <summary>
	/// サーブ中の状態の処理
	/// </summary>
	void StateServe()
	{
	}

    /// <summary>
    /// コート内に球が落ちたとき
    /// </summary>
    public void InCourt(int _teamNo)
    {
        // Landings outside IN_PLAY are ignored, so repeated contacts after a point has been scored
        // cannot score twice.
        if (CheckGameState(GameState.IN_PLAY) == false)
        {
            return;
        }

        Debug.Log("インコート");

        // 球につけられているキャラのデータを取得する
        // 最後に触ったのが自分の味方だったら相手チームの得点にする
        if (CAC.Ball.GetLastHitChara().TeamNo == _teamNo)
        {
            // _teamNo is the side the ball landed on. If the last hitter belongs to that side, the
            // opponent wins the rally. If the last controlling character was on the other team,
            // that character gets the point in charaScore.
            SetSetPlayTeamNo(1 - CAC.Ball.GetLastHitChara().TeamNo);

            // 最後に触ったキャラと最後にコントロールしたキャラが違ったらコントロールしたキャラにはアシストポイント加算
            if(CAC.Ball.GetLastControlChara().TeamNo != CAC.Ball.GetLastHitChara().TeamNo)
            {
                charaScore.AddPoint(CAC.Ball.GetLastControlChara());
            }
        }
        else
        {
            // The ball landed on the opponent's side: the hitter's team scores and the hitter is
            // credited. For example, a team 0 hitter landing the ball on side 1 gives
            // setPlayTeamNo = 0.
            SetSetPlayTeamNo(CAC.Ball.GetLastHitChara().TeamNo);
            charaScore.AddPoint(CAC.Ball.GetLastHitChara());
        }

        // In the tutorial the winning team has already been set, but scoring is replaced by the
        // tutorial's own handling.
        if (IsTutorial == true)
        {
            TutorialInCourt(_teamNo);
            return;
        }

        // 得点したチームのポイントを加算
        ScoreUp(setPlayTeamNo);
    }

    /// <summary>
    /// コート外に出たとき
    /// </summary>
    public void OutCourt()
    {
        // Unlike InCourt, the tutorial branch here is taken before the IN_PLAY check, so it runs
        // in any game state.
        if(IsTutorial == true)
        {
            TutorialOutCourt();
            return;
        }

        if (CheckGameState(GameState.IN_PLAY) == false)
        {
            return;
        }

        Debug.Log("アウトコート");

        // The team opposite the last hitter always wins an out. An assist point goes to the last
        // controlling character when it is on the other team.
        SetSetPlayTeamNo(1 - CAC.Ball.GetLastHitChara().TeamNo);
        // 最後に触ったキャラと最後にコントロールしたキャラが違ったらコントロールしたキャラにはアシストポイント加算
        if (CAC.Ball.GetLastControlChara().TeamNo != CAC.Ball.GetLastHitChara().TeamNo)
        {
            charaScore.AddPoint(CAC.Ball.GetLastControlChara());
        }

        // マルチプレイなら違う場所に出す
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            // In multiplayer the effect is passed the hitter's team so MultiReverseEffect can flip
            // it for team 1.
            PlayOutEffect(CAC.Ball.GetLastHitChara().TeamNo);
        }
        else
        {
            PlayOutEffect();
        }

        // 相手チームのポイントを加算
        ScoreUp(setPlayTeamNo, 2.2f);
    }

    /// <summary>
    /// ルール違反
    /// </summary>
    public void RuleViolation(RuleViolationType _type, int _teamNo)
    {
        // Tutorial faults are handed to TutorialRuleViolation before any state check, and nothing
        // is scored.
        if (IsTutorial == true)
        {
            TutorialRuleViolation(_type, _teamNo);
            return;
        }

        if (CheckGameState(GameState.IN_PLAY) == false)
        {
            return;
        }

        Debug.Log("ルール違反 : " + _type);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.WHISTLE_SHORT);

        // The team opposite the offending team (_teamNo) wins the point. It then waits 2.2 seconds
        // instead of the default 1.0 before the score display updates.
        SetSetPlayTeamNo(1 - _teamNo);
        // マルチプレイなら違う場所に出す
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            PlayFaultEffect(_type, CAC.Ball.GetLastHitChara().TeamNo);
        }
        else
        {
            PlayFaultEffect(_type);
        }

        if(IsTutorial == true)
        {
            TutorialRuleViolation(_type, _teamNo);
            return;
        }

        // 相手チームのポイントを加算
        ScoreUp(setPlayTeamNo, 2.2f);
    }

    public void ServeMiss()
    {
        // In the tutorial a missed serve just resets the current tutorial action.
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TUTORIAL) == true)
        {
            TutorialManager.Instance.CheckActionReset(0.0f);
            return;
        }

        // インプレイ状態以外は処理しない
        if (CheckGameState(GameState.IN_PLAY) == false)
        {
            return;
        }

        Debug.Log("サーブミス");

        // The team opposite the server, who is the last hitter, wins the point.
        SetSetPlayTeamNo(1 - CAC.Ball.GetLastHitChara().TeamNo);

        // 相手チームのポイントを加算
        ScoreUp(setPlayTeamNo);
    }

	#region スコア
	/// <summary>
	/// 点数を追加する
	/// </summary>
	public void ScoreUp(int _teamNo, float _restartTime = 1.0f)
	{
		// スコア状態に変更
		restartTime    = _restartTime;
        // Stops player control and starts the score wait. The point is added immediately, but the
        // display updates only when StateScoreUpWait's countdown ends.
        isStopChara     = true;
		gameState      = GameState.SCORE_UP;
		gameStateMethod = StateScoreUpWait;

		// スコア加算
		AddScore(_teamNo, setNo);

        // The ball is released here and again in StateScoreUp when play resets.
        CAC.BM.Release();

        // ポイントを行った方が一定のポイントを超えていたらセットを取ったことにする
        if(GetNowSetScore(_teamNo) >= SelectPointNum)
        {
            // Credits the set as soon as the scorer reaches the target. StateScoreUp then ends the
            // set on its next timeout, so the count is applied while the set's end is still
            // pending. For example, with a 15-point target, the point that takes a team from 14 to
            // 15 adds one set to getSet.
            getSet[_teamNo] += 1;
        }
	}

    public void StateScoreUpWait()
    {
        // After the delay set by ScoreUp runs out, the scorer's display is updated. restartTime is
        // then replaced by the duration returned by PlayAddScoreProduction, which StateScoreUp
        // counts down in turn.
        restartTime -= Time.deltaTime;
        if(restartTime <= 0.0f)
        {
            // setPlayTeamNo is the rally winner at this point, because every scoring path calls
            // SetSetPlayTeamNo before ScoreUp.
            CAC.GUM.UpdateScoreDisplay(setPlayTeamNo, GetNowSetScore(setPlayTeamNo));
            // 得点加算演出の再生
            restartTime = CAC.GUM.PlayAddScoreProduction(setPlayTeamNo, GetNowSetScore());
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GET_SCORE);
            gameStateMethod = StateScoreUp;
        }
    }

	/// <summary>
	/// 点数の追加状態の処理
	/// </summary>
	public void StateScoreUp()
	{
		// After the score production finishes, the ball is stopped and moved to the field centre.
		// Play then resumes in one of three ways: a new serve, the set-interval sequence, or the
		// match end.
		restartTime -= Time.deltaTime;
		if(restartTime <= 0.0f)
		{
            // 球を動かないようにする
            CAC.Ball.GetRigid().velocity = CalcManager.mVector3Zero;
            // The ball is placed at the centre position with no height offset. The set-interval
            // path in StateSetInterval raises it by half the ball size instead.
            CAC.Ball.transform.position = CAC.FM.GetFieldData().GetCenterPos();

            CAC.BM.Release();

            // セットが終わったか
			if(CheckEndSet())
			{
                // 試合が終わったか
                if(CheckEndGame())
                {
                    // CheckEndGame reads getSet, which ScoreUp has already incremented for the set
                    // that just ended.
                    EndGame();
                }
                else
                {
                    // 試合は終わってない
				    EndSet();
                }
			}
			else
			{
                // 普通にイニングやったときと同じ再会状態にする
                StartServeStandby(isFirstServe);
			}
		}
	}
    #endregion

    #region 試合進行
    /// <summary>
    /// お互いのチームが会場を入れ替える処理
    /// </summary>
    void StartNextSet()
	{
		// Passing true makes StartServeStandby check slot 5 of both teams for liberos instead of
		// rotating the serving team.
		StartServeStandby(true);
	}
    #endregion


	#region セットが終了してから試合を終了するまで
    /// <summary>
    /// セットが終了する処理
    /// </summary>
    void EndSet()
    {
        // setNo still refers to the finished set here. It advances later, in StateEndSetWait.
        Debug.Log("セット終了 : 第" + setNo + "セット終了");

        restartTime = 0.0f;

        // ゲーム終了ウェイト
        gameStateWait = gameState = GameState.SET_INTERVAL_WAIT;
        // StateEndSetWait runs on the next UpdateMethod call, and it runs only once.
        gameStateMethod = StateEndSetWait;

        CAC.BM.Release();
    }

	/// <summary>
	/// セット終了時のウェイト処理
	/// </summary>
    void StateEndSetWait()
	{
        // セット終了の笛を鳴らす
        PlayEndSetSe();

        // Stops the characters, plays the end-set whistle and effect, and sets the next set's
        // serving team. It then enters the timed interval chain: ShowSetIntervalEffect,
        // ShowSetInterval, SetInterval, FieldChange and ReverseField.
        isStopChara = true;
        CAC.MCM.CharacterStop();
        SingletonCustom<AudienceManager>.Instance.ChangePeopleAnim(AudienceManager.AnimType.NORMAL);

		// Clearing gameStateWait ends the IsWaitState window that EndSet opened.
		gameStateWait = GameState.NONE;

		// エフェクトを再生
		PlayEndSetEffect();

		restartTime = 0.0f;

        // 次は最初のコートと反対側の人が最初に動く
        gameStartTeamNo = gameStartTeamNo == 0 ? 1 : 0;

        // 試合優勢側を次の試合優勢側にする
        SetSetPlayTeamNo(gameStartTeamNo);
        // Forcing prev to equal current means the first serve of the new set is not treated as a
        // change of serving team.
        setPlayTeamNoPrev = setPlayTeamNo;

        // The set counter advances after PlayEndSetEffect, so the end-set effect and voice use the
        // finished set's index. Everything after this, including SelectPointNum, reads the new
        // set.
        setNo++;				// 次の試合の番に移る
		isFirstServe = true;	// 次は最初のサーブ
        // フィールド反転状態
        gameState = GameState.SET_INTERVAL;
        gameStateMethod = StateShowSetIntervalEffect;
    }

    /// <summary>
    /// 試合开始時の待機状態でエフェクトが出終わったら次の状態にいく
    /// </summary>
    public void StateShowSetIntervalEffect()
    {
        // Counts up to 1.5 seconds after the end-set effect, then sends every character to the
        // bench under auto action.
        restartTime += Time.deltaTime;
        if (restartTime >= 1.5f)
        {
            restartTime = 0.0f;
            Debug.Log("ハーフタイム表示");
            isStopChara = false;
            isAutoAction = true;
            // At this point setNo already refers to the next set, so the bench positions come from
            // GetBenchPos for that set.
            ReturnCharaBench();

            gameStateMethod = StateShowSetInterval;
        }
    }

    /// <summary>
    /// 試合開始時の待機状態
    /// </summary>
    public void StateShowSetInterval()
    {
        // A further 1.5-second pause while the characters walk to the bench.
        restartTime += Time.deltaTime;
        if (restartTime >= 1.5f)
        {
            restartTime = 0.0f;

            gameStateMethod = StateSetInterval;
        }
    }

    /// <summary>
    /// 試合開始時の待機状態の処理
    /// </summary>
    public void StateSetInterval()
	{
		// After another 1.5 seconds, the field is reversed for the new set and both teams'
		// rotations are reset for it. The characters are then brought back mirrored, and the ball
		// is parked at the centre.
		restartTime += Time.deltaTime;
		if(restartTime >= 1.5f)
		{
			restartTime = 0.0f;
            // 反転会場カメラを反転する
            CAC.FM.ReverseField(setNo);


            Debug.Log("反対側のコートに移動開始");

            // 人の配置をリセットする
            for (int teamLoop = 0; teamLoop < 2; teamLoop++)
            {
                // CharaList is indexed by team number, and this loop covers team 0 and team 1.
                CAC.MCM.ResetRotation(teamLoop, setNo);
            }
			// 選手登場状態に変更
			ReturnCharaFromBench();

			// 次の試合に併せて球の位置も変更する
			Vector3 ballPos = CAC.FM.GetFieldData().GetCenterPos();
            // The centre position is raised by half the ball size, which is the ball's radius, so
            // the ball rests on the centre point instead of sinking into it.
            ballPos.y += CAC.BM.GetBallSize() * 0.5f;
            CAC.Ball.transform.position = ballPos;
            // 静止状態にしておく
            CAC.Ball.ResetVelocity();

            // StateFieldChange does not start its timer until the server has stopped moving.
            gameStateMethod = StateFieldChange;
		}
	}

	/// <summary>
	/// 反対側のコートに移動する処理
	/// </summary>
	public void StateFieldChange()
	{
		// サーブを打つ人が移動が終わってたら反対側に入れ替える
		if(server == null || server.IsMovePos == false)
		{
			// The timer advances only on frames where there is no server or the server has
			// finished moving. The 3.5-second delay therefore counts from the end of that
			// movement.
			restartTime += Time.deltaTime;
			if(restartTime >= 3.5f)
			{
				restartTime = 0.0f;
				// カメラの反転処理
				CAC.FM.StartCameraReverseAnimation(1.75f);

                // The camera reversal and the screen fade both last 1.75 seconds.
                SingletonCustom<GameUiManager>.Instance.Fade(1.75f, 0.075f);
                // キャラをシーン適応レイヤーに戻す
                for (int _teamNumIndex = 0; _teamNumIndex < CAC.MCM.CharaList.Length; _teamNumIndex++)
                {
                    for (int _charaIndex = 0; _charaIndex < 6; _charaIndex++)
                    {
                        CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].SettingLayer("Character");
                        CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].SetActionState(CharacterScript.ActionState.STANDARD);
                    }
                }

                // Every team in CharaList, six characters each, is put back on the "Character"
                // layer and reset to STANDARD before the camera finishes reversing.
                gameStateMethod = StateReverseField;
            }
		}
	}

	/// <summary>
	/// カメラ反転の処理
	/// </summary>
	public void StateReverseField()
	{
		// The UI switches to the new set number 2.0 seconds after the camera animation starts. It
		// shows this set's scores, which are still zero because each set has its own column.
		restartTime += Time.deltaTime;
        if(restartTime >= 2.0f)
		{
            // ReverseField runs with the same setNo as in StateSetInterval, this time once the
            // camera animation has had time to finish.
            CAC.GUM.SetSetNo(setNo);
            // スコアを０に初期化する
            CAC.GUM.UpdateScoreDisplay(0, GetNowSetScore(0));
            CAC.GUM.UpdateScoreDisplay(1, GetNowSetScore(1));
            Debug.Log("カメラ反転完了");

            // 今決定しているバレー場に反転位置からカメラをセットする
            CAC.FM.ReverseField(setNo);

            // isGameStart is cleared here, and ChangeStateInPlay sets it again when play resumes.
            isGameStart = false;
            isAutoAction = false;

            // フィールド変更処理
            StartNextSet();
		}
	}

	/// <summary>
	/// 試合を終了する状態にする
	/// </summary>
	void EndGame()
	{
        Debug.Log("試合終了");

        // gameStateWait marks the wait for IsWaitState until StateEndGameWait clears it.
        gameStateWait = gameState = GameState.GAME_END_WAIT;
        gameStateMethod = StateEndGameWait;
	}

	/// <summary>
	/// 試合終了時のウェイト処理
	/// </summary>
	void StateEndGameWait()
	{
        // ウェイトが無くなった直後に終了エフェクトを再生してしまうので何も表示されていないかどうか調べる
        if (outEffect == null || outEffect.IsViewDisplay() == false)
        {
            // Both checks treat a null effect as not displaying. The end sequence starts on the
            // first frame when neither the out effect nor the safe effect is on screen.
            if (safeEffect == null || safeEffect.IsViewDisplay() == false)
            {
                // 試合終了の笛を鳴らす
                PlayGameFinishSe();

                isStopChara = true;
                CAC.MCM.CharacterStop();
                SingletonCustom<AudienceManager>.Instance.ChangePeopleAnim(AudienceManager.AnimType.NORMAL);
                // クリアのジングルが始まったら最大ゲージSEは修了する
                SingletonCustom<AudioManager>.Instance.SeStop(AudioManager.SE_INDEX.MAX_GAUGE);


                gameStateWait = GameState.NONE;

                // 試合終了エフェクトを再生
                restartTime = 0.0f;
                // The end-of-match prefab is not stored. Its display time is covered only by the
                // fixed 4.7-second wait in StateGameEnd.
                Instantiate(Resources.Load(LanguageConvertValue + "EndGameEffect"), effectAnchor.position, Quaternion.identity, effectAnchor);
                SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.GAME_SET);


                // From here CheckPlayGame returns false and the game stays in GAME_END.
                gameState = GameState.GAME_END;
                gameStateMethod = StateGameEnd;
            }
        }
    }

	/// <summary>
	/// 試合終了状態の処理
	/// ゲーム終了検知を行い、リザルト画面移行
	/// </summary>
	public void StateGameEnd()
	{
		// Counts up from the zero set in StateEndGameWait.
		restartTime += Time.deltaTime;

		// 終了エフェクト再生時間
		if(restartTime >= 4.7f)
		{
			if(gameEndCallBack != null)
			{
				gameEndCallBack();
			}
			// Nulling the delegate stops UpdateMethod from running any further state, so the
			// callback fires exactly once.
			gameStateMethod = null;
		}
	}
	#endregion

    #region 終了後の試合を再機動させる処理
    /// <summary>
    /// 試合を再開させるために再開状態にする処理
    /// </summary>
    /// <param name="_resumeTime">試合を再開するまでの時間</param>
    public void ChangeStateInPlay(bool _resumeTime = false)
    {
        // This is how the serve state hands over to the rally. isGameStart becomes true, and the
        // scoring entry points accept events only from now on. The argument is not read.
        gameState = GameState.IN_PLAY;
        gameStateMethod = StateInPlay;
        isGameStart = true;
    }

    /// <summary>
    /// インプレイ状態の処理
    /// </summary>
    void StateInPlay()
    {
    }
    #endregion

    /// <summary>
    /// 試合終了の状態の笛
    /// </summary>
    public void PlayEndSetSe()
    {
        // Same long whistle as the match end and as the start of a set.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.WHISTLE_LONG);
    }

    /// <summary>
    /// 試合終了の笛
    /// </summary>
    public void PlayGameFinishSe()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.WHISTLE_LONG);
    }

    #region 会場変更処理
    /// <summary>
    /// 私キャラをベンチに戻す処理
    /// </summary>
    void ReturnCharaBench()
    {
        // Each character gets a bench position from GetBenchPos for its team and the current
        // setNo, and is put into MOVE_POS so the move runs automatically.
        CAC.MCM.ShowCursor(false);  //戻る時はカーソル表示しない

        // キャラをベンチに飛ばす処理
        for (int _teamNumIndex = 0; _teamNumIndex < CAC.MCM.CharaList.Length; _teamNumIndex++)
        {
            for (int _charaIndex = 0; _charaIndex < 6; _charaIndex++)
            {
                // ベンチの位置を取得
                Vector3 _charaPosition = CAC.FM.GetBenchPos(_teamNumIndex, setNo);
                // The action state is set before SettingReturnBench is given the target position.
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].SetActionState(CharacterScript.ActionState.MOVE_POS);
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].SettingReturnBench(_charaPosition);
            }
        }
    }

    /// <summary>
    /// キャラをベンチから戻す処理
    /// </summary>
    void ReturnCharaFromBench()
    {
        CAC.MCM.ShowCursor(true);   // 戻す時はカーソル表示

        for (int _teamNumIndex = 0; _teamNumIndex < CAC.MCM.CharaList.Length; _teamNumIndex++)
        {
            for (int _charaIndex = 0; _charaIndex < 6; _charaIndex++)
            {
                // Local X is negated, mirroring the character across the court's long axis.
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].transform.SetLocalPositionX(-CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].transform.localPosition.x);
                // Z is mirrored about the centre circle: z' = 2c - z. For example, with the centre
                // at z = 10 and a character at z = 14, the result is 6. Together with the X flip
                // above, this places each character on the opposite half.
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].transform.SetPositionZ(SingletonCustom<FieldManager>.Instance.GetFieldData().CenterCircle.position.z + (SingletonCustom<FieldManager>.Instance.GetFieldData().CenterCircle.position.z - CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].transform.position.z));
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].UpdateShadowPos();
                // キャラの位置を元に戻す
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].ShowCharacter(true);
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].SetAction(CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].AiReturnFromBench, true, false);
                // For 2.0 seconds after reappearing, obstacles are ignored while the characters
                // walk back to position.
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].IgnoreObstacleTime = 2.0f;
                CAC.MCM.CharaList[_teamNumIndex].charas[_charaIndex].SetActionState(CharacterScript.ActionState.MOVE_POS);
            }
        }
    }
    #endregion

    /// <summary>
    /// ラリー中の外に出たときの演出再生
    /// </summary>
    public void PlayOutEffect(int _teamNo = -1)
    {
        // The effect instance is stored so StateEndGameWait can check whether it is still on
        // screen. A team number other than -1 allows a flip in multiplayer.
        outEffect = (Instantiate(Resources.Load("OutEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).GetComponent<OutEffect>();
        if (_teamNo != -1)
        {
            MultiReverseEffect(outEffect.gameObject, _teamNo);
        }
        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.BALL_OUT);
    }

    /// <summary>
    /// 反則時の演出再生
    /// </summary>
    public void PlayFaultEffect(RuleViolationType _type, int _teamNo = -1)
    {
        // 違反の種類で表示するウィンドウを変更
        switch(_type)
        {
            case RuleViolationType.OUT_OF_BOUNDS:
                // The prefab name is prefixed with LanguageConvertValue, and the matching voice
                // line is played.
                faultEffect = Instantiate(Resources.Load(LanguageConvertValue + "OutOfBoundsEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject;
                SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.OUT_OF_BOUNDS);
                break;

            case RuleViolationType.FOUR_HITS:
                faultEffect = Instantiate(Resources.Load(LanguageConvertValue + "FourHitsEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject;
                SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.FOUR_HIT);
                break;
        }
        if (_teamNo != -1)
        {
            MultiReverseEffect(faultEffect, _teamNo);
        }
    }

    public void PlayKickOffEffect()
    {
        // Unlike the other effects, this always passes setPlayTeamNo, so in multiplayer the
        // kick-off effect faces the starting team. StateGameStartWait waits on this stored
        // component.
        gameStartEffect = (Instantiate(Resources.Load("KickOffEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).GetComponent<KickOffEffect>();
        MultiReverseEffect(gameStartEffect.gameObject, setPlayTeamNo);
    }
    void PlayEndSetEffect()
    {
        // The effect receives setNo before EndSetWait advances it, so it shows the finished set.
        endSetEffect = (Instantiate(Resources.Load(LanguageConvertValue + "EndSetEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).GetComponent<EndSetEffect>();
        endSetEffect.SetSetNo(setNo);

        // The voice is offset by the zero-based set index, in the same way as the START_SET1
        // voice.
        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.END_SET1 + setNo);
    }
    void PlayStartSetEffect()
    {
        startSetEffect = (Instantiate(Resources.Load(LanguageConvertValue + "StartSetEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).GetComponent<StartSetEffect>();
        startSetEffect.SetSetNo(setNo);
    }

    /// <summary>
    /// パーフェクトセットの演出再生
    /// </summary>
    public void PlayPerfectSetEffect(int _teamNo = -1)
    {
        perfectSetEffect = (Instantiate(Resources.Load("PerfectSetEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).GetComponent<PerfectSetEffect>();
        if (_teamNo != -1)
        {
            MultiReverseEffect(perfectSetEffect.gameObject, _teamNo);
        }

        // One delay value is applied to the effect, the SET_END sound and the PERFECT voice, so
        // all three start together.
        float _delay = 2.0f;
        perfectSetEffect.SetDelay(_delay);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SET_END, false, 0.0f, 1.0f, 1.0f, _delay);
        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.PERFECT, false, 0.0f, 1.0f, 1.0f, _delay);
    }

    /// <summary>
    /// セットポイントの演出再生
    /// </summary>
    public void PlaySetPointEffect(int _teamNo = -1)
    {
        // Set point and match point each have their own field, and StartServeStandby spawns at
        // most one of them per serve.
        setPointEffect = (Instantiate(Resources.Load("SetPointEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).GetComponent<TextEffect>();
        if (_teamNo != -1)
        {
            MultiReverseEffect(setPointEffect.gameObject, _teamNo);
        }

        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.SET_POINT);
    }

    /// <summary>
    /// マッチポイントの演出再生
    /// </summary>
    public void PlayMatchPointEffect(int _teamNo = -1)
    {
        // The returned team is the one that would win the match on the next point. In multiplayer,
        // team 1 gets a flipped effect.
        matchPointEffect = (Instantiate(Resources.Load("MatchPointEffect"), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).GetComponent<TextEffect>();
        if (_teamNo != -1)
        {
            MultiReverseEffect(matchPointEffect.gameObject, _teamNo);
        }

        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.MATCH_POINT);
    }

    void MultiReverseEffect(GameObject _effect, int _teamNo)
    {
        // The flip applies only in multiplayer, only for team 1, and only to an existing object.
        // The 180-degree Z rotation turns the effect upside down.
        if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) && _teamNo == 1 && _effect != null)
        {
            _effect.transform.SetLocalEulerAnglesZ(180.0f);
        }
    }

    /// <summary>
    /// レシーブを行う
    /// </summary>
    public void BallContactCharacter()
    {
    }

    /// <summary>
    /// 試合の状態が試合を開始中かどうか判定
    /// </summary>
    /// <returns></returns>
    public bool CheckInPlay()
    {
        // ゲーム中であり、今の状態がインプレイ状態ならtrue
        return CheckGameState(GameState.IN_PLAY) || CheckGameState(GameState.SERVE_STANDBY) || CheckGameState(GameState.SERVE);
    }

    /// <summary>
    /// 試合の状態がエンドウェイトかどうか判定
    /// </summary>
    /// <returns></returns>
    public bool CheckEndWait()
    {
        // Always false, so CheckInPlayOrEndWait gives the same result as CheckInPlay.
        return false;
    }

    /// <summary>
    /// 試合が開始状態かエンドウェイト状態かどうか判定
    /// </summary>
    public bool CheckInPlayOrEndWait()
    {
        // True for IN_PLAY, SERVE_STANDBY and SERVE, the states that CheckInPlay covers.
        return CheckInPlay() || CheckEndWait();
    }

    /// <summary>
    /// ゲームをプレイ状態かどうか判定
    /// </summary>
    /// <returns></returns>
    public bool CheckPlayGame()
    {
        // インプレイ状態でもゲーム終了状態でも無ければ普通にプレイ可能だぁー
        return CheckGameState(GameState.IN_PLAY) == false && CheckGameState(GameState.GAME_END) == false;

    }

	/// <summary>
	/// ゲームが指定した状態かを確かめる
	/// </summary>
	/// <param name="_gameState">チェックする状態</param>
	/// <returns></returns>
    public bool CheckGameState(GameState _gameState)
    {
        // Every state query in the class goes through this equality check on gameState.
        return gameState == _gameState;
    }

    /// <summary>
    /// 設が終了しているかどうか
    /// </summary>
    /// <returns></returns>
    public bool CheckEndSet()
    {
        // Compares each team's current-set score with SelectPointNum, so the last-set target
        // applies automatically when setNo reaches the final set.
        return GetNowSetScore(0) >= SelectPointNum || GetNowSetScore(1) >= SelectPointNum;
    }

    /// <summary>
    /// 試合が終了しているかどうか
    /// </summary>
    /// <returns></returns>
    public bool CheckEndGame()
    {
        // For example, in a 3-set match winNeedSetNum is 2, so the match ends when either team
        // holds two sets.
        return GetGetSetNum(0) >= winNeedSetNum || GetGetSetNum(1) >= winNeedSetNum;
    }

    /// <summary>
    /// セットゲームポイントになっているか
    /// </summary>
    /// <param name="_serveTeam">サーブを打っているチーム</param>
    /// <returns>セットゲームポイント状態のチーム、該当なしで-1</returns>
    public int CheckSetPoint(int _serveTeam)
    {
        // 今のスコアにポイントを足して獲得地点に到達するなら事後チームはSPになる
        if(GetNowSetScore(_serveTeam) >= SelectPointNum - 1)
        {
            // サーブを打ってるチームがポイントする番
            return _serveTeam;
        }
        else if(GetNowSetScore(1 - _serveTeam) >= SelectPointNum - 1)
        {
            // Reached only when the serving team is not one point from the target. If both teams
            // are, the serving team is returned by the check above. For example, with a 15-point
            // target, serving team at 10 and receivers at 14, the receivers are returned.
            return 1 - _serveTeam;    // レシーブチームがポイントを取る番
        }
        // どっちもSPではない
        return -1;
    }

    /// <summary>
    /// マッチポイントになっているか
    /// </summary>
    /// <param name="_serveTeam">サーブを打っているチーム</param>
    /// <returns>マッチポイント状態のチーム、該当なしで-1</returns>
    public int CheckMatchPoint(int _serveTeam)
    {
        // Match point is a set point held by a team that already has winNeedSetNum - 1 sets. For
        // example, in a 3-set match, a team on 14 of 15 points with 1 set won returns that team.
        int checkSpTeam = CheckSetPoint(_serveTeam);

        // セットゲームポイント状態であり獲得セット数が(必要セット数 - 1)ならマッチポイント
        if(checkSpTeam != -1 && GetGetSetNum(checkSpTeam) >= winNeedSetNum - 1)
        {
            // Only the team found by CheckSetPoint is tested. When both teams are one point away,
            // the serving team's match point takes precedence.
            return checkSpTeam;
        }
        return -1;
    }

    /// <summary>
    /// 現在のゲームの状態を返す
    /// </summary>
    public GameState GetGameState()
    {
        return this.gameState;
    }

    /// <summary>
    /// 操作できるチームの番号を返す
    /// </summary>
    /// <returns></returns>
    public int GetSetPlayTeamNo()
    {
        return setPlayTeamNo;
    }

    /// <summary>
    /// ゲームを始めるチームの番号を返す
    /// </summary>
    /// <returns></returns>
    public int GetGameStartTeamNo()
    {
        return gameStartTeamNo;
    }

    /// <summary>
    /// ポイントをつけた選手の履歴を表示するクラスをを返す
    /// </summary>
    /// <returns></returns>
    public CharaScore GetPointHistory()
    {
        return charaScore;
    }

    /// <summary>
    /// オートアクション
    /// </summary>
    public bool IsAutoAction()
    {
        return isAutoAction;
    }

    /// <summary>
    /// プレイヤーキャラ操作不能か
    /// </summary>
    /// <returns></returns>
    public bool IsStopChara()
    {
        return isStopChara;
    }

    /// <summary>
    /// キャラが外部演出で停止状態にされているか
    /// </summary>
    /// <returns></returns>
    public bool IsWaitState()
    {
        // True only between EndSet or EndGame and the first run of their wait states.
        return gameStateWait != GameState.NONE;
    }

    /// <summary>
    /// 外部からサーブを打つ人を取得する
    /// </summary>
    /// <returns></returns>
    public CharacterScript GetServer()
    {
        return server;
    }

    /// <summary>
    /// 試合のスコアを返す
    /// </summary>
    /// <param name="_teamNo">獲得したいチーム</param>
    /// <param name="_setNo">何試合目の得点か</param>
    public int GetScore(int _teamNo, int _setNo)
    {
        // Returns the displayed score, which is capped at 99, not realScore.
        return score[_teamNo, _setNo];
    }

    /// <summary>
    /// 今の試合のスコアを返す
    /// </summary>
    /// <returns></returns>
    public int GetNowSetScore(int _teamNo)
    {
        // Reads the column for the current setNo, so after EndSet advances setNo it returns the
        // new set's scores.
        return score[_teamNo, setNo];
    }

    /// <summary>
    /// 今の試合のスコアを返す
    /// </summary>
    /// <returns></returns>
    public int[] GetNowSetScore()
    {
        // Builds a two-element copy of both teams' scores for the current set. The copy is passed
        // to the score production in StateScoreUpWait.
        int[] nowSetScore = new int[2];
        for(int index = 0; index < nowSetScore.Length; index++)
        {
            nowSetScore[index] = score[index, setNo];
        }

        return nowSetScore;
    }

    /// <summary>
    /// 試合に勝ったチームの獲得セット数を返す
    /// </summary>
    /// <param name="_teamNo">試合に勝ったチームの番号</param>
    public int GetGetSetNum(int _teamNo)
    {
        return getSet[_teamNo];
    }

    public ResultManager.ResultData GetResultData()
    {
        // The result is from team 0's side: more sets gives WIN, fewer gives LOSE, and equal gives
        // DRAW.
        if (getSet[0] == getSet[1])
        {
            return ResultManager.ResultData.DRAW;
        }
        else if (getSet[0] > getSet[1])
        {
            return ResultManager.ResultData.WIN;
        }
        return ResultManager.ResultData.LOSE;
    }

    /// <summary>
    /// オートアクションを設定する
    /// </summary>
    /// <param name="_flg"></param>
    public void SetAutoAction(bool _flg)
    {
        isAutoAction = _flg;
    }

    /// <summary>
    /// 操作できるチームの番号を返す
    /// </summary>
    public void SetSetPlayTeamNo(int _teamNo)
    {
        // On the first call there is no previous team, so prev takes the new value. Later calls
        // keep the outgoing team. For example, going from -1 to 0 gives prev 0 and current 0, and
        // then going from 0 to 1 gives prev 0 and current 1. StartServeStandby compares the two to
        // detect a change of serving team.
        if (setPlayTeamNo == -1)
        {
            setPlayTeamNoPrev = _teamNo;
        }
        else
        {
            setPlayTeamNoPrev = setPlayTeamNo;
        }

        // Also called when the same team wins again, which makes prev equal to current.
        setPlayTeamNo = _teamNo;
    }

    /// <summary>
    /// ゲームを始めるチームの番号を変更させる
    /// ラリーで右前にいる方
    /// </summary>
    public void SetGameStartTeamNo(int _teamNo)
    {
        gameStartTeamNo = _teamNo;
    }

    /// <summary>
    /// キャラ操作不能を設定する
    /// </summary>
    public void SetStopChara(bool _flg)
    {
        isStopChara = _flg;
    }

    //---テスト用ここから---
    // 情報表示用
    // 現在の状態メソッド名
    string gameStateMethodDebug;
    // 前にヒットさせたチャラ
    string throwerCharaNameDebug;
    // テスト用ここまで--------------
    #endregion

    #region テスト用
    public string LanguageConvertValue
    {
        // Prepended to the Resources path of the end-set, start-set, fault and end-game prefabs.
        get
        {
            // 変換無し
            return string.Empty;
        }
    }
    #endregion

    public bool IsTutorial
    {
        get {
            // Read on every call, so it always reflects the currently selected mode.
            return GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TUTORIAL);
        }
    }

    /// <summary>
    /// チュートリアル用の試合の開始準備
    /// </summary>
    public void TutorialInit()
    {
        // キャラの設定をリセットする
        CAC.MCM.SettingGameStart();

        // ゲーム開始していない状態にする
        isGameStart = false;

        // The tutorial uses fixed rules: one set, one set needed to win, and five points to take
        // the set.
        selectSetNum = 1;       // 選ばれてる試合数
        winNeedSetNum = 1;      // 勝利に必要な試合数
        selectPointNum = 5;     // 決まってる獲得必要ポイント数

        // 最初に始めるチームは1P側
        gameStartTeamNo = 0;      // 1PがTeamNo0

        setNo = 0; // 今は１設目

        // コンポーネントに現在のセットを教える
        CAC.GUM.SetSetNo(setNo);

        // スコアデータの初期化
        InitScoreData(selectSetNum);             // スコアを０に初期化する


        //　現在のスコアを表示する
        CAC.GUM.UpdateScoreDisplay(0, 0);
        CAC.GUM.UpdateScoreDisplay(1, 0);

        // マルチプレイじゃないからポイントは中央に合わせる
        effectAnchor.SetLocalPositionY(55.0f);

        // キャラのスコアをリセットする
        charaScore.Init();

        // ゲームスタート処理の開始は無し
        gameState = GameState.NONE;
    }

    /// <summary>
    /// チュートリアル用ゲームを始める状態の初期化
    /// </summary>
    /// <param name="_teamNo">サーブを打つチームの番号</param>
    public void TutorialStartServe(int _teamNo)
    {
        Debug.Log("ゲーム開始");

        // キャラの設定をリセットする
        CAC.MCM.SettingGameStart();
        isStopChara = true;
        isAutoAction = false;
        isFirstServe = true;

        // 球データリセット
        CAC.BM.ResetLastBallData();

        // チームの番号を指定
        SetSetPlayTeamNo(_teamNo);

        // Unlike StartGameStart, there is no one-second standby and no kick-off effect. The state
        // goes straight to StateGameStartWait, which moves to serve standby once gameStartEffect
        // compares equal to null.
        restartTime = 0.0f;
        gameState = GameState.GAME_START;
        // StartServeStandby skips rotation and liberos in tutorial mode, so only the serve setup
        // and the point checks run.
        CAC.MCM.ShowCursor(true);   // ゲーム開始時にカーソル表示

        // スターティング時のすぐあとはサーブのウェイトになっているので
        // ゲームスタートして試合に移ると数フレームの内はサーブ待機状態になる
        gameStateMethod = StateGameStartWait;
    }

    /// <summary>
    /// チュートリアル用MainGameManagerのUpdate関連の処理
    /// 通常だと２ｐ側は更新されないがチュートリアルの場合は更新することがあるのでこっちで更新する
    /// </summary>
    public void TutorialUpdateMethod()
    {
        UpdateMethod();
    }

    /// <summary>
    /// チュートリアル用ゲームが動いている状態かどうかを設定する
    /// </summary>
    public void TutorialGameActive(bool _active, GameState _state = GameState.GAME_END)
    {
        // Characters are stopped whenever the tutorial game is inactive, and the given state
        // becomes gameState directly without changing gameStateMethod.
        isStopChara = _active == false;
        gameState = _state;
    }

    /// <summary>
    /// 試合中にレギュレーション違反が発生した場合の処理
    /// </summary>
    /// <param name="_type">何の違反か</param>
    public void TutorialRuleViolation(RuleViolationType _type, int _teamNo)
    {
        // TutorialManagerから実行させる
        // 判定を吸わすか反則していてもいいように分ける
        TutorialManager.Instance.CheckActionReset(0.0f);
    }

    /// <summary>
    /// チームのポイントが入った時の処理
    /// </summary>
    /// <param name="_teamNo">ポイントが入ったチームのチーム番号</param>
    public void TutorialInCourt(int _teamNo)
    {
        // Each tutorial stage flag is checked independently, so if several are true at once,
        // several of these branches run for the same landing.
        if (TutorialManager.Instance.IsWaitServe == true)
        {
            //  １ｐ側に球が落ちたら失敗なので
            if (_teamNo == 1)
            {
                TutorialManager.Instance.CallNextTutorial(0.0f);
            }
            else
            {
               TutorialManager.Instance.CheckActionReset(0.0f);
            }
        }

        // While waiting for receive and toss, a landing on either side resets the action.
        if(TutorialManager.Instance.IsWaitRecieveAndToss == true)
        {
            // どっちのチームが動いても次に進めるのでリセットに変更
            TutorialManager.Instance.CheckActionReset(0.0f);
        }

        // During the spike stage, the tutorial advances only when the ball lands on side 1. A
        // landing on side 0 resets the action.
        if(TutorialManager.Instance.IsWaitSpike == true)
        {
            // アタックはどっちのチームがしても構わない
            if (_teamNo == 1)
            {
                TutorialManager.Instance.CallNextTutorial(0.0f);
            }
            else
            {
                TutorialManager.Instance.CheckActionReset(0.0f);

            }
        }

        // During the block stage, every landing resets the action regardless of side.
        if(TutorialManager.Instance.IsWaitBlock == true)
        {
            // ブロックに関してはどっちのチームがアタック失敗していても構わない
            // １ｐ側のアタックを反則していても対応する
            TutorialManager.Instance.CheckActionReset(0.0f);
        }
    }

    /// <summary>
    /// 球がコート外に出た時の処理
    /// </summary>
    public void TutorialOutCourt()
    {
        // コート外だった場合はリセット
        if (TutorialManager.Instance.IsWaitServe == true ||
            TutorialManager.Instance.IsWaitRecieveAndToss == true ||
            TutorialManager.Instance.IsWaitSpike == true)
        {
            // An out during the serve, receive/toss or spike stages resets the action. Outs in
            // other stages, including the block stage, are ignored.
            TutorialManager.Instance.CheckActionReset(0.0f);
        }
    }
}
