/*
 * Runs a tutorial made of pages shown one at a time over a background, plus separately triggered
 * step panels. Start shows page CurrentIndex, and ClickedNext advances; stepping past the last
 * page hides every page, every step panel and the background. Each StepN method shows the
 * background and one fixed step panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour 
{
    public List<GameObject> TutorialParents = new List<GameObject>();
    public List<GameObject> TutorialParentSpread = new List<GameObject>();


    public int CurrentIndex;

    public GameObject bg;
	// Use this for initialization
	void Start ()
    {
       ShowTutorial(CurrentIndex);
	}

    void Update ()
    {
    }
	
    public void ShowTutorial(int aNumber)
    {

        bg.SetActive(true);
        for (int i = 0; i < TutorialParents.Count; i++)
        {
            TutorialParents[i].SetActive(false);
        }

        // aNumber must be a valid index into TutorialParents, or the list indexer throws.
        TutorialParents[aNumber].SetActive(true);

    }

    public void ClickedNext()
    {
        CurrentIndex++;

        // For example, with 3 pages, the click that makes CurrentIndex 3 closes the tutorial
        // instead of showing a page.
        if(CurrentIndex > TutorialParents.Count - 1)
        {
            for (int i = 0; i < TutorialParents.Count; i++)
            {
                TutorialParents[i].SetActive(false);
            }

            for (int i = 0; i < TutorialParentSpread.Count; i++)
            {
                TutorialParentSpread[i].SetActive(false);
            }
            bg.SetActive(false);
            return;
        }
        ShowTutorial(CurrentIndex);
    }


    public void Step1_BuyWarriorsStep()
    {
        bg.SetActive(true);
        // The step methods index TutorialParentSpread 0 to 4 directly, so the list needs five
        // entries.
        TutorialParentSpread[0].SetActive(true); 
    }

    public void Step2_ShowChestStep()
    {
        bg.SetActive(true);
        TutorialParentSpread[1].SetActive(true); 
    }


    
    public void Step3_SellAndGetArchers()
    {
        bg.SetActive(true);
        TutorialParentSpread[2].SetActive(true); 
    }

    public void Step4_IncomeButton()
    {
        bg.SetActive(true);
        TutorialParentSpread[3].SetActive(true); 
    }

    public void Step5_Counter()
    {
        bg.SetActive(true);
        TutorialParentSpread[4].SetActive(true); 
    }

    public void OpenShop()
    {
        BuyWindow.instance.gameObject.SetActive(true);
    }

}
