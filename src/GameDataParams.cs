/*
 * Static game rules: enums for court positions, CPU strengths and rarity, the default gravity, and
 * set and point tables picked by a selected index. It also holds unlock texts keyed by item,
 * uniform or formation number. UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM shares keys 37 and 38 with the
 * tournament texts and gives the national win counts each key needs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームの決まりごとの値
/// </summary>
public static class GameDataParams
{
	/// <summary>
	/// ポジション(0～5はコートの位置の番号、6はベンチのリベロ)
	/// </summary>
	public enum PositionType
	{
		POSITION_1,
		POSITION_2,
		POSITION_3,
		POSITION_4,
		POSITION_5,
		POSITION_6,
		LIBERO,
	}

	/// <summary>
	/// CPUの強さ(弱い順)
	/// </summary>
	public enum AiStrength
	{
		/// <summary>
		/// The values 0 to 4 line up, weakest first, with the five-entry per-strength tables in
		/// CpuArtificialIntelligence.
		/// </summary>
		NOOB,
		WEAK,
		COMMON,
		STRONG,
		EXPERT,
	}

	/// <summary>
	/// レア度
	/// </summary>
	public enum Rarity
	{
		NORMAL,
		RARE,
		SUPER_RARE,
	}

	/// <summary>
	/// 重力の初期値
	/// </summary>
	public static readonly Vector3 DEF_GRAVITY = new Vector3(0.0f, -9.81f, 0.0f);

	// 試合のセット数(選ばれた番号で引く)
	private static readonly int[] PLAY_SET_NUM = { 1, 3, 5 };

	/// <summary>
	/// 1セットの獲得必要ポイント(選ばれた番号で引く)
	/// </summary>
	public static readonly int[] PLAY_POINT = { 7, 15, 25 };

	/// <summary>
	/// 5セットの試合の最終セットの獲得必要ポイント(PLAY_POINTと同じ番号で引く)
	/// </summary>
	public static readonly int[] PLAY_POINT_LAST_SET = { 5, 10, 15 };

	#region 解放条件(キーはアイテム・ユニフォーム・フォーメーションの番号)
	/// <summary>
	/// 報酬で手に入るアイテム(ガチャからは出ない)
	/// </summary>
	public static readonly Dictionary<int, string> ITEM_REWORD_UNLOCK_DESC = new Dictionary<int, string>
	{
		{ 6, "全国大会で優勝すると手に入る" },
	};

	/// <summary>
	/// 条件で解放されるユニフォーム
	/// </summary>
	public static readonly Dictionary<int, string> UNIFORM_UNLOCK_DESC = new Dictionary<int, string>
	{
		{ 4, "チュートリアルを終えると解放" },
	};

	/// <summary>
	/// 1対1で解放されるユニフォーム
	/// </summary>
	public static readonly Dictionary<int, string> UNIFORM_1VS1_UNLOCK_DESC = new Dictionary<int, string>
	{
		{ 5, "オンライン対戦で勝つと解放" },
	};

	/// <summary>
	/// 大会の優勝で解放されるユニフォーム
	/// </summary>
	public static readonly Dictionary<int, string> UNIFORM_TOURNAMENT_UNLOCK_DESC = new Dictionary<int, string>
	{
		{ 37, "全国大会で1回優勝すると解放" },
		{ 38, "全国大会で3回優勝すると解放" },
	};

	/// <summary>
	/// 解放に必要な全国大会の優勝回数
	/// </summary>
	public static readonly Dictionary<int, int> UNIFORM_TOURNAMENT_UNLOCK_NEED_NUM = new Dictionary<int, int>
	{
		{ 37, 1 },
		{ 38, 3 },
	};

	/// <summary>
	/// プレゼントで配られたユニフォーム
	/// </summary>
	public static readonly Dictionary<int, string> UNIFORM_UNLOCK_PRESENT_LIST = new Dictionary<int, string>
	{
		{ 39, "プレゼント" },
	};

	/// <summary>
	/// 条件で解放されるフォーメーション
	/// </summary>
	public static readonly Dictionary<int, string> FORMATION_UNLOCK_DESC = new Dictionary<int, string>
	{
		{ 4, "チュートリアルを終えると解放" },
	};

	/// <summary>
	/// 大会の優勝で解放されるフォーメーション
	/// </summary>
	public static readonly Dictionary<int, string> FORMATION_TOURNAMENT_UNLOCK_DESC = new Dictionary<int, string>
	{
		{ 5, "県大会で優勝すると解放" },
	};
	#endregion

	/// <summary>
	/// 試合のセット数
	/// </summary>
	public static int GetPlaySetNum(int _index)
	{
		// Indexes 0, 1 and 2 give 1, 3 and 5 sets. The same index also picks from PLAY_POINT and
		// PLAY_POINT_LAST_SET, so index 2 means five sets to 25 points with the last set to 15.
		// Any other index throws IndexOutOfRangeException.
		return PLAY_SET_NUM[_index];
	}

	/// <summary>
	/// レイヤー名からレイヤー番号へ
	/// </summary>
	public static int ConvertLayerNo(string _layerName)
	{
		// Returns Unity's layer number for the name, or -1 when no layer has that name.
		return LayerMask.NameToLayer(_layerName);
	}
}
