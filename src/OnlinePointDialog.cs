using UnityEngine;

/// <summary>
/// ポイントのダイアログ
/// </summary>
public class OnlinePointDialog : MonoBehaviour
{
}
