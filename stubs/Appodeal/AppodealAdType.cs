// Stand-in for the Appodeal ads SDK: the ad type names, at global scope as the game names them.
public static class AppodealAdType
{
    public const int Interstitial = AppodealAds.Unity.Api.Appodeal.INTERSTITIAL;
}
