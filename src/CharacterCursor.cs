/*
 * Keeps the foot cursor on its character and turns it toward the last nonzero direction it was
 * given. Callers separately toggle the circle, the circle's transparency, the power gauge and how
 * far out the arrow sits. The gauge value is clamped to 0 to 1 and also sets the gauge sprite's
 * horizontal scale.
 */
using UnityEngine;

/// <summary>
/// 操作キャラの足元のカーソル(向きの矢印、サークル、力のゲージ)とパス先のサークル
/// </summary>
public class CharacterCursor : MonoBehaviour
{
	// この値までのゲージはトス(立ってのサーブ)
	private const float TOSS_BORDER = 0.25f;
	// 矢印の位置(ボールを持っていない時, 持っている時)
	private readonly float[] ARROW_POS_Z = { 0.6f, 0.9f };
	// サークルの薄い時の透明度
	private const float CIRCLE_ALPHA_LOW = 0.5f;

	[SerializeField, Header("矢印")]
	private Transform arrow;
	[SerializeField, Header("サークル")]
	private tk2dSpriteController circle;
	[SerializeField, Header("ゲージ")]
	private tk2dSpriteController gauge;

	// 付いていくキャラ
	private CharacterScript chara;
	// ゲージ(0～1)
	private float gaugeValue;
	// 向き
	private Vector3 cursorDir = Vector3.forward;

	/// <summary>
	/// トス(立ってのサーブ)になるゲージか
	/// </summary>
	public static bool CheckToss(float _gaugeValue)
	{
		// The border is inclusive, so a gauge of exactly 0.25 still counts as a toss.
		return _gaugeValue <= TOSS_BORDER;
	}

	public float GetGaugeValue()
	{
		return gaugeValue;
	}

	public void SetGauge(float _value)
	{
		gaugeValue = Mathf.Clamp01(_value);
		gauge.ScaleX = gaugeValue;
	}

	public void ResetGauge()
	{
		SetGauge(0.0f);
	}

	/// <summary>
	/// 矢印の位置(ボールを持っていれば遠くに)
	/// </summary>
	public void SetArrowPos(bool _isHaveBall)
	{
		// Index 0 is used when not holding the ball and 1 when holding it, so the arrow sits 0.6
		// or 0.9 out along local Z.
		arrow.SetLocalPositionZ(ARROW_POS_Z[_isHaveBall ? 1 : 0]);
	}

	public void SetCharacter(CharacterScript _chara)
	{
		chara = _chara;
	}

	public void SetCursorDir(Vector3 _dir)
	{
		// A zero vector is ignored, so the cursor keeps its previous facing and LookRotation
		// always receives a usable direction.
		if (_dir.sqrMagnitude > 0.0f)
		{
			cursorDir = _dir.normalized;
		}
	}

	public void Show(bool _show)
	{
		gameObject.SetActive(_show);
	}

	public void ShowCircle(bool _show)
	{
		circle.gameObject.SetActive(_show);
	}

	public void ShowCircleAlpha(bool _show)
	{
		circle.ColorA = _show ? 1.0f : CIRCLE_ALPHA_LOW;
	}

	/// <summary>
	/// キャラの足元に付いていき、向きを合わせる
	/// </summary>
	public void UpdateMethod()
	{
		if (chara == null)
		{
			return;
		}
		transform.position = chara.GetPos();
		transform.rotation = Quaternion.LookRotation(cursorDir, Vector3.up);
	}
}
