/*
 * Each frame, Update turns Unity's touch phase for up to five touch indices into a DOWN, MOVE or
 * UP type and keeps the current and previous screen positions. The query methods read only these
 * arrays, so they report the state of the last Update. Finger numbers must be 0 to 4, or the
 * arrays throw.
 */
using UnityEngine;

/// <summary>
/// タッチ情報(指ごとに押した・動かした・離したと、その位置と前のフレームの位置を画面のピクセルで持つ)
/// </summary>
public class TouchManager : SingletonCustom<TouchManager>
{
	/// <summary>
	/// タッチの種類(MAXはどの種類でも)
	/// </summary>
	public enum TOUCH_TYPE
	{
		DOWN,
		MOVE,
		UP,
		MAX,
	}

	// 同時に扱う指の数
	public const int TOUCH_MAX = 5;

	// 指ごとのタッチの種類(触れていない指はMAX)
	private TOUCH_TYPE[] touchType = { TOUCH_TYPE.MAX, TOUCH_TYPE.MAX, TOUCH_TYPE.MAX, TOUCH_TYPE.MAX, TOUCH_TYPE.MAX };
	// 指ごとの位置
	private Vector3[] touchPos = new Vector3[TOUCH_MAX];
	// 指ごとの前のフレームの位置
	private Vector3[] touchPosPrev = new Vector3[TOUCH_MAX];

	private void Update()
	{
		for (int i = 0; i < TOUCH_MAX; i++)
		{
			// Reset on every frame, so indices at or above Input.touchCount read as no touch.
			touchType[i] = TOUCH_TYPE.MAX;
			if (i >= Input.touchCount)
			{
				continue;
			}
			Touch touch = Input.GetTouch(i);
			touchPosPrev[i] = touchPos[i];
			touchPos[i] = touch.position;
			switch (touch.phase)
			{
				case TouchPhase.Began:
					touchType[i] = TOUCH_TYPE.DOWN;
					// A new touch gets a previous position equal to its current one, so its first
					// frame shows no movement instead of a jump from the last finger's end point.
					touchPosPrev[i] = touchPos[i];
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					touchType[i] = TOUCH_TYPE.UP;
					break;
				// Moved and Stationary both become MOVE.
				default:
					touchType[i] = TOUCH_TYPE.MOVE;
					break;
			}
		}
	}

	/// <summary>
	/// その指がその種類のタッチか
	/// </summary>
	public bool CheckTouchFlg(TOUCH_TYPE _type, int _finger)
	{
		// MAX as the query matches any active touch; for example, a DOWN finger answers true to
		// MAX and to DOWN but false to UP.
		return touchType[_finger] != TOUCH_TYPE.MAX && (_type == TOUCH_TYPE.MAX || touchType[_finger] == _type);
	}

	/// <summary>
	/// その種類のタッチの位置(その種類でなければゼロ)
	/// </summary>
	public Vector3 GetTouchPos(TOUCH_TYPE _type, int _finger)
	{
		return CheckTouchFlg(_type, _finger) ? touchPos[_finger] : Vector3.zero;
	}

	/// <summary>
	/// その種類のタッチの前のフレームの位置(その種類でなければゼロ)
	/// </summary>
	public Vector3 GetTouchPosPrev(TOUCH_TYPE _type, int _finger)
	{
		return CheckTouchFlg(_type, _finger) ? touchPosPrev[_finger] : Vector3.zero;
	}

	/// <summary>
	/// その指がオブジェクトのコライダーに触れているか(UIカメラで見て)
	/// </summary>
	public bool CheckHitObject(GameObject _obj, int _finger)
	{
		BoxCollider box = _obj.GetComponent<BoxCollider>();
		// Only a BoxCollider counts, and an absent touch returns false before the camera is used.
		if (touchType[_finger] == TOUCH_TYPE.MAX || box == null)
		{
			return false;
		}
		// The stored screen position has z 0, so that z is the depth passed to the main camera's
		// conversion.
		Vector3 world = GlobalCameraManager.Instance.GetMainCamera<Camera>().ScreenToWorldPoint(touchPos[_finger]);
		Vector3 local = box.transform.InverseTransformPoint(world) - box.center;
		// The test uses the box's local x and y around its center and ignores z, so it checks a
		// rectangle.
		return Mathf.Abs(local.x) <= box.size.x * 0.5f && Mathf.Abs(local.y) <= box.size.y * 0.5f;
	}
}
