using UnityEngine;

/// <summary>
/// スクロールバー(リストのスクロール位置を表示するだけ)
/// </summary>
public class ScrollBarManager : MonoBehaviour
{
}
