/*
 * A ring trigger that, on the first ball passing through, marks its linked target as hit, moves it
 * under the ring's parent and plays its hit effect. It caches its rigidbody and start position in
 * Start for other code to read.
 */
using UnityEngine;

/// <summary>
/// ミニゲームのリング
/// </summary>
public class MiniGameRing : MonoBehaviour
{
	#region SerializeField
	[SerializeField, Header("パネル")]
	private MiniGameTarget panel;
	#endregion

	#region private
	private Rigidbody rigid;
	private Vector3 defPos;
	#endregion

	#region public

	public Rigidbody Rigid
    {
		get { return rigid; }
	}

	public Vector3 DefPos
    {
		get { return defPos; }
    }
	#endregion

	void Start()
	{
		rigid = GetComponent<Rigidbody>();
		defPos = transform.position;
	}

	void OnTriggerEnter(Collider _col)
	{
		if (
			_col.tag == "Ball"
			&& !panel.IsHit)
		{
			panel.IsHit = true;
			panel.transform.parent = transform.parent;
			panel.PlayHitEffect(panel.transform.position);
		}
	}
}
