/*
 * Runs a scripted volleyball tutorial in five stages: serve, receive and toss, spike, block, and a
 * closing stage. Each stage is a method that shows one line of character speech per tap from its
 * array in TutorialTextData. The current stage sits in tutorialMethod, and tutorialIdx points into
 * its array. ClickTutorial calls the stage through CheckFinishTutorial until the text runs out;
 * the stage then raises a wait flag and builds a practice rally through the matching CheckInit
 * method. CallNextTutorial uses that flag to pick the next stage, and CheckActionReset rebuilds
 * the practice after a failed attempt. After the closing text, the tutorial is recorded as done
 * and the title scene loads.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : SingletonCustom<TutorialManager>
{
    public enum ShootType
    {
        TOSS,
        SPIKE,
        ATTACK,
        BLOCK
    }
    /// <summary>
    /// Starts as TOSS; this class only stores it and reports it through SetShootType, GetShootType
    /// and CheckShootType.
    /// </summary>
    ShootType shootType = ShootType.TOSS;

    /// <summary>
    /// Holds the virtual stick setting from before Init forced it on, so ClickTutorial can restore
    /// it when leaving for the title.
    /// </summary>
    private bool IsShowVirtualStickBuf = false;
    [SerializeField][Header("操作アニメ")]
    private TutorialAnimation animation = null;

    [SerializeField][Header("指カーソル")]
    private tk2dSprite spCursor = null;

    [SerializeField][Header("キャラアンカー")]
    private GameObject charaAnchor = null;

    [SerializeField][Header("チュートリアル用タッチブロック")]
    private GameObject tutorialTouchBlock = null;

    [SerializeField][Header("チュートリアル用フェード")]
    private GameObject tutorialFade = null;

    [SerializeField][Header("お題表示下地")]
    private tk2dSlicedController themeDescBack = null;

    [SerializeField][Header("お題説明テキスト")]
    private TMPro.TextMeshPro themeDescText = null;
    /// <summary>
    /// Resting local Y of the theme panel; HideThemeDesc slides back to it, while _ShowThemeDesc
    /// slides the panel to 0.
    /// </summary>
    private float themeLocalYDef = 0f;

    /// <summary>
    /// Slide-in time in seconds; the slide-out in HideThemeDesc uses half of it, 0.625 s.
    /// </summary>
    private float themeMoveTime = 1.25f;

    /// <summary>
    /// Position of the next line to show in the current stage's text array; CheckFinishTutorial
    /// steps it after each shown line and zeroes it when a stage's text is used up.
    /// </summary>
    private int tutorialIdx = 0;

    /// <summary>
    /// Non-null only while a reset coroutine is pending, so CheckActionReset starts at most one at
    /// a time.
    /// </summary>
    private Coroutine resetActionCoroutine = null;

    private delegate bool TutorialMethod();
    /// <summary>
    /// Current stage: returns true when it showed a line and false once its array is used up. It is
    /// first assigned inside Init's delayed callback, so taps must not reach CheckFinishTutorial
    /// before then.
    /// </summary>
    private TutorialMethod tutorialMethod = null;

    /// <summary>
    /// Set by a stage when its practice starts and cleared by _CallNextTutorial. That coroutine and
    /// _CheckActionReset both test the four flags in the order serve, receive-and-toss, spike,
    /// block, and act on the first one that is set.
    /// </summary>
    public bool IsWaitServe { get; set; } = false;
    public bool IsWaitRecieveAndToss { get; set; } = false;
    public bool IsWaitSpike { get; set; } = false;
    public bool IsWaitBlock { get; set; } = false;

    public bool IsWaitGauge { get; set; } = false;
    public bool IsWaitSuper { get; set; } = false;
    /// <summary>
    /// True while _Toss waits for the ball to fall; the property is public, and clearing it ends
    /// that wait at once.
    /// </summary>
    public bool IsAutoToss { get; set; } = false;

    /// <summary>
    /// True from the end of a stage's text until CallNextTutorial; CheckActionReset does nothing
    /// otherwise, and the closing stage never sets it.
    /// </summary>
    bool isPractice = false;

    public void Init()
    {
        // Forces the virtual stick on, fixes both school selections, first attack and area, and
        // keeps play stopped until a practice starts.
        IsShowVirtualStickBuf = CAC.CM.IsShowVirtualStick;
        CAC.CM.IsShowVirtualStick = true;

        SchoolData.SetSelectSchoolNo(0, 0, true);
        SchoolData.SetSelectSchoolNo(1, 1, true);

        GameSaveData.SetFirstPlayerFirstAttack(true);
        GameSaveData.SetSelectArea(0, GameSaveData.MainGameMode.NONE, true);
        CAC.MGM.TutorialGameActive(false, MainGameManager.GameState.GAME_END);

        // Must be read here, before any ShowThemeDesc tween moves the panel, or HideThemeDesc
        // would return the panel to the wrong height.
        themeLocalYDef = themeDescBack.transform.localPosition.y;
        WaitAfterExec(1f, ()=> { 

            ShowThemeDesc(TutorialTextData.themeDesc[0]);
            tutorialFade.SetActive(true);

            //キャラ表示
            SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_1, 1.0f, true, 0.5f);

            SingletonCustom<CharacterManager>.Instance.ShowWord(TutorialTextData.arrayText_0[tutorialIdx], 0.5f);
            tutorialIdx++;

            tutorialMethod = Serve;
        });
    }

    public void ChangeUniform()
    {
    }

    /// <summary>
    /// Tap handler for the dialogue. It returns after each line unless CheckFinishTutorial reports
    /// that the closing stage is used up; only then does it save completion, restore the stick
    /// setting and load the title. _CallNextTutorial also calls it to show a new stage's first
    /// line.
    /// </summary>
    public void ClickTutorial()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // 終わりかどうか
        if (!CheckFinishTutorial())
        {
            return;
        }

        //チュートリアルが完了したことを記録
        GameSaveData.SetTutorial(true);

        tutorialTouchBlock.SetActive(false);
        tutorialFade.SetActive(false);

        //キャラ非表示
        SingletonCustom<CharacterManager>.Instance.Hide(0f, false, 0.5f);
        SingletonCustom<CharacterManager>.Instance.HideWord();

        //タイトルに戻る
        CAC.CM.IsShowVirtualStick = IsShowVirtualStickBuf;
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
    }

    /// <summary>
    /// Calls the current stage. When the stage showed a line, this steps tutorialIdx and returns
    /// false. When the stage ran out, this tears down the dialogue UI and zeroes tutorialIdx for
    /// the next stage; it returns true only for Complete, and every other stage enters practice
    /// instead. Example: Serve shows index 9 and tutorialIdx becomes 10. On the next call 10 is not
    /// below 10, so Serve starts the practice, and this returns false with isPractice set.
    /// </summary>
    bool CheckFinishTutorial()
    {
        //次のテキストがあるかチェック
        if (tutorialMethod())
        {
            //あるならテキストを進める
            tutorialIdx++;
            return false;
        }

        // Clears the last tap's input and the antenna flag before play resumes in the practice.
        CAC.CM.ResetTapData(0);
        CAC.Ball.IsPassingOutAntenna = false;
        tutorialTouchBlock.SetActive(false);
        tutorialFade.SetActive(false);

        //アニメーション停止
        animation.Hide(TutorialAnimation.Type.MAX);

        //キャラ非表示
        SingletonCustom<CharacterManager>.Instance.Hide(0f, false, 0.5f);
        SingletonCustom<CharacterManager>.Instance.HideWord();

        tutorialIdx = 0;
        // Delegate equality compares target and method, so this matches the Complete delegate
        // assigned in _CallNextTutorial.
        if (tutorialMethod == Complete)
        {
            return true;
        }

        isPractice = true;

        return false;
    }

    /// <summary>
    /// Stage one. While lines remain, it picks the face and the finger or arrow animations by
    /// index, shows the line and returns true. At the end it builds the serve practice and raises
    /// IsWaitServe. The case numbers are positions in arrayText_0, so inserting a line shifts what
    /// every case applies to.
    /// </summary>
    bool Serve()
    {
        if (tutorialIdx < TutorialTextData.arrayText_0.Length)
        {
            switch (tutorialIdx)
            {
                case 7:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_0, 1.0f, false, 0.5f);
                    SingletonCustom<CharacterManager>.Instance.HideEffect();
                    break;
                case 9:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_1, 1.0f, false, 0.5f);
                    break;
                default:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.NORMAL, 1.0f, false, 0.5f);
                    break;
            }
            SingletonCustom<CharacterManager>.Instance.ShowWord(TutorialTextData.arrayText_0[tutorialIdx]);

            switch (tutorialIdx)
            {
                case 3:
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 0);
                    animation.Play(TutorialAnimation.Type.MOVE_FINGER, 0);
                    break;
                case 4:
                    animation.Hide(TutorialAnimation.Type.MOVE_FINGER);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 1);
                    animation.Play(TutorialAnimation.Type.PUSH_FINGER, 1);
                    break;
                case 5:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    animation.Play(TutorialAnimation.Type.GAUGE_CHARGE, 2);
                    animation.Play(TutorialAnimation.Type.HOLD_FINGER, 1);
                    break;
                case 7:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    animation.Play(TutorialAnimation.Type.GAUGE_CHARGE, 1);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 2);
                    break;
                case 8:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 0);
                    animation.Play(TutorialAnimation.Type.MOVE_FINGER, 0);
                    break;
                case 9:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    break;
            }

            // HideThemeDesc runs first, as an argument: the panel slides out, and the new heading
            // slides in after the returned 0.625 s.
            if (tutorialIdx == 2)
            {
                ShowThemeDesc(TutorialTextData.themeDesc[1], HideThemeDesc());
            }
            return true;
        }

        ServeCheckInit();

        IsWaitServe = true;
        return false;
    }

    /// <summary>
    /// Stage two follows the same pattern over arrayText_1 and adds voice clips at indices 0, 1 and
    /// 7. At the end it raises IsWaitRecieveAndToss and builds the receive practice.
    /// </summary>
    bool RecieveAndToss()
    {
        if (tutorialIdx < TutorialTextData.arrayText_1.Length)
        {
            switch (tutorialIdx)
            {
                case 0:
                case 7:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_1, 1.0f, false, 0.5f);
                    break;
                case 3:
                case 4:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_0, 1.0f, false, 0.5f);
                    SingletonCustom<CharacterManager>.Instance.HideEffect();
                    break;
                default:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.NORMAL, 1.0f, false, 0.5f);
                    break;
            }
            SingletonCustom<CharacterManager>.Instance.ShowWord(TutorialTextData.arrayText_1[tutorialIdx]);

            switch (tutorialIdx)
            {
                case 2:
                    animation.Play(TutorialAnimation.Type.CHANGE_BALL_OUTLINE_COLOR, 0);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 1);
                    animation.Play(TutorialAnimation.Type.PUSH_FINGER, 1);
                    break;
                case 3:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    break;
                case 5:
                    animation.Play(TutorialAnimation.Type.GAUGE_CHARGE, 3);
                    animation.Play(TutorialAnimation.Type.HOLD_FINGER, 1);
                    break;
                case 6:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 0);
                    animation.Play(TutorialAnimation.Type.MOVE_FINGER, 0);
                    break;
                case 7:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    break;
            }

            switch (tutorialIdx)
            {
                case 0:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_1);
                    break;
                case 1:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_9);
                    break;
                case 7:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_8);
                    break;
            }

            if (tutorialIdx == 1)
            {
                ShowThemeDesc(TutorialTextData.themeDesc[2], HideThemeDesc());
            }
            return true;
        }

        IsWaitRecieveAndToss = true;
        RecieveAndTossCheckInit();

        return false;
    }

    /// <summary>
    /// Stage three over arrayText_2 ends in IsWaitSpike and SpikeCheckInit; indices 0, 1 and 7 also
    /// play voices.
    /// </summary>
    bool Spike()
    {
        if (tutorialIdx < TutorialTextData.arrayText_2.Length)
        {
            switch (tutorialIdx)
            {
                case 0:
                case 7:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_1, 1.0f, false, 0.5f);
                    break;
                case 3:
                case 5:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_0, 1.0f, false, 0.5f);
                    SingletonCustom<CharacterManager>.Instance.HideEffect();
                    break;
                default:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.NORMAL, 1.0f, false, 0.5f);
                    break;
            }

            SingletonCustom<CharacterManager>.Instance.ShowWord(TutorialTextData.arrayText_2[tutorialIdx]);
            switch (tutorialIdx)
            {
                case 2:
                    animation.Play(TutorialAnimation.Type.CHANGE_BALL_OUTLINE_COLOR, 1);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 1);
                    animation.Play(TutorialAnimation.Type.PUSH_FINGER, 1);
                    break;
                case 3:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    break;
                case 4:
                    animation.Play(TutorialAnimation.Type.GAUGE_CHARGE, 4);
                    animation.Play(TutorialAnimation.Type.HOLD_FINGER, 1);
                    break;
                case 5:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    animation.Play(TutorialAnimation.Type.GAUGE_CHARGE, 1);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 2);
                    break;
                case 6:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 0);
                    animation.Play(TutorialAnimation.Type.MOVE_FINGER, 0);
                    break;
                case 7:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    break;
            }

            switch (tutorialIdx)
            {
                case 0:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_2);
                    break;
                case 1:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_9);
                    break;
                case 7:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_8);
                    break;
            }

            if (tutorialIdx == 1)
            {
                ShowThemeDesc(TutorialTextData.themeDesc[3], HideThemeDesc());
            }
            return true;
        }

        IsWaitSpike = true;
        SpikeCheckInit();

        return false;
    }

    /// <summary>
    /// Stage four runs over arrayText_3, which has six lines, so the cases for its last line use
    /// index 5 rather than 7.
    /// </summary>
    bool Block()
    {
        Debug.Log("ブロック : " + tutorialIdx);
        if (tutorialIdx < TutorialTextData.arrayText_3.Length)
        {
            switch (tutorialIdx)
            {
                case 0:
                case 5:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_1, 1.0f, false, 0.5f);
                    break;
                case 3:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_0, 1.0f, false, 0.5f);
                    SingletonCustom<CharacterManager>.Instance.HideEffect();
                    break;
                default:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.NORMAL, 1.0f, false, 0.5f);
                    break;
            }

            SingletonCustom<CharacterManager>.Instance.ShowWord(TutorialTextData.arrayText_3[tutorialIdx]);
            switch (tutorialIdx)
            {
                case 2:
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 1);
                    animation.Play(TutorialAnimation.Type.PUSH_FINGER, 1);
                    break;
                case 3:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    break;
                case 4:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    animation.Play(TutorialAnimation.Type.ARROW_MOVE, 0);
                    animation.Play(TutorialAnimation.Type.MOVE_FINGER, 0);
                    break;
                case 5:
                    animation.Hide(TutorialAnimation.Type.MAX);
                    break;
            }

            switch (tutorialIdx)
            {
                case 0:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_3);
                    break;
                case 1:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_9);
                    break;
                case 5:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_8);
                    break;
            }

            if (tutorialIdx == 1)
            {
                ShowThemeDesc(TutorialTextData.themeDesc[4], HideThemeDesc());
            }
            return true;
        }

        BlockCheckInit();

        IsWaitBlock = true;
        return false;
    }

    /// <summary>
    /// Closing stage over arrayText_4. It builds no practice and sets no wait flag, so once its
    /// four lines are shown, its false return makes CheckFinishTutorial end the tutorial.
    /// </summary>
    bool Complete()
    {
        if (tutorialIdx < TutorialTextData.arrayText_4.Length)
        {
            switch (tutorialIdx)
            {
                case 0:
                case 3:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_1, 1.0f, false, 0.5f);
                    break;
                case 2:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.SP_0, 1.0f, false, 0.5f);
                    SingletonCustom<CharacterManager>.Instance.HideEffect();
                    break;
                default:
                    SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.transform.position, CharacterManager.FaceType.NORMAL, 1.0f, false, 0.5f);
                    break;
            }

            SingletonCustom<CharacterManager>.Instance.ShowWord(TutorialTextData.arrayText_4[tutorialIdx]);
            switch (tutorialIdx)
            {
                case 0:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_4);
                    break;
                case 3:
                    SingletonCustom<AudioManager>.instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TUTORIAL_7);
                    break;
            }

            if (tutorialIdx == 1)
            {
                ShowThemeDesc(TutorialTextData.themeDesc[5], HideThemeDesc());
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 次へ 次のチュートリアルへ
    /// </summary>
    /// <param name="_delay"></param>
    public void CallNextTutorial(float _delay = 0f)
    {
        // Ends the current practice: stops play, leaves practice mode and, after _delay seconds,
        // moves to the next stage.
        Debug.Log("次のチュートリアル内容へ進行");
        CAC.MGM.TutorialGameActive(false, MainGameManager.GameState.GAME_END);
        isPractice = false;

        StartCoroutine(_CallNextTutorial(_delay));
    }

    IEnumerator _CallNextTutorial(float _delay = 0f)
    {
        yield return new WaitForSeconds(_delay);

        if (IsWaitServe)
        {
            tutorialMethod = RecieveAndToss;
            IsWaitServe = false;

            tutorialFade.SetActive(true);

            ClickTutorial();
            Debug.Log("IsWaitServe");
        }
        else if (IsWaitRecieveAndToss)
        {
            tutorialMethod = Spike;
            IsWaitRecieveAndToss = false;

            tutorialFade.SetActive(true);

            ClickTutorial();
            Debug.Log("IsWaitRecieveAndToss");
        }
        else if (IsWaitSpike)
        {
            tutorialMethod = Block;
            IsWaitSpike = false;

            tutorialFade.SetActive(true);

            ClickTutorial();
            Debug.Log("IsWaitSpike");
        }
        else if (IsWaitBlock)
        {
            tutorialMethod = Complete;
            IsWaitBlock = false;

            tutorialFade.SetActive(true);

            ClickTutorial();
            Debug.Log("IsWaitBlock");
        }
    }

    ///<summary> 失敗時
    /// アクションやりなおし
    /// </summary>
    /// <param name="_delay">0s～</param>
    public void CheckActionReset(float _delay = 0f)
    {
        // Ignored outside practice. Play stops at once even when a reset is already pending, but a
        // second coroutine is never started while resetActionCoroutine is set.
        if (!isPractice){ return; }

        CAC.MGM.TutorialGameActive(false, MainGameManager.GameState.GAME_END);

        if(resetActionCoroutine == null)
        {
            resetActionCoroutine = StartCoroutine(_CheckActionReset(_delay));
        }
    }

    /// <summary>
    /// Waits _delay, zeroes the touch count, stops play and fades through GameUiManager, then waits
    /// one more second. It then rebuilds the practice for whichever wait flag is set; the flags
    /// stay set throughout practice, so the same stage is replayed.
    /// </summary>
    IEnumerator _CheckActionReset(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        
        CAC.MCM.BallTouchCnt = 0;
        CAC.MGM.TutorialGameActive(false, MainGameManager.GameState.GAME_END);

        SingletonCustom<GameUiManager>.Instance.Fade(1f, 0.5f);

        yield return new WaitForSeconds(1f);

        //チュートリアル初期化 走ったり　ボール再始動
        if (IsWaitServe)
        {
            ServeCheckInit();
        }
        else if (IsWaitRecieveAndToss)
        {
            RecieveAndTossCheckInit();
        }
        else if (IsWaitSpike)
        {
            SpikeCheckInit();
        }
        else if (IsWaitBlock)
        {
            BlockCheckInit();
        }

        // Cleared last, so a new reset can start only after this one has finished.
        resetActionCoroutine = null;
    }

    /// <summary>
    /// Puts the game in SERVE_STANDBY with the ball shown and in its SERVE state, ready for the
    /// player's serve.
    /// </summary>
    public void ServeCheckInit()
    {
        // サーブフラグ、フレーム数ON
        CAC.MGM.TutorialGameActive(true, MainGameManager.GameState.SERVE_STANDBY);
        CAC.MCM.TutorialServeInit(0);

        //ボール表示
        CAC.Ball.Show(true);
        CAC.GUM.FinishTimeLimit(0);
        //サーブ前初期位置
        CAC.BM.SetBallState(BallManager.BallState.SERVE);
        CAC.Ball.IsServeBall = true;
    }

    /// <summary>
    /// Builds the receive practice: resets and shows the listed characters, readies a serve with
    /// TutorialServeInit(1), and gives the player control of character 5 of list 0.
    /// </summary>
    public void RecieveAndTossCheckInit()
    {
        CAC.BM.Release();
        CAC.MCM.TutorialCharaReset();
        CAC.MCM.ShowChara(1, 0);
        CAC.MCM.HideChara(0, true);

        CAC.MCM.ShowChara(0, 5);
        CAC.MCM.ShowChara(0, 1);
        CAC.MGM.TutorialGameActive(true, MainGameManager.GameState.SERVE_STANDBY);
        CAC.BM.SetBallState(BallManager.BallState.SERVE);
        CAC.Ball.IsServeBall = true;

        CAC.MCM.TutorialServeInit(1);
        CAC.MCM.ChangeControlChara(0, CAC.MCM.CharaList[0].charas[5]);
    }

    /// <summary>
    /// Builds the spike practice: character 3 of list 0 holds the ball facing character 1, and
    /// after one second _Toss sends it up. Play is left inactive here; _Toss switches it to
    /// IN_PLAY.
    /// </summary>
    public void SpikeCheckInit()
    {
        CAC.Ball.Show(true);

        CAC.BM.Release();
        CAC.MCM.HideChara(0, true);
        CAC.MCM.HideChara(1, true);

        CAC.MCM.ShowChara(0, 3);
        CAC.MCM.CatchBall(CAC.MCM.CharaList[0].charas[3]);

        CAC.MCM.ShowChara(0, 1);

        CAC.MCM.TutorialCharaReset();
        CAC.MGM.TutorialGameActive(false, MainGameManager.GameState.SERVE);
        CAC.BM.SetBallState(BallManager.BallState.KEEP);
        CAC.Ball.IsServeBall = false;
        // The facing matters, because _Toss pushes the ball against this forward direction.
        CAC.MCM.CharaList[0].charas[3].transform.LookAt(CAC.MCM.CharaList[0].charas[1].transform.position);

        CAC.BM.SetDropPrediPos(CAC.MCM.CharaList[0].charas[3].transform.position);
        CAC.BM.SetDropPrediPosGround(CAC.MCM.CharaList[0].charas[3].transform.position);

        StartCoroutine(_Toss(CAC.MCM.CharaList[0].charas[3], CAC.MCM.CharaList[0].charas[1], 1f));
    }

    /// <summary>
    /// Mirror of the spike practice on list 1, where character 3 tosses to character 1 while the
    /// player controls character 2 of list 0.
    /// </summary>
    public void BlockCheckInit()
    {
        CAC.Ball.Show(true);

        CAC.BM.Release();
        CAC.MCM.HideChara(0, true);

        CAC.MCM.HideChara(1, true);

        CAC.MCM.ShowChara(1, 3);

        CAC.MCM.ShowChara(0, 2);

        CAC.MCM.ChangeControlChara(0, CAC.MCM.CharaList[0].charas[2]);

        CAC.MCM.CatchBall(CAC.MCM.CharaList[1].charas[3]);
        CAC.MCM.ShowChara(1, 1);

        CAC.MCM.TutorialCharaReset();
        CAC.MGM.TutorialGameActive(false, MainGameManager.GameState.SERVE);
        CAC.BM.SetBallState(BallManager.BallState.KEEP);
        CAC.Ball.IsServeBall = false;
        CAC.MCM.CharaList[1].charas[3].transform.LookAt(CAC.MCM.CharaList[1].charas[1].transform.position);

        // Set after _CheckActionReset has zeroed the count, so a replayed block also starts from
        // 2.
        CAC.MCM.BallTouchCnt = 2;

        CAC.BM.SetDropPrediPos(CAC.MCM.CharaList[1].charas[3].transform.position);
        CAC.BM.SetDropPrediPosGround(CAC.MCM.CharaList[1].charas[3].transform.position);

        StartCoroutine(_Toss(CAC.MCM.CharaList[1].charas[3], CAC.MCM.CharaList[1].charas[1], 1f));
    }

    /// <summary>
    /// Waits _delay, then lifts the ball with a force of up 60 minus forward 3; facing +z, that is
    /// (0, 60, -3). Each frame it waits until the ball is falling and no higher than the tosser's
    /// height, or until IsAutoToss is cleared. It then frees the ball and tosses toward _passAlly
    /// along the normalized vector from the team's attack line anchor to that ally.
    /// </summary>
    public IEnumerator _Toss(CharacterScript _chara, CharacterScript _passAlly, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        CAC.BM.Release();
        CAC.BM.SetBallState(BallManager.BallState.KEEP);
        CAC.Ball.GetRigid().AddForce(Vector3.up * 60f - _chara.transform.forward * 3f);
        CAC.Ball.IsPassingOutAntenna = false;

        _chara.TossStandbyMotion();
        IsAutoToss = true;
        // Both conditions must fail to leave the loop; a ball below the height but still rising
        // keeps the wait going.
        while((CAC.BM.GetBallPos(false).y > _chara.GetCharaHeight() || CAC.Ball.GetRigid().velocity.y >= 0f) && IsAutoToss)
        {
            yield return null;
        }

        _chara.ResetObjPosition();
        CAC.BM.SetBallState(BallManager.BallState.FREE);
        // Play turns IN_PLAY only now, after the ball is freed, so the rally starts with this
        // toss.
        CAC.MGM.TutorialGameActive(true, MainGameManager.GameState.IN_PLAY);

        CAC.Ball.SetLastHitChara(_chara);
        CAC.MCM.Toss(_chara, 1f, (_passAlly.GetPos(false)-CAC.FM.GetAttackLineAnchor(_chara.TeamNo).position).normalized, false);
    }

    public void SetShootType(ShootType _type)
    {
        shootType = _type;
    }

    public ShootType GetShootType() { return shootType; }

    /// <summary>
    /// True when the stored type equals _type.
    /// </summary>
    public bool CheckShootType(ShootType _type)
    {
        return shootType == _type;
    }

    /// <summary>
    /// チュートリアル項目の表示
    /// </summary>
    /// <param name="_theme"></param>
    void ShowThemeDesc(string _theme, float _delay = 0f)
    {
        // Delays the heading change by _delay seconds; callers pass HideThemeDesc's duration so
        // the slide-out finishes first.
        StartCoroutine(_ShowThemeDesc(_theme, _delay));
    }

    /// <summary>
    /// Sets the text and sizes the sliced backing to the text's preferred width plus its x offset
    /// on both sides; width 300 at offset 20 gives 340. It then slides the panel to local Y 0 over
    /// themeMoveTime.
    /// </summary>
    IEnumerator _ShowThemeDesc(string _theme, float _delay = 0f)
    {
        yield return new WaitForSeconds(_delay);

        themeDescText.text = _theme;
        themeDescBack.DimensionsX = themeDescText.preferredWidth + themeDescText.transform.localPosition.x * 2;

        iTween.MoveTo(themeDescBack.gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Y, 0, iTween.PARAM_LIST.TIME, themeMoveTime));
    }

    /// <summary>
    /// Starts a linear slide back to the resting Y in half of themeMoveTime, and returns that
    /// duration, 0.625 s, for use as the next heading's delay.
    /// </summary>
    float HideThemeDesc()
    {
        iTween.MoveTo(themeDescBack.gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Y, themeLocalYDef, iTween.PARAM_LIST.TIME, themeMoveTime * 0.5f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.linear));
        return themeMoveTime * 0.5f;
    }
}
