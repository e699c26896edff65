/*
 * Animates a wave sprite's height back and forth between 168 and 110 with sine easing, keeping its
 * width at 1024. iTween calls OnUpdateAnim by name with each interpolated value, and animTime sets
 * the length of one sweep.
 */
using UnityEngine;

/// <summary>
/// 波アニメーション
/// </summary>
public class SeaWaveAnimation : MonoBehaviour
{
	[SerializeField]
	[Header("波スプライト")]
	private tk2dSlicedSprite waveSprite;

	[SerializeField]
	[Header("アニメーション時間")]
	private float animTime;

	private void Start()
	{
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 168.0f, "to", 110.0f,
			"time", this.animTime, "looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "OnUpdateAnim", "onupdatetarget", this.gameObject));
	}

	private void OnUpdateAnim(float _value)
	{
		this.waveSprite.dimensions = new Vector2(1024.0f, _value);
	}
}
