using System;

/// <summary>
/// 選手の能力(値で渡すので書き換えても元のデータは変わらない)
/// </summary>
[Serializable]
public struct StatusType
{
	// 攻撃
	public int offense;
	// 守備
	public int defense;
	// ジャンプ
	public int jump;
	// 速さ
	public int speed;

	public StatusType(int _offense, int _defense, int _jump, int _speed)
	{
		offense = _offense;
		defense = _defense;
		jump = _jump;
		speed = _speed;
	}
}
