/*
 * Exposes inspector-set path points and a lap time, which defaults to four seconds.
 */
using UnityEngine;

/// <summary>
/// ガチャのキャラが走り回るパス(点を順に通る)
/// </summary>
public class GachaCharaMovePath : MonoBehaviour
{
	[SerializeField, Header("一周の時間")]
	private float moveTime = 4.0f;
	[SerializeField, Header("パスの点")]
	private Transform[] path;

	public float MoveTime { get { return moveTime; } }

	public Transform[] GetPath()
	{
		return path;
	}
}
