/*
 * Wraps the tk2dSprite on the same object, found on first use and cached, so callers can change
 * its colour, alpha, one scale axis or shown sprite, and move the object along X or Z.
 */
using UnityEngine;

/// <summary>
/// tk2dスプライトの操作をまとめたもの
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class tk2dSpriteController : MonoBehaviour
{
	private tk2dSprite sprite;

	private tk2dSprite Sprite
	{
		get
		{
			// The lookup runs only while the cache is empty; the required component means it finds
			// one.
			if (sprite == null)
			{
				sprite = GetComponent<tk2dSprite>();
			}
			return sprite;
		}
	}

	/// <summary>
	/// 色
	/// </summary>
	public Color Color
	{
		get { return Sprite.color; }
		set { Sprite.color = value; }
	}

	/// <summary>
	/// 透明度
	/// </summary>
	public float ColorA
	{
		get { return Sprite.color.a; }
		set
		{
			// Color is a struct, so the copy is changed and assigned back; changing the property's
			// result alone would be lost.
			Color color = Sprite.color;
			color.a = value;
			Sprite.color = color;
		}
	}

	/// <summary>
	/// 拡大率X
	/// </summary>
	public float ScaleX
	{
		// Sets only X by rebuilding the scale with the current Y and Z.
		set { Sprite.scale = new Vector3(value, Sprite.scale.y, Sprite.scale.z); }
	}

	/// <summary>
	/// 拡大率Y
	/// </summary>
	public float ScaleY
	{
		set { Sprite.scale = new Vector3(Sprite.scale.x, value, Sprite.scale.z); }
	}

	/// <summary>
	/// 表示している画像の名前
	/// </summary>
	public string TextureName
	{
		get { return Sprite.CurrentSprite.name; }
		set { Sprite.SetSprite(value); }
	}

	/// <summary>
	/// X座標を設定
	/// </summary>
	public void SetPositionX(float _x)
	{
		transform.SetPositionX(_x);
	}

	/// <summary>
	/// Z座標を設定
	/// </summary>
	public void SetPositionZ(float _z)
	{
		transform.SetPositionZ(_z);
	}
}
