// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad is shown. Every zone is
// ready, and a show with options reports Finished to its callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed, Skipped, Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }
    }
}
