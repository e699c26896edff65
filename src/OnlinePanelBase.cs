/*
 * Base for the online screens: Show makes the panel visible at once, saves the scene's current
 * state as the previous one and sets the subclass's StateType, while Hide fades alpha to zero over
 * the given time with iTween and deactivates the object at the end. isShow drops as Hide starts,
 * so IsActive is false during the fade and repeated Hide calls do nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// オンラインの画面(プロフィール・メイン・選択・ランキング)の基底クラス(表示はすぐ、非表示はフェードアウト)
/// </summary>
public class OnlinePanelBase : MonoBehaviour
{
	[SerializeField]
	[Header("オンラインのシーン")]
	protected Scene_Online sceneOnline;

	// 表示中かどうか(フェードアウト中は表示中ではない)
	private bool isShow;

	/// <summary>
	/// この画面のステート
	/// </summary>
	protected virtual Scene_Online.STATE_TYPE StateType
	{
		get { return Scene_Online.STATE_TYPE.NONE; }
	}

	/// <summary>
	/// すぐに表示する(シーンのステートをこの画面にする)
	/// </summary>
	public virtual void Show()
	{
		isShow = true;
		gameObject.SetActive(true);
		sceneOnline.StateTypeBefore = sceneOnline.StateType;
		sceneOnline.StateType = StateType;
		iTween.ColorTo(gameObject, iTween.Hash(
			iTween.PARAM_LIST.COLOR, Color.white,
			iTween.PARAM_LIST.TIME, 0.0f));
	}

	/// <summary>
	/// 指定時間でフェードアウトして非表示にする
	/// </summary>
	public void Hide(float _time)
	{
		if (!isShow)
		{
			return;
		}
		isShow = false;
		iTween.ColorTo(gameObject, iTween.Hash(
			iTween.PARAM_LIST.COLOR, new Color(1.0f, 1.0f, 1.0f, 0.0f),
			iTween.PARAM_LIST.TIME, _time,
			iTween.PARAM_LIST.CALL_END_METHOD, new Action(() =>
			{
				gameObject.SetActive(false);
			})));
	}

	/// <summary>
	/// 表示中かどうか
	/// </summary>
	public bool IsActive()
	{
		return isShow;
	}
}
