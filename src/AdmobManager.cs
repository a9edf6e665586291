/*
 * Drives interstitial ads through UM_AdManager. Start initialises the manager, subscribes to its
 * load and close events, and requests the first ad. The loaded flag is set only by the load event
 * and is cleared on each request, and closing an ad requests the next one. ShowInterstitial shows
 * an ad only when one is loaded and none is marked as showing.
 */
using UnityEngine;

public class AdmobManager : MonoBehaviour
{
	public static AdmobManager staticScripts;
	public float timeShow;
	private bool _isshow;
	private bool _isLoaded;
	void Start()
	{
		staticScripts = this;
		SA_Singleton<UM_AdManager>.instance.Init();
		UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
		UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
		RequestInterstitial();
	}

	void OnDestroy()
	{
		UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
		UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
	}

	private void HandleOnInterstitialLoaded(){
		_isLoaded = true;
	}

	private void HandleOnInterstitialClosed()
	{
		RequestInterstitial();
	}

	void CloseAds()
	{
		_isshow = false;
	}

	void OnApplicationPause(bool pause)
	{
		// Resuming clears the showing flag so the next ShowInterstitial call can show again, and
		// restarts timeShow.
		if (!pause)
		{
			_isshow = false;
			timeShow = Time.realtimeSinceStartup;
		}
	}
	
	public void RequestInterstitial()
	{
		// reset request
		_isLoaded = false;
		SA_Singleton<UM_AdManager>.Instance.LoadInterstitialAd();
	}
	
	public void ShowInterstitial()
	{
		if (!_isshow && _isLoaded)
		{
			_isshow = true;
			timeShow = Time.realtimeSinceStartup;
			SA_Singleton<UM_AdManager>.instance.ShowInterstitialAd();
		}
	}

}
