/*
 * Holds a fixed table of seven formations and hands them out by index. Each formation is built
 * from twelve floats as six player positions.
 */
using System;
using UnityEngine;

/// <summary>
/// フォーメーションの一覧(0～3は初めから持っている)
/// </summary>
public class FormationListManager : SingletonCustom<FormationListManager>
{
	/// <summary>
	/// 選手の位置(xはコートの幅に対する0～1、yは自陣のエンドラインからの奥行きでコート全体に対する割合、0.5がネット)
	/// </summary>
	[Serializable]
	public class PlayerData
	{
		public Vector2 pos;
	}

	/// <summary>
	/// フォーメーション(選手0～5、0と4と5が後衛、1～3が前衛)
	/// </summary>
	[Serializable]
	public class FormationData
	{
		public PlayerData[] playerData;
	}

	// 選手0～5の位置のx,yを並べたもの
	private static readonly FormationData[] FORMATION_LIST =
	{
		Formation(0.8f, 0.15f, 0.8f, 0.4f, 0.5f, 0.4f, 0.2f, 0.4f, 0.2f, 0.15f, 0.5f, 0.15f),
		Formation(0.8f, 0.2f, 0.75f, 0.42f, 0.5f, 0.42f, 0.25f, 0.42f, 0.2f, 0.2f, 0.5f, 0.1f),
		Formation(0.85f, 0.1f, 0.8f, 0.38f, 0.5f, 0.45f, 0.2f, 0.38f, 0.15f, 0.1f, 0.5f, 0.2f),
		Formation(0.75f, 0.15f, 0.7f, 0.4f, 0.5f, 0.35f, 0.3f, 0.4f, 0.25f, 0.15f, 0.5f, 0.25f),
		Formation(0.8f, 0.25f, 0.85f, 0.45f, 0.5f, 0.4f, 0.15f, 0.45f, 0.2f, 0.25f, 0.5f, 0.1f),
		Formation(0.7f, 0.1f, 0.8f, 0.35f, 0.5f, 0.45f, 0.2f, 0.35f, 0.3f, 0.1f, 0.5f, 0.2f),
		Formation(0.8f, 0.15f, 0.9f, 0.42f, 0.5f, 0.42f, 0.1f, 0.42f, 0.2f, 0.15f, 0.5f, 0.25f),
	};

	/// <summary>
	/// Pairs consecutive floats into one Vector2 per player, so 0.8 and 0.15 at the start become
	/// player 0's position. A trailing odd value is dropped by the integer division.
	/// </summary>
	private static FormationData Formation(params float[] _pos)
	{
		FormationData data = new FormationData { playerData = new PlayerData[_pos.Length / 2] };
		for (int i = 0; i < data.playerData.Length; i++)
		{
			data.playerData[i] = new PlayerData { pos = new Vector2(_pos[i * 2], _pos[i * 2 + 1]) };
		}
		return data;
	}

	public int GetNum()
	{
		return FORMATION_LIST.Length;
	}

	public FormationData GetData(int _formationNo)
	{
		// Returns the shared static instance, so any change to it is seen by every later caller.
		return FORMATION_LIST[_formationNo];
	}
}
