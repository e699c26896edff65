/*
 * Supplies random encouragement lines for tournament events, each paired with a voice clip. Every
 * event has a text array and a voice array indexed in parallel. A GetRandom* call picks one index,
 * stores the text and voice together in the static wordData, and returns the text. GetWordData
 * then gives back that same pick, so it must follow the GetRandom* call it belongs to, and any
 * later pick of any category overwrites it.
 */
using System;
using UnityEngine;

public class TournamentManagerWordList
{

	/// <summary>
	/// Entry i is paired with entry i of TOURNAMENT_START_VOICE. The index is drawn from this
	/// array's length, so the voice array must be at least as long.
	/// </summary>
	private static readonly string[] TOURNAMENT_START =
	{
		"大会が始まったね！" + Environment.NewLine +
		"目指せ優勝！",

		"大会が始まったよ！" + Environment.NewLine +
		"優勝目指して" + Environment.NewLine +
		"ファイト、オー！",

		"緊張するね…実力を" + Environment.NewLine +
		"発揮できるよう頑張ろう！",

		"大会開始！" + Environment.NewLine +
		"全力でいこう！",

		"大会が始まったね！" + Environment.NewLine +
		"最初の相手はどこかな？"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] TOURNAMENT_START_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_2,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_3,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_4
	};

	/// <summary>
	/// Paired by index with MATCH_START_VOICE; both arrays have three entries.
	/// </summary>
	private static readonly string[] MATCH_START =
	{
		"強そうだけど" + Environment.NewLine +
		"気持ちで負けないで！",

		"勝てない相手じゃないよ" + Environment.NewLine +
		"集中していこう！",

		"いつも通りいけば大丈夫！" + Environment.NewLine +
		"頑張って！"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] MATCH_START_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_2
	};
	
	private static readonly string[] WIN =
	{
		"ナイスプレー！" + Environment.NewLine +
		"いつもより調子いいかも！",

		"絶好調だね！" + Environment.NewLine +
		"優勝目指して頑張ろう！",

		"いい調子！" + Environment.NewLine +
		"このまま目指せ優勝！"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] WIN_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_2
	};

	/// <summary>
	/// Paired by index with LOSE_REGRET_VOICE; both arrays have five entries.
	/// </summary>
	private static readonly string[] LOSE_REGRET =
	{
		"負けちゃった・・・",

		"ここまでかぁ・・・" + Environment.NewLine +
		"悔しい・・・",

		"強敵だったね・・・",
		"うぅ、悔しい！",
		"あと少しだったのに・・・"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] LOSE_REGRET_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_2,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_3,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_4,
	};

	private static readonly string[] LOSE_ENCOURAGE =
	{
		"次は勝てるように、" + Environment.NewLine +
		"練習練習！",

		"次は負けないように" + Environment.NewLine +
		"頑張ろう！" ,

		"もっと強くなって" + Environment.NewLine+
		"見返してやろう！" ,

		"次は絶対優勝しようね！" ,

		"お疲れ様！" + Environment.NewLine+
		"今日はゆっくり休んでね！" ,
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] LOSE_ENCOURAGE_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_2,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_3,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_4
	};

	private static readonly string[] VICTORY =
	{
		"優勝おめでとう！" + Environment.NewLine +
		"この調子で目指せ" + Environment.NewLine +
		"全国優勝！",

		"やったぁ！優勝だよ！" + Environment.NewLine +
		"おめでとう！"
	};

	/// <summary>
	/// The second entry, TOURNAMENT_VICTORY_2, is shared with the national list, whose text for
	/// that entry is also identical; the first entries differ.
	/// </summary>
	private static readonly AudioManager.VOICE_GIRL_INDEX[] VICTORY_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_0,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_2
	};

	private static readonly string[] VICTORY_NATIONAL_COMPE =
	{
		"全国大会優勝" + Environment.NewLine +
		"おめでとう！",

		"やったぁ！優勝だよ！" + Environment.NewLine +
		"おめでとう！"
	};

	private static readonly AudioManager.VOICE_GIRL_INDEX[] VICTORY_NATIONAL_COMPE_VOICE =
	{
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_1,
		AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_2
	};

	/// <summary>
	/// One text line together with the voice clip that goes with it.
	/// </summary>
	public struct WordData
	{
		public string word;
		public AudioManager.VOICE_GIRL_INDEX voice;

		public WordData(string _word, AudioManager.VOICE_GIRL_INDEX _voice)
		{
			word = _word;
			voice = _voice;
		}
	}

	/// <summary>
	/// Holds the latest pick across all categories. Before any GetRandom* call it is the default
	/// struct, with a null word.
	/// </summary>
	private static WordData wordData;
	private static int wordIndex;

	public static string GetRandomTournamentStart()
	{
		// Unity's integer Random.Range excludes its upper bound, so with five entries the index
		// runs from 0 to 4.
		wordIndex = UnityEngine.Random.Range(0, TOURNAMENT_START.Length);
		wordData = new WordData(TOURNAMENT_START[wordIndex], TOURNAMENT_START_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomMatchStart()
	{
		wordIndex = UnityEngine.Random.Range(0, MATCH_START.Length);
		wordData = new WordData(MATCH_START[wordIndex], MATCH_START_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomWin()
	{
		wordIndex = UnityEngine.Random.Range(0, WIN.Length);
		wordData = new WordData(WIN[wordIndex], WIN_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomLoseRegret()
	{
		wordIndex = UnityEngine.Random.Range(0, LOSE_REGRET.Length);
		wordData = new WordData(LOSE_REGRET[wordIndex], LOSE_REGRET_VOICE[wordIndex]);
		return wordData.word;
	}

	public static string GetRandomLoseEncourage()
	{
		wordIndex = UnityEngine.Random.Range(0, LOSE_ENCOURAGE.Length);
		wordData = new WordData(LOSE_ENCOURAGE[wordIndex], LOSE_ENCOURAGE_VOICE[wordIndex]);
		return wordData.word;
	}

	/// <summary>
	/// The flag chooses between the national list and the ordinary victory list; each has two
	/// entries.
	/// </summary>
	public static string GetRandomVictory(bool _nationalCompe)
	{
		if (_nationalCompe)
		{
			wordIndex = UnityEngine.Random.Range(0, VICTORY_NATIONAL_COMPE.Length);
			wordData = new WordData(VICTORY_NATIONAL_COMPE[wordIndex], VICTORY_NATIONAL_COMPE_VOICE[wordIndex]);
		}
		else
		{
			wordIndex = UnityEngine.Random.Range(0, VICTORY.Length);
			wordData = new WordData(VICTORY[wordIndex], VICTORY_VOICE[wordIndex]);
		}
		return wordData.word;
	}

	/// <summary>
	/// Returns a copy of the last pick. Call it after the GetRandom* method whose voice should
	/// play.
	/// </summary>
	public static WordData GetWordData()
	{
		return wordData;
	}

}
