/*
 * Each frame, takes touches that began this frame, maps them through the main camera into the
 * button's local space and, when one falls inside a size-wide rectangle centred on the transform,
 * calls the registered click actions in the order they were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// tk2dのボタン(タップされたら登録されたイベントを呼ぶ)
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class tk2dButtonController : MonoBehaviour
{
	[SerializeField]
	[Header("タップを受け付ける大きさ")]
	private Vector2 size = new Vector2(200.0f, 100.0f);

	// クリックされた時のイベント
	private List<Action> clickEvents = new List<Action>();

	/// <summary>
	/// ボタンの画像
	/// </summary>
	public string TextureName
	{
		set { GetComponent<tk2dSprite>().SetSprite(value); }
	}

	/// <summary>
	/// クリックされた時のイベントを追加
	/// </summary>
	public void AddClickEvent(Action _event)
	{
		clickEvents.Add(_event);
	}

	/// <summary>
	/// クリックされた
	/// </summary>
	private void Click()
	{
		// The list is iterated over a copy, so an action that adds a click event does not make the
		// foreach throw.
		foreach (Action clickEvent in clickEvents.ToArray())
		{
			clickEvent();
		}
	}

	private void Update()
	{
		Camera camera = SingletonCustom<GlobalCameraManager>.Instance.GetMainCamera<Camera>();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase != TouchPhase.Began)
			{
				continue;
			}
			Vector3 pos = transform.InverseTransformPoint(camera.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0.0f)));
			// Size is in local units; with the default 200 by 100, a hit needs |x| ≤ 100 and |y| ≤
			// 50.
			if (Mathf.Abs(pos.x) <= size.x * 0.5f && Mathf.Abs(pos.y) <= size.y * 0.5f)
			{
				Click();
				// Stops at the first hit, so several fingers landing in one frame give only one
				// click.
				return;
			}
		}
	}
}
