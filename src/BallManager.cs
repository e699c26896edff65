/*
 * Drives the one ball through each rally action: serve toss, stand or jump serve, toss, spike,
 * attack, block and miss touch. Most actions pick a target point and build a time value from the
 * ActionTimeData constants plus distance, gauge and stat corrections.
 * CalcManager.GetVelocityPositionVec turns that into a launch velocity written straight onto the
 * ball's Rigidbody. Serves and spikes also overwrite the global Physics.gravity from defGravity
 * captured in Init, and that gravity stays in force for later launches until ResetGravity. After
 * each launch UpdateDropPrediPos refreshes the landing predictions read by the getters and
 * ShowDropPrediPos, while UpdateMethod advances the per-state timers and the steal and trap
 * cooldowns each frame.
 */
using UnityEngine;

/// **********************************************
/// </summary>
/// ボールの挙動を全て管理する
/// </summary>
/// **********************************************
public class BallManager : SingletonCustom<BallManager>
{
    // ボールの状態
    public enum BallState
    {
        /// <summary>
        /// Enum values double as indexes into ballStateTime, whose seven slots cover NONE through
        /// JUMP_BALL; ballState holds NONE until the first SetBallState call.
        /// </summary>
        NONE = 0,
        FREE,       //自由
        SERVE,
        KEEP,       //保持
        THROW_IN,   // ゴールの時
        GOAL,       // ゴールの瞬間
        JUMP_BALL,  // ジャンプボール
        /// <summary>
        /// MAX has no timer slot; GetStateTime and ResetStateTime take it, their default, to mean
        /// the current state.
        /// </summary>
        MAX,
    };

    /// <summary>
    /// Launch tuning values: the Time fields are base time arguments passed to the velocity solver,
    /// and the Corr fields are multipliers that turn distance, character stats or net height into
    /// extra time.
    /// </summary>
    public struct ActionTimeData
    {
        public float standServeTime;           //スタンスサーブ
        public float JumpServeTime;            //ジャンプサーブ
        public float tossTime;                 //トス
        public float spikeTime;                //スパイク
        public float spikeHeightCorr;          //スパイク位置補正
        public float attackTime;               //アタック
        public float missTouchTime;            //ミスタッチ
        public float blockTime;                //ブロック
        public float niceBlockTime;            //ナイスブロック
        public float timeParamCorr;            //ステータス補正
        public float timeDistanceCorr;         //距離補正
        public float timeDistanceCorrBack;     //エンドまでの距離
        public float timeDistanceCorrFront;    //ネットまでの距離
        public float serveTargetOffsetCorr;    //サーブ着地地点補正

        // 初期値
        public ActionTimeData(float _standServeTime, float _JumpServeTime, float _tossTime,
            float _spikeTime, float _attackTime, float _missTouchTime, float _blockTime,
            float _niceBlockTime, float _spikeHeightCorr, float _timeParamCorr,
            float _timeDistanceCorr, float _timeDistanceCorrBack, float _timeDistanceCorrFront,
            float _serveTargetOffsetCorr)
        {
            standServeTime = _standServeTime;
            JumpServeTime = _JumpServeTime;
            tossTime = _tossTime;
            spikeTime = _spikeTime;
            attackTime = _attackTime;
            missTouchTime = _missTouchTime;
            blockTime = _blockTime;
            niceBlockTime = _niceBlockTime;
            // The constructor takes spikeHeightCorr ninth, after niceBlockTime, not in field
            // order, so the initializer below must put 0.75 in that slot.
            spikeHeightCorr = _spikeHeightCorr;
            timeParamCorr = _timeParamCorr;
            timeDistanceCorr = _timeDistanceCorr;
            timeDistanceCorrBack = _timeDistanceCorrBack;
            timeDistanceCorrFront = _timeDistanceCorrFront;
            serveTargetOffsetCorr = _serveTargetOffsetCorr;
        }
    }

    // ボールの状態
    private BallState ballState;

    // ボール
    [SerializeField, Header("ボール")] private BallScript ball;

    // ボールの状態
    private float[] ballStateTime = new float[7];
    // ボール落下位置
    private Vector3 dropPrediPos = Vector3.zero;
    // ボール落下位置
    private Vector3 dropPrediPosGround = Vector3.zero;
    // ボール落下位置(空中)
    private Vector3 dropPrediPosAir = Vector3.zero;
    // ボールスピードの倍率
    private float tossPower = 0.75f;
    // ボールスピードの倍率
    private float blockPowerBase = 3.0f;
    // ボールスピードの倍率
    private float blockPower = 5.0f;
    // ボールスピードの倍率
    private float serveTossRotBase = 5.0f;
    /// <summary>
    /// Serve toss spin magnitude is serveTossRotBase plus this value times the gauge, e.g. gauge
    /// 0.5 gives 5 + 7.5 = 12.5.
    /// </summary>
    private float serveTossRotAdd = 15.0f;
    // 最終接触位置
    private Vector3 lastTouchPos = Vector3.zero;
    // 選択可能なボールタイプのスピード効果
    private float ballTypeSpeedMag;
    // 回転速度
    private float dropPrediPosMarkRotSpeed = 80;
    // 落下予測視点マークの待機状態時の透明度
    private float dropPrediPosMarkDefAlpha = 1.0f;
    // ボールオフセット
    private Vector3 ballPosOffset = Vector3.zero;
    /// <summary>
    /// Gauge values at or above this count as over power: JumpServe may scatter its target, and
    /// CalcSpikeTargetPos and Attack replace the z direction with a randomized forward value.
    /// </summary>
    public const float OVER_POWER_BORDER = 0.7f;   //オーバーパワー
    /// <summary>
    /// Reused as a plain number: the x threshold for straight tosses, the offset in Attack's gauge
    /// scaling, the lower bound of MissTouch's random offset and its per-distance time factor.
    /// </summary>
    public const float PASS_POWER_BORDER = 0.25f;   //ぱす
    // アクション関連の速度設定
    private ActionTimeData actionTimeData = new ActionTimeData(
        1.0f,       //スタンスタンドサーブ
        0.275f,     //ジャンプサーブ
        1.4f,       //トス
        0.3f,       //スパイク
        2.25f,      //アタック
        0.5f,       //ミスタッチ
        2.0f,       //ブロック
        0.3f,       //ナイスブロック
        0.75f,      //スパイク高さ補正
        0.025f,     // ステータス補正
        0.01f,      // 距離補正
        0.0175f,    // 距離補正
        0.055f,     // 距離補正
        2.0f        //サーブターゲット補正
    );

    // スティールの使用間隔
    private float STEAL_INTERVAL = 0.5f;
    // トラップの使用間隔
    private float TRAP_INTERVAL = 0.2f;

    // 重力の初期値
    private Vector3 defGravity;

    // 重力値
    private float GRAVITY_MAG_SERVE = 2.75f;
    // 重力値
    private float GRAVITY_MAG_SPIKE_DEF = 1.25f;
    // 重力値
    private float GRAVITY_MAG_SPIKE_ADD = 0.5f;
    // 重力値
    private float GRAVITY_MAG_SPIKE_MAX = 2f;
    // スティールの使用間隔
    private float stealInterval;
    // トラップの使用間隔
    private float trapInterval;

    // ボールタッチ時間
    private float ballControlTime;

    // ボール投げの落下点
    [SerializeField, Header("落下予測視点マーク")]
    private tk2dSpriteController[] dropPrediPosMark;
    // ボール落下位置
    private Vector3 throwFallPos;

    /// 初期化
    public void Init()
    {
        // Init also captures the current Physics.gravity as defGravity and reads ballTypeSpeedMag
        // for the selected main mode. It must run before any serve or spike, because those
        // multiply defGravity, which is a zero vector until this point, into Physics.gravity.
        // ballTypeSpeedMag later multiplies gravity and divides time arguments.
        ball.Init();

        // 重力を取得
        defGravity = Physics.gravity;

        // ボールタイプによるスピード変化
        ballTypeSpeedMag = GameSaveData.GetSelectBallSpeedMag((int)GameSaveData.GetSelectMainGameMode());

        // The default alpha is taken from the first mark only when the array is non-empty and slot
        // 0 is assigned; otherwise it stays 1. ShowDropPrediPos restores this alpha on every call
        // that shows the mark.
        if (dropPrediPosMark.Length > 0 && dropPrediPosMark[0] != null)
        {
            // 落下予測視点マークの透明度を取得
            dropPrediPosMarkDefAlpha = dropPrediPosMark[0].ColorA;
        }
    }

    // ボールの毎フレーム処理
    public void UpdateMethod()
    {
        // ボールの更新
        ball.UpdateMethod();
        // 投げたボール
        if (!ball.IsBound && CAC.MCM.GetHaveBallChara() == null)
        {
            // Runs only while the ball is unbound and GetHaveBallChara returns null. The fall
            // point is recomputed each frame from the live Rigidbody velocity, aimed at the center
            // circle height plus one ball radius, using the ball's own GetBallGravity value
            // instead of Physics.gravity.
            throwFallPos = CalcManager.GetVelocityFallPositionY(ball.GetRigid().velocity, GetBallPos(false), CAC.FM.GetFieldData().CenterCircle.position.y + GetBallSize(), ball.GetBallGravity(true));
        }

        // 経過時間
        ballStateTime[(int)ballState] += Time.deltaTime;

        // 保持時間
        ballControlTime += Time.deltaTime;

        // インターバル
        stealInterval -= Time.deltaTime;
        // Both cooldowns keep falling below zero with no floor, because the checks only test for
        // <= 0 and the Setting methods overwrite them. Only the current state's slot in
        // ballStateTime advances, so other states keep the time they had when left.
        trapInterval -= Time.deltaTime;
    }

    /// 定位置に移動
    public void MoveServePos(int _teamNo)
    {
        // ゴーストを設定
        ball.SetGhost(true);

        // ボールを設定した場所に移動
        ball.transform.position = CAC.FM.GetServeAnchor(_teamNo).position;
        // Lifts the ball by half its collider radius above the serve anchor, since GetBallSize
        // returns the radius.
        ball.transform.AddLocalPositionY(GetBallSize() * 0.5f);

        // いったん速度をゼロに
        ball.ResetVelocity();
    }

    /// ボールをキャッチ
    public void Catch(CharacterScript _chara)
    {
        // SetBallState with KEEP also clears ball.IsAir and restarts the KEEP timer.
        SetBallState(BallState.KEEP);
        ball.Catch(_chara);
    }

    /// ボールを放つ
    public void Release(CharacterScript _releaseChara = null)
    {
        // ボールの親子関係を元に戻す
        ball.transform.parent = SingletonCustom<FieldManager>.Instance.GetObjAnchor();

        // 非接触を解除
        ball.GetRigid().isKinematic = false;

        // キャッチしていない状態に
        ball.IsBound = false;

        // プレイアブルなキャラ達に保持している現況を伝える
        if (_releaseChara != null)
        {
            // With a releasing character, that team's time limit is finished and
            // MainCharacterManager releases the holder; without one, the holder record is reset
            // instead.
            SingletonCustom<GameUiManager>.Instance.FinishTimeLimit(_releaseChara.TeamNo);
            SingletonCustom<MainCharacterManager>.Instance.HaveBallCharaBallRelease();
        }
        else
        {
            SingletonCustom<MainCharacterManager>.Instance.ResetHaveBallChara();

        }

        // ボールをたくん最終接触者を初期化
        ball.SetLastHitChara(null);
        // Because Release clears last hit and last control, the serve methods must set both again,
        // which they do after launching.
        ball.SetLastControlChara(null);

        // ボールの状態を接触していない状態に
        SetBallState(BallState.FREE);

        ball.ChangeOutline(ColorPalet.black, false);
    }

    /// サーブのトス
    public void ServeToss(CharacterScript _actionChara, Vector3 _dir, float _gaugeValue, bool _isStand)
    {
        // ベースパスを取得
        ball.transform.parent = _actionChara.transform;
        // 投げパスを求める
        ball.SettingThrowPosition();

        // ボールを離す
        ball.transform.parent = SingletonCustom<FieldManager>.Instance.GetObjAnchor();

        // 非接触を解除
        ball.GetRigid().isKinematic = false;

        // ボールを打つ方向
        Vector3 vec = Vector3.up * tossPower;

        // A jump serve toss goes higher with the jump stat, e.g. jump 20 scales the 0.75 upward
        // impulse by 1.5 to 1.125; a standing serve keeps 0.75.
        if (!_isStand)
        {
            vec *= 1.0f + _actionChara.GetCharaParam().jump * 0.025f;
        }

        // Spin is around the server's right axis. StandServe and JumpServe reuse its squared
        // magnitude, so this toss sets how fast the served ball spins.
        ball.GetRigid().angularVelocity = _actionChara.transform.right * (serveTossRotBase + serveTossRotAdd * _gaugeValue);

        // The direction input adds a small sideways drift, 0.1 of _dir, to the upward impulse.
        vec += _dir * 0.1f;

        // 上に投げる
        ball.GetRigid().AddForce(vec, ForceMode.Impulse);
    }

    /// スタンドサーブ
    public void StandServe(CharacterScript _actionChara, Vector3 _vec)
    {
        // 相手コートの場所を取得する
        Vector3 targetPos = CalcServeTagetPos(_actionChara, _vec);

        // 移動時間補正
        float addTime = CalcTimeDistanceCorr(_actionChara.TeamNo, _actionChara.GetPos(false), targetPos);

        // 重力を設定
        Physics.gravity = defGravity * ballTypeSpeedMag;

        // 投下地点から終着地点までの必要な速度と方向
        Vector3 vec = CalcManager.GetVelocityPositionVec(
            CAC.BM.GetBallPos(false),
            targetPos,
            (actionTimeData.standServeTime+ addTime)/ ballTypeSpeedMag,
            Physics.gravity.y
        );

        // 計算した値を速度として沿える
        ball.GetRigid().velocity = vec;

        // 回転は縦回転
        ball.GetRigid().angularVelocity = CalcManager.PosRotation2D(vec.normalized, Vector3.zero, 90f, CalcManager.AXIS.Y) * ball.GetRigid().angularVelocity.sqrMagnitude * 0.2f;

        // だれがバウンドさせたか
        CAC.Ball.SetLastControlChara(_actionChara);
        // StandServe scales gravity only by ballTypeSpeedMag and divides the 1.0 base time plus
        // the distance correction by it, e.g. mag 1.25 and addTime 0.2 give 0.96. Its spin is the
        // toss spin's squared magnitude times 0.2 around an axis derived from the flight
        // direction. Both last control and last hit are set to the server, while Toss sets only
        // last control.
        CAC.Ball.SetLastHitChara(_actionChara);

        // バウンド位置の更新
        UpdateDropPrediPos();
    }

    /// ジャンプサーブ
    public void JumpServe(CharacterScript _actionChara, float _gaugeValue, Vector3 _vec)
    {
        // 相手コートの場所を取得する
        Vector3 targetPos = CalcServeTagetPos(_actionChara, _vec);

        // ゲージ値が規定値を超えたらずれ確率判定
        if (_gaugeValue >= OVER_POWER_BORDER && !CAC.MGM.IsTutorial)
        {
            // Scatter applies only at or above OVER_POWER_BORDER outside the tutorial, and then
            // only when CalcManager.IsPerCheck passes with the character's jumpServeShufflePer.
            if (CalcManager.IsPerCheck(_actionChara.GetStatusData().jumpServeShufflePer))
            {
                Debug.Log("ブレる");

                // The offset grows linearly from 0 at gauge 0.7 to one ball.BallSize() at gauge 1,
                // e.g. gauge 0.85 gives half of it; x and z move by the same positive amount.
                targetPos.x += ball.BallSize() * ((_gaugeValue - OVER_POWER_BORDER) / (1f - OVER_POWER_BORDER));
                targetPos.z += ball.BallSize() * ((_gaugeValue - OVER_POWER_BORDER) / (1f - OVER_POWER_BORDER));
            }
        }

        // 移動時間補正
        float addTime = CalcTimeDistanceCorr(_actionChara.TeamNo, _actionChara.GetPos(false), targetPos);

        // 値をゲージのパーセントに
        _gaugeValue = 1f + _gaugeValue * 0.2f;

        // 重力を設定
        // 終着点が相手コートの限界点(後ろ)であっても、そこで停止しない程度になるように
        Physics.gravity = defGravity * ballTypeSpeedMag * _gaugeValue* (1f + _actionChara.GetCharaParam().offense * actionTimeData.timeParamCorr)* GRAVITY_MAG_SERVE;

        // 到達時間におけるステータス属性補正
        float time = (actionTimeData.JumpServeTime+ addTime) / _gaugeValue / (1f + _actionChara.GetCharaParam().offense * actionTimeData.timeParamCorr);

        // 投下地点から終着地点までの必要な速度と方向
        Vector3 vec = CalcManager.GetVelocityPositionVec(
            CAC.BM.GetBallPos(false),
            targetPos,
            time / ballTypeSpeedMag,
            Physics.gravity.y
        );

        // 計算した値を速度として沿える
        ball.GetRigid().velocity = vec;

        // 回転は縦回転
        ball.GetRigid().angularVelocity = CalcManager.PosRotation2D(vec.normalized, Vector3.zero, 90f, CalcManager.AXIS.Y) * ball.GetRigid().angularVelocity.sqrMagnitude * 0.2f;

        // だれがバウンドさせたか
        CAC.Ball.SetLastControlChara(_actionChara);
        // The gauge becomes 1 + gauge*0.2 and offense becomes 1 + offense*0.025. With gauge 0.5
        // (1.1) and offense 8 (1.2), gravity is defGravity*mag*1.1*1.2*2.75, about 3.63 times mag.
        // The time argument, 0.275 plus an addTime measured to the possibly scattered target, is
        // divided by 1.32 and by mag, so stronger serves fall harder and arrive sooner.
        CAC.Ball.SetLastHitChara(_actionChara);

        // バウンド位置の更新
        UpdateDropPrediPos();
    }

    // サーブターゲット場所を
    public Vector3 CalcServeTagetPos(CharacterScript _actionChara, Vector3 _vec)
    {
        // 1 - TeamNo selects the opposing court, so this relies on TeamNo being 0 or 1. The zero
        // and ball radius arguments go straight to GetTargetPos.
        return CAC.FM.GetTargetPos(1 - _actionChara.TeamNo, _vec, 0f, GetBallSize());
    }

    // トス
    public void Toss(CharacterScript _actionChara, float _gaugeValue, Vector3 _vec, bool _noRotation = true)
    {
        // トスの場所を取得する
        Vector3 targetPos = GetTossTargetPos(_actionChara, _vec);

        // 移動時間補正
        float addTime = CalcManager.Length(_actionChara.GetPos(false), targetPos) * actionTimeData.timeDistanceCorrFront;

        // 投げる位置から終点までのベクトルと速度と補正値
        Vector3 vec = CalcManager.GetVelocityPositionVec(
            CAC.BM.GetBallPos(false),
            targetPos,
            actionTimeData.tossTime + addTime* 0.75f + _gaugeValue * 0.5f,
            Physics.gravity.y
        );

        // 計算した値を速度として沿える
        ball.GetRigid().velocity = vec;

        // 回転は縦回転
        if (_noRotation)
        {
            // The time argument is 1.4 + 0.75*(distance*0.055) + 0.5*gauge, e.g. 4 units and gauge
            // 0.5 give 1.4 + 0.165 + 0.25 = 1.815, so a fuller gauge gives a larger value.
            // Physics.gravity is not set here, so whatever an earlier serve or spike left in it
            // applies. By default the spin is cleared.
            ball.GetRigid().angularVelocity = CalcManager.mVector3Zero;
        }
        else
        {
            // With rotation, the spin magnitude sums the current spin's and the new velocity's
            // squared magnitudes, scaled by 0.2.
            ball.GetRigid().angularVelocity = CalcManager.PosRotation2D(vec.normalized, Vector3.zero, 90f, CalcManager.AXIS.Y) * (ball.GetRigid().angularVelocity.sqrMagnitude + vec.sqrMagnitude) * 0.2f;
        }

        // だれがアクションしたか
        CAC.Ball.SetLastControlChara(_actionChara);

        // バウンド位置の更新
        UpdateDropPrediPos();
    }

    // 移動時間の補正
    float CalcTimeDistanceCorr(int _teamNo, Vector3 _charaPos, Vector3 _targetPos)
    {
        // Flattening the character to the target's height keeps the straight-line term free of
        // height difference.
        _charaPos.y = _targetPos.y;

        // Three terms, with both positions converted for the acting team: HalfCourtSize.z minus
        // the character's local z, times 0.055; the target's local z minus HalfCourtSize.z, times
        // 0.0175; and flat distance times 0.01. For example, half size 9, character z 7, target z
        // 12 and distance 10 give 0.11 + 0.0525 + 0.1 = 0.2625. A term goes negative when a
        // position lies on the other side of HalfCourtSize.z.
        return 
            (CAC.FM.GetFieldData().HalfCourtSize.z - CAC.FM.ConvertLocalPos(_charaPos, _teamNo).z) * actionTimeData.timeDistanceCorrFront +
            (CAC.FM.ConvertLocalPos(_targetPos, _teamNo).z - CAC.FM.GetFieldData().HalfCourtSize.z) * actionTimeData.timeDistanceCorrBack + 
            CalcManager.Length(_charaPos, _targetPos) * actionTimeData.timeDistanceCorr;
    }

    // トスターゲット場所を
    public Vector3 GetTossTargetPos(CharacterScript _actionChara, Vector3 _vec)
    {
        // 入力値を正規化
        _vec = _vec.normalized;

        // Team 0 tosses toward +z and team 1 toward -z; the two branches mirror each other.
        if (_actionChara.TeamNo == 0)
        {
            // 後ろ方向の値の場合は、補正を与える
            if (_vec.z < -0.75f)
            {
                // A mostly backward input keeps its x but gets a small forward z, and it is not
                // renormalized before GetTargetPos.
                _vec.z = 0.2f;
            }
            else
            if (Mathf.Abs(_vec.x) <= PASS_POWER_BORDER)
            {
                // Input within 0.25 of center on x snaps straight ahead.
                _vec = Vector3.forward;
            }
            else
            {
                // Otherwise the toss goes diagonally to the input's side: (±0.5, 0, 1) normalized
                // is about (±0.447, 0, 0.894).
                _vec = ( Vector3.forward + Vector3.right * 0.5f * Mathf.Sign( _vec.x )).normalized;
            }
        }
        else
        {
            if (_vec.z > 0.75f)
            {
                // Mirror of the team 0 case: a mostly forward input gets z -0.2.
                _vec.z = -0.2f;
            }
            else
            if (Mathf.Abs(_vec.x) <= PASS_POWER_BORDER)
            {
                _vec = Vector3.back;
            }
            else
            {
                _vec = (Vector3.back + Vector3.right * 0.5f * Mathf.Sign(_vec.x)).normalized;
            }
        }

        //入力判定があれば、入力判定と現在キャラクター位置の距離から、目的位置を決定
        return CAC.FM.GetTargetPos(_actionChara.TeamNo, _vec, 0f, GetBallSize());
    }

    // スパイク
    public void Spike(CharacterScript _actionChara, float _gaugeValue, Vector3 _vec)
    {
        // 相手コートの場所を取得する
        Vector3 targetPos = CalcSpikeTargetPos(_actionChara, _gaugeValue, _vec);

        // 移動時間補正
        float addTime = CalcTimeDistanceCorr(_actionChara.TeamNo, _actionChara.GetPos(false), targetPos);

        // ネットボールの場合
        float highHeight = Mathf.Max(CAC.BM.GetUpperNetBorder() - CAC.BM.GetBallPos(false).y, 0f);

        // ネットという高い位置ほど、余裕をもって、ネット上に通りやすくなる
        addTime += highHeight * actionTimeData.spikeHeightCorr;

        // 値をゲージのパーセントに
        _gaugeValue = 1f + _gaugeValue * 0.2f;

        // 距離による重力値の変化をチーム別に差をもたせる
        float gravity =
            Mathf.Min(
                GRAVITY_MAG_SPIKE_DEF + Mathf.Max(
                    (CAC.FM.GetFieldData().HalfCourtSize.z - CAC.FM.ConvertLocalPos(_actionChara.GetPos(false), _actionChara.TeamNo).z)* 0.2f, highHeight
                )* GRAVITY_MAG_SPIKE_ADD * _gaugeValue,
                GRAVITY_MAG_SPIKE_MAX
        );

        // バックライン付近なら補正がかかんる
        if( _actionChara.CheckPositionState( CharacterScript.PositionState.BACK_ZONE ) )
        {
            // This boost applies after the Min against GRAVITY_MAG_SPIKE_MAX, so gravity can reach
            // 2.5. Take HalfCourtSize.z minus local z of 3 (0.6), a ball above the raised net
            // border (highHeight 0) and gauge 0 (factor 1): min(1.25 + 0.6*0.5*1, 2) = 1.55, which
            // becomes 1.9375 here.
            gravity *= 1.25f;
        }

        // 重力を変更
        Physics.gravity = defGravity * gravity * ballTypeSpeedMag* (1f + _actionChara.GetCharaParam().offense * actionTimeData.timeParamCorr);
        // Velocity is cleared after gravity is set and before the new velocity is written. The
        // time argument is (0.3 + addTime) divided by the gauge factor, mag and the offense
        // factor. addTime already includes 0.75 per unit the ball sits below GetUpperNetBorder, so
        // low contacts get more time. Spin comes from the new velocity, not the previous spin.
        ball.ResetVelocity();

        // 投下地点から終着地点までの必要な速度と方向
        Vector3 vec = CalcManager.GetVelocityPositionVec(
            CAC.BM.GetBallPos(false),
            targetPos,
            (actionTimeData.spikeTime + addTime) / _gaugeValue / ballTypeSpeedMag /(1f + _actionChara.GetCharaParam().offense * actionTimeData.timeParamCorr),
            Physics.gravity.y
        );

        // 計算した値を速度として沿える
        ball.GetRigid().velocity = vec;

        // 回転は縦回転
        ball.GetRigid().angularVelocity = CalcManager.PosRotation2D(vec.normalized, Vector3.zero, 90f, CalcManager.AXIS.Y) * vec.sqrMagnitude * 0.2f;

        // だれがアクションしたか
        CAC.Ball.SetLastControlChara(_actionChara);

        // バウンド位置の更新
        UpdateDropPrediPos();
    }

    // スパイクターゲット場所
    public Vector3 CalcSpikeTargetPos(CharacterScript _actionChara, float _gaugeValue, Vector3 _vec)
    {
        // 常に方向の出力範囲
        if( _vec.z <= -0.8f )
        {
            // Input z is floored at -0.8 before any other adjustment.
            _vec.z = -0.8f;
        }

        // 操作キャラが攻撃態勢に入っている場合は、バックラインから自分よりも前側に落とせ
        if( _actionChara.CheckPositionState( CharacterScript.PositionState.BACK_ZONE ) )
        {
            // キャラのローカル基準の方向へと変更
            _vec = _actionChara.ConvertWordVec( _vec );

            // 攻撃ラインからネットに落とせるように
            float attackMag = 1f - ( CAC.FM.GetAttackLineAnchor( _actionChara.TeamNo ).localPosition.z / CAC.FM.GetFieldData().HalfCourtSize.z ) ;
            // attackMag is 1 minus the attack line's local z over HalfCourtSize.z, e.g. 3 and 9
            // give about 0.667, so in the back zone z cannot go below -0.667 between the two
            // ConvertWordVec calls.
            if ( _vec.z < -attackMag )
            {
                _vec.z = -attackMag;
            }

            // ワールド基準に戻して渡す
            _vec = _actionChara.ConvertWordVec( _vec );
        }

        // オーバーになるとき
        if( _gaugeValue >= OVER_POWER_BORDER )
        {
            // Over power replaces z with the character's forward z times a random 1.1 to 1.2 and
            // keeps x. The result goes to GetTargetPosByPer for the other team with ball radius
            // arguments.
            Debug.Log( "オーバー" );

            // キャラの正面ベクトルに変更
            _vec.z = _actionChara.transform.forward.z * Random.Range(1.1f, 1.2f);
        }

        //入力判定があれば、入力判定と現在キャラクター位置の距離から、目的位置を決定
        return CAC.FM.GetTargetPosByPer(1 - _actionChara.TeamNo, _vec, GetBallSize(), GetBallSize());
    }

    // アタック
    public void Attack(CharacterScript _actionChara, float _gaugeValue, Vector3 _vec)
    {
        // 入力値を正規化
        _vec = _vec.normalized;

        // The input is normalized first; over power swaps z for the character's forward z times
        // 1.1 to 1.2 and keeps x.
        if (_gaugeValue >= OVER_POWER_BORDER)
        {
            _vec.z = _actionChara.transform.forward.z * Random.Range(1.1f, 1.2f);
        }
        else
        {
            // 値を変化
            float per = (_gaugeValue - PASS_POWER_BORDER) / OVER_POWER_BORDER;

            // 値をランダムの方向に加算
            _vec *= per;
        }

        // Below over power the direction is scaled by (gauge - 0.25) / 0.7, e.g. gauge 0.5 gives
        // about 0.357. Below 0.25 the factor turns negative and the vector points the other way.
        // The time argument is always 2.25, and gravity is whatever Physics.gravity currently
        // holds.
        Vector3 targetPos = CAC.FM.GetTargetPos(1 - _actionChara.TeamNo, _vec, 0f, GetBallSize());

        // 投下地点から終着地点までの必要な速度と方向
        Vector3 vec = CalcManager.GetVelocityPositionVec(
            CAC.BM.GetBallPos(false),
            targetPos,
            actionTimeData.attackTime,  // ターゲット先に到着する速度
            Physics.gravity.y);

        // 計算した値を速度として沿える
        ball.GetRigid().velocity = vec;

        // だれがアクションしたか
        CAC.Ball.SetLastControlChara(_actionChara);

        // バウンド位置の更新
        UpdateDropPrediPos();
    }

    /// ブロック
    public void Block(CharacterScript _actionChara, float _gaugeValue, Vector3 _vec, bool _nice, bool _miss)
    {
        // Z方向をキャラの正面方向に合わせる
        _vec.z = Mathf.Abs(_vec.z) * _actionChara.transform.forward.z;

        // 打ち方向
        Vector3 targetPos = (_actionChara.transform.forward+  _vec.normalized).normalized;

        // 失敗していれば、ボルの移動方向が反映される
        if (_miss)
        {
            // Earlier, z took the sign of the character's forward z. On a miss the unit block
            // direction is added to the incoming velocity and renormalized, so a fast ball mostly
            // keeps its own heading.
            targetPos += CAC.Ball.GetRigid().velocity;
            targetPos = targetPos.normalized;
        }

        // 初期値の値に
        targetPos *= CAC.Ball.GetRigid().velocity.magnitude * 0.3f;

        // ナイスブロックならYの値が設定される
        if (_nice)
        {
            // Speed is 0.3 of the incoming speed, read from CAC.Ball before ball's velocity is
            // overwritten. A nice block adds a downward 3 + 5*gauge, e.g. gauge 0.6 adds 6. The
            // velocity is set directly, with no time solving, and last control and last hit are
            // left unchanged.
            targetPos += Vector3.down * (blockPowerBase + blockPower * _gaugeValue);
        }

        // 計算した値を速度として沿える
        ball.GetRigid().velocity = targetPos;

        // バウンド位置の更新
        UpdateDropPrediPos();
    }

    /// ミスタッチ
    public void MissTouch(CharacterScript _actionChara)
    {
        // ボールを返すターゲット位置
        Vector3 targetPos = _actionChara.GetPos(false);
        // The return point is offset from the character by 25 to 75 percent of HalfCourtSize,
        // independently on x and z, each with a sign from CalcManager.RandomPlusOrMinus.
        targetPos.x += CAC.FM.GetFieldData().HalfCourtSize.x * Random.Range(PASS_POWER_BORDER, 0.75f) * CalcManager.RandomPlusOrMinus();
        // The time argument is a random 0 to 0.5 plus a quarter of the distance from the ball to
        // that point, e.g. 6 units gives 1.5 to 2.0.
        targetPos.z += CAC.FM.GetFieldData().HalfCourtSize.z * Random.Range(PASS_POWER_BORDER, 0.75f) * CalcManager.RandomPlusOrMinus();

        // 時間系を一時的に不規則に
        Vector3 vec = CalcManager.GetVelocityPositionVec(
            CAC.BM.GetBallPos(false),
            targetPos,
            actionTimeData.missTouchTime * Random.Range( 0f, 1f ) + CalcManager.Length( CAC.BM.GetBallPos(false), targetPos ) * PASS_POWER_BORDER,
            Physics.gravity.y);

        // 計算した値を速度として沿える
        ball.GetRigid().velocity = vec;

        // バウンド位置の更新
        UpdateDropPrediPos();
    }

    /// ボールの状態を変更
    public void SetBallState(BallState _state)
    {
        // IsAir is true only for FREE. The new state's timer restarts even when the state does not
        // change.
        ball.IsAir = _state != BallState.FREE ? false : true;

        // 経過時間をリセット
        ballStateTime[(int)_state] = 0;

        // ボールの状態変化
        ballState = _state;
    }

    /// スティールの時間を設定
    public void SettingStealInterval(float _time = -1f)
    {
        // Any negative value, including the default -1, selects STEAL_INTERVAL (0.5); zero makes
        // stealing available at once.
        if (_time < 0)
        {
            _time = STEAL_INTERVAL;
        }

        stealInterval = _time;
    }

    /// トラップの時間を設定
    public void SettingTrapInterval(float _time = -1f)
    {
        // Any negative value selects TRAP_INTERVAL (0.2); zero allows a trap at once.
        if (_time < 0)
        {
            _time = TRAP_INTERVAL;
        }

        trapInterval = _time;
    }

    // バウンド位置を設定
    public void SetDropPrediPos(Vector3 _pos) { dropPrediPos = _pos; }

    // バウンド位置(空中)を設定
    public void SetDropPrediPosAir(Vector3 _pos) { dropPrediPosAir = _pos; }

    // バウンド位置(地上)を設定
    public void SetDropPrediPosGround(Vector3 _pos) { dropPrediPosGround = _pos; }

    /// ボールオブジェを取得
    public BallScript GetBall()
    {
        return ball;
    }

    // ボールスピードを取得
    public float GetBallSpeed( bool _rigid = false)
    {
        // 物理演算から取得するか
        if ( _rigid)
        {
            // Rigidbody speed is scaled by 0.075; otherwise the length of GetMoveVec(false) is
            // returned unscaled.
            return ball.GetRigid().velocity.magnitude * 0.075f;
        }

        return ball.GetMoveVec( false ).magnitude;
    }

    /// ボールのタッチ時間を取得
    public float GetBallControlTime()
    {
        return ballControlTime;
    }

    /// ボールの場所を取得する
    public Vector3 GetBallPos(bool _offset = true, bool _local = false, bool _haveCheck = false)
    {
        // ローカル取得か
        if( _local )
        {
            // Results go through the shared ballPosOffset field but come back as a Vector3 copy.
            // With _haveCheck during KEEP, the parent's position stands in for the ball's.
            ballPosOffset = ball.transform.localPosition;

            // 持っているか
            if (_haveCheck && CheckBallState(BallState.KEEP) )
            {
                ballPosOffset = ball.transform.parent.localPosition;
            }

            if (_offset)
            {
                // Local mode with _offset zeroes y, while world mode replaces y with the center
                // circle height. The default call flattens y, so internal callers pass false to
                // get the real height.
                ballPosOffset.y = 0f;
            }
            return ballPosOffset;
        }

        ballPosOffset = ball.transform.position;

        // 持っているか
        if (_haveCheck && CheckBallState(BallState.KEEP))
        {
            ballPosOffset = ball.transform.parent.position;
        }

        if (_offset)
        {
            ballPosOffset.y = SingletonCustom<FieldManager>.Instance.GetFieldData().CenterCircle.position.y;
        }

        return ballPosOffset;
    }

    /// ボールの落下位置
    public Vector3 GetBallDropPrediPos()
    {
        return dropPrediPos;
    }

    /// ボールの落下位置(地上)
    public Vector3 GetBallDropPrediPosGround()
    {
        return dropPrediPosGround;
    }

    /// ボールの落下位置(空中)
    public Vector3 GetBallDropPrediPosAir()
    {
        return dropPrediPosAir;
    }

    /// ボールの場所との距離を取得する
    public float GetBallDistance(Vector3 _pos)
    {
        return CalcManager.Length(GetBallPos(false), _pos);
    }

    /// ボールの予測地点との距離を取得する
    public float GetBallDropPrediPosDistance(Vector3 _pos, bool _isPlane = true)
    {
        if (_isPlane)
        {
            // For a plane comparison the point takes the prediction's y, so only horizontal
            // distance counts.
            _pos.y = GetBallDropPrediPos().y;
        }
        return CalcManager.Length(GetBallDropPrediPos(), _pos);
    }

    /// ボールの予測地点との距離を取得する(地上のみ)
    public float GetBallDropPrediPosGroundDistance(Vector3 _pos, bool _isPlane = true)
    {
        if (_isPlane)
        {
            _pos.y = GetBallDropPrediPosGround().y;
        }
        return CalcManager.Length(GetBallDropPrediPosGround(), _pos);
    }

    /// ボールの大きさを取得
    public float GetBallSize()
    {
        // The collider radius serves as the ball size for every offset and margin in this class.
        return ball.GetCollider().radius;
    }

    /// ボールの状態を取得
    public BallState GetBallState()
    {
        return ballState;
    }

    /// <summary>
    /// Holds the last value from UpdateMethod; it is not refreshed while the ball is bound or held.
    /// </summary>
    public Vector3 GetBallThrowFallPos()
    {
        return throwFallPos;
    }

    /// 状態経過時間を取得
    public float GetStateTime(BallState _state = BallState.MAX)
    {
        // MAX, the default, reads the current state's timer.
        if (_state == BallState.MAX)
        {
            _state = ballState;
        }
        return ballStateTime[(int)_state];
    }

    /// ネットの上辺を取得
    public float GetUpperNetBorder()
    {
        // Net top plus three ball radii; Spike and CheckBallUpperNet compare ball height against
        // this raised border.
        return CAC.FM.GetFieldData().GetNetTopPos().y + GetBallSize()* 3f;
    }

    /// ボールの状態が一致するか
    public bool CheckBallState(BallState _state)
    {
        if (ballState != _state) { return false; }

        return true;
    }

    /// 動かすことができるか
    public bool CheckMoveBall()
    {
        // Only FREE and KEEP allow moving the ball.
        if (ballState != BallState.FREE &&
            ballState != BallState.KEEP) { return false; }

        return true;
    }

    /// スティールの使用状況は正常か
    public bool CheckStealInterval()
    {
        return (stealInterval <= 0);
    }

    /// トラップの使用状況は正常か
    public bool CheckTrapInterval()
    {
        return (trapInterval <= 0);
    }

    // ボールに触れた最後のチームはどこか
    public bool CheckLastHitTeam(int _teamNo)
    {
        if (ball.GetLastHitChara() != null)
        {
            // Returns false for every team while nothing has hit the ball.
            return ball.GetLastHitChara().TeamNo == _teamNo;
        }

        return false;
    }

    /// ボールに触れた最後のキャラか
    public bool CheckLastHitChara(CharacterScript _chara)
    {
        if (ball.GetLastHitChara() != null)
        {
            return ball.GetLastHitChara() == _chara;
        }

        return false;
    }

    /// ボールがネットの上にあるかどうか
    public bool CheckBallUpperNet()
    {
        return GetBallPos(false).y > GetUpperNetBorder();
    }

    /// 状態経過時間をリセット
    public void ResetStateTime(BallState _state = BallState.MAX)
    {
        if (_state == BallState.MAX)
        {
            _state = ballState;
        }
        ballStateTime[(int)_state] = 0f;
    }

    // 前回ボール操作キャラをリセット
    public void ResetLastBallData()
    {
        ball.SetLastControlChara(null);
        ball.SetLastHitChara(null);
    }

    // ボールのタッチ時間をリセット
    public void ResetBallControlTime()
    {
        ballControlTime = 0f;
    }

    // ボールがどこに落下するか予測する
    public void UpdateDropPrediPos()
    {
        // ボールの落下地点の予測（観賞用）
        // 空中も地上もの両方を見るは目的値を入れる
        float groundHeight = CAC.FM.GetObjAnchor().position.y + CAC.MCM.GetControlChara(CAC.MCM.BallControllTeam).GetCharaHeight();

        // groundHeight is the object anchor height plus the character height of the control
        // character for CAC.MCM.BallControllTeam. Above it, the air prediction is where the ball,
        // under the current Physics.gravity, comes down to that height.
        if (GetBallPos(false).y > groundHeight)
        {
            // The solver uses the ball's current Rigidbody velocity, so this must run after a
            // launch writes it, as each action method does.
            dropPrediPosAir = CalcManager.GetVelocityFallPositionY(ball.GetRigid().velocity, GetBallPos(false), groundHeight, Physics.gravity.y);
            dropPrediPosAir.y = CAC.FM.GetObjAnchor().position.y;
        }
        else
        {
            // At or below that height the current position stands in, flattened to the anchor
            // height.
            dropPrediPosAir = GetBallPos(false);
        }
        dropPrediPosAir.y = CAC.FM.GetObjAnchor().position.y;

        // 地上のみの場合
        if (GetBallPos(false).y > CAC.FM.GetObjAnchor().position.y)
        {
            // The ground prediction solves down to the anchor height itself; a ball already at or
            // under it uses its own position.
            dropPrediPosGround = CalcManager.GetVelocityFallPositionY(ball.GetRigid().velocity, GetBallPos(false), CAC.FM.GetObjAnchor().position.y, Physics.gravity.y);
        }
        else
        {
            dropPrediPosGround = GetBallPos(false);
            dropPrediPosGround.y = CAC.FM.GetObjAnchor().position.y;
        }

        // キャラの高さ以下なら地上の予測位置を使用
        if (GetBallPos(false).y <= groundHeight)
        {
            // The same height test chooses between the two, e.g. a ball 3 units above the anchor
            // with a 1.8 character height uses the air prediction.
            dropPrediPos = dropPrediPosGround;
        }
        else
        {
            dropPrediPos = dropPrediPosAir;
        }
    }

    /// ボールの落下予測位置を表示
    public void ShowDropPrediPos(bool _show = true)
    {
        // Needs at least two marks: 0 is the ring placed at the ground prediction, and 1 is the
        // rotating mark colored by the landing spot.
        dropPrediPosMark[0].gameObject.SetActive(_show);

        if (dropPrediPosMark[0].gameObject.activeSelf)
        {
            // 0番目は枠
            dropPrediPosMark[0].SetPositionX(dropPrediPosGround.x);
            dropPrediPosMark[0].SetPositionZ(dropPrediPosGround.z);

            // 高さからスケール値を求める
            float scaleBase = 1f;
            Vector3 ballPos = GetBallPos(false, true);
            // Scale comes from local ball height: y/6 capped at 1, times 1.5, plus 1, e.g. y 3
            // gives 1.75 and y 6 or more gives 2.5.
            float scale = scaleBase + Mathf.Min(ballPos.y / 6f, 1f) * 1.5f;
            dropPrediPosMark[0].ScaleY = scale;
            dropPrediPosMark[0].ScaleX = scale;

            // 1番目は道っぽいやつ
            // 回転
            dropPrediPosMark[1].transform.Rotate(0, 0, -dropPrediPosMarkRotSpeed * Time.deltaTime);

            // CheckInCourt with 0 shows green and with 1 shows red. Past both, the last hitter's
            // team decides, green for team 0; with no last hitter the previous color stays.
            if (CAC.FM.CheckInCourt(dropPrediPosGround, 0f, CAC.BM.GetBallSize() * 0.4f))
            {
                dropPrediPosMark[1].Color = Color.green;
            }
            else if (CAC.FM.CheckInCourt(dropPrediPosGround, 1f, CAC.BM.GetBallSize() * 0.4f))
            {
                dropPrediPosMark[1].Color = Color.red;
            }
            else if(CAC.Ball.GetLastHitChara() != null)
            {
                dropPrediPosMark[1].Color = CAC.Ball.GetLastHitChara().TeamNo == 0 ? Color.green : Color.red;
            }

            // Only the ring's alpha is restored on each call.
            dropPrediPosMark[0].ColorA = dropPrediPosMarkDefAlpha;
        }
    }

    /// 最終接触位置を更新
    public void UpdateLastTouchPos()
    {
    }

    /// 重力を変更
    public void ResetGravity()
    {
        // Restores the gravity captured in Init; serves and spikes leave a scaled Physics.gravity
        // in force until this runs.
        Physics.gravity = defGravity;
    }

    /// チュートリアル専用の初期化
    public void TutorialInit()
    {
        ball.TutorialInit();
    }

    /// チュートリアル専用の更新
    public void TutorialUpdate()
    {
        // Tutorial frames run the normal per-frame update.
        UpdateMethod();
    }

    /// デバック用の表示
    private void OnDrawGizmos()
    {
        // プレイ中でなければ実行しない
        if (!Application.isPlaying) { return; }

        // Draws only in play mode: a wire sphere of ball radius at the chosen drop prediction.
        if (ball.GetCollider() != null)
        {
            Gizmos.color = ColorPalet.lightgreen;
            Gizmos.DrawWireSphere(GetBallDropPrediPos(), GetBallSize());
        }
    }
}
