/*
 * Ranking panel whose return button sends an unregistered player (DEFINE_SIGN_UP missing or 0) to
 * the profile screen and a registered one to the main screen.
 */
using UnityEngine;

/// <summary>
/// オンラインのランキング画面
/// </summary>
public class OnlineRanking : OnlinePanelBase
{
	protected override Scene_Online.STATE_TYPE StateType
	{
		get { return Scene_Online.STATE_TYPE.RANKING; }
	}

	/// <summary>
	/// 戻るボタン(登録済みならメインへ、未登録ならプロフィールへ)
	/// </summary>
	public void ClickReturn()
	{
		if (PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
		{
			sceneOnline.ToProfile();
		}
		else
		{
			sceneOnline.ToMain();
		}
	}
}
