/*
 * Shows rewarded and interstitial ads through Unity Ads, AdMob and AppLovin, falling from one to
 * the next, and turns a finished ad into a game reward. ShowRewardedAd tries Unity Ads first. If
 * that is not ready it uses an AdMob video that has already loaded. Otherwise wait_for_google
 * requests a fresh AdMob video, waits two seconds, and falls back to an AppLovin interstitial.
 * Completion from each path ends in complete_ad_w, or in onAppLovinEventReceived for AppLovin
 * rewarded events; both pick the reward by call_mode and act on destruction_race_ui_manager and
 * inc_coins on the same GameObject. ad_running on that manager is set when an ad is shown and
 * cleared by complete_ad_w.
 */
using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdScript : MonoBehaviour
{
    /// <summary>
    /// Replaced by a new InterstitialAd on each show_inter call and shown from on_inter once it
    /// loads.
    /// </summary>
    private InterstitialAd inter;
    /// <summary>
    /// AdMob's shared rewarded-video instance; it is assigned in Awake and again in init, and it is
    /// the source of the events hooked in reward_video.
    /// </summary>
    private RewardBasedVideoAd rw;
    private BannerView banner;
    private Image revive_ui_fill_pic;
    public GameObject button;

    [SerializeField]
    private string gameID = "YOUR_UNITY_GAME_ID";
    /// <summary>
    /// Holds the last AdMob load outcome: true after OnAdLoaded, false after OnAdFailedToLoad.
    /// </summary>
    private bool google_rewarded_loaded;
    private AppLovin app_lovin;
    /// <summary>
    /// Selects the reward: 0 calls watched_complete_ad, 1 doubles coins through inc_coins, and any
    /// other value only resets the ad counters (complete_ad_w also unpauses in that case).
    /// </summary>
    public int call_mode;

    private void Awake()
    {
        // Objects named "Button" return here, so they initialise no SDK and rw stays null for
        // them.
        if(transform.name == "Button") //for menu buttons
        {
            return;
        }
        // rw has to be assigned before reward_video runs, because that method loads and subscribes
        // on it.
        rw = RewardBasedVideoAd.Instance;

        Advertisement.Initialize(gameID, false);

        reward_video();
        init();
    }

    public void ShowRewardedAd()
    {

        // Order of preference: Unity Ads if ready, then an AdMob video that is already loaded,
        // then a fresh AdMob request with AppLovin as the last fallback.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
            GetComponent<destruction_race_ui_manager>().played_one_time_ad();
            GetComponent<destruction_race_ui_manager>().ad_running = true;
        }

        else
        {
            if (!rw.IsLoaded())
            {
                // Started by string name, so the string must match the coroutine's method name.
                StartCoroutine("wait_for_google");
            }

            else
            {
                GetComponent<destruction_race_ui_manager>().ad_running = true;
                rw.Show();
            }

        }
    }
    /// <summary>
    /// Finished and Skipped both grant the reward through complete_ad_w. Failed falls back to AdMob
    /// the same way ShowRewardedAd does.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                complete_ad_w();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                complete_ad_w();
                break;
            case ShowResult.Failed:


                if (!rw.IsLoaded())
                {
                    StartCoroutine("wait_for_google");
                }

                else
                {
                    rw.Show();
                }

                

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Loads from a second ad unit and waits a fixed 2 seconds rather than for OnAdLoaded. It then
    /// either shows the video or hands over to app_lovin_ad; a video that finishes loading after 2
    /// s is not shown by this coroutine.
    /// </summary>
    IEnumerator wait_for_google()
    {
        AdRequest req = new AdRequest.Builder().Build();

        rw.LoadAd(req, "YOUR_ADMOB_RETRY_REWARDED_AD_UNIT_ID");

        yield return new WaitForSeconds(2f);

        if(rw.IsLoaded())
        {
            rw.Show();
            GetComponent<destruction_race_ui_manager>().ad_running = true;
        }
        else
        {
            app_lovin_ad();
        }
    }

    /// <summary>
    /// Configures AppLovin: SDK key, initialisation, a first interstitial preload, and
    /// "level_manager" registered as the listener. No shown code calls onAppLovinEventReceived
    /// directly.
    /// </summary>
    public void init()
    {
        rw = RewardBasedVideoAd.Instance;
        app_lovin = AppLovin.getDefaultPlugin();
        app_lovin.setSdkKey("YOUR_APPLOVIN_SDK_KEY");
        app_lovin.initializeSdk();
        app_lovin.preloadInterstitial();
        app_lovin.setAdListener("level_manager");

    }

    /// <summary>
    /// Events are matched by substring. The rewarded chain and the interstitial chain below are
    /// checked independently, so one string can hit a branch in each. "LOADINTERFAILED" alone uses
    /// an exact match.
    /// </summary>
    private void onAppLovinEventReceived(string ev)
    {
        if(ev.Contains("REWARDAPPROVEDINFO"))
        {
            if(call_mode == 0)
            {
                GetComponent<destruction_race_ui_manager>().watched_complete_ad();
                GetComponent<destruction_race_ui_manager>().played_without_add_reset();
            }

            else if(call_mode == 1)
            {
                GetComponent<inc_coins>().double_the_coins();
                GetComponent<destruction_race_ui_manager>().played_without_add_reset();

            }

            else
            {
                GetComponent<destruction_race_ui_manager>().played_without_add_reset();

            }
           
        }
        else if(ev.Contains("LOADEDREWARDED"))
        {
        }

        else if(ev.Contains("LOADREWARDEDFAILED"))
        {
            // A failed rewarded load is retried at once.
            AppLovin.LoadRewardedInterstitial();
        }

        else if(ev.Contains("HIDDENREWARDED"))
        {
            // Closing an AppLovin rewarded ad reports skipped() and requests the next ad.
            GetComponent<destruction_race_ui_manager>().skipped();
            AppLovin.LoadRewardedInterstitial();
        }

        if(ev.Contains("DISPLAYEDINTER")) { }
        else if (ev.Contains("HIDDENINTER"))
        {
            // Closing an interstitial grants the reward exactly as a finished video does, then
            // preloads the next one.
            complete_ad_w();
            AppLovin.PreloadInterstitial();
        }
        else if (ev.Contains("LOADEDINTER")) { }
        else if (ev.Equals("LOADINTERFAILED")) { }

    }

    /// <summary>
    /// Returns quietly if init never ran (app_lovin null). When nothing is preloaded it only starts
    /// a preload and shows no ad for this request.
    /// </summary>
    public void app_lovin_ad()
    {
        if (app_lovin == null)
        {
            return;
        }

        else
        {
            if (!app_lovin.hasPreloadedInterstitial())
            {
                app_lovin.preloadInterstitial();
            }

            else
            {
                app_lovin.showInterstitial();
                GetComponent<destruction_race_ui_manager>().ad_running = true;
            }
        }
    }

    /// <summary>
    /// Builds a new 100x40 banner at the top on each call and shows it from on_banner once it has
    /// loaded.
    /// </summary>
    public void show_banner()
    {
        AdRequest req = new AdRequest.Builder().Build();

        banner = new BannerView("ca-app-pub-3940256099942544/6300978111", new AdSize(100, 40), AdPosition.Top);

        banner.LoadAd(req);

        banner.OnAdLoaded += on_banner;
    }

    /// <summary>
    /// Handlers are added every time this runs, so calling it again makes each event fire its
    /// handler more than once. OnDestroy removes them from the instance, which outlives the scene.
    /// </summary>
    public void reward_video()
    {
        AdRequest req = new AdRequest.Builder().Build();

        rw.LoadAd(req, "YOUR_ADMOB_REWARDED_AD_UNIT_ID");
        rw.OnAdLoaded += on_reward;
        rw.OnAdFailedToLoad += on_reward_f;
        rw.OnAdCompleted += on_ad_complete_rw_admob;
        rw.OnAdClosed += on_skipped_rw_admob;
    }

    private void OnDestroy()
    {
        // rw is null for objects named "Button", since Awake returned before assigning it.
        if (rw == null)
        {
            return;
        }
        rw.OnAdLoaded -= on_reward;
        rw.OnAdFailedToLoad -= on_reward_f;
        rw.OnAdCompleted -= on_ad_complete_rw_admob;
        rw.OnAdClosed -= on_skipped_rw_admob;
    }

    private void on_reward(object obj, System.EventArgs args)
    {
        google_rewarded_loaded = true;
    }

    private void on_ad_complete_rw_admob(object obj, System.EventArgs args)
    {
        complete_ad_w();
    }

    /// <summary>
    /// Grants the reward for call_mode, then clears ad_running in every mode. Example: call_mode 2
    /// sets paused to false, resets the play counter, calls played_one_time_ad, and then clears
    /// ad_running.
    /// </summary>
    private void complete_ad_w()
    {
        if (call_mode == 0)
        {
            GetComponent<destruction_race_ui_manager>().watched_complete_ad();
            GetComponent<destruction_race_ui_manager>().played_without_add_reset();
        }

        else if (call_mode == 1)
        {
            GetComponent<inc_coins>().double_the_coins();
            GetComponent < destruction_race_ui_manager >().played_without_add_reset();

        }

        else
        {
            GetComponent<destruction_race_ui_manager>().paused = false;
            GetComponent<destruction_race_ui_manager>().played_without_add_reset();
            GetComponent<destruction_race_ui_manager>().played_one_time_ad();

        }
        GetComponent<destruction_race_ui_manager>().ad_running = false;
    }

    /// <summary>
    /// OnAdClosed is raised whenever the video closes, so skipped() also runs after a finished
    /// AdMob view.
    /// </summary>
    private void on_skipped_rw_admob(object obj, System.EventArgs args)
    {
        GetComponent<destruction_race_ui_manager>().skipped();
    }

    private void on_reward_f(object obj, System.EventArgs args)
    {
        google_rewarded_loaded = false;
    }

    /// <summary>
    /// Creates a new interstitial on each call; on_inter shows it as soon as it loads.
    /// </summary>
    public void show_inter()
    {
        AdRequest req = new AdRequest.Builder().Build();

        inter = new InterstitialAd("ca-app-pub-3940256099942544/1033173712");

        inter.LoadAd(req);

        inter.OnAdLoaded += on_inter;
    }

    private void on_inter(object obj, System.EventArgs args)
    {
        inter.Show();
    }

    private void on_banner(object obj, System.EventArgs args)
    {
        banner.Show();
    }

    public void show_reward()
    {
        
    }
}
