/*
 * Shows the "+N pt" text, optionally a background fade, and plays the point sound, then a
 * coroutine waits SHOW_TIME (1.5 s) before hiding both and calling the callback if one was given.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// ポイント獲得の演出(獲得したポイントを少しの間出す、必要になった時に生成される)
/// </summary>
public class PointGetProduction : MonoBehaviour
{
	// 出している時間
	private const float SHOW_TIME = 1.5f;

	[SerializeField, Header("獲得ポイント")]
	private TextMeshPro pointText;
	[SerializeField, Header("背景フェード")]
	private GameObject backFade;

	/// <summary>
	/// _pointの獲得を見せ(_isBackFadeなら背景を暗く)、消えたら_callBackを呼ぶ
	/// </summary>
	public void Play(int _point, bool _isBackFade, Action _callBack)
	{
		pointText.text = "+" + _point + "pt";
		pointText.gameObject.SetActive(true);
		backFade.SetActive(_isBackFade);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.POINT_GET);
		StartCoroutine(_Play(_callBack));
	}

	private IEnumerator _Play(Action _callBack)
	{
		// WaitForSeconds uses scaled time, so a time scale of 0 holds the text on screen and
		// delays the callback.
		yield return new WaitForSeconds(SHOW_TIME);
		pointText.gameObject.SetActive(false);
		backFade.SetActive(false);
		if (_callBack != null)
		{
			_callBack();
		}
	}
}
