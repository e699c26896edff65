/*
 * Drives the gacha scene through Run commands and checks points spent, prizes granted and what the
 * result shows. Prizes reads held counts straight from PlayerPrefs, so a draw is visible the
 * moment its button is pressed, before any animation. Name turns a prize entry into the text the
 * result shows, and Shown collects non-empty TextMeshPro texts by name prefix. The last test calls
 * the selection methods thousands of times to check pool contents and rarity rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The capsule-toy draw: one draw, five draws, short of points, leaving, again and back from the
	/// result; then the rules: what the pools hold and how often each rarity comes.
	/// </summary>
	public class GachaTests
	{
		/// <summary>The prizes held, one entry each: "ITEM 2", "UNIFORM 36", "FORMATION 6".</summary>
		private static List<string> Prizes()
		{
			// Each held copy adds its own entry, so two copies of item 2 give "ITEM 2" twice;
			// duplicates matter to counts below.
			List<string> prizes = new List<string>();
			foreach ((string kind, int num) in new[] { ("ITEM", ItemListManager.Instance.GetNum()), ("UNIFORM", UniformListManager.Instance.GetNum()), ("FORMATION", FormationListManager.Instance.GetNum()) })
			{
				for (int no = 0; no < num; no++)
				{
					// Keys look like DEFINE_UNIFORM_HAVE_NUM_36; a missing key counts as zero
					// copies.
					prizes.AddRange(Enumerable.Repeat(kind + " " + no, PlayerPrefs.GetInt("DEFINE_" + kind + "_HAVE_NUM_" + no, 0)));
				}
			}
			return prizes;
		}

		/// <summary>The name the result gives a prize.</summary>
		private static string Name(string prize)
		{
			int no = int.Parse(prize.Split(' ')[1]);
			// Items use their data's name; uniforms and formations a fixed word with the number
			// appended.
			return prize.StartsWith("ITEM") ? ItemListManager.Instance.GetData(no).name : (prize.StartsWith("UNIFORM") ? "ユニフォーム" : "フォーメーション") + no;
		}

		private static string[] Shown(string name)
		{
			// Empty texts are skipped so cleared name slots are not counted.
			return UnityEngine.Object.FindObjectsOfType<TextMeshPro>().Where(t => t.name.StartsWith(name) && t.text != "").Select(t => t.text).ToArray();
		}

		[Fact]
		public void OneDrawSpends500GrantsItsPrizeAtOnceAndTheHitCapsuleOpensOnIt()
		{
			// 600 minus 500 leaves 100, and the prize is already held at the click.
			Run run = new Run("call GameSaveData.AddHavePoint 600", "scene GACHA", "wait 2", "call Scene_Gacha.ClickGacha1Btn");
			Assert.Equal(100, GameSaveData.GetHavePoint());
			string prize = Assert.Single(Prizes());
			run.Do("wait 2", "call Scene_Gacha.ClickCharaBtn 2");
			float slowest = 1f;
			// 720 frames: the lowest time scale seen must be exactly 0.1, and it must be back to 1
			// at the end.
			for (int i = 0; i < 720; i++)
			{
				run.Host.Wait(Host.GameHost.FrameTime);
				slowest = Math.Min(slowest, Time.timeScale);
			}
			Assert.Equal(0.1f, slowest);
			Assert.Equal(1f, Time.timeScale);
			run.Do("dump GachaCapsule");
			Assert.DoesNotContain("stage/capsule2", run.Output);
			Assert.Equal(new[] { Name(prize) }, Shown("itemName"));
		}

		[Fact]
		public void FiveDrawsSpend2200AndRevealTheirFivePrizesOneByOne()
		{
			// 2300 minus 2200 leaves 100: five draws cost 2200, not five times 500.
			Run run = new Run("call GameSaveData.AddHavePoint 2300", "scene GACHA", "wait 2", "call Scene_Gacha.ClickGacha5Btn");
			Assert.Equal(100, GameSaveData.GetHavePoint());
			List<string> prizes = Prizes();
			Assert.Equal(5, prizes.Count);
			run.Do("wait 2", "call Scene_Gacha.ClickCharaBtn 0");
			List<int> revealed = new List<int> { 0 };
			// Samples every 0.1 seconds for 25 seconds, keeping only changes, so names must appear
			// one at a time from 0 to 5.
			for (int i = 0; i < 250; i++)
			{
				run.Host.Wait(0.1f);
				int count = Shown("fiveItemName").Length;
				if (count != revealed.Last())
				{
					revealed.Add(count);
				}
			}
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, revealed);
			// Both sides are sorted, so only which names appear is compared, not their order.
			Assert.Equal(prizes.Select(Name).OrderBy(n => n), Shown("fiveItemName").OrderBy(n => n));
		}

		[Fact]
		public void ShortOfPointsTheDialogOffersPointsAndNothingIsDrawnUntilPressedAgain()
		{
			// 450 is short of the 500 a draw costs, so the dialog comes up instead.
			Run run = new Run("call GameSaveData.AddHavePoint 450", "scene GACHA", "wait 2", "call Scene_Gacha.ClickGacha1Btn", "wait 0.5", "dump DM");
			Assert.Contains("text=\"ポイントが足りません\"", run.Output);
			// With a video ready, the short dialog offers one; accepting adds 100, so 450 becomes
			// 550.
			run.Do("call DM.ClickButton 0", "wait 0.5", "set AdManager.isVideoReady true", "call Scene_Gacha.ClickGacha5Btn", "wait 0.5", "dump DM");
			Assert.Contains("動画を見てポイントを", run.Output);
			run.Do("call DM.ClickButton 0", "wait 0.5");
			Assert.Equal(550, GameSaveData.GetHavePoint());

			// The free-points button opens PointGetManager, whose video gives 100 more.
			run.Do("call Scene_Gacha.ClickGetPointBtn", "wait 0.5", "dump DM", "call DM.ClickButton 0", "wait 2", "dump HavePointDisplay");
			Assert.Contains("動画を見て100ポイント", run.Output);
			Assert.Contains("pointText:text=\"650\"", run.Output);
			Assert.Empty(Prizes());
			run.Do("call Scene_Gacha.ClickGacha1Btn");
			Assert.Equal(150, GameSaveData.GetHavePoint());
			Assert.Single(Prizes());
		}

		[Fact]
		public void ReturnLeavesForTheTitleOnlyWhileWaitingForAButton()
		{
			// Return and Escape during the draw are ignored, so the scene stays GACHA.
			new Run("call GameSaveData.AddHavePoint 500", "scene GACHA", "wait 2", "call Scene_Gacha.ClickGacha1Btn", "call Scene_Gacha.ClickReturnBtn", "key Escape", "wait 1");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.GACHA));
			// A return half a second after entering is ignored; a second later it reaches the
			// title.
			Run run = new Run("scene GACHA", "wait 0.5", "call Scene_Gacha.ClickReturnBtn", "wait 1");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.GACHA));
			run.Do("wait 1", "call Scene_Gacha.ClickReturnBtn", "wait 1");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.TITLE));
		}

		[Fact]
		public void FromTheResultAgainDrawsOnceOrShowsTheDialogBackWaitsForAButtonAndFiveNamesComeAfterTheirCapsulesOpen()
		{
			// 3200 minus 500 leaves 2700; the retry spends 500 more and starts exactly one more
			// character move.
			Run run = new Run("call GameSaveData.AddHavePoint 3200", "scene GACHA", "wait 2", "call Scene_Gacha.ClickGacha1Btn", "wait 2", "call Scene_Gacha.ClickCharaBtn 2", "wait 12");
			string first = Assert.Single(Prizes());
			int charaMoves = run.Output.Split("StateCharaMoveInit").Length;
			run.Do("call GachaResult.ClickRetryBtn", "wait 1");
			Assert.Equal(2200, GameSaveData.GetHavePoint());
			Assert.Equal(charaMoves + 1, run.Output.Split("StateCharaMoveInit").Length);
			List<string> prizes = Prizes();
			// Remove drops one entry only, so a second copy of the same prize still leaves one.
			prizes.Remove(first);
			string second = Assert.Single(prizes);
			run.Do("wait 2", "call Scene_Gacha.ClickCharaBtn 2", "wait 12");
			Assert.Equal(new[] { Name(second) }, Shown("itemName"));

			// Back: the button wait, and nothing more comes up.
			run.Do("call GachaResult.ClickReturnBtn", "wait 12");
			Scene_Gacha scene = Run.Find<Scene_Gacha>();
			Assert.True(scene.IsState(scene.StatePushWait));
			Assert.Empty(Shown("itemName"));
			Assert.Equal(2200, GameSaveData.GetHavePoint());

			// Five draws: a name shows only once its capsule has opened (and gone).
			run.Do("call Scene_Gacha.ClickGacha5Btn", "wait 2", "call Scene_Gacha.ClickCharaBtn 0");
			// Each of 1500 frames, any filled five-name slot's capsule of the same suffix must
			// already be gone.
			for (int i = 0; i < 1500; i++)
			{
				run.Host.Wait(Host.GameHost.FrameTime);
				string[] closed = UnityEngine.Object.FindObjectsOfType<GachaCapsule>().Select(c => c.name).ToArray();
				foreach (TextMeshPro name in UnityEngine.Object.FindObjectsOfType<TextMeshPro>().Where(t => t.name.StartsWith("fiveItemName") && t.text != ""))
				{
					Assert.DoesNotContain("capsule" + name.name.Substring("fiveItemName".Length), closed);
				}
			}
			Assert.Equal(5, Shown("fiveItemName").Length);

			// Again with 0 points: the dialog over the button wait, nothing drawn.
			run.Do("call GachaResult.ClickRetryBtn", "wait 1", "dump DM");
			Assert.Contains("text=\"ポイントが足りません\"", run.Output);
			scene = Run.Find<Scene_Gacha>();
			Assert.True(scene.IsState(scene.StatePushWait));
			Assert.Equal(0, GameSaveData.GetHavePoint());
			Assert.Equal(7, Prizes().Count);
		}

		[Fact]
		public void ThePoolsLeaveOutTheStartingAndUnlockOnlyPrizesAndRarityFollowsItsRolls()
		{
			new Run("scene GACHA", "wait 1");
			Scene_Gacha scene = Run.Find<Scene_Gacha>();
			int[] rarities = new int[3];
			for (int i = 0; i < 3000; i++)
			{
				scene.SelectGetItemData();
				rarities[(int)scene.GetRarity()]++;
			}
			for (int i = 0; i < 300; i++)
			{
				scene.SelectGetUniformData();
				scene.SelectGetFormationData();
			}
			// Each select call grants its prize, so the distinct held numbers show what each pool
			// can give.
			ILookup<string, int> held = Prizes().Distinct().ToLookup(p => p.Split(' ')[0], p => int.Parse(p.Split(' ')[1]));
			Assert.Equal(Enumerable.Range(0, 6), held["ITEM"].OrderBy(n => n));
			Assert.Equal(Enumerable.Range(6, 31), held["UNIFORM"].OrderBy(n => n));
			Assert.Equal(new[] { 6 }, held["FORMATION"]);
			// Super rare: 11% at once, else 10% of the rest; rare: 20% of the rest.
			Assert.InRange(rarities[(int)GameDataParams.Rarity.SUPER_RARE], 3000 * 0.17, 3000 * 0.23);
			Assert.InRange(rarities[(int)GameDataParams.Rarity.RARE], 3000 * 0.15, 3000 * 0.21);
		}
	}
}
