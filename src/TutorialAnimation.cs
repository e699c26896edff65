/*
 * Drives the tutorial overlays: an arrow that bobs, a finger that slides, taps or holds, a gauge
 * that fills with swapping labels, pulsing shot areas, and a ball whose outline blinks. Play picks
 * the overlay by Type, stores its parameter (anchor index, gauge mode or color index) in a field,
 * and starts the matching coroutine, keeping its handle. Each coroutine fades in and then loops
 * until its isShow flag is cleared. Each Hide method clears the flag, stops the coroutine, resets
 * the visuals at once and nulls the handle. Because type is one field for all overlays, the
 * finger, arrow and area loops read whatever Play set last.
 */
using System.Collections;
using UnityEngine;

public class TutorialAnimation : MonoBehaviour
{
    /// <summary>
    /// MAX is not an overlay; Hide takes it, its default, to mean every overlay at once.
    /// </summary>
    public enum Type
    {
        MOVE_FINGER, PUSH_FINGER, HOLD_FINGER, ARROW_MOVE, GAUGE_CHARGE, SHOOT_AREA, DUNK_AREA, CHANGE_BALL_OUTLINE_COLOR, MAX,
    }

    /// <summary>矢印アンカー</summary>
    [SerializeField, Header("矢印アンカー")]
    private Transform[] arrowAnchor;
    /// <summary>矢印</summary>
    [SerializeField, Header("矢印")]
	private tk2dSpriteController arrow;
    /// <summary>矢印表示中か</summary>
    private bool isShowArrow;
    /// <summary>矢印アンカー番号</summary>
    private int arrowAnchorNo;
    /// <summary>矢印時間</summary>
    private float arrowTime;
    /// <summary>矢印表示コルーチン</summary>
    private Coroutine showArrow;

    /// <summary>指アンカー</summary>
    [SerializeField, Header("指アンカー")]
    private Transform[] fingerAnchor;
    /// <summary>指</summary>
    [SerializeField, Header("指")]
    private tk2dSpriteController finger;
    /// <summary>指表示中か</summary>
    private bool isShowFinger;
    /// <summary>指アンカー番号</summary>
    private int fingerAnchorNo;
    /// <summary>指時間</summary>
    private float fingerTime;
    /// <summary>
    /// Multiplies the finger loop clock: 1 for move and push, 0.5 for hold, so one hold cycle takes
    /// twice as long in real time.
    /// </summary>
    private float fingerAniSpeed;
    /// <summary>指表示コルーチン</summary>
    private Coroutine showFinger;

    /// <summary>ゲージ</summary>
    [SerializeField, Header("ゲージ")]
    private CharacterCursor gauge;
    /// <summary>
    /// Labels shown in pairs by gauge modes 2 to 4, using indices 0 to 5, so at least six entries
    /// are needed for mode 4.
    /// </summary>
    [SerializeField, Header("ゲージ文字")]
    private GameObject[] gaugeTexts;
    /// <summary>ゲージ表示中か</summary>
    private bool isShowGauge;
    /// <summary>ゲージ時間</summary>
    private float gaugeTime;
    /// <summary>
    /// Gauge mode from Play's _selectNo: 0 shows the gauge with no fill set, 1 shows it full and
    /// still, and 2 to 4 animate the fill and swap a label pair.
    /// </summary>
    private int gaugeShowDataType;
    /// <summary>ゲージ表示コルーチン</summary>
    private Coroutine showGauge;

    /// <summary>エリア表示基礎</summary>
    [SerializeField, Header("エリア表示基礎")]
    private tk2dSpriteController[] areaBaseTexs;
    /// <summary>エリア表示</summary>
    [SerializeField, Header("エリア表示")]
    private tk2dSpriteController[] areaTexs;
    /// <summary>エリア表示中か</summary>
    private bool isShowArea;
    /// <summary>エリア表示時間</summary>
    private float showAreaTime;
    /// <summary>エリア表示コルーチン</summary>
    private Coroutine showArea;

    /// <summary>
    /// The renderer is enabled only while the outline blink runs, and its material's _OutlineColor
    /// is overwritten every frame.
    /// </summary>
    [SerializeField, Header("ボール")]
    private MeshRenderer ball;
    /// <summary>ボール表示中か</summary>
    private bool isShowBall;
    /// <summary>ボール表示時間</summary>
    private float showBallTime;
    /// <summary>ボールの変更色</summary>
    private Color changeColor;
    /// <summary>
    /// Indexed by Play's _selectNo for CHANGE_BALL_OUTLINE_COLOR, so that value must be a valid
    /// index here.
    /// </summary>
    [SerializeField, Header("変更色リスト")]
    private Color[] changeColorList;
    /// <summary>ボール表示コルーチン</summary>
    private Coroutine showBall;
    /// <summary>ボールアニメーション時間</summary>
    private float ballAniTime;

    /// <summary>
    /// Set by Play and read every frame inside the coroutines to choose the motion or the area
    /// texture.
    /// </summary>
    private Type type;

    /// <summary>エフェクト再生</summary>
    public void Play(Type _type, int _selectNo = 0)
    {
        // A replay stops the overlay's running coroutine first, so only one drives it.
        Hide(_type);
        type = _type;

        switch (type)
        {
            case Type.ARROW_MOVE:
                // Read by _ShowArrow as an index into arrowAnchor, so it must be in range.
                arrowAnchorNo = _selectNo;
                showArrow = StartCoroutine(_ShowArrow());
                break;

            case Type.MOVE_FINGER:
                fingerAnchorNo = _selectNo;
                fingerAniSpeed = 1f;
                showFinger = StartCoroutine(_ShowFinger());
                break;

            case Type.PUSH_FINGER:
                fingerAnchorNo = _selectNo;
                fingerAniSpeed = 1f;
                showFinger = StartCoroutine(_ShowFinger());
                break;

            case Type.HOLD_FINGER:
                fingerAnchorNo = _selectNo;
                fingerAniSpeed = 0.5f;
                showFinger = StartCoroutine(_ShowFinger());
                break;

            case Type.GAUGE_CHARGE:
                gaugeShowDataType = _selectNo;
                showGauge = StartCoroutine(_ShowGauge());
                break;

            case Type.SHOOT_AREA:
            case Type.DUNK_AREA:
                // Areas ignore _selectNo; which texture pulses is chosen from type inside the
                // loop.
                showArea = StartCoroutine(_ShowArea());
                break;

            case Type.CHANGE_BALL_OUTLINE_COLOR:
                // The timer restarts at zero, and the outline color is fixed now for the whole
                // run.
                changeColor = changeColorList[_selectNo];
                ballAniTime = 0f;
                showBall = StartCoroutine(_ShowBall());
                break;
        }
    }

    /// <summary>エフェクト停止</summary>
    public void Hide(Type _type = Type.MAX)
    {
        // With no argument every overlay stops; Play passes a specific type, so the other overlays
        // keep running.
        if( _type == Type.MAX)
        {
            HideArrow();
            HideFinger();
            HideGauge();
            HideArea();
            HideBall();
        }
        else
        {
            switch (_type)
            {
                case Type.ARROW_MOVE:
                    HideArrow();
                    break;

                case Type.MOVE_FINGER:
                case Type.PUSH_FINGER:
                case Type.HOLD_FINGER:
                    HideFinger();
                    break;

                case Type.GAUGE_CHARGE:
                    HideGauge();
                    break;

                case Type.SHOOT_AREA:
                case Type.DUNK_AREA:
                    HideArea();
                    break;

                case Type.CHANGE_BALL_OUTLINE_COLOR:
                    HideBall();
                    break;
            }
        }
    }

    /// <summary>矢印停止</summary>
    public void HideArrow()
    {
        // The null check skips overlays never started and makes a second call do nothing.
        if (showArrow != null)
        {
            isShowArrow = false;
            StopCoroutine(showArrow);
            // Stopping the coroutine skips its own closing ColorA reset, so the arrow is hidden
            // here.
            arrow.ColorA = 0f;
            showArrow = null;
        }
    }

    /// <summary>指停止</summary>
    public void HideFinger()
    {
        if (showFinger != null)
        {
            isShowFinger = false;
            StopCoroutine(showFinger);
            finger.ColorA = 0f;
            showFinger = null;
        }
    }

    /// <summary>ゲージ停止</summary>
    private void HideGauge()
    {
        if (showGauge != null)
        {
            isShowGauge = false;
            StopCoroutine(showGauge);
            // Clearing the fill matters because modes 0 and 1 never set it low, so a later start
            // would otherwise show the old fill.
            gauge.SetGauge(0f);
            gauge.gameObject.SetActive(false);
            for (int i = 0; i < gaugeTexts.Length; ++i)
            {
                gaugeTexts[i].SetActive(false);
            }
            showGauge = null;
        }
    }

    /// <summary>エリア停止</summary>
    private void HideArea()
    {
        if (showArea != null)
        {
            isShowArea = false;
            StopCoroutine(showArea);

            // Both arrays are cleared here because the stopped coroutine never reaches its own
            // cleanup.
            for (int i = 0; i < areaBaseTexs.Length; ++i)
            {
                areaBaseTexs[i].ColorA = 0f;
            }

            for (int i = 0; i < areaTexs.Length; ++i)
            {
                areaTexs[i].ColorA = 0f;
            }
            showArea = null;
        }
    }

    /// <summary>矢印表示</summary>
    public IEnumerator _ShowArrow()
    {
        isShowArrow = true;
        // The arrow is parented to the chosen anchor, and its pose is reset below so it sits
        // exactly on it.
        arrow.transform.parent = arrowAnchor[arrowAnchorNo];
        switch (type)
        {
			case Type.ARROW_MOVE:
                arrow.transform.SetLocalPosition(0f, 0f, 0f);
                arrow.transform.SetLocalEulerAngles(0f, 0f, 0f);
				break;
        }

        // Fade-in: alpha follows elapsed seconds clamped to 1, so it is fully visible after about
        // one second.
        arrowTime = 0f;
        do
        {
            arrowTime += Time.deltaTime;
            if (arrowTime > 1f) arrowTime = 1f;
            arrow.ColorA = arrowTime;
            yield return null;
        }
        while (arrowTime < 1f);

        // Bob: y = -sin((t*2) mod π)*25, so the arrow dips from 0 to -25 and back every π/2 ≈ 1.57
        // s; at t ≈ 0.785, sin(π/2) = 1 gives y = -25. The modulo keeps the sine in its
        // non-negative half, so the motion is always downward.
        arrowTime = 0f;
        do
        {
            arrowTime += Time.deltaTime;
            arrow.transform.SetLocalPositionY(-Mathf.Sin((arrowTime * 2f) % Mathf.PI) * 25f);
            yield return null;
        }
        while (isShowArrow);

        arrow.ColorA = 0f;
    }

    /// <summary>指表示</summary>
    public IEnumerator _ShowFinger()
    {
        isShowFinger = true;
        // Parents the finger to the chosen anchor; fingerAnchorNo must index fingerAnchor.
        finger.transform.parent = fingerAnchor[fingerAnchorNo];
        switch (type)
        {
            case Type.MOVE_FINGER:
            case Type.PUSH_FINGER:
            case Type.HOLD_FINGER:
				finger.transform.SetLocalPosition(0f, 0f, 0f);
				finger.transform.SetLocalEulerAngles(0f, 0f, 0f);
				break;
        }

        fingerTime = 0f;
        do
        {
            fingerTime += Time.deltaTime;
            if (fingerTime > 1f) fingerTime = 1f;
            finger.ColorA = fingerTime;
            yield return null;
        }
        while (fingerTime < 1f);

        // The motion clock restarts after the fade and runs at fingerAniSpeed.
        fingerTime = 0f;
        do
        {
            fingerTime += Time.deltaTime * fingerAniSpeed;

            switch (type)
            {
                case Type.MOVE_FINGER:
                    MoveFinger(fingerTime);
                    break;

                case Type.PUSH_FINGER:
                    // After one press the clock resets and the finger rests 0.5 s, plus the frame
                    // yielded below, before the next press.
                    if (PushFinger(fingerTime))
                    {
                        fingerTime = 0f;
                        yield return new WaitForSeconds(0.5f);
                    }
                    break;

                case Type.HOLD_FINGER:
                    // Same rhythm as push: one hold cycle, a reset, then a 0.5 s pause.
                    if (HoldFinger(fingerTime))
                    {
                        fingerTime = 0f;
                        yield return new WaitForSeconds(0.5f);
                    }
                    break;
            }

            yield return null;
        }
        while (isShowFinger);

        finger.ColorA = 0f;
    }

    /// <summary>
    /// y = (1 - cos 3t)*50, written as -sin(3t + π/2): from 0 up to 100 at 3t = π and back,
    /// repeating every 2π/3 ≈ 2.09 s without a reset.
    /// </summary>
    private void MoveFinger(float _time)
    {
        finger.transform.SetLocalPositionY((-Mathf.Sin(_time * 3f + (Mathf.PI * 0.5f)) + 1f) * 50f);
    }
    /// <summary>
    /// y = (1 - |cos 3t|)*25 rises to 25 at 3t = π/2 and returns to 0 at 3t = π; true then means
    /// one press is done, at _time ≥ π/3 ≈ 1.05.
    /// </summary>
    private bool PushFinger(float _time)
    {
        float time = _time * 3f;
        finger.transform.SetLocalPositionY(-(Mathf.Abs(Mathf.Sin(time + (Mathf.PI * 0.5f))) - 1f) * 25f);

        if (time >= Mathf.PI)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// y = min(1 - |cos πt|, 0.25)*70: the finger rises until cos πt = 0.75 (t ≈ 0.23), stays at
    /// 17.5 until t ≈ 0.77, drops back, and reports done at t = 1; at speed 0.5 that is about 2 s
    /// of real time.
    /// </summary>
    private bool HoldFinger(float _time)
    {
        float time = _time * Mathf.PI;
        finger.transform.SetLocalPositionY(Mathf.Min(-(Mathf.Abs(Mathf.Sin(time + (Mathf.PI * 0.5f))) - 1f), 0.25f) * 70f);
        if (_time >= 1f)
        {
            return true;
        }

        return false;
    }

    private IEnumerator _ShowGauge()
    {
        isShowGauge = true;
        gauge.gameObject.SetActive(true);
        // Mode 1 shows a full gauge; modes 0 and 1 then only idle in the loop below until hidden.
        if (gaugeShowDataType == 1)
        {
            gauge.SetGauge(1f);
        }
        // Holds the gauge still for one second before any fill animation.
        yield return new WaitForSeconds(1f);

        gaugeTime = 0f;
        do
        {
            // The fill grows at 0.75 per second, so it is full after about 1.33 s.
            gaugeTime += Time.deltaTime * 0.75f;
            if (gaugeShowDataType > 1)
            {
                gauge.SetGauge(gaugeTime);
                // Each mode shows one label while the fill is below 0.25 and its partner after,
                // all others off; for example, mode 3 shows index 2 and then index 3.
                switch (gaugeShowDataType)
                {
                    case 2:
                        for (int i = 0; i < gaugeTexts.Length; ++i)
                        {
                            gaugeTexts[i].SetActive(((gaugeTime < 0.25f) ? ((i == 0) ? true : false) : ((i == 1) ? true : false)));
                        }

                        break;

                    case 3:
                        for (int i = 0; i < gaugeTexts.Length; ++i)
                        {
                            gaugeTexts[i].SetActive(((gaugeTime < 0.25f) ? ((i == 2) ? true : false) : ((i == 3) ? true : false)));
                        }
                        break;

                    case 4:
                        for (int i = 0; i < gaugeTexts.Length; ++i)
                        {
                            gaugeTexts[i].SetActive(((gaugeTime < 0.25f) ? ((i == 4) ? true : false) : ((i == 5) ? true : false)));
                        }
                        break;
                }
                // At full, the gauge and labels hold for 1.25 s, then the fill restarts near zero
                // and the first label returns.
                if (gaugeTime >= 1f)
                {
                    gaugeTime = 0f;
                    yield return new WaitForSeconds(1.25f);
                }
            }
            yield return null;
        }
        while (isShowGauge);

        gauge.gameObject.SetActive(false);
        for (int i = 0; i < gaugeTexts.Length; ++i)
        {
            gaugeTexts[i].SetActive(false);
        }
    }

    private IEnumerator _ShowArea()
    {
        isShowArea = true;
        showAreaTime = 0f;
        do
        {
            showAreaTime += Time.deltaTime;
            // Base area textures fade in with elapsed time over about one second.
            for (int i = 0; i < areaBaseTexs.Length; ++i)
            {
                areaBaseTexs[i].ColorA = showAreaTime;
            }

            if (showAreaTime > 1f) showAreaTime = 1f;
            yield return null;
        } while (showAreaTime < 1f);

        // Starting the phase at -π/2 makes sin = -1, so the pulse begins at alpha 0 rather than
        // midway.
        showAreaTime = -Mathf.PI * 0.5f;
        float value = 0f;
        do
        {
            showAreaTime += Time.deltaTime * 2f;
            // value runs 0 to 1 with a period of π ≈ 3.14 s at the doubled rate; the texture alpha
            // peaks at 0.375.
            value = (Mathf.Sin(showAreaTime) + 1f) * 0.5f;

            // Index 0 is the shoot area and index 1 the dunk area; the other texture keeps its
            // current alpha.
            switch (type)
            {
                case Type.SHOOT_AREA:
                    areaTexs[0].ColorA = value * 0.375f;
                    break;

                case Type.DUNK_AREA:
                    areaTexs[1].ColorA = value * 0.375f;
                    break;
            }

            yield return null;
        }
        while (isShowArea);

        for (int i = 0; i < areaBaseTexs.Length; ++i)
        {
            areaBaseTexs[i].ColorA = 0f;
        }

        for (int i = 0; i < areaTexs.Length; ++i)
        {
            areaTexs[i].ColorA = 0f;
        }
    }

    private IEnumerator _ShowBall()
    {
        isShowBall = true;
        showBallTime = 0f;
        ball.enabled = true;
        do
        {
            // Time wraps every second: the first half shows a black outline and the second half
            // changeColor, so the outline blinks at 1 Hz.
            showBallTime += Time.deltaTime;
            if (showBallTime > 1f)
            {
                showBallTime = 0f;
            }

            if (showBallTime <= 0.5f)
            {
                ball.material.SetColor("_OutlineColor", ColorPalet.black);
            }
            else
            {
                ball.material.SetColor("_OutlineColor", changeColor);
            }

            yield return null;
        } while (isShowBall);
        ball.enabled = false;
    }

    private void HideBall()
    {
        if (showBall != null)
        {
            isShowBall = false;
            StopCoroutine(showBall);
            // Only the renderer is disabled; the outline keeps the last color set.
            ball.enabled = false;
            showBall = null;
        }
    }
}
