/*
 * A scoring panel that stays kinematic until a valid ball hits it. On that hit it is launched
 * forward and reports the contact point through a callback that the owning target sets. IsHit
 * makes each panel score once until ResetScene restores it.
 */
using UnityEngine;

/// <summary>
/// ミニゲームのパネル
/// </summary>
public class MiniGamePanel : MonoBehaviour
{
	#region SerializeField
	[SerializeField, Header("獲得ポイント")]
	private int point = 0;

	[SerializeField, Header("カラー")]
	private Color color;
	#endregion

	#region private
	private Rigidbody rigidBody = null;
	private System.Action<Vector3> onHitCallback = null;
	#endregion

	#region public
	public void SetCallBack(System.Action<Vector3> action)
	{
		onHitCallback = action;
	}

	public int GetPoint()
    {
		return point;
    }

	public bool IsHit { get; set; }
	#endregion

	private void Reset()
	{

	}

	void Awake()
	{
		IsHit = false;
		rigidBody = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// Wakes the body whenever physics puts it to sleep, so it stays active for collision events.
	/// </summary>
	void Update()
	{
		if (rigidBody.IsSleeping())
		{
			rigidBody.WakeUp();
		}
	}

	void OnCollisionEnter(Collision _col)
	{
		var ball = _col.gameObject.GetComponent<MiniGameBall>();

		if (_col.gameObject.tag != "Ball"
			|| IsHit
			|| !ball.IsValid)
		{
			return;
		}
		// Hit sets IsHit before the callback runs, so further contacts in this round are ignored.
		Hit();
		onHitCallback(_col.contacts[0].point);
	}

	void Hit()
	{
		Debug.Log("hit" + name);
		IsHit = true;
		// Turns physics on and launches the panel forward at 30 units per second.
		rigidBody.isKinematic = false;
		rigidBody.velocity = Vector3.forward * 30.0f;
	}

	public void ResetScene()
	{
		IsHit = false;
		// The null check covers a call made before Awake has cached the body.
		if(rigidBody != null)
		{
			rigidBody.isKinematic = true;
			rigidBody.velocity = Vector3.zero;
			rigidBody.angularVelocity = Vector3.zero;
		}
	}
}
