/*
 * Lists three balls by index and loads each one's mesh and material from UnityEngine.Resources,
 * using the same path for both.
 */
using UnityEngine;

/// <summary>
/// ボールの一覧(形と色はResourcesから読む)
/// </summary>
public class BallListManager : SingletonCustom<BallListManager>
{
	// ボールの名前(番号がボールの番号)
	private static readonly string[] BALL_NAME = { "Ball/Normal", "Ball/Beach", "Ball/Gold" };

	public int GetNum()
	{
		return BALL_NAME.Length;
	}

	public Mesh GetBallMesh(int _ballNo)
	{
		// An index outside 0 to 2 throws IndexOutOfRangeException before any load.
		return Resources.Load<Mesh>(BALL_NAME[_ballNo]);
	}

	public Material GetMaterial(int _ballNo)
	{
		return Resources.Load<Material>(BALL_NAME[_ballNo]);
	}
}
