/*
 * A gacha character that holds a ball in front of its body and plays a run or wait animation. To
 * serve, the ball is tossed with a given velocity. After a delay it is relaunched so that it
 * reaches a target point once the same delay passes again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ガチャの演出のキャラ(パスを走り回り、選ばれるとカプセルへボールをサーブする)
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class GachaCharacter : MonoBehaviour
{
	// 走るアニメーション
	private const string ANIM_RUN = "run";
	// 止まっているアニメーション
	private const string ANIM_WAIT = "wait";
	// ボールを持つ位置(体の前)
	private static readonly Vector3 BALL_HOLD_POS = new Vector3(0.0f, 1.0f, 0.6f);

	[SerializeField, Header("アニメーション")]
	private Animation anim;

	[Header("持っているボール")]
	public BallScript ball;

	/// <summary>
	/// Both are cached in Awake; GetComponent yields null for the collider if none is attached.
	/// </summary>
	private Rigidbody rigid;
	private Collider charaCollider;

	private void Awake()
	{
		rigid = GetComponent<Rigidbody>();
		charaCollider = GetComponent<Collider>();
	}

	/// <summary>
	/// 初期化(自分のボールを持ち、_isStopでなければ走る)
	/// </summary>
	public void Init(bool _isStop)
	{
		HoldBall(ball);
		anim.Play(_isStop ? ANIM_WAIT : ANIM_RUN);
	}

	/// <summary>
	/// 走るのをやめる
	/// </summary>
	public void StopRun()
	{
		anim.Play(ANIM_WAIT);
	}

	/// <summary>
	/// 物理で動かなくする
	/// </summary>
	public void RigidStop()
	{
		rigid.isKinematic = true;
	}

	/// <summary>
	/// ボールを_upPowerでトスし、_time後に打って、さらに_time後に_targetPosへ届ける
	/// </summary>
	public void GachaServe(Vector3 _upPower, Vector3 _targetPos, BallScript _ball, float _time)
	{
		StartCoroutine(_GachaServe(_upPower, _targetPos, _ball, _time));
	}

	private IEnumerator _GachaServe(Vector3 _upPower, Vector3 _targetPos, BallScript _ball, float _time)
	{
		// Holding first zeroes the velocity and places the ball at the hold point. Turning
		// kinematic off afterwards lets gravity act on the toss.
		HoldBall(_ball);
		_ball.GetRigid().isKinematic = false;
		_ball.GetRigid().velocity = _upPower;
		yield return new WaitForSeconds(_time);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.STAND_SERVE);
		// 重力で落ちながら_time秒で届く速さ
		_ball.GetRigid().velocity = CalcManager.GetVelocityPositionVec(_ball.transform.position, _targetPos, _time, Physics.gravity.y);
	}

	/// <summary>
	/// ボールを体の前に持つ
	/// </summary>
	private void HoldBall(BallScript _ball)
	{
		_ball.GetRigid().velocity = Vector3.zero;
		_ball.GetRigid().isKinematic = true;
		// Parenting keeps the world position, and the next line then snaps the ball to the local
		// hold point.
		_ball.transform.SetParent(transform, true);
		_ball.transform.localPosition = BALL_HOLD_POS;
	}

	public Rigidbody GetRigid() { return rigid; }
	public Collider GetCollider() { return charaCollider; }
}
