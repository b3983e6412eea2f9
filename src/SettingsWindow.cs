/*
 * Drives the settings window: a panel slides in and out while a black backdrop fades. The window
 * also shows update notes and the version, toggles the music and audio labels, and can wipe saved
 * data. OpenWindow and CloseWindow only start the slide and set the fade direction. Update then
 * moves alpha 400 units per second toward 193 or 0 and switches the backdrop off once it reaches
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsWindow : MonoBehaviour
{
    public GameObject bgColor;
    private int dir;
    /// <summary>
    /// Alpha runs on a 0–255 scale and is divided by 255 for the Image color. A fade-in stops at
    /// 193 or just above, because a frame can overshoot.
    /// </summary>
    private float alpha = 192f;

    public Text sound_txt, music_txt, version_txt, _news;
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
        // The panel leaves 2000 units to the left over 1 s. The backdrop fades out in Update.
        iTween.MoveTo(transform.GetChild(1).gameObject, transform.GetChild(1).gameObject.transform.position + new Vector3(-2000, 0, 0), 1f);
        dir = -1;
    }
    public void OpenWindow()
    {

        // Resetting the resting spot before MoveFrom makes each open end in the same place, even
        // after a previous close moved the panel off screen.
        transform.GetChild(1).localPosition = new Vector3(-329.4f, -306f, 0f);
        iTween.MoveFrom(transform.GetChild(1).gameObject, transform.GetChild(1).gameObject.transform.position + new Vector3(-2000, 0, 0), 1f);
        bgColor.SetActive(true);
        dir = 1;
        alpha = 0f;
        bgColor.GetComponent<Image>().color = new Color(0, 0, 0, alpha / 255);
        if (Balancing.BalancingData.ContainsKey("UpdateNotes"))
        {
            string _text = Balancing.BalancingData["UpdateNotes"];
            // The notes come in with "<br>" markers, and these are turned into platform newlines
            // for the Text component.
            _text = _text.Replace("<br>", System.Environment.NewLine);
            _news.text = _text;
        }
        else
        {
            // Without the "UpdateNotes" entry, the news area just reads "Offline".
            _news.text = "Offline";
        }
        version_txt.text = "Version " + Balancing.CURRENT_VERSION;

    }
    public void ToggleMusic()
    {
        // The label text itself is the state. Any text other than "Music: ON" flips to ON.
        if (music_txt.text == "Music: ON")
        {
            music_txt.text = "Music: OFF";
        }
        else
        {
            music_txt.text = "Music: ON";
        }
    }
    public void ToggleSound()
    {
        // This works the same way as ToggleMusic, keyed on the exact text "Audio: ON".
        if (sound_txt.text == "Audio: ON")
        {
            sound_txt.text = "Audio: OFF";
        }
        else
        {
            sound_txt.text = "Audio: ON";
        }
    }

    public void ResetData()
    {
        // This clears every PlayerPrefs key, including purchase and tutorial flags, then reloads
        // the start scene so the game starts fresh.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("_StartScreen");
    }
}
