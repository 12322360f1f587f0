// Stand-in for the AppLovin Unity plugin, plain: an interstitial preloads on a later frame unless the
// host takes AppLovin.fill away, and its events reach the listener object by SendMessage, as the
// plugin does.
using UnityEngine;

public class AppLovin
{
    static AppLovin plugin;
    /// <summary>Host-facing: whether the network has ads to give.</summary>
    public static bool fill = true;
    string listener;
    bool preloaded;

    public static AppLovin getDefaultPlugin() => plugin ??= new AppLovin();
    public static void PreloadInterstitial() => getDefaultPlugin().preloadInterstitial();
    /// <summary>Plain: the game never shows a rewarded interstitial, so nothing is loaded.</summary>
    public static void LoadRewardedInterstitial() { }

    public void setSdkKey(string sdkKey) { }
    public void initializeSdk() { }
    public void setAdListener(string gameObjectToNotify) => listener = gameObjectToNotify;
    public bool hasPreloadedInterstitial() => preloaded;
    public void preloadInterstitial() => Engine.Later(() =>
    {
        preloaded = fill;
        Notify(fill ? "LOADEDINTER" : "LOADINTERFAILED");
    });
    public void showInterstitial()
    {
        if (!preloaded) return;
        preloaded = false;
        Debug.Log("[AppLovin] showing interstitial");
        Engine.Later(() =>
        {
            Notify("DISPLAYEDINTER");
            Notify("HIDDENINTER");
        });
    }

    void Notify(string ev)
    {
        if (listener != null) GameObject.Find(listener)?.SendMessage("onAppLovinEventReceived", ev);
    }

    internal static void Reset()
    {
        plugin = null;
        fill = true;
    }
}
