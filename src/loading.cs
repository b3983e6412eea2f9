/*
 * Opens the GDPR scene while result_gdpr is zero or unset, otherwise the demo scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loading : MonoBehaviour {

	void Start () {
        
        if (PlayerPrefs.GetInt("result_gdpr", 0) != 0)
        {

            SceneManager.LoadScene("AppodealDemo");
        }
        else { SceneManager.LoadScene("GDPR"); }
    }

}
