/*
 * Returns a single T per type: it uses one found in the scene or, if there is none, creates a new
 * GameObject named after the type and adds T to it.
 */
using UnityEngine;

/// <summary>
/// 必要になった時に生成されるシングルトン
/// </summary>
public class SingletonRuntime<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	/// <summary>
	/// インスタンス(無ければ生成する)
	/// </summary>
	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<T>();
			}
			if (mInstance == null)
			{
				mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return mInstance;
		}
	}
}
