/*
 * Adds each frame's time and destroys its own GameObject once PLAY_TIME (2 seconds) has passed.
 */
using UnityEngine;

/// <summary>
/// 試合開始の演出(再生し終わったら消える。消えるまで最初のサーブを待たせる)
/// </summary>
public class KickOffEffect : MonoBehaviour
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
