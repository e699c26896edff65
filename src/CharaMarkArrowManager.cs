/*
 * Keeps one arrow per team above that team's current control character each frame, and hides the
 * arrow when there is no such character or it is not shown.
 */
using UnityEngine;

/// <summary>
/// 選手マーク矢印マネージャー(各チームの操作キャラの頭の上に矢印を出す)
/// </summary>
public class CharaMarkArrowManager : MonoBehaviour
{
	[SerializeField, Header("矢印(チームごと)")]
	private Transform[] arrow = new Transform[2];

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 矢印を操作キャラの頭の上に
	/// </summary>
	public void UpdateMethod()
	{
		for (int teamNo = 0; teamNo < arrow.Length; teamNo++)
		{
			CharacterScript chara = CAC.MCM.GetControlChara(teamNo);
			arrow[teamNo].gameObject.SetActive(chara != null && chara.IsShow());
			if (chara != null)
			{
				// The arrow is raised 1.5 times the character's height, so a height of 2 puts it 3
				// units above the character's position.
				arrow[teamNo].position = chara.GetPos() + Vector3.up * chara.GetCharaHeight() * 1.5f;
			}
		}
	}
}
