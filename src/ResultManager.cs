/*
 * Drives the screen shown after a match. Open registers this object's close callback with
 * SceneManager, reads the win/lose/draw outcome, fills the score table and the per-character point
 * lists, then picks buttons, effects and voice lines by main game mode. Tournament mode saves the
 * set counts and sets up rematch or return buttons. Network mode stores the result in PlayerPrefs,
 * sends it to the server, and starts the result production only from the send callback.
 * Multiplayer shows its own effect and voices, and other modes go straight to
 * ShowResultProduction. Every button handler passes two gates first: IsActive, which needs this
 * object's callback to still be the current layer close callback, and btnClickInterval, which
 * Update counts down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// リザルト画面を管理するクラス
/// </summary>
public class ResultManager : MonoBehaviour
{
    /// <summary>
    /// 勝敗結果列挙
    /// </summary>
    public enum ResultData
    {
        /// <summary>
        /// The numeric values are used as indexes: LOSE (1) and DRAW (2) pick entries of
        /// resultEffectName directly, and in multiplayer the value is written into the big player
        /// mark's texture name.
        /// </summary>
        WIN = 0, LOSE = 1, DRAW = 2
    }

    //-----

    [Header("ボタンアンカー"), SerializeField] private Transform btnAnchor;
    [Header("戻るボタン"), SerializeField] private GameObject rtnButton;
    [Header("再試合")]	 [SerializeField] private GameObject reMatchButton;
    [Header("タイトル")]	 [SerializeField] private GameObject titleButton;
    [Header("リトライ"), SerializeField] private GameObject retryButton;
    [Header("スコア表示"), SerializeField] private ScoreTable scoreTable;
    
    [Header("エフェクトアンカー"), SerializeField] private Transform effectAnchor;

    /// <summary>
    /// Shown only for a decided multiplayer match, where its texture name is rewritten from
    /// resultData.
    /// </summary>
    [Header("プレイヤーマーク大"), SerializeField] private tk2dSpriteController playerMarkBig;

    //リザルトエフェクト名
    private string[] resultEffectName = new string[] { "WinEffect", "LoseEffect", "DrawEffect", "ReMatchEffect", "PerfectResultEffect" };

    //勝敗結果データ
    private ResultData resultData = ResultData.DRAW;

    /// <summary>
    /// When true, wins use the effect at PERFECT_EFFECT_INDEX and the perfect voice lines instead
    /// of the normal win ones.
    /// </summary>
    private bool isPerfect = false;
    // パーフェクト勝利エフェクトの要素番号
    private readonly int PERFECT_EFFECT_INDEX = 4;

    //=====追加分=====

    [Header("アウト時経過時間(分)リスト"), SerializeField] TextMeshPro outMinutesList = null;   //アウト時経過時間(分)リスト
    /// <summary>
    /// Indexed by team number (PT.Player1, PT.Player2 and CharacterScript.TeamNo), so it needs one
    /// entry per team, as does charaNameList.
    /// </summary>
    [Header("得点リスト"), SerializeField] TextMeshPro[] getPointList = null;                   //得点リスト
    [Header("アウトチーム矢印表示リスト"), SerializeField] TextMeshPro outTeamArrowList = null;  //アウトチーム矢印表示リスト
    [Header("チーム名リスト"), SerializeField] TextMeshPro teamNameList = null;                 //チーム名リスト
    [Header("キャラリスト"), SerializeField] TextMeshPro[] charaNameList = null;                //キャラリスト
    [Header("シュートキャラリストスクロール"), SerializeField] ScrollManager outCharaListScroll = null;          //シュートキャラリストスクロール
    [Header("シュートキャラリストスクロールバー"), SerializeField] ScrollBarManager outCharaListScrollBar = null; //シュートキャラリストスクロールバー
    /// <summary>
    /// Entry 0 shows Player1's school and entry 1 shows Player2's.
    /// </summary>
    [Header("学校名テキスト"), SerializeField] private TextMeshPro[] schoolNameText = new TextMeshPro[2];

    //セットのスコアテーブルの幅
    private readonly float SCORE_TEXT_SPACE = 91.0f;

    //ボタン押下インターバル
    float btnClickInterval = 0.5f;

    private void OnDisable()
    {
        // Stops any Invoke calls still pending on this behaviour so none fire after it is
        // disabled.
        CancelInvoke();
    }

    #region レイヤー関係

    /// <summary>
    /// レイヤーが閉じる際の処理
    /// </summary>
    /// <param name="_closeType">レイヤー終了タイプ</param>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // Closing the layer leaves the screen for the same scene the return button picks, but
        // without the button sound.
        ReturnScene();
    }

    /// <summary>
    /// レイヤーを開く
    /// </summary>
    private void OpenLayer()
    {
        // Registering LayerEnd is what makes IsActive return true, so no button handler responds
        // until Open has run.
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// アクティブの状態
    /// </summary>
    private bool IsActive()
    {
        // Delegate equality holds only while the current close callback is this instance's
        // LayerEnd, so once another callback becomes current every button handler returns at once.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }
    #endregion

    /// <summary>
    /// 開く処理
    /// </summary>
    public void Open()
    {
        OpenLayer();

        // The outcome is read once here, and every later branch, effect and voice choice depends
        // on it.
        resultData = CAC.MGM.GetResultData();

        //スコア表示
        scoreTable.SettingScoreData();

        //シュートテキスト表示
        SettingGoalData();

        //ツアーナメント開催の場合レーティング計算
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
        {
            //試合結果保存
            GameSaveData.SetTournamentBattleResult(CAC.MGM.GetGetSetNum(PT.Player1), CAC.MGM.GetGetSetNum(PT.Player2), -1, -1, GameSaveData.TournamentType.MAX, true, true);

            //タイトルボタン表示しない
            titleButton.SetActive(false);

            //引き分けの場合は再試合ボタンのみ表示
            if (resultData == ResultData.DRAW)
            {
                // On a tournament draw the rematch button is added and retry keeps its state. A
                // decided tournament match hides retry and moves the anchor to x 113 so the return
                // button sits centred.
                reMatchButton.SetActive(true);
            }
            else
            {
                //リトライ・タイトルボタン表示しない
                retryButton.SetActive(false);

                //戻るボタンを中心に配置
                btnAnchor.SetLocalPositionX(113.0f);
            }
            // 戻るボタンを有効
            rtnButton.SetActive(true);
        }
        //通信の場合レーティング計算
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
            // The result is stored as its integer value (WIN 0, LOSE 1, DRAW 2) under a key equal
            // to the enum member's name.
            PlayerPrefs.SetInt(nameof(GameSaveData.SaveDataKey.DEFINE_BATTLE_RESULT), (int)resultData);

            //リトライボタン非表示
            retryButton.SetActive(false);

            //戻るボタンを中心に配置
            btnAnchor.SetLocalPositionX(113.0f);

            //戻るボタンアクティベート
            rtnButton.SetActive(true);

            // No effect starts here; the network case below only breaks, and the production waits
            // for the send callback.
            StartOnlineResultNetwork();
        }
        //通常プレイモード関係なく試合終了音楽を再生し演出表示　一部演出を除く
        switch (GameSaveData.GetSelectMainGameMode())
        {
            case GameSaveData.MainGameMode.NETWORK:
                break;
            //対戦ゲームモードの場合
            case GameSaveData.MainGameMode.MULTI:

                //引き分けの場合
                if (resultData == ResultData.DRAW)
                {
                    //引き分けエフェクト表示
                    Instantiate(Resources.Load(resultEffectName[((int)ResultData.DRAW)]), effectAnchor.position, Quaternion.identity, effectAnchor);
                    //引き分け用音声再生
                    VoicePlayDraw();
                }
                else
                {
                    //どちらが勝ったか表示する画像のアクティベート
                    playerMarkBig.gameObject.SetActive(true);
                    // Every "0" in the texture name is replaced with the result value, so a WIN
                    // (0) leaves the name unchanged and a LOSE (1) turns each 0 into 1; the mark
                    // follows which player won.
                    playerMarkBig.TextureName = playerMarkBig.TextureName.Replace("0", ((int)resultData).ToString());

                    //エフェクトアンカーのローカルポジションX値の加算
                    effectAnchor.AddLocalPositionX(111.0f);

                    // The anchor is shifted 111 units right before spawning, and the effect is
                    // then scaled to 0.85. Index 0 is the win effect and index 4 the perfect one.
                    int effectNumber = isPerfect ? PERFECT_EFFECT_INDEX : 0;

                    (Instantiate(Resources.Load(resultEffectName[effectNumber]), effectAnchor.position, Quaternion.identity, effectAnchor) as GameObject).transform.SetLocalScale(0.85f, 0.85f, 1.0f);

                    //対戦ゲームモード勝利音声再生
                    VoicePlayWinMulti(resultData == ResultData.WIN);
                }

                //対戦ゲームモード終了SE再生
                SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.MULTI_RESULT);
                // The multiplayer result sound plays for draws and wins alike, after the voice
                // calls.
                break;

            //その他のゲームモードの場合
            default:
                //かったらレビュー表示
                if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
                {
                    if (resultData == ResultData.WIN)
                    {
                        // Only a single-player win opens the review dialog, and the production
                        // below starts right after it in the same call.
                        ReviewDialog.Show();
                    }
                }

                // 演出を開始する
                ShowResultProduction();

                break;
        }

        //最初から再生されていたメインゲームBGMを停止する
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAIN_GAME);
    }

    private void Update()
    {
        // Counts down from 0.5 every frame and keeps going below zero. Handlers only compare it
        // with zero, so buttons respond half a second after this component starts updating.
        btnClickInterval -= Time.deltaTime;
    }

    /// <summary>
    /// 試合結果演出を表示
    /// </summary>
    public void ShowResultProduction()
    {
        //引き分けの場合
        if (resultData == ResultData.DRAW)
        {
            // ツアーナメント時のみ別演出を表示する
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
            {
                // Index 3 is used only for a tournament draw, paired with the draw voice followed
                // by the restart voice.
                Instantiate(Resources.Load(resultEffectName[3]), effectAnchor.position, Quaternion.identity, effectAnchor);

                // 再戦
                VoicePlayDraw(true);
            }
            // 別ゲームモード時のみ従来の引き分けの表示
            else
            {
                Instantiate(Resources.Load(resultEffectName[((int)ResultData.DRAW)]), effectAnchor.position, Quaternion.identity, effectAnchor);

                //引き分け用音声再生
                VoicePlayDraw();
            }

            //引き分け時リザルトSE再生
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.DRAW);
        }
        else if (resultData == ResultData.WIN)
        {
            //勝利時リザルトSE再生
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.WIN);

            //勝利音声再生
            VoicePlayWin();

            int effectNumber = isPerfect ? PERFECT_EFFECT_INDEX : 0;

            //勝利時エフェクト表示
            Instantiate(Resources.Load(resultEffectName[effectNumber]), effectAnchor.position, Quaternion.identity, effectAnchor);
        }
        else
        {
            //敗北時リザルトSE再生
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.LOSE);

            //敗北音声再生
            VoicePlayLose();
            //敗北時エフェクト表示
            Instantiate(Resources.Load(resultEffectName[((int)ResultData.LOSE)]), effectAnchor.position, Quaternion.identity, effectAnchor);
        }
    }

    /// <summary>
    /// 通信対戦リザルト画面
    /// </summary>
    private void StartOnlineResultNetwork()
    {
        // The callback captures isFalse, so once the failure dialog has opened in this call, later
        // replies to the same request neither reopen it nor start the production. Choosing retry
        // calls this method again, which starts with a fresh flag.
        bool isFalse = false;
        //試合結果送信
        SingletonCustom<NiftyNetwork>.Instance.CallBattleResult((resultData == ResultData.DRAW) ? (NiftyNetwork.BATTLE_RESULT.DRAW) : ((resultData == ResultData.WIN) ? (NiftyNetwork.BATTLE_RESULT.WIN) : (NiftyNetwork.BATTLE_RESULT.LOSE)), SingletonCustom<GameUiManager>.Instance.GetTotalScore(PT.Player1), SingletonCustom<GameUiManager>.Instance.GetTotalScore(PT.Player2), (_data) =>
        {
            // The result was mapped to the server's enum and sent with both players' total scores
            // from GameUiManager. Any reply other than FALSE starts the production.
            if ((_data.result == NiftyNetwork.RESULT.FALSE) && (!isFalse))
            {
                SingletonCustom<DM>.Instance.OpenDialog(
                    DM.PARAM_LIST.DIALOG_TEXT, "通信に失敗しました" + Environment.NewLine + "通信環境のよい場所" + Environment.NewLine + "でお試しください",
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List("タイトル", "リトライ"),
                    DM.PARAM_LIST.CALL_BACK, DM.List(() =>
                    {
                        // Title leaves the result screen without sending again.
                        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
                    },
                     () =>
                     {
                         // Retry sends the same result again through a new request.
                         StartOnlineResultNetwork();
                     }),
                    DM.PARAM_LIST.SHOW_BACK_FADE, true
                );
                isFalse = true;
                return;
            }

            // 例外切断で未実施の場合でも演出を表示する
            if (!isFalse)
            {
                // 演出を開始する
                ShowResultProduction();
            }
        });
    }

    #region 音声再生関数

    /// <summary>
    /// パーフェクトかどうかを判別して対応する音声を流す
    /// </summary>
    private void VoicePlayWin()
    {
        if (isPerfect)
        {
            // パーフェクト勝利
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.PERFECT_GAME, false, 0.0f, 1.0f, 1.0f, 2.5f, false);
        }
        else
        {
            // 勝利
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.RESULT_WIN, false, 0.0f, 1.0f, 1.0f, 2.5f, false);
        }
    }

    /// <summary>
    /// 対戦メインゲーム勝利音声再生
    /// </summary>
    /// <param name="_is1PWin">1Pが勝ったかどうか</param>
    private void VoicePlayWinMulti(bool _is1PWin)
    {
        // 勝者
        SingletonCustom<AudioManager>.Instance.VoicePlay(_is1PWin ? AudioManager.VOICE_GIRL_INDEX.ONE_PLAYER : AudioManager.VOICE_GIRL_INDEX.TWO_PLAYER, false, 0.0f, 1.0f, 1.0f, 3.4f, false);

        // 再生終了後に再生
        if (isPerfect)
        {
            // パーフェクト勝利
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.PERFECT, false, 0.0f, 1.0f, 1.0f, 4.0f, false);
        }
        else
        {
            // 勝利
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.RESULT_WIN, false, 0.0f, 1.0f, 1.0f, 4.0f, false);
        }
    }

    private void VoicePlayLose()
    {
        // 敗北
        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.RESULT_LOSE, false, 0.0f, 1.0f, 1.0f, 3.5f, false);
    }

    /// <summary>
    /// 引き分け用音声再生
    /// </summary>
    /// <param name="_isTournament"></param>
    private void VoicePlayDraw(bool _isTournament = false)
    {
        // 引き分け
        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.RESULT_DRAW, false, 0.0f, 1.0f, 1.0f, 3.2f, false);

        // 再生終了後に再生
        if (_isTournament)
        {
            // 再試合
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.RESULT_RESTART, false, 0.0f, 1.0f, 1.0f, 4.0f, false);
        }
    }

    #endregion

    /// <summary>
    /// シュートテキストデータを設定する
    /// </summary>
    private void SettingGoalData()
    {
        //テキストの初期化
        outMinutesList.text = String.Empty;
        // Both team columns are cleared first because the loop below only appends to the text.
        getPointList[PT.Player1].text = String.Empty;
        getPointList[PT.Player2].text = String.Empty;
        teamNameList.text = String.Empty;
        charaNameList[PT.Player1].text = String.Empty;
        charaNameList[PT.Player2].text = String.Empty;

        CharaScore charaScore = SingletonCustom<MainGameManager>.Instance.GetPointHistory();

        List<CharacterScript> pointRank = charaScore.GetPointRanking();

        // Rows follow GetPointRanking order. Each row writes its point and name only into its own
        // team's column, but the break below goes into every column so row i lines up across
        // columns. Example: with ranking A (team 0, 3 points) then B (team 1, 2 points), team 0
        // reads "3点" plus a break and team 1 reads a break plus "2点". N rows give N-1 breaks.
        for (int i = 0; i < pointRank.Count; i++)
        {

            int teamNo = pointRank[i].TeamNo;
            int point = charaScore.CharaGetPoint(pointRank[i]);
            string name = pointRank[i].GetName();

            //得点
            getPointList[teamNo].text += point.ToString() + "点";
            //キャラ名
            charaNameList[teamNo].text += name;

            //一列劣らないために
            if (i != (pointRank.Count - 1))
            {
                outMinutesList.text += Environment.NewLine;
                getPointList[PT.Player1].text += Environment.NewLine;
                getPointList[PT.Player2].text += Environment.NewLine;
                teamNameList.text += Environment.NewLine;
                charaNameList[PT.Player1].text += Environment.NewLine;
                charaNameList[PT.Player2].text += Environment.NewLine;
            }
        }

        // 学校名表示
        schoolNameText[0].text = SchoolData.GetCommonSchoolName(PT.Player1);
        schoolNameText[1].text = SchoolData.GetCommonSchoolName(PT.Player2);
        // The scroll end is half the preferred height of team 0's point column, which grows with
        // the number of rows, so more scorers give a longer scroll range.
        float add = 0.0f;
        //１行データに合わせた高さ(大きさ)計算
        add = getPointList[PT.Player1].preferredHeight / 2.0f;

        //大きさ設定
        outCharaListScroll.SetEndAnchorPos(0.0f, add, 0.0f);
    }

    #region UIイベント関数

    /// <summary>
    /// タイトル(カレンダー)戻るボタン
    /// </summary>
    public void ClickTitleButton()
    {
        // Each handler returns silently if the screen is not the active layer or the click
        // interval has not yet run out.
        if (!IsActive()) return;

        //クリックインターバル中は生成しない
        if (btnClickInterval > 0.0f)
        {
            return;
        }

        // Title and retry go straight to their scenes in any game mode, while the return button
        // goes through ReturnScene.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // 学校のチャイムを停止する
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.SCHOOL_CHIME);
    }

    /// <summary>
    /// リトライボタン
    /// </summary>
    public void ClickRetryButton()
    {
        if (!IsActive()) return;

        //クリックインターバル中は生成しない
        if (btnClickInterval > 0.0f)
        {
            return;
        }

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // 学校のチャイムを停止する
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.SCHOOL_CHIME);
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void ClickRtnButton()
    {
        if (!IsActive()) return;

        //クリックインターバル中は生成しない
        if (btnClickInterval > 0.0f)
        {
            return;
        }

        // Same destination as closing the layer, plus the button sound.
        ReturnScene();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// シーンに戻る
    /// </summary>
    private void ReturnScene()
    {
        // Network mode returns to online battle, tournament mode to the tournament scene, and any
        // other mode to the title. The school chime is stopped on every path.
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
        }
        else if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT))
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT);
        }
        else
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
        }
        // 学校のチャイムを停止する
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.SCHOOL_CHIME);
    }

    /// <summary>
    /// LINE共有ボタン
    /// </summary>
	public void ClickLineButton()
    {
        if (!IsActive()) return;

        //クリックインターバル中は生成しない
        if (btnClickInterval > 0.0f)
        {
            return;
        }

        // Same gates as the other buttons; the share itself is handed to PostShare.
        PostShare.ToLINE();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

	/// <summary>
    /// Twitter共有ボタン
    /// </summary>
    public void ClickTwitterButton()
    {
        if (!IsActive()) return;

        //クリックインターバル中は生成しない
        if (btnClickInterval > 0.0f)
        {
            return;
        }

        PostShare.ToTwitter();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    #endregion
}
