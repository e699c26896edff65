/*
 * Runs the in-game pause menu: Open registers LayerEnd as the close callback of SceneManager's
 * current layer, pauses game states, fills the score table and shows the menu. Every button
 * handler, and ClosePause itself, first checks IsActive, which holds only while that current close
 * callback is this instance's LayerEnd, so input is ignored when another callback is current.
 * Closing, whether from the close button or through SceneManager calling LayerEnd, hides the menu,
 * completes the layer close and clears the pause flag. The title, court-select and retry buttons
 * ask through a yes/no dialog before closing the menu and loading another scene.
 */
using UnityEngine;

/// <summary>
/// ポーズ制御
/// </summary>
public class PauseManager : SingletonCustom<PauseManager>
{
	#region SerializeField

	[SerializeField, Header("ポジションボタン")]				private GameObject positionButton;			// ポジションボタン
	[SerializeField, Header("下部ボタン")]						private GameObject underButton;				// 下部ボタン
	[SerializeField, Header("操作パッド表示変更ボタン")]			private tk2dButtonController	showControlPadBtn;				// 操作パッド表示変更ボタン
	[SerializeField, Header("ポーズオブジェクト")]				private GameObject				pauseObj		= null;			// ポーズオブジェクト
	[SerializeField, Header("スコア表示")]						private ScoreTable				scoreTable		= null;			// スコア表示

	#endregion

	#region Member Field

	private			float				SCORE_TEXT_SPACE						= 83.50f;						// スコアテキストの間隔

	#endregion

	/// <summary>
	/// ポーズ終了
	/// </summary>
	private void LayerEnd( SceneManager.LayerCloseType _closeType )
	{
		// Reached when SceneManager closes the layer; ClosePause's IsActive check then decides
		// whether anything happens.
		ClosePause();
	}

	/// <summary>
	/// 表示
	/// </summary>
	private void OpenLayer()
	{
		// Must run before any handler is usable, since every handler returns early until this
		// callback is current.
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd );
	}

	/// <summary>
	/// 有効状態かどうか
	/// </summary>
	private bool IsActive()
	{
		// Delegate equality compares target and method, so a new delegate for this instance's
		// LayerEnd matches the one registered in OpenLayer.
		return ( SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose( LayerEnd ) );
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		OpenLayer();

		ShowHideUnderButton();

		// ポーズ状態にする
		StateBaseClass.SetPauseFlg( StateBaseClass.PAUSE_LEVEL.GAME );

		scoreTable.SettingScoreData( true );

		// Gives the pad button the texture for the current virtual-stick setting.
		if ( SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick ) {
			showControlPadBtn.TextureName = "pad_on";
		} else {
			showControlPadBtn.TextureName = "pad_off";
		}

		// ポーズ表示状態なので、これを表示。
		pauseObj.SetActive( true );
	}

	/// <summary>
	/// 下部ボタンの表示非表示
	/// </summary>
	private void ShowHideUnderButton()
	{
		// The position button is hidden in MULTI; the lower button row is shown only in SINGLE or
		// MULTI.
		positionButton.SetActive( !GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) );
		bool flg = ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) || GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) );
		underButton.SetActive( flg );
	}


	/// <summary>
	/// サウンドボタンクリックイベント
	/// </summary>
	public void ClickSoundButton()
	{
		if ( IsActive() == false ) { return; }
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// ヘルプボタンクリックイベント
	/// </summary>
	public void ClickHelpButton()
	{
		if ( IsActive() == false ) { return; }
		SingletonRuntime<Scene_Help>.Instance.ShowHelp( Scene_Help.HelpType.PLAY_DESC );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 操作パッド表示切り替えボタンクリックイベント
	/// </summary>
	public void ClickChangeShowControlPad()
	{
		if ( IsActive() == false ) { return; }
		// Flips the setting, then updates the button texture to match it, as Open does.
		SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick = !SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick;

		if ( SingletonCustom<ControllerManager>.Instance.IsShowVirtualStick ) {
			showControlPadBtn.TextureName = "pad_on";
		} else {
			showControlPadBtn.TextureName = "pad_off";
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 閉じるボタンクリックイベント
	/// </summary>
	public void ClickCloseButton()
	{
		if ( IsActive() == false ) { return; }
		ClosePause();

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void ClosePause()
	{
		if ( IsActive() == false ) { return; }
		// ポーズを解除する
		CAC.MCM.IsOptionalControl = !GameSaveData.GetCharaControlAssist();

		pauseObj.SetActive( false );

		// CloseLayerのスタック
		SingletonCustom<SceneManager>.Instance.CloseComplete();

		// Game states resume only after the menu is hidden and the layer close completed.
		StateBaseClass.SetPauseFlg( StateBaseClass.PAUSE_LEVEL.NONE );
	}

	/// <summary>
	/// ポジションボタンクリックイベント
	/// </summary>
	public void ClickPositionButton()
	{
		if ( IsActive() == false ) { return; }
		CAC.SDD.OpenDialog( 0 );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// タイトルボタンクリックイベント
	/// </summary>
	public void ClickTitleButton()
	{
		if ( IsActive() == false ) { return; }
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );

		string message = "現在のゲームを終了して" + System.Environment.NewLine + "タイトルに戻ります";

		// In TOURNAMENT the prompt warns that going back to the title forfeits the match.
		if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.TOURNAMENT ) ) {
			message = "このままタイトルへ戻ると" + System.Environment.NewLine + "試合を棄権することになり" + System.Environment.NewLine + "ます。よろしいでしょうか？";
		}
		// The two actions pair with the button labels by position: the first runs for はい and the
		// second, which does nothing, for いいえ.
		SingletonCustom<DM>.Instance.OpenDialog( DM.PARAM_LIST.DIALOG_TEXT, message
												, DM.PARAM_LIST.SHOW_BACK_FADE, true
												, DM.PARAM_LIST.DIALOG_SIZE_H, 380.0f
												, DM.PARAM_LIST.DIALOG_SIZE_W, 630.0f
												, DM.PARAM_LIST.CALL_BACK, DM.List( new System.Action[] {
													( ) => { 
														// The menu is closed before the scene change so the
														// pause flag is cleared first.
														ClosePause();
														if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.TOURNAMENT ) ) {
															// In a tournament a retire is recorded before
															// leaving for the title.
															GameSaveData.TournamentRetire( -1, -1, GameSaveData.TournamentType.MAX, true, true );
														}
														SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false );
													},
													( ) => { }
												} )
												, DM.PARAM_LIST.BUTTON_TEXT, DM.List( "はい", "いいえ" )
												);
	}

	/// <summary>
	/// コート選択に戻る
	/// </summary>
	public void ClickReturnCoatSelect()
	{
		if ( IsActive() == false ) { return; }
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		string message = "現在のゲームを終了して" + System.Environment.NewLine + "コート選択に戻ります";
		SingletonCustom<DM>.Instance.OpenDialog( DM.PARAM_LIST.DIALOG_TEXT, message
												, DM.PARAM_LIST.SHOW_BACK_FADE, true
												, DM.PARAM_LIST.DIALOG_SIZE_H, 380.0f
												, DM.PARAM_LIST.DIALOG_SIZE_W, 630.0f
												, DM.PARAM_LIST.CALL_BACK, DM.List( new System.Action[] {
													( ) => { 
														ClosePause();
														SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.AREA_SELECT, LoadingManager.FADE_TYPE.OUT, false );
													},
													( ) => { }
												} )
												, DM.PARAM_LIST.BUTTON_TEXT, DM.List( "はい", "いいえ" )
												);
	}

	/// <summary>
	/// リトライボタンクリックイベント
	/// </summary>
	public void ClickRetryButton()
	{
		if ( IsActive() == false ) { return; }
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		string message = "リトライしますか？";
		SingletonCustom<DM>.Instance.OpenDialog( DM.PARAM_LIST.DIALOG_TEXT, message
			, DM.PARAM_LIST.SHOW_BACK_FADE, true
			, DM.PARAM_LIST.DIALOG_SIZE_H, 380.0f
			, DM.PARAM_LIST.DIALOG_SIZE_W, 630.0f
			, DM.PARAM_LIST.CALL_BACK, DM.List( new System.Action[] {
													( ) => { 
														ClosePause();
														// Retry reloads MAIN_GAME with the same fade used
														// for the other exits.
														SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false );
													},
													( ) => { }
												} )
			, DM.PARAM_LIST.BUTTON_TEXT, DM.List( "はい", "いいえ" )
			);

	}

	/// <summary>
	/// 表示中かどうか
	/// </summary>
	public bool IsShow() { return this.pauseObj.activeSelf; }
}
