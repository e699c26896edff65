using UnityEngine;

/// <summary>
/// 全国大会
/// </summary>
public class NationalCompeManager : MonoBehaviour
{
	/// <summary>
	/// 対戦の側(二つの要素を持つ配列の添字)
	/// </summary>
	public enum CompetitionSide
	{
		MYSELF = 0,
		ENEMY = 1,
	}
}
