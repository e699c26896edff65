/*
 * Lets a caller place the end anchor in its parent's local space through the SetLocalPosition
 * extension.
 */
using UnityEngine;

/// <summary>
/// 縦スクロールするリスト(中身の大きさに合わせて終端の位置を決める)
/// </summary>
public class ScrollManager : MonoBehaviour
{
	[SerializeField, Header("スクロールの終端")]
	private Transform endAnchor;

	/// <summary>
	/// スクロールの終端の位置を設定
	/// </summary>
	public void SetEndAnchorPos(float _x, float _y, float _z)
	{
		endAnchor.SetLocalPosition(_x, _y, _z);
	}
}
