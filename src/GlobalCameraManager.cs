using UnityEngine;

/// <summary>
/// シーンをまたいで使うカメラ(UIを写す)
/// </summary>
public class GlobalCameraManager : SingletonCustom<GlobalCameraManager>
{
	// 画面の基準の幅
	private const float NATIVE_WIDTH = 1920.0f;

	[SerializeField]
	[Header("メインカメラ")]
	private Camera mainCamera;

	/// <summary>
	/// メインカメラ
	/// </summary>
	public T GetMainCamera<T>() where T : Component
	{
		return mainCamera.GetComponent<T>();
	}

	/// <summary>
	/// 画面の基準の幅
	/// </summary>
	public float GetNativeWidth()
	{
		return NATIVE_WIDTH;
	}
}
