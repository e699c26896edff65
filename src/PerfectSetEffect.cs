/*
 * SetDelay puts the timer below zero so the child effect stays hidden until the delay has passed;
 * a 0.5 s delay shows it at 0.5 s and destroys the object at 3.5 s.
 */
using UnityEngine;

/// <summary>
/// パーフェクトでセットを取った時の演出(待ち時間の後に出て、再生し終わったら消える)
/// </summary>
public class PerfectSetEffect : MonoBehaviour
{
	// 再生時間
	private const float PLAY_TIME = 3.0f;
	// 再生してからの時間(待ち時間の間は負)
	private float playTime;

	[SerializeField, Header("演出")]
	private GameObject effect;

	private void Update()
	{
		playTime += Time.deltaTime;
		effect.SetActive(playTime >= 0.0f);
		if (playTime >= PLAY_TIME)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 出るまでの待ち時間
	/// </summary>
	public void SetDelay(float _delay)
	{
		playTime = -_delay;
		effect.SetActive(false);
	}
}
