/*
 * A target that groups scoring panels. Each time it is enabled it links their hit callbacks to its
 * own particle effect and shuffles their positions. Its score is the sum of the points of the
 * panels hit so far.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミニゲームのターゲット
/// </summary>
public class MiniGameTarget : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private MiniGamePanel[] panels;

	[SerializeField, Header("獲得ポイント")]
	private int point = 0;

	[SerializeField, Header("ヒットエフェクト")]
	private ParticleSystem hitEffect = null;
	#endregion

	#region private
	private Rigidbody rigidBody;
	private Vector3 drawPos;
	#endregion

	#region public
	public bool IsHit { get; set; }

	/// <summary>
	/// Counts only panels with IsHit set; e.g. hit panels worth 50 and 100 plus an unhit one give
	/// 150.
	/// </summary>
	public int GetPoint()
    {
		var addPoint = 0;
		for(var i = 0;  i< panels.Length; i++)
        {
			if (!panels[i].IsHit)continue;
			addPoint += panels[i].GetPoint();
        }
		return addPoint;
    }
	#endregion

	private void OnEnable()
	{
		ShufflePanels();
	}

	/// <summary>
	/// Gives each panel the hit callback, then collects their positions and hands each panel in
	/// array order a random remaining position. Each position is used once, so the panels come out
	/// in a random order.
	/// </summary>
	private void ShufflePanels()
	{
		Debug.Log("shuffle");
		List<Vector3> posList = new List<Vector3>();
		foreach (var panel in panels)
		{
			panel.SetCallBack((Vector3 pos) => {
				PlayHitEffect(pos);
			});
			posList.Add(panel.transform.position);
		}

		int i = 0;
		while (posList.Count != 0)
		{
			int rand = UnityEngine.Random.Range(0, posList.Count);
			panels[i].transform.position = posList[rand];
			posList.RemoveAt(rand);
			i++;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(drawPos, 0.1f);
	}

	/// <summary>
	/// One particle system is moved to each hit point in turn, both for panel callbacks and for
	/// ring hits.
	/// </summary>
	public void PlayHitEffect(Vector3 _pos)
	{
		hitEffect.transform.position = _pos;
		hitEffect.Play();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.MIMIGAME_EFFECT);
	}
}
