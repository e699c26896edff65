/*
 * Shows a help hint for each team at the jump ball: a text sprite and a bobbing arrow under one
 * anchor per team. Init hides both hints, raises each arrow by MOVE_DISTANCE to set its top
 * position, and fades in the hint of each team for which CAC.MCM.IsPlayer holds after 0.5 s. Each
 * fade-in schedules its own fade-out, and each fade-out deactivates the anchor once its tween
 * ends. Update moves the arrows every frame whatever their fade state; the per-team state arrays
 * have two slots, so the serialized arrays need at least two entries.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ジャンプボールヘルプマネージャー
/// </summary>
public class JumpBallHelpManager : MonoBehaviour
{
	#region SerializeField

	[SerializeField, Header("ヘルプアンカー")]	private GameObject[] helpAnchor;	// ヘルプアンカー
	[SerializeField, Header("文字")]			private tk2dSpriteController[] helpText;	// 文字
	[SerializeField, Header("矢印")]			private tk2dSpriteController[] helpArrow;	// 矢印
	private		   float						nowLocalPos;
	/// <summary>
	/// Seconds for each colour tween, and also the length of one arrow rise.
	/// </summary>
	private readonly float						FADE_TIME						= 0.5f;			// フェード時間
	private readonly float						SHOW_TIME						= 2.0f;			// 表示時間
	private readonly float						MOVE_DISTANCE					=	20.0f;							// 移動距離

	#endregion

	#region State Field

	/// <summary>
	/// Per-team 0 to 1 progress of the current arrow move.
	/// </summary>
	private float[]									moveAniTime = new float[ 2 ];
	/// <summary>
	/// Per-team pause in seconds before the next rise; MoveAnimation skips the team while this is
	/// positive.
	/// </summary>
	private float[]						moveAniInterval = new float[ 2 ];
	/// <summary>
	/// Both teams start as UP, the enum's default value.
	/// </summary>
	private AnimationState[]			animationState = new AnimationState[ 2 ];
	/// <summary>
	/// The arrow's top y, recorded by Init after raising it; the bottom of the bob is this minus
	/// MOVE_DISTANCE.
	/// </summary>
	private float[]							arrowDefLocalPos = new float[ 2 ];
	private bool[]									isFadeOut = new bool[ 2 ];

	#endregion

	#region State Enum

	private enum AnimationState {
		UP,			// 上へ
		DOWN,		// 下へ
		NONE,		// なし
	}

	#endregion

	#region Main Method

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		for ( int i = 0; i < helpAnchor.Length; ++i ) {
			helpAnchor[ i ].SetActive( false );

			// Raising the arrow before recording its position makes the bob run between its scene
			// position plus 20 and the scene position itself.
			helpArrow[ i ].transform.AddLocalPositionY( MOVE_DISTANCE );
			arrowDefLocalPos[ i ] = helpArrow[ i ].transform.localPosition.y;
			helpText[ i ]	.ColorA = 0.0f;
			helpArrow[ i ]	.ColorA = 0.0f;
			moveAniTime[ i ] = 0.0f;

			if ( CAC.MCM.IsPlayer( i ) ) {
				FadeIn( i, 0.5f );
			}
			isFadeOut[ i ] = false;
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		MoveAnimation();
	}

	/// <summary>
	/// 移動アニメーション
	/// </summary>
	private void MoveAnimation()
	{
		for ( int i = 0; i < animationState.Length; ++i ) {
			if ( moveAniInterval[ i ] > 0.0f ) {
				moveAniInterval[ i ] -= Time.deltaTime;
				continue;
			}

			switch ( animationState[ i ] ) {
			case AnimationState.UP :
				// Eases up from the bottom: t 0 gives the top minus 20 and t 1 gives the top, with
				// easeOutExpo doing most of the rise early.
				helpArrow[ i ].transform.SetLocalPositionY( arrowDefLocalPos[ i ] - MOVE_DISTANCE * ( 1.0f - iTween.easeOutExpo( 0.0f, 1.0f, moveAniTime[ i ] ) ) );
				// The completion check runs before t is advanced, so the last frame snaps exactly
				// to the top.
				if ( moveAniTime[ i ] >= 1.0f ) {
					moveAniTime[ i ] = 0.0f;
					helpArrow[ i ].transform.SetLocalPositionY( arrowDefLocalPos[ i ] );
					animationState[ i ] = AnimationState.DOWN;
				}
				moveAniTime[ i ] += Time.deltaTime / ( FADE_TIME );
				break;
			case AnimationState.DOWN :
				// Falls linearly from the top toward the bottom.
				helpArrow[ i ].transform.SetLocalPositionY( arrowDefLocalPos[ i ] - MOVE_DISTANCE * moveAniTime[ i ] );
				if ( moveAniTime[ i ] >= 1.0f ) {
					moveAniTime[ i ] = 0.0f;
					helpArrow[ i ].transform.SetLocalPositionY( arrowDefLocalPos[ i ] - MOVE_DISTANCE );
					animationState[ i ] = AnimationState.UP;
					// Holds at the bottom for 0.2 s before rising again.
					moveAniInterval[ i ] = 0.2f;
				}
				moveAniTime[ i ] += Time.deltaTime / ( FADE_TIME );
				moveAniTime[ i ] += Time.deltaTime / 1.0f;
				break;
			}
		}
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	public void FadeIn( int _teamNo, float _delay = 0.0f )
	{
		StartCoroutine( _FadeIn( _teamNo, _delay ) );
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	public IEnumerator _FadeIn( int _teamNo, float _delay )
	{
		yield return new WaitForSeconds( _delay );

		helpAnchor[ _teamNo ].SetActive( true );
		isFadeOut[ _teamNo ] = false;

		iTween.ColorTo( helpText[ _teamNo ].gameObject, iTween.Hash(
			  iTween.PARAM_LIST.COLOR,		ColorPalet.white
			, iTween.PARAM_LIST.TIME,		FADE_TIME
		));
		iTween.ColorTo( helpArrow[ _teamNo ].gameObject, iTween.Hash(
			  iTween.PARAM_LIST.COLOR,		ColorPalet.white
			, iTween.PARAM_LIST.TIME,		FADE_TIME
		));

		// Puts the arrow into its falling phase; moveAniTime keeps whatever value it already had.
		animationState[ _teamNo ] = AnimationState.DOWN;

		// The fade-out is queued FADE_TIME + SHOW_TIME, 2.5 s, after the fade-in starts, so the
		// hint stays fully shown for 2 s.
		StartCoroutine( _AutoFadeOut( _teamNo, FADE_TIME + SHOW_TIME ) );
	}

	/// <summary>
	/// 自動フェードアウト
	/// </summary>
	private IEnumerator _AutoFadeOut( int _teamNo, float _delay )
	{
		yield return new WaitForSeconds( _delay );

		FadeOut( _teamNo );
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	public void FadeOut( int _teamNo )
	{
		// The guard stops the scheduled fade-out and a manual one from running twice for a team;
		// the next fade-in clears the flag.
		if ( isFadeOut[ _teamNo ] ) {
			return ;
		}

		isFadeOut[ _teamNo ] = true;
		Color alphaColor = ColorPalet.white;
		alphaColor.a = 0.0f;
		iTween.ColorTo( helpText[ _teamNo ].gameObject, iTween.Hash(
			  iTween.PARAM_LIST.COLOR, alphaColor
			, iTween.PARAM_LIST.TIME,	FADE_TIME
		));
		iTween.ColorTo( helpArrow[ _teamNo ].gameObject, iTween.Hash(
			  iTween.PARAM_LIST.COLOR, alphaColor
			, iTween.PARAM_LIST.TIME,	FADE_TIME
		));

		// The anchor is deactivated only after the 0.5 s alpha tween has finished.
		StartCoroutine( _Hide( _teamNo, FADE_TIME ) );
	}

	/// <summary>
	/// 非表示
	/// </summary>
	private IEnumerator _Hide( int _teamNo, float _delay )
	{
		yield return new WaitForSeconds( _delay );

		helpAnchor[ _teamNo ].SetActive( false );
	}

	#endregion
}
