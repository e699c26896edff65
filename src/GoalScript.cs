/*
 * Holds the renderers, net animation and backboard collider of a basket goal. Callers use it to
 * give every part and the net one material, to fade the pole, backboard and ring through their
 * color alpha, to look up parts by type and to trigger the net shake.
 */
using UnityEngine;

/// <summary>
/// ゴールスクリプト
/// </summary>
public class GoalScript : MonoBehaviour
{
	// パーツ定数
	public enum PartsType
	{
		// ポール
		POLE,

		// バックボード
		BACKBOARD,

        // リング
        RING,
	};

	[SerializeField]
	[Header("ゴール目標アンカー")]
	private Transform targetAnchor;

    public Transform TargetAnchor
    {
        get
        {
            return this.targetAnchor;
        }
    }

    [SerializeField]
	[Header("パーツ")]
	private MeshRenderer[] parts;

	[SerializeField]
	[Header("ネット")]
	private SkinnedMeshRenderer net;

	[SerializeField]
	[Header("ネットアニメーション")]
	private Animation netAnimation;

	[SerializeField]
	[Header("バックボードコライダー")]
	private BoxCollider backboardCollider;


    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Material _mat)
	{
        for (int partsIndex = 0; partsIndex < parts.Length; partsIndex++)
        {
            this.parts[partsIndex].material = _mat;
        }
		this.net.material = _mat;
	}

	public void SetAlpha(float _value)
	{
		// The fixed indices 0 to 2 mean parts needs at least three entries. Each material's own
		// RGB is read back, so only the alpha changes.
		parts[0].material.SetColor("_Color", new Color(parts[0].material.color.r, parts[0].material.color.g, parts[0].material.color.b, _value));
		parts[1].material.SetColor("_Color", new Color(parts[1].material.color.r, parts[1].material.color.g, parts[1].material.color.b, _value));
		parts[2].material.SetColor("_Color", new Color(parts[2].material.color.r, parts[2].material.color.g, parts[2].material.color.b, _value));
	}

	public Transform GetParts(PartsType _type)
	{
		// The enum value is used as the array index (POLE 0, BACKBOARD 1, RING 2), so parts must
		// be ordered that way in the inspector.
		return this.parts[(int)_type].transform;
	}

	/// <summary>
	/// ネットアニメーション再生
	/// </summary>
	public void PlayNetAnimation()
	{
		// A call made while the shake is running is ignored and does not restart it.
		if (!this.netAnimation.isPlaying)
		{
			this.netAnimation.Play("Net_Shakes");
		}
	}

	/// <summary>
	/// バックボードコライダー
	/// </summary>
	public BoxCollider GetBackboardCollider()
	{
		return this.backboardCollider;
	}

}
