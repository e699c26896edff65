using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The match against the CPU, and the scoring, contact and landing rules it rests on.
	/// </summary>
	public class MatchTests
	{
		[Fact]
		public void MatchPlaysToTheResultScreen()
		{
			Run.Match("SINGLE", "wait 402");
			MainGameManager game = Run.Find<MainGameManager>();
			Assert.True(game.CheckGameState(MainGameManager.GameState.GAME_END));
			int winner = game.GetGetSetNum(0) > game.GetGetSetNum(1) ? 0 : 1;
			Assert.Equal(1, game.GetGetSetNum(winner));
			Assert.True(game.GetScore(winner, 0) >= 7);
			Assert.NotNull(Run.Find<ResultManager>());
		}

		[Fact]
		public void SetAndMatchEndAtThePointTarget()
		{
			Run.Match("SINGLE", "wait 2");
			MainGameManager game = Run.Find<MainGameManager>();
			for (int i = 0; i < 6; i++)
			{
				game.ScoreUp(1);
			}
			Assert.False(game.CheckEndSet());
			Assert.Equal(1, game.CheckMatchPoint(0));
			game.ScoreUp(1);
			Assert.True(game.CheckEndSet());
			Assert.True(game.CheckEndGame());
			Assert.Equal(ResultManager.ResultData.LOSE, game.GetResultData());
		}

		/// <summary>Puts the live ball at a spot, last hit by team 0's server, and runs a few frames.</summary>
		private static Run Play(System.Func<Vector3> at, bool serve, int touches = 0, int lastTeam = 0, System.Action<CharacterScript> before = null, float wait = 0.3f)
		{
			Run run = Run.Match("SINGLE", "wait 2");
			MainGameManager game = Run.Find<MainGameManager>();
			MainCharacterManager characters = Run.Find<MainCharacterManager>();
			game.ChangeStateInPlay();
			Run.Find<BallManager>().Release();
			BallScript ball = Run.Find<BallManager>().GetBall();
			ball.transform.position = at();
			// The ball starts on that side, as if it had crossed the net above it.
			Host.Globals.SetField(characters, "checkOutOfBoundsCnt", ball.transform.position.z > 0f ? 1 : 0);
			ball.ResetVelocity();
			ball.SetLastHitChara(characters.CharaList[lastTeam].charas[0]);
			ball.SetLastControlChara(characters.CharaList[lastTeam].charas[0]);
			ball.IsServeBall = serve;
			characters.BallTouchCnt = touches;
			before?.Invoke(characters.CharaList[1].charas[2]);
			run.Host.Wait(wait);
			return run;
		}

		private static Vector3 Chest(int team, int chara)
		{
			CharacterScript c = Run.Find<MainCharacterManager>().CharaList[team].charas[chara];
			return c.GetPos() + Vector3.up * c.GetCharaHeight() * 0.5f;
		}

		[Fact]
		public void ServeOnOwnTeamAndFourthTouchGiveThePointAway()
		{
			Run run = Play(() => Chest(0, 2), true);
			Assert.Equal(1, Run.Find<MainGameManager>().GetNowSetScore(1));
			Assert.Contains("サーブミス", run.Output);

			run = Play(() => Chest(0, 2), false, 3);
			Assert.Equal(1, Run.Find<MainGameManager>().GetNowSetScore(1));
			Assert.Contains("ルール違反 : FOUR_HITS", run.Output);
		}

		[Fact]
		public void BallLandingInOrOutOfTheCourt()
		{
			Play(() => new Vector3(0f, 0.3f, 4f), false);
			Assert.Equal(new[] { 1, 0 }, Run.Find<MainGameManager>().GetNowSetScore());

			Play(() => new Vector3(7f, 0.3f, 4f), false);
			Assert.Equal(new[] { 0, 1 }, Run.Find<MainGameManager>().GetNowSetScore());
		}
	
		[Fact]
		public void TheFrontZoneLiesBetweenTheAttackLineAndTheNet()
		{
			Run.Match("SINGLE");
			FieldManager field = Run.Find<FieldManager>();
			Assert.InRange(field.GetFrontZonePos(0).z, field.GetAttackLineAnchor(0).position.z, 0f);
			Assert.InRange(field.GetFrontZonePos(1).z, 0f, field.GetAttackLineAnchor(1).position.z);
		}

		/// <summary>Team 1's front player (slot 2): a block, a spike touched below the net, chasing a drop.</summary>
		[Fact]
		public void CharacterContactRules()
		{
			// A missed block keeps the ball on its way; only a nice block pushes it down.
			Play(() => Chest(1, 2) + Vector3.up * 0.3f, false, 0, 0, c =>
			{
				c.SetActionState(CharacterScript.ActionState.JUMP);
				object status = c.GetStatusData();
				Host.Globals.SetField(status, "blockMissPer", 1000f);
				Host.Globals.SetField(status, "blockNicePer", -1000f);
				Host.Globals.SetField(c, "statusData", status);
				Run.Find<BallManager>().GetBall().GetRigid().velocity = new Vector3(0f, 0f, 10f);
			}, 0.05f);
			Assert.True(Run.Find<BallManager>().GetBall().GetRigid().velocity.y > -2f);

			// A CPU spike touched below the net on a middle touch turns into a toss to a teammate.
			Run run = Play(() => Chest(1, 2), false, 1, 1, c => c.SetActionState(CharacterScript.ActionState.SPIKE));
			Assert.DoesNotContain("Exception", run.Output);
			Assert.True(Run.Find<BallManager>().GetBall().GetRigid().velocity.y > 0f, run.Output);

			// A ball dropping in the other court is not chased.
			Run.Match("SINGLE", "wait 2");
			CharacterScript chara = Run.Find<MainCharacterManager>().CharaList[1].charas[2];
			Run.Find<MainGameManager>().ChangeStateInPlay();
			BallScript ball = Run.Find<BallManager>().GetBall();
			ball.SetLastHitChara(Run.Find<MainCharacterManager>().CharaList[0].charas[0]);
			ball.SetLastControlChara(ball.GetLastHitChara());
			ball.IsServeBall = false;
			chara.ResetMoveInterval(0f);
			Run.Find<BallManager>().SetDropPrediPos(new Vector3(0f, 0f, -4f));
			Assert.False(chara.CheckMoveBallDropPorediPos());
			Run.Find<BallManager>().SetDropPrediPos(new Vector3(0f, 0f, 4f));
			Assert.True(chara.CheckMoveBallDropPorediPos());
		}

		/// <summary>Team 1's front player: spike and dive by the ball's height; then the CPU's serve, the music.</summary>
		[Fact]
		public void HeightsDiveCpuServeAndMusic()
		{
			// A first-touch spike struck high (net top 1.8, ball size 0.2) goes out from its own height.
			CharacterScript chara = null;
			Run run = Play(() => Chest(1, 2) + Vector3.up * 1.5f, false, 0, 0, c =>
			{
				chara = c;
				c.transform.position += Vector3.up * 1.5f;
				c.SetActionState(CharacterScript.ActionState.SPIKE);
			}, 0f);
			for (int i = 0; i < 20 && chara.CheckActionState(CharacterScript.ActionState.SPIKE); i++)
			{
				run.Host.Wait(Host.GameHost.FrameTime);
			}
			Assert.Contains("スパイク", run.Output);
			Assert.True(Run.Find<BallManager>().GetBall().transform.position.y > 2.5f, run.Output);

			// A last touch with the ball above the net is no dive; a dive reaches the ball with an attack.
			Run.Find<BallManager>().SetDropPrediPos(chara.GetPos() + Vector3.right * 3f);
			Assert.False(chara.CheckDivingAttack());
			run = Play(() => Chest(1, 2) + Vector3.up * 1.5f, false, 2, 1, c =>
			{
				Run.Find<BallManager>().SetDropPrediPosGround(c.GetPos());
				c.DivingAttack(0.5f);
			}, 1f);
			Assert.Contains("アタック", run.Output);

			// The CPU serves after its point: a tap in its serve wait, then with the assist off.
			run = Play(() => new Vector3(0f, 0.3f, -4f), false, 0, 0, null, 4f);
			Assert.Equal(MainGameManager.GameState.SERVE, Run.Find<MainGameManager>().GetGameState());
			run.Do("touch 1500 500", "wait 0.5");
			Run.Find<MainCharacterManager>().IsOptionalControl = true;
			run.Do("wait 6");
			Assert.DoesNotContain("Exception", run.Output);
			int[] score = Run.Find<MainGameManager>().GetNowSetScore();
			Assert.Equal(2, score[0] + score[1]);

			// The match music plays on past its clip's end.
			AudioSource music = System.Array.Find(Run.Find<AudioManager>().GetComponentsInChildren<AudioSource>(), s => s.name == "MAIN_GAME");
			music.time = music.clip.length - 0.5f;
			run.Do("wait 1");
			Assert.True(Run.Find<AudioManager>().IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME));
		}
	}
}
