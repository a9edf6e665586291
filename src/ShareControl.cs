/*
 * Posts the return screenshot with a localized stage message to Facebook or Twitter and reports
 * the result through the static OnShare event, passing back the type given to StartShare.
 * Facebook, and Twitter off Android, go through UM_ShareUtility. On Android, Twitter sharing saves
 * a PNG under persistentDataPath and sends an Android share intent, aimed at the Twitter app when
 * it is installed. A share ends when an IOSSocialManager post result arrives or, while _clickShare
 * is set, half a second after the app comes back from background. Both paths hide the loading
 * overlay and fire OnShare.
 */
using System.Collections;
using UnityEngine;

public class ShareControl : MonoBehaviour
{
    public delegate void OnShareComplete(int value);

    public static event OnShareComplete OnShare;
    public static ShareControl instance;
    private bool _clickShare;
    private int typeShare;

    void Start()
    {
        instance = this;
        IOSSocialManager.OnFacebookPostResult += HandleOnFacebookPostResult;
        IOSSocialManager.OnTwitterPostResult += HandleOnTwitterPostResult;
    }

    /// <summary>
    /// Any result counts as done: loading is hidden, the share ends and OnShare is raised whatever
    /// obj holds.
    /// </summary>
    void HandleOnTwitterPostResult(ISN_Result obj)
    {
        GameState.staticScripts.HideLoading();
        _clickShare = false;
        if (OnShare != null)
            OnShare(typeShare);
    }

    /// <summary>
    /// Same completion as the Twitter handler.
    /// </summary>
    void HandleOnFacebookPostResult(ISN_Result obj)
    {
        GameState.staticScripts.HideLoading();
        _clickShare = false;
        if (OnShare != null)
            OnShare(typeShare);
    }

    public void StartShare(Texture2D tex, int _type,bool _isfb)
    {
        // Marks that a post result or the next resume from background ends this share.
        _clickShare = true;
        // Stored so the completion paths can pass it back through OnShare.
        typeShare = _type;
        GameState.staticScripts.ShowLoading();
        StartCoroutine(StartShare1(tex,_isfb));
    }

    IEnumerator StartShare1(Texture2D tex,bool fb)
    {
        // The common text with this key gets the current stage put in, [urlAnd] replaced by
        // "Android: " followed by Common.UrlAndroid, and [urlIOS] removed.
        string s = ChangeLang.GetCommon("3301");
        s = Common.ConvertText(s, CreateBox.staticScripts.StageNumber);
        string u1 = "Android: " + Common.UrlAndroid;
        string u2 = string.Empty;
        s = s.Replace("[urlAnd]", u1);
        s = s.Replace("[urlIOS]", u2); 
        yield return new WaitForEndOfFrame();
        if(fb)
            UM_ShareUtility.FacebookShare(s,tex);
        else
            if (Application.platform == RuntimePlatform.Android)
            {
            var imageBytes = tex.EncodeToPNG();
                // The path is fixed, so each share overwrites the previous image file.
                System.IO.File.WriteAllBytes(imagePath, imageBytes);
                 ActionSend(s, imagePath, "com.twitter.android");
            }
            else
            {
                UM_ShareUtility.TwitterShare(s, tex);
            }
    }

    string imagePath
    {
        get { return Application.persistentDataPath + "/image.png"; }
    }

    // check installed package on Android
    bool CheckInstalledPackage(string packageName)
    {
        // A JNI local frame is pushed so references made while walking the app list are freed in
        // finally; any exception is logged and the package counts as not installed.
        var isInstalled = false;

        AndroidJNI.AttachCurrentThread();
        AndroidJNI.PushLocalFrame(0);
        try
        {
            using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            using (var packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
            using (var joApplicationInfoList =
                packageManager.Call<AndroidJavaObject>("getInstalledApplications", 0))
            {
                var count = joApplicationInfoList.Call<int>("size");
                for (var i = 0; i < count; i++)
                {
                    // Scans every installed application in order and stops at the first exact name
                    // match.
                    var pName = GetPackageName(joApplicationInfoList, i);
                    if (!string.IsNullOrEmpty(pName) && packageName.Equals(pName))
                    {
                        isInstalled = true;
                        break;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
        finally
        {
            var aNULL = new System.IntPtr(0);
            AndroidJNI.PopLocalFrame(aNULL);
        }

        return isInstalled;
    }

    // check installed package on Android
    string GetPackageName(AndroidJavaObject joApplicationInfoList, int index)
    {
        // Returns an empty string if the entry can't be read, which the caller treats as no match.
        var pName = string.Empty;
        AndroidJNI.AttachCurrentThread();
        AndroidJNI.PushLocalFrame(0);
        try
        {
            using (var joApplicationInfo = joApplicationInfoList.Call<AndroidJavaObject>("get", index))
            {
                pName = joApplicationInfo.Get<string>("packageName");
            }
        }
        catch (System.Exception)
        {
            return string.Empty;
        }
        finally
        {
            var aNULL = new System.IntPtr(0);
            AndroidJNI.PopLocalFrame(aNULL);
        }

        return pName;
    }

    void ActionSend(string text, string textureUrl, string packageName)
    {
        // If the package is not installed the intent is not bound to it, so the chooser lists any
        // app that takes a PNG.
        var bPackageInstalled = CheckInstalledPackage(packageName);

        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        using (var actionSend = new AndroidJavaObject("android.content.Intent"))
        {
            // just put extra contents
            actionSend.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            actionSend.Call<AndroidJavaObject>("setType", "image/png");
            if (!string.IsNullOrEmpty(packageName) && bPackageInstalled)
            {
                actionSend.Call<AndroidJavaObject>("setPackage", packageName);
            }

            if (!string.IsNullOrEmpty(text))
            {
                actionSend.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
            }

            // just put image uri
            var UriClass = new AndroidJavaClass("android.net.Uri");
            var fileObject = new AndroidJavaObject("java.io.File", textureUrl);
            // The image is attached as a file URI built from the saved path.
            actionSend.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", UriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject));
            // The chooser wraps the same intent, which is also passed as its initial intent.
            var chooser = actionSend.CallStatic<AndroidJavaObject>("createChooser", actionSend, string.Empty);
            chooser.Call<AndroidJavaObject>("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", actionSend);
            currentActivity.Call("startActivity", chooser);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Only a resume while a share is pending ends it; other pauses and resumes are ignored.
        if (!pause && _clickShare)
        {
            StartCoroutine(completeShare());
        }
    }

    IEnumerator completeShare()
    {
        // Waits half a second after resuming before hiding the loading overlay and raising
        // OnShare.
        yield return new WaitForSeconds(0.5f);
        GameState.staticScripts.HideLoading();
        _clickShare = false;
        if (OnShare != null)
            OnShare(typeShare);
    }
}
