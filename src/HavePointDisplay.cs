/*
 * Shows the stored point total as text, refreshed only when UpdateDisplay is called.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// 所持ポイントの表示
/// </summary>
public class HavePointDisplay : MonoBehaviour
{
	[SerializeField, Header("所持ポイント")]
	private TextMeshPro pointText;

	public void UpdateDisplay()
	{
		pointText.text = GameSaveData.GetHavePoint().ToString();
	}
}
