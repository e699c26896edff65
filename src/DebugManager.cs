using UnityEngine;

/// <summary>
/// デバッグ機能の切り替え(製品ではどれも無効)
/// </summary>
public class DebugManager : SingletonRuntime<DebugManager>
{
	/// <summary>
	/// デバッグ機能の種類
	/// </summary>
	public enum DEBUG_TYPE
	{
		MAX,
	}

	/// <summary>
	/// そのデバッグ機能が有効か
	/// </summary>
	public bool IsDebug(DEBUG_TYPE _type)
	{
		return false;
	}
}
