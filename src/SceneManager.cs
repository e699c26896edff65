using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーン遷移とレイヤー(戻るキーで閉じる画面)の管理
/// </summary>
public class SceneManager : SingletonCustom<SceneManager>
{
	/// <summary>
	/// シーンの種類(名前はシーン名)
	/// </summary>
	public enum SceneType
	{
		TITLE,
		TUTORIAL,
		AREA_SELECT,
		MAIN_GAME,
		ONLINE_BATTLE,
		TOURNAMENT,
		GACHA,
		MINI_GAME,
		SCHOOL_EDIT,
		SCHOOL_EDIT_SELECT,
		ITEM_SELECT,
		UNIFORM_SELECT,
	}

	/// <summary>
	/// レイヤーを閉じる理由
	/// </summary>
	public enum LayerCloseType
	{
		BACK_KEY,
	}

	/// <summary>
	/// レイヤーを閉じる時に呼ばれる
	/// </summary>
	public delegate void LayerClose(LayerCloseType _closeType);

	// 開いているレイヤー(最後が一番上)
	private List<LayerClose> layerCloseCallBackList = new List<LayerClose>();
	// 遷移したシーン(最後が今のシーン)
	private List<SceneType> sceneHistory = new List<SceneType>();
	// シーン切り替え中
	private bool isChangeScene;

	private void Update()
	{
		// 戻るキーで一番上のレイヤーを閉じる
		if (Input.GetKeyDown(KeyCode.Escape) && !GetFadeFlg() && GetNowLayerCloseCallBack() != null)
		{
			GetNowLayerCloseCallBack()(LayerCloseType.BACK_KEY);
		}
	}

	/// <summary>
	/// 次のシーンへ(切り替え中に呼ばれた場合は無視する)
	/// </summary>
	public void NextScene(SceneType _sceneType, LoadingManager.FADE_TYPE _fadeType = LoadingManager.FADE_TYPE.OUT, bool _isLoading = true)
	{
		if (isChangeScene)
		{
			return;
		}
		isChangeScene = true;
		StartCoroutine(_ChangeScene(_sceneType, _fadeType));
	}

	private IEnumerator _ChangeScene(SceneType _sceneType, LoadingManager.FADE_TYPE _fadeType)
	{
		yield return SingletonCustom<LoadingManager>.Instance.FadeOut(_fadeType);

		// 新しいシーンはレイヤー無し・ポーズ無しで始まる
		layerCloseCallBackList.Clear();
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
		sceneHistory.Add(_sceneType);
		Debug.Log("シーン遷移 : " + _sceneType);
		UnityEngine.SceneManagement.SceneManager.LoadScene(_sceneType.ToString());
		// 読み込みはこのフレームの最後
		yield return null;

		foreach (StateBaseClass scene in FindObjectsOfType<StateBaseClass>())
		{
			scene.Resume();
		}

		yield return SingletonCustom<LoadingManager>.Instance.FadeIn();
		isChangeScene = false;
	}

	/// <summary>
	/// フェード中かどうか
	/// </summary>
	public bool GetFadeFlg()
	{
		return SingletonCustom<LoadingManager>.Instance.IsFade();
	}

	/// <summary>
	/// 今のシーンかどうか
	/// </summary>
	public bool CheckNowScene(SceneType _sceneType)
	{
		return CheckHistory(1, _sceneType);
	}

	/// <summary>
	/// 一つ前のシーンかどうか
	/// </summary>
	public bool CheckPrevScene(SceneType _sceneType)
	{
		return CheckHistory(2, _sceneType);
	}

	/// <summary>
	/// 二つ前のシーンかどうか
	/// </summary>
	public bool CheckBeforePrevScene(SceneType _sceneType)
	{
		return CheckHistory(3, _sceneType);
	}

	private bool CheckHistory(int _back, SceneType _sceneType)
	{
		return sceneHistory.Count >= _back && sceneHistory[sceneHistory.Count - _back] == _sceneType;
	}

	/// <summary>
	/// レイヤーを開いた(閉じる時のコールバックを登録)
	/// </summary>
	public void AddNowLayerCloseCallBack(LayerClose _callBack)
	{
		layerCloseCallBackList.Add(_callBack);
	}

	/// <summary>
	/// 一番上のレイヤーの閉じる時のコールバック
	/// </summary>
	public LayerClose GetNowLayerCloseCallBack()
	{
		return layerCloseCallBackList.Count > 0 ? layerCloseCallBackList[layerCloseCallBackList.Count - 1] : null;
	}

	/// <summary>
	/// 一番上のレイヤーを閉じた
	/// </summary>
	public void CloseComplete()
	{
		if (layerCloseCallBackList.Count > 0)
		{
			layerCloseCallBackList.RemoveAt(layerCloseCallBackList.Count - 1);
		}
	}
}
