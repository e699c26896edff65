using UnityEngine;

/// <summary>
/// ランキングの学校のダイアログ
/// </summary>
public class OnlineRankingDialog : MonoBehaviour
{
}
