/*
 * Runs the shop window. It hides offers that were already bought, slides its panel in and out from
 * the right, and fades a black backdrop. Opening resets the panel position and starts a fade-in
 * toward 193. Closing slides the panel 2000 units right and fades out, and Update turns the
 * backdrop off once alpha reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopWindow : MonoBehaviour
{
    public GameObject bgColor;
    public GameObject heroPack1, noads;
    private int dir;
    /// <summary>
    /// Alpha is on a 0–255 scale and changes by 400 per second in Update.
    /// </summary>
    private float alpha = 192f;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (dir == -1)
        {
            alpha -= Time.deltaTime * 400f;
            bgColor.GetComponent<Image>().color = new Color(0, 0, 0, alpha / 255);
            if (alpha <= 0f)
            {
                dir = 0;
                bgColor.SetActive(false);
            }
        }
        if (dir == 1)
        {
            alpha += Time.deltaTime * 400f;
            bgColor.GetComponent<Image>().color = new Color(0, 0, 0, alpha / 255);
            if (alpha >= 193f)
            {
                dir = 0;
            }
        }
    }
    public void CloseWindow()
    {
        // Unlike the settings window, this panel exits and enters on the right (+2000).
        iTween.MoveTo(transform.GetChild(1).gameObject, transform.GetChild(1).gameObject.transform.position + new Vector3(2000, 0, 0), 1f);
        dir = -1;
    }
    public void OpenWindow()
    {
        // Items are only hidden, never shown again here. An offer hidden once stays hidden for the
        // life of this object.
        if(PlayerPrefs.GetInt("RemoveAds", 0) ==1)
        {
            noads.SetActive(false);
        }
        if (PlayerPrefs.GetInt("HasBoughtHeroes", 0) == 1)
        {
            heroPack1.SetActive(false);
        }
            // The panel's resting position is set before MoveFrom, so the slide-in always ends at
            // the same spot.
            transform.GetChild(1).localPosition = new Vector3(-329.4f, -306f, 0f);
        iTween.MoveFrom(transform.GetChild(1).gameObject, transform.GetChild(1).gameObject.transform.position + new Vector3(2000, 0, 0), 1f);
        bgColor.SetActive(true);
        dir = 1;
        alpha = 0f;
        bgColor.GetComponent<Image>().color = new Color(0, 0, 0, alpha / 255);
    }
}
