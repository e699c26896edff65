using UnityEngine;

/// <summary>
/// 対戦相手が見つかった時のダイアログ(戻るキーはシーンが扱う)
/// </summary>
public class OnlineBattleDialog : MonoBehaviour
{
	/// <summary>
	/// 表示中かどうか
	/// </summary>
	public bool IsShowDialog()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
