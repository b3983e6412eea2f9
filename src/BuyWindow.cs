/*
 * Runs the shop window that offers four heroes at a time. Start fills a 64-card deck, sixteen of
 * each of four hero types, shuffles it and deals the first four cards into AllSlots. SetSlots
 * deals again on each reroll and refills the deck once it runs out. During the tutorial, while the
 * "HasShownTutorial" preference is 0, rounds 0 to 4 get fixed deals that leave the deck untouched.
 * BuyInSlot spends GameManager income on a slot's hero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class BuyWindow : MonoBehaviour
{
	public static BuyWindow _instance;
	private bool hasInit = false;
	public List<Slot> AllSlots = new List<Slot>();
	public List<Hero.HeroTypeEnum> AllCards = new List<Hero.HeroTypeEnum>();
	public int AvalibleReRolls;

	public Text textLabelRolls;

	public static BuyWindow instance
	{
		get
		{
			if (_instance == null)
			{
				// Transform.Find also reaches inactive children. Start is called here because
				// Unity does not run Start on an inactive object, so the deck exists on first
				// access.
				_instance = GameObject.Find("Canvas").transform.Find("BuyWindow").GetComponent<BuyWindow>();
				if (_instance.hasInit == false)
					_instance.Start();
			}
			return _instance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Stops a second deck from being built when both Unity and the instance getter call Start.
		if (hasInit)
			return;

		for (int i = 0; i < 16; i++)
		{
			AllCards.Add(Hero.HeroTypeEnum.WARRIOR_EARTH);
		}

		for (int i = 0; i < 16; i++)
		{
			AllCards.Add(Hero.HeroTypeEnum.ARCHER_WIND);
		}

		for (int i = 0; i < 16; i++)
		{
			AllCards.Add(Hero.HeroTypeEnum.MAGE_FIRE);
		}

		for (int i = 0; i < 16; i++)
		{
			AllCards.Add(Hero.HeroTypeEnum.SUPPORT_LIGHT);
		}

		AllCards = ShuffleList(AllCards);

		SetSlots();
		hasInit = true;
	}

	List<E> ShuffleList<E>(List<E> inputList)
	{
		// OrderBy computes each element's random key once and sorts by it, giving a new shuffled
		// list.
		return inputList.OrderBy(x => Random.Range(0f, 1f)).ToList();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void SetSlots()
	{
		if (PlayerPrefs.GetInt("HasShownTutorial", 0) == 0)
		{
			if (GameManager.instance.CurrentRound == 0)
			{
				AllSlots[0].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[1].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[2].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[3].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				return;
			}
			else if (GameManager.instance.CurrentRound == 1)
			{
				AllSlots[0].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[1].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[2].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[3].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				return;
			}
			else if (GameManager.instance.CurrentRound == 2)
			{
				AllSlots[0].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				AllSlots[1].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				AllSlots[2].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				AllSlots[3].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				return;
			}
			else if (GameManager.instance.CurrentRound == 3)
			{
				AllSlots[0].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				AllSlots[1].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				AllSlots[2].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				AllSlots[3].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				return;
			}
			else if (GameManager.instance.CurrentRound == 4)
			{
				AllSlots[0].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[1].SetSlot(Hero.HeroTypeEnum.WARRIOR_EARTH);
				AllSlots[2].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				AllSlots[3].SetSlot(Hero.HeroTypeEnum.ARCHER_WIND);
				return;
			}
		}
		// Each deal uses four cards. Once the 64 are gone, Start fills and shuffles a new deck and
		// deals from it.
		if (AllCards.Count == 0)
		{
			hasInit = false;
			Start();
			return;
		}
		// The deck holds 64 cards and only this block removes them, four per deal, so the count
		// stays a multiple of four and never runs short mid-deal.
		AllSlots[0].SetSlot(AllCards[0]);
		AllCards.RemoveAt(0);
		AllSlots[1].SetSlot(AllCards[0]);
		AllCards.RemoveAt(0);
		AllSlots[2].SetSlot(AllCards[0]);
		AllCards.RemoveAt(0);
		AllSlots[3].SetSlot(AllCards[0]);
		AllCards.RemoveAt(0);
	}

	public void BuyInSlot(int aSlot)
	{
		if (GameManager.instance.RounndIsLive)
			return;

		// With income 5 and cost 3 the hero is bought and 2 remains; with cost 6 nothing happens.
		if (GameManager.instance.CurrentIncome >= AllSlots[aSlot].cost)
		{
			GameManager.instance.BuyHero(AllSlots[aSlot].heroType, 0);
			GameManager.instance.CurrentIncome -= AllSlots[aSlot].cost;
			AllSlots[aSlot].gameObject.SetActive(false);
			AllSlots[aSlot].HeroImage.gameObject.SetActive(false);
			DeckManager.instance.SetupCards();
		}
	}


	public void CloseWindow()
	{
		gameObject.SetActive(false);
		// Closing early cuts the remaining round time to at most 3, e.g. 12.5 becomes 3 while 2
		// stays 2.
		if (GameManager.instance.RoundTime > 3.0f)
		{
			GameManager.instance.RoundTime = 3.0f;
		}
	}

	public void Clicked()
	{
		if (this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}

		textLabelRolls.text = AvalibleReRolls + "x";
	}

	public void ReRoll()
	{
		
		if (GameManager.instance.IsTutorialRound)
			return;

		if (AvalibleReRolls > 0)
		{
			// Replaces all four offers, including ones still on show.
			SetSlots();
			AvalibleReRolls--;
			textLabelRolls.text = AvalibleReRolls + "x";
		}

		if (AvalibleReRolls <= 0)
		{
			// Hides the label's grandparent object once no rerolls remain.
			textLabelRolls.transform.parent.parent.gameObject.SetActive(false);
		}
	}
}
