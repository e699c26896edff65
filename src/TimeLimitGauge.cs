/*
 * Shows a shrinking countdown bar near the ball-holding character during set plays. TimeStart
 * records the play type, team and duration and shows the bar. Update subtracts frame time, clamps
 * at zero, sets the bar's x scale to the remaining fraction, and raises isFinish. IsFinish reports
 * that only for the started team while the bar is still effective, and Finish hides the bar and
 * stops the countdown. Each frame the bar is moved by projecting the holder's position from the 3D
 * camera to the main camera, plus a vertical offset chosen by play type and team.
 */
using UnityEngine;

public class TimeLimitGauge : MonoBehaviour
{
    public enum TIME_LIMIT_TYPE
    {
        KICK_OFF,
        PUNT_KICK,
        GOAL_KICK,
        THROW_IN,
        CORNER_KICK
    }

    TIME_LIMIT_TYPE timeLimitType;


    [SerializeField, Header("ゲージ")]
    tk2dSlicedController gauge;
    bool isEffective;
    bool isFinish;
    float timeLimit;
    float timeLimitNow;

    [SerializeField, Header("オブジェクト")]
    GameObject obj;

    //選手の座標
    Vector3 charaPos;
    int teamNo;
    /// <summary>
    /// These are vertical offsets for team 0 and team 1, in the main camera's world units.
    /// </summary>
    float[] showPosOffset = new float[2];



    /// <summary>
    /// チームNo指定してあるやつが終わったら返す関数
    /// </summary>
    /// <param name="_teamNo"></param>
    /// <returns></returns>
    public bool IsFinish( int _teamNo ) { return this.isFinish && this.isEffective && this.teamNo == _teamNo; }

    void Start()
    {
        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            // Multi mode uses 80 for both teams; other modes use 60.
            for (int i = 0; i < showPosOffset.Length; i ++) showPosOffset[i] = 80;
        }
        else
        {
            showPosOffset[0] = 60;
            showPosOffset[1] = 60;
        }
    }



    //とりあえず呼び出そうニキ
    public void TimeStart( TIME_LIMIT_TYPE _timeLimitType, int _teamNo, float _time )
    {
        timeLimitType = _timeLimitType;
        teamNo = _teamNo;

        obj.SetActive( true );

        // timeLimit keeps the full duration as the denominator for the bar's scale.
        this.timeLimit = timeLimitNow = _time;
        isFinish = false;
        isEffective = true;
    }

    public void Finish()
    {
        this.isEffective = false;
        obj.SetActive( false );
    }

    void Update()
    {
        
        if( this.isEffective )
        {

            UpdateGaugePos();

            timeLimitNow -= Time.deltaTime;

            // Clamping keeps the scale from going negative, and isFinish stays true until the next
            // TimeStart.
            if ( timeLimitNow < 0 )
            {
                timeLimitNow = 0;
                isFinish = true;
            }

            gauge.ScaleX = timeLimitNow / timeLimit;
        }
    }

    void UpdateGaugePos()
    {
        // In other modes the bar is hidden while team 1 holds the ball. Nothing here turns it back
        // on before the next TimeStart, though its position is still updated.
        if (!GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
        {
            //PKモードでCOMが1P側の場合隠す
            if (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara() != null
            && SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 1)
            {
                obj.SetActive(false);
            }
        }

        //キャラがボール保持してねぇ
        if (SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara() == null)
        {
            obj.SetActive(false);
            return;
        }

        switch (timeLimitType )
        {
            case TIME_LIMIT_TYPE.KICK_OFF:
                // Team 0 gets a positive offset and team 1 a negative one. For example, outside
                // multi mode a kick-off gives +60 or -60.
                SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0 ? showPosOffset[0] : -showPosOffset[1]);
                break;
            case TIME_LIMIT_TYPE.THROW_IN:
                SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0 ? showPosOffset[0] * 1.5f: -showPosOffset[1] * 1.5f);
                break;
            case TIME_LIMIT_TYPE.GOAL_KICK:
                SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0 ? showPosOffset[0] * 1.5f : -showPosOffset[1] * 1.5f);
                break;
            case TIME_LIMIT_TYPE.CORNER_KICK:
                // Corner kicks reverse the sign, so team 0 goes to -120 and team 1 to +120 outside
                // multi mode.
                SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0 ? -showPosOffset[0] * 2.0f : showPosOffset[1] * 2.0f);
                break;
            case TIME_LIMIT_TYPE.PUNT_KICK:
                // For a punt kick, the offset is 2.5 times the base, for example ±150 with 60.
                SetGaugePos(SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().GetPos(), SingletonCustom<MainCharacterManager>.Instance.GetHaveBallChara().TeamNo == 0 ? showPosOffset[0] * 2.5f : -showPosOffset[1] * 2.5f);
                break;
        }
    }

    void SetGaugePos( Vector3 _charaPos, float _offset)
    {
        // The holder's world position becomes a screen point on the 3D camera, then a world point
        // on the main camera. The bar keeps its own z, so its depth is unchanged.
        Vector3 screenPos = SingletonCustom<FieldManager>.Instance.Get3dCamera().WorldToScreenPoint(_charaPos);
        Vector3 tmpPos = SingletonCustom<GlobalCameraManager>.Instance.GetMainCamera<Camera>().ScreenToWorldPoint(screenPos);
        transform.SetPosition(tmpPos.x, tmpPos.y + _offset, transform.position.z );

        this.charaPos = _charaPos;
    }
}
