/*
 * Keeps the game's settings, points, owned counts and tournament progress in PlayerPrefs, one int
 * per key. Every accessor goes through Key, GetInt and SetInt: Key builds the PlayerPrefs name
 * from a SaveDataKey name plus an optional numeric suffix, and SetInt writes the value and, unless
 * told not to, flushes it to disk. Values kept per mode use the mode's enum number as the suffix,
 * and ModeNo turns NONE into the stored mode, so SetSelectMainGameMode should run before the
 * per-mode getters are called with NONE. A tournament result chains several unflushed writes and
 * can flush them together at the end.
 */
using UnityEngine;

/// <summary>
/// セーブデータ(PlayerPrefsに保存する)
/// </summary>
public static class GameSaveData
{
	/// <summary>
	/// ゲームモード(NONEを渡すと今選ばれているモード)
	/// </summary>
	public enum MainGameMode
	{
		NONE,
		SINGLE,
		MULTI,
		TUTORIAL,
		MINI_GAME,
		GACHA,
		NETWORK,
		TOURNAMENT,
	}

	/// <summary>
	/// 大会の種類(MAXを渡すと今挑戦している大会)
	/// </summary>
	public enum TournamentType
	{
		/// <summary>
		/// PREFECTURAL_COMPE is 0, the stored default type; winning a whole tournament moves the
		/// stored type up by one, stopping at NATIONAL_COMPE.
		/// </summary>
		PREFECTURAL_COMPE,
		REGIONAL_COMPE,
		NATIONAL_COMPE,
		/// <summary>
		/// MAX is never stored; SetTournamentBattleResult reads it as a request for the stored
		/// current tournament.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// PlayerPrefsのキー(モードや番号ごとの値は後ろに番号が付く)
	/// </summary>
	public enum SaveDataKey
	{
		/// <summary>
		/// The member names are the PlayerPrefs keys through ToString, so renaming a member changes
		/// its key and the saved value under the old name is no longer read.
		/// </summary>
		DEFINE_CHARA_CONTROL_ASSIST,
		DEFINE_SELECT_MAIN_GAME_MODE,
		DEFINE_SELECT_SET_NUM_INDEX,
		DEFINE_SELECT_POINT_INDEX,
		DEFINE_FIRST_PLAYER_FIRST_ATTACK,
		DEFINE_SELECT_AREA,
		DEFINE_SELECT_BALL_NO,
		DEFINE_SELECT_BALL_SPEED,
		DEFINE_CPU_STRENGTH,
		DEFINE_IS_VS_CPU,
		DEFINE_HAVE_POINT,
		DEFINE_ITEM_HAVE_NUM,
		DEFINE_UNIFORM_HAVE_NUM,
		DEFINE_FORMATION_HAVE_NUM,
		DEFINE_TUTORIAL,
		DEFINE_TOURNAMENT_TYPE,
		DEFINE_TOURNAMENT_ROUND,
		DEFINE_TOURNAMENT_VICTORY_NUM,
		DEFINE_BATTLE_NUM,
		DEFINE_WIN_NUM,
		DEFINE_BATTLE_RESULT,
	}

	// 一つの大会の試合数
	private const int TOURNAMENT_ROUND_NUM = 3;
	// ボールの速さの倍率(選ばれた番号で引く)
	private static readonly float[] BALL_SPEED_MAG = { 1.0f, 1.25f, 1.5f };

	#region 値の読み書き
	/// <summary>
	/// A negative number gives the bare enum name, otherwise the name, an underscore and the
	/// number, e.g. DEFINE_SELECT_AREA with number 1 becomes DEFINE_SELECT_AREA_1; the default -1
	/// is for global values.
	/// </summary>
	private static string Key(SaveDataKey _key, int _no = -1)
	{
		return _no < 0 ? _key.ToString() : _key + "_" + _no;
	}

	/// <summary>
	/// Returns _default when the key has never been written.
	/// </summary>
	private static int GetInt(SaveDataKey _key, int _default, int _no = -1)
	{
		return PlayerPrefs.GetInt(Key(_key, _no), _default);
	}

	/// <summary>
	/// Flushes at once by default; pass _isSave false to batch writes and let a later saving call
	/// flush them, since PlayerPrefs.Save writes out every pending change.
	/// </summary>
	private static void SetInt(SaveDataKey _key, int _value, int _no = -1, bool _isSave = true)
	{
		PlayerPrefs.SetInt(Key(_key, _no), _value);
		if (_isSave)
		{
			PlayerPrefs.Save();
		}
	}

	// NONEなら今選ばれているモードの番号
	private static int ModeNo(MainGameMode _mode)
	{
		// When the stored mode is also NONE because nothing has been chosen yet, this yields 0, so
		// such values go under suffix _0.
		return (int)(_mode == MainGameMode.NONE ? GetSelectMainGameMode() : _mode);
	}
	#endregion

	#region 設定
	/// <summary>
	/// キャラ操作アシストを使うか(初期値は使う)
	/// </summary>
	public static bool GetCharaControlAssist()
	{
		// A missing key reads as 1, so assist is on until it is turned off.
		return GetInt(SaveDataKey.DEFINE_CHARA_CONTROL_ASSIST, 1) == 1;
	}

	/// <summary>
	/// キャラ操作アシストを設定
	/// </summary>
	public static void SetCharaControlAssist(bool _assist)
	{
		SetInt(SaveDataKey.DEFINE_CHARA_CONTROL_ASSIST, _assist ? 1 : 0);
	}

	public static MainGameMode GetSelectMainGameMode()
	{
		// Reads as NONE until a mode has been set.
		return (MainGameMode)GetInt(SaveDataKey.DEFINE_SELECT_MAIN_GAME_MODE, (int)MainGameMode.NONE);
	}

	public static void SetSelectMainGameMode(MainGameMode _mode)
	{
		SetInt(SaveDataKey.DEFINE_SELECT_MAIN_GAME_MODE, (int)_mode);
	}

	/// <summary>
	/// そのモードが選ばれているか
	/// </summary>
	public static bool CheckSelectMainGameMode(MainGameMode _mode)
	{
		return GetSelectMainGameMode() == _mode;
	}

	/// <summary>
	/// セット数の番号(GameDataParams.GetPlaySetNumの添字)を設定
	/// </summary>
	public static void SetSelectSetNumIndex(int _index, MainGameMode _mode)
	{
		SetInt(SaveDataKey.DEFINE_SELECT_SET_NUM_INDEX, _index, ModeNo(_mode));
	}

	/// <summary>
	/// 今のモードで行うセット数
	/// </summary>
	public static int GetSelectSetNum()
	{
		// Reads the index stored for the current mode (0 if unset) and turns it into a set count
		// with GameDataParams.GetPlaySetNum.
		return GameDataParams.GetPlaySetNum(GetInt(SaveDataKey.DEFINE_SELECT_SET_NUM_INDEX, 0, ModeNo(MainGameMode.NONE)));
	}

	/// <summary>
	/// 獲得必要ポイントの番号(GameDataParams.PLAY_POINTの添字)を設定
	/// </summary>
	public static void SetSelectPointIndex(int _index, MainGameMode _mode)
	{
		SetInt(SaveDataKey.DEFINE_SELECT_POINT_INDEX, _index, ModeNo(_mode));
	}

	/// <summary>
	/// 1セットの獲得必要ポイント(_isIndexなら番号のまま返す)
	/// </summary>
	public static int GetSelectPointNum(bool _isIndex = false, MainGameMode _mode = MainGameMode.NONE)
	{
		int index = GetInt(SaveDataKey.DEFINE_SELECT_POINT_INDEX, 0, ModeNo(_mode));
		// With _isIndex the raw stored index comes back, otherwise the index is looked up in
		// GameDataParams.PLAY_POINT.
		return _isIndex ? index : GameDataParams.PLAY_POINT[index];
	}

	/// <summary>
	/// 1Pが先にサーブするか(初期値はする)
	/// </summary>
	public static bool IsFirstPlayerFirstAttack()
	{
		// A missing key reads as 1, so player 1 serves first by default.
		return GetInt(SaveDataKey.DEFINE_FIRST_PLAYER_FIRST_ATTACK, 1) == 1;
	}

	public static void SetFirstPlayerFirstAttack(bool _isFirst)
	{
		SetInt(SaveDataKey.DEFINE_FIRST_PLAYER_FIRST_ATTACK, _isFirst ? 1 : 0);
	}

	/// <summary>
	/// 選ばれたステージ(-1は選ばれていない)
	/// </summary>
	public static int GetSelectArea(MainGameMode _mode)
	{
		// -1 when no area has been stored for that mode.
		return GetInt(SaveDataKey.DEFINE_SELECT_AREA, -1, ModeNo(_mode));
	}

	/// <summary>
	/// ステージを設定(_isSaveならすぐ書き出す)
	/// </summary>
	public static void SetSelectArea(int _areaNo, MainGameMode _mode, bool _isSave = false)
	{
		// Unlike most setters here, this does not flush unless _isSave is given.
		SetInt(SaveDataKey.DEFINE_SELECT_AREA, _areaNo, ModeNo(_mode), _isSave);
	}

	public static int GetSelectBallNo(int _mode)
	{
		// The mode is a raw number used directly as the key suffix, so NONE is not turned into the
		// current mode as ModeNo does, and a negative value selects the unsuffixed key.
		return GetInt(SaveDataKey.DEFINE_SELECT_BALL_NO, 0, _mode);
	}

	public static void SetSelectBallNo(int _ballNo, int _mode)
	{
		SetInt(SaveDataKey.DEFINE_SELECT_BALL_NO, _ballNo, _mode);
	}

	/// <summary>
	/// ボールの速さの倍率
	/// </summary>
	public static float GetSelectBallSpeedMag(int _mode)
	{
		// The stored speed index (0 if unset) picks from BALL_SPEED_MAG: index 0 gives 1.0, index
		// 2 gives 1.5.
		return BALL_SPEED_MAG[GetInt(SaveDataKey.DEFINE_SELECT_BALL_SPEED, 0, _mode)];
	}

	public static GameDataParams.AiStrength GetCpuStrength()
	{
		// Reads as COMMON until a strength has been stored.
		return (GameDataParams.AiStrength)GetInt(SaveDataKey.DEFINE_CPU_STRENGTH, (int)GameDataParams.AiStrength.COMMON);
	}

	public static void SetCpuStrength(GameDataParams.AiStrength _strength)
	{
		SetInt(SaveDataKey.DEFINE_CPU_STRENGTH, (int)_strength);
	}

	/// <summary>
	/// CPUとの対戦か
	/// </summary>
	public static void SetIsVsCpu(bool _isVsCpu)
	{
		SetInt(SaveDataKey.DEFINE_IS_VS_CPU, _isVsCpu ? 1 : 0);
	}

	/// <summary>
	/// チュートリアルを終えたか
	/// </summary>
	public static void SetTutorial(bool _isDone)
	{
		SetInt(SaveDataKey.DEFINE_TUTORIAL, _isDone ? 1 : 0);
	}
	#endregion

	#region 所持ポイント・所持品
	public static int GetHavePoint()
	{
		return GetInt(SaveDataKey.DEFINE_HAVE_POINT, 0);
	}

	/// <summary>
	/// ポイントを加算(isMsgならログに出す)
	/// </summary>
	public static void AddHavePoint(int _point, bool isMsg = false)
	{
		// Read, add and write back with an immediate flush; the log line reads the total again
		// after writing.
		SetInt(SaveDataKey.DEFINE_HAVE_POINT, GetHavePoint() + _point);
		if (isMsg)
		{
			Debug.Log("ポイント +" + _point + " → " + GetHavePoint());
		}
	}

	/// <summary>
	/// ポイントを使う(isMsgならログに出す)
	/// </summary>
	public static void ReduceHavePoint(int _point, bool isMsg = false)
	{
		// Subtracts in the same way as AddHavePoint, storing the new total directly.
		SetInt(SaveDataKey.DEFINE_HAVE_POINT, GetHavePoint() - _point);
		if (isMsg)
		{
			Debug.Log("ポイント -" + _point + " → " + GetHavePoint());
		}
	}

	private static void AddHaveNum(SaveDataKey _key, int _no, int _num, bool _isMsg)
	{
		// The count lives under the key suffixed with the item, uniform or formation number, e.g.
		// DEFINE_ITEM_HAVE_NUM_3, starts from 0 and is flushed after each change.
		SetInt(_key, GetInt(_key, 0, _no) + _num, _no);
		if (_isMsg)
		{
			Debug.Log(Key(_key, _no) + " = " + GetInt(_key, 0, _no));
		}
	}

	public static void AddItemHaveNum(int _itemNo, int _num, bool isMsg = false)
	{
		AddHaveNum(SaveDataKey.DEFINE_ITEM_HAVE_NUM, _itemNo, _num, isMsg);
	}

	public static void AddUniformHaveNum(int _uniformNo, int _num, bool isMsg = false)
	{
		AddHaveNum(SaveDataKey.DEFINE_UNIFORM_HAVE_NUM, _uniformNo, _num, isMsg);
	}

	public static void AddFormationHaveNum(int _formationNo, int _num, bool isMsg = false)
	{
		AddHaveNum(SaveDataKey.DEFINE_FORMATION_HAVE_NUM, _formationNo, _num, isMsg);
	}
	#endregion

	#region 大会
	/// <summary>
	/// 大会の試合結果を保存(勝てば次の試合へ、最後の試合に勝てば優勝して次の大会へ、負ければ最初の試合から。引き分けは再試合で何もしない)
	/// </summary>
	/// <param name="_roundNo">試合の番号(-1は今の試合)</param>
	/// <param name="_enemyNo">相手の番号(-1は今の相手)</param>
	/// <param name="_type">大会(MAXは今の大会)</param>
	/// <param name="_isRecord">勝率の記録に入れるか</param>
	/// <param name="_isSave">すぐ書き出すか</param>
	public static void SetTournamentBattleResult(int _mySetNum, int _enemySetNum, int _roundNo, int _enemyNo, TournamentType _type, bool _isRecord, bool _isSave)
	{
		// Equal set counts are a draw, which is replayed, so nothing at all is written.
		if (_mySetNum == _enemySetNum)
		{
			return;
		}
		bool isWin = _mySetNum > _enemySetNum;
		// MAX resolves to the stored current tournament, which reads as 0 (PREFECTURAL_COMPE)
		// before any is stored.
		int type = _type == TournamentType.MAX ? GetInt(SaveDataKey.DEFINE_TOURNAMENT_TYPE, 0) : (int)_type;
		// A win moves on from _roundNo, or from this tournament's stored round when _roundNo is
		// negative; a loss sends the player back to round 0. Example: stored round 1, _roundNo -1,
		// win gives round 2.
		int round = isWin ? (_roundNo < 0 ? GetInt(SaveDataKey.DEFINE_TOURNAMENT_ROUND, 0, type) : _roundNo) + 1 : 0;
		if (_isRecord)
		{
			// Both totals are written without flushing; the win count is rewritten from its
			// current value, so a loss leaves it unchanged.
			SetInt(SaveDataKey.DEFINE_BATTLE_NUM, GetBattleNum(false) + 1, -1, false);
			SetInt(SaveDataKey.DEFINE_WIN_NUM, GetBattleNum(true) + (isWin ? 1 : 0), -1, false);
		}
		// Winning the last of the TOURNAMENT_ROUND_NUM (3) rounds, e.g. stored round 2 plus one
		// gives 3: the round resets to 0, this tournament's victory count goes up by one and the
		// current tournament moves up one, capped at NATIONAL_COMPE, so 1 becomes 2 and 2 stays 2.
		if (round >= TOURNAMENT_ROUND_NUM)
		{
			round = 0;
			SetInt(SaveDataKey.DEFINE_TOURNAMENT_VICTORY_NUM, GetTournamentVictoryNum((TournamentType)type) + 1, type, false);
			SetInt(SaveDataKey.DEFINE_TOURNAMENT_TYPE, Mathf.Min(type + 1, (int)TournamentType.NATIONAL_COMPE), -1, false);
		}
		// The round is saved under the tournament just played, not the new one; this is the only
		// write here that may flush, and flushing also writes out the earlier pending values.
		SetInt(SaveDataKey.DEFINE_TOURNAMENT_ROUND, round, type, _isSave);
	}

	/// <summary>
	/// 大会を棄権(負けとして保存)、引数はSetTournamentBattleResultと同じ
	/// </summary>
	public static void TournamentRetire(int _roundNo, int _enemyNo, TournamentType _type, bool _isRecord, bool _isSave)
	{
		// Passing 0 sets against 1 makes the retire a loss: the round resets to 0 and, when
		// recorded, a match is added without a win.
		SetTournamentBattleResult(0, 1, _roundNo, _enemyNo, _type, _isRecord, _isSave);
	}

	/// <summary>
	/// その大会の優勝回数
	/// </summary>
	public static int GetTournamentVictoryNum(TournamentType _type)
	{
		return GetInt(SaveDataKey.DEFINE_TOURNAMENT_VICTORY_NUM, 0, (int)_type);
	}

	/// <summary>
	/// 記録した試合数(_isWinなら勝った数)
	/// </summary>
	public static int GetBattleNum(bool _isWin)
	{
		// Both counts use global keys without a suffix and read as 0 before any match is recorded.
		return GetInt(_isWin ? SaveDataKey.DEFINE_WIN_NUM : SaveDataKey.DEFINE_BATTLE_NUM, 0);
	}
	#endregion
}
