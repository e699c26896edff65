/*
 * Offers points for watching a video ad: OpenDialog keeps the callback and shows a yes/no dialog
 * when a video can play, otherwise only a notice. Yes plays the ad; on success VIDEO_POINT (100)
 * is added and saved, then PointGetProduction shows the gain without a background fade and calls
 * the stored callback when done. When the ad reports failure nothing is added and the callback is
 * not called.
 */
using System;
using UnityEngine;

/// <summary>
/// 無料ポイントの獲得(動画を見るとポイントがもらえる、必要になった時に生成される)
/// </summary>
public class PointGetManager : MonoBehaviour
{
	// 動画1回で獲得するポイント
	private const int VIDEO_POINT = 100;

	// ポイントを獲得した後に呼ぶ
	private Action getPointCallBack;

	/// <summary>
	/// 獲得方法のダイアログを開く(動画が無ければお知らせだけ)
	/// </summary>
	public void OpenDialog(Action _getPointCallBack)
	{
		getPointCallBack = _getPointCallBack;
		if (AdManager.Instance.IsCanPlayVideoAds(false))
		{
			SingletonCustom<DM>.Instance.OpenDialog(
				DM.PARAM_LIST.DIALOG_TEXT, "動画を見て" + VIDEO_POINT + "ポイント" + Environment.NewLine + "獲得しますか？",
				DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"),
				DM.PARAM_LIST.CALL_BACK, DM.List(PlayVideoAd, null));
		}
		else
		{
			SingletonCustom<DM>.Instance.OpenDialog(
				DM.PARAM_LIST.DIALOG_TEXT, "今は見られる動画がありません");
		}
	}

	private void PlayVideoAd()
	{
		AdManager.Instance.PlayVideoAds(CompleteVideoAd, false);
	}

	private void CompleteVideoAd(bool _success)
	{
		if (_success)
		{
			GameSaveData.AddHavePoint(VIDEO_POINT, isMsg: true);
			SingletonRuntime<PointGetProduction>.Instance.Play(VIDEO_POINT, false, getPointCallBack);
		}
	}
}
