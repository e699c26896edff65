using UnityEngine;

/// <summary>
/// セーブデータ(PlayerPrefsに保存する)
/// </summary>
public static class GameSaveData
{
	// キャラ操作アシスト
	private const string PREF_CHARA_CONTROL_ASSIST = "PREF_CHARA_CONTROL_ASSIST";

	/// <summary>
	/// キャラ操作アシストを使うか(初期値は使う)
	/// </summary>
	public static bool GetCharaControlAssist()
	{
		return PlayerPrefs.GetInt(PREF_CHARA_CONTROL_ASSIST, 1) == 1;
	}

	/// <summary>
	/// キャラ操作アシストを設定
	/// </summary>
	public static void SetCharaControlAssist(bool _assist)
	{
		PlayerPrefs.SetInt(PREF_CHARA_CONTROL_ASSIST, _assist ? 1 : 0);
		PlayerPrefs.Save();
	}
}
