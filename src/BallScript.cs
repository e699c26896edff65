using UnityEngine;

/// <summary>
/// ボール(物理で飛び、床に落ちた場所をメインゲームに伝える)
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class BallScript : MonoBehaviour
{
	// 輪郭の色の名前
	private const string OUTLINE_COLOR = "_OutlineColor";
	// 輪郭の色が変わる時間
	private const float OUTLINE_CHANGE_TIME = 0.3f;
	// 場外とする中心からの距離
	private const float OUT_OF_PLAY_DISTANCE = 40.0f;

	[SerializeField, Header("見た目")]
	protected MeshRenderer meshRenderer;
	[SerializeField, Header("形")]
	protected MeshFilter meshFilter;
	[SerializeField, Header("影")]
	protected Transform shadow;

	protected Rigidbody rigid;
	protected SphereCollider sphereCollider;
	// 前フレームの位置
	protected Vector3 prevPos;
	// 今フレームの位置
	protected Vector3 nowPos;
	// 床の高さ(床に触れた時に更新)
	protected float floorY;

	// 最後に触ったキャラ
	private CharacterScript lastHitChara;
	// 最後にコントロールしたキャラ
	private CharacterScript lastControlChara;
	// 打たれた時の輪郭の色(ステージごと)
	private Color changeOutlineColor = Color.black;
	private Color outlineFrom;
	private Color outlineTo;
	private float outlineTime = OUTLINE_CHANGE_TIME;

	/// <summary>空中にあるか(自由に飛んでいる)</summary>
	public bool IsAir { get; set; }
	/// <summary>キャラに持たれているか</summary>
	public bool IsBound { get; set; }
	/// <summary>アンテナの外を通過したか</summary>
	public bool IsPassingOutAntenna { get; set; }
	/// <summary>サーブされたボールか</summary>
	public bool IsServeBall { get; set; }

	/// <summary>
	/// スーパーショットか(最後にコントロールしたチームがスーパーショットを使う時)
	/// </summary>
	public bool IsSuper
	{
		get { return lastControlChara != null && CAC.MCM.IsUseSuperShot(lastControlChara.TeamNo); }
	}

	private void Awake()
	{
		rigid = GetComponent<Rigidbody>();
		sphereCollider = GetComponent<SphereCollider>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		Awake();
		floorY = transform.position.y - BallSize();
		prevPos = nowPos = transform.position;
		IsAir = IsBound = IsPassingOutAntenna = IsServeBall = false;
		lastHitChara = lastControlChara = null;
	}

	/// <summary>
	/// チュートリアル用の初期化
	/// </summary>
	public void TutorialInit()
	{
		Init();
	}

	public void Update()
	{
		prevPos = nowPos;
		nowPos = transform.position;
		CheckOverlap();
		UpdateShadow();
		if (outlineTime < OUTLINE_CHANGE_TIME)
		{
			outlineTime += Time.deltaTime;
			meshRenderer.material.SetColor(OUTLINE_COLOR, Color.Lerp(outlineFrom, outlineTo, outlineTime / OUTLINE_CHANGE_TIME));
		}
	}

	/// <summary>
	/// 試合中の更新(場外に出たら伝える)
	/// </summary>
	public void UpdateMethod()
	{
		if (IsBound || rigid.isKinematic)
		{
			return;
		}
		// 床の下に落ちたか、遠くへ飛んで行った
		if (transform.position.y < floorY - OUT_OF_PLAY_DISTANCE * 0.1f ||
			(transform.position - CAC.FM.GetFieldData().GetCenterPos()).magnitude > OUT_OF_PLAY_DISTANCE)
		{
			CAC.MGM.OutCourt();
		}
	}

	/// <summary>
	/// 床にめり込んだら床の上に戻す
	/// </summary>
	protected void CheckOverlap()
	{
		if (rigid == null || rigid.isKinematic || !sphereCollider.enabled)
		{
			return;
		}
		if (nowPos.y < floorY + BallSize() * 0.5f && prevPos.y >= floorY + BallSize() * 0.5f)
		{
			nowPos.y = floorY + BallSize();
			transform.position = nowPos;
			Vector3 velocity = rigid.velocity;
			velocity.y = Mathf.Max(velocity.y, 0.0f);
			rigid.velocity = velocity;
		}
	}

	/// <summary>
	/// 影をボールの真下の床に置く
	/// </summary>
	protected void UpdateShadow()
	{
		shadow.position = new Vector3(nowPos.x, floorY, nowPos.z);
	}

	private void OnCollisionEnter(Collision _col)
	{
		if (_col.gameObject.tag != "Field")
		{
			return;
		}
		floorY = _col.contacts[0].point.y;
		// 試合中でなければ落ちた場所を伝えない
		if (SingletonCustom<MainGameManager>.Instance == null || IsBound)
		{
			return;
		}
		if (CAC.FM.CheckInCourt(transform.position, BallSize()))
		{
			CAC.MGM.InCourt(CAC.FM.CheckPosWhichTeamArea(transform.position, 0) ? 0 : 1);
		}
		else
		{
			CAC.MGM.OutCourt();
		}
	}

	/// <summary>
	/// キャラに持たせる
	/// </summary>
	public void Catch(CharacterScript _chara)
	{
		ResetVelocity();
		rigid.isKinematic = true;
		IsBound = true;
		transform.SetParent(_chara.transform, true);
		transform.localPosition = new Vector3(0.0f, _chara.GetCharaHeight() * 0.5f, _chara.GetCharaBodySize() * 0.5f + BallSize());
	}

	/// <summary>
	/// 投げる位置(キャラの頭の前)に置く
	/// </summary>
	public void SettingThrowPosition()
	{
		CharacterScript chara = transform.parent.GetComponent<CharacterScript>();
		transform.localPosition = new Vector3(0.0f, chara.GetCharaHeight(), chara.GetCharaBodySize() * 0.5f + BallSize());
	}

	/// <summary>
	/// 止める
	/// </summary>
	public void ResetVelocity()
	{
		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;
	}

	/// <summary>
	/// すり抜け(キャラに当たらず、その場で止まる)
	/// </summary>
	public void SetGhost(bool _ghost)
	{
		sphereCollider.enabled = !_ghost;
		if (_ghost)
		{
			rigid.isKinematic = true;
		}
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Show(bool _show)
	{
		gameObject.SetActive(_show);
		shadow.gameObject.SetActive(_show);
	}

	/// <summary>
	/// 輪郭の色を変える(すぐに、または少しずつ)
	/// </summary>
	public void ChangeOutline(Color _color, bool _isLerp = true)
	{
		outlineFrom = meshRenderer.material.GetColor(OUTLINE_COLOR);
		outlineTo = _color;
		outlineTime = _isLerp ? 0.0f : OUTLINE_CHANGE_TIME;
		if (!_isLerp)
		{
			meshRenderer.material.SetColor(OUTLINE_COLOR, _color);
		}
	}

	/// <summary>
	/// 打たれた時の輪郭の色を設定
	/// </summary>
	public void SetChangeOutlineColor(Color _color)
	{
		changeOutlineColor = _color;
	}

	public void SetMaterial(Material _material)
	{
		meshRenderer.material = _material;
	}

	public void SetMesh(Mesh _mesh)
	{
		meshFilter.mesh = _mesh;
	}

	/// <summary>
	/// ボールの半径
	/// </summary>
	public float BallSize()
	{
		return sphereCollider.radius * transform.lossyScale.x;
	}

	/// <summary>
	/// ボールが落ちる重力
	/// </summary>
	public float GetBallGravity(bool _isY)
	{
		return _isY ? Physics.gravity.y : Physics.gravity.magnitude;
	}

	/// <summary>
	/// 1フレームの移動量
	/// </summary>
	public Vector3 GetMoveVec(bool _isPlane)
	{
		Vector3 vec = nowPos - prevPos;
		if (_isPlane)
		{
			vec.y = 0.0f;
		}
		return vec;
	}

	public SphereCollider GetCollider() { return sphereCollider; }
	public Rigidbody GetRigid() { return rigid; }
	public CharacterScript GetLastHitChara() { return lastHitChara; }
	public CharacterScript GetLastControlChara() { return lastControlChara; }
	public void SetLastControlChara(CharacterScript _chara) { lastControlChara = _chara; }

	/// <summary>
	/// 最後に触ったキャラを設定(打たれたら輪郭をステージの色に)
	/// </summary>
	public void SetLastHitChara(CharacterScript _chara)
	{
		lastHitChara = _chara;
		if (_chara != null)
		{
			ChangeOutline(changeOutlineColor);
		}
	}
}
