/*
 * Checks services the screens share: a DM dialog closing its layer around its callbacks,
 * TouchManager's per-finger down and up flags, and the serve time limit on CharacterName. Each
 * test builds a Run and then calls the services directly between host commands. Touch and back-key
 * commands feed the same paths a player's input would take.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules of the screen pieces: a dialog button closes the dialog's layer before its
	/// callback, touches per finger, the serve time limit on the name plate.
	/// </summary>
	public class ServicesTests
	{
		[Fact]
		public void DialogButtonClosesItsLayerBeforeItsCallback()
		{
			Run run = new Run("scene TITLE", "wait 1");
			SceneManager scenes = SceneManager.Instance;
			SceneManager.LayerClose pause = _ => { };
			// Pushes a close callback for the current layer; the yes callback records whether it
			// is current again while the callback runs.
			scenes.AddNowLayerCloseCallBack(pause);
			bool yesSawPause = false;
			int no = 0;
			Action open = () => SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "リトライしますか？",
				DM.PARAM_LIST.SHOW_BACK_FADE, true,
				DM.PARAM_LIST.CALL_BACK, DM.List(() => yesSawPause = scenes.GetNowLayerCloseCallBack() == pause, () => no++),
				DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"));
			open();
			run.Do("wait 0.3", "dump");
			Assert.Contains("DM/dialog/button0/text (-160, -100, 1000) text=\"はい\"", run.Output);
			// The touch at 800 440 lands on the "はい" button.
			run.Do("touch 800 440", "wait 0.3");
			Assert.True(yesSawPause);
			// After the dialog closes, the pushed callback is again the current layer's.
			Assert.Equal(pause, scenes.GetNowLayerCloseCallBack());

			// The back key acts as the last button; a lone callback gets one button of its own.
			open();
			// Escape runs the last callback, the "いいえ" one, exactly once.
			run.Do("wait 0.3", "key Escape", "wait 0.3");
			Assert.Equal(1, no);
			SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "通信が切断されました", DM.PARAM_LIST.CALL_BACK, (Action)(() => no = 10));
			// A lone Action gets its own button, hit by the touch at 960 440.
			run.Do("wait 0.3", "touch 960 440", "wait 0.3");
			Assert.Equal(10, no);
			Assert.Equal(pause, scenes.GetNowLayerCloseCallBack());
		}

		[Fact]
		public void TouchIsDownThenUpAtItsPixelAndHitsOnlyItsCollider()
		{
			Run run = new Run("touch 1060 590");
			TouchManager touch = Run.Find<TouchManager>();
			GameObject area = new GameObject("area");
			// The 300 by 200 box at the origin holds the touch point; moved 300 to the right, it
			// no longer does.
			area.AddComponent<BoxCollider>().size = new Vector3(300f, 200f, 1f);
			Assert.True(touch.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN, 0));
			Assert.Equal(new Vector3(1060f, 590f, 0f), touch.GetTouchPos(TouchManager.TOUCH_TYPE.DOWN, 0));
			Assert.True(touch.CheckHitObject(area, 0));
			area.transform.position = new Vector3(300f, 0f, 0f);
			Assert.False(touch.CheckHitObject(area, 0));
			Assert.False(touch.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN, 1));
			// One step turns the down into an up at the same pixel; a further step clears the
			// flags.
			run.Host.Wait(0.01f);
			Assert.True(touch.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP, 0));
			Assert.Equal(new Vector3(1060f, 590f, 0f), touch.GetTouchPosPrev(TouchManager.TOUCH_TYPE.UP, 0));
			run.Host.Wait(0.01f);
			Assert.False(touch.CheckTouchFlg(TouchManager.TOUCH_TYPE.MAX, 0));
		}

		[Fact]
		public void ServeTimeLimitRunsOutUnlessPausedOrFinished()
		{
			Run run = new Run("add CharacterName", "call CharacterName.StartTimeLimit 1", "wait 0.5");
			CharacterName plate = Run.Find<CharacterName>();
			Assert.False(plate.IsFinishTimeLimit());
			// While paused, the one-second limit stops counting: the 0.5 s before the pause and
			// 0.6 s after it pass the limit only once play resumes.
			StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);
			run.Do("wait 1");
			Assert.False(plate.IsFinishTimeLimit());
			StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
			run.Do("wait 0.6");
			Assert.True(plate.IsFinishTimeLimit());
			// FinishTimeLimit clears the finished state.
			plate.FinishTimeLimit();
			Assert.False(plate.IsFinishTimeLimit());
		}
	}
}
