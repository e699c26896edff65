/*
 * Shows a score banner for SHOT_TIME seconds. ShowAddScoreObj writes the text, shows it and starts
 * the countdown; Update hides it once the countdown runs out.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// 得点が入った時の演出(得点した学校と両チームの点数を演出時間だけ出す)
/// </summary>
public class AddScoreProduction : MonoBehaviour
{
	[Header("演出時間")]
	public float SHOT_TIME = 1.5f;

	[SerializeField, Header("得点の文字")]
	private TextMeshPro scoreText;

	// 消えるまでの時間
	private float showTime;

	private void Awake()
	{
		scoreText.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (showTime > 0.0f)
		{
			showTime -= Time.deltaTime;
			// The text hides on the first frame the timer reaches zero or below; after that the
			// outer check stops any further countdown.
			scoreText.gameObject.SetActive(showTime > 0.0f);
		}
	}

	/// <summary>
	/// 得点演出を出す(得点したチーム、両チームの学校名、両チームの点数)
	/// </summary>
	public void ShowAddScoreObj(int _teamNo, string[] _schoolName, int[] _score)
	{
		// Team 1 with names {"A","B"} and scores {3,5} gives "B", a newline, then "3 - 5"; the
		// scores are listed in team order whichever team scored.
		scoreText.text = _schoolName[_teamNo] + Environment.NewLine + _score[0] + " - " + _score[1];
		scoreText.gameObject.SetActive(true);
		showTime = SHOT_TIME;
	}
}
