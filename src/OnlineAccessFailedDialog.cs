/*
 * Shows a fixed failure message, sets a close-complete action that loads the title scene with a
 * fade-out, then opens the dialog.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 通信失敗のダイアログ(閉じると種類の画面へ戻る)
/// </summary>
public class OnlineAccessFailedDialog : SimpleDialogBase
{
	/// <summary>
	/// 閉じた後に戻る画面
	/// </summary>
	public enum FAILED_TYPE
	{
		TITLE,
	}

	[SerializeField]
	[Header("メッセージ")]
	private TextMeshPro message;

	/// <summary>
	/// 表示する
	/// </summary>
	public void Show(FAILED_TYPE _type)
	{
		message.text = "通信に失敗しました";
		OnCloseComplete = () =>
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
		};
		Open();
	}
}
