/*
 * Shows the control character's name panel, with an optional count and a serve time-limit gauge.
 * StartTimeLimit arms the countdown and Update runs it only while no pause is in effect.
 * IsFinishTimeLimit reports expiry until FinishTimeLimit, which Init also calls, clears the timing
 * flag.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 操作キャラの名前表示(パスの回数とサーブの制限時間ゲージも出す)
/// </summary>
public class CharacterName : MonoBehaviour
{
	#region SerializeField

	[SerializeField, Header("名前")]
	private TextMeshPro nameText;
	[SerializeField, Header("背景")]
	private tk2dSpriteController back;
	[SerializeField, Header("回数")]
	private TextMeshPro cntText;
	[SerializeField, Header("制限時間ゲージ")]
	private tk2dSlicedController timeLimitGauge;

	#endregion

	// 制限時間
	private float timeLimit;
	// 残り時間
	private float timeLimitNow;
	// 制限時間を計っているか
	private bool isTimeLimit;
	// 時間切れになったか
	private bool isFinishTimeLimit;

	/// <summary>
	/// 初期化(一人プレイなら背景を通常の色に戻す。二人対戦の色はChangeBackMultiColorで先に付く)
	/// </summary>
	public void Init(bool _isSingle)
	{
		if (_isSingle)
		{
			back.Color = ColorPalet.white;
		}
		HideCnt();
		FinishTimeLimit();
	}

	/// <summary>
	/// 名前を設定
	/// </summary>
	public void SetName(string _name)
	{
		nameText.text = _name;
	}

	/// <summary>
	/// 二人対戦用の背景の色にする
	/// </summary>
	public void ChangeBackMultiColor()
	{
		back.Color = ColorPalet.orange;
	}

	/// <summary>
	/// 回数を表示
	/// </summary>
	public void SetCnt(int _num)
	{
		cntText.text = _num.ToString();
		cntText.gameObject.SetActive(true);
	}

	/// <summary>
	/// 回数を消す
	/// </summary>
	public void HideCnt()
	{
		cntText.gameObject.SetActive(false);
	}

	/// <summary>
	/// 制限時間を計り始める
	/// </summary>
	public void StartTimeLimit(float _time)
	{
		// Both the total and the remaining time start at _time; the total is kept only to work out
		// the gauge ratio.
		timeLimit = timeLimitNow = _time;
		isTimeLimit = true;
		isFinishTimeLimit = false;
		timeLimitGauge.gameObject.SetActive(true);
		timeLimitGauge.ScaleX = 1.0f;
	}

	/// <summary>
	/// 制限時間を終える(ゲージを消す)
	/// </summary>
	public void FinishTimeLimit()
	{
		isTimeLimit = false;
		timeLimitGauge.gameObject.SetActive(false);
	}

	/// <summary>
	/// 計っている制限時間が切れたか
	/// </summary>
	public bool IsFinishTimeLimit()
	{
		// Both flags must be set, so a timer that expired and was then finished reports false.
		return isTimeLimit && isFinishTimeLimit;
	}

	private void Update()
	{
		// ポーズ中は止まる
		if (!isTimeLimit || !StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE))
		{
			return;
		}
		timeLimitNow -= Time.deltaTime;
		if (timeLimitNow <= 0.0f)
		{
			// Clamped at zero so the gauge never goes negative and the expired flag stays set on
			// later frames.
			timeLimitNow = 0.0f;
			isFinishTimeLimit = true;
		}
		// ゲージは残り時間の割合で縮む
		timeLimitGauge.ScaleX = timeLimitNow / timeLimit;
	}
}
