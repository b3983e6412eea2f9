/*
 * Runs the matchmaking screen: a search panel with an animated "Searching for opponent" caption, a
 * dimming backdrop, a rotating door and a versus screen before the game scene loads. StartSearch
 * opens the panel and leads either straight to PlayAI or, after a random wait, to a generated AI
 * opponent. Cancel closes the panel. PlayAI and PlayOpponent fill the versus screen and start a
 * one-second countdown. Update plays that countdown, the backdrop fade and the door motion every
 * frame, using state that these methods share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SearchingForOpponent : MonoBehaviour
{

    public Text _T;
    /// <summary>
    /// Backdrop fade direction: 1 fades in, -1 fades out, 0 is idle.
    /// </summary>
    private int dir;
    public GameObject vsScreen;
    public GameObject bgColor;
    public Text _p1Name, _p2Name;
    public Text _p1Level, _p2Level;
    public GameObject door;
    // Start is called before the first frame update
    void Start()
    {
        // The door starts aimed at this X angle. StartSearch and PlayAI swing it to 0, and Cancel
        // swings it back here.
        TargetDoorRotation = 85.29201f;
    }
    /// <summary>
    /// Seconds left before the game scene loads. -1 means no load is pending, and PlayAI and
    /// PlayOpponent use it to ignore a second call.
    /// </summary>
    private float _LoadGameSceneInX = -1f;
    /// <summary>
    /// Backdrop alpha on a 0–255 scale. It is divided by 255 when applied as a Color.
    /// </summary>
    private float alpha = 192f;
    private float counter;
    // Update is called once per frame
    void Update()
    {
        // The caption cycles every 3 seconds: one dot is shown while counter is between 2 and 3,
        // two dots between 1 and 2, and three dots below 1. When counter goes negative it wraps
        // back to 3.
        counter -= Time.deltaTime;
        if (counter < 1f)
        {
            _T.text = "Searching for \nopponent...";
        }
        else if (counter < 2f)
        {
            _T.text = "Searching for \nopponent..";
        }
        else if (counter < 3f)
        {
            _T.text = "Searching for \nopponent.";
        }
        if (counter < 0f)
        {
            counter = 3;
        }

        if (_LoadGameSceneInX != -1)
        {
            _LoadGameSceneInX -= Time.deltaTime;
            if (_LoadGameSceneInX < 0)
            {
                SceneManager.LoadScene("_GameScreen");
                _LoadGameSceneInX = -1f;
            }
        }

        if (dir == -1)
        {
            // At 400 units per second, a full fade between 0 and 193 takes about 0.48 s. The
            // backdrop object is switched off only once alpha reaches 0.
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
        Vector3 current = door.transform.localRotation.eulerAngles;
        // Moving a fraction Time.deltaTime*4 of the remaining distance each frame eases the door's
        // X angle toward its target. Y and Z are kept as they are.
        Vector3 target = Vector3.Lerp(current, new Vector3(TargetDoorRotation, current.y, current.z), Time.deltaTime * 4f);
        door.transform.localRotation = Quaternion.Euler(target);
    }
    float TargetDoorRotation;

    IEnumerator StartAIMatch()
    {
        // The integer overload of Random.Range excludes its upper bound, so the wait is 4, 5 or 6
        // seconds and the level below is 1 to 9.
        yield return new WaitForSeconds(Random.Range(4, 7));
        PlayFabHandler.instance.OpponentName =  GetRandomName();
        PlayFabHandler.instance.OpponentLevel = Random.Range(1, 10).ToString();


        _p2Name.text = PlayFabHandler.instance.OpponentName;
        _p2Level.text = PlayFabHandler.instance.OpponentLevel;
        PlayAI();
    }

    string GetRandomName()
    {
        List<string> _names = new List<string>();
        _names.Add("Pattz");
        _names.Add("Milford");
        _names.Add("Bud");
        _names.Add("Mickey");
        _names.Add("Ahmad");
        _names.Add("Lee");
        _names.Add("Monty");
        _names.Add("Kevin");
        _names.Add("Santiago");
        _names.Add("Kenton");
        _names.Add("Blair");
        _names.Add("Freeman");
        _names.Add("Erich");
        _names.Add("Ervin");
        _names.Add("Earnest");
        _names.Add("Williams");
        _names.Add("Tommy");
        _names.Add("Elliott");
        _names.Add("Earl");
        _names.Add("Brad");
        _names.Add("Sylvester");
        _names.Add("Owen");
        _names.Add("Wilton");
        _names.Add("Colton");

        // The upper bound is excluded, so any index of the list can be picked.
        return _names[Random.Range(0, _names.Count)];
    }

    public void StartSearch()
    {
        PlayerPrefs.SetInt("isFightingAi", 0);
        TargetDoorRotation = 0f;

        // Heroes 2 and 3 need the "HasBoughtHeroes" flag. Without it, the shop opens and the
        // search does not start.
        if(Menu_HeroSelection.instance.SelectedHero == 2 || Menu_HeroSelection.instance.SelectedHero == 3)
        {
                if (PlayerPrefs.GetInt("HasBoughtHeroes", 0) == 0)
                {
                    GameObject.Find("Canvas").transform.Find("Shop").GetComponent<ShopWindow>().OpenWindow();
                    return;
                }
        }


            // The panel is put at its resting spot first. MoveFrom then slides it in from 2000
            // units to the left over 1 s.
            transform.GetChild(1).localPosition = new Vector3(-43.9f, 60.8f, 0f);
            iTween.MoveFrom(transform.GetChild(1).gameObject, transform.GetChild(1).gameObject.transform.position + new Vector3(-2000, 0, 0), 1f);
            bgColor.SetActive(true);
            dir = 1;
            alpha = 0f;
            bgColor.GetComponent<Image>().color = new Color(0, 0, 0, alpha / 255);
            gameObject.SetActive(true);
        // Until the tutorial has been shown, the AI match starts at once. Otherwise a random
        // opponent appears after the coroutine's delay.
        if (PlayerPrefs.GetInt("HasShownTutorial", 0) == 0)
        {
            PlayAI();
        }
        else
        {
            StartCoroutine(StartAIMatch());
        }
    }
    public void Cancel()
    {
        TargetDoorRotation = 85.29201f;
        // StopAllCoroutines cancels a pending StartAIMatch, so no AI opponent appears after
        // cancelling.
        PhotonManager.Instance.StopAndClear();
        iTween.MoveTo(transform.GetChild(1).gameObject, transform.GetChild(1).gameObject.transform.position + new Vector3(-2000, 0, 0), 1f);
        dir = -1;
        PlayerPrefs.SetInt("isFightingAi", 0);
        StopAllCoroutines();
    }
    public void PlayAI()
    {
        TargetDoorRotation = 0f;
        if (_LoadGameSceneInX != -1){ return; }
        vsScreen.SetActive(true);
        
        _p1Name.text = PlayFabHandler.instance.GetName();
        _p1Level.text = PlayFabHandler.instance.GetTotalLevel().ToString();
        _LoadGameSceneInX = 1.0f;
        // "isFightingAi" is set to 1 only here. StartSearch, Cancel and PlayOpponent set it to 0.
        PlayerPrefs.SetInt("isFightingAi", 1);

    }
    public void PlayOpponent()
    {
        if (_LoadGameSceneInX != -1) { return; }
        PlayerPrefs.SetInt("isFightingAi", 0);
        vsScreen.SetActive(true);
       
        _p1Name.text = PlayFabHandler.instance.GetName();
        _p1Level.text = PlayFabHandler.instance.GetTotalLevel().ToString();

        // Index 0 is read as the name and index 1 as the level, so the array must hold at least
        // two entries before this is called.
        _p2Name.text = otherPlayerDataString[0];
        _p2Level.text = otherPlayerDataString[1];
        PlayFabHandler.instance.OpponentName = _p2Name.text;
        PlayFabHandler.instance.OpponentLevel = _p2Level.text;
        _LoadGameSceneInX = 1.0f;
        
    }
    public string[] otherPlayerDataString;


}
