// Stand-in for the ad service (namespace AMEvents, and its build settings AMConfigsParser): no ad is ever
// shown. The build has no banner, and the ad events are raised only by a test or host calling Raise...
using System;
using UnityEngine;

namespace AMEvents
{
    /// <summary>The service's scene hook; the game Invokes OnNewScene after a reload.</summary>
    public class AMEvents : MonoBehaviour
    {
        static AMEvents instance;

        /// <summary>The service object, made (kept across scene loads) on first use when no scene holds one.</summary>
        public static AMEvents Instance
        {
            get
            {
                if (!instance)
                    instance = FindObjectOfType<AMEvents>();
                if (!instance)
                {
                    GameObject go = new GameObject("AMEvents");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AMEvents>();
                }
                return instance;
            }
        }

        /// <summary>How many new scenes were reported (an ad would be considered there; none is shown).</summary>
        public int NewScenes { get; private set; }

        void Awake()
        {
            if (!instance)
                instance = this;
        }

        public void OnNewScene()
        {
            NewScenes++;
            Debug.Log("Ads: new scene reported, no ad shown");
        }
    }

    public static class Ad
    {
        public static class Banner
        {
            public static event Action Click;
            internal static void RaiseClick() { if (Click != null) Click(); }
        }

        public static class Interstitial
        {
            public static event Action Impression;
            internal static void RaiseImpression() { if (Impression != null) Impression(); }
        }
    }
}

public static class AMConfigsParser
{
    public static class AMBuildParamsInside
    {
        /// <summary>False in this build: no banner takes screen space (settable by tests).</summary>
        public static bool hasBanner { get; internal set; }
    }
}
