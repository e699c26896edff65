/*
 * Turns finger input from TouchManager into per-player virtual stick and tap state, and draws the
 * on-screen stick. Each frame UpdateMethod renumbers stored finger indices around new presses and
 * advances held touches, promoting a stick-half drag to the move touch. It then stores new presses
 * for the player picked by screen position, turns other-half releases into taps, moves the stick
 * graphic, shifts finger indices down for released fingers and toggles stick visibility by game
 * mode. ControllerData holds per-player touch slots, with isMove, isTap and isTouchRightStart as
 * slot indices or -1, and the public getters read that state by player number. Init loads the
 * stick visibility preference.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ControllerManager : SingletonCustom<ControllerManager> {
	/// <summary>
	/// Local distance the stick graphic travels from its centre at full deflection.
	/// </summary>
	private static readonly float STICK_MOVE_MAX	= 85;   // スティックを動かす距離
	/// <summary>
	/// Finger travel, in touch units, that counts as full deflection; longer drags are clamped to
	/// it.
	/// </summary>
	private static readonly float FINGER_MOVE_MAX	= 85;   // 指を動かす距離
	[System.Serializable]
	public struct TouchData {
		/// <summary>
		/// TouchManager finger index, or -1 when the slot is free. UpdateMethod shifts it so it
		/// keeps matching TouchManager's numbering as fingers come and go.
		/// </summary>
		public int fingerNo;
		public Vector3 startPos;
		public Vector3 nowPos;
		public Vector3 prevPos;
		public float touchTime;
		/// <summary>
		/// Accumulates like touchTime, but ResetTouchData clears it only when asked to, so it can
		/// outlive a short release.
		/// </summary>
		public float touchTimeBk;
		/// <summary>
		/// Seconds since the touch ended. Once it reaches 0.5, the per-frame reset in UpdateMethod
		/// also clears touchTimeBk.
		/// </summary>
		public float touchTimeResetTime;
		public bool isTouch;
		/// <summary>
		/// Whether the touch began in this player's stick half (see CheckLeftArea). Only such
		/// touches can become the move touch; only the others can become taps.
		/// </summary>
		public bool isTouchLeft;

		public Vector3 temp;
		/// <summary>
		/// Normalised drag from startPos to nowPos, moved from the screen x/y plane onto the ground
		/// x/z plane: a drag of (3,4) gives (0.6,0,0.8). A zero drag gives a zero vector.
		/// </summary>
		public Vector3 GetDir() {
			temp = nowPos - startPos;
			temp = temp.normalized;
			temp.z = temp.y;
			temp.y = 0;

			return temp;
		}
		public float GetLength() {
			return Mathf.Min( FINGER_MOVE_MAX , ( nowPos - startPos ).magnitude );  	// 移動量を返す（=> 長さ）
		}
	}

	[System.Serializable]
	public struct ControllerData {
		public TouchData[]	touchData;		            // タッチ情報
		/// <summary>
		/// Slot index of the touch driving the stick, or -1. isTap and isTouchRightStart follow the
		/// same convention.
		/// </summary>
		public int isMove;			                    // スティック移動用のタッチデータ番号
		public int isTap;			                    // タップ用のタッチデータ番号
		public int isTouchRightStart;                   // 右指使わないビームシューティングモード用のタッチデータ番号
		/// <summary>
		/// Time.time of up to the last ten presses that began outside the stick half. It is seeded
		/// with -1 so GetLastTouchDownTime has a value before any press.
		/// </summary>
		public List<float> touchDownTimeList;           // タッチした時間の記録

		public ControllerData( int _touchCnt ) {
			touchData = new TouchData[_touchCnt];       // 保存用インスタンスを用意
			isMove = -1;
			isTap = -1;
			isTouchRightStart = -1;

			touchDownTimeList = new List<float>();
			touchDownTimeList.Add( -1.0f );
		}

		public Vector3 GetMoveDir() {
			if( IsMove() ) {                                        // 今アナログ移動してるフラグが立ってたら・・・
				return touchData[isMove].GetDir();              	// タッチ方向（正規化された値）を返す
			}

			return Vector3.zero;
		}

		public float GetMoveLength() {
			if( IsMove() ) {                                        // 今アナログ移動してるフラグが立ってたら・・・
				// Clamped drag divided by FINGER_MOVE_MAX gives 0 to 1: a 42.5 unit drag yields
				// 0.5.
				return Mathf.Min( 1.0f , touchData[isMove].GetLength() / FINGER_MOVE_MAX );	// 移動量を返す（=> 長さ）
			}

			return 0.0f;
		}

		/// <summary>
		/// Frees slot _no and clears any role index pointing at it. touchTimeBk survives unless
		/// _bkReset is true.
		/// </summary>
		public void ResetTouchData( int _no , bool _bkReset ) {
			touchData[_no].isTouch = false;
			touchData[_no].touchTime = 0;
			if( _bkReset ) touchData[_no].touchTimeBk = 0;
			touchData[_no].fingerNo = -1;

			if( isMove == _no ) isMove = -1; 		// もし今アナログ移動してるやつならクリア
			if( isTap == _no ) isTap = -1; 			// もし今タップしてるやつならクリア
			if( isTouchRightStart == _no ) isTouchRightStart = -1; 			// もし右から始まってるタッチならクリア
		}

		public bool IsMove() {
			return ( isMove == -1 ) ? false : true;     // フラグ状態を返す
		}

		public bool IsTap() {
			return ( isTap == -1 ) ? false : true;      // フラグ状態を返す
		}

		public void ResetTapData() {
			for(int loop = 0;loop < touchData.Length;loop++) {
				// Frees the tap slot and every slot that began outside the stick half, also
				// clearing touchTimeBk. A move touch, which began in the stick half, is kept.
				if( isTap == loop || !touchData[loop].isTouchLeft ) ResetTouchData( loop , true );
			}
		}

		public bool IsTouchRightStart() {
			return ( isTouchRightStart == -1 ) ? false : true;      // フラグ状態を返す
		}

		public void ResetTouchRightStart() {
			for(int loop = 0;loop < touchData.Length;loop++) {
				// Only the index is cleared; the slot itself keeps its touch.
				if( isTouchRightStart == loop ) isTouchRightStart = -1;
			}
		}

		public void AddTouchDownTime() {
			touchDownTimeList.Add( Time.time );
			// Caps the history at ten entries by dropping the oldest.
			while( 10 < touchDownTimeList.Count ) {
				touchDownTimeList.RemoveAt( 0 );
			}
		}

		public float GetLastTouchDownTime() {
			// Returns -1 from the seed until a press has been logged; once ten presses exist the
			// seed has been dropped.
			return touchDownTimeList[touchDownTimeList.Count - 1];
		}

		public int GetJustBeforeTouchCount( float _justBeforeTime ) {
			int count = 0;
			for( int loop = 0;loop < touchDownTimeList.Count;loop++ ) {
				// Counts entries newer than _justBeforeTime seconds ago: at Time.time 10, with
				// entries 9.5 and 8 and a window of 1, only 9.5 counts.
				if( Time.time - _justBeforeTime < touchDownTimeList[loop] ) {
					count++;
				}
			}

			return count;
		}
	}
	/// <summary>
	/// One entry per player, each with two touch slots. A third simultaneous touch for a player
	/// finds no free slot and is not stored.
	/// </summary>
	private ControllerData[] controllerData = new ControllerData[] { new ControllerData(2), new ControllerData(2) };	// プレイヤー数分
	private int playerNum = 1;

	[System.Serializable]
	public struct StickObj {
		public Transform back;                  // スティック背景
		public Transform stick;	                // スティック
		public Transform button;                // ボタン
		public TextMeshPro btnText;             // ボタン文字
	}
	[SerializeField][Header("タッチエリア")]
	private GameObject touchArea;

	[SerializeField][Header("スティック")]
	private StickObj[] stickObj;
	private string PREF_IS_SHOW_VIRTUAL_STICK = "PREF_IS_SHOW_VIRTUAL_STICK";
	private bool isShowVirtualStick = true;

	public bool IsShowVirtualStick {
		get {
			return isShowVirtualStick;
		}
		// Persists at once as 1 or 0. Init reads it back with a default of 1, so the stick shows
		// on first run.
		set {
			PlayerPrefs.SetInt( PREF_IS_SHOW_VIRTUAL_STICK , value ? 1 : 0 );
			PlayerPrefs.Save();
			isShowVirtualStick = value;
		}
	}

	public void Init() {
		isShowVirtualStick = PlayerPrefs.GetInt( PREF_IS_SHOW_VIRTUAL_STICK , 1 ) == 1;
	}

	///////////////////////////////////////////////////////////////////////////
	// 操作判定する系
	///////////////////////////////////////////////////////////////////////////
	// タッチ情報取得＆同じフレームでスティック判定をする
	private int nowTouchCnt;              //今一時的に使ってるタッチ数
	/// <summary>
	/// Scratch player number shared by UpdateMethod and BanTouchOverlapInsurance.
	/// </summary>
	int playerNoTemp;
	Vector3 touchPosTemp;
	public void UpdateMethod() {
		// When a new press arrives at an index that a held slot already stores, every held index
		// at or above it is raised by one, so the new press can take that index without two slots
		// sharing it.
		for( int loop = 0;loop < TouchManager.TOUCH_MAX;loop++ ) {
			if( SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN,loop) ) {
				bool isFind = false;			// 同じ指番号を見つけた
				for( int loop2 = 0;loop2 < controllerData.Length;loop2++ ) {
					for(int loop3 = 0;loop3 < controllerData[loop2].touchData.Length;loop3++) {
						if( controllerData[loop2].touchData[loop3].fingerNo == loop && controllerData[loop2].touchData[loop3].isTouch ) {
							isFind = true;
							break;
						}
					}
				}
				if( isFind == true ) {    // もし同じ指番号を見つけたらなら・・・
					for( int loop2 = 0;loop2 < controllerData.Length;loop2++ ) {
						for(int loop3 = 0;loop3 < controllerData[loop2].touchData.Length;loop3++) {
							if( controllerData[loop2].touchData[loop3].fingerNo >= loop &&
								controllerData[loop2].touchData[loop3].isTouch == true ) {
									controllerData[loop2].touchData[loop3].fingerNo++;
							}
						}
					}
				}
			}
		}

		for( int loop = 0;loop < controllerData.Length;loop++ ) {
			for(int loop2 = 0;loop2 < controllerData[loop].touchData.Length;loop2++) {
				if( controllerData[loop].touchData[loop2].isTouch == true ) {
					// A held slot advances while its finger reports DOWN, MOVE or UP this frame.
					// Holding or releasing Space also keeps a slot on finger index 1 alive. Any
					// other held slot is marked free here and reset on the next frame.
					if( ( controllerData[loop].touchData[loop2].fingerNo >= 0 )
						&& ( SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN , controllerData[loop].touchData[loop2].fingerNo)
						|| SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.MOVE , controllerData[loop].touchData[loop2].fingerNo)
						|| SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP , controllerData[loop].touchData[loop2].fingerNo) )
						|| ( ( Input.GetKey(KeyCode.Space) || Input.GetKeyUp(KeyCode.Space) ) && controllerData[loop].touchData[loop2].fingerNo == 1 ) ) {
						controllerData[loop].touchData[loop2].touchTime += Time.deltaTime;
						controllerData[loop].touchData[loop2].touchTimeBk += Time.deltaTime;
						// prevPos keeps last frame's position before nowPos is refreshed.
						controllerData[loop].touchData[loop2].prevPos = controllerData[loop].touchData[loop2].nowPos;
						controllerData[loop].touchData[loop2].nowPos = GetTouchPos( TouchManager.TOUCH_TYPE.MAX , controllerData[loop].touchData[loop2].fingerNo );

						if( controllerData[loop].IsMove() == false ) {
							// With no move touch yet, the first stick-half touch dragged at least
							// 10 units becomes it, and the stick graphic snaps back to centre at
							// that moment.
							if( controllerData[loop].touchData[loop2].GetLength() >= 10.0f
							&& controllerData[loop].touchData[loop2].isTouchLeft == true ) {
								controllerData[loop].isMove = loop2;
								if( isShowVirtualStick ) stickObj[loop].stick.SetLocalPosition( 0,0,stickObj[loop].stick.localPosition.z );
							}
						}

						// A non-move touch from the other half that drags 75 units or more is
						// dropped. It is then no longer held, so its release cannot set isTap.
						if( controllerData[loop].isMove != loop2 &&
							controllerData[loop].touchData[loop2].GetLength() >= 75.0f && 
							controllerData[loop].touchData[loop2].isTouchLeft == false ) {
							controllerData[loop].touchData[loop2].isTouch = false;
						}
					} else {
						controllerData[loop].touchData[loop2].isTouch = false;
					}
				} else {
					// Free slots are reset every frame. touchTimeBk is kept until the slot has
					// been free for 0.5 s, while touchTimeResetTime keeps counting up.
					controllerData[loop].ResetTouchData( loop2 , ( controllerData[loop].touchData[loop2].touchTimeResetTime >= 0.5f ) );
					controllerData[loop].touchData[loop2].touchTimeResetTime += Time.deltaTime;
				}
			}
		}

		//////////////////////////////////////////////////////////////////////
		// 別フレームにしか拾えない部分
		//////////////////////////////////////////////////////////////////////
		// スタート
		for( int loop = 0;loop < TouchManager.TOUCH_MAX;loop++ ) {
			// New presses inside touchArea go to the player chosen by CheckPlayerNo, into that
			// player's first free slot.
			if( SingletonCustom<TouchManager>.Instance.CheckTouchFlg( TouchManager.TOUCH_TYPE.DOWN , loop ) == true &&
				CanTouch( loop ) ) {
				touchPosTemp = GetTouchPos( TouchManager.TOUCH_TYPE.DOWN , loop );
				playerNoTemp = CheckPlayerNo( touchPosTemp );

				for( int loop2 = 0;loop2 < controllerData[playerNoTemp].touchData.Length;loop2++ ) {
					if( controllerData[playerNoTemp].touchData[loop2].isTouch == false ) {
						controllerData[playerNoTemp].touchData[loop2].isTouch = true;
						controllerData[playerNoTemp].touchData[loop2].fingerNo = loop;
						controllerData[playerNoTemp].touchData[loop2].touchTime = 0;
						controllerData[playerNoTemp].touchData[loop2].touchTimeBk = 0;
						controllerData[playerNoTemp].touchData[loop2].nowPos = controllerData[playerNoTemp].touchData[loop2].prevPos = controllerData[playerNoTemp].touchData[loop2].startPos = touchPosTemp;

						controllerData[playerNoTemp].touchData[loop2].isTouchLeft = CheckLeftArea( playerNoTemp , controllerData[playerNoTemp].touchData[loop2].startPos );

						// Presses outside the stick half become the right-start touch, and their
						// time is logged.
						if( controllerData[playerNoTemp].touchData[loop2].isTouchLeft == false ) {
							controllerData[playerNoTemp].isTouchRightStart = loop2;
							controllerData[playerNoTemp].AddTouchDownTime();
						}
						break;
					}
				}
			} else if( SingletonCustom<TouchManager>.Instance.CheckTouchFlg( TouchManager.TOUCH_TYPE.UP , loop ) == true ||
				( ( Input.GetKeyUp( KeyCode.Space ) ) && loop == 1 ) ) {
				for( int loop2 = 0;loop2 < controllerData.Length;loop2++ ) {
					for(int loop3 = 0;loop3 < controllerData[loop2].touchData.Length;loop3++) {
						if( controllerData[loop2].touchData[loop3].isTouch == true && loop == controllerData[loop2].touchData[loop3].fingerNo ) {
							// 移動フラグが立ってないやつだけタップ判定にする
							if( controllerData[loop2].isMove != loop3 && controllerData[loop2].touchData[loop3].isTouchLeft == false ) {
								controllerData[loop2].isTap = loop3;
							}
							controllerData[loop2].touchData[loop3].touchTimeResetTime = 0;
							controllerData[loop2].touchData[loop3].isTouch = false;
							controllerData[loop2].touchData[loop3].fingerNo = -1;
							if( controllerData[loop2].isMove == loop3 ) {
								controllerData[loop2].isMove = -1;
							}
						}
					}
				}
			}
		}

		// 移動方向でスティックを表示
		for( int loop = 0;loop < controllerData.Length;loop++ ) {
			// Offset is direction times the 0 to 1 length times STICK_MOVE_MAX, with ground z
			// mapped back to local y: a full drag straight up puts the stick at (0,85).
			if( stickObj[loop].back.gameObject.activeSelf ) {
				Transform target = stickObj[loop].stick;
				Vector3 dir = controllerData[loop].GetMoveDir();
				target.SetLocalPosition( dir.x * controllerData[loop].GetMoveLength() * STICK_MOVE_MAX , controllerData[loop].GetMoveDir().z * controllerData[loop].GetMoveLength() * STICK_MOVE_MAX  , 0 );
			}
		}

		//////////////////////////////////////////////////////////////
		// ここから先でタッチを全部消す場合は、番号をずらすこと
		//////////////////////////////////////////////////////////////
		// 離した指の数だけずらしてあげる
		for( int loop = TouchManager.TOUCH_MAX - 1;loop >= 0;loop-- ) {
			if( SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.UP,loop) == true ) {
				for( int loop2 = 0;loop2 < controllerData.Length;loop2++ ) {
					for(int loop3 = 0;loop3 < controllerData[loop2].touchData.Length;loop3++) {
						if( controllerData[loop2].touchData[loop3].fingerNo > loop ) {
							controllerData[loop2].touchData[loop3].fingerNo--;
						}
					}
				}
			}
		}

		// スティックを出したり消したり
		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MINI_GAME ) ||
			GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.GACHA ) ) {
			for( int loop = 0;loop < stickObj.Length;loop++ ) {
				stickObj[loop].back.gameObject.SetActive( isShowVirtualStick && loop == 0 );
			}
		} else {
			for( int loop = 0;loop < stickObj.Length;loop++ ) {
				stickObj[loop].back.gameObject.SetActive( isShowVirtualStick && MainCharacterManager.Instance.IsPlayer(loop) );
			}
		}
	}

	private Vector3 GetTouchPos(TouchManager.TOUCH_TYPE _type , int _finger ) {
		return SingletonCustom<TouchManager>.Instance.GetTouchPos( _type , _finger );
	}

	private Vector3 GetTouchPosPrev(TouchManager.TOUCH_TYPE _type , int _finger ) {
		return SingletonCustom<TouchManager>.Instance.GetTouchPosPrev( _type , _finger );
	}

	/// <summary>
	/// In mini-game and gacha modes every touch belongs to player 0. Otherwise a touch at y 667 or
	/// above belongs to player 1 when slot 1 is a player.
	/// </summary>
	private int CheckPlayerNo( Vector3 _pos ) {
		// LocalVersusのみ下画面だけ対象にする
		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MINI_GAME ) ||
			GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.GACHA ) ) return 0;

		if( MainCharacterManager.Instance.IsPlayer(1) && _pos.y >= 667 ) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Finds pairs of held slots with the same finger index and frees one of them. The outer slot
	/// is freed if its player differs from CheckPlayerNo's answer; otherwise the inner slot is
	/// freed.
	/// </summary>
	private void BanTouchOverlapInsurance() {
		for( int loop = 0;loop < controllerData.Length;loop++ ) {
			for(int loop2 = 0;loop2 < controllerData[loop].touchData.Length;loop2++) {
				if( controllerData[loop].touchData[loop2].isTouch == false ) continue;
				for( int loop3 = 0;loop3 < controllerData.Length;loop3++ ) {
					for(int loop4 = 0;loop4 < controllerData[loop3].touchData.Length;loop4++) {
						if( controllerData[loop3].touchData[loop4].isTouch == false ) continue;
						if( loop == loop3 && loop2 == loop4 ) continue;			// 自分の情報はチェック不要
						if( controllerData[loop].touchData[loop2].fingerNo == controllerData[loop3].touchData[loop4].fingerNo ) {	// もし同じ指の情報があったら・・・
							playerNoTemp = CheckPlayerNo( GetTouchPos( TouchManager.TOUCH_TYPE.MAX , loop ) );
							if( loop != playerNoTemp ) {
								controllerData[loop].touchData[loop2].isTouch = false;
								break;
							} else {	// こっちリーチ入ることある
								controllerData[loop3].touchData[loop4].isTouch = false;
							}
						}
					}
				}
			}
		}
	}


	///////////////////////////////////////////////////////////////////////////
	// 状態取得系
	///////////////////////////////////////////////////////////////////////////
	public ControllerData GetTouchData( int _no ) {
		return controllerData[_no];
	}

	public bool IsMove( int _no ) {
		return controllerData[_no].IsMove();
	}

	public bool IsTap( int _no ) {
		return controllerData[_no].IsTap();
	}

	public void ResetTapData( int _no ) {
		controllerData[_no].ResetTapData();
	}

	/// <summary>
	/// Resets both slots of player _no, matching the two slots each ControllerData is built with.
	/// </summary>
	public void ResetTouchData( int _no , bool _bkReset ) {
		controllerData[_no].ResetTouchData( 0 , _bkReset );
		controllerData[_no].ResetTouchData( 1 , _bkReset );
	}

	public Vector3 GetMoveDir( int _no ) {
		return controllerData[_no].GetMoveDir();
	}

	public float GetMoveLength( int _no ) {
		return controllerData[_no].GetMoveLength();
	}

	/// <summary>
	/// Returns the touchTime of the first slot that is not the move touch and began outside the
	/// stick half, or 0 when no slot qualifies.
	/// </summary>
	public float GetTapTime( int _no ) {
		for( int loop = 0;loop < controllerData[_no].touchData.Length;loop++ ) {
			if( loop != controllerData[_no].isMove && controllerData[_no].touchData[loop].isTouchLeft == false ) {
				return controllerData[_no].touchData[loop].touchTime;
			}
		}
		return 0.0f;
	}

	public bool IsTouchRightStart( int _no ) {
		return controllerData[_no].IsTouchRightStart();
	}

	public void ResetTouchRightStart( int _no ) {
		controllerData[_no].ResetTouchRightStart();
	}

	public float GetLastTouchDownTime( int _no ) {
		return controllerData[_no].GetLastTouchDownTime();
	}

	public int GetJustBeforeTouchCount( int _no , float _justBeforeTime ) {
		return controllerData[_no].GetJustBeforeTouchCount( _justBeforeTime );
	}

	// 同じタッチ位置か調べる
	private bool CheckSameTouchPos( Vector3 _checkPos , Vector3 _touchPos ) {
        // Positions within 100 units count as the same.
        return ( CalcManager.Length( _checkPos , _touchPos ) <= 100 ) ? true : false;
	}

	/// <summary>
	/// Player 0's stick half is x at or below half the native width; player 1's is x at or above
	/// it. With a width of 750 the split is at 375, and a touch at exactly 375 counts for both.
	/// </summary>
	public bool CheckLeftArea( int _playerNo , Vector3 _pos ) {
		if( _playerNo == 0 ) {
			if( _pos.x <= GlobalCameraManager.Instance.GetNativeWidth() * 0.5f ) {
				return true;
			}

			return false;
		}
		if( _pos.x >= GlobalCameraManager.Instance.GetNativeWidth() * 0.5f ) {
			return true;
		}
		return false;
	}

	// 置くとここで囲んだ範囲内だけタッチ有効になる
	private bool CanTouch( int _touchNo ) {
		// With no touchArea assigned every press is accepted; otherwise the press must hit
		// touchArea.
		if( touchArea == null ) return true;
		if( SingletonCustom<TouchManager>.Instance.CheckHitObject( touchArea , _touchNo ) ) {
			return true;
		}

		return false;
	}

	public void SetBtnText(int _no , bool _action = true) {
		stickObj[_no].btnText.text = ( _action ) ? "ACTION" : "SHOOT";
	}

	/// <summary>
	/// Draws each slot's start position in gray and its current position in black, with radius 30.
	/// </summary>
	private void OnDrawGizmos() {
		for( int loop = 0;loop < controllerData.Length;loop++ ) {
			for(int loop2 = 0;loop2 < controllerData[loop].touchData.Length;loop2++) {
				Gizmos.color = ColorPalet.gray;
				Gizmos.DrawWireSphere( controllerData[loop].touchData[loop2].startPos , 30.0f );
				Gizmos.color = ColorPalet.black;
				Gizmos.DrawWireSphere( controllerData[loop].touchData[loop2].nowPos , 30.0f );
			}
		}
	}
}
