/*
 * Gives each component type T one instance, found in the scene on first use and cached in a static
 * field per T. It also offers a helper that runs an action after a delay on a coroutine of this
 * component.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// シーンに置かれたコンポーネントのシングルトン
/// </summary>
public class SingletonCustom<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	/// <summary>
	/// インスタンス(シーン上のものを探して保持する)
	/// </summary>
	public static T Instance
	{
		get
		{
			// Unity's null check is also true for a destroyed object, so a destroyed cached
			// instance is searched for again; with no T in the scene, Instance stays null.
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<T>();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// インスタンス
	/// </summary>
	public static T instance
	{
		get { return Instance; }
	}

	/// <summary>
	/// 指定時間待ってから実行
	/// </summary>
	public void WaitAfterExec(float _time, Action _action)
	{
		StartCoroutine(_WaitAfterExec(_time, _action));
	}

	private IEnumerator _WaitAfterExec(float _time, Action _action)
	{
		yield return new WaitForSeconds(_time);
		_action();
	}
}
