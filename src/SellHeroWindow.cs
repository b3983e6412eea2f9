/*
 * Shows a confirmation window for selling a hero during the non-live part of a round, and performs
 * the sale. The window is reached through a static accessor that finds it under "Canvas" on first
 * use. OpenWindow remembers the hero and shows the price. ClickedYesButton pays out, removes and
 * destroys the hero, rebuilds the cards, and may move the tutorial forward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SellHeroWindow : MonoBehaviour
{

    public static SellHeroWindow _instance;

    public static SellHeroWindow instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Canvas").transform.Find("SellHeroWindow").GetComponent<SellHeroWindow>();
            }
            return _instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
    bool hasInit;
    Hero currentSelectedHero;
    public Text costText;
    /// <summary>
    /// Sales made through this window instance. Only the first sale pays, unless hero 3 is selected
    /// at level 3 or higher.
    /// </summary>
    int amountSold;
    // Update is called once per frame
    void Update()
    {


    }

    public void OpenWindow(Hero aHero)
    {
        // Selling is refused while a round is live.
        if (GameManager.instance.RounndIsLive)
        {
            return;
        }
        gameObject.SetActive(true);
        currentSelectedHero = aHero;
        if (amountSold == 0 || (GameManager.instance.SelectedHero == 3 && PlayFabHandler.instance.GetLevel(GameManager.instance.SelectedHero) >=3))
        {
            costText.text = aHero.SellValue.ToString() + " gold";
        }
        else
        {
            costText.text = "0 gold";
        }
    }
    public void CloseWindow()
    {
        gameObject.SetActive(false);
   
    }
    public void ClickedYesButton()
    {
        // This repeats the condition used in OpenWindow, so the payout matches the price that was
        // shown.
        if (amountSold == 0 || (GameManager.instance.SelectedHero == 3 && PlayFabHandler.instance.GetLevel(GameManager.instance.SelectedHero) >= 3))
        {
            GameManager.instance.CurrentIncome += currentSelectedHero.SellValue;
        }
        GameManager.instance.AllHeroes.Remove(currentSelectedHero);
        Destroy(currentSelectedHero.gameObject);
        DeckManager.instance.SetupCards();
        gameObject.SetActive(false);

        if(GameManager.instance.IsTutorialRound && GameManager.instance.CurrentRound == 2)
        {
            GameManager.instance._TutorialManager.GetComponent<TutorialManager>().Step4_IncomeButton();
        }
        // The counter goes up after the payout check, so the sale that just finished was still
        // judged by the previous count.
        amountSold++;
    }
}
