/*
 * Maps a stage number to a prefab path under Resources, and either reads the prefab's StageData or
 * instantiates the prefab at a given pose.
 */
using UnityEngine;

/// <summary>
/// ステージの一覧(プレハブはResourcesから読む)
/// </summary>
public class StageListManager : SingletonCustom<StageListManager>
{
	// ステージのプレハブの名前(番号がステージの番号)
	private static readonly string[] STAGE_NAME = { "Stage/Classroom", "Stage/Gym", "Stage/Beach" };

	public int GetStageNum()
	{
		return STAGE_NAME.Length;
	}

	/// <summary>
	/// ステージのデータ(プレハブのもの)
	/// </summary>
	public StageData GetStageData(int _stageNo)
	{
		// Valid numbers run from 0 to GetStageNum()-1. The StageData comes from the loaded prefab
		// asset, not from a scene instance, and a missing prefab throws on GetComponent.
		return ((GameObject)Resources.Load(STAGE_NAME[_stageNo])).GetComponent<StageData>();
	}

	/// <summary>
	/// ステージを生成
	/// </summary>
	public T InstantiateObj<T>(int _stageNo, Vector3 _pos, Quaternion _rot) where T : Object
	{
		// The "as T" cast yields null when the clone is not a T.
		return Instantiate(Resources.Load(STAGE_NAME[_stageNo]), _pos, _rot, null) as T;
	}
}
