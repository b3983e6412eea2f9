// Stand-in for the PlayFab client SDK: the title settings.
namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }
}
