/*
 * Plays a short catch popup: a sound, the object's MeshRenderer turned on, a move from startLocalY
 * to endLocalY, and the renderer turned off again after 1.2 s. The renderer is looked up in Start
 * and hidden then, and again whenever the object is disabled.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ナイスキャッチ
/// </summary>
public class NiceCatchUI : MonoBehaviour
{
	#region Serialize Field

	[SerializeField, Header("表示開始位置(Y)")]		private float startLocalY		= 0.0f;	// 表示開始位置(Y)
	[SerializeField, Header("表示後移動終了位置(Y)")]	private float endLocalY		= 0.0f;	// 表示後移動終了位置(Y)

	#endregion

#region Reference Field

	private MeshRenderer			renderer		= null;			// レンダラー

	#endregion

	#region Initializer Medhod

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		renderer = GetComponent<MeshRenderer>();

		if ( renderer != null ) {
			renderer.enabled = false;
		}
	}

	/// <summary>
	/// 非アクティブ時の処理
	/// </summary>
	private void OnDisable()
	{
		// Unity stops coroutines when an object is deactivated, so this hides a popup whose own
		// hide step will no longer run.
		if ( renderer != null ) {
			renderer.enabled = false;
		}
	}

	#endregion

	#region Main Method

	/// <summary>
	/// 表示
	/// </summary>
	public void Show()
	{
		// StartCoroutine fails on an inactive object in Unity, so Show does nothing while the
		// object is inactive in the hierarchy.
		if ( gameObject.activeInHierarchy ) {
			StartCoroutine( _Show() );
		}
	}

	/// <summary>
	/// 表示
	/// </summary>
	private IEnumerator _Show()
	{
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.NICE_CATCH );

		renderer.enabled = true;
		transform.SetLocalPositionY( startLocalY );
		iTween.MoveTo( this.gameObject, iTween.Hash(
			  iTween.PARAM_LIST.IS_LOCAL		, true
			, iTween.PARAM_LIST.Y			, endLocalY
			, iTween.PARAM_LIST.TIME			, 0.75f
			, iTween.PARAM_LIST.EASE_TYPE	, iTween.EaseType.easeOutBack
		));

		// The popup stays visible 0.45 s after the move ends; if Show is called again before then,
		// the first run's timer hides it.
		yield return new WaitForSeconds( 1.2f );

		renderer.enabled = false;
	}

	#endregion
}
