using System;
using UnityEngine;

/// <summary>
/// ステートで動くシーンの基底クラス
/// </summary>
public class StateBaseClass : MonoBehaviour
{
	/// <summary>
	/// ポーズの段階(NONE以外はゲームを止める)
	/// </summary>
	public enum PAUSE_LEVEL
	{
		NONE,
		GAME,
	}

	// ポーズの段階
	private static PAUSE_LEVEL pauseLevel = PAUSE_LEVEL.NONE;

	// ステートになってからの時間
	protected float mStateTime;

	// ステートの更新
	private Action stateUpdate;
	// 更新を始めるまでの待ち時間
	private float stateDelay;

	/// <summary>
	/// ポーズの段階を設定
	/// </summary>
	public static void SetPauseFlg(PAUSE_LEVEL _level)
	{
		pauseLevel = _level;
	}

	/// <summary>
	/// その段階のポーズ中かどうか
	/// </summary>
	public static bool CheckPauseFlg(PAUSE_LEVEL _level)
	{
		return pauseLevel == _level;
	}

	/// <summary>
	/// シーン開始時に呼ばれる
	/// </summary>
	public virtual void Resume()
	{
	}

	/// <summary>
	/// ステートを設定(初期化をすぐに一度呼び、待ち時間の後は毎フレーム更新を呼ぶ)
	/// </summary>
	public void SetState(Action _init, Action _update, float _delay = 0.0f)
	{
		stateUpdate = _update;
		stateDelay = _delay;
		mStateTime = 0.0f;
		_init?.Invoke();
	}

	/// <summary>
	/// 今のステートかどうか
	/// </summary>
	public bool IsState(Action _update)
	{
		return stateUpdate == _update;
	}

	/// <summary>
	/// ステートの更新
	/// </summary>
	public virtual void UpdateMethod()
	{
		if (stateDelay > 0.0f)
		{
			stateDelay -= Time.deltaTime;
			return;
		}
		mStateTime += Time.deltaTime;
		stateUpdate?.Invoke();
	}

	public void Update()
	{
		if (pauseLevel != PAUSE_LEVEL.NONE)
		{
			return;
		}
		UpdateMethod();
	}
}
