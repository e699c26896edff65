/*
 * Exercises the mini game through a Run, which clears PlayerPrefs, seeds Random with 1 and feeds
 * text commands to the game host. Start selects the MINI_GAME mode and loads its scene before the
 * test's own commands. Each test chains Do on one Run, so every step sees the points, prefs and
 * objects the earlier steps left. Throw launches the ball by hand rather than by touch.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The mini game: a round adds its score (at least 50), the five-hour wait, and the panel rules.
	/// </summary>
	public class MiniGameTests
	{
		private static Run Start(params string[] commands)
		{
			return new Run("call GameSaveData.SetSelectMainGameMode MINI_GAME", "scene MINI_GAME", "wait 1.5").Do(commands);
		}

		[Fact]
		public void RoundAddsItsScoreAndWithoutASpikeFifty()
		{
			// The touch at 1500 500 throws; the 6 s wait lets the round end before the dumps are
			// written to Output.
			Run run = Start("call Scene_MiniGame.ClickStartButton", "wait 4.5", "touch 1500 500", "wait 6", "dump MiniGameResult", "dump CharacterManager");
			int score = Run.Find<MiniGameTarget>().GetPoint();
			Assert.True(score >= 100, run.Output);
			// Held points equal this round's score, so the total was empty before it.
			Assert.Equal(score, GameSaveData.GetHavePoint());
			Assert.Contains("pointText:text=\"" + score + " P\"", run.Output);
			Assert.Matches("wordText:text=\"[^\"]+\"", run.Output);
			// A second round with no touch still adds exactly 50.
			run.Do("key S", "wait 1.5", "call Scene_MiniGame.ClickDebugButton", "wait 10");
			Assert.Equal(score + 50, GameSaveData.GetHavePoint());
		}

		[Fact]
		public void StartWithinFiveHoursShowsTheTimeLeftUntilTheyPass()
		{
			Run run = Start("call Scene_MiniGame.ClickDebugButton");
			// The save time is written only when a round ends, not when it starts.
			Assert.False(PlayerPrefs.HasKey(Scene_MiniGame.PREF_MINIGAME_SAVE_TIME));
			run.Do("wait 10", "key S", "wait 1.5", "call Scene_MiniGame.ClickStartButton", "wait 10", "key S", "wait 1.5", "dump Scene_MiniGame");
			Assert.Contains("timeText:text=\"遊べるまであと04:59:5", run.Output);
			// The pref holds DateTime.ToBinary of the last round, so four hours back leaves under
			// one hour; the 1.1 s wait lets the countdown text refresh.
			run.Do("pref " + Scene_MiniGame.PREF_MINIGAME_SAVE_TIME + " " + DateTime.Now.AddHours(-4).ToBinary(), "wait 1.1", "dump Scene_MiniGame");
			Assert.Contains("timeText:text=\"遊べるまであと00:59:5", run.Output);
			// Only the dump written after this point is checked below.
			int shown = run.Output.Length;
			run.Do("pref " + Scene_MiniGame.PREF_MINIGAME_SAVE_TIME + " " + DateTime.Now.AddHours(-5).ToBinary(), "wait 1.1", "dump Scene_MiniGame");
			Assert.DoesNotContain("timeText", run.Output.Substring(shown));
		}

		[Fact]
		public void PanelScoresOnceAndNothingAfterTheBallTouchedTheFloor()
		{
			Run run = Start();
			MiniGameBall ball = Run.Find<MiniGameBall>();
			MiniGamePanel[] panels = Run.Find<MiniGameTarget>().GetComponentsInChildren<MiniGamePanel>();
			MiniGamePanel top = panels.OrderBy(p => p.transform.position.y).Last();
			Throw(run, ball, top.transform.position);
			Rigidbody body = top.GetComponent<Rigidbody>();
			Assert.False(body.isKinematic);
			Assert.True(ball.IsValid);
			// Made kinematic again and moved, the panel ignores a second hit: it stays kinematic,
			// one "hit" line appears (\b keeps a longer name from matching), and the score stays
			// the top panel's points.
			body.isKinematic = true;
			body.transform.position = new Vector3(3f, 1f, -4f);
			Throw(run, ball, body.transform.position);
			Assert.True(body.isKinematic);
			Assert.Single(Regex.Matches(run.Output, "hit" + top.name + "\\b"));
			Assert.Equal(top.GetPoint(), Run.Find<MiniGameTarget>().GetPoint());

			// A ball resting at floor height loses validity within a second, and later throws
			// score nothing.
			ball.transform.position = new Vector3(3f, 1f, 3f);
			ball.GetRigid().velocity = Vector3.zero;
			run.Do("wait 1");
			Assert.False(ball.IsValid);
			MiniGamePanel other = panels.First(p => p != top);
			Throw(run, ball, other.transform.position);
			Assert.False(other.IsHit);
			Assert.Equal(top.GetPoint(), Run.Find<MiniGameTarget>().GetPoint());
		}

		/// <summary>The ball flies at the point from a metre before it.</summary>
		private static void Throw(Run run, MiniGameBall ball, Vector3 at)
		{
			ball.GetRigid().isKinematic = false;
			// The ball starts one metre back at 10 m/s, so it reaches the point in about 0.1 s,
			// inside the 0.3 s wait.
			ball.transform.position = at + Vector3.back;
			ball.GetRigid().velocity = Vector3.forward * 10f;
			run.Do("wait 0.3");
		}
	}
}
