using System;
using UnityEngine;

/// <summary>
/// オンラインのユーザーデータ(学校のプロフィールと戦績)
/// </summary>
[Serializable]
public class OnlineUserData
{
	// 解放した称号(称号の番号を付けて保存)
	private const string PREF_OPEN_ACHIEVE = "PREF_OPEN_ACHIEVE_";
	// 最初から解放されている称号の番号
	private const int DEFAULT_ACHIEVE_NO = 0;

	// 学校名
	public string name;
	// 所在地
	public string address;
	// ユニフォームの番号
	public int uniformNo;
	// フォーメーションの番号
	public int formationNo;
	// 性別の番号
	public int genderNo;
	// 創立日
	public string foundationDay;
	// チームのデータ
	public string teamData;
	// 通算の勝敗
	public int totalWin;
	public int totalLose;
	public int totalDraw;
	// 週間の勝敗
	public int weeklyWin;
	public int weeklyLose;
	// 作戦
	public int tactics;
	// 称号(二つの称号とそのつなぎ)
	public int achieve1;
	public int achieve2;
	public int achieveLink;

	/// <summary>
	/// 最初から解放されている称号を解放済みにする
	/// </summary>
	public static void DefaultOpenAchieve()
	{
		PlayerPrefs.SetInt(PREF_OPEN_ACHIEVE + DEFAULT_ACHIEVE_NO, 1);
	}
}
