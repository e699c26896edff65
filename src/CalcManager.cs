/*
 * Holds shared maths for positions and probabilities. It finds a throw velocity for a given flight
 * time, predicts where a falling body crosses a height, rotates points about an axis, gives
 * heading angles, range checks, random draws and the camera view size at a distance. The gravity
 * arguments take the signed y value.
 */
using UnityEngine;

/// <summary>
/// 計算の共通処理
/// </summary>
public static class CalcManager
{
	/// <summary>
	/// 軸
	/// </summary>
	public enum AXIS
	{
		X,
		Y,
		Z,
	}

	// 計算用(使う所で毎回値を入れる)
	public static float mCalcFloat;
	public static Vector3 mCalcVector3;
	public static Vector3 mVector3Zero = Vector3.zero;

	/// <summary>
	/// 二点間の距離
	/// </summary>
	public static float Length(Vector3 _pos1, Vector3 _pos2)
	{
		return (_pos1 - _pos2).magnitude;
	}

	/// <summary>
	/// 開始地点から目標地点へ、その時間で届く初速(_gravityYは重力のY)
	/// </summary>
	public static Vector3 GetVelocityPositionVec(Vector3 _startPos, Vector3 _targetPos, float _time, float _gravityY)
	{
		Vector3 vec = (_targetPos - _startPos) / _time;
		// This adds back the fall gravity causes over the flight. From (0,0,0) to (0,0,6) in 2 s
		// with g -9.81, the result is (0, 9.81, 3), and y(2) = 9.81*2 - 4.905*4 = 0.
		vec.y -= 0.5f * _gravityY * _time;
		return vec;
	}

	/// <summary>
	/// 速度と位置から、落ちてきてその高さになる地点(届かない場合は頂点の真下)
	/// </summary>
	public static Vector3 GetVelocityFallPositionY(Vector3 _velocity, Vector3 _pos, float _height, float _gravityY)
	{
		// _pos.y + vy * t + 0.5 * g * t^2 = _height の遅い方の解
		float disc = Mathf.Max(_velocity.y * _velocity.y - 2.0f * _gravityY * (_pos.y - _height), 0.0f);
		// This takes the later root. With vy 10, g -10 and start and target heights both 0, time =
		// (-10-10)/-10 = 2. If the height is out of reach, the discriminant clamps to 0 and time =
		// -vy/g, the apex time.
		float time = Mathf.Max((-_velocity.y - Mathf.Sqrt(disc)) / _gravityY, 0.0f);
		return new Vector3(_pos.x + _velocity.x * time, _height, _pos.z + _velocity.z * time);
	}

	/// <summary>
	/// 中心を軸の周りに角度(度)だけ回した位置
	/// </summary>
	public static Vector3 PosRotation2D(Vector3 _pos, Vector3 _center, float _angle, AXIS _axis)
	{
		Vector3 axis = _axis == AXIS.X ? Vector3.right : (_axis == AXIS.Y ? Vector3.up : Vector3.forward);
		// The offset from the centre is rotated and added back, so the centre stays fixed.
		return Quaternion.AngleAxis(_angle, axis) * (_pos - _center) + _center;
	}

	/// <summary>
	/// 向きの軸周りの角度(その軸のオイラー角、_isDegreeなら度、でなければラジアン)
	/// </summary>
	public static float Rot(Vector3 _vec, AXIS _axis, bool _isDegree)
	{
		float rad;
		switch (_axis)
		{
			case AXIS.X: rad = Mathf.Atan2(-_vec.y, _vec.z); break;
			// For the y axis, atan2(x, z) gives 0 toward +z; the vector (1, 0, 1) gives 45°.
			case AXIS.Y: rad = Mathf.Atan2(_vec.x, _vec.z); break;
			default: rad = Mathf.Atan2(_vec.y, _vec.x); break;
		}
		return _isDegree ? rad * Mathf.Rad2Deg : rad;
	}

	/// <summary>
	/// 値が範囲内か(両端を含む)
	/// </summary>
	public static bool CheckRange(float _value, float _min, float _max)
	{
		return _min <= _value && _value <= _max;
	}

	/// <summary>
	/// その確率(%)で当たるか
	/// </summary>
	public static bool IsPerCheck(float _per)
	{
		// A percentage of 0 never passes.
		return Random.Range(0.0f, 100.0f) < _per;
	}

	/// <summary>
	/// 50%で当たるか
	/// </summary>
	public static bool GetHalfProbability()
	{
		// The integer Range excludes its maximum, so it returns only 0 or 1.
		return Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// 1か-1
	/// </summary>
	public static int RandomPlusOrMinus()
	{
		return GetHalfProbability() ? 1 : -1;
	}

	/// <summary>
	/// その距離でカメラに写る幅と高さ(x,y)
	/// </summary>
	public static Vector3 CalcCameraViewSize(float _fieldOfView, float _aspect, float _distance)
	{
		// At fov 40 and distance 10, height = 20*tan 20° ≈ 7.28, and a 16:9 aspect gives a width
		// of about 12.94.
		float height = 2.0f * _distance * Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
		return new Vector3(height * _aspect, height, 0.0f);
	}
}
