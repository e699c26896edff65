/*
 * Destroys its own GameObject once two seconds of Time.deltaTime have added up.
 */
using UnityEngine;

/// <summary>
/// セットポイントやマッチポイントの文字の演出(再生し終わったら消える)
/// </summary>
public class TextEffect : MonoBehaviour
{
	// 再生時間
	private const float PLAY_TIME = 2.0f;
	// 再生してからの時間
	private float playTime;

	private void Update()
	{
		playTime += Time.deltaTime;
		if (playTime >= PLAY_TIME)
		{
			Destroy(gameObject);
		}
	}
}
