/*
 * Singleton ad and remote-config hub. Start checks Firebase dependencies, sets Remote Config
 * defaults from the platform's Inspector ApiInfor and, when IsUseRemoteData is on, starts a fetch.
 * Two coroutines poll the IsFirebaseInitCompleted and IsFirebaseFetchCompleted flags, which the
 * task continuations set, and then raise the static events. After init, InitAPI parses the
 * ApiInfor JSON stored under a prefixed platform key and creates the ad managers. Banner,
 * interstitial and rewarded calls then go through AdmobManager, with UnityAdsManager as the
 * rewarded fallback and the only rewarded source in the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine;

public class API : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance in Awake; later copies destroy themselves, so other scripts reach
    /// the surviving object through this field.
    /// </summary>
    public static API Instance;
    /// <summary>
    /// Prepended to the Remote Config key, so with Prefix "game_" on Android the key is
    /// "game_apiInfor_android".
    /// </summary>
    public string Prefix = string.Empty;
    [Header("API SETTINGS")]
    public bool IsEnableDebug = false;
    /// <summary>
    /// When true, returning to the app from a pause shows an interstitial; see OnApplicationPause.
    /// </summary>
    public bool IsShowFullOnPause = false;
    /// <summary>
    /// When false, no fetch is started, so IsFirebaseFetchCompleted stays false and
    /// OnFetchCompleted never fires.
    /// </summary>
    public bool IsUseRemoteData = true;
    public ApiInfor AndroidApiInfor;
    public ApiInfor IosApiInfor;
    public AdmobManager Admob;
    public UnityAdsManager Unity;

    [HideInInspector] 
    public ApiInfor ApiInfor;
    [HideInInspector]
    public bool IsFirebaseInitCompleted = false;
    [HideInInspector]
    public bool IsFirebaseInitSuccess = false;
    [HideInInspector]
    public bool IsFirebaseFetchCompleted = false;

    public static Action OnFirebaseInited;
    public static Action OnFetchCompleted;
    /// <summary>
    /// Receives the defaults dictionary before it is passed to SetDefaults, so handlers can add
    /// their own keys.
    /// </summary>
    public static Action<Dictionary<string, object>> OnSetDefault;
    /// <summary>
    /// Set by GotoStore and GotoGame so that the next resume skips the interstitial;
    /// OnApplicationPause clears it.
    /// </summary>
    public static bool IsShowingAdsReturn = false;
    
    public static bool IsRemoveAds
    {
        // Stored in PlayerPrefs as 1 or 0, so it persists across sessions; a missing key reads as
        // false.
        get { return PlayerPrefs.GetInt("IsRemoveAds", 0) == 1; }
        set { PlayerPrefs.SetInt("IsRemoveAds", value ? 1 : 0); }
    }
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
	void Start ()
	{
        InitFirebase();
        // Both waits start together, and the fetch wait can finish before or after InitAPI because
        // InitAPI does not wait for the fetch.
        StartCoroutine(DelayInitAPI());
        StartCoroutine(WaitFetchCompleted());
    }

    private IEnumerator DelayInitAPI()
    {
        // The flag is set inside a task continuation; waiting here makes OnFirebaseInited and
        // InitAPI run from the coroutine in Unity's update loop.
        yield return new WaitUntil(() => IsFirebaseInitCompleted);
        if (OnFirebaseInited != null)
        {
            OnFirebaseInited();
        }
        InitAPI();
    }

    private IEnumerator WaitFetchCompleted()
    {
        yield return new WaitUntil(() => IsFirebaseFetchCompleted);
        if (OnFetchCompleted != null)
        {
            OnFetchCompleted();
        }
    }

    private void InitFirebase()
    {
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                // This runs before the flags are set, so the defaults are already in place when
                // DelayInitAPI goes on to read the value.
                OnFirebaseInitCompleted();
                IsFirebaseInitCompleted = true;
                IsFirebaseInitSuccess = true;
            }
            else
            {
                Debug.LogError(String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                IsFirebaseInitCompleted = true;
                IsFirebaseInitSuccess = false;
            }
        }).ContinueWith(task =>
        {
            // A faulted check or default setup is logged and still completes the init, so
            // InitAPI runs on the Inspector settings.
            Debug.LogException(task.Exception);
            IsFirebaseInitCompleted = true;
        }, TaskContinuationOptions.OnlyOnFaulted);
    }

    private void OnFirebaseInitCompleted()
    {
        InitDefault();
        if (IsUseRemoteData)
        {
            FetchData();
        }
    }

    public void FetchData()
    {
        ApiDebug("Fetching data...");
        // A zero cache expiration asks for fresh values on every call instead of reusing cached
        // ones.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            ApiDebug("Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            ApiDebug("Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            ApiDebug("Fetch completed successfully!");
        }
        
        // The status is read from Info however the task ended, and only a successful fetch is
        // activated, which makes its values visible to GetValue.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                FirebaseRemoteConfig.ActivateFetched();
                ApiDebug(String.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        ApiDebug("Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        ApiDebug("Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }

                break;
            case LastFetchStatus.Pending:
                ApiDebug("Latest Fetch call still pending.");
                break;
        }
        
        // Set on every outcome, including failure and throttling, so OnFetchCompleted means that
        // the attempt ended, not that new data arrived.
        IsFirebaseFetchCompleted = true;
    }
    
    private string GetKey()
    {
        string key = Prefix + "apiInfor";
        // IsAndroid is true on every platform except iOS, so the editor also gets the "_android"
        // suffix.
        if (IsAndroid())
        {
            key += "_android";
        }
        else if (IsIOS())
        {
            key += "_ios";
        }

        return key;
    }

    private void InitAPI()
    {
        string key = GetKey();
        // Because InitAPI does not wait for the fetch, this returns either previously activated
        // remote data or the default set in InitDefault.
        string value = FirebaseRemoteConfig.GetValue(GetKey()).StringValue;
        value = value.CorrectString();
        // Without defaults (Firebase init failed) the platform's Inspector settings are used.
        if (value == string.Empty)
        {
            value = JsonUtility.ToJson(IsIOS() ? IosApiInfor : AndroidApiInfor);
        }
        ApiDebug(String.Format("FirebaseRemote - key {0}\n{1}", key, value));
        ApiInfor = JsonUtility.FromJson<ApiInfor>(value);
        InitAds();
    }
    
    /// <summary>
    /// Reset the values in the Remote Config dictionary.
    /// </summary>
    private void InitDefault()
    {
        // Only the current platform's key gets a default, holding its Inspector ApiInfor as JSON;
        // in the editor that is AndroidApiInfor.
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        if (IsAndroid())
        {
            defaults.Add(GetKey(), JsonUtility.ToJson(AndroidApiInfor));
        }
        else if (IsIOS())
        {
            defaults.Add(GetKey(), JsonUtility.ToJson(IosApiInfor));
        }

        if (OnSetDefault != null)
        {
            OnSetDefault(defaults);
        }

        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);
    }

    private void InitAds()
    {
        // Admob is always created here, while Unity is created only when ApiInfor carries a
        // non-empty UnityId and stays null otherwise.
        Admob = new AdmobManager();
        Admob.InitAdmob(ApiInfor);
        if (ApiInfor.UnityId != String.Empty)
        {
            Unity = new UnityAdsManager();
            Unity.Init(ApiInfor.UnityId);
        }
    }
    
    /// <summary>
    /// Records the last banner request even while Admob is still null before InitAds.
    /// </summary>
    public static bool IsBannerShowing = true;
    public void ShowBanner()
    {
        IsBannerShowing = true;
        if (Admob != null)
        {
            Admob.ShowBanner();
        }
    }
    
    public void HideBanner()
    {
        IsBannerShowing = false;
        if (Admob != null)
        {
            Admob.HideBanner();
        }
    }

    public void ShowFull(Action onClosed)
    {
        if (IsRemoveAds && onClosed != null)
        {
            onClosed();
        }

        // In the editor no interstitial is shown and onClosed runs at once; on device before
        // InitAds, Admob is null and onClosed also runs at once.
        if (IsEditor())
        {
            if (onClosed != null)
            {
                onClosed();
            }
        }
        else if (Admob != null)
        {
            Admob.ShowInterstitial(onClosed);
        }
        else
        {
            if (onClosed != null)
            {
                onClosed();
            }
        }
    }

    public bool IsRewardLoaded()
    {
        // In the editor only Unity Ads is checked; on device Admob is tried first and Unity Ads is
        // the fallback. Before InitAds both managers are null and the result is false.
        if (IsEditor())
        {
            if (Unity != null)
            {
                return Unity.IsVideoAvailable();
            }
        }
        else
        {
            if (Admob != null)
            {
                if (Admob.IsRewardLoaded())
                {
                    return true;
                }
                else if (Unity != null)
                {
                    return Unity.IsVideoAvailable();
                }
            }
        }


        return false;
    }

    public void ShowReward(Action<bool> onClosed)
    {
        // Uses the same source order as IsRewardLoaded; when no source has an ad ready nothing is
        // shown and onClosed is never invoked.
        if (IsEditor())
        {
            if (Unity != null && Unity.IsVideoAvailable())
            {
                Unity.ShowRewardedAd(onClosed);
            }
        }
        else
        {
            if (Admob != null)
            {
                if (Admob.IsRewardLoaded())
                {
                    Admob.ShowReward(onClosed);
                }
                else if (Unity != null && Unity.IsVideoAvailable())
                {
                    Unity.ShowRewardedAd(onClosed);
                }
            }
        }
    }
    
    /// <summary>
    /// Goto the game's store page.
    /// </summary>
    public void GotoStore()
    {
        IsShowingAdsReturn = true;
        string url = string.Empty;
        if (IsAndroid())
        {
            url = ApiInfor.StoreLink;
            url = url.Replace("https://play.google.com/store/apps/dev?id=", string.Empty);
            Debug.Log("Link:" + url);

            // Check format
            if (System.Text.RegularExpressions.Regex.IsMatch(url, @"^\d+$"))
            {
                url = "https://play.google.com/store/apps/dev?id=" + url;
            }
            else if (!url.Contains("https://play.google.com/store/apps/developer?id="))
            {
                url = "https://play.google.com/store/apps/developer?id=" + url;
            }
        }
        else if (IsIOS())
        {
            url = ApiInfor.StoreLink;
        }

        Application.OpenURL(url);
    }

    /// <summary>
    /// Goto the game page.
    /// </summary>
    public void GotoGame()
    {
        IsShowingAdsReturn = true;
        string url = string.Empty;
        if (IsAndroid())
        {
            url = ApiInfor.BundleId;
            if (!url.Contains("https://play.google.com/store/apps/details?id="))
            {
                url = "https://play.google.com/store/apps/details?id=" + url;
            }

            Application.OpenURL(url);
        }
        else if (IsIOS())
        {
        }
    }

    [ContextMenu("DeleteAllPlayerPref")]
    public void DeleteAllPlayerPref()
    {
        PlayerPrefs.DeleteAll();
    }
    
    public void ApiDebug(string content)
    {
        // Every diagnostic message in this class passes through here and is dropped unless
        // IsEnableDebug is set.
        if (IsEnableDebug)
        {
            Debug.Log(content);
        }
    }
    
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!IsShowFullOnPause)
        {
            return;
        }

        // Only a resume (pauseStatus false) acts here. A resume right after GotoStore or GotoGame
        // only clears the flag, and any other resume shows an interstitial with no callback.
        if (!pauseStatus)
        {
            if (IsShowingAdsReturn)
            {
                IsShowingAdsReturn = false;
                return;
            }
            
            ShowFull(null);
        }
    }
    
    public static bool IsEditor()
    {
        return (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor);
    }

    public static bool IsAndroid()
    {
        // Any platform that is not iPhonePlayer counts as Android, including the editors.
        return Application.platform == RuntimePlatform.Android || !IsIOS();
    }

    public static bool IsIOS()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public bool IsAppInstalled(string bundleID)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Asks the Android PackageManager for the package's launch intent through JNI; a null
            // intent or a caught exception yields false. Other platforms always get false.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            Debug.Log(" ********LaunchOtherApp ");
            AndroidJavaObject launchIntent = null;
            //if the app is installed, no errors. Else, doesn't get past next line
            try
            {
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
            }
            catch (Exception ex)
            {
                Debug.Log("exception" + ex.Message);
            }

            if (launchIntent == null)
                return false;
            else
                return true;
        }

        return false;
    }
}

public static class APIExtention
{
    public static string CorrectString(this string input)
    {
        // Null becomes empty and carriage returns are removed, so "a\r\nb" becomes "a\nb"; InitAPI
        // relies on this to test for an empty value.
        if (input == null)
        {
            return string.Empty;
        }

        return input.Replace("\r", string.Empty);
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        // In-place Fisher–Yates shuffle: the integer Range excludes its upper bound, so n + 1 lets
        // index n swap with itself. For a count of 3, n=2 picks k in 0..2, then n=1 picks k in
        // 0..1.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
