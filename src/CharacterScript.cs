/*
 * Controls one volleyball player: Init turns the character's stats into the movement, jump and
 * block numbers in statusData and places it at its formation anchor. UpdateMethod counts its
 * timers down by Time.deltaTime, so it expects one call per frame. Each call runs the per-state
 * work chosen by actionState, adds extra gravity, caps the jump height and swaps collision layers
 * when the player crosses the net. AiAction is called from outside and runs the last delegate in
 * aiActionMethod, which SetAction replaces and SetNextAction appends to. Scripted and AI movement
 * goes through MoveTarget, which keeps a waypoint list and steers around other players, and then
 * through Move, which applies force and clamps speed. A ball collision reaches ContactBall, which
 * counts touches, applies rule violations and hands off to Toss, Spike, Attack, Block or
 * MissTouch; each of these ends in FREEZE and later returns to STANDARD.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Subclasses can override Toss, Spike, Attack, Block, MissTouch, CheckKnockBackChara, ContactBall
/// and CharaKnockBack. All other behaviour is fixed in this class.
/// </summary>
public class CharacterScript : MonoBehaviour
{
	//======= 定数 =======
	// 跳ね返り率
	protected const int 	REBOUND_UP_PER	=                     50 ;
	protected const float	REBOUND_UP_SUPER_CORR	=             1 ;
	protected const int 	REBOUND_UP_STATUS_ADD_PER	=           2 ;
	protected const float	REBOUND_DOWN_POWER	=                 -1 ;
	protected const float	REBOUND_DOWN_POWER_SUPER	=         -10 ;
	protected const float	REBOUND_UP_POWER_MIN	=             3.0f ;
	protected const float	REBOUND_UP_POWER_MAX	=             5.0f ;
	protected const float	REBOUND_UP_POWER_MIN_SUPER	=       3.0f ;
	protected const float	REBOUND_UP_POWER_MAX_SUPER	=       5.0f ;
	/// <summary>
	/// REBOUND_REFLECT_POWER_MIN_SUPER (0.1) is used below as a damping factor. It scales upward
	/// velocity above jumpHeight, steering force while airborne and the jump-serve rise, and it is
	/// the moving-blocker threshold in CheckChangeTargetPos. REBOUND_REFLECT_POWER_MAX_SUPER (0.15)
	/// sets the CheckAir height ratio and the share of spike jumps aimed toward the ball.
	/// </summary>
	protected const float	REBOUND_REFLECT_POWER_MIN	=       0.2f ;
	protected const float	REBOUND_REFLECT_POWER_MAX	=       0.35f ;
	protected const float	REBOUND_REFLECT_POWER_MIN_SUPER	=   0.1f ;
	protected const float	REBOUND_REFLECT_POWER_MAX_SUPER	=   0.15f ;

	/// <summary>
	/// Move raises any requested speed of 0.3 or less to 0.3, and any speed above 0.3 up to 0.6 to
	/// exactly 0.6. Faster requests pass unchanged.
	/// </summary>
	public    static readonly float WALK_SPEED 	        =       0.6f ;
	protected static readonly float SYSTEM_MOVE_SPEED   =       1.0f ;
	/// <summary>
	/// Largest distance between the character and the ball at which AiHandleBall lets an attacking
	/// CPU player count down and hit.
	/// </summary>
	public    static readonly float NEAR_DISTANCE 	    =       1.5f ;
	public    static readonly float SHOOT_BORDER_POWER	=	    0.5f ;
	/// <summary>
	/// Shared timings in seconds, in constructor order: toss 0.75, attack 2.0, spike-after 0.25,
	/// landing freeze 0.5, toss freeze 0.25, attack freeze 1.0, block freeze 0.5, miss freeze 1.0,
	/// knock-back freeze 2.0.
	/// </summary>
	public static readonly ActionTimeData actionTimeData    = new ActionTimeData(0.75f, 2.0f, 0.25f, 0.5f,0.25f,1.0f, 0.5f, 1.0f, 2.0f ); 

	//======= enum・構造体 =======
	public struct ActionTimeData {
		/// <summary>
		/// tossTime and attackTime seed actionInterval when a toss or receive-attack starts.
		/// TossAction halves tossTime for a dive, and DivingAttack uses half of attackTime.
		/// </summary>
		public float tossTime		;                    
		public float attackTime		;                  
		public float spikeAfterTime                   ; 
		public float freezeTimeLanding                ;
		public float freezeTimeToss                   ;
		public float freezeTimeAttack				  ;
		public float freezeTimeBlock				  ;
		public float freezeTimeMiss					  ;
		public float freezeTimeKnockBack              ;

		public ActionTimeData(float _tossTime, float _attackTime, float _spikeAfterTime, float _freezeTimeLanding, float _freezeTimeToss, float _freezeTimeAttack, float _freezeTimeBlock, float _freezeTimeMiss, float _freezeTimeKnockBack) {
			tossTime = _tossTime;
			attackTime = _attackTime;
			spikeAfterTime = _spikeAfterTime;
			freezeTimeLanding = _freezeTimeLanding;
			freezeTimeToss = _freezeTimeToss;
			freezeTimeAttack = _freezeTimeAttack;
			freezeTimeBlock  = _freezeTimeBlock;
			freezeTimeMiss = _freezeTimeMiss;
			freezeTimeKnockBack = _freezeTimeKnockBack;
		}
	}

	//======= 構造体 =======
	/// <summary>ステータス計算用の構造体</summary>
	public struct ParamColcData {
        /// <summary>
        /// Each two-element array is a {base, slope} pair. SettingCharaParameter computes base plus
        /// or minus slope × (stat / 10), so a stat of 10 applies the whole slope and a stat of 0
        /// leaves only the base.
        /// </summary>
        public float[] moveSpeed;
        /// <summary>
        /// Top speed for a character whose moveSpeed equals the base value. SettingCharaParameter
        /// scales it by moveSpeed / base.
        /// </summary>
        public float moveSpeedMaxDef;
        public float[] moveDelay;
		public float[] jumpServeShufflePer;
		public float[] blockMissPerBase;
		public float[] blockNicePerBase;
		public float[] blockMissAddPerBase;
		public float[] blockNiceReducePerBase;
		public float[] jumpHeightCorr;

		/// <summary>データをセットする</summary>
		public ParamColcData(float[] _moveSpeed, float _moveSpeedMaxDef, float[] _moveDelay, float[] _jumpServeShufflePer, float[] _blockMissPerBase, float[] _blockNicePerBase, float[] _blockMissAddPerBase, float[] _blockNiceReducePerBase, float[] _jumpHeightCorr) {
			this.moveSpeed = _moveSpeed;
			this.moveSpeedMaxDef=_moveSpeedMaxDef;
			this.moveDelay = _moveDelay;
			this.jumpServeShufflePer = _jumpServeShufflePer;
			this.blockMissPerBase = _blockMissPerBase;
			this.blockNicePerBase = _blockNicePerBase;
			this.blockMissAddPerBase = _blockMissAddPerBase;
			this.blockNiceReducePerBase = _blockNiceReducePerBase;
			this.jumpHeightCorr = _jumpHeightCorr;
		}
	}

	/// <summary>
	/// actionState selects the branch in UpdateMethod and the reaction in ContactBall. Only
	/// SERVE_WAIT, TOSS, DIVING_TOSS, DIVING_ATTACK, ATTACK, SPIKE_AFTER and FREEZE have their own
	/// UpdateMethod branch. Every other state falls to MoveAnimation, which does nothing outside
	/// STANDARD and SERVE_WAIT.
	/// </summary>
	public enum ActionState {
		SERVE_STANDBY	        ,
		SERVE_WAIT		        ,
		STAND_SERVE		        ,
		JUMP_SERVE		        ,
		STANDARD		        ,
		TOSS			        ,
		DIVING_TOSS		        ,
		SPIKE			        ,
		SPIKE_AFTER		        ,
		DIVING_ATTACK	        ,
		ATTACK			        ,
		JUMP_BALL_STANDBY	    ,
		JUMP_BALL_JUMPER	    ,
		JUMP_BALL_JUMP		    ,
		JUMP_BALL_END		    ,
		CATCH_SUCCESS	        ,
		MOVE_POS		        ,
		MOVE_FIELD		        ,
		JUMP			        ,
		FREEZE			        ,
		GOAL_PRODUCTION         ,
		BENCH			        ,
	}

	// キャラクターのポジションを表す
	public enum PositionState {
		/// <summary>
		/// FRONT_ZONE and BACK_ZONE change GetFormationPos, spike eligibility and
		/// ChoiceTossTarget's index range. Init hides a BENCH character and moves it to the bench
		/// anchor.
		/// </summary>
		FRONT_ZONE	    ,
		BACK_ZONE	    ,
		BENCH		    ,
		MAX			    ,
	}

	/// <summary>
	/// These values index bodyParts.rendererList, so the inspector array must hold the renderers in
	/// this order, HEAD first through LEG_R ninth.
	/// </summary>
	public enum BodyPartsList {
		HEAD			,
		BODY			,
		HIP			    ,
		SHOULDER_L		,
		SHOULDER_R		,
		ARM_L		    ,
		ARM_R		    ,
		LEG_L		    ,
		LEG_R		    ,
	}

	[System.Serializable]
	public struct BodyParts {
		/// <summary>体のアンカー</summary>
		[SerializeField] [Header("体アンカー")]
		public GameObject bodyAnchor;
		public MeshRenderer[] rendererList;
		public MeshFilter[] filterList;

		/// <summary>
		/// Both overloads return the Transform of the renderer at that index. An index beyond
		/// rendererList's length throws.
		/// </summary>
		public Transform Parts(BodyPartsList _parts) { return rendererList[(int)_parts].transform; }
		public Transform Parts(int _parts) { return rendererList[(int)_parts].transform; }
	}

	/// <summary>デバッグ表示の設定を保持する構造体</summary>
	[System.Serializable]
	public struct DebguShowData {
		/// <summary>
		/// These are inspector toggles. moveTargetPos draws the capsule-cast ray, logs detected
		/// blockers and draws waypoint gizmos. other enables the formation-position logs.
		/// </summary>
		public bool    positionStopCheck;                       
		public bool    deffenceArea;                   
		public bool    coverArea;                   
		public bool    ballNearDistance;                   
		public bool    personalSpace;                   
		public bool    moveTargetPos;                   
		public bool    spacePos;                   
		public bool    other;                   
		public bool    ai;                   

		//データをセットする
		public DebguShowData(bool _positionStopCheck, bool _deffenceArea, bool _coverArea, bool _ballNearDistance, bool _personalSpace, bool _moveTargetPos, bool _spacePos, bool _other, bool _ai) {
			this.positionStopCheck = _positionStopCheck;                   
			this.deffenceArea = _deffenceArea;                   
			this.coverArea = _coverArea;                   
			this.ballNearDistance = _ballNearDistance;                   
			this.personalSpace = _personalSpace;                   
			this.moveTargetPos = _moveTargetPos;                   
			this.spacePos = _spacePos;                   
			this.other = _other;                   
			this.ai = _ai;                   
		}
	}

	//======= AI行動用関数ポインタ =======
	public delegate void AiActionMethod();

	//======= 構造体 =======
	/// <summary>ステータスをゲーム内データに変換する構造体</summary>
	[System.Serializable]
	public struct StatusData {
		// 走力による移動距離
		public float               moveSpeed                       ;                
		// キャラの最大移動速度
		public float               moveSpeedMax                    ;                     
		// キャラの移動ディレイ
		public float               moveDelay                       ;                     
		// サーブ駆け込みシャッフル判定確率
		public float               jumpServeShufflePer             ;   
		// ブロックミス判定
		public float               blockMissPer                    ;                    
		// ブロックファンブル判定
		public float               blockNicePer                    ;                    
		// ブロックミス確率補正
		public float               blockMissAddPer                    ;                    
		// ブロックファンブル確率補正
		public float               blockNiceReducePer                    ;                    
		// ジャンプの高さ
		public float               jumpHeight                      ;                   
	}

	//======= 変数 =======
	protected Vector3				rot ;
	protected ActionState			actionState ;
	protected PositionState			positionState ;
	[SerializeField] [Header("オブジェクト")]
	protected Transform				obj ;
	[SerializeField] [Header("コライダー")]
	protected Collider[]			collider ;
	protected Rigidbody				rigid ;
	protected Vector3				defPos ;
	protected Vector3				prevPos ;
	protected Vector3				nowPos ;
	protected Vector3				gameStartStandbyPos ;
	protected Vector3				returnBenchPos ;
	/// <summary>
	/// movePos is the final goal of a serve walk or scripted move. The character actually steers
	/// toward the last entry of movePoslist.
	/// </summary>
	protected Vector3				movePos ;
	protected bool					isMovePos ;
	protected float					moveSpeedMag ;
	protected bool					isMoveReturn ;
	protected Vector3				moveReturnPos ;
	/// <summary>
	/// actionInterval is a countdown shared by several actions. It is the reaction delay in
	/// AiHandleBall and AiBlockStandby, and the length of the TOSS, DIVING_TOSS, DIVING_ATTACK and
	/// ATTACK states.
	/// </summary>
	protected float					actionInterval ;
	/// <summary>
	/// controlInterval and moveDelay are decremented on each UpdateMethod call and can go negative.
	/// Callers treat a value of zero or less as ready.
	/// </summary>
	protected float					controlInterval ;
	protected float					moveDelay ;
	protected float					triggerCheckInterval ;
	protected bool					isBallAction ;
	/// <summary>
	/// TossAction sets this to true for an overhand set and to false for dives and underhand
	/// receives. Toss passes it on and uses it to pick the follow-through pose.
	/// </summary>
	private   bool					isOverToss ;
	[SerializeField] [Header("走るエフェクト")]
	protected ParticleSystem		runEffect ;
	protected ParticleSystem		slidingEffect ;
	[SerializeField] [Header("汗エフェクト")]
	protected ParticleSystem		sweatEffect ;
	[SerializeField] [Header("吹き飛ばしエフェクト")]
	protected ParticleSystem		breakEffect ;
	protected GameObject			superCharaEffect ;
	[SerializeField] [Header("体のパーツ")]
	protected BodyParts				bodyParts ;
	protected float					runAnimationTime ;
	/// <summary>
	/// While this is positive, UpdateMethod skips state logic, gravity and interval countdowns, and
	/// Move ignores input. SpikeShotMotion sets it to 0.25.
	/// </summary>
	protected float					throwAnimationTime ;
	/// <summary>
	/// Counts run sounds within one stride so that MoveAnimation plays one sound per half cycle.
	/// </summary>
	protected int					playSeRunCnt ;
	protected float					runSeInterval ;
	protected bool					isChangeAnimationNeutral ;
	protected float					actionChangeInterval ;
	protected float					movePosChangeInterval ;
	protected float					changeFormationInterval ;
	/// <summary>
	/// Seconds since the current AI action was set. AiServeWait waits for it to reach 1.
	/// </summary>
	protected float					aiActionTime ;
	protected float					actionLagTime ;
	/// <summary>
	/// SetAction and SetNextAction clear this flag, so FirstActionCall returns true exactly once
	/// per new action.
	/// </summary>
	protected bool					isInitAiAction ;
	protected bool					isCallAiAction ;
	protected RaycastHit			raycastHit ;
	protected CharacterScript		frontCharacter ;
	/// <summary>
	/// While this is positive, MoveTarget neither prunes nor adds detour waypoints. AiAction
	/// decrements it only on frames when an action runs.
	/// </summary>
	protected float					ignoreObstacleTime ;
	protected float					joyJumpInterval ;
	/// <summary>
	/// Records that the layer was switched to InvisibleChara, so that the switch back to Character
	/// runs once, on the frame the character returns to its own side.
	/// </summary>
	private   bool					isMoveOverNet ;
	protected int					teamNo ;
	/// <summary>
	/// Init gives team 0 the opponent 1 and gives any other team number the opponent 0.
	/// </summary>
	protected int					opponentTeamNo ;
	protected int					charaNo ;
	protected string				name ;
	protected int					uniformNumber ;
	protected int					formationNo ;
	protected Transform				formationAnchor ;
	protected Vector3				formationPos ;
	protected GameDataParams.PositionType positionType ;
	protected CapsuleCollider		charaCollider ;
	/// <summary>
	/// Capsule diameter in world units (radius × x scale × 2). It is the unit for most distance
	/// thresholds in this class.
	/// </summary>
	protected float					charaBodySize ;
	protected float					charaHeight ;
	[SerializeField] [Header("影")]
	protected tk2dSpriteController	shadow ;
	protected StatusType			charaParam ;
	protected StatusData			statusData ;
	protected float					gaugeValue ;
	protected float					cursorRotTime ;
	protected System.Action			setPlayMethod ;
	protected float					runTime ;
	protected Vector3				lookBallPos ;
	protected float					ballSearchInterval ;
	protected string				AiState ;
	protected float					freezeTime ;
	protected float					spikeAfterTime ;
	protected bool					isAttack ;
	/// <summary>
	/// Teammate chosen by ChoiceTossTarget. A CPU toss aims along the line from the team's
	/// attack-line anchor toward this character.
	/// </summary>
	protected CharacterScript		targetChara ;

	/// <summary>
	/// Jump impulses multiply these values by (1 + jump × 0.05). For example, a jump stat of 10
	/// gives 1.5 × 570 = 855 for a serve jump.
	/// </summary>
	protected float		JUMP_POWER				= 570f ;
	protected float		JUMP_POWER_SPIKE		= 550f ;
	protected float		JUMP_POWER_BACK_ATTACK	= 550f ;
	protected float		JUMP_POWER_BLOCK		= 650f ;
	protected float		DIVING_DISTANCE_CORR	= 2f ;
	/// <summary>
	/// Dive speed is the distance to the predicted landing point × 4, capped at 5.5. A point 1 unit
	/// away gives 4, and a point 2 units away gives 8, capped to 5.5.
	/// </summary>
	protected float		DIVING_POWER			= 4f ;
	protected float		DIVING_POWER_MAX		= 5.5f ;
	/// <summary>
	/// AddGravity applies -400 × mag × deltaTime as an impulse per call, which is about -6.7 per
	/// frame at 60 fps.
	/// </summary>
	protected float		ADD_GRAVITY				= 400f ;
	/// <summary>
	/// Bounds on the speed multiplier of scripted moves. The multiplier is distance × moveSpeedMag,
	/// clamped into the range [1.5, 3].
	/// </summary>
	protected float		SYSTEM_SPEED_MIN		= 1.5f ;
	protected float		SYSTEM_SPEED_MAX		= 3f ;
	protected float		RUN_SPEED				= 1f ;
	protected float[]	STAMINA_RECOVRY_MAG		= new float[]{0.25f, 0.5f, 0.75f} ;
	/// <summary>
	/// Scratch buffer for MoveRot's direction.
	/// </summary>
	protected Vector3[]	calcVec					= new Vector3[2] ;

	/// <summary>
	/// The run cycle advances by frame displacement × 20 × deltaTime.
	/// </summary>
	protected float		runAnimationSpeed		= 20f ;
	/// <summary>
	/// Action stack for the AI. AiAction calls only the last entry, SetAction replaces the whole
	/// list, and SetNextAction pushes onto it.
	/// </summary>
	protected List<AiActionMethod> aiActionMethod = new List<AiActionMethod>() ;

	//======= 定数 =======
	// 計算用
	protected ParamColcData paramColcData				= new ParamColcData(
		new float[]{350f, 50f}	,			// 移動速度
		0.2f				,			// キャラ最大移動速度（デフォルトmoveSpeed41の能力値）
		new float[]{0.2f		, 0.1f},	// 移動インターバル
		new float[]{20f		, 10f},			// サーブを駆け込みでシャッフルする操作を追加確率
		new float[]{30f, 20f},				// ブロックミス確率（除算）
		new float[]{10f, 20f},				// ブロックファンブル確率（除算）
		new float[]{5f, 10f},				// ブロックミス確率補正（除算）
		new float[]{5f, 10f},				// ブロックファンブル確率補正（除算）
		new float[]{2f, 0.3f}				// ジャンプの高さ
	);

	/** 移動時の回転速度 */
	protected float		cursorRotSpeed	= 0.5f ;

	/// <summary>
	/// A waypoint or goal within 0.1 units counts as reached.
	/// </summary>
	protected float		STOP_CHECK_DISTANCE = 0.1f ;
	/// <summary>
	/// Degrees the path is turned to sidestep a distant blocker. Blockers that are close get 90
	/// degrees instead.
	/// </summary>
	protected float		AVOID_ROT = 25f ;

	protected int[]		StealEffectNo= new int[]{0,0,0,1,2,3,0,2,2,0,2,0,0,0,0,0} ;

	/// <summary>
	/// Waypoints. Index 0 is the goal written by the AI routines, later entries are detours added
	/// by MoveTarget, and the last entry is the one steered to. SetAction reseeds the list with one
	/// zero vector, so index 0 exists after any action change.
	/// </summary>
	protected List<Vector3> movePoslist = new List<Vector3>() ;
	public DebguShowData debugShowData = new DebguShowData(false, false, false, false, false, false, false, false, false) ;

	//===== プロパティ =====
	public bool IsMovePos { get { return isMovePos ;}}
	public bool IsMoveReturn { get { return isMoveReturn ;}}
	public float IgnoreObstacleTime { get { return ignoreObstacleTime ;} set { ignoreObstacleTime = value ;}}
	public int TeamNo { get { return teamNo ;} set { teamNo = value ;}}
	public int CharaNo { get { return charaNo ;} set { charaNo = value ;}}
	public int FormationNo { get { return formationNo ;} set { formationNo=value ; }}

	//AIのステートマシン
	[Header("AI行動")]
	public string debugActionState;

	/// <summary>キャラクター情報を入力する</summary>
	/// <param name="_teamNo">チーム番号</param>
	/// <param name="_charaNo">キャラクター番号</param>
	public void Init(int _teamNo, int _charaNo, int _formationNo, Transform _formationAnchor, PositionState _positionState, GameDataParams.PositionType _positionType) {
		//移動を管理するRigidbodyを取得
		rigid                = GetComponent<Rigidbody>();
		//移動スピードは変わらないが、ジャンプ力にs影響する最大角速度を設定
		rigid.maxAngularVelocity = JUMP_POWER;

		// obj is the child that carries the capsule collider and the body. Size and height are
		// taken in world scale; for example, radius 0.25 at x scale 1 gives a body size of 0.5.
		charaCollider        = obj.GetComponent<CapsuleCollider>();
		charaBodySize        = charaCollider.radius * obj.localScale.x * 2f;
		charaHeight          = charaCollider.height * obj.localScale.y;

		// Appends the team and character numbers to the object name, for example "_" joined as
		// 1_3.
		gameObject.name	    += _teamNo + "_" + _charaNo ;
		this.teamNo		     = _teamNo ;
		opponentTeamNo       = (teamNo==0)? 1: 0;
		this.charaNo	     = _charaNo ;
		runAnimationTime	 = 0.0f ;
		playSeRunCnt		 = 0 ; 
		this.formationNo	 = _formationNo ;
		formationAnchor      = _formationAnchor ;
		positionState        =  _positionState ;
		// The anchor's position is copied as a local position, so this transform and the anchor
		// must share a parent space for the character to start on the anchor.
		transform.localPosition = formationAnchor.localPosition ;
		// Seeding all three positions with the same value makes GetMoveVec zero on the first
		// frame.
		defPos = nowPos = prevPos = transform.position ;
		transform.rotation	 = formationAnchor.rotation;
		// Characterレイヤーを指定
		SettingLayer("Character") ;
		// The shadow is moved out of the character's hierarchy. ShowCharacter therefore toggles it
		// separately, and UpdateShadowPos places it by world position.
		shadow.transform.SetParent(FM.GetObjAnchor()) ;
		this.positionType		 = _positionType ;
		// This must run after charaHeight is set, because jumpHeight is multiplied by
		// GetCharaHeight.
		SettingCharaParameter();

		if(positionState == PositionState.BENCH) { ShowCharacter(false) ; transform.position = CAC.FM.GetBenchAnchor(teamNo).position ;} 
	}

	/// <summary>キャラクターのステータスを読み込む</summary>
	protected void SettingCharaParameter() {
		// In tutorial mode, four stats are overwritten with 3 before any derived value is
		// computed, so every tutorial character moves, jumps and blocks alike.
		charaParam			= SchoolData.GetCommonCharaStatus(teamNo, charaNo, GameSaveData.MainGameMode.NONE);
		if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TUTORIAL)) {
			charaParam.defense = 3 ;
			charaParam.offense = 3 ;
			charaParam.jump = 3 ;
			charaParam.speed = 3 ;
		}
		name				= SchoolData.GetCommonCharacterName(teamNo, charaNo, GameSaveData.MainGameMode.NONE);
		uniformNumber		= SchoolData.GetCommonCharacterUniformNumber(teamNo, charaNo, GameSaveData.MainGameMode.NONE);
		CharaUniform.SetUniform(bodyParts.bodyAnchor.transform, SchoolData.GetCommonUniformNo(teamNo, GameSaveData.MainGameMode.NONE), SchoolData.GetCommonGenderType(teamNo, GameSaveData.MainGameMode.NONE) == SchoolData.GenderType.FEMALE, false, positionType == GameDataParams.PositionType.LIBERO, teamNo);

        // Worked example with defense 5: moveSpeed = 350 + 50 × 0.5 = 375, moveSpeedMax = 0.2 ×
        // 375 / 350 ≈ 0.214, and moveDelay = 0.2 − 0.1 × 0.5 = 0.15 seconds.
        statusData.moveSpeed							= paramColcData.moveSpeed[0] + paramColcData.moveSpeed[1] * (charaParam.defense / 10.0f);
		statusData.moveSpeedMax							= paramColcData.moveSpeedMaxDef * (statusData.moveSpeed / paramColcData.moveSpeed[0]);
        statusData.moveDelay							= paramColcData.moveDelay[0] - paramColcData.moveDelay[1] * (charaParam.defense / 10.0f);
		// Offense lowers this value from 20 at offense 0 to 10 at offense 10.
		statusData.jumpServeShufflePer					= paramColcData.jumpServeShufflePer[0] - paramColcData.jumpServeShufflePer[1] * (charaParam.offense / 10.0f);
		// With defense 5, blockMissPer = 30 − 20 × 0.5 = 20 and blockNicePer = 10 + 20 × 0.5 = 20.
		// The Add and Reduce values, 10 each at defense 5, are read from the attacker in
		// ContactBall.
		statusData.blockMissPer							= paramColcData.blockMissPerBase[0] - paramColcData.blockMissPerBase[1] * (charaParam.defense / 10.0f);
		statusData.blockNicePer							= paramColcData.blockNicePerBase[0] + paramColcData.blockNicePerBase[1] * (charaParam.defense / 10.0f);
		statusData.blockMissAddPer						= paramColcData.blockMissAddPerBase[0] + paramColcData.blockMissAddPerBase[1] * (charaParam.defense / 10.0f);
		statusData.blockNiceReducePer					= paramColcData.blockNiceReducePerBase[0] + paramColcData.blockNiceReducePerBase[1] * (charaParam.defense / 10.0f);
		// jumpHeight = (2 + 0.3 × jump / 10) × charaHeight. Jump 10 with a height of 1.8 gives 2.3
		// × 1.8 = 4.14. UpdateMethod compares it against the local y position.
		statusData.jumpHeight                           = (paramColcData.jumpHeightCorr[0] + paramColcData.jumpHeightCorr[1] * (charaParam.jump / 10.0f)) * GetCharaHeight();

	}

	/// <summary>キャラクターの位置情報を初期化する</summary>
	public void ResetPosData() {
		// Call this after a teleport so that GetMoveVec, MoveRot and the run animation do not read
		// the jump as movement.
		nowPos	= prevPos	= transform.position ;
	}

	/// <summary>操作ディレイを設定</summary>
	public void ResetControlInterval(float _time = 0.1f) {
		controlInterval = _time ;
	}	
	/// <summary>移動インターバルを設定</summary>
	public void ResetMoveInterval(float _delay = -1f) {
		// A negative argument, which is the default, reloads the delay derived from stats. Any
		// value of zero or more is used as given.
		if(_delay < 0f)	{ moveDelay = statusData.moveDelay ;} 
		else			{ moveDelay = _delay ;}

	}	

	//毎更新処理
	public void UpdateMethod() {
		triggerCheckInterval -= Time.deltaTime ;

		UpdateDebugActionState() ;
		// 影の更新
		UpdateShadowPos() ;
		// Positions are sampled once per call. GetMoveVec, MoveRot and MoveAnimation all read this
		// one-frame displacement.
		prevPos = nowPos ;
		nowPos	= transform.position ;

		// While the ball is in play, a team-0 player whose z passes the court centre, or a team-1
		// player who passes it the other way, is put on InvisibleChara. The flag restores
		// Character only on the frame the player comes back.
		if(CAC.MGM.CheckInPlay()) {
			// 自チームの陣地を通過中に敵チームのレイヤーに変更
			if(teamNo == 0) {
				if(GetPos().z > CAC.FM.GetFieldData().GetCenterPos().z) {
					isMoveOverNet = true ;
					SettingLayer("InvisibleChara") ;
				} else if(isMoveOverNet){
					SettingLayer("Character") ;
					isMoveOverNet = false ;
				}
			} else {
				if(GetPos().z < CAC.FM.GetFieldData().GetCenterPos().z) {
					isMoveOverNet = true ;
					SettingLayer("InvisibleChara") ;
				} else if(isMoveOverNet){
					SettingLayer("Character") ;
					isMoveOverNet = false ;
				}
			}
		}
        // During a spike follow-through, everything below is skipped, including gravity and the
        // interval countdowns. ResetMotion restores the neutral pose on the frame the timer
        // reaches zero.
        if (throwAnimationTime > 0f) {
            throwAnimationTime -= Time.deltaTime ;
			if(throwAnimationTime <= 0f) { ResetMotion() ;}
			return;
        }

		//状態ごとの処理
		switch (actionState) {
			case ActionState.SERVE_WAIT:
				StateServeWait() ;
				break ;
			case ActionState.TOSS:
				StateTossAction() ;
				break ;
			case ActionState.DIVING_TOSS		: 								
			case ActionState.DIVING_ATTACK	:
				StateDivingTossAction() ;
				break ;
			case ActionState.ATTACK			:
				StateAttackAction() ;
				break ;
			case ActionState.SPIKE_AFTER		:
				StateSpikeAfter() ;
				break ;
			case ActionState.FREEZE		    :
				StateFreeze() ;
				break ;
			default		                    :
				MoveAnimation() ;
				break ;
		}
		AddGravity() ;
		// The run particle loops only for the character MCM reports as holding the ball while it
		// moves at least 0.01 per frame. It is never stopped here; with loop off it simply
		// finishes its current cycle.
		var main = runEffect.main ;
        main.loop = ( MCM.CheckHaveBall(this) && GetMoveVec().magnitude >= 0.01f) ;
		if(main.loop && !runEffect.isPlaying) {
			runEffect.Play() ;
		}
		// Above jumpHeight in local y, any upward velocity is cut to 10% each frame, so the rise
		// fades out instead of stopping abruptly.
		if(GetPos(true).y > statusData.jumpHeight) {
			if(rigid.velocity.y > 0.0f) {
				Vector3 _rigidVel = rigid.velocity ;
				_rigidVel.y *= REBOUND_REFLECT_POWER_MIN_SUPER ;
				rigid.velocity = _rigidVel ;
			}
		} 

		// If the character sinks more than half its height below the court centre, it is snapped
		// back up to the centre height.
		if(transform.position.y < CAC.FM.GetFieldData().GetCenterPos().y - GetCharaHeight() * 0.5f) {
			transform.SetPositionY(CAC.FM.GetFieldData().GetCenterPos().y) ;
		}
		// インターバル計測
		controlInterval -= Time.deltaTime;
		moveDelay -= Time.deltaTime ;
		runSeInterval -= Time.deltaTime ;
		changeFormationInterval -= Time.deltaTime; 
		movePosChangeInterval -= Time.deltaTime; 
	}

	/// <summary>影の座標を更新</summary>
    public void UpdateShadowPos() {
		// The shadow sits below the point half a body height along obj's up axis, so it follows
		// the torso when obj is tilted for dives or knock-backs. Its y is pinned to the object
		// anchor.
		Vector3 _shadowPos = obj.position;
		_shadowPos += obj.up * charaHeight / 2;
		shadow.transform.SetPosition(_shadowPos.x, FM.GetObjAnchor().position.y, _shadowPos.z) ;
    }

	/// <summary>重力の追加処理</summary>
    public void AddGravity(float _mag = 1f) {
		rigid.AddForce (0.0f, -ADD_GRAVITY * _mag * Time.deltaTime, 0.0f, ForceMode.Impulse);
    }

    /// <summary>
    /// The body stays kinematic until something clears the flag, such as _ResetKinematic,
    /// CharaStop, StartMovePos or SettingReturnBench.
    /// </summary>
    public void RigidStop() {
        rigid.isKinematic = true;
    }

	#region キャラクター動作
	/// <summary>キャラクターの移動</summary>
	/// <param name="_moveDir">移動方向</param>
	public void Move(Vector3 _moveDir, float _moveSpeed, float _speedMag = 1f, bool _moveRot = true) {
		// No steering while airborne inside the court, using 40% of body size as the margin.
		// Outside the court, airborne steering is still allowed at 10% force.
		if(CheckAir() && FM.CheckInCourt(GetPos(false), GetCharaBodySize() * 0.4f)) { return ;}
		if(throwAnimationTime > 0f) { return ;}

		Vector3 _dir = _moveDir;
		_dir.y = 0f ;

		// For example, a request of 0.2 becomes 0.3, 0.5 becomes 0.6, and 0.9 stays 0.9.
		if(_moveSpeed <= WALK_SPEED * 0.5f) 	  {_moveSpeed = WALK_SPEED * 0.5f ;}
		else if(_moveSpeed <= WALK_SPEED)			{_moveSpeed = WALK_SPEED ;}
		// Force = direction × statusData.moveSpeed × speed × mag, and the direction is not
		// normalised here. For example, 1 × 375 × 0.6 × 1 = 225.
		_dir = _dir * statusData.moveSpeed * _moveSpeed * _speedMag ;
		if(CheckAir()) { _dir *= REBOUND_REFLECT_POWER_MIN_SUPER ;}

		// The serve-area limits are applied before the force, so a waiting server cannot be pushed
		// out of the area.
		_dir = ConvertServeMoveLimit(_dir) ;
		// Vector3.down adds a constant downward acceleration of 1 to every move.
		rigid.AddForce(_dir + Vector3.down, ForceMode.Acceleration);
		if(_moveRot) { MoveRot(_moveDir) ;}


		MoveAnimation() ;
		// Speed is clamped by full magnitude, but the original y velocity is written back
		// afterward. Falling is therefore never slowed, and the final speed can exceed the cap by
		// the vertical part.
		if (rigid.velocity.magnitude > statusData.moveSpeedMax * _speedMag) {
			Vector3 _moveVec = rigid.velocity.normalized * statusData.moveSpeedMax * _speedMag ;
			_moveVec.y = rigid.velocity.y ;
			rigid.velocity = _moveVec;
		}
	}
	/// <summary>移動方向から移動先の制限を行う</summary>
	/// <param name="_vec"></param>
	/// <returns></returns>
	private Vector3 ConvertServeMoveLimit(Vector3 _vec) {
		// This applies only in SERVE_WAIT. x is zeroed when pushing beyond the frontLeft–backRight
		// x range. z is zeroed when pushing forward past local z 0 or backward behind the serve
		// anchor's local z, with the direction made team-relative by ConvertLocalVec.
		if(CheckActionState(ActionState.SERVE_WAIT)) {
			if(GetPos(false).x > CAC.FM.GetFieldData().backRight.transform.position.x && _vec.x > 0f) { _vec.x = 0f ;}
			else if(GetPos(false).x < CAC.FM.GetFieldData().frontLeft.transform.position.x && _vec.x < 0f) { _vec.x = 0f ;}
			if(GetPos(true).z > 0f) { if(ConvertLocalVec(_vec).z > 0f) { _vec.z = 0f ;}}
			if(GetPos(true).z < CAC.FM.GetServeAnchor(teamNo).localPosition.z) { if(ConvertLocalVec(_vec).z < 0f) { _vec.z = 0f ;}}
		}
		return _vec ;
	}


	/// <summary>移動方向に体を回転させる</summary>
	/// <param name="_moveDir">移動方向</param>
	/// <param name="_immediate">回転補完なし</param>
	protected void MoveRot(Vector3 _moveDir, bool _immediate = false, bool _isCanStop = false) {
		// The character turns only when last frame's displacement exceeds 0.01, unless _isCanStop
		// forces it. The smooth path lerps 20 × deltaTime of the way, about a third per frame at
		// 60 fps.
		if(_isCanStop || CalcManager.Length(nowPos, prevPos) > 0.01f) {
			calcVec[0] = _moveDir ;
			rot.x =0.0f;
			rot.y = CalcManager.Rot(calcVec[0], CalcManager.AXIS.Y, true) ;
			rot.z =0.0f;

			if(_immediate) { rigid.MoveRotation(Quaternion.Euler(rot));
			} else			 { rigid.MoveRotation(Quaternion.Lerp(transform.rotation, Quaternion.Euler(rot), 20f * Time.deltaTime));}
		}
	}

	/// <summary>サーブスタンバイ開始</summary>
	public void ServeStandby()  {
		// SetAction reseeds movePoslist with a zero point, so the list is cleared again and given
		// the serve anchor as its only waypoint. actionState is set last.
		SetAction(AiServeStandby, true, true) ;
		movePos = CAC.FM.GetServeAnchor(teamNo).position ;
		movePoslist.Clear() ;
		movePoslist.Add(movePos) ;
		ServeStandbyMotion() ;
		ignoreObstacleTime = 0.5f ;
		moveSpeedMag = 1.5f ;
		actionState = ActionState.SERVE_STANDBY ;
	}
	protected void AiServeStandby() {
		// Speed multiplier worked example with moveSpeedMag 1.5: 1 unit away gives 1.5, 3 units
		// gives 4.5 capped to 3, and 0.5 units gives 0.75 raised to 1.5. MoveTarget returns false
		// only on arrival.
		if(MoveTarget(SYSTEM_MOVE_SPEED, STOP_CHECK_DISTANCE, Mathf.Max(Mathf.Min((movePos - GetPos(false)).magnitude * moveSpeedMag, SYSTEM_SPEED_MAX), SYSTEM_SPEED_MIN))) {
		} else {
			// On arrival the character starts an 8-second limit unless in tutorial, takes the
			// ball, faces the centre circle, snaps onto the anchor and enters SERVE_WAIT.
			if(!CAC.MGM.IsTutorial) { CAC.GUM.StartTimeLimit(teamNo, 8f) ;}
			CAC.MCM.CatchBall(this) ;
			CAC.Ball.SetGhost(false) ;
			rigid.velocity =  CalcManager.mVector3Zero;
			transform.LookAt(CAC.FM.GetFieldData().CenterCircle) ;
			rigid.MovePosition(movePos);
			ServeWait() ;
		}
	}

	/// <summary>サーブ操作待機</summary>
	public void ServeWait() {
		// This is only valid straight from SERVE_STANDBY, so a second call in the same rally is
		// ignored.
		if(!CheckActionState(ActionState.SERVE_STANDBY)) { return ;}
		actionState = ActionState.SERVE_WAIT ;
		SetAction(AiServeWait, true, true) ;
	}
	private void StateServeWait() {
		// The serve-area limits are re-applied to the rigidbody's velocity each frame, catching
		// momentum that Move's force check alone would let through.
		rigid.velocity = ConvertServeMoveLimit(rigid.velocity) ;
	}
	public void AiServeWait() {
		// After one second of waiting, the CPU requests a serve toss on each call. A jump serve
		// uses 0.25 + 0.45 × power − 0.01 (0.69 at power 1), and a standing serve uses 0.25 ×
		// power.
		if(aiActionTime >= 1f) {
			if(CpuAi.CheckJumpServe(teamNo)) {
				CAC.MCM.ServeToss(this, 0.25f + 0.45f * CpuAi.GetServePower(teamNo) - 0.01f) ; 
			} else {
				CAC.MCM.ServeToss(this, 0.25f * CpuAi.GetServePower(teamNo)) ;
			}
		}
	}

	/// <summary>立ちサーブ</summary>
	public void StandServe(float _gaugeValue) {
		// Only a character waiting to serve can start a serve.
		if(!CheckActionState(ActionState.SERVE_WAIT)) { return ;}
		gaugeValue = _gaugeValue ;
		CharaStop() ;
		LookForward(true) ;
		SpikeChargeMotion() ;
		actionState = ActionState.STAND_SERVE ;
		SetAction(AiStandServe, true, true) ;
	}
	public void AiStandServe() {
		// Each frame, the cursor is aimed at the serve target computed from the stick direction ×
		// length.
		CAC.MCM.UpdateCursorDir((CAC.BM.CalcServeTagetPos(this, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo)) - GetPos()).normalized, teamNo) ;
		// The hit happens once the ball's bottom drops below the top of the head while the ball is
		// falling. The opposing side's pass counter, found via 1 − teamNo, is reset to the touch
		// limit.
		if(CAC.Ball.transform.position.y - CAC.Ball.BallSize() < GetPos().y + GetCharaHeight()) {
			if(CAC.Ball.GetRigid().velocity.y < 0f) {
		        if(MCM.IsPlayer(teamNo)) {
					CAC.MCM.ServeShot(this, gaugeValue, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo), true) ;
				} else {
					CAC.MCM.ServeShot(this, gaugeValue, ConvertLocalVec(CpuAi.GetServeVec(teamNo)), true) ;
				}
				CAC.GUM.SetLimitPassCnt(1 - teamNo, CAC.MCM.BALL_TOUCH_LIMIT) ;
				CAC.Ball.SetLastHitChara(this) ;
				SpikeShotMotion() ;
				ChangeStandardState(false) ;
			}
		}
	}

	/// <summary>ジャンプサーブジャンプ</summary>
	public void JumpServe(float _gaugeValue) {
		if(!CheckActionState(ActionState.SERVE_WAIT)) { return ;}
		gaugeValue = _gaugeValue ;
		CharaStop() ;
		LookForward(true) ;
		actionState = ActionState.JUMP_SERVE ;
		SetAction(AiJumpServeJump, true, true) ;
	}

	public void AiJumpServeJump() {
		CAC.MCM.UpdateCursorDir((CAC.BM.CalcServeTagetPos(this, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo)) - GetPos()).normalized, teamNo) ;
		if(CAC.Ball.GetRigid().velocity.y < 0f) {
			// The character jumps when the tossed ball starts falling. The impulse is (forward 0.4
			// + up (1 + jump × 0.05)) × 570, and control then passes to AiJumpServeShot.
			rigid.AddForce((transform.forward * 0.4f + transform.up * (1f + GetCharaParam().jump * 0.05f)) * JUMP_POWER, ForceMode.Impulse);
			SpikeChargeMotion() ;
			SetAction(AiJumpServeShot, true, true) ;
		}
	}
	public void AiJumpServeShot() {
		if(CAC.Ball.GetRigid().velocity.y < 0f) {
			// The character strikes when the ball is below head height or once it has stopped
			// rising, whichever comes first, and its upward speed is then cut to 10%.
			if(CAC.Ball.transform.position.y < GetPos().y + GetCharaHeight() || GetRigid().velocity.y <= 0f) {
		        if(MCM.IsPlayer(teamNo)) {
					CAC.MCM.ServeShot(this, gaugeValue, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo), false) ;
				} else {
					CAC.MCM.ServeShot(this, gaugeValue, ConvertLocalVec(CpuAi.GetServeVec(teamNo)), false) ;
				}
				Vector3 _rigidVel = rigid.velocity ;
				_rigidVel.y *= REBOUND_REFLECT_POWER_MIN_SUPER ;
				rigid.velocity = _rigidVel ;
				CAC.GUM.SetLimitPassCnt(1 - teamNo, CAC.MCM.BALL_TOUCH_LIMIT) ;
				CAC.Ball.SetLastHitChara(this) ;
				SpikeShotMotion() ;
				ChangeStandardState(false) ;
			}
		}
	}

	#endregion

	#region モーション
	/// <summary>モーションをリセットする</summary>
	protected void ResetMotion() {
		// Neutral pose: every part is zeroed except the arms, which sit at 270 on x, and the hip,
		// which is raised to 0.549 local. The other motions set only the parts they change.
		bodyParts.Parts(BodyPartsList.HEAD).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.HIP).SetLocalPosition(0f, 0.549f, 0f) ;
		bodyParts.Parts(BodyPartsList.HIP).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.BODY).SetLocalPosition(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(270f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(270f, 0f, 0f) ;
	}

	/// <summary>走りのモーション</summary>
	protected void MoveAnimation() {
		// Runs only in STANDARD or SERVE_WAIT. While waiting to serve, the shoulders are left
		// alone so the serve-standby arm pose stays in place.
		if(!CheckActionState(CharacterScript.ActionState.STANDARD) && !CheckActionState(CharacterScript.ActionState.SERVE_WAIT)) { return; }
		if(throwAnimationTime > 0f) { return ;	}

		// 腕
		if(!CheckActionState(CharacterScript.ActionState.SERVE_WAIT)) {
			bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2f) * 30f);
			bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2f) * -30f);
		}

		// 足
		bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2f) *  30f);
		bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAnglesX(Mathf.Sin(runAnimationTime * Mathf.PI * 2f) * -30f);
		if(CalcManager.Length(nowPos, prevPos) > 0.0100f) {
			// t advances by displacement × 20 × deltaTime. For example, 0.05 units per frame at 60
			// fps adds about 0.017.
			runAnimationTime	+= CalcManager.Length(nowPos, prevPos) * runAnimationSpeed * Time.deltaTime;
			//走りのモーション半周期ごとに音を1回鳴らす
			if(runAnimationTime >= 0.5f * playSeRunCnt) { playSeRunCnt++ ; PlaySeRun() ;}
			// アニメーション一周のとき最初に戻す　コンボなどでアニメーション速度が変わっても使えるように
			if(runAnimationTime >= 1f)	{ runAnimationTime = 0f ; playSeRunCnt = 1 ;}
			isChangeAnimationNeutral = false ;
		} else if(!isChangeAnimationNeutral) {
            if (runAnimationTime <= 0.25f) { // 前足動作終了
                runAnimationTime -= 1f * Time.deltaTime;
                if (runAnimationTime <= 0f) {
                    runAnimationTime = 0f;
                    isChangeAnimationNeutral = true;
                }
            } else if (runAnimationTime <= 0.5f) { // 後足動作開始
                runAnimationTime += 1f * Time.deltaTime;
                if (runAnimationTime >= 0.5f) {
                    runAnimationTime = 0.5f;
                    isChangeAnimationNeutral = true;
                }
            } else if (runAnimationTime <= 0.75f) { // 後足動作終了
                runAnimationTime -= 1f * Time.deltaTime;
                if (runAnimationTime <= 0.5f) {
                    runAnimationTime = 0.5f;
                    isChangeAnimationNeutral = true;
                }
            } else {
                runAnimationTime += 1f * Time.deltaTime;
                if (runAnimationTime >= 1f) {
                    runAnimationTime = 1f;
                    isChangeAnimationNeutral = true;
                }
            }
        }
	}

	/// <summary>サーブスタンバイモーション</summary>
	public void ServeStandbyMotion() {
		// This motion starts from ResetMotion, so no part keeps its previous pose.
		ResetMotion() ;
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAnglesX(270f);
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAnglesX(270f);
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAnglesX(0f);
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAnglesX(0f);
	}

	/// <summary>ブロックモーション</summary>
	public void BlockMotion() {
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(-170f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(-170f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, 0f) ;
	}

	/// <summary>スパイクタメモーション</summary>
	public void SpikeChargeMotion() {
		bodyParts.Parts(BodyPartsList.HIP).SetLocalEulerAngles(10f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.HEAD).SetLocalEulerAngles(-15f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(-40f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(-115f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(-230f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, 0f) ;		
	}
	/// <summary>スパイクするときのモーション</summary>
	public void SpikeShotMotion() {
		bodyParts.Parts(BodyPartsList.HIP).SetLocalEulerAngles(-15f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.HEAD).SetLocalEulerAngles(10f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(30f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(15f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(-50f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, 0f) ;
		// The 0.25-second timer makes UpdateMethod hold this pose and ignore other logic until it
		// expires.
		throwAnimationTime = 0.25f ;
	}

	/// <summary>トスするときのモーション</summary>
	public void TossStandbyMotion() {
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(-15f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.HEAD).SetLocalEulerAngles(-17f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.HEAD).SetLocalPosition(0f, 0.15f, 0.005f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(205f, 0f, -33f) ;		
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 40f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(205f, 0f, 33f) ;		
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, -40f) ;
	}

	/// <summary>上からトスした後のモーション</summary>
	public void TossAfterMotion() {
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(-170f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(-170f, 0f, 0f) ;		
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, 0f) ;
	}

	/// <summary>ダイビングの準備モーション</summary>
	public void DivingTossStandbyMotion(bool _isRightDiving) {
		// obj is lowered to body height and rolled onto one side, chosen by _isRightDiving.
		// ResetObjPosition undoes both changes.
		obj.SetLocalPosition(0f, GetCharaBodySize() * obj.localScale.x, 0f) ;
		if(_isRightDiving) {
			obj.SetLocalEulerAngles(225f, 90f, 90f) ;
			bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(220f, 0f, 0f) ;		
			bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(30f, 0f, 0f) ;		
		} else {
			obj.SetLocalEulerAngles(315f, 90f, 90f) ;
			bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(30f, 0f, 0f) ;		
			bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(220f, 0f, 0f) ;		
		}
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, 0f) ;
	}

	/// <summary>受けるモーション</summary>
	public void UnderTossMotion() {
		bodyParts.Parts(BodyPartsList.HEAD).SetLocalEulerAngles(-40f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.HIP).SetLocalPosition(0f, 0.5f, -0.117f) ;
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(45f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.BODY).SetLocalPosition(0f, -0.013f, -0.009f) ;
		bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAngles(-20f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAngles(-20f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(270f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(270f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, 0f) ;
	}
	/// <summary>受けた後のモーション</summary>
	public void UnderTossAfterMotion() {
		bodyParts.Parts(BodyPartsList.HEAD).SetLocalEulerAngles(-15f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.BODY).SetLocalEulerAngles(15f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.LEG_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.LEG_R).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_R).SetLocalEulerAngles(260f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.SHOULDER_L).SetLocalEulerAngles(260f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.ARM_L).SetLocalEulerAngles(0f, 0f, 0f) ;
		bodyParts.Parts(BodyPartsList.ARM_R).SetLocalEulerAngles(0f, 0f, 0f) ;
	}
	#endregion

	#region 情報計算
	/// <summary>移動SEを鳴らす</summary>
	protected void PlaySeRun() {
        // The run sound plays only for the character MCM reports as controlled.
        if(MCM.CheckControlChara(this)){
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.RUN, false, 0f, 0.2f, 1f, 0f);
        }
	}
	#endregion
	
	#region 座標・ステ情報
	/// <summary>キャラステータスを変更</summary>
	public void SetActionState(ActionState _state) 	{ actionState = _state;	}

	/// <summary>キャラクターの角度を戻す</summary>
	public void ResetObjPosition() {
		// Undoes dive and knock-back tilts: obj is restored and the root keeps only its yaw. X and
		// Z rotation are frozen again, replacing the Y and Z freeze that CharaKnockBack sets.
		obj.SetLocalPosition(0f, 0f, 0f);
		obj.SetLocalEulerAngles(0f, 0f, 0f) ;
		transform.SetEulerAngles(0f, transform.rotation.eulerAngles.y, 0f) ;
		ResetMotion() ;
		rigid.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ ;
	}

	#endregion
	
	#region 境界判定
	/// <summary>範囲外の判定ルール</summary>
	/// <param name="_pos">位置情報</param>
	/// <returns>判定結果</returns>
	protected bool CheckOutOfBounds(Vector3 _pos) {
		return false ;
	}

	/// <summary>アタックラインの判定</summary>
	/// <param name="_tag">判定するタグ</param>
	protected void RingCheckAction(string _tag) {
	}

	#endregion

	#region ルーチン
	/// <summary>指定時間後にKinematicを解除</summary>
	/// <param name="_delay">待機時間</param>
	/// <returns>[なし]</returns>
	protected IEnumerator _ResetKinematic(float _delay) {
		// This is a coroutine, so it has an effect only when started with StartCoroutine.
		yield return new WaitForSeconds(_delay) ;
		rigid.isKinematic = false;
	}
	#endregion

	#region ボール
	protected virtual void Toss(bool _isNice = false) {
		// The body is stopped before the toss is sent. The player aims with the stick, while a CPU
		// aims from its attack-line anchor toward targetChara, so ChoiceTossTarget must run before
		// a CPU toss.
		CharaStop() ;
		if(CAC.MCM.IsPlayer(teamNo)) {
			CAC.MCM.Toss(this, gaugeValue, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo), isOverToss) ;
		} else {
			CAC.MCM.Toss(this, gaugeValue, (targetChara.GetPos(false) -CAC.FM.GetAttackLineAnchor(teamNo).position).normalized, isOverToss) ;
		}
		prevPos = nowPos = transform.position ;
		// The follow-through pose is applied only for a standing toss; a diving toss keeps the
		// dive pose.
		if(CheckActionState(ActionState.TOSS) ) {
			if(isOverToss) { TossAfterMotion() ;}
			else		   { UnderTossAfterMotion() ;}
		}
		ChangeFreezeState(actionTimeData.freezeTimeToss);
	}
	/// <summary>スパイクで打つ</summary>
	protected virtual void Spike() {
		Debug.Log("スパイク") ;
		// Below net top + 1.5 ball sizes, the ball is lifted to exactly that height. Otherwise it
		// is placed 1.25 body sizes in front at head height, so each spike starts from a fixed
		// point.
		if(CAC.BM.GetBallPos(false).y < CAC.FM.GetFieldData().GetNetTopPos().y + CAC.BM.GetBallSize() * 1.5f) {
			Vector3 _ballPos = CAC.BM.GetBallPos() ;
			_ballPos.y = CAC.FM.GetFieldData().GetNetTopPos().y + CAC.BM.GetBallSize() * 1.5f ;
			CAC.Ball.transform.position = _ballPos ;
		} else {
			Vector3 _ballPos = GetPos() + transform.forward * GetCharaBodySize() * 1.25f ;
			_ballPos.y += GetCharaHeight() ;
			CAC.Ball.transform.position = _ballPos ;
		}
        if(CAC.MCM.IsPlayer(teamNo)) {
			CAC.MCM.Spike(this, gaugeValue, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo), false) ;
		} else {
			CAC.MCM.Spike(this, gaugeValue, ConvertLocalVec(CpuAi.GetSpikeVec(teamNo)), false) ;
		}
		SpikeShotMotion() ;
		prevPos = nowPos = transform.position ;
		Vector3 _rigidVel = rigid.velocity ;
		_rigidVel.y = 0;
		rigid.velocity = _rigidVel ;
		// The character enters SPIKE_AFTER for 0.25 seconds on the CharaIgnoreBall layer.
		// StateSpikeAfter, or a landing in OnCollisionEnter, puts it back on Character.
		actionState = ActionState.SPIKE_AFTER ;	  
		spikeAfterTime = actionTimeData.spikeAfterTime ;
		SettingLayer("CharaIgnoreBall") ;
	}
	/// <summary>ふわりと返す</summary>
	protected virtual void Attack(bool _isNice = false) {
		Debug.Log("アタック") ;
		CharaStop() ;
		if(CAC.MCM.IsPlayer(teamNo)) {
			CAC.MCM.Attack(this, gaugeValue, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo), false) ;
		} else {
			// A CPU receive-attack always returns along Vector3.back × 0.75.
			CAC.MCM.Attack(this, gaugeValue, Vector3.back * 0.75f, false) ;
		}
		prevPos = nowPos = transform.position ;
		Vector3 _rigidVel = rigid.velocity ;
		_rigidVel.y = 0;
		rigid.velocity = _rigidVel ;
		ChangeFreezeState(1f);
	}

	/// <summary>ブロックする</summary>
	protected virtual void Block(bool _isNice = false, bool _isMiss = false) {
		// Unlike Toss and Attack, the body is not stopped first. Only the vertical velocity is
		// zeroed below, so any horizontal drift carries on.
		if(CAC.MCM.IsPlayer(teamNo)) {
			CAC.MCM.Block(this, gaugeValue, CAC.CM.GetMoveDir(teamNo) * CAC.CM.GetMoveLength(teamNo), _isNice, _isMiss) ;
		} else {
			CAC.MCM.Block(this, gaugeValue, CpuAi.GetBlockVec(teamNo), _isNice, _isMiss) ;
		}
		prevPos = nowPos = transform.position;
		Vector3 _rigidVel = rigid.velocity;
		_rigidVel.y = 0;
		rigid.velocity = _rigidVel;
		ChangeFreezeState(1f);
	}

	/// <summary>ボールのタッチミス</summary>
	protected virtual void MissTouch() {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.KICK, false, 0f, 0.5f, 1f, 0f);
        // The second argument is true while the character is in the air in JUMP, SPIKE or
        // SPIKE_AFTER.
        CAC.MCM.MissTouch(this, CheckActionState(ActionState.JUMP) || CheckActionState(ActionState.SPIKE) || CheckActionState(ActionState.SPIKE_AFTER)) ;
		CharaKnockBack() ;
	}

	/// <summary>判定ルール：ポジションタイプはどれかを判定する</summary>
	/// <param name="_type">判定するポジションタイプ</param>
	/// <returns>判定結果</returns>
	public bool CheckPositionType(GameDataParams.PositionType _type) {
		return positionType == _type ;
	}
	public bool CheckCharaHide() {
		return !bodyParts.bodyAnchor.activeSelf ;
	}

	protected bool CheckBallSteal(CharacterScript _chara, bool _ballHit, bool _backPress = false) {
		return false;
	}

	protected virtual bool CheckKnockBackChara() {
		// A ball last hit by a teammate never knocks this character back. Otherwise the method
		// returns true only for a character that is frozen or in SPIKE_AFTER.
		if(CAC.Ball.GetLastHitChara().teamNo == teamNo) { return false ;}
		if(CheckActionState(ActionState.FREEZE) || CheckActionState(ActionState.SPIKE_AFTER) ) { return true ;}

		if(MCM.IsPlayer(TeamNo)) { return false ;}
		return false ;
	}

    //サーブのスタンバイ位置にいるかどうか判定
    public bool CheckKickoffPosition() {
        // Arrival at the game-start standby position uses the same 0.1 radius as movement.
        if (CalcManager.Length(gameStartStandbyPos, GetPos()) <= STOP_CHECK_DISTANCE) { 
			return true ; 
		}
		return false ;
    }
	#endregion

	#region 外部公開
	public bool CheckObj(GameObject _obj) {
		// Matches either the root object or the collider child obj.
		return _obj == obj.gameObject || gameObject == _obj;
	}
	public bool CheckActionState(ActionState _state) 	{ return actionState == _state ;}
	public bool CheckPositionState(PositionState _state) 	{ return  positionState == _state ;}
	public Vector3 CheckCanIntrusionArea(Vector3 _pos) {
		return _pos ;
	}
	public Rigidbody GetRigid() 				{ return rigid ;}
	public Vector3 GetMoveVec() 				{ return nowPos -prevPos ;}
	public Vector3 GetPos(bool _isLocal = false) {
        if (_isLocal) { return transform.localPosition; }
        return transform.position;
	}
	public CapsuleCollider GetCollider() { return charaCollider ; }
	public float GetCharaBodySize() { return charaBodySize ; }
	public float GetCharaHeight() { return charaHeight ; }
	public Vector3 GetFormationPos(bool _world = true) {
		Vector3 _tempLocalPos;
		// The method starts from the anchor's local position. formationPos is overwritten on every
		// call, so the field always holds the latest result.
		formationPos = _tempLocalPos = formationAnchor.localPosition ;
		if(CAC.MGM.CheckGameState(MainGameManager.GameState.IN_PLAY) || CAC.MGM.CheckGameState(MainGameManager.GameState.SERVE) || CAC.MGM.CheckGameState(MainGameManager.GameState.SERVE_STANDBY)) {
			// When the other team controls the ball, during the first 0.75 seconds of a free ball
			// everyone moves halfway toward depth 0.5 in percent space, z' = z + (0.5 − z) × 0.5,
			// so 0.9 becomes 0.7. After that, front-zone players stand one body size behind the
			// centre line.
			if(CAC.MCM.BallControllTeam != teamNo) {
				if(CAC.Ball.IsServeBall) { 
				} else if(CAC.BM.CheckBallState(BallManager.BallState.FREE)) {
					if(CAC.BM.GetBallControlTime() <= 0.75f){
						_tempLocalPos = CAC.FM.ConvertLocalPosPer(CAC.FM.ConvertWorldPos(formationPos, teamNo), teamNo) ;
						_tempLocalPos.z += ((0.5f - _tempLocalPos.z) * 0.5f) ;
						formationPos = CAC.FM.ConvertPosPerToLocal(_tempLocalPos) ;
					} else {
						if(CheckPositionState(PositionState.FRONT_ZONE)) {
							formationPos.z = CAC.FM.ConvertLocalPos(CAC.FM.GetFieldData().GetCenterPos() + (ConvertLocalVec(Vector3.back) * GetCharaBodySize()), teamNo).z  ;
						} 
					}
				}
			} else {
				// On the team's own serve, front-zone players take the same halfway pull toward
				// 0.5.
				if(CAC.Ball.IsServeBall) {
					if(CheckPositionState(PositionState.FRONT_ZONE)) {
						_tempLocalPos = CAC.FM.ConvertLocalPosPer(CAC.FM.ConvertWorldPos(formationPos, teamNo), teamNo) ;
						_tempLocalPos.z += ((0.5f - _tempLocalPos.z) * 0.5f) ;
						formationPos = CAC.FM.ConvertPosPerToLocal(_tempLocalPos) ;
					} else {
						if(debugShowData.other) { Debug.Log("teamNo = " + teamNo+ " : No." + charaNo + " : name = " + gameObject.name);}
					}
				} else if(CAC.BM.CheckBallState(BallManager.BallState.FREE)) {
					// On a free ball last hit by the opponent, only the front zone is pulled in.
					// On the team's own last hit, everyone is pulled in if it is the last touch,
					// the predicted drop is in the front zone after a front-zone hit, or the
					// controlled player is spiking.
					if(CAC.Ball.GetLastHitChara().teamNo != teamNo) {
						if(CheckPositionState(PositionState.FRONT_ZONE)) {
							_tempLocalPos = CAC.FM.ConvertLocalPosPer(CAC.FM.ConvertWorldPos(formationPos, teamNo), teamNo) ;
							_tempLocalPos.z += ((0.5f - _tempLocalPos.z) * 0.5f) ;
							formationPos = CAC.FM.ConvertPosPerToLocal(_tempLocalPos) ;
						} 
					} else if(CAC.MCM.CheckLastTouch() || 
								(CAC.Ball.GetLastHitChara().CheckPositionState(PositionState.FRONT_ZONE) && CAC.FM.CheckInFrontZone(CAC.FM.ConvertLocalPos(CAC.BM.GetBallDropPrediPos(), teamNo), teamNo)) ||
								CAC.MCM.GetControlChara(teamNo).CheckActionState(ActionState.SPIKE)) {
						_tempLocalPos = CAC.FM.ConvertLocalPosPer(CAC.FM.ConvertWorldPos(formationPos, teamNo), teamNo) ;
						_tempLocalPos.z += ((0.5f - _tempLocalPos.z) * 0.5f) ;
						formationPos = CAC.FM.ConvertPosPerToLocal(_tempLocalPos) ;
					}
				}
			}
		}
		// In every game state, back-zone players are kept 0.05 in percent space behind the attack
		// line.
		if(CheckPositionState(PositionState.BACK_ZONE)) {
			_tempLocalPos = CAC.FM.ConvertLocalPosPer(CAC.FM.ConvertWorldPos(formationPos, teamNo), teamNo) ;
			_tempLocalPos.z = Mathf.Min(_tempLocalPos.z, CAC.FM.ConvertLocalPosPer((CAC.FM.GetAttackLineAnchor(teamNo)).position, teamNo).z - 0.05f) ;
			formationPos = CAC.FM.ConvertPosPerToLocal(_tempLocalPos) ;
			if(debugShowData.other) { Debug.Log("teamNo = " + teamNo+ " : No." + charaNo + " : name = " + gameObject.name + " : formationPos(" + formationPos.x + "," + formationPos.y + "," + formationPos.z + ")" );}
        }

		// The result is converted through the anchor's parent, so the world result is also what
		// the field holds.
		if(_world) {
			formationPos = formationAnchor.parent.TransformPoint(formationPos);
		}
		return formationPos ;
	}
	public ActionState GetActionState() { return actionState ;}
	public float GetControlInterval() { return controlInterval ;}
	public float GetMoveInterval() { return moveDelay ;}
	public string GetName() { return name ;}
	public int GetUniformNumber() { return uniformNumber ;}
	public GameDataParams.PositionType GetPositionType() 	{ return positionType ;}
	public StatusType GetCharaParam() { return charaParam;}
	public StatusData GetStatusData() 				{ return statusData ;}
	public float GetStaminaPer() { return 1; }
	public PositionState GetPositionState() { return positionState ;}
	public Transform GetFormationAnchor() { return formationAnchor ;}
	public Vector3   GetLookBallPos() { return lookBallPos ;}
	public bool IsBallAction() { return isBallAction ;}
	public Vector3 CheckNoEntryArea(Vector3 _pos) {
		return _pos ;
	}
	//ポインタや回転の情報をセットする
	public void SetPositionType(GameDataParams.PositionType _type) { positionType = _type ;}
	public void SetPositionState(PositionState _state) { positionState = _state;}
	public void SetFormation(int _formationNo, Transform _formationAnchor){ 
		formationNo = _formationNo ;
		formationAnchor = _formationAnchor ;		
	}
	public void SetFormationAnchor(Transform _formationAnchor){ 
		formationAnchor = _formationAnchor ;		
	}

	protected bool FirstActionCall() {
		// Returns true on the first call after an action change and false afterwards.
		bool _temp = isInitAiAction ;
		isInitAiAction = true ;
		return !_temp ;
	}

	public void SetAction(AiActionMethod _action, bool _immediate = true, bool _forcibly = false) {
		// A repeat of the current first action is ignored unless forced. A non-immediate change
		// waits until actionChangeInterval has run out, which is 1 second after the last change.
		if(aiActionMethod.Count > 0 && aiActionMethod[0] == _action && !_forcibly ) { return ;}
		if(actionChangeInterval <= 0f || _immediate) {
			aiActionMethod.Clear() ;
			aiActionMethod.Add(_action);
			aiActionTime = 0f;
			actionChangeInterval = 1f ;
			isCallAiAction = false ;
			isInitAiAction = false ;
			this.movePoslist.Clear() ;
			// The zero seed guarantees that movePoslist[0] exists for actions that write their
			// goal there.
			this.movePoslist.Add(CalcManager.mVector3Zero);
		}
	}

	public void SetNextAction(AiActionMethod _action, bool _immediate = true) {
		// Compares against the top of the stack rather than the bottom, and leaves movePoslist
		// untouched.
		if(aiActionMethod.Count > 0 && aiActionMethod[aiActionMethod.Count-1] == _action ) { return ;}
		if(actionChangeInterval <= 0f || _immediate) {
			aiActionMethod.Add(_action);
			aiActionTime = 0f;
			actionChangeInterval = 1f ;
			isCallAiAction = false ;
			isInitAiAction = false ;
		}
	}

	/// <summary>AI行動を呼ぶ</summary>
	public void AiAction() {
		// While the ball is free, lookBallPos is refreshed every frame; otherwise it is refreshed
		// every CPU search interval. It is the ball's position plus its move vector.
		if(ballSearchInterval <= 0f || BM.CheckBallState(BallManager.BallState.FREE)) {
			lookBallPos = BM.GetBallPos(true) + Ball.GetMoveVec(false) ;
			ballSearchInterval = CpuAi.GetBallSearchInterval(teamNo) ;
		} else {
			ballSearchInterval -= Time.deltaTime;
		}
		// A null top entry, which is what ChangeFreezeState sets, runs nothing, and aiActionTime
		// and ignoreObstacleTime do not advance during that time.
		if(aiActionMethod != null && aiActionMethod.Count > 0 && aiActionMethod[aiActionMethod.Count - 1] != null) {
			AiState = aiActionMethod[aiActionMethod.Count - 1].Method.Name ;
			aiActionMethod[aiActionMethod.Count - 1]();
			isCallAiAction = true ;
			aiActionTime += Time.deltaTime ;
            ignoreObstacleTime -= Time.deltaTime;
		}
		actionChangeInterval -= Time.deltaTime ;
	}

	/// <summary>移動先に移動する（移動時の障害物を回避する）</summary>
	/// <param name="_maxSpeed">最大移動速度</param>
	/// <param name="_stopDistance">到着したとみなす距離</param>
	/// <param name="_speedMag">スピードの倍率補正</param>
	/// <returns>移動先への到着判定（到着：false、移動中：true）</returns>
	protected bool MoveTarget(float _maxSpeed, float _stopDistance, float _speedMag = 1.0f) {
		// Steers toward the last waypoint. Within _stopDistance it pops that waypoint and still
		// returns true; it returns false only when the single remaining waypoint is reached.
		if(CalcManager.Length(movePoslist[movePoslist.Count -1], GetPos()) > _stopDistance) {
			if(movePosChangeInterval <= 0f && ignoreObstacleTime <= 0f) {
				// Drops detours already within one body size. Index 0, the goal, is never removed
				// here.
				for(int i = movePoslist.Count-1; i > 0; i--) {
					float _length = CalcManager.Length(movePoslist[i], GetPos(false));
	            	if(_length <= GetCharaBodySize()) {
						movePoslist.RemoveAt(i) ;
						continue ;
					}
				}
				// With detours present, the method finds the first waypoint from index 0 with a
				// clear straight path and discards every waypoint after it. If none is clear,
				// nothing is discarded.
				if(movePoslist.Count >= 2) {
					int _changeIndex = movePoslist.Count ;
					for(int i = 0; i < movePoslist.Count; i++) {
						Vector3 _checkTargetVec = movePoslist[i] - GetPos() ;
						if(!CheckCharacterFront(_checkTargetVec, _checkTargetVec.magnitude)) {
							_changeIndex = i ;
							break ;
						}
					}
					for(int i = movePoslist.Count-1; i > _changeIndex; i--) {
						movePoslist.RemoveAt(i) ;
					}
				}				
				Vector3 _pos = movePoslist[movePoslist.Count -1] ;
	            // A new detour is added when something blocks the current target, except for the
	            // human-controlled character, and re-planning then waits 0.2 seconds.
	            if(CheckChangeTargetPos(ref _pos, _pos, false) && !CAC.MCM.CheckControlChara(this)) {
					movePoslist.Add(_pos) ;
	            	movePosChangeInterval = 0.2f ;
				}
			}
			// The requested speed is min(distance, _maxSpeed), so the character slows as it gets
			// close. Move then applies its own minimum of 0.3.
			Move((movePoslist[movePoslist.Count -1] - GetPos()).normalized, Mathf.Min(CalcManager.Length(movePoslist[movePoslist.Count -1], GetPos()), _maxSpeed), _speedMag) ;
		} else if(movePoslist.Count > 1) {
			movePoslist.RemoveAt(movePoslist.Count-1) ;
		} else {
			return false ;
		}
		return true ;
	}

	public void StartMovePos(Vector3 _pos, float _moveTime, float _moveSpeedMag = 1f, bool _isReturn = false) {
		SetAction(AiMovePos, true, true) ;
		ResetObjPosition() ;
		movePos = _pos ;
		// The goal's height is taken from the ball's local y.
		movePos.y = BM.GetBallPos(true).y ;
		movePoslist.Clear();
		movePoslist.Add(movePos);
		isMovePos = true ;
		// When a return is requested, the current position is saved so AiMovePos can come back to
		// it once.
		if(_isReturn) {
			isMoveReturn = true ;
			moveReturnPos = transform.position ;
		}
		// Clears any kinematic state left by RigidStop so the forces from Move take effect.
		rigid.isKinematic = false;
		moveSpeedMag = _moveSpeedMag ;
		Debug.Log("移動先 = " + _pos) ;
		actionState = ActionState.MOVE_POS ;
	}
	public void AiMovePos() {
		if(!isMovePos) { return;}
		if(MoveTarget(SYSTEM_MOVE_SPEED, STOP_CHECK_DISTANCE, Mathf.Max(Mathf.Min((movePos - GetPos(false)).magnitude * moveSpeedMag, SYSTEM_SPEED_MAX), SYSTEM_SPEED_MIN))) { 
		} else {
			// On arrival the character snaps onto the goal. If a return is pending, it restarts
			// toward the saved start with the same multiplier and no further return.
			isMovePos = false ;
			rigid.MovePosition(movePos) ;
			if(isMoveReturn) {
				isMoveReturn = false ;
				StartMovePos(moveReturnPos, 0f, moveSpeedMag, false) ;
			}
		}
	}

    /// <summary>キャラクターの位置を設定する</summary>
    /// <param name="_pos">位置情報</param>
    public void SettingGameStartPos(Vector3 _pos) {
		ResetObjPosition() ;
		gameStartStandbyPos = _pos ;
		transform.position = gameStartStandbyPos;
		ResetPosData() ;
    }

	/// <summary>キャラクターを待機位置へ移動する</summary>
	/// <returns>スタンバイの変更（スタンバイ終了：true）</returns>
	protected bool RunTowardTarget(Vector3 _pos, float _maxSpeed, float _speedMag = 1.0f) {
		// Unlike MoveTarget, this returns true on arrival and false while still moving.
		if(CalcManager.Length(_pos, GetPos()) > STOP_CHECK_DISTANCE) {
			Move((_pos - GetPos()).normalized, Mathf.Min(CalcManager.Length(_pos, GetPos()), _maxSpeed), _speedMag) ;
			return false ;
		}
		return true ;
	}

	/// <summary>キャラクターを指定時間だけ目標へ走らせる</summary>
	/// <returns>移動中：true、時間経過：false</returns>
	protected bool RunTargetCertainTime(Vector3 _pos, float _time, float _moveSpeed) {
		// runTime is a shared field, reset to zero only when the time runs out, so an interrupted
		// run continues its old count.
		runTime += Time.deltaTime ;
		if(runTime <= _time) {
			Move((_pos - GetPos()).normalized, _moveSpeed);
			return true;
		} else {
			runTime = 0f ;
			return false ;
		}
	}

	/// <summary>キャラクターをベンチに戻す</summary>
	public void SettingReturnBench(Vector3 _benchPos){ 
		rigid.isKinematic = false;
		ResetObjPosition() ;
		returnBenchPos = _benchPos ;
		SetAction(AiReturnBench, true, true) ;
	}

	/// <summary>ベンチ&GMルーム移動先に移動する</summary>
	public void AiReturnBench() {
		// On the first call the path is set, and the InvisibleChara layer keeps the character out
		// of other players' capsule casts.
		if(FirstActionCall()) {
			movePoslist.Clear() ;
			movePoslist.Add(returnBenchPos) ;
			SettingLayer("InvisibleChara");
		}
		// The character is hidden once it is within 1.5 body sizes of the bench spot, instead of
		// walking all the way.
		if(CalcManager.Length(returnBenchPos, GetPos()) <= GetCharaBodySize() * 1.5f) {
			ShowCharacter(false);
		} else {
			Move((returnBenchPos - GetPos()).normalized, Mathf.Min(CalcManager.Length(returnBenchPos, GetPos()), SYSTEM_MOVE_SPEED), Mathf.Max(Mathf.Min((returnBenchPos - GetPos()).magnitude, SYSTEM_SPEED_MAX), SYSTEM_SPEED_MIN));
		}
	}
	public void AiReturnFromBench() {
		// The goal is re-read each frame because GetFormationPos moves with the game state.
		movePoslist[0] = GetFormationPos() ;
		if(MoveTarget(RUN_SPEED, STOP_CHECK_DISTANCE, Mathf.Max(Mathf.Min((movePoslist[0] - GetPos()).magnitude, SYSTEM_SPEED_MAX), SYSTEM_SPEED_MIN))) {
		} else {
			LookForward(false) ;
		}
	}
	#endregion

	#region KickOff
	public void SetGoalProduction(int _goalTeam) {
		
		actionState = ActionState.GOAL_PRODUCTION ;
		ResetObjPosition() ;
		// The scoring team hops at random intervals, first after 0.5 to 0.75 seconds and then
		// every 1 to 2 seconds, each hop an upward impulse of 300.
		if(_goalTeam == teamNo) { 
			joyJumpInterval = Random.Range(0.5f, 0.75f) ;
			SetAction(AiJoy, true, true) ;
		} else {
			SetAction(AiDespair, true, true) ;
		}
	}
	public void AiDespair() {
	}
	public void AiJoy() {
		joyJumpInterval -= Time.deltaTime ;
		if(joyJumpInterval <= 0f) {
			joyJumpInterval = Random.Range(1f, 2f);
			rigid.AddForce(Vector3.up * 300f, ForceMode.Impulse);
		}
	}
	#endregion

	#region 行動AI処理

	public bool CheckMoveBallDropPorediPos() {
		if(CAC.MGM.CheckGameState(MainGameManager.GameState.IN_PLAY) && !CAC.MCM.CheckLastTouched()) {
			// Because && binds tighter than ||, this means: own team hit last and the ball will
			// not land in the opponent's court, or the ball will land in this team's court.
			if(CAC.Ball.GetLastHitChara().TeamNo == teamNo && !CAC.FM.CheckInCourt(CAC.BM.GetBallDropPrediPos(), 1 - teamNo, 0f) || CAC.FM.CheckInCourt(CAC.BM.GetBallDropPrediPos(), teamNo, 0f)) {
				// Otherwise allowed unless the ball is a serve last controlled by this team. A
				// serve also ignores the move delay.
				if(CAC.Ball.GetLastControlChara().teamNo != teamNo || !CAC.Ball.IsServeBall) {
					if(GetMoveInterval() <= 0f || CAC.Ball.IsServeBall) {
						return true ;
					}
				}
			} 
		} 
		return false ;
	}
 
	public void MoveBallDropPorediPos() {
		// The target is offset from the predicted drop point, along the line from the character
		// toward the centre circle, by half the ball's speed. A move vector of length 0.4 puts it
		// 0.2 farther from the centre.
		Vector3 _movePos = CAC.BM.GetBallDropPrediPos() - (FM.GetFieldData().CenterCircle.transform.position - GetPos(false)).normalized * (CAC.Ball.GetMoveVec(false).magnitude * 0.5f);
		movePoslist[0] = _movePos ;
		// While running the character faces the predicted drop; on arrival it faces the ball.
		if(!MoveTarget(Mathf.Min((movePoslist[0] - GetPos()).magnitude, SYSTEM_MOVE_SPEED), STOP_CHECK_DISTANCE)) {
			LookTarget(CAC.BM.GetBallPos(true)) ;
		} else {
			LookTarget(CAC.BM.GetBallDropPrediPos()) ;
		}
	}

	public void MoveBlockingPos() {
		Vector3 _movePos ;
		// When the ball will land in the controlling team's front zone, the character matches its
		// x and stands one body size behind the centre line. Otherwise it keeps its formation
		// spot.
		if(CAC.FM.CheckInCourt(CAC.BM.GetBallDropPrediPosGround()) && CAC.FM.CheckInFrontZone(CAC.FM.ConvertLocalPos(CAC.BM.GetBallDropPrediPosGround(), CAC.MCM.BallControllTeam), CAC.MCM.BallControllTeam)) {
			_movePos.x = CAC.BM.GetBallDropPrediPos().x ;
			_movePos.y = GetPos(false).y ;
			_movePos.z = (CAC.FM.GetFieldData().GetCenterPos() + ConvertLocalVec(Vector3.back) * GetCharaBodySize()).z ;
		} else {
			_movePos = GetFormationPos() ;
		}
		movePoslist[0] = _movePos ;
		if(!MoveTarget(Mathf.Min((movePoslist[0] - GetPos()).magnitude, SYSTEM_MOVE_SPEED), STOP_CHECK_DISTANCE)) {
			LookTarget(CAC.BM.GetBallPos(true)) ;
		} else {
			LookTarget(CAC.BM.GetBallDropPrediPos()) ;
		}
	}

	public void MoveFormationPos() {
		movePoslist[0] = GetFormationPos() ;
		if(!MoveTarget(Mathf.Min((movePoslist[0] - GetPos()).magnitude, SYSTEM_MOVE_SPEED), STOP_CHECK_DISTANCE)) {
			LookTarget(CAC.BM.GetBallPos(true)) ;
		} else {
			LookTarget(CAC.BM.GetBallDropPrediPos()) ;
		}
	}

	/// <summary>AI：フォーメーションの指定位置に移動する（コート内）</summary>
	public void AiMoveFormationPosition() {
        // The multiplier is set only on the first call, and MoveTarget below is given its own
        // multiplier.
        if(FirstActionCall()) {
			moveSpeedMag = 2f ;
		}
		if(debugShowData.other) { Debug.Log("フォーメーションポジション移動") ;}
		movePoslist[0] = GetFormationPos() ;
		if(MoveTarget(RUN_SPEED, STOP_CHECK_DISTANCE, Mathf.Max(Mathf.Min((movePoslist[0] - GetPos()).magnitude, SYSTEM_SPEED_MAX), SYSTEM_SPEED_MIN))) {
		} else {
			LookForward(false) ;
		}
	}

	/// <summary>AI：データ整理用</summary>
	public void AiStandby() {}
	/// <summary>待機状態へ移行する</summary>
	protected void ChangeStandardState(bool _resetMotion = true) {
		// The _resetMotion parameter is not read. Every call resets the pose through
		// ResetObjPosition.
		actionState = ActionState.STANDARD;
		ResetObjPosition() ;
		SetAction(AiStandby, true, true) ;
	}

	/// <summary>フリーズ状態へ移行する</summary>
	/// <param name="_time">フリーズ時間</param>
	protected void ChangeFreezeState(float _time) {
		// A libero gets zero freeze, so StateFreeze returns it to STANDARD on the next update. The
		// null action stops all AI calls while frozen.
		if(CheckPositionType(GameDataParams.PositionType.LIBERO)) {
			freezeTime = 0f ;
		} else {
			freezeTime = _time ;
		}
		actionState = ActionState.FREEZE ;
		SetAction(null, true, true) ;
	}
	public void StateFreeze() {
		freezeTime-= Time.deltaTime ;
		if(freezeTime <= 0.0f) {
			ChangeStandardState() ;
		}
	}

	public void AiAttackMovePosition() {
		movePoslist[0] = GetFormationPos() ;
		// When the predicted landing is within 2 body sizes of the formation spot, the last hitter
		// moves to the controlled teammate's formation spot and the others step 2 body sizes away
		// from the landing.
		if(CAC.BM.GetBallDropPrediPosGroundDistance(movePoslist[0]) <= GetCharaBodySize() * 2f) {
			if(CAC.Ball.GetLastHitChara() == this) {
				movePoslist[0] = CAC.MCM.GetControlChara(teamNo).GetFormationPos() ;
			} else {
				movePoslist[0] = movePoslist[0] - (CAC.BM.GetBallDropPrediPosGround() - movePoslist[0]).normalized * GetCharaBodySize() * 2f ;
			}
		}
		if(MoveTarget(Mathf.Min((movePoslist[0] - GetPos()).magnitude, SYSTEM_MOVE_SPEED), STOP_CHECK_DISTANCE)) {

		} else {
			LookForward(false) ;
		}
	}

	/// <summary>AI：攻撃アクション</summary>
	public void AttackAction(float _gaugeValue, bool _canNotSpike = false) {
		// The character spikes when the ball is above the net or this is the last touch, it is not
		// a back-zone player standing in the front zone, spiking is allowed and it is not a
		// libero. Otherwise it falls through to a receive-style ATTACK with the gauge forced to
		// 0.5.
		if(!CheckActionState(ActionState.STANDARD)) { return ;}
		gaugeValue = _gaugeValue ;
		if(CAC.BM.CheckBallUpperNet() || CAC.MCM.CheckLastTouch()) {
			if(!CheckPositionState(PositionState.BACK_ZONE) || !CAC.FM.CheckInFrontZone(this)) {
				if(!_canNotSpike && !CheckPositionType(GameDataParams.PositionType.LIBERO)) {
					CharaStop() ;
					actionState = ActionState.SPIKE ;
					SpikeChargeMotion() ;
					if(CAC.FM.CheckInFrontZone(this)) {
						// The jump mixes 0.15 toward the ball with an upward (1 + jump × 0.05),
						// scaled by 550 from the front zone or by the back-attack power elsewhere.
						rigid.AddForce(((CAC.BM.GetBallPos(true) - GetPos()). normalized * REBOUND_REFLECT_POWER_MAX_SUPER + transform.up * (1f + GetCharaParam().jump * 0.05f)) * JUMP_POWER_SPIKE, ForceMode.Impulse);
					} else {
						rigid.AddForce(((CAC.BM.GetBallPos(true) - GetPos()). normalized * REBOUND_REFLECT_POWER_MAX_SUPER + transform.up * (1f + GetCharaParam().jump * 0.05f)) * JUMP_POWER_BACK_ATTACK, ForceMode.Impulse);
					}
					LookForward(false) ;
					SetAction(AiSpike, true, true);
					return ;
				}
			} 
		}
		actionState = ActionState.ATTACK ;
		actionInterval = actionTimeData.attackTime ;
		UnderTossMotion() ;
		gaugeValue = 0.5f ;
		SetAction(AiAttack, true, true);
	}

	public bool CheckDivingAttack() {
		// A dive is chosen when the drop is at least 2 body sizes away and the ball is below the
		// net top.
		return CalcManager.Length(CAC.BM.GetBallDropPrediPos(), GetPos()) >= GetCharaBodySize() * DIVING_DISTANCE_CORR  && CAC.BM.GetBallPos(false).y < CAC.FM.GetFieldData().GetNetTopPos().y ;
	}

	/// <summary>AI：ダイビングアタック</summary>
	public void DivingAttack(float _gaugeValue) {
		if(!CheckActionState(ActionState.STANDARD)) { return ;}
		gaugeValue = _gaugeValue ;
		// Velocity is set directly to (direction + 0.3 up) × min(distance × 4, 5.5), so a drop 1
		// unit away launches at a scale of 4.
		CalcManager.mCalcVector3 = ((CAC.BM.GetBallDropPrediPosGround() - GetPos()).normalized + Vector3.up * 0.3f) * Mathf.Min((CAC.BM.GetBallDropPrediPosGround() - GetPos()).magnitude * DIVING_POWER, DIVING_POWER_MAX) ;
		rigid.velocity = CalcManager.mCalcVector3 ;
		// The dive side follows the sign of x in team-relative coordinates.
		DivingTossStandbyMotion((ConvertLocalVec(CalcManager.mCalcVector3).x > 0f));
		LookTarget(CAC.BM.GetBallDropPrediPosGround()) ;
		actionInterval = actionTimeData.attackTime * 0.5f ;
		actionState = ActionState.DIVING_ATTACK ;
	}

	/// <summary>AI：データ整理用</summary>
	public void AiAttack() {}
	/// <summary>ふわりと返す</summary>
	protected void StateAttackAction() {
		actionInterval -= Time.deltaTime ;
		if(actionInterval <= 0.0f) {
			ChangeFreezeState(actionTimeData.freezeTimeToss);
		}
	}

	/// <summary>AI：データ整理用</summary>
	public void AiSpike() {}
	private void StateSpikeAfter() {
		// When the timer runs out, the character returns to Character and freezes for 0.75
		// seconds.
		spikeAfterTime -= Time.deltaTime;
		if(spikeAfterTime <= 0.0f) {
		    SettingLayer("Character");
			ChangeFreezeState(0.75f) ;
		}
	}

	/// <summary>AI：トス上げアクション</summary>
	public void TossAction(float _gaugeValue) {
		if(!CheckActionState(ActionState.STANDARD)) { return ;}
		gaugeValue = _gaugeValue ;
		actionInterval = actionTimeData.tossTime ;
		// There are three kinds of toss. A drop 2 or more body sizes away gives a dive with 0.2
		// upward and half the toss time. A front-zone non-libero touching after a teammate gives
		// an overhand set. Anything else gives an underhand receive.
		if(CalcManager.Length(CAC.BM.GetBallDropPrediPos(), GetPos()) >= GetCharaBodySize() * DIVING_DISTANCE_CORR) {
			CalcManager.mCalcVector3 = ((CAC.BM.GetBallDropPrediPosGround() - GetPos()).normalized + Vector3.up * REBOUND_REFLECT_POWER_MIN) * Mathf.Min((CAC.BM.GetBallDropPrediPosGround() - GetPos()).magnitude * DIVING_POWER, DIVING_POWER_MAX) ;
			Debug.Log("ダイビング力 = " + (CAC.BM.GetBallDropPrediPosGround() - GetPos()).magnitude * DIVING_POWER) ;
			rigid.velocity = CalcManager.mCalcVector3 ;
			DivingTossStandbyMotion((ConvertLocalVec(CalcManager.mCalcVector3).x > 0f));
			LookTarget(CAC.BM.GetBallDropPrediPosGround()) ;
			actionInterval *= 0.5f ;
			actionState = ActionState.DIVING_TOSS ;
			isOverToss = false ;
		} else if(CAC.FM.CheckInFrontZone(this) && !CheckPositionType(GameDataParams.PositionType.LIBERO) && CAC.Ball.GetLastHitChara().teamNo == teamNo) {
			TossStandbyMotion() ;
			isOverToss = true ;
			actionState = ActionState.TOSS ;
		} else {
			UnderTossMotion() ;
			isOverToss = false ;
			actionState = ActionState.TOSS ;
		}
		SetAction(AiToss, true, true);
	}
	protected void StateTossAction() {
		actionInterval -= Time.deltaTime ;
		if(actionInterval <= 0.0f) {
			ChangeFreezeState(actionTimeData.freezeTimeToss);
		}
	}
	protected void StateDivingTossAction() {
		actionInterval -= Time.deltaTime ;
		if(actionInterval <= 0.0f) {
			ChangeFreezeState(actionTimeData.freezeTimeToss);
		}
	}

	/// <summary>AI：データ整理用</summary>
	public void AiToss() {}
	public void AiMoveBlockPosition() {
		if(FirstActionCall()) { 
		}

		movePoslist[0] = GetFormationPos() ;
		if(MoveTarget(Mathf.Min((movePoslist[0] - GetPos()).magnitude, SYSTEM_MOVE_SPEED), STOP_CHECK_DISTANCE)) {

		} else {
			LookForward(false) ;
		}
	}

	/// <summary>AI：被ジャンプアクション</summary>
	public void JumpAction(float _gaugeValue)  {
		if(!CheckActionState(ActionState.STANDARD)) 			{ return ;}
		actionState = ActionState.JUMP ;
		BlockMotion() ;
		CharaStop() ;
		LookForward(false) ;
		gaugeValue = _gaugeValue ;
		// The block jump impulse is up × (1 + jump × 0.05) × 650. For example, jump 4 gives 1.2 ×
		// 650 = 780.
		rigid.AddForce(transform.up * (1f + GetCharaParam().jump * 0.05f) * JUMP_POWER_BLOCK, ForceMode.Impulse);
		actionInterval = 1f ;
		SetAction(AiJump, true, true);
	}

	/// <summary>AI：データ整理用</summary>
	public void AiJump() {}
	
	/// <summary>AI：ボールに対応する</summary>
	public void AiHandleBall() {
		// 初回だけ
		if(FirstActionCall()) { 
			// Decided once per action: no attack if the opponent hit last, or if the ball lands
			// outside the court and this is not the last touch. Otherwise the character attacks on
			// the CPU's two-attack roll or when it is the last touch.
			if(CAC.Ball.GetLastHitChara().teamNo != teamNo || ! CAC.FM.CheckInCourt(CAC.BM.GetBallDropPrediPos()) && !CAC.MCM.CheckLastTouch()) { isAttack = false ;
			} else if(CpuAi.CheckTwoAttackPer(teamNo) || CAC.MCM.CheckLastTouch()) { isAttack = true ;
			} else { isAttack = false ;}
			// The reaction delay comes from the CPU's delay and miss rolls, or is 0 when no delay
			// is rolled.
			if(isAttack) {
				if(CpuAi.CheckSpikeDelayPer(teamNo)) {
					if(CpuAi.CheckSpikeMissPer(teamNo)) {
						actionInterval = CpuAi.GetSpikeDelayMissTime(teamNo) ;
					} else {
						actionInterval = CpuAi.GetSpikeDelayTime(teamNo) ;
					}
				} else {
					actionInterval = 0f ;
				}
			} else {
				if(CpuAi.CheckRecieveDelayPer(teamNo, CAC.Ball.GetLastHitChara().teamNo != teamNo, CAC.Ball.IsServeBall)) {
					if(CpuAi.CheckRecieveMissPer(teamNo, CAC.Ball.GetLastHitChara().teamNo != teamNo, CAC.Ball.IsServeBall)) {
						actionInterval = CpuAi.GetRecieveDelayMissTime(teamNo) ;
					} else {
						actionInterval = CpuAi.GetRecieveDelayTime(teamNo) ;
					}
				} else {
					actionInterval = 0f ;
				}
			}
		}
		// アンテナ超えサーブを返しに行かない
		if(CAC.Ball.IsPassingOutAntenna) { return ;}
		// サーブ権を持っているチームでサーブを打つ人は返しに行かない
		if(CAC.Ball.IsServeBall && CAC.MGM.GetSetPlayTeamNo() == teamNo) { return ; }
		// 自チームが既に最後のタッチを終えている場合は何もしない
		if(CAC.MCM.BallControllTeam == teamNo && CAC.MCM.CheckLastTouched()){
           return ;
		}

		if(CheckMoveBallDropPorediPos()) {
			MoveBallDropPorediPos() ;
		} else {
			LookTarget(CAC.BM.GetBallPos(true)) ;
		}

		//自コート内に落ちてくる場合はボールに対応する
		if(CAC.FM.CheckInCourt(CAC.BM.GetBallDropPrediPos(), teamNo, 0f) || CAC.Ball.GetLastHitChara().teamNo == teamNo) {
			// 落下中
			if(isAttack) {
				if(CAC.Ball.GetRigid().velocity.y < 0f) {
					// The attack window is a falling ball below jumpHeight + head + 1.5 ball sizes
					// and within NEAR_DISTANCE. The delay counts down only while the ball is
					// inside this window.
					if(CAC.BM.GetBallPos(false, true).y < GetStatusData().jumpHeight + GetCharaHeight() + CAC.Ball.BallSize() * 1.5f && CalcManager.Length(GetPos(), CAC.BM.GetBallPos(true)) <= NEAR_DISTANCE) {
						actionInterval -= Time.deltaTime;
						if(actionInterval <= 0.0f) {
							// A libero that is not on the last touch sets with a full gauge
							// instead of attacking.
							if(CheckPositionType(GameDataParams.PositionType.LIBERO) && !CAC.MCM.CheckLastTouch()) {
								ChoiceTossTarget() ;
								gaugeValue = 1f ;
								TossAction(gaugeValue);
							} else {
								// On the over-hit roll the gauge is 1; otherwise it is 0.7 × the
								// CPU spike power.
								if(CpuAi.CheckSpikeOverPer(teamNo)) {
									Debug.Log("オーバー") ;
									AttackAction(1f, false) ;
								} else {
									AttackAction(0.7f * CpuAi.GetSpikePower(teamNo), false) ;
								}
							}
							return ;
						}
					}
				} 
			} else {
				if(CAC.Ball.GetRigid().velocity.y < 0f) {
	                // The receive window is a falling ball below head height + one ball size.
	                if (CAC.BM.GetBallPos(false, true).y < GetCharaHeight() + CAC.Ball.BallSize()) {
						actionInterval -= Time.deltaTime;
						if(actionInterval <= 0.0f) {
							ChoiceTossTarget() ;
							gaugeValue = CpuAi.GetTossPower(teamNo) ;
							TossAction(gaugeValue);
							return ;
						}
					}
				}
			}
		} 
	}

	private void ChoiceTossTarget() {
		if(CpuAi.CheckBackAttackPer(teamNo)) {
			if(CheckPositionState(PositionState.BACK_ZONE)) {
				// Integer Random.Range excludes its upper bound, so it picks index 0–1 when the
				// chooser is in the same zone as the list and 0–2 otherwise. The list must hold at
				// least that many entries.
				targetChara = CAC.MCM.GetBackZoneChara(teamNo, this)[Random.Range(0, 2)] ;
			} else {
				targetChara = CAC.MCM.GetBackZoneChara(teamNo, this)[Random.Range(0, 3)] ;
			}
		} else {
			if(CheckPositionState(PositionState.FRONT_ZONE)) {
				targetChara = CAC.MCM.GetFrontZoneChara(teamNo, this)[Random.Range(0, 2)] ;
			} else {
				targetChara = CAC.MCM.GetFrontZoneChara(teamNo, this)[Random.Range(0, 3)] ;
			}
		}
	}

	public void AiBlockStandby() {
		if(FirstActionCall()) { 
			// The block delay is rolled once per action.
			if(CpuAi.CheckBlockDelayPer(teamNo)) {
				if(CpuAi.CheckBlockMissPer(teamNo)) {
					actionInterval = CpuAi.GetBlockDelayMissTime(teamNo) ;
				} else {
					actionInterval = CpuAi.GetBlockDelayTime(teamNo) ;
				}
			} else {
				actionInterval = 0f ;
			}
		}
		if(CAC.Ball.IsServeBall && CAC.MGM.GetSetPlayTeamNo() == teamNo) { return ; }
			// The blocking position is updated on every call past the serve check, whatever the
			// spike state.
			MoveBlockingPos() ;
		// The countdown runs only while the opponent's controlled character is in SPIKE, and the
		// jump happens only from the front zone.
		if(CAC.MCM.GetControlChara(1-teamNo).CheckActionState(ActionState.SPIKE)) {
			actionInterval -= Time.deltaTime;
			if(actionInterval <= 0.0f && CAC.FM.CheckInFrontZone(this))	{ 
				JumpAction(CpuAi.GetBlockPower(teamNo)) ; 
			}
		}
	}

	public bool CheckAiAction(AiActionMethod _action, int _index = 0) {
		// Only Count > 0 is checked, so _index must be less than Count.
		return aiActionMethod.Count > 0 && _action == aiActionMethod[_index] ;
	}

	protected bool CheckCharacterFront(Vector3 _dir, float _checkDistance, bool _avoidBall = false) {
	    // コライダー用レイヤを無効化
		int _myLayerNo = obj.gameObject.layer;
        SettingLayer("NoHit");
		if(debugShowData.moveTargetPos) {
			Debug.DrawRay(transform.position + Vector3.up * GetCharaHeight() * 0.5f, _dir, ColorPalet.purple, _checkDistance) ;
		}
		// The capsule runs from one body size up to twice the height, with a radius of 0.75 body
		// sizes, tested against the Character and InvisibleChara layers.
		if (Physics.CapsuleCast(transform.position + Vector3.up * GetCharaBodySize(), transform.position + Vector3.up * GetCharaHeight() * 2f, GetCharaBodySize() * 0.75f, _dir, out raycastHit, _checkDistance, LayerMask.GetMask("Character", "InvisibleChara"))) {
	        // レイヤを元に戻す
			obj.gameObject.layer = _myLayerNo;
			// Only a collider tagged Character counts. Its parent must carry CharacterScript,
			// since frontCharacter is read from there.
			if(raycastHit.collider.tag == "Character") {
				frontCharacter = raycastHit.collider.transform.parent.GetComponent<CharacterScript>();
				return true ;
			} else {
				return false ;
			}
		} else {
	        // レイヤを元に戻す
			obj.gameObject.layer = _myLayerNo;
			return false ;
		}		
	}

	protected bool CheckChangeTargetPos(ref Vector3 _movePos, Vector3 _endPos, bool _avoidBall = false) {
		Vector3 _targetVec = _movePos - GetPos() ;
		// The cast reaches at least 3 body sizes even when the target is closer.
		if(CheckCharacterFront(_targetVec, Mathf.Max(_targetVec.magnitude, GetCharaBodySize() * 3f), _avoidBall)) {
			if(debugShowData.moveTargetPos) { Debug.Log("前方に選手検知(" + teamNo + "," + charaNo + ") : チーム" + frontCharacter.teamNo + "No." + frontCharacter.charaNo) ;}
			float _selfDistance = CalcManager.Length(frontCharacter.GetPos(false), GetPos()) ;
			//正面から見た角度に変換する
			Vector3 _frontVec = CalcManager.PosRotation2D(frontCharacter.GetMoveVec(), Vector3.zero, CalcManager.Rot(GetMoveVec(), CalcManager.AXIS.Y, true), CalcManager.AXIS.Y) ;
			// For a blocker moving at least 0.1 per frame, the path turns by −90 or −25 degrees
			// when it moves to +x and by +90 or +25 otherwise. The full 90 applies within 3 body
			// sizes.
			if(frontCharacter.GetMoveVec().magnitude >= REBOUND_REFLECT_POWER_MIN_SUPER) {
				if(_frontVec.x > 0f) {
					if(_selfDistance <= GetCharaBodySize() * 3f) {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, -90f, CalcManager.AXIS.Y);
					} else {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, -AVOID_ROT, CalcManager.AXIS.Y);
					}
				} else {
					if(_selfDistance <= GetCharaBodySize() * 3f) {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, 90f, CalcManager.AXIS.Y);
					} else {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, AVOID_ROT, CalcManager.AXIS.Y);
					}
				}
			} else {
				// For a slower blocker, the turn depends on which side of this character it
				// stands, with the full 90 within 1.5 body sizes.
				if(ConvertLocalPos(frontCharacter.GetPos(false)).x > 0f) {
					if(_selfDistance <= GetCharaBodySize() * 1.5f) {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, -90f, CalcManager.AXIS.Y);
					} else {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, -AVOID_ROT, CalcManager.AXIS.Y);
					}
				} else {
					if(_selfDistance <= GetCharaBodySize() * 1.5f) {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, 90f, CalcManager.AXIS.Y);
					} else {
						_targetVec = CalcManager.PosRotation2D(_targetVec, CalcManager.mVector3Zero, AVOID_ROT, CalcManager.AXIS.Y);
					}
				}
			}
			// The detour waypoint is placed at least 4 body sizes out along the turned direction.
			_movePos = GetPos(false) + _targetVec.normalized * Mathf.Max(_targetVec.magnitude, GetCharaBodySize() * 4f);
			return true;
		}
		return false ;
	}

	/// <summary>ジャンプ中を判定</summary>
	public bool CheckAir() { return GetPos(true).y >= GetCharaHeight() * REBOUND_REFLECT_POWER_MAX_SUPER ;}

	/// <summary>キャラクターを前に向かせる</summary>
	protected void LookForward(bool _isImmediately = false) {
		// Team 0 faces yaw 0 and team 1 faces yaw 180. The immediate path sets the transform; the
		// other path goes through the rigidbody.
		if(teamNo == 0) {
			if(_isImmediately) { transform.rotation = Quaternion.Euler(0f, 0f, 0f) ;
			} else { rigid.MoveRotation(Quaternion.Euler(0f, 0f, 0f)); }
		} else {
			if(_isImmediately) { transform.rotation = Quaternion.Euler(0f, 180f, 0f) ;
			} else { rigid.MoveRotation(Quaternion.Euler(0f, 180f, 0f)) ;}
		}
	}
	protected void LookCursorDir() {
		// Parent and child are swapped temporarily so the character takes the cursor's yaw. The
		// cursor is then put back under the character with zero local yaw and unit scale.
		MCM.GetCursor(teamNo).transform.parent = transform.parent ;
		transform.parent = MCM.GetCursor(teamNo).transform ;
		transform.SetLocalEulerAnglesY(0f) ;
		transform.parent = MCM.GetCursor(teamNo).transform.parent ;
		transform.SetLocalScale(1f, 1f, 1f) ;
		MCM.GetCursor(teamNo).transform.parent = transform ;
		MCM.GetCursor(teamNo).transform.SetLocalEulerAnglesY(0f) ;
		MCM.GetCursor(teamNo).transform.SetLocalScale(1f, 1f, 1f) ;
	}
	protected void LookBall(bool _immediate = false, bool _ballPosUpdate = false) {
		if(_ballPosUpdate) { lookBallPos = BM.GetBallPos(true) + Ball.GetMoveVec(false) ;}
		rot.x = 0.0f;
		rot.y = CalcManager.Rot(GetLookBallPos() - GetPos(), CalcManager.AXIS.Y, true) ;
		rot.z = 0.0f;
		if(_immediate) { rigid.MoveRotation(Quaternion.Euler(rot));
		} else { rigid.MoveRotation(Quaternion.Lerp(transform.rotation, Quaternion.Euler(rot), 20f * Time.deltaTime));}
	}
	protected void LookTarget(Vector3 _pos, bool _immediate = false) {
		rot.x = 0.0f;
		rot.y = CalcManager.Rot(_pos - GetPos(), CalcManager.AXIS.Y, true) ;
		rot.z = 0.0f;
		// A NaN angle from CalcManager.Rot is skipped, so the rotation is never set to NaN.
		if(!float.IsNaN(rot.y)) {
			if(_immediate) { rigid.MoveRotation(Quaternion.Euler(rot));
			} else { rigid.MoveRotation(Quaternion.Lerp(transform.rotation, Quaternion.Euler(rot), 20f * Time.deltaTime));}
		}
	}
	
	/// <summary>キャラクターの表示と非表示を切り替える</summary>
	/// <param name="_show">表示する場合trueを指定</param>
	public void ShowCharacter(bool _show = true) {
        // The shadow has its own parent, so it is toggled separately.
        gameObject.SetActive(_show);
        shadow.gameObject.SetActive(_show);
	}
	public bool IsShow() {
		return gameObject.activeSelf ;
	}

	/// <summary>レイヤーを指定</summary>
	public void SettingLayer(string _layer) {
		// Only obj's layer changes. Unity layers are not applied to children.
		obj.gameObject.layer = GameDataParams.ConvertLayerNo(_layer);
	}
	public bool CheckLayer(string _layer) {
		return obj.gameObject.layer == GameDataParams.ConvertLayerNo(_layer);
	}

	protected void CharaStop() {
        // Linear and angular velocity are zeroed with a brief kinematic toggle. The body is always
        // left non-kinematic afterwards, even if it was kinematic before.
        rigid.isKinematic = true;
        rigid.velocity = CalcManager.mVector3Zero;
        rigid.angularVelocity = CalcManager.mVector3Zero;
        rigid.isKinematic = false;
	}

	/// <summary>ローカル座標に変更した位置情報を取得する</summary>
	public Vector3 ConvertLocalPos(Vector3 _pos) {
		return transform.InverseTransformPoint(_pos) ;
	}

	/// <summary>正面から見た移動ベクトルに変更して返す</summary>
	public Vector3 ConvertLocalVec(Vector3 _vec) {
		// Team-relative mirror: team 1's x and z are negated, so (1, 0, 2) becomes (−1, 0, −2).
		// Applying it twice gives the original, and ConvertWordVec performs the same negation.
		if(teamNo == 1) {_vec.x *= -1.0f ; _vec.z *= -1.0f ;}
		return _vec ;
	}
	public Vector3 ConvertWordVec(Vector3 _vec) {
		if(teamNo == 1) {_vec.x *= -1.0f ; _vec.z *= -1.0f ;}
		return _vec ;
	}
		
	#endregion

	#region 衝突判定

	private void OnCollisionEnter(Collision _col) {
		// Landing from JUMP or SPIKE resets the pose and, during play, freezes for the landing
		// time. Landing in SPIKE_AFTER puts the layer back to Character.
		if(_col.transform.tag == "Field" || _col.transform.tag == "Object"){
			switch(actionState) {
				case ActionState.JUMP :
					ResetObjPosition();
					if(SingletonCustom<MainGameManager>.Instance.CheckInPlayOrEndWait()) { ChangeFreezeState(actionTimeData.freezeTimeLanding) ;} 
					break ;
				case ActionState.SPIKE :
                    ResetObjPosition();
					if(SingletonCustom<MainGameManager>.Instance.CheckInPlayOrEndWait()) { ChangeFreezeState(actionTimeData.freezeTimeLanding) ; }
					break ;

				case ActionState.SPIKE_AFTER :
                    ResetObjPosition();
					if(CheckLayer("CharaIgnoreBall")) {
			            SettingLayer("Character");
					}
					break ;
			}
		} else {
			// Other contacts are handled only during play or end-wait, and only a Ball-tagged
			// collider triggers ContactBall.
			if(!SingletonCustom<MainGameManager>.Instance.CheckInPlayOrEndWait()) { return ;}
	
			if(_col.transform.tag == "Ball") {
				ContactBall() ;
			}
		}
	}

	/// <summary>ボール接触処理</summary>
	protected virtual void ContactBall(bool _isLate = false) {
		// The same character cannot touch twice in a row; only a touch by another character is
		// processed.
		if(this == CAC.Ball.GetLastHitChara()) { return ;}
		CAC.BM.ResetGravity() ;

		// A ball passing outside the antenna is called out against the last hitter's team.
		if(CAC.Ball.IsPassingOutAntenna) {
			CAC.MGM.RuleViolation(MainGameManager.RuleViolationType.OUT_OF_BOUNDS, CAC.Ball.GetLastHitChara().TeamNo) ;
			return ;
		}

		// A serve touched by a player of the serving team counts as a serve miss.
		if(CAC.Ball.IsServeBall && CAC.Ball.GetLastHitChara().teamNo == teamNo) {
			CAC.MGM.ServeMiss() ;
			return;
		}
		CAC.Ball.IsServeBall = false;

		// Receiving from the opponent sets the count to 1, or to 0 for a block jump. On the team's
		// own side, a touch after the last allowed one is a four-hit violation, and a block jump
		// does not add to the count.
		if(CAC.Ball.GetLastHitChara().teamNo != teamNo) {
			if(CheckActionState(ActionState.JUMP)) {
				CAC.MCM.BallTouchCnt = 0 ;
			} else {
				CAC.MCM.BallTouchCnt = 1 ;
			}
		} else {
			if(CAC.MCM.CheckLastTouched()) {
				CAC.MGM.RuleViolation(MainGameManager.RuleViolationType.FOUR_HITS, CAC.Ball.GetLastHitChara().TeamNo) ;
				return ;
			} else if(!CheckActionState(ActionState.JUMP)) {
				CAC.MCM.BallTouchCnt ++ ;
			}
		}
		// The remaining passes shown are limit minus count, never below 0.
		CAC.GUM.SetLimitPassCnt(teamNo, Mathf.Max(CAC.MCM.BALL_TOUCH_LIMIT - CAC.MCM.BallTouchCnt, 0)) ;
		// A frozen libero can still receive; any other frozen character misses.
		if(CheckActionState(ActionState.FREEZE)) {
			if(CheckPositionType(GameDataParams.PositionType.LIBERO)) {
				if(CAC.MCM.CheckLastTouched()) {
					AttackAction(0f, true) ;
				} else {
					if(!CAC.MCM.IsPlayer(teamNo)) {
						ChoiceTossTarget() ;
					}
					Toss(true);
				}
			} else {
				MissTouch() ;
			}
		} else if(CheckActionState(ActionState.SPIKE)) {
			// A spike contact below net top + half a ball becomes a full-gauge set unless it is
			// the last touch. A higher contact is always a spike.
			if(CAC.BM.GetBallPos(false).y < CAC.FM.GetFieldData().GetNetTopPos().y + CAC.BM.GetBallSize() * 0.5f) {
				if(CAC.MCM.CheckLastTouched()) {
					Spike() ;
				} else {
					gaugeValue = 1f ;
					if(!CAC.MCM.IsPlayer(teamNo)) {
						ChoiceTossTarget() ;
					}
					Toss() ;
				}
			} else {
				Spike() ;
			}
		} else if(CheckActionState(ActionState.DIVING_ATTACK)) {
			Attack() ;
		} else if(CheckActionState(ActionState.TOSS) || CheckActionState(ActionState.DIVING_TOSS)) {
			// For a toss, the knock-back check comes first, then the last-touch check forces a
			// return over the net.
			if(CheckKnockBackChara()) {
				MissTouch() ;
			} else if(CAC.MCM.CheckLastTouched()) {
				Attack() ;
			} else {
				Toss(true) ;
			}
		} else if(CheckActionState(ActionState.ATTACK)) {
			Attack() ;
		} else if(CheckActionState(ActionState.JUMP)) {
			bool _isMiss = false ;
			bool _isNice = false ;
			float _blockMissPer;
			float _blockNicePer;
			// Worked example with both sides at defense 5: miss = 20 + 10 = 30 and nice = 20 − 10
			// = 10. A CPU blocker then gets 15 and 15.
			_blockMissPer = GetStatusData().blockMissPer + CAC.Ball.GetLastHitChara().GetStatusData().blockMissAddPer ;  
			_blockNicePer = GetStatusData().blockNicePer - CAC.Ball.GetLastHitChara().GetStatusData().blockNiceReducePer ;  
			if(!CAC.MCM.IsPlayer(teamNo)) {
				_blockMissPer *= 0.5f ;
				_blockNicePer *= 1.5f ;
			}
			_isMiss = CalcManager.IsPerCheck(_blockMissPer);
			_isNice = CalcManager.IsPerCheck(_blockNicePer);
			Debug.Log("ブロック : _isMiss(" +  _blockMissPer + ") = " + _isMiss + " : _isNice(" +  _blockNicePer + ") = " + _isNice) ;
			Block(_isNice, _isMiss);
		} else if(CheckPositionType(GameDataParams.PositionType.LIBERO)) {
			if(CAC.MCM.CheckLastTouched()) {
				AttackAction(0f, true) ;
			} else {
				if(!CAC.MCM.IsPlayer(teamNo)) {
					ChoiceTossTarget() ;
				}
				Toss(true);
			}
		} else {
			MissTouch() ;
		}
		// The early returns above skip this step, so after a violation the previous last hitter is
		// kept.
		CAC.Ball.SetLastHitChara(this) ;
	}

	protected virtual void CharaKnockBack() {
		// The direction is away from the ball × 1.5 plus the ball's direction, normalised and then
		// scaled to 10, or to 15 for a super ball. The character's own vertical speed is kept.
		CalcManager.mCalcVector3 = ((GetPos(false) - Ball.transform.position).normalized * 1.5f + Ball.GetMoveVec(false).normalized).normalized * 10f ;
		if(Ball.IsSuper) { CalcManager.mCalcVector3 *= 1.5f ;}
		CalcManager.mCalcVector3.y = rigid.velocity.y ;
		rigid.velocity = CalcManager.mCalcVector3 ;
		// obj is tilted back and the freeze constraints are swapped to Y and Z. ResetObjPosition
		// undoes both.
		obj.SetLocalPosition(0f, 0.11f, 0.374f) ;
		obj.SetLocalEulerAngles(-45f, 0f, 0f) ;
		rigid.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ ;
		breakEffect.Play() ;
		if(Ball.IsSuper) {
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SUPER_SHOOT_HIT, false, 0f, 1f, 1f, 0f);
		} else {
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CHARA_BREAK, false, 0f, 1f, 1f, 0f);
		}
		ChangeFreezeState(actionTimeData.freezeTimeKnockBack);
	}

	#endregion

	#region インスタンス

	/// <summary>
	/// These accessors look up the singletons on every use instead of caching them.
	/// </summary>
	protected MainCharacterManager  MCM { get { return SingletonCustom<MainCharacterManager>.Instance ; }}
	protected CpuArtificialIntelligence CpuAi { get { return MCM.CpuAi ; }}
	protected FieldManager		    FM { get { return SingletonCustom<FieldManager>.Instance ; }}
	protected BallManager		    BM { get { return SingletonCustom<BallManager>.Instance ; }}
	protected BallScript                Ball { get { return SingletonCustom<BallManager>.Instance.GetBall() ; } }

	#endregion

	#region 行動管理用
	protected void UpdateDebugActionState() {
		// Mirrors the top action's method name into the inspector field, or a notice with team and
		// number when no action is set.
		if(aiActionMethod != null && aiActionMethod.Count > 0 && aiActionMethod[aiActionMethod.Count - 1] != null) {
			debugActionState = aiActionMethod[aiActionMethod.Count - 1].Method.Name ;
		} else {
			debugActionState = "行動が設定されていません : チーム " + teamNo + " : No." + charaNo ;
		}
	}

	private void OnDrawGizmos() {
		// rigid is set only by Init, so gizmos are skipped before initialisation.
		if(rigid == null) { return ;}
		if(debugShowData.moveTargetPos && movePoslist.Count > 0) {
			for(int i = 0; i < movePoslist.Count; i++) {
				// Waypoint spheres go from black at index 0 to lighter grey for later detours.
				Gizmos.color = new Color(1f / movePoslist.Count * i, 1f / movePoslist.Count * i, 1f / movePoslist.Count * i);
				Gizmos.DrawWireSphere(movePoslist[i], 0.5f) ;
			}
		}
	}
	#endregion
}
