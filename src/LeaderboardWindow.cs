using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's leaderboard: PlayFabHandler fills the two lists, the players around you and the top
/// ten.
/// </summary>
public class LeaderboardWindow : MonoBehaviour
{
    public static LeaderboardWindow _instance;

    /// <summary>
    /// Found lazily under Canvas by name, like SellHeroWindow, so an inactive window is found too.
    /// </summary>
    public static LeaderboardWindow instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Canvas").transform.Find("LeaderboardWindow").GetComponent<LeaderboardWindow>();
            }
            return _instance;
        }
    }

    public Text AroundYoutText;
    public Text Top10Text;

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }
}
