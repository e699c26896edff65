/*
 * Checks the rules under the scenes by calling them directly: StateBaseClass timing and its static
 * pause flag, CalcManager's launch velocity, points and mode-dependent set and point choices kept
 * through GameSaveData and PlayerPrefs, and the tournament record. Each test makes a new Run
 * first, even where it issues no commands.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules the jobs rest on: the state machine's timing, the launch velocity, the points and
	/// the match settings in PlayerPrefs, the tournament record.
	/// </summary>
	public class DataTests
	{
		/// <summary>A scene state machine that counts its init and update calls.</summary>
		private class Probe : StateBaseClass
		{
			public int inits, updates;
			/// <summary>
			/// Exposes the protected mStateTime so the test can measure how state time advances.
			/// </summary>
			public float StateTime { get { return mStateTime; } }
			public void Init() { inits++; }
			public void Tick() { updates++; }
		}

		[Fact]
		public void StateInitRunsAtOnceUpdatesAfterItsDelayCountTimeUntilPaused()
		{
			Run run = new Run();
			Probe probe = new GameObject("probe").AddComponent<Probe>();
			// With a 0.5 delay, Init runs inside SetState while Tick waits: none at 0.4 seconds,
			// some by 0.6.
			probe.SetState(probe.Init, probe.Tick, 0.5f);
			Assert.Equal(1, probe.inits);
			run.Host.Wait(0.4f);
			Assert.Equal(0, probe.updates);
			run.Host.Wait(0.2f);
			Assert.Equal(1, probe.inits);
			Assert.True(probe.updates > 0);
			Assert.True(probe.IsState(probe.Tick));
			float time = probe.StateTime;
			run.Host.Wait(1f);
			Assert.Equal(1f, probe.StateTime - time, 3);
			// The pause flag is static, so it is set back to NONE before the asserts; any failure
			// would otherwise leave later tests paused.
			StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);
			int updates = probe.updates;
			run.Host.Wait(0.5f);
			StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
			Assert.Equal(updates, probe.updates);
			run.Host.Wait(0.1f);
			Assert.True(probe.updates > updates);
		}

		[Fact]
		public void LaunchVelocityLandsOnItsTarget()
		{
			Vector3 from = new Vector3(1f, 2f, -4f), to = new Vector3(-2f, 0.5f, 6f);
			float time = 1.2f, gravity = -9.81f;
			Vector3 v = CalcManager.GetVelocityPositionVec(from, to, time, gravity);
			// Projectile check: from + v·t plus ½·g·t² on y; with t = 1.2 and g = -9.81 the drop
			// term is -7.0632.
			Vector3 at = from + v * time + new Vector3(0f, 0.5f * gravity * time * time, 0f);
			Assert.True((at - to).magnitude < 0.001f);
			// Given the velocity, the start and the target's height, this must return the target
			// point itself.
			Assert.True((CalcManager.GetVelocityFallPositionY(v, from, to.y, gravity) - to).magnitude < 0.001f);
		}

		[Fact]
		public void PointsAreAddedSpentAndKeptInPlayerPrefs()
		{
			Run run = new Run("call GameSaveData.AddHavePoint 500", "call GameSaveData.ReduceHavePoint 200 true");
			Assert.Equal(300, GameSaveData.GetHavePoint());
			Assert.Contains("300", run.Output);
			PlayerPrefs.Save();
			// Saved under the enum member's name as the PlayerPrefs key; 500 added minus 200 spent
			// gives 300.
			Assert.Equal(300, PlayerPrefs.GetInt(nameof(GameSaveData.SaveDataKey.DEFINE_HAVE_POINT), 0));
		}

		[Fact]
		public void SetAndPointTablesAreChosenPerMode()
		{
			// Index 2 gives 5 sets and 25 points in SINGLE but 1 set and 7 points in MULTI.
			new Run("call GameSaveData.SetSelectMainGameMode SINGLE", "call GameSaveData.SetSelectSetNumIndex 2 NONE",
				"call GameSaveData.SetSelectPointIndex 2 NONE");
			Assert.Equal(5, GameSaveData.GetSelectSetNum());
			Assert.Equal(25, GameSaveData.GetSelectPointNum());
			Assert.Equal(15, GameDataParams.PLAY_POINT_LAST_SET[GameSaveData.GetSelectPointNum(true, GameSaveData.MainGameMode.NONE)]);
			GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
			Assert.Equal(1, GameSaveData.GetSelectSetNum());
			Assert.Equal(7, GameSaveData.GetSelectPointNum());
		}

		[Fact]
		public void TournamentWinsAdvanceDrawsReplayAndALossStartsOver()
		{
			new Run();
			// In order: a 2-0 win, a 1-1 draw, a retirement and three 2-1 wins; the final call
			// with 2 as its third argument is the one that adds a regional victory.
			GameSaveData.TournamentType m = GameSaveData.TournamentType.MAX;
			GameSaveData.SetTournamentBattleResult(2, 0, -1, -1, m, true, true);
			GameSaveData.SetTournamentBattleResult(1, 1, -1, -1, m, true, true);
			GameSaveData.TournamentRetire(-1, -1, m, true, true);
			for (int i = 0; i < 3; i++)
			{
				GameSaveData.SetTournamentBattleResult(2, 1, -1, -1, m, true, true);
			}
			Assert.Equal(1, GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.PREFECTURAL_COMPE));
			Assert.Equal(0.8f, SchoolData.GetCommonWinningPercentage(), 3);
			GameSaveData.SetTournamentBattleResult(2, 1, 2, -1, m, true, true);
			Assert.Equal(1, GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.REGIONAL_COMPE));
		}
	}
}
