/*
 * Static tables of schools (name, gender, uniform, formation, status, player names) and lookups
 * into them. Lookups by school number pick OWN_SCHOOL or TOURNAMENT_OWN_SCHOOL by DataType;
 * lookups by team go through GetCommonSchool, which uses the tournament school for team 0 in
 * tournament mode and otherwise the school number stored in PlayerPrefs per team. CreateEnemyData
 * stores a random different school for team 1, and a static override can replace team 1's uniform.
 * The winning percentage comes from GameSaveData's recorded match counts.
 */
using UnityEngine;

/// <summary>
/// 学校と選手のデータ(チーム0は自分、チーム1は相手の学校)
/// </summary>
public static class SchoolData
{
	/// <summary>
	/// データの種類
	/// </summary>
	public enum DataType
	{
		// 選べる学校
		OWN,
		// 大会に出る自分の学校
		TOURNAMENT_OWN,
	}

	/// <summary>
	/// 性別
	/// </summary>
	public enum GenderType
	{
		MALE,
		FEMALE,
	}

	// 学校ごとの選んだ学校の番号
	private const string PREF_SELECT_SCHOOL_NO = "DEFINE_SELECT_SCHOOL_NO_";

	/// <summary>
	/// 学校(選手は0～5がコート、6がベンチ)
	/// </summary>
	private class School
	{
		public string name;
		public GenderType gender;
		public int uniformNo;
		public int formationNo;
		public string[] charaName;
		public StatusType status;

		/// <summary>
		/// _charaName is params, so the names listed after the status become the array, indexed by
		/// character number.
		/// </summary>
		public School(string _name, GenderType _gender, int _uniformNo, int _formationNo, StatusType _status, params string[] _charaName)
		{
			name = _name;
			gender = _gender;
			uniformNo = _uniformNo;
			formationNo = _formationNo;
			status = _status;
			charaName = _charaName;
		}
	}

	// 選べる学校(0～3が普通の学校、4がベース進学)
	private static readonly School[] OWN_SCHOOL =
	{
		new School("桜丘高校", GenderType.FEMALE, 0, 0, new StatusType(3, 3, 3, 3), "春野", "秋山", "夏川", "冬木", "花田", "森", "林"),
		new School("青海高校", GenderType.MALE, 1, 1, new StatusType(4, 2, 3, 3), "青木", "海野", "浜田", "岸", "島村", "波多", "磯辺"),
		new School("白峰高校", GenderType.FEMALE, 2, 2, new StatusType(2, 4, 3, 3), "白石", "峰岸", "雪村", "岩井", "高山", "谷口", "沢田"),
		new School("朱雀高校", GenderType.MALE, 3, 3, new StatusType(3, 3, 4, 2), "朱野", "赤城", "火野", "南", "鳥居", "翼", "炎田"),
		new School("ベース進学高校", GenderType.FEMALE, 0, 0, new StatusType(3, 3, 3, 3), "一ノ瀬", "二宮", "三浦", "四方", "五十嵐", "六車", "七海"),
	};

	// 大会に出る自分の学校
	private static readonly School[] TOURNAMENT_OWN_SCHOOL =
	{
		new School("大会高校", GenderType.FEMALE, 0, 0, new StatusType(3, 3, 3, 3), "大島", "会田", "高木", "校倉", "代田", "表", "選"),
	};

	// 大会で変えた相手のユニフォーム(-1は変えていない)
	private static int enemyUniformNo = -1;

	private static School GetSchool(int _schoolNo, DataType _type)
	{
		// Any type other than TOURNAMENT_OWN reads OWN_SCHOOL; the number indexes the chosen array
		// directly.
		return _type == DataType.TOURNAMENT_OWN ? TOURNAMENT_OWN_SCHOOL[_schoolNo] : OWN_SCHOOL[_schoolNo];
	}

	/// <summary>
	/// そのモードのチームの学校(大会では自分は大会の学校)
	/// </summary>
	private static School GetCommonSchool(int _teamNo, GameSaveData.MainGameMode _mode)
	{
		// NONE resolves to the stored mode first.
		if (_mode == GameSaveData.MainGameMode.NONE)
		{
			_mode = GameSaveData.GetSelectMainGameMode();
		}
		if (_mode == GameSaveData.MainGameMode.TOURNAMENT && _teamNo == 0)
		{
			// In tournament mode team 0 is always the single tournament school, whatever is stored
			// for it.
			return TOURNAMENT_OWN_SCHOOL[0];
		}
		// With nothing stored, team 0 defaults to school 0 and team 1 to school 1.
		return OWN_SCHOOL[PlayerPrefs.GetInt(PREF_SELECT_SCHOOL_NO + _teamNo, _teamNo)];
	}

	/// <summary>
	/// チームの学校を選ぶ(_isSaveならすぐ書き出す)
	/// </summary>
	public static void SetSelectSchoolNo(int _teamNo, int _schoolNo, bool _isSave)
	{
		// Writes the per-team key, e.g. team 1 gives DEFINE_SELECT_SCHOOL_NO_1, and flushes only
		// when _isSave.
		PlayerPrefs.SetInt(PREF_SELECT_SCHOOL_NO + _teamNo, _schoolNo);
		if (_isSave)
		{
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 相手の学校を自分と違う学校から決める
	/// </summary>
	public static void CreateEnemyData()
	{
		int ownNo = PlayerPrefs.GetInt(PREF_SELECT_SCHOOL_NO + 0, 0);
		// Random.Range with ints excludes its upper bound, so this picks 0 to Length-2 (0 to 3
		// with five schools); numbers at or above the own school shift up by one to skip it. With
		// own school 2, a roll of 2 gives 3 and a roll of 1 stays 1.
		int enemyNo = Random.Range(0, OWN_SCHOOL.Length - 1);
		// Stored for team 1 without flushing.
		SetSelectSchoolNo(1, enemyNo >= ownNo ? enemyNo + 1 : enemyNo, false);
	}

	/// <summary>
	/// 大会の相手のユニフォームを変える(-1で元に戻す)
	/// </summary>
	public static void SetEnemyUniformNo(int _uniformNo)
	{
		// The value is static and stays in effect for later calls until set back to -1.
		enemyUniformNo = _uniformNo;
	}

	#region 学校の番号で引く
	public static string GetCharacterName(int _schoolNo, int _charaNo, DataType _type)
	{
		return GetSchool(_schoolNo, _type).charaName[_charaNo];
	}

	public static GenderType GetGenderType(int _schoolNo, DataType _type)
	{
		return GetSchool(_schoolNo, _type).gender;
	}

	public static int GetUniformNo(int _schoolNo, DataType _type)
	{
		return GetSchool(_schoolNo, _type).uniformNo;
	}
	#endregion

	#region チームの番号で引く(モードがNONEなら今のモード)
	/// <summary>
	/// 学校名(_isShortなら最後の「高校」を除く)
	/// </summary>
	public static string GetCommonSchoolName(int _teamNo, bool _isShort = false, GameSaveData.MainGameMode _mode = GameSaveData.MainGameMode.NONE)
	{
		string name = GetCommonSchool(_teamNo, _mode).name;
		// Drops the last two characters, e.g. 桜丘高校 becomes 桜丘.
		return _isShort ? name.Remove(name.Length - 2) : name;
	}

	public static string GetCommonCharacterName(int _teamNo, int _charaNo, GameSaveData.MainGameMode _mode)
	{
		return GetCommonSchool(_teamNo, _mode).charaName[_charaNo];
	}

	/// <summary>
	/// 背番号
	/// </summary>
	public static int GetCommonCharacterUniformNumber(int _teamNo, int _charaNo, GameSaveData.MainGameMode _mode)
	{
		// Comes from the character number alone: character 0 wears 1, character 6 wears 7.
		return _charaNo + 1;
	}

	public static StatusType GetCommonCharaStatus(int _teamNo, int _charaNo, GameSaveData.MainGameMode _mode)
	{
		// All characters of a school share the school's one StatusType, whatever the character
		// number.
		return GetCommonSchool(_teamNo, _mode).status;
	}

	public static GenderType GetCommonGenderType(int _teamNo, GameSaveData.MainGameMode _mode)
	{
		return GetCommonSchool(_teamNo, _mode).gender;
	}

	public static int GetCommonUniformNo(int _teamNo, GameSaveData.MainGameMode _mode)
	{
		// A non-negative override from SetEnemyUniformNo takes precedence, for team 1 only.
		if (_teamNo == 1 && enemyUniformNo >= 0)
		{
			return enemyUniformNo;
		}
		return GetCommonSchool(_teamNo, _mode).uniformNo;
	}

	public static int GetCommonFormationNo(int _teamNo, GameSaveData.MainGameMode _mode)
	{
		return GetCommonSchool(_teamNo, _mode).formationNo;
	}
	#endregion

	/// <summary>
	/// 記録した試合の勝率(0～1、試合がなければ0)
	/// </summary>
	public static float GetCommonWinningPercentage()
	{
		int battleNum = GameSaveData.GetBattleNum(false);
		// Zero recorded matches returns 0 instead of dividing; 3 wins in 4 matches gives 0.75.
		return battleNum == 0 ? 0.0f : (float)GameSaveData.GetBattleNum(true) / battleNum;
	}
}
