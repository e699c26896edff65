using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The online mode: the server's answer on entering, the first screen, the strength of the
	/// battles; then the rules: the weights pick the strength, the back key per panel.
	/// </summary>
	public class OnlineTests
	{
		/// <summary>The online scene entered with the prefs and commands before it.</summary>
		private static Run Enter(params string[] before)
		{
			return new Run(before.Concat(new[] { "scene ONLINE_BATTLE", "wait 1" }).ToArray());
		}

		/// <summary>The panel shown, by its type's name.</summary>
		private static string Shown()
		{
			return string.Join(",", UnityEngine.Object.FindObjectsOfType<OnlinePanelBase>().Where(p => p.IsActive()).Select(p => p.GetType().Name));
		}

		[Fact]
		public void AFailedTimeCheckShowsTheFailureDialogAndClosingItGoesToTheTitle()
		{
			Run run = Enter("set NiftyNetwork.answer FALSE").Do("dump");
			Assert.Contains("OnlineAccessFailedDialog/dialog/message (0, 0, 0) text=\"通信に失敗しました\"", run.Output);
			Assert.Equal("", Shown());
			Assert.Single(Regex.Matches(run.Output, "シーン遷移 : ONLINE_BATTLE"));
			run.Do("key Escape", "wait 1");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.TITLE));
		}

		[Fact]
		public void TheFirstScreenFollowsTheSavedFlagsAndThePreviousScene()
		{
			Enter();
			Assert.Equal("OnlineProfile", Shown());
			Enter("pref DEFINE_OPEN_RANKING 1");
			Assert.Equal("OnlineRanking", Shown());
			Enter("pref DEFINE_SIGN_UP 1");
			Assert.Equal("OnlineMain", Shown());
			Run run = Enter("pref DEFINE_SIGN_UP 1", "pref NIFTY_schoolName 青空高校", "scene SCHOOL_EDIT", "wait 1").Do("dump OnlineProfile");
			Assert.Equal("OnlineProfile", Shown());
			Assert.Contains("schoolName:text=\"青空高校\"", run.Output);
		}

		[Fact]
		public void TheFirstThreeBattlesAreNoobAndTheFifthAtMostCommon()
		{
			Run run = Enter("pref DEFINE_SIGN_UP 1", "pref DEFINE_DIFFICULTY_DATA 0,0,0,0,100:0,0,0,0,100", "pref PREF_BATTLE_CNT 2");
			run.Do("call Scene_Online.ToBattle");
			Assert.Equal(GameDataParams.AiStrength.NOOB, GameSaveData.GetCpuStrength());
			Assert.Equal(3, PlayerPrefs.GetInt("PREF_BATTLE_CNT", 0));
			Assert.Equal(GameSaveData.MainGameMode.NETWORK, GameSaveData.GetSelectMainGameMode());
			run.Do("wait 1", "scene ONLINE_BATTLE", "wait 1", "call Scene_Online.ToBattle");
			Assert.Equal(GameDataParams.AiStrength.COMMON, GameSaveData.GetCpuStrength());
			run.Do("wait 1");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.MAIN_GAME));
		}

		[Fact]
		public void TheWeightsOfTheWinRatePickTheStrength()
		{
			Run run = Enter("pref DEFINE_SIGN_UP 1", "pref DEFINE_DIFFICULTY_DATA 0,0,0,0,100:0,100,0,0,0", "pref PREF_BATTLE_CNT 5");
			run.Do("call Scene_Online.ToBattle");
			Assert.Equal(GameDataParams.AiStrength.EXPERT, GameSaveData.GetCpuStrength());
			run.Do("pref DEFINE_BATTLE_NUM 4", "pref DEFINE_WIN_NUM 2", "wait 1", "scene ONLINE_BATTLE", "wait 1", "call Scene_Online.ToBattle");
			Assert.Equal(GameDataParams.AiStrength.WEAK, GameSaveData.GetCpuStrength());
		}

		[Fact]
		public void TheBackKeyActsOnThePanelShown()
		{
			Run run = Enter("pref DEFINE_SIGN_UP 1");
			foreach ((string to, string back) in new[] { ("ToProfile", "OnlineMain"), ("ToSelect", "OnlineProfile"), ("ToRanking", "OnlineMain") })
			{
				run.Do("call Scene_Online." + to, "wait 0.6", "key Escape", "wait 0.6");
				Assert.Equal(back, Shown());
			}
			// Back does nothing during a server call; the help of the profile holds its return until it closes.
			run.Do("call Scene_Online.ToProfile", "wait 0.6");
			Run.Find<NiftyNetwork>().CallLogin(_ => { });
			run.Do("key Escape", "wait 0.6");
			Assert.Equal("OnlineProfile", Shown());
			run.Do("call Scene_Online.ClickHelp", "wait 0.3", "call OnlineProfile.ClickReturn", "dump OnlineHelpDialog");
			Assert.Contains("helpText:text=\"自分の学校を登録しよう\"", run.Output);
			run.Do("key Escape", "wait 0.3", "key Escape", "wait 0.6");
			Assert.Equal("OnlineMain", Shown());
			// On the main panel back first hides the battle dialog, then leaves for the title after 0.4 s.
			OnlineBattleDialog battle = Run.Find<OnlineBattleDialog>();
			battle.gameObject.SetActive(true);
			run.Do("key Escape", "wait 0.6");
			Assert.False(battle.IsShowDialog());
			Assert.Equal("OnlineMain", Shown());
			run.Do("key Escape", "wait 0.3");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.ONLINE_BATTLE));
			run.Do("wait 0.5");
			Assert.True(SceneManager.Instance.CheckNowScene(SceneManager.SceneType.TITLE));
		}
	}
}
