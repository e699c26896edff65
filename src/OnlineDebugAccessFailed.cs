using UnityEngine;

/// <summary>
/// 通信失敗を試すデバッグ用
/// </summary>
public class OnlineDebugAccessFailed : MonoBehaviour
{
}
