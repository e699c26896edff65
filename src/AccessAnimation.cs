/*
 * Plays a repeating kick demo with a ball, its shadow and a character sprite. Once StartAnimation
 * is called, FixedUpdate counts down an interval and then launches _PlayAnimation. That coroutine
 * moves the ball along ballMoveAnchor and the character along charaMoveAnchor, swaps character
 * sprites, and scales the ball and shadow. The move and scale coroutines run side by side and
 * share only the transforms they write. When a play ends it refills the interval, so plays repeat
 * with a five-second gap until EndAnimation stops them.
 */
using UnityEngine;
using System.Collections;

public class AccessAnimation : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteController ball;
    [SerializeField]
    private tk2dSpriteController shadow;
    [SerializeField]
    [Header("キャラ")]
    private SpriteRenderer chara;
    [SerializeField]
    [Header("キャラ画像リスト")]
    private Sprite[] charaSpriteList;
    [SerializeField]
    [Header("キャラ移動アンカー")]
    private Transform[] charaMoveAnchor;

    [SerializeField]
    [Header("ボール移動アンカー")]
    private Transform[] ballMoveAnchor;
    /// <summary>
    /// Set by StartAnimation and cleared only by EndAnimation; while it is set, Init and
    /// StartAnimation return at once.
    /// </summary>
    private bool startFlg = false;
    private bool playFlg = false;

    const float INTERVAL_TIME = 5.0f;

    private float animeTime = 0.0f;

    private float intervalTime = INTERVAL_TIME;

    private float BALL_MOVE_TIME = 1.0f;

    private float BALL_EXPAND_SCALE = 2.0f;

    private Vector3 charaJumpTopOffset = Vector3.left * 100.0f;

    const int GOAL_PERCENT = 50;

    void Start()
    {

    }

    void FixedUpdate()
    {
        if (startFlg) {
            if (intervalTime > 0.0f) {
                // Inside FixedUpdate, Time.deltaTime reports the fixed step, so this countdown
                // advances once per physics step.
                intervalTime -= Time.deltaTime;
            } else {
                // playFlg stops a second play from starting while one is running.
                if (!playFlg) {
                    StartCoroutine(_PlayAnimation());
                }
            }
        }
    }

    public void Init()
    {
        if (startFlg) return;
        // Init only refills the countdown while the loop is idle, so it never changes the timing
        // of a running loop.
        intervalTime = INTERVAL_TIME;
    }

    public void StartAnimation()
    {
        if (startFlg) return;
        // A zero interval makes the first play start on the next FixedUpdate instead of after five
        // seconds.
        intervalTime = 0.0f;
        startFlg = true;
        animeTime = 0.0f;
    }

    IEnumerator _PlayAnimation()
    {
        playFlg = true;
        var wait2 = new WaitForSeconds(0.2f);
        var wait5 = new WaitForSeconds(0.5f);
        animeTime = 0.0f;
        // Positions and sprite are reset to the first anchors at the start of each play, so a play
        // cut off by EndAnimation leaves nothing out of place for the next one.
        ball.transform.localPosition = ballMoveAnchor[0].localPosition;
        chara.transform.localPosition = charaMoveAnchor[0].localPosition;
        chara.sprite = charaSpriteList[0];

        // キックモーション開始
        var cor = StartCoroutine(_MoveBall(ballMoveAnchor[0], ballMoveAnchor[1], BALL_MOVE_TIME));
        StartCoroutine(_Scale(ball.gameObject, 1.0f, 0.35f, BALL_MOVE_TIME));

        yield return wait2;

        // キックモーション開始
        chara.sprite = charaSpriteList[1];

        yield return wait2;

        // キックモーション開始
        chara.sprite = charaSpriteList[2];

        StartCoroutine(_Scale(shadow.gameObject, 1.0f, 0.7f, BALL_MOVE_TIME / 3.0f));
        // The two 0.2 s sprite steps, this one-third-second hop and the 0.5 s wait add up to about
        // 1.23 s, which is longer than the ball's 1 s flight, so yielding cor below normally finds
        // it already done.
        yield return StartCoroutine(_MoveChara(charaMoveAnchor[0], charaMoveAnchor[1], BALL_MOVE_TIME / 3.0f));

        yield return wait5;

        yield return cor;

        // キックモーション
        chara.sprite = charaSpriteList[3];

        animeTime = BALL_MOVE_TIME;

        StartCoroutine(_Scale(ball.gameObject, 0.5f, 1.0f, BALL_MOVE_TIME));
        cor = StartCoroutine(_MoveBall(ballMoveAnchor[1], ballMoveAnchor[2], BALL_MOVE_TIME));

        yield return wait2;

        StartCoroutine(_Scale(shadow.gameObject, 0.7f, 1.0f, BALL_MOVE_TIME / 2.0f));
        StartCoroutine(_MoveChara(charaMoveAnchor[1], charaMoveAnchor[2], BALL_MOVE_TIME / 2.0f));

        yield return wait5;
        chara.sprite = charaSpriteList[1];

        yield return cor;

        // The interval is refilled before playFlg is cleared, so FixedUpdate waits five seconds
        // before it starts the next play.
        intervalTime = INTERVAL_TIME;
        playFlg = false;
    }

    IEnumerator _MoveBall(Transform start, Transform end, float _time)
    {
        var t = 0.0f;
        do {
            yield return 0;
            // Clamping t to _time makes the last step pass exactly 1, so the ball ends on the end
            // anchor; _time must be above zero, or t / _time is not a number.
            t = Mathf.Min(t + Time.deltaTime, _time);
            MoveBall(start.localPosition, end.localPosition, t / _time);
        } while (t < _time);
    }

    IEnumerator _MoveChara(Transform start, Transform end, float _time)
    {
        var t = 0.0f;
        do {
            yield return 0;
            t = Mathf.Min(t + Time.deltaTime, _time);
            MoveChara(start.localPosition, end.localPosition, t / _time);
        } while (t < _time);
    }

    IEnumerator _Scale(GameObject obj, float start, float end, float _time)
    {
        var t = 0.0f;
        do {
            yield return 0;
            t = Mathf.Min(t + Time.deltaTime, _time);
            obj.transform.localScale = Vector3.one * Mathf.Lerp(start, end, t / _time);
        } while (t < _time);

        obj.transform.localScale = Vector3.one * end;
    }

    void MoveBall(Vector3 _startLocalPos, Vector3 _endLocalPos, float _time)
    {
        // Sin(_time·π) is 0 at both ends and 1 at the midpoint, so the ball rises 200 units above
        // the straight line halfway along; at 0.25 it is about 141 units up.
        ball.transform.localPosition = Vector3.Lerp(_startLocalPos, _endLocalPos, _time) + Vector3.up * Mathf.Sin(_time * Mathf.PI) * 200;
    }

    void MoveChara(Vector3 _startLocalPos, Vector3 _endLocalPos, float _time)
    {
        // Uses the same arc as MoveBall but with a 10-unit peak, giving the character a small hop.
        chara.transform.localPosition = Vector3.Lerp(_startLocalPos, _endLocalPos, _time) + Vector3.up * Mathf.Sin(_time * Mathf.PI) * 10;
    }

    public void EndAnimation()
    {
        // Stops the play and every move and scale coroutine partway through; the transforms stay
        // where they were until the next play resets them.
        StopAllCoroutines();
        startFlg = false;
        playFlg = false;
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
