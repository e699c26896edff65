/*
 * Controllable mini-game character. Init reads its size from the collider and takes its Rigidbody.
 * Once IsThrowStart is set, Update turns the model by stick input, and MoveToPos slides it to a
 * point with a fixed-duration velocity impulse. Only one spike is allowed per Init: while
 * CanAttack is on, the first contact with a Ball-tagged object sets HasSpiked and re-aims the
 * ball. It halves the ball's z speed, adds a forward boost, and pushes the character back and
 * down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//ミニゲームのキャラクター君だぜ
public class MiniGameCharacter : CharacterScript
{
    private bool hasSpiked;
    public bool HasSpiked
    {
        get
        {
            return this.hasSpiked;
        }
        private set
        {
            this.hasSpiked = value;
        }
    }

    private bool canAttack;
    public bool CanAttack
    {
        get { return this.canAttack; }
        set { this.canAttack = value; }
    }

    private bool isThrowStart;
    public bool IsThrowStart
    {
        get { return this.isThrowStart; }
        set { this.isThrowStart = value; }
    }

    /// <summary>
    /// キャラクターの初期化　
    /// キャラクターは子オブジェクトにあるのでオーバーライド必須
    /// </summary>
    public void Init()
    {
        charaCollider = obj.GetComponent<CapsuleCollider>();
        CanAttack = false;
        //Vector3で保持せんでもいいと思うのでとりあえずFloatでジャンプやダッシュを制御
        charaBodySize = charaCollider.radius * obj.localScale.x * 2;
        charaHeight = charaCollider.height * obj.localScale.y;
        rigid = GetComponent<Rigidbody>();
        nowPos = prevPos = transform.position;
        teamNo = 0;
        HasSpiked = false;
    }

    void Update()
    {
        UpdateShadowPos();
        MoveAnimation();

        // The throw timer runs down even while idle, so ResetMotion fires once, on the frame the
        // timer crosses zero.
        if (throwAnimationTime > 0)
        {
            throwAnimationTime -= Time.deltaTime;

            if (throwAnimationTime <= 0f)
            {
                ResetMotion();
            }
        }

        // 待機中は動かさない
        if (!IsThrowStart)
        {
            return;
        }

        prevPos = nowPos;
        nowPos = transform.position;

        RotateModelByInput();
    }

    private Vector3 input = Vector3.zero;
    /// <summary>
    /// 移動制御の部分。
    /// </summary>
    void RotateModelByInput()
    {
        input = GetStickInput();
        // Rotate 45 degiler(L45,R45) by joystick input.
        transform.SetLocalEulerAnglesY(input.x * 45f);
    }

    public void MoveToPos(Vector3 pos, float moveTime)
    {
        StartCoroutine(_MoveToPos(pos, moveTime));
    }
    /// <summary>
    /// VelocityChange adds displacement / time, so 3 units over 0.5 s adds 6 u/s. Horizontal speed
    /// is then cut once that time has passed.
    /// </summary>
    IEnumerator _MoveToPos(Vector3 pos, float _time)
    {
        // The displacement includes y, so a target above or below also gets a vertical speed,
        // which is left uncut after the wait.
        rigid.AddForce((pos - GetPos()) / _time, ForceMode.VelocityChange);
        yield return new WaitForSeconds(_time);
        Vector3 vel = rigid.velocity;
        vel.x = 0;
        vel.z = 0;
        rigid.velocity = vel;
        ResetMotion();
    }

    /// <summary>
    /// This forward z boost is added on top of the ball's reduced velocity when a spike lands.
    /// </summary>
    private Vector3 addVelocity = new Vector3(0, 0, 10);
    Vector3 GetStickInput()
    {
        return CAC.CM.GetMoveDir(0) * CAC.CM.GetMoveLength(0);
    }

    void OnCollisionEnter(Collision _col)
    {
        if (!CanAttack)
        {
            return;
        }

        if (HasSpiked)
        {
            return; ;
        }

        if (_col.gameObject.tag == "Ball")
        {
            HasSpiked = true;
            Spike();

            Vector3 bodyVelocity = CAC.BM.GetBall().GetRigid().velocity;
            // For example, a ball velocity of (1, 3, 8) becomes (1, 3, 4), and adding addVelocity
            // gives (1, 3, 14).
            bodyVelocity = new Vector3(bodyVelocity.x, bodyVelocity.y, bodyVelocity.z / 2);
            CAC.BM.GetBall().GetRigid().velocity = bodyVelocity + addVelocity;
            this.rigid.velocity = Vector3.back * 2;
            this.rigid.AddForce(Vector3.down * 1, ForceMode.VelocityChange);
            AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SPIKE);
        }
    }

    void OnCollisionStay(Collision _col)
    {

    }

    void OnTriggerStay(Collider _col)
    {

    }
}
