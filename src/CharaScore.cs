using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 選手ごとの得点
/// </summary>
public class CharaScore
{
	// 選手ごとの得点(得点した順)
	private Dictionary<CharacterScript, int> point = new Dictionary<CharacterScript, int>();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		point.Clear();
	}

	/// <summary>
	/// 得点を加算
	/// </summary>
	public void AddPoint(CharacterScript _chara)
	{
		point.TryGetValue(_chara, out int now);
		point[_chara] = now + 1;
	}

	/// <summary>
	/// 選手の得点
	/// </summary>
	public int CharaGetPoint(CharacterScript _chara)
	{
		point.TryGetValue(_chara, out int now);
		return now;
	}

	/// <summary>
	/// 得点した選手を得点の多い順に(同点は先に得点した順)
	/// </summary>
	public List<CharacterScript> GetPointRanking()
	{
		return point.Keys.OrderByDescending(c => point[c]).ToList();
	}
}
