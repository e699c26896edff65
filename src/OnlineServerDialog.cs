/*
 * Shows a server notice: for SERVER_VERSION a fixed update request replaces the given message, for
 * the other types the server's text is shown as it is. Closing leads to the title scene with a
 * fade-out.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// サーバーからのお知らせのダイアログ(バージョン・メッセージ・停止。閉じるとタイトルへ)
/// </summary>
public class OnlineServerDialog : SimpleDialogBase
{
	/// <summary>
	/// お知らせの種類
	/// </summary>
	public enum DIALOG_TYPE
	{
		SERVER_VERSION,
		SERVER_MESSAGE,
		SERVER_ERROR,
	}

	[SerializeField]
	[Header("メッセージ")]
	private TextMeshPro message;

	/// <summary>
	/// 表示する(バージョンはアップデートのお願い、それ以外はサーバーのメッセージ)
	/// </summary>
	public void Show(DIALOG_TYPE _type, string _message)
	{
		message.text = _type == DIALOG_TYPE.SERVER_VERSION ? "新しいバージョンがあります\nアップデートしてください" : _message;
		OnCloseComplete = () =>
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
		};
		Open();
	}
}
