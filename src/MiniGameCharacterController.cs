/*
 * Runs one round of the mini game. Init binds the cursor and the controlled character to the
 * spiker. Play starts MiniGameAction, which shows the button effect, has the setter throw and then
 * toss the ball, and sends the spiker to the predicted drop point. It then enables ball actions
 * until the ball is hit or invalidated, and finally calls Stop. Each frame, Update fills the
 * charge gauge from tap time, and once ball action is on it turns a tap into a spike at the gauge
 * value. Init must run before Update, because it assigns the cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameCharacterController : MonoBehaviour
{
    Scene_MiniGame owner;

    public MiniGameCharacter spiker;
    public MiniGameCharacter setter;

    MiniGameBall ballObj;
    CharacterCursor cursor;

    /// <summary>
    /// These are the seconds of holding needed to fill the gauge. Tap time divided by this value is
    /// clamped to 1.
    /// </summary>
    float GAUGE_MAX_NEED_TIME = 1.0f;

    //セットアップ点灯エフェクト
    [SerializeField, Header("ボタン点灯エフェクト")]
    ParticleSystem buttonEffect;

    private int _teamNo;

    private Vector3 tossWorldPos;
    [SerializeField]
    private Vector3 tossVector = new Vector3(-2.0f, 8.0f, -0.15f);
    private float tossCorr = 1.0f;

    private const float TOSS_TIME = 2.5f;
    private const float MOVE_TIME = 0.5f;
    public bool isActive;
    private const float TOSS_RATE_MIN = 0.4f;
    public bool useBM ;  //使用ボールマネージャー

    public bool IsBallAction
    {
        get;
        set;
    }

    private Color outlineColor = ColorPalet.green;

    public void Play()
    {
        isActive = true;
        ballObj = (MiniGameBall)CAC.BM.GetBall();

        spiker.IsThrowStart = true;
        spiker.SetActionState(CharacterScript.ActionState.STANDARD);

        //ボールを投げろおおおお
        StartCoroutine(MiniGameAction());
    }


    public void Stop()
    {
        isActive = false;
        buttonEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        Physics.gravity = GameDataParams.DEF_GRAVITY;
    }

    /// <summary>  初期化をしろおおおおお  /// </summary>
    public void Init()
    {
        cursor = CAC.MCM.GetCursor(0);

        //ボールがねぇぜええええ
        IsBallAction = false;

        spiker.Init();
        setter.Init();

        CAC.MCM.SetControlChara(spiker);
        cursor.SetCharacter(spiker);
    }

    void Update()
    {
        cursor.UpdateMethod();

        if (!isActive) return;
        // After the spike, input is no longer read, so the gauge freezes at its last value.
        if (spiker.HasSpiked) return;

        CAC.CM.UpdateMethod();

        //タップ時間があったらチャージゲージをON
        if (CAC.CM.GetTapTime(_teamNo) > 0)
        {
            // For example, a 0.6 s tap gives 0.6, and a 1.4 s tap gives 1.4, which is clamped to 1
            // for the cursor.
            CalcManager.mCalcFloat = CAC.CM.GetTapTime(_teamNo) / GAUGE_MAX_NEED_TIME;
            cursor.SetGauge(Mathf.Min(CalcManager.mCalcFloat, 1.0f));
        }
        else
        {
            cursor.ResetGauge();
        }

        // Until the toss is under way, only the gauge runs, and taps cannot attack.
        if (!IsBallAction) { return; }

        UpdateBallOutLineColor();

        if (CAC.CM.IsTap(_teamNo))
        {
            //エフェクト終了
            buttonEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

            spiker.CanAttack = true;
            spiker.AttackAction(cursor.GetGaugeValue());
        }

        // Outside a spike, the spiker is forced back to STANDARD every frame.
        if (!spiker.CheckActionState(CharacterScript.ActionState.SPIKE))
        {
            spiker.SetActionState(CharacterScript.ActionState.STANDARD);
        }
    }

    /// <summary>
    /// ボールをセットアップの目線よりも上にはね上げた時と下の時とでボールの縁取りの色を変えるよ
    /// </summary>
    private void UpdateBallOutLineColor()
    {
        // The threshold is the setter's position plus its height, so the outline turns green only
        // above head level.
        if (ballObj.transform.position.y > setter.transform.position.y + setter.GetCharaHeight())
        {
            ballObj.ChangeOutline(this.outlineColor);
        }
        else
        {
            ballObj.ChangeOutline(Color.black);
        }
    }

    //ミニゲームのアニメーション　トス行ってきま～す
    IEnumerator MiniGameAction()
    {
        //限定的にバーチャルスティックの表示を許可(ミニゲームと体験レッスンのみ)
        CAC.CM.IsShowVirtualStick = true;
        CAC.CM.ResetTouchData( 0, true );

        buttonEffect.Play();
        // Timeline: 1.5 s of button effect, then the throw-up. TossBall waits 1.0 s before
        // tossing, and this coroutine waits the same 1.0 s, so the drop prediction is read about
        // when the toss fires.
        yield return new WaitForSeconds(1.5f);

        //投げるアニメーション
        SpawnBall();
        yield return new WaitForSeconds(1.0f);

        this.tossWorldPos = GetTossedBallPos();

        //スパイカーがボール待ち移動開始 単調移動
        spiker.MoveToPos(tossWorldPos, MOVE_TIME);

        IsBallAction = true;

        // Polls once per frame until the target is hit or the ball is invalidated by the field,
        // the check trigger or the frame.
        while (ballObj.IsValid && !ballObj.IsHit) { yield return null; }
        Stop();
    }


    private void SpawnBall()
    {
        CAC.BM.SetBallState(BallManager.BallState.FREE);
        ballObj.GetRigid().isKinematic = false;
        ballObj.GetRigid().AddForce(Vector3.up * 6f, ForceMode.VelocityChange);
        setter.ServeStandbyMotion();
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.THROW);

        //投げモーション
        StartCoroutine(TossBall());
    }

    IEnumerator TossBall()
    {
        yield return new WaitForSeconds(1.0f);
        // The x component is multiplied by a random factor in 0.4 to 1. For example, with a factor
        // of 0.6, -2 becomes -1.2 on the first toss and -0.72 on the next.
        tossVector.x *= Random.Range(TOSS_RATE_MIN, 1.0f);
        CAC.BM.Toss(setter, 0f, tossVector * 1, true);
        ballObj.GetRigid().angularVelocity = setter.transform.right * 0.2f;
        setter.TossStandbyMotion();

        //投げる音
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.TOSS);
    }

    private Vector3 GetTossedBallPos()
    {
        Vector3 ballStayPos = CAC.BM.GetBallDropPrediPos();

        return ballStayPos;
    }
}
