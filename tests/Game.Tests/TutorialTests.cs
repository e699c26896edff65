/*
 * Drives the tutorial scene through a scripted Run of commands (scene, wait, taps, touches, dump)
 * and checks the output text, player prefs and manager states it leaves. Each test builds a fresh
 * Run and chains Do calls whose order and waits place the game at a set lesson or drill before
 * asserting. The order of the chained calls is what reaches each point, so changing a count or a
 * wait moves every later step.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tutorial: the lessons and their drills from the greeting to the saved flag; then the
	/// rules: a lesson's last line starts its drill, a failed drill is set up again.
	/// </summary>
	public class TutorialTests
	{
		/// <summary>
		/// Tap steps one tutorial line; Action is the single screen touch sent to play a drill.
		/// </summary>
		private const string Tap = "call TutorialManager.ClickTutorial";
		private const string Action = "touch 1500 500";

		/// <summary>
		/// Taps(3) returns three copies of Tap, so Do(Taps(10)) steps through ten lesson lines.
		/// </summary>
		private static string[] Taps(int count)
		{
			return Enumerable.Repeat(Tap, count).ToArray();
		}

		[Fact]
		public void TheTutorialRunsThroughEveryLessonAndDrillToTheSavedFlag()
		{
			Run run = new Run("scene TUTORIAL", "wait 2", "dump CharacterManager");
			Assert.Contains("wordText:text=\"チュートリアルへ\\nようこそ！\"", run.Output);
			run.Do(Taps(10)).Do("wait 2", Action, "wait 4");
			run.Do(Taps(8)).Do("wait 6.6", Action, "wait 1.5", Action, "wait 3");
			run.Do(Taps(8)).Do("wait 3.7", Action, "wait 2");
			run.Do(Taps(6)).Do("wait 3.4", Action, "wait 5.5", Action, "wait 3");
			// The flag is still 0 here and is only set once the final four lines are tapped.
			Assert.Equal(0, PlayerPrefs.GetInt("DEFINE_TUTORIAL", 0));
			run.Do(Taps(4)).Do("wait 1");
			// The drills must have been entered in this order: serve, receive-and-toss, spike,
			// block.
			Assert.Matches("IsWaitServe(.|\n)*IsWaitRecieveAndToss(.|\n)*IsWaitSpike(.|\n)*IsWaitBlock", run.Output);
			Assert.Equal(1, PlayerPrefs.GetInt("DEFINE_TUTORIAL", 0));
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.TITLE));
		}

		[Fact]
		public void ALessonsLastLineStartsItsDrill()
		{
			// Nine taps stop one line before the first lesson ends, so its drill has not started
			// yet.
			Run run = new Run("scene TUTORIAL", "wait 2").Do(Taps(9)).Do("wait 1");
			TutorialManager tutorial = Run.Find<TutorialManager>();
			Assert.False(tutorial.IsWaitServe);
			Assert.Equal(MainGameManager.GameState.GAME_END, MainGameManager.Instance.GetGameState());
			run.Do(Tap, "wait 0.5");
			Assert.True(tutorial.IsWaitServe);
			Assert.Equal(MainGameManager.GameState.SERVE, MainGameManager.Instance.GetGameState());
			Assert.Equal(MainCharacterManager.Instance.GetControlChara(0), MainCharacterManager.Instance.GetHaveBallChara());
		}

		[Fact]
		public void AFailedDrillIsSetUpAgain()
		{
			// No Action follows the eight taps, so the receive-and-toss drill is left to fail.
			Run run = new Run("scene TUTORIAL", "wait 2").Do(Taps(10)).Do("wait 2", Action, "wait 4").Do(Taps(8));
			TutorialManager tutorial = Run.Find<TutorialManager>();
			Assert.True(tutorial.IsWaitRecieveAndToss);
			run.Do("wait 3");
			Assert.Equal(MainGameManager.GameState.GAME_END, MainGameManager.Instance.GetGameState());
			run.Do("wait 1.3");
			Assert.True(tutorial.IsWaitRecieveAndToss);
			Assert.Equal(MainGameManager.GameState.SERVE, MainGameManager.Instance.GetGameState());
			Assert.Equal(1, MainGameManager.Instance.GetServer().TeamNo);
			Assert.Equal(0, MainCharacterManager.Instance.BallTouchCnt);
			// Three game starts are expected by now, the last from the drill being set up again.
			Assert.Equal(3, Regex.Matches(run.Output, "ゲーム開始").Count);
		}

		[Fact]
		public void AFailedSpikeDrillPassesOnItsRetry()
		{
			Run run = new Run("scene TUTORIAL", "wait 2").Do(Taps(10)).Do("wait 2", Action, "wait 4");
			// The final wait sends no Action, so the spike drill fails before the retry below.
			run.Do(Taps(8)).Do("wait 6.6", Action, "wait 1.5", Action, "wait 3").Do(Taps(8)).Do("wait 4.9");
			TutorialManager tutorial = Run.Find<TutorialManager>();
			Assert.Equal(MainGameManager.GameState.GAME_END, MainGameManager.Instance.GetGameState());
			run.Do("wait 0.7");
			Assert.True(tutorial.IsWaitSpike);
			Assert.Equal(MainGameManager.GameState.SERVE, MainGameManager.Instance.GetGameState());
			run.Do("wait 3.6", Action, "wait 2");
			Assert.False(tutorial.IsWaitSpike);
			Assert.Contains("IsWaitSpike", run.Output);
		}
	}
}
