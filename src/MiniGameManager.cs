/*
 * Runs the mini-game's screen flow on a state machine from the base class: Resume moves the camera
 * to its start view and opens the start dialog. The start button stores the current time in
 * PlayerPrefs, then the flow goes from start to pitch, each step driven by timers and camera
 * tweens. A five-hour cooldown (18000 seconds) is checked against that stored time: while it runs,
 * a dialog shows the time left and refreshes it about once a second. The game-stop and result
 * flags and the camera helper are public so other mini-game components can query or drive them.
 */
using UnityEngine;
using TMPro;
using System;

/// <summary>
/// ミニゲーム管理クラス
/// </summary>
public class MiniGameManager : StateBaseClass
{
	#region Define Value
	/// <summary>
	/// Named camera poses for MoveCamera; RESULT has no case in its switch, so it moves to the
	/// local origin with zero rotation.
	/// </summary>
	public enum CameraType
	{
		START,
		BATTER,
		HIT,
		CAMERA_DIRECTION,
		RESULT
	}
	#endregion

	#region Serialize Field
	[SerializeField, Header("カメラ")]
	private Camera mainCamera = null;

	[SerializeField, Header("スタートダイアログ")]
	private GameObject startDialog = null;

	[SerializeField, Header("スタートキャラアンカー")]
	private Transform startCharaAnchor = null;

	[SerializeField, Header("時間確認ダイアログ")]
	private GameObject timeCheckDialog = null;

	[SerializeField, Header("残り時間テキスト")]
	private TextMeshPro timeText = null;
	#endregion

	#region public Property
	public Vector2 TouchScale { get; set; }

	public bool IsWait { get; set; }
	public int ServeRacketNo { get; set; }
	public int SingleAreaNum { get; set; }
	#endregion

	#region public Field
	/// <summary>
	/// PlayerPrefs key under which the start time is kept as a DateTime.ToBinary value written as a
	/// string.
	/// </summary>
	public static string PREF_MINIGAME_SAVE_TIME = "PREF_MINIGAME_SAVE_TIME";
	/// <summary>
	/// Cooldown length in seconds (18000 s = 5 h) that must pass after a start before the game can
	/// be played again.
	/// </summary>
	public static double PREF_MINIGAME_TIME_SPAN = 18000.0d;
	#endregion

	#region private Field
	private bool isStopGame = false;
	private bool isResult = false;

	/// <summary>
	/// Countdown that throttles UpdateMethod so the cooldown check and text refresh run about once
	/// per second rather than every frame.
	/// </summary>
	private float updateCount = 0;
	#endregion

	#region UnityMethod
	public override void Resume()
	{
		base.Resume();
		MoveCamera(CameraType.START);
		SetState(StateStartDialogInit, StateStartDialog);
	}

	/// <summary>
	/// Counts updateCount down by frame time and returns until it reaches zero. Then it resets it
	/// to one second, and either writes the time left or hides the cooldown dialog once the wait is
	/// over.
	/// </summary>
	public override void UpdateMethod()
	{
		base.UpdateMethod();

		if (updateCount > 0.0f)
		{
			updateCount -= Time.deltaTime;
			return;
		}

        updateCount = 1.0f;
        if (!CheckTime())
        {
            // Time left is the stored time plus the cooldown minus now; e.g. stored 10:00:00, now
            // 12:30:15 gives 2:29:45, shown as "02:29:45".
            var span = GetSaveTime().AddSeconds(PREF_MINIGAME_TIME_SPAN) - DateTime.Now;
            timeText.text = "遊べるまであと" + string.Format("{0:D2}", span.Hours) + ":" + string.Format("{0:D2}", span.Minutes) + ":" + string.Format("{0:D2}", span.Seconds);
            return;
        }

        timeCheckDialog.SetActive(false);
    }
	#endregion

	#region private Method

	#region State
	#region StartDialog
	/// <summary>
	/// スタートダイアログ初期化
	/// </summary>
	private void StateStartDialogInit()
	{
		StopGame();
		timeCheckDialog.gameObject.SetActive(false);
		startDialog.SetActive(true);
		SingletonCustom<CharacterManager>.Instance.Show(1, startCharaAnchor.position, CharacterManager.FaceType.NORMAL, 1.0f);

		if(CheckTime())return;

		timeCheckDialog.gameObject.SetActive(true);
	}

	/// <summary>
	/// スタートダイアログ
	/// </summary>
	private void StateStartDialog()
	{
	}
	#endregion

	#region Start
	/// <summary>
	/// スタート初期化
	/// </summary>
	private void StateStartInit()
	{
		startDialog.SetActive(false);
		SingletonCustom<CharacterManager>.Instance.Hide();
		// The move starts after a 1 s delay and takes 0.5 s, so it ends at 1.5 s, before
		// StateStart changes state at 2 s.
		MoveCamera(CameraType.BATTER, 1.0f, 0.5f);
	}

	/// <summary>
	/// スタート
	/// </summary>
	private void StateStart()
	{
		// Waits two seconds of state time, letting the camera move finish, before going to the
		// pitch state and lifting the pause.
		if (mStateTime >= 2.0f)
		{
			SetState(StateBallPitchInit, StateBallPitch);
			ResumeGame();
		}
	}
	#endregion

	#region BallPitch
	/// <summary>
	/// ボール投球初期化
	/// </summary>
	private void StateBallPitchInit()
	{
		MoveCamera(CameraType.BATTER, 0.03f, 0.7f, iTween.EaseType.easeOutQuad);
	}

	/// <summary>
	/// ボール投球
	/// </summary>
	private void StateBallPitch()
	{
	}
	#endregion

	#region HitCheck
	/// <summary>
	/// ヒットチェック初期化
	/// </summary>
	private void StateHitCheckInit()
	{
	}

	/// <summary>
	/// ヒットチェック
	/// </summary>
	private void StateHitCheck()
	{
	}
	#endregion

	#region CameraDirection
	/// <summary>
	/// カメラ演出初期化
	/// </summary>
	private void StateCameraDirectionInit()
	{
		MoveCamera(CameraType.CAMERA_DIRECTION, 0.0f, 1.5f, iTween.EaseType.easeOutQuad);
	}

	/// <summary>
	/// カメラ演出
	/// </summary>
	private void StateCameraDirection()
	{
		// Stays two seconds on the camera effect, which takes 1.5 s, before going to the result
		// state.
		if (mStateTime >= 2.0f)
		{
			SetState(StateResultInit, StateResult);
		}
	}
	#endregion

	#region Roulette
	/// <summary>
	/// ルーレット初期化
	/// </summary>
	private void StateRouletteInit()
	{
	}

	/// <summary>
	/// ルーレット
	/// </summary>
	private void StateRoulette()
	{
	}
	#endregion

	#region Result
	/// <summary>
	/// リザルト初期化
	/// </summary>
	private void StateResultInit()
	{
	}

	/// <summary>
	/// リザルト
	/// </summary>
	private void StateResult()
	{
	}
	#endregion
	#endregion
	#endregion

	#region public Method
	private void DelayHideTextEffect()
	{
	}

	public void StopGame()
	{
		isStopGame = true;
	}

	public void ResumeGame()
	{
		isStopGame = false;
	}

	public bool IsStopGame()
	{
		return isStopGame;
	}

	/// <summary>
	/// Tweens the camera's parent, not the camera itself, toward the pose chosen by _type, with
	/// shared delay, duration and easing for position and pitch. Yaw is set at once rather than
	/// tweened, and every case here uses a yaw of zero. CAMERA_DIRECTION adds to the zero start
	/// value, so its target is (0, 1, -1) in world space instead of local space.
	/// </summary>
	public void MoveCamera(CameraType _type,
		float _delayTime = 0.0f, float _moveTime = 0.0f, iTween.EaseType _easeType = iTween.EaseType.linear)
	{
		var targetPos = Vector3.zero;
		var targetRote = Vector3.zero;
		var isLocal = true;

		switch (_type)
		{
			case CameraType.START:
				targetPos = new Vector3(0.0f, 28.94f, -0.33f);
				targetRote = new Vector3(5, 0, 0);
				break;
			case CameraType.BATTER:
                targetPos = new Vector3(0.0f, 18.67f, -4.50f);
                targetRote = new Vector3(-22.546f, 0, 0);
                break;
			case CameraType.HIT:
                targetPos = new Vector3(0.0f, 13.20f, -2.90f);
                targetRote = new Vector3(70.688f, 0, 0);
                break;
			case CameraType.CAMERA_DIRECTION:
				targetPos += new Vector3(0.0f, 1.0f, -1.0f);
				targetRote = new Vector3(45.0f, 0, 0);
				isLocal = false;
				break;
		}

		iTween.MoveTo(mainCamera.transform.parent.gameObject, iTween.Hash(
			"position", targetPos, "delay", _delayTime, "time", _moveTime,
			"islocal", isLocal, "easetype", _easeType));

		if (isLocal)
		{
			mainCamera.transform.parent.SetLocalEulerAnglesY(targetRote.y);
		}
		else
		{
			mainCamera.transform.parent.SetEulerAnglesY(targetRote.y);
		}

		iTween.RotateTo(mainCamera.transform.parent.gameObject, iTween.Hash(
			"x", targetRote.x, "delay", _delayTime, "time", _moveTime,
			"islocal", isLocal, "easetype", _easeType));
	}

	public Camera GetStageCamera()
	{
		return mainCamera;
	}

	public void SetResultFlg(bool _flg)
	{
		isResult = _flg;
	}

	public bool IsResult()
	{
		return isResult;
	}
	#endregion

	#region UIEvent
	public void ClickTitleButton()
	{
		// Clicks are ignored while the scene manager reports a fade in progress, so a second scene
		// change cannot start mid-fade.
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}

		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	public void ClickStartButton()
	{
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}


        // Starts play and saves the current time, which starts the cooldown checked by CheckTime
        // and UpdateMethod.
        SetState(StateStartInit, StateStart);

		DateTime now = DateTime.Now;
		PlayerPrefs.SetString(PREF_MINIGAME_SAVE_TIME, now.ToBinary().ToString());
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	public void ClickPauseButton()
	{
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}

		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	/// <summary>
	/// Returns true once at least PREF_MINIGAME_TIME_SPAN seconds have passed since the stored
	/// start time.
	/// </summary>
	bool CheckTime()
    {
		DateTime nowDate = DateTime.Now;
		TimeSpan timespan = nowDate - GetSaveTime();
		if(timespan.TotalSeconds >= PREF_MINIGAME_TIME_SPAN)
        {
			return true;
        }
		return false;
    }

	/// <summary>
	/// Reads the stored start time back through Convert.ToInt64 and DateTime.FromBinary. With no
	/// saved key it falls back to a fixed past local date, so a first run passes CheckTime.
	/// </summary>
	DateTime GetSaveTime()
    {
		var fixedStr = new DateTime(2000, 1, 1, 16, 32, 0, DateTimeKind.Local).ToBinary().ToString();
		return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PREF_MINIGAME_SAVE_TIME, fixedStr)));
	}

    #endregion
    #region debug
    /// <summary>
    /// Enters the start state like ClickStartButton but saves no time, so it does not start the
    /// cooldown.
    /// </summary>
    public void ClickDebugButton()
    {
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			return;
		}


		SetState(StateStartInit, StateStart);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	#endregion
}
