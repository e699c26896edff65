/*
 * Profile panel that fills the school name and a win, loss and draw line from the scene's myData
 * after the base Show, so myData must be filled before the panel is shown.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// オンラインのプロフィール画面(自分の学校と戦績)
/// </summary>
public class OnlineProfile : OnlinePanelBase
{
	[SerializeField]
	[Header("学校名")]
	private TextMeshPro schoolName;

	[SerializeField]
	[Header("通算の戦績")]
	private TextMeshPro record;

	// 操作を受け付けるか
	private bool isInteractable = true;

	protected override Scene_Online.STATE_TYPE StateType
	{
		get { return Scene_Online.STATE_TYPE.PROFILE; }
	}

	/// <summary>
	/// 自分のデータを表示する
	/// </summary>
	public override void Show()
	{
		base.Show();
		schoolName.text = sceneOnline.myData.name;
		record.text = sceneOnline.myData.totalWin + "勝 " + sceneOnline.myData.totalLose + "敗 " + sceneOnline.myData.totalDraw + "分";
	}

	/// <summary>
	/// 戻るボタン(登録済みならメインへ、未登録ならタイトルへ)
	/// </summary>
	public void ClickReturn()
	{
		// Input is ignored while Interactable(false) is in effect.
		if (!isInteractable)
		{
			return;
		}
		// A missing DEFINE_SIGN_UP key reads as 0, meaning not registered, which returns to the
		// title; any other value goes to the main screen.
		if (PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
		{
			sceneOnline.ToTitle();
		}
		else
		{
			sceneOnline.ToMain();
		}
	}

	/// <summary>
	/// 操作を受け付けるかを設定
	/// </summary>
	public void Interactable(bool _isInteractable)
	{
		isInteractable = _isInteractable;
	}
}
