/*
 * Places screen parts with the host's add command as their scenes place them, then drives them
 * with call, set and wait commands and checks the objects they create. Each test builds a fresh
 * Run, so prefs are empty and Random is seeded with 1. Obj, Text and Line read objects by name
 * from EngineLoop.Objects. Because waits advance game time, each asserted size, position or sound
 * depends on the total time waited before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Screen parts of scenes that are not in src/ (tournament, title, lists, goal), placed with
	/// add as their scenes place them, and the rules they rest on.
	/// </summary>
	public class ScreenTests
	{
		private static GameObject Obj(string name)
		{
			// Last, so a part created again or reloaded is read by its newest object; Last throws
			// when nothing has the name.
			return EngineLoop.Objects.Last(o => o.name == name);
		}

		private static string Text(string name)
		{
			return Obj(name).GetComponent<TMPro.TextMeshPro>().text;
		}

		private static tk2dSlicedSprite Line(string name)
		{
			return Obj(name).GetComponent<tk2dSlicedSprite>();
		}

		[Fact]
		public void TournamentLineShowsScoresAndGrowsTheWinnersLineSegmentBySegment()
		{
			// A score of -1 shows as "-". After 1 s the first segment is part-grown (1 to 51.9
			// wide) and the second is still hidden, so segments grow one after another.
			Run run = new Run("add TournamentLine", "call TournamentLine.SetData 3 -1 true true 0.5", "call TournamentLine.StartLineAnimation", "wait 1");
			Assert.Equal("3", Text("pointText0"));
			Assert.Equal("-", Text("pointText1"));
			Assert.False(Obj("animationLine1").activeSelf);
			Assert.InRange(Line("animationLine0").dimensions.x, 1f, 51.9f);
			Assert.False(Run.Find<TournamentLine>().IsComp());
			// Three seconds later the animation is complete: the second segment is at its full 102
			// by 8 and the third has the winner's colour.
			run.Do("wait 3");
			Assert.True(Run.Find<TournamentLine>().IsComp());
			Assert.Equal(new Vector2(102f, 8f), Line("animationLine1").dimensions);
			Assert.Equal(new Color32(0, 199, 105, 255), Line("animationLine2").color);
			// The winner's line starts from firstLine0, the side of the first score.
			Assert.Equal(Obj("firstLine0").transform.position, Obj("animationLine0").transform.position);
			run.Do("call TournamentLine.Reset");
			// Reset hides both the score texts and the animation lines.
			Assert.False(Obj("pointText0").activeSelf || Obj("animationLine0").activeSelf);
		}

		[Fact]
		public void TournamentLineGivesATieToTheEnemySide()
		{
			// With equal scores the line starts at firstLine1 in the enemy colour and counts as
			// complete with no wait.
			new Run("add TournamentLine", "call TournamentLine.SetData 2 2 false false");
			Assert.Equal(Obj("firstLine1").transform.position, Obj("animationLine0").transform.position);
			Assert.Equal(new Color32(229, 6, 39, 255), Line("animationLine0").color);
			Assert.True(Run.Find<TournamentLine>().IsComp());
		}

		[Fact]
		public void RewardDialogShowsEachTournamentsPageAndPointsAndWalksTheHelpPages()
		{
			// The short wait lets the dialog dress its character anchors before the material is
			// read.
			Run run = new Run("add TournamentRewardDialog", "wait 0.1");
			Assert.Equal("Uniform/uniform_38_girl", Obj("charaAnchors21").GetComponentInChildren<SkinnedMeshRenderer>().material.name);
			string[] shown = { "helpDialog", "rewardDialog", "helpDialog", "rewardDialog", "nationalHelpDialog", "nationalRewardDialog" };
			for (int i = 0; i < 6; i++)
			{
				// i / 2 picks the tournament type and i % 2 alternates true and false; for example
				// i = 4 opens type 2 with true and expects nationalHelpDialog. Points come from
				// REWARD_POINT of that type, and the victory count is 0 on cleared prefs.
				run.Do("call TournamentRewardDialog.Open " + (GameSaveData.TournamentType)(i / 2) + " " + (i % 2 == 0), "wait 0.3");
				Assert.Equal(shown[i], Run.Find<TournamentRewardDialog>().GetDialog().name);
				Assert.Equal(TournamentRewardDialog.REWARD_POINT[i / 2] + "P", Text("pointText0"));
				Assert.Equal("0回", Text("tournamentVictoryNumText0"));
				run.Do("call TournamentRewardDialog.Close", "wait 0.3");
			}
			run.Do("call TournamentRewardDialog.Open NATIONAL_COMPE true", "wait 0.3");
			// Three page changes on the national help reach helpPage2, the last page, where the
			// page button hides.
			run.Do("call TournamentRewardDialog.ClickPageChange", "call TournamentRewardDialog.ClickPageChange", "call TournamentRewardDialog.ClickPageChange");
			Assert.Equal("helpPage2", Run.Find<TournamentRewardDialog>().GetDialog().name);
			Assert.False(Obj("pageChange").activeSelf);
		}

		[Fact]
		public void RewardDialogShowsAnUnlockedUniformsPageOnceOnly()
		{
			// After a recorded national result the victory count reads 1 and the first page change
			// opens uniformPage0.
			Run run = new Run("add TournamentRewardDialog", "call GameSaveData.SetTournamentBattleResult 2 0 2 0 NATIONAL_COMPE false true",
				"call TournamentRewardDialog.Open NATIONAL_COMPE false", "wait 0.3", "call TournamentRewardDialog.ClickPageChange");
			Assert.Equal("uniformPage0", Run.Find<TournamentRewardDialog>().GetDialog().name);
			Assert.Equal("1回", Text("tournamentVictoryNumText0"));
			Assert.False(Obj("pageChange").activeSelf);
			// Reopened, the dialog no longer offers the uniform page; a page change goes straight
			// to nationalRewardDialog.
			run.Do("call TournamentRewardDialog.Close", "wait 0.3", "call TournamentRewardDialog.Open NATIONAL_COMPE false", "wait 0.3");
			Assert.False(Obj("pageChange").activeSelf);
			run.Do("call TournamentRewardDialog.ClickPageChange");
			Assert.Equal("nationalRewardDialog", Run.Find<TournamentRewardDialog>().GetDialog().name);
		}

		[Fact]
		public void ItemInfomationShowsItsItemWhenEnabled()
		{
			// No wait is needed: the item text is set as soon as the part is enabled.
			new Run("add ItemInfomation");
			Assert.Equal("サポーター", Obj("itemName").GetComponent<TextMesh>().text);
			Assert.Equal("サポーター 守備が上がる", Obj("itemDesc").GetComponent<TextMesh>().text);
		}

		[Fact]
		public void DeskGraffitiPicksAPictureForEachDeskAndPicksAgain()
		{
			Run run = new Run("add DeskGraffiti", "wait 0.1");
			// Each entry joins the sprite name and the y rotation, so a new pick differs if either
			// changes.
			string[] Shown() => new[] { "desk0", "desk1", "desk2" }.Select(d => Obj(d).GetComponent<tk2dSprite>().CurrentSprite.name + Obj(d).transform.eulerAngles.y).ToArray();
			string[] first = Shown();
			Assert.All(first, s => Assert.StartsWith("graffiti_", s));
			run.Do("call DeskGraffiti.SetGraffiti");
			Assert.NotEqual(first, Shown());
		}

		[Fact]
		public void EnvironmentalSoundLoopsWhileItLivesAndStopsWhenDestroyed()
		{
			// The sound type is set before the wait so the loop plays SEA_WAVE; loading TITLE
			// destroys the part, which stops the sound.
			Run run = new Run("add EnvironmentalSound", "set EnvironmentalSound._seType SEA_WAVE", "wait 2.5");
			Assert.True(AudioManager.Instance.IsSePlaying(AudioManager.SE_INDEX.SEA_WAVE));
			run.Do("scene TITLE", "wait 1");
			Assert.False(AudioManager.Instance.IsSePlaying(AudioManager.SE_INDEX.SEA_WAVE));
		}

		[Fact]
		public void SeaWavesRiseFallAndSway()
		{
			Run run = new Run("add SeaWaveAnimation", "set SeaWaveAnimation.animTime 2", "add SeaWaveSwingAnim", "set SeaWaveSwingAnim.time 1.5", "wait 2");
			// At the 2 s mark the wave is at 110; two seconds later it has risen to between 111
			// and 168.
			Assert.Equal(110f, Line("waveSprite").dimensions.y, 0);
			Assert.InRange(Run.Find<SeaWaveSwingAnim>().transform.localPosition.x, 0.01f, 0.15f);
			run.Do("wait 2");
			Assert.InRange(Line("waveSprite").dimensions.y, 111f, 168f);
		}

		[Fact]
		public void TrainCrossesAtIntervalsWithItsSound()
		{
			Run run = new Run("add TrainScript", "wait 0.1");
			Transform train = Run.Find<TrainScript>().transform;
			float start = train.localPosition.z;
			// The loop polls in 0.1 s steps until the train moves, so the test does not depend on
			// when its first crossing starts.
			while (train.localPosition.z == start)
			{
				run.Host.Wait(0.1f);
			}
			run.Host.Wait(2.1f);
			Assert.True(AudioManager.Instance.IsSePlaying(AudioManager.SE_INDEX.TRAIN));
			run.Host.Wait(10f);
			// Ten seconds on, the train has reached 30 on z in either direction.
			Assert.Equal(30f, Mathf.Abs(train.localPosition.z));
			Assert.Equal("train_usual", Obj("car0").GetComponent<MeshRenderer>().material.name);
		}

		[Fact]
		public void AudienceBobsAndCheersWhenExcited()
		{
			Run run = new Run("add AudienceManager", "wait 0.3");
			Assert.StartsWith("audience_", Obj("people0").GetComponent<tk2dSprite>().CurrentSprite.name);
			// A non-zero y shows the people are bobbing.
			Assert.NotEqual(0f, Obj("people0").transform.localPosition.y);
			run.Do("call AudienceManager.ChangePeopleAnim VERY_EXCITE", "wait 0.1");
			Assert.True(AudioManager.Instance.IsSePlaying(AudioManager.SE_INDEX.CHEER_PAFUPAFU));
		}

		[Fact]
		public void KickAnimationPlaysOverItsAnchorsUntilEnded()
		{
			// At 1.45 s the character shows the kick sprite at x -150; half a second later the
			// ball is in flight.
			Run run = new Run("add AccessAnimation", "call AccessAnimation.StartAnimation", "wait 1.45");
			Assert.Equal("chara_kick", Obj("chara").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal(-150f, Obj("chara").transform.localPosition.x);
			run.Do("wait 0.5");
			Assert.InRange(Obj("ball").transform.localPosition.x, -119f, 299f);
			// Ended mid-flight, the ball stays; a new start plays once from the first anchor.
			string ended = Obj("ball").transform.localPosition.ToString();
			run.Do("call AccessAnimation.EndAnimation", "wait 3");
			Assert.Equal(ended, Obj("ball").transform.localPosition.ToString());
			run.Do("call AccessAnimation.StartAnimation", "wait 1.45");
			Assert.Equal("chara_kick", Obj("chara").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal(-150f, Obj("chara").transform.localPosition.x);
		}

		[Fact]
		public void ListsGiveTheirItemsIndicesAsTheyScroll()
		{
			// The same scroll to 350 gives item "0" index 9 in the infinite list but index 0 in
			// the looping list.
			Run run = new Run("add ItemControllerInfinite", "wait 0.1", "set RectTransform.anchoredPosition 0,350", "wait 0.1");
			Assert.Equal("9", Obj("0").GetComponentInChildren<TextMesh>().text);
			run = new Run("add ItemControllerLoop", "wait 0.1", "set RectTransform.anchoredPosition 0,350", "wait 0.1");
			Assert.Equal("0", Obj("0").GetComponentInChildren<TextMesh>().text);
		}

		[Fact]
		public void LimitedListHidesIndicesOutsideItsBoundsAndSizesItsContent()
		{
			// The limited list sizes its content to 3000; scrolled to 2400, item "2" shows 29 and
			// item "3", past the bounds, is hidden.
			Run run = new Run("add ItemControllerLimited", "wait 0.1", "set RectTransform.anchoredPosition 0,2400", "wait 0.1");
			Assert.Equal(3000f, Run.Find<InfiniteScroll>().GetComponent<RectTransform>().sizeDelta.y);
			Assert.Equal("29", Obj("2").GetComponentInChildren<TextMesh>().text);
			Assert.False(Obj("3").activeSelf);
			// Scrolled before the start, item "8" hides while item "0" stays shown.
			run.Do("set RectTransform.anchoredPosition 0,-150", "wait 0.1");
			Assert.False(Obj("8").activeSelf);
			Assert.True(Obj("0").activeSelf);
		}

		[Fact]
		public void GoalWearsOneMaterialFadesItsPartsButNotTheNetAndShakesTheNet()
		{
			Run run = new Run("add GoalScript", "call GoalScript.Init goal_red", "call GoalScript.SetAlpha 0.5", "call GoalScript.PlayNetAnimation");
			GoalScript goal = Run.Find<GoalScript>();
			// SetAlpha 0.5 reaches the ring, but the net keeps the goal_red material at alpha 1.
			Assert.Equal(0.5f, goal.GetParts(GoalScript.PartsType.RING).GetComponent<MeshRenderer>().material.color.a);
			Assert.Equal("goal_red", Obj("net").GetComponent<SkinnedMeshRenderer>().material.name);
			Assert.Equal(1f, Obj("net").GetComponent<SkinnedMeshRenderer>().material.color.a);
			Assert.Equal("parts1", goal.GetParts(GoalScript.PartsType.BACKBOARD).name);
			Assert.True(Obj("netAnimation").GetComponent<Animation>().isPlaying);
			Assert.NotNull(goal.GetBackboardCollider());
		}

		[Fact]
		public void ServeArrowKickIntervalStrengthOddsAndSecondMiniGameStartFollowTheirScenes()
		{
			// Serve lesson: line 4's arrow bobs as line 3's did, the same time after its line.
			Run run = new Run("scene TUTORIAL", "wait 2", "call TutorialManager.ClickTutorial", "call TutorialManager.ClickTutorial", "call TutorialManager.ClickTutorial", "wait 1.5");
			// Single picks the one arrow under an arrowAnchor parent and throws if several match.
			tk2dSpriteController Arrow() => EngineLoop.Objects.Single(o => o.name == "arrow" && o.transform.parent.name.StartsWith("arrowAnchor")).GetComponent<tk2dSpriteController>();
			float line3 = Arrow().transform.localPosition.y;
			run.Do("call TutorialManager.ClickTutorial", "wait 1.5");
			Assert.Equal(line3, Arrow().transform.localPosition.y, 2);
			// An arrow played again mid fade-in and then hidden stays hidden.
			run.Do("call TutorialAnimation.Play ARROW_MOVE 0", "wait 0.3", "call TutorialAnimation.Play ARROW_MOVE 0", "wait 0.3", "call TutorialAnimation.HideArrow", "wait 0.05");
			// Hidden 0.05 s after a second Play during its fade-in, the arrow's alpha stays at 0.
			Assert.Equal(0f, Arrow().ColorA);

			// Title: after a kick (about 2.4 s) the ball rests for the interval, then the next kick.
			run = new Run("scene TITLE", "wait 1", "add AccessAnimation", "call AccessAnimation.StartAnimation", "wait 2.6");
			// Nine checks 0.5 s apart keep the ball resting at (400, 100, 0) for 4.5 s; two
			// seconds more and the next kick has moved it.
			for (int i = 0; i < 9; i++)
			{
				Assert.Equal("(400.00, 100.00, 0.00)", Obj("ball").transform.localPosition.ToString());
				run.Host.Wait(0.5f);
			}
			run.Do("wait 2");
			Assert.NotEqual("(400.00, 100.00, 0.00)", Obj("ball").transform.localPosition.ToString());

			// Online, 10 battles saved, default weights: rnd 20 and 70 (seeds 65, 60) start STRONG and
			// EXPERT below a win rate of 0.5; from 0.5 (0,0,0,30,70) rnd 30 (seed 58) EXPERT.
			run = new Run("pref DEFINE_SIGN_UP 1", "pref PREF_BATTLE_CNT 10", "scene ONLINE_BATTLE", "wait 1", "call UnityEngine.Random.InitState 65", "call Scene_Online.ToBattle");
			Assert.Equal(GameDataParams.AiStrength.STRONG, GameSaveData.GetCpuStrength());
			run.Do("wait 1", "scene ONLINE_BATTLE", "wait 1", "call UnityEngine.Random.InitState 60", "call Scene_Online.ToBattle");
			Assert.Equal(GameDataParams.AiStrength.EXPERT, GameSaveData.GetCpuStrength());
			// Four battles with two wins give the win rate of 0.5 that switches the weights.
			run.Do("pref DEFINE_BATTLE_NUM 4", "pref DEFINE_WIN_NUM 2", "wait 1", "scene ONLINE_BATTLE", "wait 1", "call UnityEngine.Random.InitState 58", "call Scene_Online.ToBattle");
			Assert.Equal(GameDataParams.AiStrength.EXPERT, GameSaveData.GetCpuStrength());

			// The second mini game manager: Start moves the camera to the batter view and resumes play.
			new Run("call GameSaveData.SetSelectMainGameMode MINI_GAME", "scene MINI_GAME", "wait 1.5", "add MiniGameManager", "call MiniGameManager.Resume", "wait 1", "call MiniGameManager.ClickStartButton", "wait 3");
			MiniGameManager manager = Run.Find<MiniGameManager>();
			Assert.False(manager.IsStopGame());
			// The camera parent sits at the batter view, and IsStopGame is false once the start
			// button is clicked.
			Assert.Equal(new Vector3(0f, 18.67f, -4.5f), manager.GetStageCamera().transform.parent.localPosition);
		}
	}
}
