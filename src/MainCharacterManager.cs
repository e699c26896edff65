/*
 * Creates and runs both volleyball teams' characters. Init (or TutorialInit) spawns seven
 * characters per team: court slots 0 to 5 and a bench slot at index 6. It must run first, because
 * nearly every other method indexes charaList. Each frame, UpdateMethod decides which team owns
 * the ball from the predicted drop point, chooses each team's controlled character, and sends
 * every character either to PlayerOperation or to its AI before calling its own update. Rotation
 * and libero swaps reorder the per-team arrays through ExchangeCharaPosition. The action callbacks
 * (ServeToss, Toss, Spike, Block and the rest) forward to the ball manager and then refresh
 * metaAi's distance data.
 */
using UnityEngine;

/*====================================================================
	  メインキャラクター管理クラス
	[概　要]
	・フィールド上にいるキャラの状態や状態遷移を行うクラス
	・キャラの召喚や内部の動き等の遷移もここで行う

	[詳　細]
 　　
　　-キャラの生成から消滅までを管理する
　　-味方、敵キャラの管理を行う

　　-キャラの思考パターン(状態)別に振り分け動作させる
　　

  ====================================================================*/
public class MainCharacterManager : SingletonCustom<MainCharacterManager>
{
	//--- 構造体 ---
	//キャラクターデータ
	[System.Serializable]
	public struct CharacterList
	{
		/// <summary>
		/// Per-team array of seven, filled by Init. Indices 0 to 5 are court slots and 6 is the
		/// bench. A slot index doubles as the PositionType value given to whoever occupies it.
		/// </summary>
		public CharacterScript[]	charas;
	}
	//退避データ
	public struct RotationChangeData
	{
		/// <summary>
		/// Scratch copy of one side's values, used inside ExchangeCharaPosition. The swap
		/// overwrites an array slot before the other character gets its new anchor, state and type,
		/// so those values are saved here first.
		/// </summary>
		public CharacterScript					charaTemp;
		public Transform						formationAnchor;
		public GameDataParams.PositionType		positionType;
		public CharacterScript.PositionState	positionState;
	}

	//--- フィールド ---
	//キャラクターデータ
	private CharacterList[]				charaList				= null;
	//ゾーン別キャラのリスト
	private CharacterScript[]			zoneCharaList			= null;
	//ボールを持ってたキャラ
	private CharacterScript				haveBallCharaPrev		= null;
	//ボールを持ってるキャラ
	private CharacterScript				haveBallChara			= null;
	//入れ替え用データ
	private RotationChangeData			rotationChangeData		= new RotationChangeData();
	
	//操作キャラ
	private CharacterScript[]			controlChara			= new CharacterScript[2];
	//操作キャラ変更可能間隔
	private float[]						controlChangeInterval	= new float[2];
	
	//MGマニュアル
	private MetaArtificialIntelligence	metaAi					= new MetaArtificialIntelligence();
	//CPU
	private CpuArtificialIntelligence	cpuAi					= new CpuArtificialIntelligence();
	
	//プレイヤー制御中のカーソルオブジェクト
	[SerializeField, Header("カーソル")]
	private CharacterCursor[]			cursor					= null;
	//プレイヤー制御中のパス先サークルオブジェクト
	[SerializeField, Header("パス先サークル")]
	private CharacterCursor[]			passCircle				= null;
	//プレイヤー制御フラグ
	private bool[]						isPlayerAutoControl		= new bool[2];
	//操作キャラWAIT時間フラグ
	private bool						isOptionalControl		= false;
	
	//ポテンシャルゲージ
	[SerializeField, Header("スーパーゲージ")]
	protected SuperGauge[]				superGauge				= null;

	//ボールを持ってるチーム
	private int							ballControllTeam		= 0;
	//ボールに触れている回数
	private int							ballTouchCnt			= 0;
	//触れている回数最大定数
	public readonly int					BALL_TOUCH_LIMIT		= 3;
	//制限エリアアラート範囲拡張値
	private float						PLAYER_RESTRICTED_AREA_MAG = 1.5f;
	//アウェイ判定
	private int							checkOutOfBoundsCnt		= -1;
	//ゲージの最大必要時間
	private float						GAUGE_MAX_NEED_TIME			= 1f;
	//スーパーゲージの加算値
	public float						GAUGE_OUT_ADD_VALUE			= 0.2f;
	//スーパーゲージの加算値
	public float						GAUGE_SAFE_ADD_VALUE		= 0.2f;
	//スーパージャンプ％
	public int							SUPER_JUMP_PER				= 50;

	/// <summary>
	/// Maps court slot 0 to 5 onto a zone. Slots 0, 4 and 5 are back zone and slots 1 to 3 are
	/// front zone, giving three of each. GetFrontZoneChara and GetBackZoneChara rely on that limit
	/// of three because their buffer holds three entries.
	/// </summary>
	public readonly CharacterScript.PositionState[]
										positionTypeTable			= new CharacterScript.PositionState[]
	{
		CharacterScript.PositionState.BACK_ZONE,
		CharacterScript.PositionState.FRONT_ZONE,
		CharacterScript.PositionState.FRONT_ZONE,
		CharacterScript.PositionState.FRONT_ZONE,
		CharacterScript.PositionState.BACK_ZONE,
		CharacterScript.PositionState.BACK_ZONE,
	};

	//--- プロパティ ---
	public CharacterList[] CharaList { get { return charaList; } }
	public bool	IsOptionalControl { get { return isOptionalControl; } set { isOptionalControl = value; } }
	/// <summary>
	/// Static, so every instance shares it, and SetGameWatchingMode can change it before Init runs.
	/// Index 0 is team 0 and index 1 is team 1; true means a human controls that team.
	/// </summary>
	static private bool[] isPlayer = new bool[] { true, false };

	public static bool IsGameWatchingMode()
	{
		// Watching mode is defined solely as team 0 not being human-controlled.
		return !isPlayer[0];
	}
	
	public static void SetGameWatchingMode(bool _flg)
	{
		// Stores the inverse of the flag: passing true makes team 0 non-human.
		isPlayer[0] = !_flg;
	}
	
	public MetaArtificialIntelligence	MetaAi			{ get { return metaAi; } }
	
	public CpuArtificialIntelligence	CpuAi			{ get { return cpuAi; } }

	public SuperGauge[]					SuperGaugeList	{ get { return superGauge; } }

	public int	BallControllTeam	{ get { return ballControllTeam; } set { ballControllTeam = value; } }
	public int	BallTouchCnt		{ get { return ballTouchCnt; } set { ballTouchCnt = value; } }

	/********************
	 * 初期化
	 * 
	 ********************/
	public void		Init()
	{
		UniformListManager.Instance.ChangeEnemyUniformTournament();
		// When the assist option is off, isOptionalControl is true and PlayerOperation moves the
		// character from stick input. When assist is on, the character walks to the drop point or
		// block position by itself.
		isOptionalControl				= !GameSaveData.GetCharaControlAssist();

		//観戦モードでも特定のモードでは操作判定を付ける
		if ( !isPlayer[0] )
		{
			// A watching-mode request is overridden back to human control in these four modes, so
			// watching mode only survives in the remaining modes.
			switch ( GameSaveData.GetSelectMainGameMode() )
			{
				case GameSaveData.MainGameMode.MULTI:
				case GameSaveData.MainGameMode.NETWORK:
				case GameSaveData.MainGameMode.MINI_GAME:
				case GameSaveData.MainGameMode.TOURNAMENT: isPlayer[0] = true; break;
			}
		}
		if (!isPlayer[0])
		{
			// The screen is kept awake only when no human plays team 0, since nobody touches the
			// device while watching.
			Screen.sleepTimeout				= SleepTimeout.NeverSleep;
		}
		// Team 1 is human-controlled only in MULTI mode; otherwise the CPU runs it.
		isPlayer[1]						= GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI );
		cpuAi.Init();
		//キャラ生成
		charaList						= new CharacterList[2];
		// Shared three-entry buffer that GetFrontZoneChara and GetBackZoneChara reuse on every
		// call.
		zoneCharaList					= new CharacterScript[3];

		//キャラを生成し、位置を初期化
		for (int cnt = 0; cnt < charaList.Length; cnt++)
		{
			charaList[cnt].charas		= new CharacterScript[7];
			for (int cnt2 = 0; cnt2 < charaList[cnt].charas.Length; cnt2++)
			{
				// Each instance is parented to its team's anchor. The cast and GetComponent mean
				// the loaded resource must be a GameObject carrying a CharacterScript.
				charaList[cnt].charas[cnt2]	= (Instantiate(Resources.Load("Character"), transform.position, Quaternion.identity, CAC.FM.GetTeamAnchor(cnt)) as GameObject).GetComponent<CharacterScript>();
				// Court slots take their formation anchor and their zone from positionTypeTable.
				// The seventh character is parked on the bench anchor with BENCH state.
				if ( cnt2 < 6 )
				{
					charaList[cnt].charas[cnt2].Init( cnt, cnt2, cnt2, CAC.FM.GetFormationAnchor( cnt, cnt2 ), positionTypeTable[ cnt2 ], (GameDataParams.PositionType)cnt2 );
				}
				else
				{
					charaList[cnt].charas[cnt2].Init( cnt, cnt2, cnt2, CAC.FM.GetBenchAnchor( cnt ), CharacterScript.PositionState.BENCH, (GameDataParams.PositionType)cnt2 );
				}
			}
		}
		metaAi.Init();

		//触れられた数リセット
		ballTouchCnt					= 0;
		// -1 disarms the antenna check in UpdateMethod until SettingServe arms it for the serving
		// team.
		checkOutOfBoundsCnt				= -1;
	}

	public	void	SettingGameStart()
	{
		//開始後レシーブ位置に戻す
		ChangeControlChara( 0, charaList[ 0 ].charas[ 0 ] );
		// Both teams start by controlling the character in slot 0.
		ChangeControlChara( 1, charaList[ 1 ].charas[ 0 ] );
	}

	public	CharacterScript		SettingServe( int _teamNo )
	{
		// Clears any ball holder, hands control of the serving team to slot 0, and puts that
		// character in serve standby. The returned value is that server.
		ResetHaveBallChara();
		ChangeControlChara( _teamNo, charaList[ _teamNo ].charas[ 0 ] );
		charaList[ _teamNo ].charas[ 0 ].ServeStandby();
		CAC.BM.MoveServePos( _teamNo );
		for ( int loop1 = 0; loop1 < charaList.Length; ++loop1 )
		{
			for ( int loop2 = 0; loop2 < 6; ++loop2 )
			{
				// Every court character except the server returns to STANDARD. The bench character
				// at index 6 is not touched.
				if ( charaList[ loop1 ].charas[ loop2 ] != charaList[ _teamNo ].charas[ 0 ] )
				{
					charaList[ loop1 ].charas[ loop2 ].SetActionState( CharacterScript.ActionState.STANDARD );
				}
			}
		}
		CAC.BM.SetBallState( BallManager.BallState.SERVE );
		CAC.Ball.IsServeBall			= true;
		// Both values take the serving team number. The antenna check therefore fires the first
		// time the ball is seen on the other half, for example when team 0 serves and the ball
		// reaches team 1's side.
		checkOutOfBoundsCnt				= BallControllTeam = _teamNo;
		//残りパス回数を非表示
		CAC.GUM.HideLimitPassCnt( BallControllTeam );
		if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.MULTI ) )
		{
			// Teams are 0 and 1, so 1 - team is the receiver, whose remaining-pass display
			// restarts at BALL_TOUCH_LIMIT.
			CAC.GUM.SetLimitPassCnt( 1 - BallControllTeam, BALL_TOUCH_LIMIT );
		}
		return charaList[ _teamNo ].charas[ 0 ];
	}

	/// <summary>
	/// Swaps the libero first, then rotates. If slot 5 holds a libero, slot 5 trades with the
	/// bench; otherwise slot 0 does. The loop then exchanges slots (0,1), (1,2), (2,3), (3,4) and
	/// (4,5), carrying slot 0's occupant to slot 5 and shifting the rest down one. For example, A B
	/// C D E F becomes B C D E F A. Each character then takes its new slot's anchor, zone and
	/// position type, except a libero, which keeps its type.
	/// </summary>
	public	void	TeamRotation( int _teamNo )
	{
		//リベロが修正
		if ( charaList[ _teamNo ].charas[ GetBenchCharaIndex() - 1 ].CheckPositionType( GameDataParams.PositionType.LIBERO ) )
		{
			ChangeLibero( _teamNo, 5 ); //レシーブ位置が基準なのでリベロ本来の位置(Libero Centerから見て左、ライン際)
		}
		else
		{
			ChangeLibero( _teamNo, 0 ); //レシーブ位置が基準なので{Libero Center From IndexNo 0(Libero)}から見ての位置
		}
		// Whoever now sits at the bench index is sent to this set's bench position.
		charaList[ _teamNo ].charas[ GetBenchCharaIndex() ].SettingReturnBench( CAC.FM.GetBenchPos( _teamNo, CAC.MGM.SetNo ) );

		// This starting value is overwritten on every pass of the loop. The modulo never wraps,
		// because cnt + 1 is at most 5.
		int					indexTwo		= GetBenchCharaIndex();
		//ローテーション
		for ( int cnt = 0; cnt < GetBenchCharaIndex() - 1; cnt++ )
		{
			indexTwo						= ( cnt + 1 ) % charaList[ _teamNo ].charas.Length;
			ExchangeCharaPosition( _teamNo, cnt, indexTwo );
		}
	}

	public	void	ChangeLibero( int _teamNo, int _changeCharaNo )
	{
		// Trades the chosen court slot with the bench slot. It then makes the incoming character
		// visible on the Character layer and walks the outgoing one back to the bench.
		ExchangeCharaPosition( _teamNo, _changeCharaNo, GetBenchCharaIndex() );
		charaList[ _teamNo ].charas[ _changeCharaNo ].ShowCharacter( true );
		charaList[ _teamNo ].charas[ _changeCharaNo ].SettingLayer( "Character" );
		charaList[ _teamNo ].charas[ GetBenchCharaIndex() ].SettingReturnBench( CAC.FM.GetBenchPos( _teamNo, CAC.MGM.SetNo ) );
	}
	
	public	void	ResetRotation( int _teamNo, int _setNo )
	{
		// Rebuilds the order so that slot cnt holds the character whose FormationNo equals cnt,
		// covering slots 0 to 6. The character found is pulled into cnt, and cnt's previous
		// occupant moves into the slot it came from. This requires each FormationNo from 0 to 6 to
		// appear exactly once; otherwise charaTemp keeps a stale value.
		CharacterScript		charaTemp		= null;
		for ( int cnt = 0; cnt <= 6; cnt++ )
		{
			for ( int cnt2 = 0; cnt2 <= 6; cnt2++ )
			{
				if ( cnt == charaList[ _teamNo ].charas[ cnt2 ].FormationNo )
				{
					charaTemp				= charaList[ _teamNo ].charas[ cnt2 ];
					charaList[ _teamNo ].charas[ cnt2 ] = charaList[ _teamNo ].charas[ cnt ];
					break;
				}
			}
			charaList[ _teamNo ].charas[ cnt ]	= charaTemp;
			// Slots below 6 get their formation anchor, their zone from the table and the slot
			// index as position type. Slot 6 gets the bench anchor and BENCH state.
			charaList[ _teamNo ].charas[ cnt ].SetFormationAnchor( cnt < 6 ? CAC.FM.GetFormationAnchor( _teamNo, cnt ) : CAC.FM.GetBenchAnchor( _teamNo ) );
			charaList[ _teamNo ].charas[ cnt ].SetPositionState( cnt < 6 ? positionTypeTable[ cnt ] : CharacterScript.PositionState.BENCH );
			charaList[ _teamNo ].charas[ cnt ].SetPositionType( (GameDataParams.PositionType)cnt );
		}
	}

	private	void	ExchangeCharaPosition( int _teamNo, int _dataOneIndex, int _dataTwoIndex )
	{
		// Swaps two array slots and makes their occupants trade formation anchor and position
		// state. Slot two's values are saved first because slot two is written before slot one's
		// old occupant gets them.
		rotationChangeData.charaTemp				= charaList[ _teamNo ].charas[ _dataOneIndex ];
		rotationChangeData.formationAnchor			= charaList[ _teamNo ].charas[ _dataTwoIndex ].GetFormationAnchor();
		rotationChangeData.positionState			= charaList[ _teamNo ].charas[ _dataTwoIndex ].GetPositionState();
		rotationChangeData.positionType				= charaList[ _teamNo ].charas[ _dataTwoIndex ].GetPositionType();
		//入れ替え元へ
		charaList[ _teamNo ].charas[ _dataTwoIndex ].SetFormationAnchor( charaList[ _teamNo ].charas[ _dataOneIndex ].GetFormationAnchor() );
		charaList[ _teamNo ].charas[ _dataTwoIndex ].SetPositionState( charaList[ _teamNo ].charas[ _dataOneIndex ].GetPositionState() );
		// A libero keeps its LIBERO type, and a character arriving from the bench index keeps its
		// type. Anyone else takes the destination slot index as its type.
		if ( !charaList[ _teamNo ].charas[ _dataTwoIndex ].CheckPositionType( GameDataParams.PositionType.LIBERO ) && _dataOneIndex != 6 )
		{
			charaList[ _teamNo ].charas[ _dataTwoIndex ].SetPositionType( (GameDataParams.PositionType)_dataOneIndex );
		}
		charaList[ _teamNo ].charas[ _dataOneIndex ]	= charaList[ _teamNo ].charas[ _dataTwoIndex ];

		//入れ替え先のデータを入れ替え元へ
		rotationChangeData.charaTemp.SetFormationAnchor( rotationChangeData.formationAnchor );
		rotationChangeData.charaTemp.SetPositionState( rotationChangeData.positionState );
		if ( !rotationChangeData.charaTemp.CheckPositionType( GameDataParams.PositionType.LIBERO ) && _dataTwoIndex != 6 )
		{
			rotationChangeData.charaTemp.SetPositionType( (GameDataParams.PositionType)_dataTwoIndex );
		}
		charaList[ _teamNo ].charas[ _dataTwoIndex ]	= rotationChangeData.charaTemp;
	}

	/********************
	 * 更新
	 * 状態別に更新処理を行う
	 ********************/
	public void		UpdateMethod()
	{
		// The drop-prediction marker is updated only during play with a free ball. It is hidden in
		// every other case.
		if ( CAC.MGM.CheckInPlay() && CAC.BM.CheckBallState( BallManager.BallState.FREE ) )
		{
			CAC.BM.UpdateDropPrediPos();
			CAC.BM.ShowDropPrediPos( CAC.FM.CheckOnDesk( CAC.BM.GetBallDropPrediPosGround(), 0 ) );
		}
		else
		{
			CAC.BM.ShowDropPrediPos( false );
		}

		//探索状態更新
		metaAi.UpdateMethod();
		//落下予測地点からボールを持つチームを判定
		if ( CAC.BM.GetBallDropPrediPos().z > CAC.FM.GetFieldData().GetCenterPos().z )
		{
			if ( BallControllTeam == 0 )
			{
				CAC.BM.ResetBallControlTime();
			}
			BallControllTeam = 1;
		}
		else
		{
			if ( BallControllTeam == 1 )
			{
				CAC.BM.ResetBallControlTime();
			}
			BallControllTeam = 0;
		}
		// Until someone has hit the ball, the touch counter and antenna check are left alone.
		if ( CAC.Ball.GetLastHitChara() == null )
		{
		}
		else 
		//ボールを持つチームを確認
		if ( CAC.BM.GetBallPos( true ).z > CAC.FM.GetFieldData().GetCenterPos().z )
		{
			//触れた回数をリセット
			if ( CAC.Ball.GetLastHitChara().TeamNo == 0 )
			{
				// The ball is on team 1's half but team 0 hit it last, so it has crossed the net.
				// Team 1's touch count restarts at 0 and its pass display at 3.
				ballTouchCnt		= 0;
				CAC.GUM.SetLimitPassCnt( BallControllTeam, BALL_TOUCH_LIMIT );
			}
			//場外判定
			if ( checkOutOfBoundsCnt == 0 )
			{
				//アンテナの内側にいるかを判定
				if ( CAC.FM.CheckAntennaInsideArea( CAC.BM.GetBallPos( false ) ) )
				{
					// checkOutOfBoundsCnt acts as a one-shot latch for each net crossing. While it
					// holds 0 and the ball is on team 1's half, the antenna result is recorded
					// once and the latch moves to 1. The check then waits for the ball to come
					// back to team 0's half.
					CAC.Ball.IsPassingOutAntenna = false;
				}
				else
				{
					CAC.Ball.IsPassingOutAntenna = true;
				}
				//Enemyが触っている判定を確認
				checkOutOfBoundsCnt		= 1;
			}
		}
		else
		{
			//触れた回数をリセット
			if ( CAC.Ball.GetLastHitChara().TeamNo == 1 )
			{
				// Mirror case: the ball is on team 0's half and was last hit by team 1, so team
				// 0's count restarts.
				ballTouchCnt		= 0;
				CAC.GUM.SetLimitPassCnt( BallControllTeam, BALL_TOUCH_LIMIT );
			}
			//場外判定
			if ( checkOutOfBoundsCnt == 1 )
			{
				//アンテナの内側にいるかを判定
				if ( CAC.FM.CheckAntennaInsideArea( CAC.BM.GetBallPos( false ) ) )
				{
					// Same latch in the other direction: recorded once when it holds 1, then set
					// back to 0.
					CAC.Ball.IsPassingOutAntenna = false;
				}
				else
				{
					CAC.Ball.IsPassingOutAntenna = true;
				}
				//Enemyが触っている判定を確認
				checkOutOfBoundsCnt		= 0;
			}
		}

		// Every pass circle is hidden at the start of each frame. PlayerOperation shows the
		// relevant one again later in the same frame through ChangePassCircle.
		ShowPassCircle( false );

		for (int teamNo = 0; teamNo < charaList.Length; teamNo++)
		{
			SetControllerBtnText( teamNo );
			//プレイヤーを司令塔へ切り替え
			if ( CAC.BM.CheckBallState( BallManager.BallState.FREE ) )
			{
				// While the ball is free, the owning team controls whoever SearchCharaHandleBall
				// picks near the predicted ground point, excluding the last hitter. The other team
				// controls its nearest non-back-zone blocker. ChangeControlChara ignores null or
				// an unchanged pick.
				if ( teamNo == BallControllTeam )
				{
					ChangeControlChara( teamNo, SearchCharaHandleBall(
						teamNo,
						CAC.BM.GetBallDropPrediPosGround(),
						CAC.Ball.GetLastHitChara() ) );
				}
				else
				{
					ChangeControlChara( teamNo, SearchBlockChara( teamNo ) );
				}
			}
			//カーソルの回転を行う
			if ( isPlayer[ teamNo ] && controlChara[ teamNo ] != null )
			{
				// The cursor of a human team follows the controlled character's facing before any
				// aiming direction is applied.
				UpdateCursorDir( controlChara[ teamNo ].transform.forward, teamNo );
			}
			for (int charaNo = 0; charaNo < charaList[teamNo].charas.Length; charaNo++)
			{
				//キャラクターデータを渡し、更新を行う
				if ( CAC.MGM.IsStopChara() )
				{
					// While characters are stopped, they only receive gravity: no AI and no player
					// input.
					charaList[ teamNo ].charas[ charaNo ].AddGravity( 1f );
				}
				else
				{
					// Called once per character: 14 times per frame across two teams of seven.
					// metaAi's restricted-area data is refreshed at the same rate.
					cpuAi.UpdateAutoAction( teamNo,	charaNo );
					//範囲判定を更新する
					metaAi.UpdateRestrictedAreaData();
					// Only the controlled character of a human team reads input, and only when no
					// automatic action is running. Every other character runs its AI.
					if (	!CAC.MGM.IsAutoAction() &&
							isPlayer[ teamNo ] &&
							controlChara[ teamNo ] == charaList[ teamNo ].charas[ charaNo ] )
					{
						PlayerOperation( charaList[ teamNo ].charas[ charaNo ], teamNo );
						isPlayerAutoControl[ teamNo ] = false;
					}
					else
					{
						isPlayerAutoControl[ teamNo ] = true;
						//キャラクターのAIを更新
						charaList[ teamNo ].charas[ charaNo ].AiAction();
					}
				}
				//キャラクターの更新
				charaList[ teamNo ].charas[ charaNo ].UpdateMethod();
			}
		}
		//カーソル更新
		for ( int no = 0; no < cursor.Length; no++ )
		{
			// The bool cast uses UnityEngine.Object's conversion, which is false for null or
			// destroyed objects.
			if ( ( bool )controlChara[ no ] )
			{
				cursor[ no ].SetArrowPos( true );
				cursor[ no ].ShowCircle( true );	cursor[ no ].ShowCircleAlpha( true );
			}
			//カーソル更新
			cursor[ no ].UpdateMethod();
		}
		for ( int no = 0; no < passCircle.Length; no++ )
		{
			//パス先サークル更新
			passCircle[ no ].UpdateMethod();
		}

		//キャラ切り替え時間を減算
		for ( int no = 0; no < controlChangeInterval.Length; no++ )
		{
			// Counts down by frame time with no clamp, so the value goes negative after the 1
			// second that ChangeCursor sets.
			controlChangeInterval[ no ] = controlChangeInterval[ no ] - Time.deltaTime;
		}
		
		//キャラ名ポップアップの更新
		SingletonCustom<CharacterNameManager>.Instance.UpdateNameObj();
	}

	//プレイヤー制御キャラ変更
	public	void	ChangeCursor( CharacterScript _chara )
	{
		// Restarts the 1 second control-change interval for that team and points its cursor at the
		// character.
		controlChangeInterval[ _chara.TeamNo ] = 1f;
		cursor[ _chara.TeamNo ].SetCharacter( _chara );
	}
	//カーソル表示
	public	void	ShowCursor( bool _show )
	{
		for (int i = 0; i < cursor.Length; i++)
		{
			// A cursor is only ever shown for a human-controlled team, whatever _show requests.
			cursor[ i ].Show( _show && isPlayer[ i ] );
		}
	}
	//パス先サークルキャラ
	public	void	ChangePassCircle( CharacterScript _chara, int _teamNo )
	{
		passCircle[ _teamNo ].SetCharacter( _chara );
		// The circle is visible only when there is a target character.
		ShowPassCircle( _chara != null, _teamNo );
	}
	//カーソルを回転させる
	public	void	UpdateCursorDir( Vector3 _dirVec, int _teamNo )
	{
		// Flattened to the ground plane so the cursor rotates only around the vertical axis.
		_dirVec.y				= 0f;
		cursor[ _teamNo ].SetCursorDir( _dirVec );
	}
	//パス先カーソル表示
	public	void	ShowPassCircle( bool _show, int _teamNo = -1 )
	{
		// -1 means every team's circle; any other value is a single team index.
		if ( _teamNo == -1 )
		{
			for ( int i = 0; i < passCircle.Length; i++ )
			{
				passCircle[ i ].gameObject.SetActive( _show );
			}
		}
		else
		{
			passCircle[ _teamNo ].gameObject.SetActive( _show );
		}
	}

	//ボールを持つキャラの状態をリセットする
	public	void		ResetHaveBallChara()
	{
		// Clears both the current and the previous holder. HaveBallCharaBallRelease keeps the
		// released holder as previous instead.
		if ( haveBallChara != null )
		{
			cursor[ haveBallChara.TeamNo ].ResetGauge();
		}
		haveBallCharaPrev			= null;
		haveBallChara				= null;
	}

	//ボールを持つキャラの状態をリセットする
	public	void		HaveBallCharaBallRelease()
	{
		if ( haveBallChara != null )
		{
			cursor[ haveBallChara.TeamNo ].ResetGauge();
			haveBallCharaPrev		= haveBallChara;
		}
		haveBallChara				= null;
	}

	//操作キャラを切り替える
	public	void		ChangeControlChara( int _teamNo, CharacterScript _chara = null )
	{
		// Null is ignored. The same character returns early, so the gauge and timers are not reset
		// on every frame that UpdateMethod re-picks it.
		if ( _chara )
		{
			if ( controlChara[ _teamNo ] != null && _chara == controlChara[ _teamNo ] ) { return; }
			controlChara[ _teamNo ]			= _chara;
			cursor[ _teamNo ].ResetGauge();
			ChangeCursor( controlChara[_teamNo] );
			//タッチされたキャラの入力受付時間を短くする
			if ( CAC.Ball.GetLastHitChara() != null )
			{
				//切り替え後入力反映時間短縮
				controlChara[ _teamNo ].ResetControlInterval( 0.1f );
			}

			//タッチされたキャラの移動禁止時間を付ける
			if ( CAC.Ball.GetLastHitChara() != null )
			{
				// In manual mode, movement is blocked for 0.5 seconds after a switch. In assisted
				// mode, -1 is passed only when the other team hit last; a same-team switch leaves
				// the move interval unchanged.
				if ( IsOptionalControl )
				{
					//切り替え後移動禁止時間
					controlChara[ _teamNo ].ResetMoveInterval( 0.5f );
				}
				else if ( CAC.Ball.GetLastHitChara().TeamNo != _teamNo )
				{
					//切り替え後移動禁止時間
					controlChara[ _teamNo ].ResetMoveInterval( -1f );
				}
			}
		}
	}

	//ゲーム開始
	public	void	GameStart()
	{
		Debug.Log("試合開始");
		// All twelve court characters go to STANDARD, the ball becomes free, and play is marked as
		// running.
		ChangeActionStateAllChara( CharacterScript.ActionState.STANDARD, -1 );
		CAC.BM.SetBallState( BallManager.BallState.FREE );
		CAC.MGM.ChangeStateInPlay( true );
	}

	//全員の状態を変更する
	public	void	ChangeActionStateAllChara( CharacterScript.ActionState _state, int _teamNo = -1 )
	{
		// With a team number, all seven characters of that team, bench included, are changed. With
		// -1, only slots 0 to 5 of both teams are changed.
		if ( _teamNo != -1 )
		{
			for (int charaNo = 0; charaNo < charaList[ _teamNo ].charas.Length; charaNo++)
			{
				charaList[ _teamNo ].charas[ charaNo ].SetActionState( _state );
			}
			return;
		}
		for (int teamNo = 0; teamNo < charaList.Length; teamNo++)
		{
			for (int charaNo = 0; charaNo < 6; charaNo++)
			{
				charaList[ teamNo ].charas[ charaNo ].SetActionState( _state );
			}
		}
	}

	//プレイヤー操作キャラ
	private	void	PlayerOperation( CharacterScript _chara, int _teamNo )
	{
		// The cursor gauge fills with tap time over GAUGE_MAX_NEED_TIME and is capped at 1.
		// Holding for 0.5 seconds gives 0.5, and holding for 2 seconds still gives 1. The rest of
		// the method branches on the character's action state.
		if ( CAC.CM.GetTapTime( _teamNo ) > 0f )
		{
			cursor[ _teamNo ].SetGauge( Mathf.Min( CAC.CM.GetTapTime( _teamNo ) / GAUGE_MAX_NEED_TIME, 1f ) );
		}
		else
		{
			cursor[ _teamNo ].ResetGauge();
		}
		//サーブ
		if ( _chara.CheckActionState( CharacterScript.ActionState.SERVE_WAIT ) )
		{
			//制限時間が終わった場合勝手に投げる
			if ( CAC.GUM.IsTimeLimitFinish( _teamNo ) )
			{
				// When the serve time limit runs out, the serve toss starts by itself with a gauge
				// of 0.
				ServeToss( _chara, 0f );
			}
			//停止以外判定
			else if ( CAC.CM.IsMove( _teamNo ) )
			{
				CharaMove( _teamNo );
			}
			//カーソルの回転
			UpdateCursorDir( _chara.transform.forward, _teamNo );
			//トスをする判定
			if ( CAC.CM.IsTap( _teamNo ) )
			{
				//サーブトスの開始
				ServeToss( _chara, cursor[ _teamNo ].GetGaugeValue() );
				// Tap data is cleared so the same tap is not read again on the next frame.
				CAC.CM.ResetTapData( _teamNo );
			}
		}
		//トス
		else if (	_chara.CheckActionState( CharacterScript.ActionState.TOSS ) ||
					_chara.CheckActionState( CharacterScript.ActionState.DIVING_TOSS ) )
		{
			//トスすべきキャラ取得
			CharacterScript		charaData	= SearchCharaHandleBall( _teamNo, CAC.BM.GetTossTargetPos( _chara, CAC.CM.GetMoveDir( _teamNo ) * CAC.CM.GetMoveLength( _teamNo ) ), _chara );
			//サークル表示
			if ( charaData != null  )
			{
				// The target comes from stick direction times stick length. The circle and cursor
				// mark the character that toss would reach.
				ChangePassCircle( charaData, _teamNo );
				UpdateCursorDir( ( charaData.GetPos() - _chara.GetPos() ).normalized, _teamNo );
			}
		}
		//スパイク
		else if ( _chara.CheckActionState( CharacterScript.ActionState.SPIKE ) ||
				  _chara.CheckActionState( CharacterScript.ActionState.DIVING_ATTACK ) )
		{
			// The spike target uses the current gauge and stick input, and the cursor points from
			// the character toward it.
			Vector3			tarPos			= CAC.BM.CalcSpikeTargetPos(
				_chara,
				cursor[ _teamNo ].GetGaugeValue(),
				CAC.CM.GetMoveDir( _teamNo ) * CAC.CM.GetMoveLength( _teamNo ) );
			UpdateCursorDir( ( tarPos - _chara.GetPos() ).normalized, _teamNo );
		}
		//通常
		else if ( _chara.CheckActionState( CharacterScript.ActionState.STANDARD ) )
		{
			//移動
			if ( CAC.MGM.CheckInPlay() && IsOptionalControl )
			{
				//タッチされたキャラが操作キャラと違うチーム、制限時間が終わっていた場合、移動判定
				if (	CAC.Ball.GetLastHitChara() == null ||
						CAC.Ball.GetLastHitChara().TeamNo != _teamNo ||
						controlChara[ _teamNo ].GetMoveInterval() <= 0f )
				{
					//停止以外判定
					if ( CAC.CM.IsMove( _teamNo ) )
					{
						// Manual movement is allowed only when nobody has hit the ball, the other
						// team hit it last, or the controlled character's move interval has
						// expired.
						CharaMove( _teamNo );
					}
				}
			}
			
			if ( CAC.MGM.CheckInPlay() )
			{
				//自分のチーム
				if ( !CAC.Ball.IsServeBall || BallControllTeam == _teamNo )
				{
					// This team owns the ball. A team that is not serving still acts while the
					// serve ball is in flight.
					if ( BallControllTeam == _teamNo )
					{
						if ( !IsOptionalControl )
						{
							// In assisted mode the character walks to the predicted drop point by
							// itself.
							if ( _chara.CheckMoveBallDropPorediPos() )
							{
								_chara.MoveBallDropPorediPos();
							}
						}
						//トスすべきキャラ取得
						CharacterScript		charaData	= SearchCharaHandleBall(
							_teamNo,
							CAC.BM.GetTossTargetPos( _chara, CAC.CM.GetMoveDir( _teamNo ) * CAC.CM.GetMoveLength( _teamNo ) ),
							_chara );
						//サークル表示
						if ( !CheckLastTouch() )
						{
							// No pass circle is shown on the last touch, because that touch can
							// only be an attack.
							ChangePassCircle( charaData, _teamNo );
						}

						// Set in both attack branches so that the cursor aims at the spike target
						// instead of at a teammate.
						bool		isCarsorSet				= false;
						//最後のタッチだったらアタック
						if ( CheckLastTouch() )
						{
							isCarsorSet						= true;
							// With BALL_TOUCH_LIMIT at 3, CheckLastTouch is true once two touches
							// have been made. A dive attack takes over from a standing attack when
							// the character allows it.
							if ( CAC.CM.IsTap( _teamNo ) && _chara.GetControlInterval() <= 0f )
							{
								if ( _chara.CheckDivingAttack() )
								{
									_chara.DivingAttack( cursor[ _teamNo ].GetGaugeValue() );
								}
								else
								{
									_chara.AttackAction( cursor[ _teamNo ].GetGaugeValue(), false );
								}
								CAC.CM.ResetTapData( _teamNo );
							}
						}
						//ネットより下ならトス 
						else if ( !CAC.BM.CheckBallUpperNet() || _chara.CheckPositionType( GameDataParams.PositionType.LIBERO ) || CAC.Ball.IsServeBall)
						{
							// A toss happens when the ball is below the net, the character is a
							// libero, or the ball is still the serve. It needs a last hitter, and
							// either that hitter is on the other team or the control interval has
							// run out.
							if ( CAC.CM.IsTap( _teamNo ) )
							{
								if ( CAC.Ball.GetLastHitChara() != null && ( CAC.Ball.GetLastHitChara().TeamNo != _teamNo || _chara.GetControlInterval() <= 0f ) )
								{
									_chara.TossAction( cursor[ _teamNo ].GetGaugeValue() );
									CAC.CM.ResetTapData( _teamNo );
								}
							}
						}
						//アタック
						else
						{
							// Ball above the net on an earlier touch: a tap attacks.
							isCarsorSet						= true;
							if ( CAC.CM.IsTap( _teamNo ) && _chara.GetControlInterval() <= 0f )
							{
								_chara.AttackAction( cursor[ _teamNo ].GetGaugeValue(), false );
								CAC.CM.ResetTapData( _teamNo );
							}
						}
						//カーソルの回転
						if ( isCarsorSet )
						{
							// Cursor direction priority: the attack target, then the pass-target
							// character, then the character's own facing.
							Vector3			tarPos			= CAC.BM.CalcSpikeTargetPos(
								_chara,
								cursor[ _teamNo ].GetGaugeValue(),
								CAC.CM.GetMoveDir( _teamNo ) * CAC.CM.GetMoveLength( _teamNo ) );
							UpdateCursorDir( ( tarPos - _chara.GetPos() ).normalized, _teamNo );
						}
						else if ( charaData != null )
						{
							UpdateCursorDir( ( charaData.GetPos() - _chara.GetPos() ).normalized, _teamNo );
						}
						else
						{
							UpdateCursorDir( _chara.transform.forward, _teamNo );
						}
					}
					//敵チーム
					else
					{
						//移動
						Vector3			pos		= CAC.CM.GetMoveDir( _teamNo ) * CAC.CM.GetMoveLength( _teamNo );
						// Defending team: the cursor follows the stick, but z is forced to the
						// sign of the character's forward z. With stick z -0.8 and forward z 1, z
						// becomes 0.8, so the cursor never points behind the character.
						pos.y					= 0f;
						pos.z					= Mathf.Abs( pos.z ) * _chara.transform.forward.z;
						UpdateCursorDir( pos, _teamNo );
						//パスブロック状態へ変更
						if ( !IsOptionalControl )
						{
							// In assisted mode the character moves to its blocking position by
							// itself.
							_chara.MoveBlockingPos();
						}
						//ブロック
						if ( CAC.CM.IsTap( _teamNo ) )
						{
							// A tap makes a block jump with the current gauge.
							_chara.JumpAction( cursor[ _teamNo ].GetGaugeValue() );
							CAC.CM.ResetTapData( _teamNo );
						}
					}
				}
			}
		}
		//ジャンプ
		else if ( _chara.CheckActionState( CharacterScript.ActionState.JUMP ) )
		{
			//移動
			Vector3			pos		= CAC.CM.GetMoveDir( _teamNo ) * CAC.CM.GetMoveLength( _teamNo );
			// While jumping, the cursor keeps following the stick with the same flattening and
			// forward-facing rule as above.
			pos.y					= 0f;
			pos.z					= Mathf.Abs( pos.z ) * _chara.transform.forward.z;
			UpdateCursorDir( pos, _teamNo );
		}
	}

	//押した時のテキストをコントローラーに設定
	private	void	SetControllerBtnText( int _teamNo )
	{
		// The button text is reset first and switched to its alternate only when all of these
		// hold: in play, the controlled character is STANDARD and holds the ball, the gauge is at
		// least SHOOT_BORDER_POWER, and the character stands outside its own team's area. Outside
		// play the check short-circuits, so a null controlled character is tolerated there.
		CAC.CM.SetBtnText( _teamNo );
		if (	CAC.MGM.CheckInPlay() &&
				controlChara[ _teamNo ].CheckActionState( CharacterScript.ActionState.STANDARD ) &&
				controlChara[ _teamNo ] == haveBallChara &&
				cursor[ _teamNo ].GetGaugeValue() >= CharacterScript.SHOOT_BORDER_POWER )
		{
			//敵陣内判定
			if ( !CAC.FM.CheckPosWhichTeamArea( controlChara[ _teamNo ].GetPos(), controlChara[ _teamNo ].TeamNo ) )
			{
				CAC.CM.SetBtnText( _teamNo, false );
			}
		}
	}

	//完全な移動停止(ボールが無い時)
	public	void	CharacterStop()
	{
		// Only court slots are stopped; the bench character is skipped.
		for (int teamNo = 0; teamNo < charaList.Length; teamNo++)
		{
			for (int charaNo = 0; charaNo < 6; charaNo++)
			{
				//停止する
				charaList[teamNo].charas[charaNo].RigidStop();
			}
		}
	}

	//キャラクターを指定の場所へ移動させる
	private	void	CharaMove( int _no )
	{
		// Moves the team's controlled character by the stick direction and length.
		controlChara[ _no ].Move( CAC.CM.GetMoveDir( _no ), CAC.CM.GetMoveLength( _no ) );
	}

	//ボールの親子付け(親)を変える
	public	void	CatchBall( CharacterScript _chara )
	{
		// The holder is set first, which also switches control to the catcher, and then the ball
		// manager attaches the ball.
		SetHaveBallChara( _chara );
		CAC.BM.Catch( _chara );
	}

	//ボールを持つキャラをセット
	public	void		SetHaveBallChara( CharacterScript _chara )
	{
		//ボールを持っていたキャラを退避
		if ( haveBallChara != null )
		{
			// The previous holder is updated only when there was a current one. _chara must be
			// non-null, because its TeamNo is read right after.
			haveBallCharaPrev		= haveBallChara;
		}
		//ボールを持つキャラの設定
		haveBallChara				= _chara;
		//自動的に操作キャラ切り替え
		ChangeControlChara( haveBallChara.TeamNo, _chara );
	}

	//サーブトスモーション開始
	public	void	ServeToss( CharacterScript _actionChara, float _gaugeValue )
	{
		// Ends the serve timer and turns on auto action, which makes UpdateMethod skip
		// PlayerOperation until ServeShot turns it off again. CharacterCursor.CheckToss on the
		// gauge chooses a standing serve with a zero direction or a jump serve along the
		// character's facing. The holder is then released into the previous-holder slot and metaAi
		// data is refreshed.
		CAC.GUM.FinishTimeLimit( _actionChara.TeamNo );
		CAC.MGM.SetAutoAction( true );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.THROW );

		//トス判定ならスタンディングサーブ使用
		if ( CharacterCursor.CheckToss( _gaugeValue ) )
		{
			_actionChara.StandServe( _gaugeValue );
			CAC.BM.ServeToss( _actionChara, CalcManager.mVector3Zero, _gaugeValue, true );
		}
		//ジャンプサーブ使用
		else
		{
			_actionChara.JumpServe( _gaugeValue );
			CAC.BM.ServeToss( _actionChara, _actionChara.transform.forward, _gaugeValue, false );
		}

		HaveBallCharaBallRelease();
		metaAi.UpdateData();
	}

	//サーブ
	public	void	ServeShot( CharacterScript _actionChara, float _gaugeValue, Vector3 _dir, bool _isStand )
	{
		//ボール高さ調整
		CAC.Ball.transform.SetPositionY( _actionChara.GetPos().y + _actionChara.GetCharaHeight() + 0.5f );
		// The ball is first lifted to 0.5 above the server's height. Auto action is then turned
		// off, which returns player control.
		CAC.MGM.SetAutoAction( false );
		if ( _isStand )
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.STAND_SERVE );
			CAC.BM.StandServe( _actionChara, _dir );
		}
		else
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.SPIKE );
			CAC.BM.JumpServe( _actionChara, _gaugeValue, _dir );
		}
		//ボールを持つチームを更新
		BallControllTeam			= 1 - BallControllTeam;
		//ボールを持っていたキャラをリセット
		ResetHaveBallChara();
		//ボールの状態を変える
		CAC.BM.SetBallState( BallManager.BallState.FREE );
		// After the serve hit, ownership flips to the receiving team, the holder is cleared, the
		// ball becomes free, and the in-play state is switched.
		CAC.MGM.ChangeStateInPlay( false );


		//ボールまでの距離を算出
		metaAi.CalcDistanceFromBallDropPrediPos();
	}
	//トス
	public	void	Toss( CharacterScript _actionChara, float _gaugeValue, Vector3 _dir, bool _isOver )
	{
		// The receive sound plays when the ball came from the other team; otherwise the toss sound
		// plays. The ball must have a last hitter.
		if ( CAC.Ball.GetLastHitChara().TeamNo != _actionChara.TeamNo )
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.RECEIVE );
		}
		else
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.TOSS );
		}
		// A touch after a teammate is always passed to the ball manager as overhand, whatever
		// _isOver says.
		CAC.BM.Toss( _actionChara, _gaugeValue, _dir, ( _isOver || CAC.Ball.GetLastHitChara().TeamNo == _actionChara.TeamNo ) );
		//ボールまでの距離を算出
		metaAi.CalcDistanceFromBallDropPrediPos();
	}
	//スパイク
	public	void	Spike( CharacterScript _actionChara, float _gaugeValue, Vector3 _dir, bool _miss )
	{
		// Plays the spike sound, launches the ball through the ball manager, then refreshes
		// metaAi's drop-point distances.
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.SPIKE );
		CAC.BM.Spike( _actionChara, _gaugeValue, _dir );
		//ボールまでの距離を算出
		metaAi.CalcDistanceFromBallDropPrediPos();
	}
	//アタック
	public	void	Attack( CharacterScript _actionChara, float _gaugeValue, Vector3 _dir, bool _miss )
	{
		// Plays the TOSS sound, hands the attack to the ball manager, then refreshes metaAi's
		// drop-point distances.
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.TOSS );
		CAC.BM.Attack( _actionChara, _gaugeValue, _dir );
		//ボールまでの距離を算出
		metaAi.CalcDistanceFromBallDropPrediPos();
	}
	//ブロック
	public	void	Block( CharacterScript _actionChara, float _gaugeValue, Vector3 _dir, bool _nice, bool _miss )
	{
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHARA_HIT );
		CAC.BM.Block( _actionChara, _gaugeValue, _dir, _nice, _miss );
		//ボールまでの距離を算出
		metaAi.CalcDistanceFromBallDropPrediPos();
	}

	//トスミス
	public	void	MissTouch( CharacterScript _actionChara, bool _charaAir )
	{
		// An airborne miss leaves the ball alone. The tap data is cleared in both cases.
		if ( _charaAir )
		{
		}
		else
		{
			CAC.BM.MissTouch( _actionChara );
		}
		//ボールまでの距離を算出
		metaAi.CalcDistanceFromBallDropPrediPos();

		CAC.CM.ResetTapData( _actionChara.TeamNo );
	}


	//スーパーショットゲージを初期化
	public	void	ResetSuperGauge( int _no = -1 )
	{
		// -1 resets every gauge; any other value resets one team's gauge.
		if ( _no == -1 )
		{
			for(int cnt=0 ; cnt < SuperGaugeList.Length ; cnt++ )
			{
				SuperGaugeList[ cnt ].ResetGauge();
			}
		}
		else
		{
			SuperGaugeList[ _no ].ResetGauge();
		}
		// isMax stays true only when no gauge is full. In that case the max-gauge sound is
		// stopped.
		bool	isMax		= true;
		for(int cnt=0 ; cnt < SuperGaugeList.Length ; cnt++ )
		{
			if (SuperGaugeList[ cnt ].IsGaugeMax())
			{
				isMax				= false;
				break;
			}
		}
		if (isMax)
		{
			SingletonCustom<AudioManager>.Instance.SeStop( AudioManager.SE_INDEX.MAX_GAUGE );
		}
	}

	//スーパーショットゲージを加算する
	public	void	AddSuperGauge( int _no, float _value, bool _setting = false )
	{
		// Adds _value to one team's super gauge; _setting is passed through to AddGauge unchanged.
		SuperGaugeList[ _no ].AddGauge( _value, _setting );
	}

	//スーパーショットが使えるかを返す
	public	bool	IsSuperGaugeMax(int _no)
	{
		return SuperGaugeList[_no].IsGaugeMax();
	}

	//スーパーショットが使用できるかを返す
	public	bool	IsUseSuperShot( int _no )
	{
		return SuperGaugeList[ _no ].IsUseSuperShot;
	}

	//スーパーショット発動待機開始
	public	void	SuperShotReady( int _teamNo )
	{
	}
	//スーパーショット発動待機キャンセル
	public	void	SuperShotCancel( int _teamNo )
	{
	}


	//操作キャラ変更
	public	void	SetControlChara( CharacterScript _chara )
	{
		// Sets control directly, without the cursor, gauge and timer updates that
		// ChangeControlChara performs.
		controlChara[ _chara.TeamNo ]	= _chara;
	}

	//落下予測地点に近く、一番前にいるキャラ
	public	CharacterScript		SearchCharaHandleBall( int _teamNo, Vector3 _pos, CharacterScript _lastTouchChara )
	{
		// Chooses from court slots 0 to 5. It skips the last toucher, hidden characters and frozen
		// characters, and applies a zone rule based on where _pos lies. Among the rest it takes
		// the smallest x gap between _pos and the formation position. With _pos.x = 2 and
		// formation x values 1, -3 and 4, the gaps are 1, 5 and 2, so the first wins. Ties keep
		// the lower slot, and any gap of 100 or more is never chosen.
		int			candidateIndex		= -1;
		float		length;
		//自コートの最大??m以外で近いやつを採用する
		float		length2				= 100f;
		CharacterScript			chara;

		//判定エリア
		bool		isFrontSide			= CAC.FM.CheckInFrontZone( CAC.FM.ConvertLocalPos( _pos, _teamNo ), _teamNo );
		
		for (int no = 0; no < 6; no++)
		{
			chara						= charaList[ _teamNo ].charas[ no ];

			//さっき触ったキャラならスルー
			if ( chara == _lastTouchChara ) { continue; }

			//見えていないならスルー
			if ( !chara.IsShow() ) { continue; }
			//気絶判定
			if ( chara.CheckActionState( CharacterScript.ActionState.FREEZE ) ) { continue; }
			//自チームの前後判定
			if ( isFrontSide )
			{
				// Target in the front zone: a back-zone character is skipped when the target lies
				// past it in local z, or when its own team touched last.
				if (	chara.CheckPositionState( CharacterScript.PositionState.BACK_ZONE ) &&
						( CAC.FM.ConvertLocalPos( _pos, chara.TeamNo ).z > chara.GetPos( true ).z || ( _lastTouchChara != null && _lastTouchChara.TeamNo == _teamNo ) ) )
				{ continue; }
			}
			else if ( chara.CheckPositionState( CharacterScript.PositionState.FRONT_ZONE ) )
			{
				// Target in the back zone: a front-zone character is skipped when the target lies
				// behind it in local z, or when its own team touched last.
				if (	chara.CheckPositionState( CharacterScript.PositionState.FRONT_ZONE ) &&
						( CAC.FM.ConvertLocalPos( _pos, chara.TeamNo ).z < chara.GetPos( true ).z || ( _lastTouchChara != null && _lastTouchChara.TeamNo == _teamNo ) ) )
				{ continue; }
			}

			//現在距離を測る
			length						= Mathf.Abs( _pos.x - chara.GetFormationPos( true ).x );
			//最短距離を見つける
			if ( length < length2 )
			{
				length2					= length;
				candidateIndex			= no;
			}
		}
		//候補がいない場合は指定位置最近キャラを取得
		if ( candidateIndex == -1 )
		{
			// Fallback that drops the zone and freeze rules; it still skips the last toucher and
			// hidden characters. Null is returned only if even this finds nobody.
			length2						= 100f;
			for (int no = 0; no < 6; no++)
			{
				chara					= charaList[ _teamNo ].charas[ no ];
				//さっき触ったキャラならスルー
				if ( chara == _lastTouchChara ) { continue; }
				//見えていないならスルー
				if ( !chara.IsShow() ) { continue; }
				//現在距離を測る
				length					= Mathf.Abs( _pos.x - chara.GetFormationPos( true ).x );
				//最短距離を見つける
				if ( length < length2 )
				{
					length2				= length;
					candidateIndex		= no;
				}
			}
		}

		//キャラ番号から情報を返す
		if ( candidateIndex == -1 )
		{
			return null;
		}
		else
		{
			return charaList[ _teamNo ].charas[ candidateIndex ];
		}
	}

	//落下予測地点に近く、一番前にいるキャラ
	public	CharacterScript		SearchBlockChara( int _teamNo )
	{
		// Picks the visible, non-back-zone court character whose formation x is nearest to the
		// ball's predicted airborne drop point. Returns null if none is within 100.
		int			candidateIndex		= -1;
		float		length;
		//自コートの最大??m以外で近いやつを採用する
		float		length2				= 100f;
		CharacterScript			chara;
		
		//判定エリア
		for (int no = 0; no < 6; no++)
		{
			chara						= charaList[ _teamNo ].charas[ no ];
			//後衛はスルー
			if ( chara.CheckPositionState( CharacterScript.PositionState.BACK_ZONE ) ) { continue; }
			//見えていないならスルー
			if ( !chara.IsShow() ) { continue; }

			//現在距離を測る
			length						= Mathf.Abs( CAC.BM.GetBallDropPrediPosAir().x - chara.GetFormationPos( true ).x );
			//最短距離を見つける
			if ( length < length2 )
			{
				length2					= length;
				candidateIndex			= no;
			}
		}
		//キャラ番号から情報を返す
		if ( candidateIndex != -1 )
		{
			return charaList[ _teamNo ].charas[ candidateIndex ];
		}
		return null;
	}

	//落下予測地点に近い順のキャラ
	public	CharacterScript		SearchNearestBallDropPrediPos( int _teamNo, int _order = 0 )
	{
		// Returns the character at rank _order in metaAi's drop-point distance order. Since order
		// simply counts up with the loop, the result is rank _order for values 0 to 5, rank 0 for
		// negative values, and null for 6 or more.
		int			candidateIndex		= -1;
		int			order				= 0;
		for (int no = 0; no < 6; no++)
		{
			int		distanceNo			= metaAi.GetDistanceFromBallDropPrediPosOrder( _teamNo, no );
			if ( order >= _order )
			{
				candidateIndex			= distanceNo;
				break;
			}
			order						= order + 1;
		}
		//キャラ番号から情報を返す
		if ( candidateIndex != -1 )
		{
			return charaList[ _teamNo ].charas[ candidateIndex ];
		}
		return null;
	}
	//落下予測地点に近い順のキャラ
	public	CharacterScript		SearchReceiveCharacter( int _teamNo, int _order = 0 )
	{
		// Same ranking, but the last hitter is skipped without using up a rank. With order slots
		// [3, 1, 4, ...] and slot 3 as last hitter, _order 0 returns slot 1.
		int			candidateIndex		= -1;
		int			order				= 0;
		for (int no = 0; no < 6; no++)
		{
			int		distanceNo			= metaAi.GetDistanceFromBallDropPrediPosOrder( _teamNo, no );
			//最後に触ったキャラはスルー
			if ( charaList[ _teamNo ].charas[ distanceNo ] == CAC.Ball.GetLastHitChara() ) { continue; }
			//レシーブ数が適正範囲判定
			if ( order >= _order )
			{
				candidateIndex			= distanceNo;
				break;
			}
			order						= order + 1;
		}
		//キャラ番号から情報を返す
		if ( candidateIndex != -1 )
		{
			return charaList[ _teamNo ].charas[ candidateIndex ];
		}
		return null;
	}
	//スペース探し
	public	Vector3				SearchSpacePos( Vector3 _centerPos, int _xRangeMin, int _xRangeMax, int _yRnageMin, int _yRnageMax, int _teamNo )
	{
		return metaAi.GetSpacePos( _centerPos, _xRangeMin, _xRangeMax, _yRnageMin, _yRnageMax, _teamNo );
	}

	//ボールを持っているか
	public	bool		CheckHaveBall( CharacterScript _chara )
	{
		// Also returns true when nobody holds the ball and _chara is null.
		return ( haveBallChara == _chara );
	}
	public	bool		CheckHaveBall( GameObject _chara )
	{
		// With no holder this is false even for a null object.
		if ( haveBallChara == null ) { return false; }
		return ( haveBallChara.gameObject == _chara );
	}

	//相手がボールを持っているか判定
	public	bool		CheckOpponentHaveBall( int _teamNo )
	{
		if ( haveBallChara == null ) { return false; }
		return ( haveBallChara.TeamNo != _teamNo );
	}
	//自チームがボールを持っているか
	public	bool		CheckHaveBallTeam( int _teamNo )
	{
		if ( haveBallChara == null ) { return false; }
		return ( haveBallChara.TeamNo == _teamNo );
	}
	//チーム番号を返す。もっていない場合は-1
	public	int			CheckHaveBallTeam()
	{
		// Returns -1 when nobody holds the ball.
		if ( haveBallChara == null ) { return -1; }
		return haveBallChara.TeamNo;
	}
	//前回ボールを持っていたチームが一致しているのかを返す
	public	bool		CheckPrevHaveBallTeam( int _teamNo )
	{
		if ( haveBallCharaPrev == null ) { return false; }
		return ( haveBallCharaPrev.TeamNo == _teamNo );
	}


	//操作キャラ情報
	public	bool		CheckControlChara( CharacterScript _chara )
	{
		return controlChara[ _chara.TeamNo ] == _chara;
	}

	//制限エリアの判定を行う
	public	bool		CheckInRestrictedArea( CharacterScript _chara )
	{
		//制限エリア1 スロウイン
		if ( metaAi.GetRestrictedArea( _chara.TeamNo ).type == MetaArtificialIntelligence.RestrictedAreaType.THROW_IN )
		{
			// THROW_IN area: a character within areaSize of the holder triggers the warning. When
			// this team is flagged as auto-controlled and _chara is its controlled character, the
			// size is multiplied by 1.5, so 2 becomes 3. A holder must exist here, since its
			// position is read.
			float		areaSize	= metaAi.GetRestrictedArea( _chara.TeamNo ).size;
			if (	isPlayerAutoControl[ _chara.TeamNo ] &&
					_chara == controlChara[ _chara.TeamNo ] )
			{
				areaSize			= areaSize * PLAYER_RESTRICTED_AREA_MAG;
			}
			//指定範囲内にいたら警告を出す
			if ( CalcManager.Length( haveBallChara.GetPos(), _chara.GetPos() ) < areaSize )
			{ return true; }
		}
		//制限エリア2 味方人数確保
		else if ( metaAi.GetRestrictedArea( _chara.TeamNo ).type == MetaArtificialIntelligence.RestrictedAreaType.ALLY_KEEP )
		{
			// ALLY_KEEP area: the same distance test, but the holder itself is never counted as
			// inside.
			if ( !CheckHaveBall( _chara ) )
			{
				float		areaSize	= metaAi.GetRestrictedArea( _chara.TeamNo ).size;
				if (	isPlayerAutoControl[ _chara.TeamNo ] &&
						_chara == controlChara[ _chara.TeamNo ] )
				{
					areaSize			= areaSize * PLAYER_RESTRICTED_AREA_MAG;
				}
				//指定範囲内にいたら警告を出す
				if ( CalcManager.Length( haveBallChara.GetPos(), _chara.GetPos() ) < areaSize )
				{ return true; }
			}
		}
		return false;
	}

	//最大回数触れたか
	public	bool		CheckLastTouched()
	{
		// With the limit of 3, this is true after three touches. CheckLastTouch below becomes true
		// one touch earlier, after two.
		return ( BallTouchCnt >= BALL_TOUCH_LIMIT );
	}
	
	//最後のタッチか
	public	bool		CheckLastTouch()
	{
		return ( BallTouchCnt >= BALL_TOUCH_LIMIT-1 );
	}

	//カーソルを返す
	public	CharacterCursor		GetCursor( int _teamNo )
	{
		return cursor[ _teamNo ];
	}
	//ボールを持っているキャラを返す
	public	CharacterScript		GetHaveBallChara()
	{
		return haveBallChara;
	}

	//ボールを持っていたキャラを返す
	public	CharacterScript		GetHaveBallCharaPrev()
	{
		return haveBallCharaPrev;
	}

	//ボールまでの距離
	public	float				GetDistanceFromBall( int _teamNo, int _charaNo )
	{
		return metaAi.GetDistanceFromBall( _teamNo, _charaNo );
	}
	//ボールまで近い順の距離
	public	float				GetDistanceFromBallByOrder( int _teamNo, int _order )
	{
		// Turns rank _order into a slot through metaAi, then returns that slot's distance to the
		// ball.
		return metaAi.GetDistanceFromBall( _teamNo, metaAi.GetDistanceFromBallOrder( _teamNo, _order ) );
	}
	//ボールまで近い順の距離
	public	CharacterScript		GetBallNearOrderList( int _teamNo, int _order )
	{
		// Turns rank _order into a slot through metaAi, then returns the character in that slot.
		return charaList[ _teamNo ].charas[ metaAi.GetDistanceFromBallOrder( _teamNo, _order ) ];
	}

	//キャラクタへの参照を返す
	public	CharacterScript		GetChara( GameObject _obj )
	{
		for (int teamNo = 0; teamNo < charaList.Length; teamNo++)
		{
			for (int charaNo = 0; charaNo < charaList[ teamNo ].charas.Length; charaNo++)
			{
				// Searches all fourteen characters. If no match is found, an error is logged and
				// null is returned.
				if ( charaList[ teamNo ].charas[ charaNo ].CheckObj( _obj ) )
				{
					return charaList[ teamNo ].charas[ charaNo ];
				}
			}
		}

		Debug.LogError( "存在しないキャラです : " + _obj.name );

		return null;
	}

	//操作キャラを返す
	public	CharacterScript		GetControlChara( int _teamNo )
	{
		return controlChara[ _teamNo ];
	}

	//前衛ゾーンキャラリストを返す
	public	CharacterScript[]	GetFrontZoneChara( int _teamNo, CharacterScript _negrectChara )
	{
		// Writes matches into the shared three-entry buffer. Entries beyond the matches found keep
		// values from earlier calls, and the next front-zone or back-zone call overwrites the
		// result. It needs at most three front-zone characters in slots 0 to 5, or the buffer
		// index goes out of range.
		int			charaNumber			= 0;
		for ( int loop = 0; loop < 6; ++loop )
		{
			if ( charaList[ _teamNo ].charas[ loop ] == _negrectChara ) { continue; }
			if ( charaList[ _teamNo ].charas[ loop ].CheckPositionState( CharacterScript.PositionState.FRONT_ZONE ) )
			{
				zoneCharaList[ charaNumber ]	= charaList[ _teamNo ].charas[ loop ];
				charaNumber						+= 1;
			}
		}
		return zoneCharaList;
	}

	//後衛ゾーンキャラリストを返す
	public	CharacterScript[]	GetBackZoneChara( int _teamNo, CharacterScript _negrectChara )
	{
		// Same shared buffer and the same three-entry limit, applied to the back zone.
		int			charaNumber			= 0;
		for ( int loop = 0; loop < 6; ++loop )
		{
			if ( charaList[ _teamNo ].charas[ loop ] == _negrectChara ) { continue; }
			if ( charaList[ _teamNo ].charas[ loop ].CheckPositionState( CharacterScript.PositionState.BACK_ZONE ) )
			{
				zoneCharaList[ charaNumber ]	= charaList[ _teamNo ].charas[ loop ];
				charaNumber						+= 1;
			}
		}
		return zoneCharaList;
	}

	//ボールが制限エリアに侵入禁止範囲内にあるか判定を返す
	public	MetaArtificialIntelligence.InRestrictedArea		GetRestrictedArea( int _teamNo )
	{
		return metaAi.GetRestrictedArea( _teamNo );
	}

	//操作しているのがPlayerかを判定する
	public	bool		IsPlayer( int _teamNo )
	{
		return isPlayer[  _teamNo ];
	}

	//ベンチキャラ情報
	public	int			GetBenchCharaIndex()
	{
		// The bench slot is fixed at index 6, right after the six court slots.
		return 6;
	}

	//プランニング変換
	public	Vector3		ConvertOptimalPositioning( Vector3 _pos, int _teamNo, bool _attack )
	{
		Vector3		perPos;
		Vector3		returnPos;
		// x gains 0.5 here and loses it again below, so it ends unchanged. z is squeezed toward
		// the net for attack and toward the back for defence: z 0.5 becomes 0.5 × 0.4 + 0.6 = 0.8
		// for attack and 0.2 otherwise. The result is converted back to world space for the team.
		Vector3		convertPerPos	= CAC.FM.ConvertLocalPosPer( _pos, _teamNo ); ;
		convertPerPos.x				+= 0.5f;
		if ( _attack )
		{
			//1チーム座標->パーセント座標に変換
			perPos.x				= convertPerPos.x;
			perPos.z				= convertPerPos.z * 0.4f + 0.6f;;
			perPos.y				= 0f;
		}
		else
		{
			//1チーム座標->パーセント座標に変換
			perPos.x				= convertPerPos.x;
			perPos.z				= convertPerPos.z * 0.4f;
			perPos.y				= 0f;
		}
		perPos.x					-= 0.5f;
		returnPos					= CAC.FM.ConvertPosPerToWorld( perPos, _teamNo );
		return returnPos;
	}

	//制限エリアの計算
	public	Vector3		ConvertRestrictedArea( CharacterScript _chara, Vector3 _pos )
	{
		return _pos;
	}

	private	void	OnDrawGizmos()
	{
	}

	//1v1チュートリアル初期化
	public	void		TutorialInit()
	{
		// Follows Init's setup but uses the tutorial prefab, forces team 0 human and team 1 CPU,
		// hides every character except team 0's slot 0, and hides the ball. Every character needs
		// a TutorialCharacter component.
		isOptionalControl				= !GameSaveData.GetCharaControlAssist();
		isPlayer[ 0 ]					= true;
		isPlayer[ 1 ]					= false;
		cpuAi.Init();
		//キャラ生成
		charaList						= new CharacterList[2];
		zoneCharaList					= new CharacterScript[3];

		//キャラを生成し、位置を初期化
		for (int cnt = 0; cnt < charaList.Length; cnt++)
		{
			charaList[cnt].charas		= new CharacterScript[7];
			for (int cnt2 = 0; cnt2 < charaList[cnt].charas.Length; cnt2++)
			{
				charaList[cnt].charas[cnt2]	= (Instantiate(Resources.Load("TutorialCharacter"), transform.position, Quaternion.identity, CAC.FM.GetTeamAnchor(cnt)) as GameObject).GetComponent<CharacterScript>();
				if ( cnt2 < 6 )
				{
					charaList[cnt].charas[cnt2].Init( cnt, cnt2, cnt2, CAC.FM.GetFormationAnchor( cnt, cnt2 ), positionTypeTable[ cnt2 ], (GameDataParams.PositionType)cnt2 );
				}
				else
				{
					charaList[cnt].charas[cnt2].Init( cnt, cnt2, cnt2, CAC.FM.GetBenchAnchor( cnt ), CharacterScript.PositionState.BENCH, (GameDataParams.PositionType)cnt2 );
				}
			}
		}
		metaAi.Init();

		//触れられた数リセット
		ballTouchCnt					= 0;
		checkOutOfBoundsCnt				= -1;

		//キャラを消す
		for (int cnt = 0; cnt < charaList.Length; cnt++)
		{
			for (int cnt2 = 0; cnt2 < charaList[cnt].charas.Length; cnt2++)
			{
				// Only team 0's slot 0 stays visible for the tutorial.
				if ( cnt == 0 && cnt2 == 0 ) { continue; }
				charaList[ cnt ].charas[ cnt2 ].GetComponent<TutorialCharacter>().Hide();
			}
		}

		//ボールを消す
		CAC.MCM.HaveBallCharaBallRelease();
		CAC.Ball.Show( false );

		//プレイヤーだけ表示させる
		TutorialCharaReset();
	}

	//1v1チュートリアル更新
	public	void		TutorialUpdate()
	{
		UpdateMethod();
	}

	//1v1チュートリアルサーブ開始
	public	void		TutorialServeInit( int _teamNo )
	{
		CAC.MGM.TutorialStartServe( _teamNo );
	}

	//位置情報リセット
	public	void		TutorialCharaReset()
	{
		//初期位置へ移動
		for (int teamNo = 0; teamNo < charaList.Length; teamNo++)
		{
			for (int charaNo = 0; charaNo < 6; charaNo++)
			{
				// Court characters are placed at their formation positions. The cursor arrow is
				// then set by whether the controlled character holds the ball, all seven actions
				// are cleared, and court characters return to STANDARD.
				charaList[ teamNo ].charas[ charaNo ].SettingGameStartPos( CAC.FM.GetFormationPos( teamNo, charaNo ) );
			}
		}
		//カーソルの矢印位置を設定
		for ( int no = 0; no < controlChara.Length; no++ )
		{
			if ( ( bool )controlChara[ no ] )
			{
				cursor[ no ].SetArrowPos( controlChara[ no ] == haveBallChara );
			}
		}
		for (int teamNo = 0; teamNo < charaList.Length; teamNo++)
		{
			for (int charaNo = 0; charaNo < charaList[ teamNo ].charas.Length; charaNo++)
			{
				charaList[ teamNo ].charas[ charaNo ].SetAction( null, true, true );
			}
		}
		ChangeActionStateAllChara( CharacterScript.ActionState.STANDARD, -1 );
	}

	//キャラ表示
	public	void		ShowChara( int _teamNo, int _charaNo )
	{
		charaList[ _teamNo ].charas[ _charaNo ].GetComponent<TutorialCharacter>().Show();
	}

	//-キャラ全員非表示
	public	void		HideChara( int _teamNo, bool _isAll = false )
	{
		for ( int i = 0; i < charaList[ _teamNo ].charas.Length; i++ )
		{
			// Hides everyone on the team except its controlled character, unless _isAll is set.
			if ( charaList[ _teamNo ].charas[ i ] != controlChara[ _teamNo ] || _isAll )
			{
				charaList[ _teamNo ].charas[ i ].GetComponent<TutorialCharacter>().Hide();
			}
		}
	}

	//キャラ位置方向セット
	public	void		SetCharaPos( CharacterScript _chara, float _xPer, float _zPer, Vector3 _dir )
	{
		// Position is a fraction of the half-court size in local space. With HalfCourtSize.x at
		// 4.5, _xPer 0.5 gives x = 2.25. The character then faces along _dir.
		_chara.transform.SetLocalPositionX( CAC.FM.GetFieldData().HalfCourtSize.x * _xPer );
		_chara.transform.SetLocalPositionZ( CAC.FM.GetFieldData().HalfCourtSize.z * _zPer );
		_chara.transform.LookAt( _chara.GetPos() + _dir );
	}
	//キャラレイヤーセット
	public	void		SetCharaLayer( string _layer )
	{
		for (int teamNo = 0; teamNo < charaList.Length; teamNo++)
		{
			for (int charaNo = 0; charaNo < 6; charaNo++)
			{
				// Only court slots change layer; the bench character is skipped.
				charaList[ teamNo ].charas[ charaNo ].SettingLayer( _layer );
			}
		}
	}
}
