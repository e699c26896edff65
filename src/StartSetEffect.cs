/*
 * Shows the number of the set that starts, counted from 1, and destroys its own GameObject once
 * two seconds of Time.deltaTime have added up.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// セット開始の演出(何セット目かを出し、再生し終わったら消える)
/// </summary>
public class StartSetEffect : MonoBehaviour
{
	// 再生時間
	private const float PLAY_TIME = 2.0f;
	// 再生してからの時間
	private float playTime;

	[SerializeField, Header("セット番号")]
	private TextMeshPro setNoText;

	private void Update()
	{
		playTime += Time.deltaTime;
		if (playTime >= PLAY_TIME)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 始まるセットの番号(0から)
	/// </summary>
	public void SetSetNo(int _setNo)
	{
		// Converts the index from 0-based to 1-based; for example, 0 shows 第1セット.
		setNoText.text = "第" + (_setNo + 1) + "セット";
	}
}
