/*
 * Drives a hero-selection menu. A carousel object is dragged along its local z axis by mouse or
 * touch. On release it snaps to whichever of the four stops x1..x4 is nearest, and that pick is
 * saved in PlayerPrefs and sent to PlayFabHandler. Each frame SetCameraColor eases the camera
 * background toward a colour for the nearest stop and also rewrites SelectedHero. UpdateInfo then
 * refreshes the name, skill, streak and level display only when that index changed or a refresh is
 * forced. Start restores the saved pick, shows a win or loss screen from the last game result, and
 * may show an interstitial ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu_HeroSelection : MonoBehaviour
{
    public GameObject obj;

    public float x1;
    public float x2;
    public float x3;
    public float x4;

    public float max;
    public float min;

    /// <summary>
    /// Local z value the carousel eases toward whenever it is not being dragged.
    /// </summary>
    float _targetPosition;
    /// <summary>
    /// Starts at -1, which SelectedHero never holds, so the first UpdateInfo call always refreshes
    /// the display.
    /// </summary>
    int _SelectedHeroLastFrame = -1;

    /// <summary>
    /// Index 0..3 of the hero at the nearest stop. SetCameraColor overwrites it every frame from
    /// the carousel position, not only on release.
    /// </summary>
    public int SelectedHero;

    public Text NameText;
    public Text SkillText;
    public Text RowText;
    public Text LevelText;

    public Text ChanegNameText;
    public GameObject ChanegNamePopup;

    public GameObject Loading;

    public Text VersionMissmatch;
    public GameObject WinLoseScreen;
    public GameObject WinLoseScreen_Vicotry;
    public GameObject WinLoseScreen_Defeat;


    public List<GameObject> Vials5 = new List<GameObject>();

    public GameObject LockedOverlay;

    public Text PlayButtonText;

    public SearchingForOpponent SerachWindow;

    Vector3 _mousePosLastFrame;


    public static Menu_HeroSelection _instance;
    /// <summary>
    /// Found lazily by object name on first access. If no object is named "Menu_HeroSelection",
    /// Find returns null and GetComponent throws.
    /// </summary>
    public static Menu_HeroSelection instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Menu_HeroSelection").GetComponent<Menu_HeroSelection>();
            }
            return _instance;
        }
    }

    void Start()
    {
        SelectedHero = 0;
        // The key "SelecedHero" is spelled the same in all three uses, and the stored value must
        // be 0..3 because it indexes the four stop positions.
        if (PlayerPrefs.HasKey("SelecedHero"))
        {
            SelectedHero = (PlayerPrefs.GetInt("SelecedHero"));
        }
        else
        {
            PlayerPrefs.SetInt("SelecedHero", SelectedHero);
        }
        // The carousel starts easing toward the saved pick.
        _targetPosition = new[] { x1, x2, x3, x4 }[SelectedHero];
        // -1 shows the defeat panel and 1 the victory panel. Any other value, such as 0, leaves
        // the win/lose screen as it is.
        if(PlayFabHandler.instance.LastGameResult == -1)
        {
            WinLoseScreen.gameObject.SetActive(true);
            WinLoseScreen_Defeat.SetActive(true);
            WinLoseScreen_Vicotry.SetActive(false);
        }
        else if (PlayFabHandler.instance.LastGameResult == 1)
        {
            WinLoseScreen.gameObject.SetActive(true);
            WinLoseScreen_Defeat.SetActive(false);
            WinLoseScreen_Vicotry.SetActive(true);
        }

        PlayFabHandler.instance.UpdateLeaderboardStats();
        // The interstitial is shown only while the RemoveAds preference is absent or 0.
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 0)
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAdType.Interstitial);
        }
    }

    void Update()
    {

        // On release, snaps to the stop with the smallest distance from the current z. The
        // comparisons are strict, so an exact tie for nearest falls through to the final branch.
        // With stops 0, 2, 4, 6 and z = 1, hero 3 is picked.
        if (Input.GetMouseButtonUp(0))
        {
            float dif1 = Mathf.Abs(x1 - obj.transform.localPosition.z);
            float dif2 = Mathf.Abs(x2 - obj.transform.localPosition.z);
            float dif3 = Mathf.Abs(x3 - obj.transform.localPosition.z);
            float dif4 = Mathf.Abs(x4 - obj.transform.localPosition.z);

            if(dif1 < dif2 && dif1 < dif3 && dif1 < dif4)
            {
                _targetPosition = x1;
                SelectedHero = 0;

            }else if (dif2 < dif1 && dif2 < dif3 && dif2 < dif4)
            {
                _targetPosition = x2;
                SelectedHero = 1;
            }
            else if (dif3 < dif1 && dif3 < dif2 && dif3 < dif4)
            {
                _targetPosition = x3;
                SelectedHero = 2;
            }
            else
            {
                _targetPosition = x4;
                SelectedHero = 3;
            }
            PlayerPrefs.SetInt("SelecedHero", SelectedHero);
            PlayFabHandler.instance.SetNewHeroSelection(SelectedHero);

            // Heroes 2 and 3 count as locked until the HasBoughtHeroes preference is nonzero.
            // Locking only changes the overlay and the play button label.
            if(SelectedHero == 2 || SelectedHero == 3)
            {
                if (PlayerPrefs.GetInt("HasBoughtHeroes", 0) == 0)
                {
                    SetLockedHero(true);
                }else
                {
                    SetLockedHero(false);
                }
            }else
            {
                SetLockedHero(false);
            }

        }

        // Recording the press point makes the first drag frame measure movement from where the
        // press began.
        if (Input.GetMouseButtonDown(0))
        {
            _mousePosLastFrame = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            // Horizontal movement since the last frame as a fraction of screen width. A 96-pixel
            // move on a 1920-wide screen gives 0.05.
            float moveX = ((Input.mousePosition.x / Screen.width) - (_mousePosLastFrame.x / Screen.width));

            Vector3 targetPosition = obj.transform.localPosition;
            // Scaled by frame time and 70.1. At 60 fps, 0.05 × 0.0167 × 70.1 moves the carousel
            // about 0.058 units.
            targetPosition.z = targetPosition.z + moveX * Time.deltaTime * 70.1f;

            // Keeps a dragged carousel inside [min, max]. The eased return to a stop is not
            // clamped.
            if (targetPosition.z > max)
            {
                targetPosition.z = max;
            }
            if (targetPosition.z < min)
            {
                targetPosition.z = min;
            }

            obj.transform.localPosition = targetPosition;
            // Updated every held frame so the next delta covers only one frame of movement.
            _mousePosLastFrame = Input.mousePosition;
        }
        else
        {
            // Each frame covers a fraction of Time.deltaTime × 5 of the remaining gap in z, about
            // 8% at 60 fps, so it slows as it nears the stop. x and y are kept.
            obj.transform.localPosition = Vector3.Lerp(obj.transform.localPosition, new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, _targetPosition), Time.deltaTime * 5.0f);
        }

        // SetCameraColor runs first because it updates SelectedHero from the live position, so
        // UpdateInfo follows the carousel during a drag.
        SetCameraColor();
        UpdateInfo();
    }

    public void SetLockedHero(bool isLocked)
    {
        if (isLocked)
        {
            LockedOverlay.SetActive(true);
            PlayButtonText.text = "Unlock";
        }else
        {
            LockedOverlay.SetActive(false);
            PlayButtonText.text = "Play";
        }
    }

    /// <summary>
    /// Activates the object three parents above the text. This depends on the popup hierarchy
    /// keeping that depth.
    /// </summary>
    public void ShowUpdateRequiredWindow(string currentVersion, string newestVersion)
    {
        VersionMissmatch.transform.parent.parent.parent.gameObject.SetActive(true);
        VersionMissmatch.text = "Verison: " + currentVersion + "  -> " + newestVersion;  
    }

    /// <summary>
    /// Uses the same nearest-stop test and tie rule as the release handler. Hero 0 maps to c3, hero
    /// 1 to c2, and heroes 2 and 3 share c1.
    /// </summary>
    public void SetCameraColor()
    {
        Color c1 = new Color(
            28f / 255f,
            50f / 255f,
            51f / 255f
            );
        Color c2 = new Color(
            46f / 255f,
            27f / 255f,
            29f / 255f
            );
        Color c3  = new Color(
            37f / 255f,
            54f / 255f,
            82f / 255f
            );

        float dif1 = Mathf.Abs(x1 - obj.transform.localPosition.z);
        float dif2 = Mathf.Abs(x2 - obj.transform.localPosition.z);
        float dif3 = Mathf.Abs(x3 - obj.transform.localPosition.z);
        float dif4 = Mathf.Abs(x4 - obj.transform.localPosition.z);

        // Every branch below assigns a colour, so this initial value is always replaced.
        Color lastColor = c1;

        if (dif1 < dif2 && dif1 < dif3 && dif1 < dif4)
        {
            lastColor = c3;
            SelectedHero = 0;
        }
        else if (dif2 < dif1 && dif2 < dif3 && dif2 < dif4)
        {
            lastColor = c2;
            SelectedHero = 1;
        }
        else if (dif3 < dif1 && dif3 < dif2 && dif3 < dif4)
        {
            lastColor = c1;
            SelectedHero = 2;
        }
        else
        {
            lastColor = c1;
            SelectedHero = 3;
        }

        // Eases the background like the carousel, a fraction of Time.deltaTime × 5 per frame, so
        // colour changes fade in instead of switching.
        Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, lastColor, Time.deltaTime * 5f);
     }

    /// <summary>
    /// Returns early in GameManager's test scene. Otherwise it rebuilds the panel only when the
    /// hero index differs from the last refresh or force is true, so the per-frame calls from
    /// Update usually do nothing.
    /// </summary>
    public void UpdateInfo(bool force = false)
    {
        if(GameManager.instance != null)
        {
            if(GameManager.instance.inTestScene)
            {
                return;
            }
        }

        if (SelectedHero != _SelectedHeroLastFrame || force)
        {
            NameText.text = PlayFabHandler.instance.GetName();

            SkillText.text = PlayFabHandler.instance.SkillText(SelectedHero);

            // Skill text gets one colour at level 3 or above and a different one below that.
            if(PlayFabHandler.instance.GetLevel(SelectedHero) >= 3)
            {
                SkillText.color = new Color(
            53f / 255f,
            52f / 255f,
            52f / 255f,
            255f / 255f);
            }else
            {
                SkillText.color = new Color(
            154f / 255f,
            37f / 255f,
            47f / 255f,
            255f / 255f);
            }

            
            RowText.text = "Wins: " + PlayFabHandler.instance.GetInARow(SelectedHero);
            LevelText.text = "Level " + PlayFabHandler.instance.GetLevel(SelectedHero);


            // A streak of n from 0 to 5 lights the first n of the five vials. Any other value
            // leaves the vials as they were.
            if (PlayFabHandler.instance.GetInARowINT(SelectedHero) == 0)
            {
                Vials5[0].SetActive(false);
                Vials5[1].SetActive(false);
                Vials5[2].SetActive(false);
                Vials5[3].SetActive(false);
                Vials5[4].SetActive(false);
            }
            if (PlayFabHandler.instance.GetInARowINT(SelectedHero) == 1)
            {
                Vials5[0].SetActive(true);
                Vials5[1].SetActive(false);
                Vials5[2].SetActive(false);
                Vials5[3].SetActive(false);
                Vials5[4].SetActive(false);
            }
            if (PlayFabHandler.instance.GetInARowINT(SelectedHero) == 2)
            {
                Vials5[0].SetActive(true);
                Vials5[1].SetActive(true);
                Vials5[2].SetActive(false);
                Vials5[3].SetActive(false);
                Vials5[4].SetActive(false);
            }
            if (PlayFabHandler.instance.GetInARowINT(SelectedHero) == 3)
            {
                Vials5[0].SetActive(true);
                Vials5[1].SetActive(true);
                Vials5[2].SetActive(true);
                Vials5[3].SetActive(false);
                Vials5[4].SetActive(false);
            }
            if (PlayFabHandler.instance.GetInARowINT(SelectedHero) == 4)
            {
                Vials5[0].SetActive(true);
                Vials5[1].SetActive(true);
                Vials5[2].SetActive(true);
                Vials5[3].SetActive(true);
                Vials5[4].SetActive(false);
            }
            if (PlayFabHandler.instance.GetInARowINT(SelectedHero) == 5)
            {
                Vials5[0].SetActive(true);
                Vials5[1].SetActive(true);
                Vials5[2].SetActive(true);
                Vials5[3].SetActive(true);
                Vials5[4].SetActive(true);
            }

            // Level n shows n + 1 vial containers. Level 0 shows one, and level 4 or above, or a
            // negative level, shows all five.
            int Level = PlayFabHandler.instance.GetLevel(SelectedHero);
            if (Level == 0)
            {
                Vials5[0].transform.parent.gameObject.SetActive(true);
                Vials5[1].transform.parent.gameObject.SetActive(false);
                Vials5[2].transform.parent.gameObject.SetActive(false);
                Vials5[3].transform.parent.gameObject.SetActive(false);
                Vials5[4].transform.parent.gameObject.SetActive(false);
            }
            else if (Level == 1)
            {
                Vials5[0].transform.parent.gameObject.SetActive(true);
                Vials5[1].transform.parent.gameObject.SetActive(true);
                Vials5[2].transform.parent.gameObject.SetActive(false);
                Vials5[3].transform.parent.gameObject.SetActive(false);
                Vials5[4].transform.parent.gameObject.SetActive(false);
            }
            else if (Level == 2)
            {
                Vials5[0].transform.parent.gameObject.SetActive(true);
                Vials5[1].transform.parent.gameObject.SetActive(true);
                Vials5[2].transform.parent.gameObject.SetActive(true);
                Vials5[3].transform.parent.gameObject.SetActive(false);
                Vials5[4].transform.parent.gameObject.SetActive(false);
            }
            else if (Level == 3)
            {
                Vials5[0].transform.parent.gameObject.SetActive(true);
                Vials5[1].transform.parent.gameObject.SetActive(true);
                Vials5[2].transform.parent.gameObject.SetActive(true);
                Vials5[3].transform.parent.gameObject.SetActive(true);
                Vials5[4].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                Vials5[0].transform.parent.gameObject.SetActive(true);
                Vials5[1].transform.parent.gameObject.SetActive(true);
                Vials5[2].transform.parent.gameObject.SetActive(true);
                Vials5[3].transform.parent.gameObject.SetActive(true);
                Vials5[4].transform.parent.gameObject.SetActive(true);
            }



            // Recorded last so later calls skip the rebuild until the hero changes or a refresh is
            // forced.
            _SelectedHeroLastFrame = SelectedHero;
        }
    }

    public void ShowCompendiumPressed()
    {

    }

    public void ShowNewsPressed()
    {

    }

    /// <summary>
    /// Opens the leaderboard window and then asks PlayFabHandler to fill both the around-you and
    /// top-10 lists.
    /// </summary>
    public void ShowLeadbordPressed()
    {
        LeaderboardWindow.instance.gameObject.SetActive(true);
        PlayFabHandler.instance.SetAroundYouLeaderboard();
        PlayFabHandler.instance.SetTop10Leaderboard();
    }

    /// <summary>
    /// Hides the name popup and shows the loading overlay before sending the new name. The overlay
    /// stays up until CloseLoading runs.
    /// </summary>
    public void UpdateName()
    {
        ChanegNamePopup.SetActive(false);
        OpenLoading();
        PlayFabHandler.instance.UpdateDisplayName(ChanegNameText.text);
    }

    public void UpdateNameWindowOpen()
    {
        ChanegNamePopup.SetActive(true);
    }

    

    public void CloseLoading()
    {
        // Outside the "_GameScreen" scene, closing the overlay also forces a panel refresh so a
        // changed name shows even if the hero did not change.
        if(SceneManager.GetActiveScene().name != "_GameScreen")
        {
            UpdateInfo(true);
        }



        Loading.gameObject.SetActive(false);
    }

    public void OpenLoading()
    {
        Loading.gameObject.SetActive(true);
    }

}
