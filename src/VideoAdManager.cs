/*
 * Rotates rewarded videos across three networks: index 0 is Unity Ads, 1 is AdColony and 2 is
 * Tapjoy. Each outcome goes out through the static OnCompleteVideo event as (success, type,
 * value). Start loads the saved index and subscribes to the AdColony and Tapjoy callbacks, so it
 * must run first. IsReadyVideo checks the current network and otherwise falls back to the first
 * ready one in index order. ShowVideoAd shows the current network and saves the next index before
 * the ad plays.
 */
using UnityEngine;

public class VideoAdManager : MonoBehaviour
{
    int currentAds;
    public string appId = string.Empty;
    public string zoneString = string.Empty;
    public delegate void OnCompleteVideoAds(bool sucess,int type,int value);
    /// <summary>
    /// Unity Ads sends type 0 with value 0. AdColony and Tapjoy dismissals send type 1 with a
    /// reward amount.
    /// </summary>
    public static event OnCompleteVideoAds OnCompleteVideo;
    public TapjoyScripts tapjoyObject;
    bool _loadedvideo = false;
    public int TypeVideo
    {
        get
        {
            return currentAds;
        }
    }
    void Start()
    {
        // On first run, index 0 is stored, so Unity Ads is tried first.
        if (!PlayerPrefs.HasKey(Common.KeyVideoAds))
        {
            currentAds = 0;
            PlayerPrefs.SetInt(Common.KeyVideoAds, currentAds);
        }
        else
        {
            currentAds = PlayerPrefs.GetInt(Common.KeyVideoAds);
        }

        if (Application.platform == RuntimePlatform.Android)
        {

            UnityEngine.Advertisements.Advertisement.Initialize("YOUR_ANDROID_GAME_ID", false);
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UnityEngine.Advertisements.Advertisement.Initialize("YOUR_IOS_GAME_ID", false);
        }
        ConfigureZoneString();
        /*Config the appId and zoneString*/
        AdColony.Configure(Common.AppVersion, appId, zoneString);

        // AdColony's reward result arrives here and UpdateCurrencyText passes it on.
        AdColony.OnV4VCResult += UpdateCurrencyText;

        TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
    }

    // The Placement was dismissed
    public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
    {
        {
            // Any Tapjoy placement dismissal counts as success with type 1 and value 20. These are
            // the same values ShowColony reports when no AdColony video is available.
            OnCompleteVideo(true,1, 20);
        }
    }

    public void ConfigureZoneString()
    {
        appId = "YOUR_ADCOLONY_APP_ID";
        zoneString = "YOUR_ADCOLONY_ZONE_ID";

    }

    public void UpdateCurrencyText(bool success, string currencyName, int currencyAwarded)
    {
        if (OnCompleteVideo != null)
        {
            OnCompleteVideo(success,1, currencyAwarded);
        }
    }
    public void OnAdAvailabilityChange(bool availability, string zoneId)
    {
        // Availability is recorded only for the configured zone.
        if (availability && zoneId == zoneString)
        {
            _loadedvideo = true;
        }
    }

    public bool IsReadyVideo()
    {
        if (currentAds == 0)
        {
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                return true;
            }
        }
        else if (currentAds == 1)
        {
            if (AdColony.IsVideoAvailable(zoneString))
            {
                return true;
            }
        }

        else
        {
            // For index 2, Tapjoy is connected if needed, and its video flag is then read in the
            // same call.
            if (!TapjoyUnity.Tapjoy.IsConnected)
            {
                tapjoyObject.TapjoyConnect();
            }
            if (tapjoyObject._isHaveVideo)
            {
                return true;
            }
        }

        // Example: index 1 with no AdColony video falls to CheckVideo. That picks Unity Ads if
        // ready and sets the index to 0 without saving it; saving happens when a video is shown.
        return CheckVideo();
    }
    bool CheckVideo()
    {
        
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            currentAds = 0;
            return true;
        }
       
        
       if (AdColony.IsVideoAvailable(zoneString))
       {
           currentAds = 1;
           return true;
       }
        if (tapjoyObject._isHaveVideo)
        {
            currentAds = 2;
            return true;
        }
        
        return false;
    }
    public void ShowVideoAd()
    {
        if (currentAds == 0)
        {
            ShowUnityAds();
        }
        else if (currentAds == 1)
        {
            ShowColony();
        }
        else
        {
            ShowTapJoy();
        }
    }
    void SaveTypeAds()
    {
        PlayerPrefs.SetInt(Common.KeyVideoAds, currentAds);
    }

    void ShowUnityAds()
    {
        // The next network is set and saved before showing: Unity Ads leads to 1, AdColony to 2
        // and Tapjoy to 0.
        currentAds = 1;
        SaveTypeAds();
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            bool resultBool = false;
            UnityEngine.Advertisements.ShowOptions option = new UnityEngine.Advertisements.ShowOptions();
            option.pause = true;
            // Finished maps to true, Failed and Skipped to false; the event then fires with type 0
            // and value 0.
            option.resultCallback = result =>
            {
                switch (result)
                {
                    case UnityEngine.Advertisements.ShowResult.Finished:
                        {
                            resultBool = true;
                            break;
                        }
                    case UnityEngine.Advertisements.ShowResult.Failed:
                        {
                            resultBool = false;
                            break;
                        }
                    case UnityEngine.Advertisements.ShowResult.Skipped:
                        {
                            resultBool = false;
                            break;
                        }
                }
                if (OnCompleteVideo != null)
                {
                    OnCompleteVideo(resultBool, 0, 0);
                }
            };
            UnityEngine.Advertisements.Advertisement.Show(null, option);
        }
        else
        {
            // When Unity Ads isn't ready, success is reported without any video.
            OnCompleteVideo(true, 0, 0);
        }
        
    }
    void ShowColony()
    {
        currentAds = 2;
        SaveTypeAds();
        if (AdColony.IsVideoAvailable(zoneString))
        {
            // The outcome comes back through OnV4VCResult and UpdateCurrencyText.
            AdColony.OfferV4VC(false, zoneString);
        }
        else
        {
            OnCompleteVideo(true, 1, 20);
        }
    }
    void ShowTapJoy()
    {
        currentAds = 0;
        SaveTypeAds();
        // The outcome comes back through HandlePlacementContentDismiss.
        tapjoyObject.ShowTapJoy();
    }
}
