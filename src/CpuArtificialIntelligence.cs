/*
 * Holds per-strength tables for the CPU, each with five entries from weakest to strongest. Chance
 * rolls, delays, hit powers and aim vectors are answered by indexing these tables with the
 * strength read in Init, so Init must run before any lookup. UpdateAutoAction gives each idle,
 * shown character an AI routine. The routine depends on the game state, which team controls the
 * ball, and whether the character is its team's control character.
 */
using UnityEngine;

/// <summary>
/// CPUの強さごとの確率・遅れ・力と、CPUで動くキャラの行動の割り当て
/// </summary>
public class CpuArtificialIntelligence
{
	#region 強さごとの値(弱い順)

	// ボールの位置を見直す間隔
	private readonly float[] BALL_SEARCH_INTERVAL = { 0.5f, 0.4f, 0.3f, 0.2f, 0.1f };
	// レシーブが遅れる確率
	private readonly float[] RECIEVE_DELAY_PER = { 70f, 55f, 40f, 25f, 10f };
	// 遅れた時にミスする確率
	private readonly float[] RECIEVE_MISS_PER = { 50f, 35f, 25f, 15f, 5f };
	// スパイクが遅れる確率
	private readonly float[] SPIKE_DELAY_PER = { 60f, 45f, 30f, 20f, 10f };
	// 遅れた時にミスする確率
	private readonly float[] SPIKE_MISS_PER = { 50f, 35f, 25f, 15f, 5f };
	// ブロックが遅れる確率
	private readonly float[] BLOCK_DELAY_PER = { 70f, 55f, 40f, 30f, 20f };
	// 遅れた時にミスする確率
	private readonly float[] BLOCK_MISS_PER = { 60f, 45f, 35f, 25f, 15f };
	// 遅れる時間
	private readonly float[] DELAY_TIME = { 0.2f, 0.15f, 0.1f, 0.07f, 0.05f };
	// ミスになる遅れる時間
	private readonly float[] DELAY_MISS_TIME = { 1.0f, 0.9f, 0.8f, 0.7f, 0.6f };
	// 強く打ちすぎる確率
	private readonly float[] SPIKE_OVER_PER = { 30f, 20f, 15f, 10f, 5f };
	// 二回目で攻撃する確率
	private readonly float[] TWO_ATTACK_PER = { 0f, 5f, 10f, 15f, 20f };
	// 後ろの選手にトスする確率
	private readonly float[] BACK_ATTACK_PER = { 0f, 5f, 10f, 20f, 30f };
	// ジャンプサーブの確率
	private readonly float[] JUMP_SERVE_PER = { 10f, 25f, 40f, 55f, 70f };
	// 打つ力
	private readonly float[] POWER = { 0.3f, 0.45f, 0.6f, 0.8f, 1.0f };

	#endregion

	// 強さ
	private int strength;

	/// <summary>
	/// 初期化(セーブデータのCPUの強さを読む)
	/// </summary>
	public void Init()
	{
		// The saved strength is clamped to 0 to 4, the index range of the five-entry tables, so an
		// out-of-range saved value still selects a valid entry.
		strength = Mathf.Clamp((int)GameSaveData.GetCpuStrength(), 0, POWER.Length - 1);
	}

	#region 確率

	public bool CheckRecieveDelayPer(int _teamNo, bool _isOpponentBall, bool _isServe)
	{
		// Serve receives are 1.5 times as likely to be late, and balls not from the opponent are
		// half as likely. For example, at strength 2 an opponent's serve passes 40 × 1.5 = 60 to
		// IsPerCheck.
		return CalcManager.IsPerCheck(RECIEVE_DELAY_PER[strength] * (_isServe ? 1.5f : 1.0f) * (_isOpponentBall ? 1.0f : 0.5f));
	}

	public bool CheckRecieveMissPer(int _teamNo, bool _isOpponentBall, bool _isServe)
	{
		// Uses the same scaling as the delay chance: at the weakest strength, an opponent's serve
		// passes 50 × 1.5 = 75.
		return CalcManager.IsPerCheck(RECIEVE_MISS_PER[strength] * (_isServe ? 1.5f : 1.0f) * (_isOpponentBall ? 1.0f : 0.5f));
	}

	public bool CheckSpikeDelayPer(int _teamNo) { return CalcManager.IsPerCheck(SPIKE_DELAY_PER[strength]); }
	public bool CheckSpikeMissPer(int _teamNo) { return CalcManager.IsPerCheck(SPIKE_MISS_PER[strength]); }
	public bool CheckSpikeOverPer(int _teamNo) { return CalcManager.IsPerCheck(SPIKE_OVER_PER[strength]); }
	public bool CheckBlockDelayPer(int _teamNo) { return CalcManager.IsPerCheck(BLOCK_DELAY_PER[strength]); }
	public bool CheckBlockMissPer(int _teamNo) { return CalcManager.IsPerCheck(BLOCK_MISS_PER[strength]); }
	public bool CheckTwoAttackPer(int _teamNo) { return CalcManager.IsPerCheck(TWO_ATTACK_PER[strength]); }
	public bool CheckBackAttackPer(int _teamNo) { return CalcManager.IsPerCheck(BACK_ATTACK_PER[strength]); }
	public bool CheckJumpServe(int _teamNo) { return CalcManager.IsPerCheck(JUMP_SERVE_PER[strength]); }

	#endregion

	#region 時間

	public float GetBallSearchInterval(int _teamNo) { return BALL_SEARCH_INTERVAL[strength]; }
	/// <summary>
	/// Receive, spike and block all share the DELAY_TIME and DELAY_MISS_TIME tables.
	/// </summary>
	public float GetRecieveDelayTime(int _teamNo) { return DELAY_TIME[strength]; }
	public float GetRecieveDelayMissTime(int _teamNo) { return DELAY_MISS_TIME[strength]; }
	public float GetSpikeDelayTime(int _teamNo) { return DELAY_TIME[strength]; }
	public float GetSpikeDelayMissTime(int _teamNo) { return DELAY_MISS_TIME[strength]; }
	public float GetBlockDelayTime(int _teamNo) { return DELAY_TIME[strength]; }
	public float GetBlockDelayMissTime(int _teamNo) { return DELAY_MISS_TIME[strength]; }

	#endregion

	#region 力と方向

	/// <summary>
	/// Power is drawn between the weakest entry, 0.3, and the current strength's entry. The weakest
	/// CPU therefore always hits at 0.3, and the strongest hits anywhere from 0.3 to 1.0.
	/// </summary>
	public float GetServePower(int _teamNo) { return Random.Range(POWER[0], POWER[strength]); }
	public float GetSpikePower(int _teamNo) { return Random.Range(POWER[0], POWER[strength]); }
	public float GetBlockPower(int _teamNo) { return Random.Range(POWER[0], POWER[strength]); }
	/// <summary>
	/// Toss power does not depend on strength.
	/// </summary>
	public float GetTossPower(int _teamNo) { return Random.Range(0.0f, 0.5f); }

	/// <summary>
	/// サーブの方向(打つ人から見て、zが正なら奥)
	/// </summary>
	public Vector3 GetServeVec(int _teamNo)
	{
		// x is drawn from -0.8 to 0.8 and z from -0.5 to 0.8, so serves lean toward the far side;
		// the vector is not normalised.
		return new Vector3(Random.Range(-0.8f, 0.8f), 0.0f, Random.Range(-0.5f, 0.8f));
	}

	/// <summary>
	/// スパイクの方向(打つ人から見て、zが正なら奥)
	/// </summary>
	public Vector3 GetSpikeVec(int _teamNo)
	{
		return new Vector3(Random.Range(-0.9f, 0.9f), 0.0f, Random.Range(-0.5f, 0.9f));
	}

	/// <summary>
	/// ブロックで返す方向
	/// </summary>
	public Vector3 GetBlockVec(int _teamNo)
	{
		// The block direction always has z of 1, with a sideways x of up to 0.5 either way.
		return new Vector3(Random.Range(-0.5f, 0.5f), 0.0f, 1.0f);
	}

	#endregion

	/// <summary>
	/// CPUで動くキャラにその時の行動を割り当てる(待機中のキャラだけ)
	/// </summary>
	public void UpdateAutoAction(int _teamNo, int _charaNo)
	{
		CharacterScript chara = CAC.MCM.CharaList[_teamNo].charas[_charaNo];
		// Only characters that are shown and in the STANDARD action state get a new action, so a
		// routine already under way is not replaced.
		if (!chara.IsShow() || !chara.CheckActionState(CharacterScript.ActionState.STANDARD))
		{
			return;
		}
		if (!CAC.MGM.CheckGameState(MainGameManager.GameState.IN_PLAY))
		{
			// Outside IN_PLAY, every eligible character is sent back to its formation position.
			chara.SetAction(chara.AiMoveFormationPosition);
		}
		else if (CAC.MCM.BallControllTeam == _teamNo)
		{
			// ボールが落ちてくるチーム: 操作キャラが対応し、他は攻撃の位置へ
			if (chara == CAC.MCM.GetControlChara(_teamNo))
			{
				chara.SetAction(chara.AiHandleBall);
			}
			else
			{
				chara.SetAction(chara.AiAttackMovePosition);
			}
		}
		else
		{
			// 相手が攻撃するチーム: 操作キャラがブロックし、前衛はブロックの位置、後衛は守備の位置へ
			if (chara == CAC.MCM.GetControlChara(_teamNo))
			{
				chara.SetAction(chara.AiBlockStandby);
			}
			else if (chara.CheckPositionState(CharacterScript.PositionState.FRONT_ZONE))
			{
				chara.SetAction(chara.AiMoveBlockPosition);
			}
			else
			{
				chara.SetAction(chara.AiMoveFormationPosition);
			}
		}
	}
}
