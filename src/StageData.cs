/*
 * Holds a stage prefab's field, floor and desk materials, per-team bench positions, the ball
 * outline colour and the near and far scenery objects, which are read through getters.
 */
using UnityEngine;

/// <summary>
/// ステージ(プレハブに付ける)の見た目とベンチの位置
/// </summary>
public class StageData : MonoBehaviour
{
	[Header("フィールドのマテリアル")]
	public Material fieldMaterial;
	[Header("床のマテリアル")]
	public Material floorMaterial;
	[SerializeField, Header("机のマテリアル")]
	private Material deskMaterial;
	[SerializeField, Header("ベンチの位置(チームごと、xはコートの幅、zはコートの半分の奥行きに対する割合)")]
	private Vector3[] benchPosition = { new Vector3(0.7f, 0.0f, 0.5f), new Vector3(0.7f, 0.0f, 0.5f) };
	[SerializeField, Header("ボールの縁の色")]
	private Color ballOutLineColor = Color.white;
	[SerializeField, Header("手前側の景色")]
	private GameObject nearSideObject;
	[SerializeField, Header("奥側の景色")]
	private GameObject farSideObject;

	public Material GetDeskMaterial()
	{
		return deskMaterial;
	}

	/// <summary>
	/// The team number indexes benchPosition directly, so the two defaults cover teams 0 and 1, and
	/// any number outside the array throws IndexOutOfRangeException.
	/// </summary>
	public Vector3 GetBenchPosition(int _teamNo)
	{
		return benchPosition[_teamNo];
	}

	public Color GetBallOutLineColor()
	{
		return ballOutLineColor;
	}

	public GameObject GetNearSideObject()
	{
		return nearSideObject;
	}

	public GameObject GetFarSideObject()
	{
		return farSideObject;
	}
}
