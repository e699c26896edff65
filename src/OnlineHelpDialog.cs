/*
 * Fills the text from HELP_TEXT by the enum's number, so the strings must stay in DIALOG_TYPE
 * order (HELP_MAIN, 1, shows the second), and opens with a close action that lets the profile
 * screen take input again.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// オンラインの画面ごとのヘルプ(閉じるとプロフィールの操作を戻す)
/// </summary>
public class OnlineHelpDialog : SimpleDialogBase
{
	/// <summary>
	/// ヘルプの種類
	/// </summary>
	public enum DIALOG_TYPE
	{
		HELP_PROFILE,
		HELP_MAIN,
		HELP_RANKING,
	}

	// ヘルプの文(種類の順)
	private static readonly string[] HELP_TEXT =
	{
		"自分の学校を登録しよう",
		"全国の学校と対戦しよう",
		"今週の勝ち数で順位が決まるよ",
	};

	[SerializeField]
	[Header("ヘルプの文")]
	private TextMeshPro helpText;

	[SerializeField]
	[Header("プロフィール画面")]
	private OnlineProfile onlineProfile;

	/// <summary>
	/// 種類のヘルプを表示する
	/// </summary>
	public void Show(DIALOG_TYPE _type)
	{
		helpText.text = HELP_TEXT[(int)_type];
		OnCloseComplete = () =>
		{
			onlineProfile.Interactable(true);
		};
		Open();
	}
}
