/*
 * Tutorial player that runs each base action and then reports it to the TutorialManager singleton.
 * Toss, spike, attack and block record their shot type, and when the manager waits for a
 * receive-and-toss, spike or block, the matching action advances the tutorial after a second while
 * a different one calls CheckActionReset. A contact is skipped while the auto-toss flag is set,
 * and Show and Hide toggle the character with its shadow.
 */
using UnityEngine;

public class TutorialCharacter : CharacterScript
{
	/// <summary>移動距離</summary>
	private float totalMove = 0f;
	/// <summary>移動OK距離</summary>
	private float MOVE_OK_DISTANCE = 15f;

	private void Update()
	{
	}

	/// <summary>AI</summary>
	public void AiTutorial()
	{
	}

	/// <summary>ボールコンタクト</summary>
	protected override void ContactBall(bool _isLate = false)
	{
		// The flag is cleared as it is read, so only one contact is skipped per setting.
		if (SingletonCustom<TutorialManager>.Instance.IsAutoToss)
		{
			SingletonCustom<TutorialManager>.Instance.IsAutoToss = false;
			return;
		}

		base.ContactBall(_isLate);
	}

	/// <summary>トス</summary>
	protected override void Toss(bool _isNice = false)
	{
		base.Toss(_isNice);

		// アタック待ち
		if (SingletonCustom<TutorialManager>.Instance.IsWaitRecieveAndToss && CAC.MCM.BallTouchCnt > 1)
		{
			SingletonCustom<TutorialManager>.Instance.CallNextTutorial(1f);
		}

		if (SingletonCustom<TutorialManager>.Instance.IsWaitSpike && CAC.MCM.BallTouchCnt >= 2)
		{
			SingletonCustom<TutorialManager>.Instance.CheckActionReset(0f);
		}

		// Only a team 0 toss counts as the wrong action during the block step.
		if (SingletonCustom<TutorialManager>.Instance.IsWaitBlock && teamNo == 0)
		{
			SingletonCustom<TutorialManager>.Instance.CheckActionReset(0f);
		}

		SingletonCustom<TutorialManager>.Instance.SetShootType(TutorialManager.ShootType.TOSS);
	}

	/// <summary> スパイク </summary>
	protected override void Spike()
	{
		base.Spike();

		// スパイク待ち
		if (SingletonCustom<TutorialManager>.Instance.IsWaitSpike)
		{
			SingletonCustom<TutorialManager>.Instance.CallNextTutorial(1f);
		}

		if (SingletonCustom<TutorialManager>.Instance.IsWaitRecieveAndToss)
		{
			SingletonCustom<TutorialManager>.Instance.CheckActionReset(0f);
		}

		if (SingletonCustom<TutorialManager>.Instance.IsWaitBlock && teamNo == 0)
		{
			SingletonCustom<TutorialManager>.Instance.CheckActionReset(0f);
		}

		SingletonCustom<TutorialManager>.Instance.SetShootType(TutorialManager.ShootType.SPIKE);
	}

	/// <summary> アタック </summary>
	protected override void Attack(bool _isNice = false)
	{
		base.Attack(_isNice);

		SingletonCustom<TutorialManager>.Instance.SetShootType(TutorialManager.ShootType.ATTACK);
	}

    /// <summary> ブロック </summary>
    protected override void Block(bool _isNice = false, bool _isMiss = false)
    {
        base.Block(_isNice, _isMiss);

		// ブロック待ち
		if (SingletonCustom<TutorialManager>.Instance.IsWaitBlock)
		{
			SingletonCustom<TutorialManager>.Instance.CallNextTutorial(1f);
		}

        SingletonCustom<TutorialManager>.Instance.SetShootType(TutorialManager.ShootType.BLOCK);
    }

	/// <summary> ミスタッチ </summary>
	protected override void MissTouch()
	{
		base.MissTouch();

		// A miss in any of the three waiting steps resets the current check.
		if (SingletonCustom<TutorialManager>.Instance.IsWaitRecieveAndToss
			|| SingletonCustom<TutorialManager>.Instance.IsWaitSpike
			|| SingletonCustom<TutorialManager>.Instance.IsWaitBlock)
		{
			SingletonCustom<TutorialManager>.Instance.CheckActionReset(0f);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		shadow.gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		shadow.gameObject.SetActive(false);
	}
}
