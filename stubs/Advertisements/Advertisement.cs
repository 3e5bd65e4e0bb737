// Stand-in for the Unity Ads service (UnityEngine.Advertisements). Show plays a blank ad: it prints
// a line and answers on the next frame with Advertisement.StandInResult (Finished unless a test sets
// Skipped or Failed; the choice is kept until changed, and Reset puts Finished back).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // The result the next ads answer with (for tests).
        public static ShowResult StandInResult = ShowResult.Finished;

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Resetting += () =>
            {
                isInitialized = false;
                StandInResult = ShowResult.Finished;
            };
        }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ad: blank ad played (" + placementId + ")");
            ShowResult result = StandInResult;
            StandIn.Engine.Later(() =>
            {
                if (options != null && options.resultCallback != null) options.resultCallback(result);
            });
        }
    }
}
