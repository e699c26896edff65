/*
 * Mini-game ball that records its per-frame movement, keeps the drop-point marker on the predicted
 * landing spot, and sets flags from its contacts. IsHit is set when it strikes an object tagged
 * MiniGameTarget. IsValid starts true and is cleared by touching the Field or a CheckCollider
 * trigger. The controller polls both flags to end the round.
 */
using UnityEngine;

//ミニゲームのボールだぜ
public class MiniGameBall : BallScript
{
    public GameObject dropPos;
    bool isDrop;
    bool isValid;
    bool isHit;

    public bool IsDrop
    {
        get
        {
            return this.isDrop;
        }
        set
        {
            this.isDrop = value;
        }
    }
    public bool IsValid
    {
        get
        {
            return this.isValid;
        }
        set
        {
            this.isValid = value;
        }
    }

    public bool IsHit
    {
        get
        {
            return this.isHit;
        }
        set
        {
            this.isHit = value;
        }
    }

    void Start()
    {
        IsValid = true;
    }

    public new void Update()
    {
        // prevPos must take the old nowPos before nowPos is refreshed, so GetMoveVec returns only
        // this frame's displacement.
        prevPos = nowPos;
        nowPos = transform.position;

        CheckOverlap();
        UpdateShadow();

        UpdateBallDropPoint();

        if (CAC.BM.CheckBallState(BallManager.BallState.FREE))
        {
        }
    }

    //着地点更新
    private void UpdateBallDropPoint()
    {
        dropPos.transform.position = CAC.BM.GetBallDropPrediPos();
    }

    public Vector3 GetMoveVec()
    {
        return nowPos - prevPos;
    }

    //コライダー当たってるよ～
    void OnCollisionEnter(Collision _col)
    {
        // Every non-character contact plays the court sound, including target and field contacts,
        // so a target hit plays both the court and panel sounds.
        if (_col.gameObject.tag != "Character")
        {
            AudioManager.Instance.SePlay(AudioManager.SE_INDEX.COURT_HIT, false, 0, 0.5f);
        }

        //当たった先の的オブジェクトのタグが的なら
        if (_col.gameObject.tag == "MiniGameTarget")
        {
            AudioManager.Instance.SePlay(AudioManager.SE_INDEX.PANEL_HIT);
            IsHit = true;
        }

        //当たった先のフィールドのタグがフィールドなら
        if (_col.gameObject.tag == "Field")
        {
            IsValid = false;
        }
    }

    void OnCollisionStay(Collision _col)
    {
    }

    void OnTriggerEnter(Collider _col)
    {
        if (_col.gameObject.tag == "CheckCollider")
        {
            IsValid = false;
        }
    }
}
