using System.Collections;
using UnityEngine;

/// <summary>
/// シーン切り替え時のフェード
/// </summary>
public class LoadingManager : SingletonCustom<LoadingManager>
{
	/// <summary>
	/// フェードの種類
	/// </summary>
	public enum FADE_TYPE
	{
		OUT,
	}

	// フェード時間
	private const float FADE_TIME = 0.3f;

	// フェード中
	private bool isFade;

	/// <summary>
	/// フェード中かどうか
	/// </summary>
	public bool IsFade()
	{
		return isFade;
	}

	/// <summary>
	/// フェードアウト(画面を隠す)
	/// </summary>
	public IEnumerator FadeOut(FADE_TYPE _fadeType)
	{
		isFade = true;
		yield return new WaitForSecondsRealtime(FADE_TIME);
	}

	/// <summary>
	/// フェードイン(画面を出す)
	/// </summary>
	public IEnumerator FadeIn()
	{
		yield return new WaitForSecondsRealtime(FADE_TIME);
		isFade = false;
	}
}
