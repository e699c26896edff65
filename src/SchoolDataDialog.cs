/*
 * Fills a dialog with one team's school name and one line per player (uniform number, name and
 * position type), then shows it and registers LayerEnd with the scene manager. Closing, by button
 * or through LayerEnd, goes ahead only while that callback is the scene manager's current one.
 */
using UnityEngine;

/// <summary>
/// 学校の選手(背番号・名前・ポジション)を見るダイアログ
/// </summary>
public class SchoolDataDialog : MonoBehaviour
{
	[SerializeField, Header("ダイアログ")]
	private GameObject dialog;
	[SerializeField, Header("学校名")]
	private TMPro.TextMeshPro schoolName;
	[SerializeField, Header("選手")]
	private TMPro.TextMeshPro member;

	/// <summary>
	/// チームの選手を表示して開く
	/// </summary>
	public void OpenDialog(int _teamNo)
	{
		schoolName.text = SchoolData.GetCommonSchoolName(_teamNo);
		// Cleared first so that reopening for another team does not append to the previous list;
		// every line, the last included, ends with a newline.
		member.text = "";
		foreach (CharacterScript chara in CAC.MCM.CharaList[_teamNo].charas)
		{
			member.text += chara.GetUniformNumber() + " " + chara.GetName() + " " + chara.GetPositionType() + System.Environment.NewLine;
		}
		dialog.SetActive(true);
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	public void ClickCloseButton()
	{
		// A new LayerClose built from LayerEnd is equal to the one registered in OpenDialog,
		// because delegate equality compares target and method, so the dialog closes only while
		// its own callback is the current one.
		if (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() != new SceneManager.LayerClose(LayerEnd))
		{
			return;
		}
		dialog.SetActive(false);
		SingletonCustom<SceneManager>.Instance.CloseComplete();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	private void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
		ClickCloseButton();
	}
}
