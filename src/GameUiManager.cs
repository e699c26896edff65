/*
 * Drives the in-match HUD: team names and scores, set number, the half indicator, the pass-limit
 * counter, the score popup, a full-screen fade and a pulsing time-warning overlay. Init must run
 * first, because it lays out the HUD for the current game mode and records the warning overlay's
 * base alpha, which UpdateMethod later scales each frame. Per-team values are indexed by team
 * number 0 or 1, and several calls pass per-team work on to CharacterNameManager, including the
 * counters in MULTI mode. Hit, home-run and strikeout tallies for both sides are also kept here
 * and read back through matching getters.
 */
using UnityEngine;

/// <summary>
/// ゲームUIマネージャー
/// </summary>
public class GameUiManager : SingletonCustom<GameUiManager>
{
	#region Define

	/// <summary>
	/// 時間警告フェード段階
	/// </summary>
	private enum TimeWarningFadeState
	{
		NONE,		// なし
		FADE_IN,	// フェードイン
		FADE_OUT,	// フェードアウト
		/// <summary>
		/// STOP differs from FADE_OUT in decaying all the way to zero instead of stopping at
		/// timeWarningFadeMinAlpha.
		/// </summary>
		STOP,		// 停止
	}

	#endregion

	#region SerializeField

	[SerializeField, Header("ポーズボタン")]	private Transform pauseBtn;					// ポーズボタン
	[SerializeField, Header("表裏画像")]		private tk2dSprite gameType;				// 表裏画像
	[SerializeField, Header("セット番号")]		private TMPro.TextMeshPro quarterNo;				// セット番号
	[SerializeField, Header("時間背景画像")]	private tk2dSprite timeBack;				// 時間背景画像
	[SerializeField, Header("UIオブジェクト")]	private Transform uiObject;					// UIオブジェクト	
	[SerializeField, Header("対戦用UIアンカー")] private Transform multiUiAnchor;		// 対戦用UIアンカー
	[SerializeField, Header("プレイヤーマーク")]	private GameObject[] playerMark;			// プレイヤーマーク
	[SerializeField, Header("フェード")]		private tk2dSpriteController fade;				// フェード
	[SerializeField, Header("タッチ制限回数アンカー")]	private GameObject limitPassCntAnchor;	// タッチ制限回数アンカー
	[SerializeField, Header("タッチ制限回数")]	private tk2dSprite limitPassCntTex;						// タッチ制限回数
	#endregion

	#region State Field

	private bool				isChangeScoreColor;					// スコア変化色をしているか
	private int					roundMyHitNum;						// 自分のセットをしている時のヒット数
	private int					roundMyHomerunNum;					// 自分のセットをしている時のホームランヒット数
	private int					roundMyStruckOutNum;				// 自分のセットをしている時の三振数
	private int					roundEnemyHitNum;					// 相手のセットをしている時のヒット数
	private int					roundEnemyHomerunNum;				// 相手のセットをしている時のホームランヒット数
	private int					roundEnemyStruckOutNum;				// 相手のセットをしている時の三振数

	#endregion

	#region Reference Field
	
	[SerializeField, Header("選手マーク矢印マネージャー")]
	private CharaMarkArrowManager charaMarkArrowManager;			// 選手マーク矢印マネージャー

	#endregion

	#region Time Warning State

	/// <summary>
	/// Selects what UpdateTimeWarningFade does each frame; it starts as NONE, so the overlay is
	/// held at alpha 0 until StartTimeWarningFade.
	/// </summary>
	private TimeWarningFadeState	timeWarningFadeState;				// 時間警告フェード状態
	/// <summary>
	/// Despite the name, this is a 0 to 1 multiplier on the overlay's base alpha, not a count of
	/// seconds.
	/// </summary>
	private float					timeWarningFadeTime;				// 時間警告フェード時間
	/// <summary>
	/// The alpha the overlay sprite has when Init runs; each frame's alpha is this value times
	/// timeWarningFadeTime.
	/// </summary>
	private float					timeWarningFadeDefAlpha;			// 時間警告フェード既定値
	[SerializeField, Header("時間警告フェード時間")]
	private float TIME_WARNING_FADE_TIME = 0.5f;					// 時間警告フェード時間
	/// <summary>
	/// Floor of the pulsing fade-out, so a running warning does not turn fully transparent between
	/// pulses.
	/// </summary>
	private float					timeWarningFadeMinAlpha = 0.35f;				// 時間警告フェードの最小値
	[SerializeField, Header("時間警告フェード")]
	private tk2dSpriteController	timeWarningFade;					// 時間警告フェード
	/// <summary>
	/// True from StartTimeWarningFade until StopTimeWarningFade; it blocks a restart and decides
	/// whether the loop pulses again when it reaches its floor.
	/// </summary>
	private bool					isTimeWarningFade;					// 時間警告状態か

	#endregion

	#region Reference Field

	[SerializeField, Header("得点加算演出")]
	private AddScoreProduction		addScoreProduction;					// 得点加算演出
	/// <summary>
	/// Full names for teams 0 and 1, filled by SetSchoolName and passed to the score popup.
	/// </summary>
	private string[]				schoolName = new string[ 2 ];		// 学校名
	[SerializeField, Header("学校名テキスト")]
	private TMPro.TextMeshPro[]				schoolNameText = new TMPro.TextMeshPro[ 2 ];		// 学校名テキスト
	[SerializeField, Header("プレイヤースコア")]
	private TMPro.TextMeshPro[]				playerScore = new TMPro.TextMeshPro[ 2 ];		// プレイヤースコア

	#endregion

	#region Main Method

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		SetSchoolName();
		
		// In MULTI the HUD is moved under the versus anchor and takes on its position and
		// rotation, and the per-player marks are shown.
		if ( IsMulti ) {
			uiObject.SetParent( multiUiAnchor );							// 後 : UIオブジェクトの親を変更
			uiObject.SetLocalPosition( 0.0f, 0.0f, 0.0f );					//      UIオブジェクトのローカル座標を変更
			uiObject.SetLocalEulerAngles( 0.0f, 0.0f, 0.0f );				//      UIオブジェクトのローカル回転行列を変更

			// The pause button is mirrored to the opposite x of the anchor and turned 90 degrees,
			// keeping its own depth.
			pauseBtn.SetLocalPosition( -multiUiAnchor.localPosition.x, multiUiAnchor.localPosition.y, pauseBtn.localPosition.z );
			pauseBtn.SetEulerAnglesZ( 90.0f );
			for ( int i = 0; i < playerMark.Length; ++i ) {
				playerMark[ i ].SetActive( true );
			}
			
			// This HUD and the controller UI move down 60 units, while the warning overlay moves
			// up 60.
			transform.AddLocalPositionY( -60.0f );
			SingletonCustom<ControllerManager>.Instance.transform.AddLocalPositionY( -60.0f );
			timeWarningFade.transform.AddLocalPositionY( 60.0f );
		}

		// NETWORK mode hides the pause button and centres the HUD horizontally.
		if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.NETWORK ) ) {
			pauseBtn					.gameObject.SetActive( false );
			uiObject.SetLocalPositionX( 0.0f );
		}

		// Both teams' counters start hidden; in MULTI this also hides the per-team counts in
		// CharacterNameManager.
		HideLimitPassCnt(0);
		HideLimitPassCnt(1);

		// Picks the first-half sprite, with the "_english" suffix from LanguageConvertValue when
		// the system language is not Japanese.
		gameType.SetSprite( "text_first_half" + LanguageConvertValue );

		charaMarkArrowManager.Init();
		// This must be read before any UpdateTimeWarningFade call, because each update overwrites
		// ColorA (with 0 while NONE); reading it afterwards would capture 0 and keep the warning
		// invisible.
		timeWarningFadeDefAlpha = timeWarningFade.ColorA;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void UpdateMethod()
	{
		charaMarkArrowManager.UpdateMethod();
		UpdateTimeWarningFade();
	}

	/// <summary>
	/// 時間警告フェード開始
	/// </summary>
	public void StartTimeWarningFade()
	{
		// Ignored while a warning is running, so repeated calls do not restart the pulse.
		if ( isTimeWarningFade ) {
			return;
		}
		
		// Restarts from alpha 0 even if a STOP decay is still under way.
		timeWarningFadeTime			= 0.0f;
		timeWarningFadeState		= TimeWarningFadeState.FADE_IN;				// 後 : 時間警告フェード状態をフェードイン状態にする
		isTimeWarningFade			= true;										//      時間警告フェードフラグであることを知らせる

		// The overlay is activated here but never deactivated by this class; after stopping it
		// stays active at alpha 0.
		timeWarningFade.gameObject	.SetActive( true );							// 後 : 時間警告フェードオブジェクトをアクティブにする
	}

	/// <summary>
	/// 時間警告フェード終了
	/// </summary>
	public void StopTimeWarningFade()
	{
		// Does not cut the overlay at once: in STOP, UpdateTimeWarningFade first fades the
		// multiplier down to 0.
		isTimeWarningFade		= false;									// 時間警告フェードフラグでないことを知らせる
		timeWarningFadeState	= TimeWarningFadeState.STOP;				// 時間警告フェード状態を停止する
	}

	/// <summary>
	/// 時間警告フェード更新
	/// </summary>
	private void UpdateTimeWarningFade()
	{
		switch ( timeWarningFadeState ) {
		case TimeWarningFadeState.NONE		: break;
		case TimeWarningFadeState.FADE_IN	:
			// Adds deltaTime / 0.5 each frame, about 0.033 at 60 fps, so full alpha is reached
			// after roughly 30 frames.
			timeWarningFadeTime += Time.deltaTime / TIME_WARNING_FADE_TIME;
			if ( timeWarningFadeTime >= 1.0f ) {
				timeWarningFadeTime		= 1.0f;
				timeWarningFadeState	= TimeWarningFadeState.FADE_OUT;
			}
			break;
		case TimeWarningFadeState.FADE_OUT :
			timeWarningFadeTime -= Time.deltaTime / TIME_WARNING_FADE_TIME;
			// Clamped to the floor so the next fade-in starts from 0.35, not from below it.
			if ( timeWarningFadeTime <= timeWarningFadeMinAlpha ) {
				timeWarningFadeTime = timeWarningFadeMinAlpha;
				if ( isTimeWarningFade ) {
					timeWarningFadeState	= TimeWarningFadeState.FADE_IN;
				} else {
					timeWarningFadeState	= TimeWarningFadeState.NONE;
				}
			}
			break;
		case TimeWarningFadeState.STOP :
			timeWarningFadeTime -= Time.deltaTime / TIME_WARNING_FADE_TIME;
			// Falls at the same rate as a fade-out, so a stop takes 0.5 s from full alpha and
			// 0.175 s from the 0.35 floor.
			if ( timeWarningFadeTime <= 0.0f ) {
				timeWarningFadeTime = 0.0f;
				if ( isTimeWarningFade ) {
					timeWarningFadeState	= TimeWarningFadeState.FADE_IN;
				} else {
					timeWarningFadeState	= TimeWarningFadeState.NONE;
				}
			}
			break;
		}
		
		// Written every frame in every state, so this loop alone sets the overlay's alpha.
		timeWarningFade.ColorA = timeWarningFadeDefAlpha * timeWarningFadeTime;
	}

	/// <summary>
	/// タッチ制限回数を隠す
	/// </summary>
	public void HideLimitPassCnt(int _teamNo)
	{
		// The shared anchor is hidden whatever team number is passed; in MULTI the team's own
		// counter in CharacterNameManager is hidden as well.
		limitPassCntAnchor.SetActive( false );

		if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) ) {
			SingletonCustom<CharacterNameManager>.Instance.HideCnt( _teamNo );
		}
	}

	/// <summary>
	/// タッチ制限回数を設定
	/// </summary>
	public void SetLimitPassCnt( int _teamNo, int _num )
	{
		// In MULTI each team's count is shown by CharacterNameManager; otherwise the team number
		// is not used and one shared sprite is chosen by count, e.g. 3 selects "text_five_pass_3".
		if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) ) {
			SingletonCustom<CharacterNameManager>.Instance.SetCnt( _teamNo, _num );
		} else {
			limitPassCntAnchor.SetActive( true );
			limitPassCntTex.SetSprite( "text_five_pass_" + _num );
		}
	}

	/// <summary>
	/// 時間制限の開始
	/// </summary>
	public void StartTimeLimit( int _teamNo, float _time )
	{
		SingletonCustom<CharacterNameManager>.Instance.GetCharacterName( _teamNo ).StartTimeLimit( _time );
	}

	/// <summary>
	/// 時間切れを伝える
	/// </summary>
	public void FinishTimeLimit( int _teamNo )
	{
		SingletonCustom<CharacterNameManager>.Instance.GetCharacterName( _teamNo ).FinishTimeLimit();
	}

	public bool IsTimeLimitFinish( int _teamNo )
	{
		return SingletonCustom<CharacterNameManager>.Instance.GetCharacterName( _teamNo ).IsFinishTimeLimit();
	}

	/// <summary>
	/// 得点表示の更新
	/// </summary>
	public void UpdateScoreDisplay( int _teamNo, int _score )
	{
		// The team number must be 0 or 1, since the array has two slots.
		playerScore[ _teamNo ].text = _score.ToString();	// 得点を反映させる
	}

	/// <summary>
	/// 得点演出の再生
	/// </summary>
	public float PlayAddScoreProduction( int _teamNo, int[] _score )
	{
		addScoreProduction.ShowAddScoreObj( _teamNo, schoolName, _score);

		// Returns the popup's SHOT_TIME so the caller can wait that long before going on.
		return this.addScoreProduction.SHOT_TIME;
	}

	/// <summary>
	/// セット番号の変更
	/// </summary>
	public void SetSetNo( int _setNo )
	{
		// The zero-based set index is shown one-based: 0 gives "セット1".
		quarterNo.text = "セット" + ( _setNo + 1 );
	}

	/// <summary>
	/// ゲーム終了時間背景変更
	/// </summary>
	public void ChangeTimeBackType( bool _additionalTime = false )
	{
		if ( _additionalTime ) {
		} else {
			timeBack.SetSprite( "play_time_back" );
		}
	}

	/// <summary>
	/// セットの結果取得
	/// </summary>
	public int GetTotalScore( int _teamNo, bool _real = false )
	{
		int total = 0;
		// Sums the team's score over every selected set; with SelectSetNum 3 and set scores 2, 0
		// and 1 the total is 3, and with no sets it is 0.
		for ( int setNo = 0; setNo < SingletonCustom<MainGameManager>.Instance.SelectSetNum; setNo++ ) {
			total += SingletonCustom<MainGameManager>.Instance.GetScore( _teamNo, setNo );
		}
		return total;
	}

	/// <summary>
	/// 勝利セット数の取得
	/// </summary>
	public int GetWinSetCount( int _teamNo, bool _real = false )
	{
		return 0;
	}

	/// <summary>
	/// 全セット制覇
	/// </summary>
	public bool CheckSetPerfect( int _setNo, int _teamNo, bool _real = false )
	{
		return false;
	}

	/// <summary>
	/// 全戦制覇
	/// </summary>
	public bool CheckResultPerfect( int _teamNo, bool _real = false )
	{
		return false;
	}

	/// <summary>
	/// 学校名をセットする
	/// </summary>
	private void SetSchoolName()
	{
		for ( int teamNo = 0; teamNo < schoolName.Length; teamNo++ ) {
			schoolName[ teamNo ] = SchoolData.GetCommonSchoolName( teamNo, false, GameSaveData.MainGameMode.NONE );
			// The label drops the last two characters of the full name, while schoolName keeps the
			// full name; a name shorter than two characters makes Remove throw.
			schoolNameText[ teamNo ].text = schoolName[ teamNo ].Remove( schoolName[ teamNo ].Length - 2, 2 );
		}
	}

	/// <summary>
	/// フェード
	/// </summary>
	public void Fade( float _time, float _delay )
	{
		// A copy of the fade sprite's colour, so that only alpha changes during the fade.
		Color color = fade.Color;
		color.a	= 1.0f;

		// Starts transparent but active, so the first tween fades in from 0.
		fade.ColorA = 0.0f;
		fade.gameObject.SetActive( true );
		// Fades in over half of _time after _delay; for example, _time 1 and _delay 0.2 fade in
		// from 0.2 s to 0.7 s.
		iTween.ColorTo( fade.gameObject, iTween.Hash(
			  iTween.PARAM_LIST.COLOR,		color
			, iTween.PARAM_LIST.TIME,		( _time * 0.5f )
			, iTween.PARAM_LIST.DELAY,		_delay
			, iTween.PARAM_LIST.EASE_TYPE,	iTween.EaseType.easeOutCubic
		));
		// Changing alpha here does not affect the first tween: Color is a struct, so iTween.Hash
		// already holds a boxed copy with alpha 1.
		color.a	= 0.0f;
		// Fades out over the other half, starting as the fade-in ends (0.7 s to 1.2 s in the
		// example); the end callback then resets and hides the sprite.
		iTween.ColorTo( fade.gameObject, iTween.Hash(
			  iTween.PARAM_LIST.COLOR,			color
			, iTween.PARAM_LIST.TIME,			( _time * 0.5f )
			, iTween.PARAM_LIST.DELAY,			( ( _time * 0.5f ) + _delay )
			, iTween.PARAM_LIST.EASE_TYPE,		iTween.EaseType.easeOutCubic
			, iTween.PARAM_LIST.CALL_END_METHOD, new System.Action( ( ) => {
				fade.ColorA = 0.0f;
				fade.gameObject.SetActive( false );
			} )
		));
	}
	
	/// <summary>
	/// UIオブジェクトの取得
	/// </summary>
	public Transform GetUiObject()
	{
		return uiObject;
	}

	#endregion

	#region Other Public Method

	/// <summary>
	/// 対戦プレイかどうか
	/// </summary>
	private bool IsMulti		{ get { return GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ); } }
	/// <summary>
	/// 日本語以外か
	/// </summary>
	public bool IsNotJapanese	{ get { return ( Application.systemLanguage != SystemLanguage.Japanese ); } }
	/// <summary>
	/// 言語変換後の値取得
	/// </summary>
	public string LanguageConvertValue { get { return ( IsNotJapanese ? "_english" : string.Empty ); } }

	/// <summary>
	/// ヒット数の加算
	/// </summary>
	public void AddHitNum( bool _myFlg )
	{
		// _myFlg true counts toward the own side's tally, false toward the opponent's; the same
		// split applies to every add and get below.
		if ( _myFlg ) {
			++roundMyHitNum;
		} else {
			++roundEnemyHitNum;
		}
	}
	/// <summary>
	/// ホームランヒット数の加算
	/// </summary>
	public void AddHomerunNum( bool _myFlg )
	{
		if ( _myFlg ) {
			++roundMyHomerunNum;
		} else {
			++roundEnemyHomerunNum;
		}
	}
	/// <summary>
	/// 三振数の加算
	/// </summary>
	public void AddStruckOutNum( bool _myFlg )
	{

		if ( _myFlg ) {
			++roundMyStruckOutNum;
		} else {
			++roundEnemyStruckOutNum;
		}
	}

	/// <summary>
	/// ヒット数の取得
	/// </summary>
	public int GetHitNum( bool _myFlg )
	{
		if ( _myFlg ) {
			return roundMyHitNum;
		} else {
			return roundEnemyHitNum;
		}
	}
	/// <summary>
	/// ホームランヒット数の取得
	/// </summary>
	public int GetHomerunNum( bool _myFlg )
	{
		if ( _myFlg ) {
			return roundMyHomerunNum;
		} else {
			return roundEnemyHomerunNum;
		}
	}
	/// <summary>
	/// 三振数の取得
	/// </summary>
	public int GetStruckOutNum( bool _myFlg )
	{
		if ( _myFlg ) {
			return roundMyStruckOutNum;
		} else {
			return roundEnemyStruckOutNum;
		}
	}

	/// <summary>
	/// チュートリアル初期化
	/// </summary>
	public void TutorialInit()
	{
		// Hides the HUD and the arrow manager for the tutorial; TutorialUpdate still ticks the
		// arrow manager but not the warning fade.
		uiObject		.gameObject	.SetActive( false );		// 無効化
		charaMarkArrowManager		.gameObject .SetActive( false );		// 無効化
	}
	/// <summary>
	/// チュートリアル更新
	/// </summary>
	public void TutorialUpdate()
	{
		charaMarkArrowManager.UpdateMethod();
	}

	#endregion
}
