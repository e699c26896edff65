/*
 * Shows a help page whose texture name is "help_" plus the lower-cased type name, e.g. PLAY_DESC
 * gives help_play_desc, and pushes LayerEnd so the back key hides the page and pops the layer.
 */
using UnityEngine;

/// <summary>
/// ヘルプ画面(自分のレイヤーを開き、戻るキーで閉じる)
/// </summary>
public class Scene_Help : MonoBehaviour
{
	/// <summary>
	/// ヘルプの種類
	/// </summary>
	public enum HelpType
	{
		PLAY_DESC,
	}

	[SerializeField, Header("ヘルプのページ")]
	private tk2dSpriteController page;

	/// <summary>
	/// ヘルプを表示
	/// </summary>
	public void ShowHelp(HelpType _helpType)
	{
		page.TextureName = "help_" + _helpType.ToString().ToLower();
		page.gameObject.SetActive(true);
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	/// <summary>
	/// 戻るキーで閉じる
	/// </summary>
	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		page.gameObject.SetActive(false);
		SingletonCustom<SceneManager>.Instance.CloseComplete();
	}
}
