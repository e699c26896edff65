/*
 * Sways the object along local X, moving it 0.15 from its starting position and back again with
 * sine easing, one leg taking the configured time.
 */
using UnityEngine;

/// <summary>
/// 波揺れアニメーション
/// </summary>
public class SeaWaveSwingAnim : MonoBehaviour
{
    [SerializeField]
    [Header("揺れ時間")]
    private float time;

    private void Start()
    {
		iTween.MoveTo(this.gameObject, iTween.Hash("x", (this.transform.localPosition.x + 0.15f),
			"time", this.time, "looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.easeInOutSine, "islocal", true));
    }
}
