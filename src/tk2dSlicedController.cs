/*
 * Wraps the tk2dSlicedSprite on the same GameObject, fetched once and cached, and exposes its
 * colour, dimensions, width, height and x scale as properties.
 */
using UnityEngine;

/// <summary>
/// tk2dスライススプライトの操作をまとめたもの
/// </summary>
[RequireComponent(typeof(tk2dSlicedSprite))]
public class tk2dSlicedController : MonoBehaviour
{
	private tk2dSlicedSprite sprite;

	private tk2dSlicedSprite Sprite
	{
		get
		{
			// The component is fetched on first use; Unity's null check also refetches it if the
			// cached one has been destroyed.
			if (sprite == null)
			{
				sprite = GetComponent<tk2dSlicedSprite>();
			}
			return sprite;
		}
	}

	/// <summary>
	/// 色
	/// </summary>
	public Color Color
	{
		set { Sprite.color = value; }
	}

	/// <summary>
	/// 大きさ
	/// </summary>
	public Vector2 Dimensions
	{
		get { return Sprite.dimensions; }
		set { Sprite.dimensions = value; }
	}

	/// <summary>
	/// 幅
	/// </summary>
	public float DimensionsX
	{
		get { return Sprite.dimensions.x; }
		// dimensions is a struct, so a new Vector2 is written that keeps the current height; for
		// example, (100, 40) with width set to 80 becomes (80, 40).
		set { Sprite.dimensions = new Vector2(value, Sprite.dimensions.y); }
	}

	/// <summary>
	/// 高さ
	/// </summary>
	public float DimensionsY
	{
		get { return Sprite.dimensions.y; }
		set { Sprite.dimensions = new Vector2(Sprite.dimensions.x, value); }
	}

	/// <summary>
	/// 拡大率X
	/// </summary>
	public float ScaleX
	{
		// Likewise rebuilds the whole scale vector, keeping y and z.
		set { Sprite.scale = new Vector3(value, Sprite.scale.y, Sprite.scale.z); }
	}
}
