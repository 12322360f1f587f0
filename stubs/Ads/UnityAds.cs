// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements), plain: an ad is ready unless the host
// takes the fill away, and Show answers on a later frame with the result the host chose.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool showing;
        /// <summary>Host-facing: whether the network has an ad to give.</summary>
        public static bool fill = true;
        /// <summary>Host-facing: how the next ads end.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode) { }
        /// <summary>False while an ad is showing: the placement has none until it ends.</summary>
        public static bool IsReady(string placementId) => fill && !showing;
        public static void Show(string placementId, ShowOptions showOptions)
        {
            showing = true;
            Debug.Log("[Unity Ads] showing " + placementId);
            Engine.Later(() =>
            {
                showing = false;
                showOptions.resultCallback?.Invoke(result);
            });
        }

        internal static void Reset()
        {
            showing = false;
            fill = true;
            result = ShowResult.Finished;
        }
    }
}
