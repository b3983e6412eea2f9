/*
 * Builds the deck panel from GameManager.instance.AllHeroes. SetupCards groups heroes by HeroType
 * into up to four slots, shows one card object per hero in each slot bound to that hero, and
 * writes a label naming which type the deck leans toward. The four lists of card objects are set
 * in the scene, and DisableAllObjects hides them all at Start and before each rebuild. Other code
 * reaches the component through the static instance, which is found lazily under Canvas.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckManager : MonoBehaviour
{
    /// <summary>
    /// Card objects for each slot; card i of a slot shows hero i of the matching hero list.
    /// </summary>
    public List<GameObject> Slot1_Object = new List<GameObject>();
    public List<GameObject> Slot2_Object = new List<GameObject>();
    public List<GameObject> Slot3_Object = new List<GameObject>();
    public List<GameObject> Slot4_Object = new List<GameObject>();

    public List<Hero> Slot1 = new List<Hero>();
    public List<Hero> Slot2 = new List<Hero>();
    public List<Hero> Slot3 = new List<Hero>();
    public List<Hero> Slot4 = new List<Hero>();

    public UnityEngine.UI.Text DeckInfo;

    public static DeckManager _instance;
    /// <summary>
    /// Looked up under Canvas/DeckManager on first use and cached in _instance.
    /// </summary>
    public static DeckManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("Canvas").transform.Find("DeckManager").GetComponent<DeckManager>();
            }
            return _instance;
        }
    }

    void Start()
    {
        DisableAllObjects();
    }

    void Update()
    {

    }

    public void SetupCards()
    {
        // Hides every card first, so cards for heroes that are gone since the last call stay
        // hidden.
        DisableAllObjects();

        Slot1.Clear();
        Slot2.Clear();
        Slot3.Clear();
        Slot4.Clear();

        //Creat Sets
        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            // A hero joins the first slot whose first hero shares its type, or else opens the
            // first empty slot. The order follows AllHeroes: types A, B, A, C give Slot1 = [A, A],
            // Slot2 = [B] and Slot3 = [C]. A fifth distinct type matches no branch and is left
            // out.
            if (Slot1.Count > 0 && Slot1[0].HeroType == GameManager.instance.AllHeroes[i].HeroType)
            {
                Slot1.Add(GameManager.instance.AllHeroes[i]);
            }
            else if (Slot2.Count > 0 && Slot2[0].HeroType == GameManager.instance.AllHeroes[i].HeroType)
            {
                Slot2.Add(GameManager.instance.AllHeroes[i]);
            }
            else if (Slot3.Count > 0 && Slot3[0].HeroType == GameManager.instance.AllHeroes[i].HeroType)
            {
                Slot3.Add(GameManager.instance.AllHeroes[i]);
            }
            else if (Slot4.Count > 0 && Slot4[0].HeroType == GameManager.instance.AllHeroes[i].HeroType)
            {
                Slot4.Add(GameManager.instance.AllHeroes[i]);
            }
            else if (Slot1.Count == 0)
            {
                Slot1.Add(GameManager.instance.AllHeroes[i]);
            }
            else if (Slot2.Count == 0)
            {
                Slot2.Add(GameManager.instance.AllHeroes[i]);
            }
            else if (Slot3.Count == 0)
            {
                Slot3.Add(GameManager.instance.AllHeroes[i]);
            }
            else if (Slot4.Count == 0)
            {
                Slot4.Add(GameManager.instance.AllHeroes[i]);
            }
        }

        //Rnder Sets
        for (int i = 0; i < Slot1.Count; i++)
        {
            // Heroes beyond the slot's card objects, or whose card is null, get no card.
            if (Slot1_Object.Count > i)
            {
                if (Slot1_Object[i] != null)
                {
                    Slot1_Object[i].SetActive(true);
                    Slot1_Object[i].GetComponent<CardDeckItem>().SetFollowHero(Slot1[i]);
                }
            }
        }
        for (int i = 0; i < Slot2.Count; i++)
        {
            if (Slot2_Object.Count > i)
            {
                if (Slot2_Object[i] != null)
                {
                    Slot2_Object[i].SetActive(true);
                    Slot2_Object[i].GetComponent<CardDeckItem>().SetFollowHero(Slot2[i]);
                }
            }
        }
        for (int i = 0; i < Slot3.Count; i++)
        {
            if (Slot3_Object.Count > i)
            {
                if (Slot3_Object[i] != null)
                {
                    Slot3_Object[i].SetActive(true);
                    Slot3_Object[i].GetComponent<CardDeckItem>().SetFollowHero(Slot3[i]);
                }
            }
        }
        for (int i = 0; i < Slot4.Count; i++)
        {
            if (Slot4_Object.Count > i)
            {
                if (Slot4_Object[i] != null)
                {
                    Slot4_Object[i].SetActive(true);
                    Slot4_Object[i].GetComponent<CardDeckItem>().SetFollowHero(Slot4[i]);
                }
            }
        }

        //Set combo
        int countWarrior = 0;
        int countArcher = 0;
        int countMage = 0;
        int countSupport = 0;
        // Each hero adds weight to its type, doubling per level from 1 to 4: warriors and archers
        // add 1, 2, 4 or 8, and mages and supports add 2, 4, 8 or 16. Other levels add nothing.
        // Example: one level 3 warrior weighs 4, and two level 1 mages also weigh 4.
        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            if (GameManager.instance.AllHeroes[i].HeroType == Hero.HeroTypeEnum.WARRIOR_EARTH)
            {
                if (GameManager.instance.AllHeroes[i].Level == 1)
                {
                    countWarrior += 1;
                }
                if (GameManager.instance.AllHeroes[i].Level == 2)
                {
                    countWarrior += 2;
                }
                if (GameManager.instance.AllHeroes[i].Level == 3)
                {
                    countWarrior += 4;
                }
                if (GameManager.instance.AllHeroes[i].Level == 4)
                {
                    countWarrior += 8;
                }
            }
            if (GameManager.instance.AllHeroes[i].HeroType == Hero.HeroTypeEnum.ARCHER_WIND)
            {
                if (GameManager.instance.AllHeroes[i].Level == 1)
                {
                    countArcher += 1;
                }
                if (GameManager.instance.AllHeroes[i].Level == 2)
                {
                    countArcher += 2;
                }
                if (GameManager.instance.AllHeroes[i].Level == 3)
                {
                    countArcher += 4;
                }
                if (GameManager.instance.AllHeroes[i].Level == 4)
                {
                    countArcher += 8;
                }
            }
            if (GameManager.instance.AllHeroes[i].HeroType == Hero.HeroTypeEnum.MAGE_FIRE)
            {
                if (GameManager.instance.AllHeroes[i].Level == 1)
                {
                    countMage += 2;
                }
                if (GameManager.instance.AllHeroes[i].Level == 2)
                {
                    countMage += 4;
                }
                if (GameManager.instance.AllHeroes[i].Level == 3)
                {
                    countMage += 8;
                }
                if (GameManager.instance.AllHeroes[i].Level == 4)
                {
                    countMage += 16;
                }
            }
            if (GameManager.instance.AllHeroes[i].HeroType == Hero.HeroTypeEnum.SUPPORT_LIGHT)
            {
                if (GameManager.instance.AllHeroes[i].Level == 1)
                {
                    countSupport += 2;
                }
                if (GameManager.instance.AllHeroes[i].Level == 2)
                {
                    countSupport += 4;
                }
                if (GameManager.instance.AllHeroes[i].Level == 3)
                {
                    countSupport += 8;
                }
                if (GameManager.instance.AllHeroes[i].Level == 4)
                {
                    countSupport += 16;
                }
            }
        }

        if (DeckInfo != null)
        {
            // A type must be strictly heaviest to name a counter, so at most one test passes. Ties
            // and a support lead leave Mixed; in the example above, warriors and mages tie at 4,
            // which gives Mixed.
            DeckInfo.text = "Mixed";
            if (countWarrior > countSupport && countWarrior > countMage && countWarrior > countArcher)
            {
                DeckInfo.text = "Counters: Archers";
            }
            if (countArcher > countSupport && countArcher > countMage && countArcher > countWarrior)
            {
                DeckInfo.text = "Counters: Mages";
            }
            if (countMage > countWarrior && countMage > countArcher && countMage > countSupport)
            {
                DeckInfo.text = "Counters: Warriors";
            }
            if (countSupport > countArcher && countSupport > countMage && countSupport > countWarrior)
            {
                DeckInfo.text = "Mixed";
            }
        }


    }


    /// <summary>
    /// Called at Start and by SetupCards; it deactivates every card object in all four lists.
    /// </summary>
    public void DisableAllObjects()
    {
        for (int i = 0; i < Slot1_Object.Count; i++)
        {
            Slot1_Object[i].SetActive(false);
        } 
        for (int i = 0; i < Slot2_Object.Count; i++)
        {
            Slot2_Object[i].SetActive(false);
        }
        for (int i = 0; i < Slot3_Object.Count; i++)
        {
            Slot3_Object[i].SetActive(false);
        }
        for (int i = 0; i < Slot4_Object.Count; i++)
        {
            Slot4_Object[i].SetActive(false);
        }
    }
}
