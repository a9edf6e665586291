using UnityEngine;
using UnityEngine.UI;

public class ADCVideoZone
{
	//===============================SERIALIZABLE MEMBER DATA====================================
	public ADCVideoZoneType zoneType;
	public string zoneId = string.Empty;
	// Creates a new video zone using the supplied zone ID string.
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}

public class AdColonyVideoScripts : MonoBehaviour {

	public string appVersion = "1.0";     	// Modify this if you'd like to have different variations of the app in app store.
	public string appId = string.Empty;
	public string zoneString = string.Empty;
	public string zoneInterstitial;
	private bool _loadedvideo = false;
	private bool _loadedInterstitial = false;
	public Text txt,txt1;
	private  int currencyAmount = 0;

	void Start()
	{
		ConfigureZoneString();
		_loadedvideo = false;
		_loadedInterstitial = false;
		// Configure AdColony in your launch scene's Start function.
		AdColony.Configure(appVersion, appId, new string[] { zoneString});
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;
		AdColony.OnV4VCResult += UpdateCurrencyText;
	}

	void OnDestroy()
	{
		AdColony.OnAdAvailabilityChange -= OnAdAvailabilityChange;
		AdColony.OnV4VCResult -= UpdateCurrencyText;
	}

	/// <summary>
	/// A successful view's awarded amount is added to a running total kept only in memory, so the
	/// total starts from zero again on every launch.
	/// </summary>
	public  void UpdateCurrencyText(bool success, string currencyName, int currencyAwarded)
	{
		showDebug ("OnV4VCResult WAS JUST TRIGGERED.");
		showDebug ("Was Successful: " + success);
		showDebug ("--------------------------------");
		// Update our currency variable to be able to update our access lamp to unlock virtual
		// currency rewarded for watching an ad.
		if (success)
			currencyAmount = currencyAmount + currencyAwarded;
		// Update our label with our virtual currency name and amount.
		if (txt1 != null)
			txt1.text = currencyName + ": " + currencyAmount.ToString();
	}

	/// <summary>
	/// Only availability turning true is tracked, so a zone going unavailable leaves its loaded
	/// flag set until a reload clears it.
	/// </summary>
	public void OnAdAvailabilityChange(bool availability, string zoneId)
	{
		// Check to see if the zone ID is equal to one of our Zone IDs that we stored in our array.
		if (availability && zoneId == zoneString) 
		{
			// If so, set the availableVideoZone to the index that was used.
			showDebug("loaded video");
			_loadedvideo = true;
		} 
		else if(availability && zoneId == zoneInterstitial)
		{
			showDebug("loaded interstitial");
			_loadedInterstitial = true;
		}
	}

	public void ReLoadVideo()
	{
		_loadedvideo= false;
		// Reconfiguring with only the video zone registers just that zone, and the flag stays
		// false until the availability event fires again.
		AdColony.Configure(appVersion, appId, new string[] { zoneString});
	}

	public void ReLoadInterstitial()
	{
		_loadedInterstitial = false;
		AdColony.Configure(appVersion, appId, new string[] { zoneInterstitial});
	}

	public void ConfigureZoneString()
	{
		// The three IDs are fixed here and overwrite whatever was set in the inspector, because
		// Start calls this first.
		appId  = "YOUR_ADCOLONY_APP_ID";
		zoneString = "YOUR_ADCOLONY_VIDEO_ZONE_ID";
		zoneInterstitial = "YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID";
		// attach id pubid from this link
		// https://sites.google.com/a/adcolony.com/developersupport/integration/unity-ios-instructions/unity-adcolony-api-events
	}

	public void ShowVideo()
	{
		if (AdColony.IsVideoAvailable (zoneString) ) 
		{
			// If a video is available, play a video.
			showDebug("play video");
			// OfferV4VC with true shows the reward prompt before the video, and the credit comes
			// back through OnV4VCResult.
			AdColony.OfferV4VC(true,zoneString);
		} 
		else 
		{
			// If a video isn't available give the user a Popup notifying that it doesn't have a video ready.
			showDebug("not video available");

		}

	}

	public void PlayVideo()
	{
		if (AdColony.IsVideoAvailable (zoneString) )
        { 
            // If a video is available, play a video.
			showDebug("play video");
			// This plays without any reward prompt, so nothing reaches UpdateCurrencyText from
			// this path.
			AdColony.ShowVideoAd(zoneString);
        } 
		else 
		{
            // If a video isn't available give the user a Popup notifying that it doesn't have a video ready.
			showDebug("not video available");
        }
    }

	/// <summary>
	/// This appends to txt without a null check, so every path that logs requires txt to be
	/// assigned.
	/// </summary>
	private void showDebug(string s)
	{
		txt.text = txt.text + "\n" + s;
	}

}
