/*
 * Drives a super-shot charge gauge drawn through a material's _Cutoff value, where 1 is empty and
 * gaugeMaxCut is full. AddGauge accumulates gaugeValue, capped at gaugeMaxVal. Update eases the
 * cutoff toward the matching level and, on reaching gaugeMaxCut, switches to the max state with a
 * mark, looping effects and sounds; the mark then pulses. While the gauge is full, a click toggles
 * super-shot use for a player member through CAC.MCM. Init must run first, because it builds the
 * effect module array that the other methods loop over.
 */
using UnityEngine;

public class SuperGauge : MonoBehaviour
{
    [SerializeField]
    [Header("メンバー番号")]
    private int memberNo;

    [SerializeField, Header("メイン色")]
    Color[] mainColor;

    [SerializeField, Header("サブ色")]
    Color[] subColor;

    [SerializeField, Header("最大チャージエフェクトメイン色")]
    Color[] maxEffectMainColor;

    [SerializeField, Header("サブ色")]
    Color[] maxEffectSubColor;


    [SerializeField, Header("ゲージ")]
    MeshRenderer gauge;

    [SerializeField, Header("ゲージ")]
    float gaugeValue;

    [SerializeField, Header("MAX表記")]
    tk2dSprite maxMark;

    [SerializeField, Header("ゲージ色")]
    Color[] gaugeColor;

    float maxMarkExpandTime;
    [SerializeField, Header("ゲージ最大エフェクト")]
    ParticleSystem gaugeMaxEffect;

    [SerializeField, Header("最大ゲージエフェクト")]
    ParticleSystem[] maxGaugeEffect;

    [SerializeField, Header("スーパーショット使用エフェクト")]
    ParticleSystem useSuperShotEffect;

    [SerializeField, Header("画像CutOff上のゲージ最大値割合")]
    float gaugeMaxCut = 0.25f;
    [SerializeField, Header("数値上のゲージ最大値")]
    float gaugeMaxVal = 0.9f;
    [SerializeField, Header("ゲージ変動速度")]
    float fluctuationSpeed = 10.0f;

    ParticleSystem.MainModule[] maxGaugeEffectControl;

    bool isUseSuperShot;

    public bool IsUseSuperShot
    {
        get
        {
            return this.isUseSuperShot;
        }
    }


    public void Init()
    {
        // Only member 1's gauge is repositioned by game mode, and in multi mode it is also turned
        // 180 degrees.
        if (memberNo == 1)
        {
            if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI))
            {
                transform.localPosition = new Vector3(-225.5f, 224.2f, 0);
                transform.localEulerAngles = new Vector3(0, 0, 180);
            }

            else
            {
                transform.localPosition = new Vector3(-292.2f, 512.6f, 0);
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        maxGaugeEffectControl = new ParticleSystem.MainModule[maxGaugeEffect.Length];
        for (int i = 0; i < maxGaugeEffectControl.Length; i++)
        {
            // MainModule is a struct wrapper whose setters write through to its particle system,
            // so keeping these lets later color and loop changes take effect.
            maxGaugeEffectControl[i] = maxGaugeEffect[i].main;
        }

        SetMaxGaugeEffectColor(0);
        ResetGauge();
    }

    public void SetMaxGaugeEffectColor(int _idx)
    {
        for ( int i = 0; i < maxGaugeEffectControl.Length; i ++)
        {
            // Even indexes take the sub color and odd indexes take the main color, both from the
            // same palette index.
            if (i % 2 == 0) maxGaugeEffectControl[i].startColor = maxEffectSubColor[_idx];
            else maxGaugeEffectControl[i].startColor = maxEffectMainColor[_idx];
        }
    }

    void Update()
    {
        if (!maxMark.gameObject.activeSelf)
        {
            // A full gauge snaps the cutoff to gaugeMaxCut, so the check below triggers the max
            // state on the same frame.
            if (IsGaugeMax()) SetGauge(gaugeMaxCut);
            else SetGauge(Mathf.Lerp(GetGaugeCutoff(), 1 - (1 - gaugeMaxCut) * gaugeValue / gaugeMaxVal, Time.deltaTime * fluctuationSpeed));

            if (GetGaugeCutoff() <= gaugeMaxCut) ChangeGaugeMax();
        }

        else
        {
            // (1 + sin) * 0.1 ranges from 0 to 0.2, so the mark's x and y scale pulse between 1.0
            // and 1.2.
            maxMark.transform.SetLocalScale(1 + (1 + Mathf.Sin(maxMarkExpandTime)) * 0.1f, 1 + (1 + Mathf.Sin(maxMarkExpandTime)) * 0.1f, maxMark.transform.localScale.z);
            // At 2.25 radians per second, one pulse takes about 2.8 s.
            maxMarkExpandTime += Time.deltaTime * 2.25f;
        }
    }

    void SetGauge(float _per)
    {
        gauge.material.SetFloat("_Cutoff", _per);
    }

    float GetGaugeCutoff()
    {
        return gauge.material.GetFloat("_Cutoff");
    }

    void ChangeGaugeMax( bool _setting = false)
    {
        // Index 1 is the full color; ResetGauge restores index 0.
        gauge.material.color = gaugeColor[1];
        maxMark.gameObject.SetActive(true);
        maxMarkExpandTime = 0;

        for ( int i = 0; i < maxGaugeEffectControl.Length; i ++) maxGaugeEffectControl[i].loop = true;
        maxGaugeEffect[0].Play();

        //SE・エフェクト
        if (!_setting)
        {
            Instantiate(Resources.Load(ResourceName.EFFECT_SUPERGAUGE_MAX), CAC.MCM.GetControlChara(memberNo).GetPos( false), Quaternion.identity,CAC.MCM.GetControlChara(memberNo).transform);
            AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BALL_GAUGE_MAX_2);
            AudioManager.Instance.SePlay(AudioManager.SE_INDEX.MAX_GAUGE, true, 0, 0.7f);
        }
        else SetGauge(gaugeMaxCut);
    }

    public void AddGauge(float _value, bool _setting = false)
    {
        gaugeValue += _value;

        // The value is clamped to the cap. For example, 0.7 + 0.5 with a cap of 0.9 stores 0.9.
        if (IsGaugeMax()) gaugeValue = gaugeMaxVal;

        // Without _setting, the max visuals wait for Update to ease the cutoff down.
        if (_setting && IsGaugeMax()) ChangeGaugeMax(_setting);
    }

    public void ResetGauge()
    {
        SetGauge(1.0f);
        gaugeValue = 0.0f;
        gauge.material.color = gaugeColor[0];

        maxMark.gameObject.SetActive(false);
        for (int i = 0; i < maxGaugeEffectControl.Length; i++) maxGaugeEffectControl[i].loop = false;

        // Resetting also clears any pending super-shot selection and restores the MAX sprite.
        isUseSuperShot = false;
        maxMark.SetSprite("tex_supershot_max");
    }


    public bool IsGaugeMax()
    {
        return gaugeValue >= gaugeMaxVal;
    }

    public float GetGaugeValue()
    {
        return gaugeValue;
    }

    public void ClickChangeUseSuperShot()
    {
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME)) return;

        // A click on a gauge that is not full does nothing, except in debug MAX mode, which fills
        // it; a later click is still needed to toggle.
        if (!IsGaugeMax())
        {
            if (DebugManager.Instance.IsDebug(DebugManager.DEBUG_TYPE.MAX))
                AddGauge(gaugeMaxVal);

            return;
        }

        //プレイヤキャラクターがプレイヤー？
        if (CAC.MCM.IsPlayer(memberNo) == false) return;

        // The first click readies the super shot and the next click cancels it.
        isUseSuperShot = !isUseSuperShot;

        //使用テキストへ切り替え
        if ( isUseSuperShot)
        { 
            maxMark.SetSprite("tex_supershot_shot");
            CAC.MCM.SuperShotReady(memberNo);
            useSuperShotEffect.Play();

            //音
            AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BALL_GAUGE_MAX);
        }
        else
        {
            maxMark.SetSprite("tex_supershot_max");
            CAC.MCM.SuperShotCancel(memberNo);
        }
    }

    

    
}
