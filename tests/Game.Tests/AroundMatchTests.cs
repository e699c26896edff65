/*
 * Drives whole matches through Run commands ("call", "wait", "key", "apppause", "dump") and checks
 * the screens around play: pause, result, debug panel, leaving the app and HUD pieces. Each test
 * starts a match with Run.Match and a mode name, then asserts on components found in the scene, on
 * the log in run.Output, or on GameSaveData. Result and ResultOfPoints carry a match to its result
 * screen; Shown and Arrow read live objects from EngineLoop.Objects by name. Scene changes are
 * counted by splitting the output on the scene-change log text, so each count is the number of
 * parts minus one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The screens around the match (pause, result, debug panel, leaving the app, HUD pieces) and
	/// the layer and click rules they rest on.
	/// </summary>
	public class AroundMatchTests
	{
		/// <summary>The match won 7-0 by the team; its result screen opens in the last of the seconds.</summary>
		private static Run Result(Run match, int winner, float seconds = 7.3f)
		{
			// Seven ScoreUp calls to one team give the 7-0 in the summary; the same Run is
			// returned so callers can chain Do.
			for (int i = 0; i < 7; i++)
			{
				Run.Find<MainGameManager>().ScoreUp(winner);
			}
			// The default 7.3 seconds lets the end sequence reach the result screen;
			// NetworkResultFailureOffersRetry passes 8, and the tournament draw passes 3 so it can
			// act during the end effect.
			match.Host.Wait(seconds);
			return match;
		}

		/// <summary>The result of a match whose points were scored in turn by these players (team * 2 + player).</summary>
		private static Run ResultOfPoints(string mode, params int[] scorers)
		{
			Run run = Run.Match(mode);
			MainCharacterManager charas = Run.Find<MainCharacterManager>();
			foreach (int scorer in scorers)
			{
				// The index is decoded as team = scorer / 2 and player = scorer % 2, so 3 is team
				// 1's player 1 and 2 is team 1's player 0. These entries go only into the point
				// history, so the 7-0 score still comes from Result.
				Run.Find<MainGameManager>().GetPointHistory().AddPoint(charas.CharaList[scorer / 2].charas[scorer % 2]);
			}
			// The extra half second passes the time in which ResultButtonsWaitHalfASecond shows
			// the result buttons ignoring clicks.
			return Result(run, 0).Do("wait 0.5");
		}

		private static bool Shown(string name)
		{
			// An object that exists but sits under an inactive parent counts as not shown.
			return EngineLoop.Objects.Any(o => o.name == name && o.activeInHierarchy);
		}

		/// <summary>The height of the team's jump-ball help arrow.</summary>
		private static float Arrow(int team)
		{
			// First throws when no arrow matches, so JumpBallHelpManager must already be added and
			// initialised.
			return EngineLoop.Objects.First(o => o.name == "helpArrow" && o.transform.parent.name == "helpAnchor" + team).transform.localPosition.y;
		}

		[Fact]
		public void PauseFreezesTheMatchAndCloseResumesIt()
		{
			// Escape right after the point: three seconds later the game is still in SCORE_UP, so
			// the pause froze it mid-state.
			Run run = Run.Match("SINGLE", "call MainGameManager.ScoreUp 0", "key Escape", "wait 3");
			MainGameManager game = Run.Find<MainGameManager>();
			PauseManager pause = Run.Find<PauseManager>();
			Assert.True(pause.IsShow());
			Assert.True(game.CheckGameState(MainGameManager.GameState.SCORE_UP));
			Assert.Contains("scorePlayerTM00:text=\"1\"", run.Do("dump PauseManager").Output);

			// The setting is changed while paused; its effect is seen in IsOptionalControl only
			// after the close.
			GameSaveData.SetCharaControlAssist(false);
			run.Do("call PauseManager.ClickCloseButton", "wait 3");
			Assert.False(pause.IsShow());
			Assert.False(game.CheckGameState(MainGameManager.GameState.SCORE_UP));
			Assert.True(CAC.MCM.IsOptionalControl);

			// Leaving the app pauses too, with the same screen.
			run.Do("apppause true", "apppause false");
			Assert.True(pause.IsShow());
			Assert.Single(Object.FindObjectsOfType<PauseManager>());
		}

		[Fact]
		public void PauseButtonsAndTheDialogsOverThem()
		{
			Run run = Run.Match("TOURNAMENT", "call Scene_MainGame.ClickPauseButton", "call PauseManager.ClickRetryButton", "wait 0.5");
			PauseManager pause = Run.Find<PauseManager>();
			// The dialog is the top layer: the pause's buttons do nothing, the back key answers no.
			run.Do("call PauseManager.ClickCloseButton", "call PauseManager.ClickTitleButton", "key Escape", "wait 0.5");
			Assert.True(pause.IsShow());
			// The text logged later by the tournament title path has not appeared, so the title
			// click was ignored too.
			Assert.DoesNotContain("棄権", run.Output);

			run.Do("call PauseManager.ClickChangeShowControlPad");
			Assert.Contains("sprite=pad_off", run.Do("dump PauseManager").Output);
			// This close is taken by the help screen, the new top layer, so the pause stays shown.
			run.Do("call PauseManager.ClickHelpButton", "call PauseManager.ClickCloseButton");
			Assert.Contains("sprite=help_play_desc", run.Do("dump Scene_Help").Output);
			Assert.True(pause.IsShow());
			run.Do("key Escape", "call PauseManager.ClickPositionButton");
			Assert.Contains("member", run.Do("dump SchoolDataDialog").Output);

			// Title in a tournament records a retirement, then leaves.
			run.Do("call SchoolDataDialog.ClickCloseButton", "call PauseManager.ClickTitleButton", "wait 0.5");
			Assert.Contains("試合を棄権", run.Do("dump DM").Output);
			// The retirement is counted under GetBattleNum(false) only; a finished tournament win
			// in ResultReturnGoesWhereTheModeSays is counted under GetBattleNum(true) instead.
			run.Do("call DM.ClickButton 0", "wait 1");
			Assert.Equal(1, GameSaveData.GetBattleNum(false));
			Assert.Equal(0, GameSaveData.GetBattleNum(true));
			Assert.Contains("シーン遷移 : TITLE", run.Output);

			run = Run.Match("SINGLE", "call Scene_MainGame.ClickPauseButton", "call PauseManager.ClickRetryButton", "wait 0.5", "call DM.ClickButton 0", "wait 1");
			// Two main-game loads: the match's own start and the one that confirming the retry
			// dialog causes.
			Assert.Equal(2, run.Output.Split("シーン遷移 : MAIN_GAME").Length - 1);
		}

		[Fact]
		public void ResultReturnGoesWhereTheModeSays()
		{
			Run run = Result(Run.Match("SINGLE"), 0).Do("wait 0.5", "call ResultManager.ClickRtnButton", "wait 1");
			Assert.Contains("シーン遷移 : TITLE", run.Output);

			run = Result(Run.Match("TOURNAMENT"), 0).Do("wait 0.5", "call ResultManager.ClickRtnButton", "wait 1");
			Assert.Equal(1, GameSaveData.GetBattleNum(true));
			Assert.Contains("シーン遷移 : TOURNAMENT", run.Output);

			run = Result(Run.Match("NETWORK"), 0).Do("wait 0.5", "call ResultManager.ClickRtnButton", "wait 1");
			Assert.Contains("NiftyNetwork: battle result WIN", run.Output);
			Assert.Contains("シーン遷移 : ONLINE_BATTLE", run.Output);
		}

		[Fact]
		public void ResultShowsTheOutcomeOfEachMode()
		{
			Run run = Result(Run.Match("SINGLE"), 0);
			// The review dialog is logged after a single-mode win and not after a loss.
			Assert.Contains("ReviewDialog", run.Output);
			Assert.True(Shown("WinEffect(Clone)"));
			Assert.Contains("titleButton", run.Do("dump ResultManager").Output);

			run = Result(Run.Match("SINGLE"), 1);
			Assert.DoesNotContain("ReviewDialog", run.Output);
			Assert.True(Shown("LoseEffect(Clone)"));

			run = Result(Run.Match("MULTI"), 1);
			Assert.Contains("sprite=result_player1", run.Do("dump ResultManager").Output);

			// A tournament draw (the sets cleared during the end effect) saves nothing and offers the rematch.
			run = Result(Run.Match("TOURNAMENT"), 0, 3f).Do("call MainGameManager.InitScoreData 1", "wait 4.3");
			Assert.True(Shown("ReMatchEffect(Clone)"));
			Assert.Equal(0, GameSaveData.GetBattleNum(false));
			string shown = run.Do("dump ResultManager").Output;
			Assert.Contains("reMatchButton", shown);
			Assert.DoesNotContain("titleButton", shown);
		}

		[Fact]
		public void NetworkResultFailureOffersRetry()
		{
			Run run = Result(Run.Match("NETWORK", "set NiftyNetwork.answer FALSE"), 1, 8f);
			Assert.Contains("通信に失敗しました", run.Do("dump DM").Output);
			Assert.False(Shown("LoseEffect(Clone)"));
			// The dialog is over the result screen: its buttons wait.
			run.Do("call ResultManager.ClickRtnButton", "wait 1");
			Assert.DoesNotContain("シーン遷移 : ONLINE_BATTLE", run.Output);

			// Button 1 sends again, now answered true: the loss is reported and only then does its
			// effect show.
			run.Do("set NiftyNetwork.answer TRUE", "call DM.ClickButton 1", "wait 0.5");
			Assert.Contains("NiftyNetwork: battle result LOSE", run.Output);
			Assert.True(Shown("LoseEffect(Clone)"));

			run = Result(Run.Match("NETWORK", "set NiftyNetwork.answer FALSE"), 1, 8f).Do("call DM.ClickButton 0", "wait 1");
			Assert.Contains("シーン遷移 : TITLE", run.Output);
		}

		[Fact]
		public void ResultButtonsWaitHalfASecond()
		{
			// These clicks come right at 7.3 seconds, inside the half-second wait, so no share is
			// logged and the only scene change is the match's own load.
			Run run = Result(Run.Match("SINGLE"), 0).Do("call ResultManager.ClickTitleButton", "call ResultManager.ClickRetryButton",
				"call ResultManager.ClickRtnButton", "call ResultManager.ClickLineButton", "call ResultManager.ClickTwitterButton", "wait 1");
			Assert.DoesNotContain("PostShare", run.Output);
			Assert.Equal(1, run.Output.Split("シーン遷移").Length - 1);

			// After the wait the same clicks work: both shares log and retry adds a second
			// main-game load.
			run.Do("call ResultManager.ClickLineButton", "call ResultManager.ClickTwitterButton", "call ResultManager.ClickRetryButton", "wait 1");
			Assert.Contains("PostShare: would share the result to LINE", run.Output);
			Assert.Contains("PostShare: would share the result to Twitter", run.Output);
			Assert.Equal(2, run.Output.Split("シーン遷移 : MAIN_GAME").Length - 1);
		}

		[Fact]
		public void DebugPanel()
		{
			Run run = Run.Match("SINGLE", "call Scene_MainGame.DebugSelect", "call Scene_MainGame.DebugOpenShowVirtualStick",
				"call Scene_MainGame.DebugChangeShowVirtualStick", "call Scene_MainGame.DebugOpenFormation", "call Scene_MainGame.DebugOpenSpeedMag");
			Scene_MainGame scene = Run.Find<Scene_MainGame>();
			Assert.False(Run.Find<ControllerManager>().IsShowVirtualStick);
			Assert.Equal("表示", scene.showVirtualStickText.text);
			Assert.Equal("1", scene.debugSpeedMagText.text);
			Assert.True(scene.formationSelect.activeInHierarchy);

			// Closing the panel closes its parts and takes the speed.
			scene.debugSpeedMagText.text = "1.5";
			run.Do("call Scene_MainGame.DebugSelect");
			Assert.Equal(1.5f, Scene_MainGame.debugSpeedMag);
			// debugSpeedMag is static, so it is put back to 1 to keep later tests at normal speed.
			Scene_MainGame.debugSpeedMag = 1f;
			Assert.False(scene.speedMagSelect.activeSelf || scene.formationSelect.activeSelf);

			run.Do("call Scene_MainGame.DebugGraffiti", "call Scene_MainGame.DebugChangeFormation", "wait 2", "call Scene_MainGame.DebugReturnTitle", "wait 1");
			Assert.Equal(2, run.Output.Split("シーン遷移 : MAIN_GAME").Length - 1);
			Assert.Contains("シーン遷移 : TITLE", run.Output);
		}

		[Fact]
		public void LeavingTheAppInOnlinePlay()
		{
			// A 59-second absence gives no disconnect dialog while 60 seconds does, so 60 is where
			// it starts.
			Run run = Run.Match("NETWORK", "apppause true", "apppause false 59", "wait 0.5");
			Assert.DoesNotContain("通信が切断されました", run.Do("dump DM").Output);

			run = Run.Match("NETWORK", "apppause true", "apppause false 60", "wait 0.5");
			Assert.Contains("通信が切断されました", run.Do("dump DM").Output);
			run.Do("call DM.ClickButton 0", "wait 1");
			Assert.Contains("シーン遷移 : TITLE", run.Output);
			// The pause that the dialog set ends with the scene.
			Assert.True(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE));
		}

		[Fact]
		public void OnlineScoreSecondAbsenceResultListsAndJumpBallHelp()
		{
			// The result rows in ranking order (team 0, team 1, team 0): every team column holds a line a row.
			Run run = ResultOfPoints("NETWORK", 0, 2, 1, 0, 2);
			Assert.Contains("NiftyNetwork: battle result WIN 7-0", run.Output);
			string lists = run.Do("dump ResultManager").Output;
			Assert.Contains("getPointList0:text=\"2点\\n\\n1点\"", lists);
			Assert.Contains("getPointList1:text=\"\\n2点\\n\"", lists);
			Assert.Matches("charaNameList0:text=\"[^\"\\\\]+\\\\n\\\\n[^\"\\\\]+\" charaNameList1:text=\"\\\\n[^\"\\\\]+\\\\n\"", lists);
			// With the last row team 1's, team 0's columns still reach it.
			lists = ResultOfPoints("SINGLE", 0, 0, 2).Do("dump ResultManager").Output;
			Assert.Contains("getPointList0:text=\"2点\\n\" getPointList1:text=\"\\n1点\"", lists);
			Assert.Matches("charaNameList0:text=\"[^\"\\\\]+\\\\n\" charaNameList1:text=\"\\\\n[^\"\\\\]+\"", lists);

			// Two absences, the second 90 seconds, still end in the disconnect dialog even though
			// the first, 45, is under 60.
			run = Run.Match("NETWORK", "apppause true", "apppause false 45", "apppause true", "apppause false 90", "wait 0.5");
			Assert.Contains("通信が切断されました", run.Do("dump DM").Output);

			// Team 1's arrow bobs on while team 0's pauses at the bottom.
			run = Run.Match("SINGLE", "add JumpBallHelpManager", "call JumpBallHelpManager.Init", "wait 1.1", "call JumpBallHelpManager.FadeIn 1", "wait 0.85");
			float arrow1 = Arrow(1);
			run.Do("wait 0.1");
			// Two samples 0.1 seconds apart: team 0's arrow holds at 60 while team 1's has moved.
			Assert.Equal(60f, Arrow(0));
			Assert.NotEqual(arrow1, Arrow(1));
			// A second fade-in fades out again.
			run.Do("wait 2", "call JumpBallHelpManager.FadeIn 0", "wait 1");
			Assert.True(Shown("helpAnchor0"));
			run.Do("wait 2.5");
			Assert.False(Shown("helpAnchor0"));

			// No clock time is kept in a single match: the return still arrives.
			run.Do("apppause true", "apppause false 30");
		}

		[Fact]
		public void HudPieces()
		{
			// Half a gauge: the toggle click leaves the super shot off.
			Run run = Run.Match("SINGLE", "add SuperGauge", "call SuperGauge.Init", "call SuperGauge.AddGauge 0.5", "call SuperGauge.ClickChangeUseSuperShot");
			SuperGauge gauge = Run.Find<SuperGauge>();
			Assert.False(gauge.IsUseSuperShot);
			// The second 0.5 fills the gauge, so after half a second the toggle turns the super
			// shot on and the max effect shows.
			run.Do("call SuperGauge.AddGauge 0.5", "wait 0.5", "call SuperGauge.ClickChangeUseSuperShot");
			Assert.True(gauge.IsUseSuperShot);
			Assert.True(Shown("SuperGaugeMaxEffect(Clone)"));
			Assert.Contains("sprite=tex_supershot_shot", run.Do("dump SuperGauge").Output);
			run.Do("call SuperGauge.ResetGauge");
			Assert.False(gauge.IsUseSuperShot || gauge.IsGaugeMax());

			run.Do("add JumpBallHelpManager", "call JumpBallHelpManager.Init", "call JumpBallHelpManager.FadeIn 1", "wait 1");
			Assert.True(Shown("helpAnchor0") && Shown("helpAnchor1"));
			run.Do("call JumpBallHelpManager.FadeOut 0", "wait 1");
			Assert.False(Shown("helpAnchor0"));
			Assert.True(Shown("helpAnchor1"));

			// IsFinish(0) is false at 0.5 seconds, true by 1.1, and false again after Finish.
			run.Do("add TimeLimitGauge", "call TimeLimitGauge.TimeStart THROW_IN 0 1", "wait 0.5");
			TimeLimitGauge limit = Run.Find<TimeLimitGauge>();
			Assert.False(limit.IsFinish(0));
			run.Do("wait 0.6");
			Assert.True(limit.IsFinish(0));
			run.Do("call TimeLimitGauge.Finish");
			Assert.False(limit.IsFinish(0));

			// The time warning pulses between its minimum and full alpha, then fades out when stopped.
			tk2dSpriteController warning = EngineLoop.Objects.First(o => o.name == "timeWarningFade").GetComponent<tk2dSpriteController>();
			// The ranges allow for frame timing: alpha is sampled at 0.25 and 0.75 seconds into
			// the pulse and must reach 0 within a second of stopping.
			run.Do("call GameUiManager.StartTimeWarningFade", "wait 0.25");
			Assert.InRange(warning.ColorA, 0.4f, 0.6f);
			run.Do("wait 0.5");
			Assert.InRange(warning.ColorA, 0.35f, 0.9f);
			run.Do("call GameUiManager.StopTimeWarningFade", "wait 1");
			Assert.Equal(0f, warning.ColorA);

			// The catch text is visible 0.5 seconds after Show and hidden a second later.
			run.Do("add NiceCatchUI", "wait 0.1", "call NiceCatchUI.Show", "wait 0.5");
			MeshRenderer nice = Run.Find<NiceCatchUI>().GetComponent<MeshRenderer>();
			Assert.True(nice.enabled);
			run.Do("wait 1");
			Assert.False(nice.enabled);
		}
	}
}
