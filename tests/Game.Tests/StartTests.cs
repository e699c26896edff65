/*
 * Tests the sound service, the options dialog, the NG-word filter, the tournament lose lines, and
 * the layer stack behind the back key. Each test starts a fresh Run, so the sound flags and other
 * PlayerPrefs values start unset. Checks read PlayerPrefs, AudioManager state and found components
 * after host commands and direct calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The sound service, the options dialog, the NG-word filter, the tournament lines, and the
	/// rules they rest on: the layer stack and the back key, the flags in PlayerPrefs.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void SoundPlaysStopsAndKeepsItsFlagsInPlayerPrefs()
		{
			new Run("call AudioManager.BgmPlay MAIN_GAME", "wait 0.5");
			AudioManager audio = Run.Find<AudioManager>();
			Assert.True(audio.IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME));
			// Turning SE off stores 0 under PREF_SE_FLG, and a later SePlay does not start the
			// sound.
			audio.SetSeFlg(false);
			Assert.Equal(0, PlayerPrefs.GetInt(AudioManager.PREF_SE_FLG, 1));
			audio.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
			Assert.False(audio.IsSePlaying(AudioManager.SE_INDEX.BUTTON_COMMON));
		}

		[Fact]
		public void BgmStopFadesOutThenStops()
		{
			Run run = new Run("call AudioManager.BgmPlay MAIN_GAME", "wait 0.5", "call AudioManager.BgmStop MAIN_GAME");
			// Right after BgmStop the music is still playing while it fades; 0.6 s later it has
			// stopped.
			Assert.True(Run.Find<AudioManager>().IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME));
			run.Do("wait 0.6");
			Assert.False(Run.Find<AudioManager>().IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME));
		}

		[Fact]
		public void OptionsDialogTogglesAndSavesEachSetting()
		{
			// The first bgm toggle saves 0 and stops the music, and the charaControl toggle turns
			// off the assist; a second bgm toggle restarts the music and shows pad_on.
			Run run = new Run("call AudioManager.BgmPlay MAIN_GAME", "add OptionButton", "call OptionButton.OpenDialog", "wait 0.5",
				"call OptionDialog.ClickToggleButton bgm", "call OptionDialog.ClickToggleButton charaControl", "wait 0.6");
			Assert.Equal(0, PlayerPrefs.GetInt(AudioManager.PREF_BGM_FLG, 1));
			Assert.False(GameSaveData.GetCharaControlAssist());
			Assert.False(Run.Find<AudioManager>().IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME));
			run.Do("call OptionDialog.ClickToggleButton bgm", "wait 0.3");
			Assert.True(Run.Find<AudioManager>().IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME));
			Assert.Contains("bgmButton:sprite=pad_on", run.Do("dump OptionDialog").Output);
			int shown = run.Output.Length;
			// Only the dump after the decide button is checked; it no longer lists the dialog's
			// clone.
			run.Do("call OptionDialog.ClickDesideBtn", "wait 0.5", "dump OptionDialog");
			Assert.DoesNotContain("prefab(Clone)", run.Output.Substring(shown));
		}

		[Fact]
		public void TutorialButtonShowsOnlyOnTheTitle()
		{
			Run run = new Run("scene TITLE", "wait 1", "add OptionButton", "call OptionButton.OpenDialog", "wait 0.5");
			Assert.True(Tutorial().activeSelf);
			run.Do("call OptionDialog.ClickTutorial", "wait 1");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.TUTORIAL));
			// The dialog opened again on the tutorial scene hides its tutorial button.
			run.Do("add OptionButton", "call OptionButton.OpenDialog", "wait 0.5");
			Assert.False(Tutorial().activeSelf);
		}

		private static GameObject Tutorial()
		{
			OptionDialog dialog = Run.Find<OptionDialog>();
			// Only a direct child named tutorial counts, not a deeper object with the same name.
			return Array.Find(dialog.GetChildren(true), c => c.name == "tutorial" && c.transform.parent == dialog.transform);
		}

		[Fact]
		public void NgWordFilterStripsSpacesAndListedWords()
		{
			new Run("add InputCheck", "wait 0.1");
			InputField field = Run.Find<InputField>();
			field.text = "たなか";
			Run.Find<InputCheck>().Check();
			Assert.Equal("たなか", field.text);
			// Spaces, tabs and newlines are stripped before the listed word is removed, so the
			// spaced word is caught and only "たなか" is left.
			field.text = "ば ー か\tた な か\n";
			Run.Find<InputCheck>().Check();
			Assert.Equal("たなか", field.text);
		}

		[Fact]
		public void TournamentLinesKeepTheVoiceOfTheSameIndex()
		{
			string word = TournamentManagerWordList.GetRandomLoseRegret();
			Assert.Equal(word, TournamentManagerWordList.GetWordData().word);
			string[] lines = { "負けちゃった・・・", "ここまでかぁ・・・" + Environment.NewLine + "悔しい・・・", "強敵だったね・・・", "うぅ、悔しい！", "あと少しだったのに・・・" };
			// The voice index is TOURNAMENT_LOSE_REGRET_0 plus the line's position in this list,
			// so the third line gets the third voice.
			Assert.Equal(AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_0 + Array.IndexOf(lines, word), TournamentManagerWordList.GetWordData().voice);
		}

		[Fact]
		public void GetChildrenLeavesOutTheCallerItself()
		{
			new Run("add OptionButton", "wait 0.1");
			GameObject[] children = Run.Find<OptionButton>().GetChildren();
			// The caller's own object is not among its children.
			Assert.DoesNotContain(Run.Find<OptionButton>().gameObject, children);
			Assert.Contains(children, c => c.name == "pop_auto");
		}

		[Fact]
		public void BackKeyClosesTheTopLayerOnly()
		{
			Run run = new Run("scene TITLE", "wait 1");
			int closed = 0;
			SceneManager scenes = SceneManager.Instance;
			scenes.AddNowLayerCloseCallBack(_ => closed = 1);
			// The callback added last runs first and calls CloseComplete, so the next Escape
			// reaches the earlier one.
			scenes.AddNowLayerCloseCallBack(_ => { closed = 2; scenes.CloseComplete(); });
			run.Do("key Escape");
			Assert.Equal(2, closed);
			run.Do("key Escape");
			Assert.Equal(1, closed);
		}

		[Fact]
		public void NextSceneDuringAChangeIsIgnoredButTheSameSceneReloads()
		{
			Run run = new Run("scene TITLE", "scene GACHA", "wait 1");
			// The GACHA request made while TITLE is still loading is ignored; requesting TITLE
			// again reloads it, making TITLE the previous scene.
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.TITLE));
			run.Do("scene TITLE", "wait 1");
			Assert.True(SceneManager.Instance.CheckPrevScene(SceneManager.SceneType.TITLE));
		}
	}
}
