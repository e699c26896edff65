/*
 * Extension methods that either replace a Transform's whole position, rotation or scale, or change
 * a single axis. Single-axis setters read the vector, change one component and write the vector
 * back, because Transform's vector properties return copies that cannot be edited in place. The
 * Add methods build on the matching single-axis setters.
 */
using UnityEngine;

/// <summary>
/// Transformの座標、回転、拡大率を一つの値だけ変える拡張メソッド
/// </summary>
public static class TransformExtensions
{
	#region 座標

	/// <summary>
	/// Writes world space; under a parent, localPosition changes to match.
	/// </summary>
	public static void SetPosition(this Transform _transform, float _x, float _y, float _z)
	{
		_transform.position = new Vector3(_x, _y, _z);
	}

	public static void SetPositionY(this Transform _transform, float _y)
	{
		// Only y changes in world space; x and z keep their current world values.
		Vector3 pos = _transform.position;
		pos.y = _y;
		_transform.position = pos;
	}

	public static void SetPositionX(this Transform _transform, float _x)
	{
		Vector3 pos = _transform.position;
		pos.x = _x;
		_transform.position = pos;
	}

	public static void SetPositionZ(this Transform _transform, float _z)
	{
		Vector3 pos = _transform.position;
		pos.z = _z;
		_transform.position = pos;
	}

	public static void SetLocalPosition(this Transform _transform, float _x, float _y, float _z)
	{
		// Writes relative to the parent, or in world space when there is no parent.
		_transform.localPosition = new Vector3(_x, _y, _z);
	}

	public static void SetLocalPositionX(this Transform _transform, float _x)
	{
		Vector3 pos = _transform.localPosition;
		pos.x = _x;
		_transform.localPosition = pos;
	}

	public static void SetLocalPositionY(this Transform _transform, float _y)
	{
		Vector3 pos = _transform.localPosition;
		pos.y = _y;
		_transform.localPosition = pos;
	}

	public static void SetLocalPositionZ(this Transform _transform, float _z)
	{
		Vector3 pos = _transform.localPosition;
		pos.z = _z;
		_transform.localPosition = pos;
	}

	public static void AddLocalPositionX(this Transform _transform, float _x)
	{
		// Adds to the local x; for example, local x 2 plus 0.5 gives 2.5, and y and z are
		// untouched.
		_transform.SetLocalPositionX(_transform.localPosition.x + _x);
	}

	public static void AddLocalPositionY(this Transform _transform, float _y)
	{
		_transform.SetLocalPositionY(_transform.localPosition.y + _y);
	}

	public static void AddLocalPositionZ(this Transform _transform, float _z)
	{
		_transform.SetLocalPositionZ(_transform.localPosition.z + _z);
	}

	#endregion

	#region 回転

	public static void SetEulerAngles(this Transform _transform, float _x, float _y, float _z)
	{
		// Replaces the whole world rotation.
		_transform.eulerAngles = new Vector3(_x, _y, _z);
	}

	public static void SetEulerAnglesY(this Transform _transform, float _y)
	{
		// Unity derives eulerAngles from the stored quaternion, so x and z are kept as read back,
		// which can be an equivalent triple that differs from the values last written.
		Vector3 angles = _transform.eulerAngles;
		angles.y = _y;
		_transform.eulerAngles = angles;
	}

	public static void SetEulerAnglesZ(this Transform _transform, float _z)
	{
		Vector3 angles = _transform.eulerAngles;
		angles.z = _z;
		_transform.eulerAngles = angles;
	}

	public static void SetLocalEulerAngles(this Transform _transform, float _x, float _y, float _z)
	{
		_transform.localEulerAngles = new Vector3(_x, _y, _z);
	}

	public static void SetLocalEulerAnglesX(this Transform _transform, float _x)
	{
		// The same read-back applies to localEulerAngles: the other two axes keep the values Unity
		// returns, not necessarily those that were set.
		Vector3 angles = _transform.localEulerAngles;
		angles.x = _x;
		_transform.localEulerAngles = angles;
	}

	public static void SetLocalEulerAnglesY(this Transform _transform, float _y)
	{
		Vector3 angles = _transform.localEulerAngles;
		angles.y = _y;
		_transform.localEulerAngles = angles;
	}

	public static void SetLocalEulerAnglesZ(this Transform _transform, float _z)
	{
		Vector3 angles = _transform.localEulerAngles;
		angles.z = _z;
		_transform.localEulerAngles = angles;
	}

	public static void AddLocalEulerAnglesY(this Transform _transform, float _y)
	{
		// No wrapping is done; for example, 350 plus 20 writes 370, which Unity treats as the same
		// rotation as 10.
		_transform.SetLocalEulerAnglesY(_transform.localEulerAngles.y + _y);
	}

	#endregion

	#region 拡大率

	public static void SetLocalScale(this Transform _transform, float _x, float _y, float _z)
	{
		// Replaces all three components; there are no single-axis scale setters here.
		_transform.localScale = new Vector3(_x, _y, _z);
	}

	#endregion
}
