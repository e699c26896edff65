using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The match against the CPU, and the scoring, contact and landing rules it rests on.
	/// </summary>
	public class MatchTests
	{
		/// <summary>A single match of one set to 7, loaded as the host loads it, at its first serve.</summary>
		private static Run Match(params string[] more)
		{
			return new Run("call GameSaveData.SetSelectMainGameMode SINGLE", "call GameSaveData.SetSelectSetNumIndex 0 SINGLE",
				"call GameSaveData.SetSelectPointIndex 0 SINGLE", "scene MAIN_GAME", "wait 5").Do(more);
		}

		[Fact]
		public void MatchPlaysToTheResultScreen()
		{
			Match("wait 400");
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
			Match();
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
		private static Run Play(System.Func<Vector3> at, bool serve, int touches = 0)
		{
			Run run = Match();
			MainGameManager game = Run.Find<MainGameManager>();
			MainCharacterManager characters = Run.Find<MainCharacterManager>();
			game.ChangeStateInPlay();
			Run.Find<BallManager>().Release();
			BallScript ball = Run.Find<BallManager>().GetBall();
			ball.transform.position = at();
			ball.ResetVelocity();
			ball.SetLastHitChara(characters.CharaList[0].charas[0]);
			ball.SetLastControlChara(characters.CharaList[0].charas[0]);
			ball.IsServeBall = serve;
			characters.BallTouchCnt = touches;
			run.Host.Wait(0.3f);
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
	}
}
