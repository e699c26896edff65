/*
 * Keeps one configured sound effect looping: each frame it restarts the effect when effects are
 * enabled and it is not playing. It stops the effect when the object is destroyed, if the audio
 * manager still exists.
 */
using UnityEngine;

/// <summary>
/// 環境音
/// </summary>
public class EnvironmentalSound : MonoBehaviour
{
	[SerializeField]
	[Header("効果音")]
	private AudioManager.SE_INDEX _seType;

	private void Update()
	{
		// 効果音を再生していない場合、実行
		if (SingletonCustom<AudioManager>.Instance.IsSeFlg() 
			&& !SingletonCustom<AudioManager>.Instance.IsSePlaying(this._seType))
		{
			SingletonCustom<AudioManager>.Instance.SePlay(this._seType);
		}
	}

	private void OnDestroy()
	{
		// nullでない場合のみ行う
		if (SingletonCustom<AudioManager>.Instance != null)
		{
			SingletonCustom<AudioManager>.Instance.SeStop(this._seType);
		}
	}
}
