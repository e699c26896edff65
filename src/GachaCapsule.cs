/*
 * A gacha capsule that falls under physics, passes every collision to hitCallBack, and latches a
 * flag on entering any trigger. Open runs a coroutine that moves the capsule to anchor 0 while
 * doubling its scale, and pauses for the rare glow when IsRare is set. It then rises to anchor 1,
 * plays the open sound, invokes the callback and deactivates the capsule.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ガチャのカプセル(物理で落ち、ボールが当たると知らせ、開くと結果へ進む)
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class GachaCapsule : MonoBehaviour
{
	// 膨らんだ大きさ(倍)
	private const float EXPAND_SCALE = 2.0f;
	// 膨らむ時間
	private const float EXPAND_TIME = 1.0f;
	// レアの時に光っている時間
	private const float RARE_TIME = 1.0f;
	// 開く位置へ上がる時間
	private const float OPEN_TIME = 0.3f;
	// 5回引く時の時間の倍率(レアでも名前が出る0.4秒までに開き終わる)
	private const float FIVE_TIME_MAG = 0.1f;

	[SerializeField, Header("移動アンカー(0:膨らむ位置、1:開く位置)")]
	private Transform[] moveAnchor;

	/// <summary>
	/// 何かが当たった時に呼ばれる(当たった相手)
	/// </summary>
	public Action<GameObject> hitCallBack;

	/// <summary>
	/// レアか(光ってから開く)
	/// </summary>
	public bool IsRare { get; set; }

	public Rigidbody Rigid { get; private set; }

	// ポケットに入ったか
	private bool isPocketIn;

	private void Awake()
	{
		Rigid = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// ポケットに入ったか
	/// </summary>
	public bool CheckPocketIn()
	{
		return isPocketIn;
	}

	/// <summary>
	/// その場で止める
	/// </summary>
	public void Freeze()
	{
		Rigid.velocity = Vector3.zero;
		// Zeroing the velocity before switching to kinematic leaves the capsule stopped where it
		// is.
		Rigid.isKinematic = true;
	}

	/// <summary>
	/// 移動アンカー(全てのカプセルで同じもの)
	/// </summary>
	public Transform GetMoveAnchor(int _no)
	{
		return moveAnchor[_no];
	}

	/// <summary>
	/// 膨らんで開き、開いたら_callBackを呼ぶ(_isFiveなら短く)
	/// </summary>
	public void Open(Action _callBack, bool _isFive)
	{
		// A five draw scales every step to a tenth, so 1 + 0.3 seconds becomes 0.13, or 0.23 with
		// the rare glow.
		StartCoroutine(_Open(_callBack, _isFive ? FIVE_TIME_MAG : 1.0f));
	}

	private IEnumerator _Open(Action _callBack, float _timeMag)
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", moveAnchor[0].position, "time", EXPAND_TIME * _timeMag));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * EXPAND_SCALE, "time", EXPAND_TIME * _timeMag));
		yield return new WaitForSeconds(EXPAND_TIME * _timeMag);

		if (IsRare)
		{
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_RARE_AURA);
			yield return new WaitForSeconds(RARE_TIME * _timeMag);
		}

		iTween.MoveTo(gameObject, iTween.Hash("position", moveAnchor[1].position, "time", OPEN_TIME * _timeMag));
		yield return new WaitForSeconds(OPEN_TIME * _timeMag);

		// 開いたカプセルは消えて中身が見える
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_CAPSULE_OPEN);
		// _callBack is invoked directly, so it must not be null.
		_callBack();
		gameObject.SetActive(false);
	}

	private void OnCollisionEnter(Collision _col)
	{
		if (hitCallBack != null)
		{
			hitCallBack(_col.gameObject);
		}
	}

	/// <summary>
	/// ポケット(カプセルが触れるトリガー)に入った
	/// </summary>
	private void OnTriggerEnter(Collider _col)
	{
		// Any trigger sets the flag, and nothing in this class clears it.
		isPocketIn = true;
	}
}
