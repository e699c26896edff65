/*
 * Opens a dialog by scaling it with iTween from zero to full size and closes it by scaling it back
 * to zero, each over 0.2 seconds. Open registers LayerEnd with the scene manager, and the end of
 * the close animation calls CloseComplete. IsDialogAnimation stays true for the length of either
 * animation. IsBtnActive combines that flag with the scene manager's current close callback to
 * decide whether input is taken, and LayerEnd uses it too.
 */
using System;
using UnityEngine;

/// <summary>
/// 拡大して開き、縮小して閉じるダイアログの基底クラス(開いている間は自分のレイヤーを持つ)
/// </summary>
public class SimpleDialogBase : MonoBehaviour
{
	// 開閉アニメーションの時間
	private const float ANIMATION_TIME = 0.2f;

	[SerializeField]
	[Header("拡縮するダイアログ")]
	private GameObject dialog;

	/// <summary>
	/// 閉じ終わった時に呼ばれる
	/// </summary>
	public Action OnCloseComplete;

	/// <summary>
	/// 開閉アニメーション中かどうか
	/// </summary>
	public bool IsDialogAnimation { get; private set; }

	/// <summary>
	/// 拡縮するダイアログを設定
	/// </summary>
	public void SetDialog(GameObject _dialog)
	{
		dialog = _dialog;
	}

	/// <summary>
	/// 拡縮するダイアログ
	/// </summary>
	public GameObject GetDialog()
	{
		return dialog;
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		gameObject.SetActive(true);
		dialog.SetActive(true);
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
		IsDialogAnimation = true;
		// Only x and y start at zero; z stays 1, and the tween animates just x and y.
		dialog.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		iTween.ScaleTo(dialog, iTween.Hash(
			iTween.PARAM_LIST.X, 1.0f,
			iTween.PARAM_LIST.Y, 1.0f,
			iTween.PARAM_LIST.TIME, ANIMATION_TIME,
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack,
			iTween.PARAM_LIST.CALL_END_METHOD, new Action(() =>
			{
				// Runs from iTween's end callback, so buttons stay inactive until the scale
				// reaches 1.
				IsDialogAnimation = false;
			})));
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		IsDialogAnimation = true;
		iTween.ScaleTo(dialog, iTween.Hash(
			iTween.PARAM_LIST.X, 0.0f,
			iTween.PARAM_LIST.Y, 0.0f,
			iTween.PARAM_LIST.TIME, ANIMATION_TIME,
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInOutQuad,
			iTween.PARAM_LIST.CALL_END_METHOD, new Action(CloseEnd)));
	}

	/// <summary>
	/// The order matters: the scene manager learns the layer is closed before the dialog is hidden,
	/// and OnCloseComplete runs last, after the dialog is inactive.
	/// </summary>
	private void CloseEnd()
	{
		IsDialogAnimation = false;
		SingletonCustom<SceneManager>.Instance.CloseComplete();
		dialog.SetActive(false);
		OnCloseComplete?.Invoke();
	}

	/// <summary>
	/// ボタンを受け付けるか(アニメーション中でなく、一番上のレイヤーの時)
	/// </summary>
	public bool IsBtnActive()
	{
		// A fresh delegate from LayerEnd equals the registered one, so this is true only when this
		// dialog's callback is the scene manager's current one.
		return !IsDialogAnimation && SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(LayerEnd);
	}

	/// <summary>
	/// 戻るキーで閉じる
	/// </summary>
	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		// A back request during an animation, or while another callback is current, is ignored.
		if (IsBtnActive())
		{
			Close();
		}
	}
}
