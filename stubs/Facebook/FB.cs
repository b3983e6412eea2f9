// Stand-in for the Facebook SDK for Unity: FB.Init marks the SDK initialized and calls back in a later frame.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool aIsUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate aOnInitComplete, HideUnityDelegate aOnHideUnity)
        {
            Engine.RunOnMainThread(() =>
            {
                IsInitialized = true;
                aOnInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }
    }
}
