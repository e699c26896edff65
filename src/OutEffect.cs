using UnityEngine;

/// <summary>
/// ボールがアウトになった時の演出(表示し終わったら消える)
/// </summary>
public class OutEffect : MonoBehaviour
{
	// 表示時間
	private const float VIEW_TIME = 2.0f;
	// 表示してからの時間
	private float viewTime;

	private void Update()
	{
		viewTime += Time.deltaTime;
		if (viewTime >= VIEW_TIME)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 表示中か
	/// </summary>
	public bool IsViewDisplay()
	{
		return viewTime < VIEW_TIME;
	}
}
