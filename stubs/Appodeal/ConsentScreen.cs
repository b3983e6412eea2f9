// Stand-in for the Appodeal ads SDK's GDPR consent screen: accepting saves the consent and goes on to the game.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AppodealAds.Unity.Common
{
    public class ConsentScreen : MonoBehaviour
    {
        public void Accept()
        {
            PlayerPrefs.SetInt("result_gdpr", 1);
            SceneManager.LoadScene("AppodealDemo");
        }
    }
}
