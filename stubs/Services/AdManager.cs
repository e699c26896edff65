// Stand-in for the ad service (banners and rewarded videos): nothing is shown. No video can play
// unless a test sets isVideoReady; PlayVideoAds then reports that the video was watched.
using UnityEngine;

public class AdManager : SingletonCustom<AdManager>
{
	public enum BANNER_POS
	{
		BOTTOM,
	}

	/// <summary>Called when a video ends: whether it was watched to the end.</summary>
	public delegate void CompleteVideoAdCallBack(bool _success);

	/// <summary>Whether a video can play (only a test sets it).</summary>
	public bool isVideoReady;

	public bool IsAndroid() { return false; }

	public bool IsCanPlayVideoAds(bool _isShowDialog) { return isVideoReady; }

	public void PlayVideoAds(CompleteVideoAdCallBack _callBack, bool _isShowDialog)
	{
		_callBack(isVideoReady);
	}

	public void ShowBanner(BANNER_POS _pos, bool _isShow)
	{
		Debug.Log("AdManager: banner " + _pos + (_isShow ? " shown" : " hidden"));
	}
}
