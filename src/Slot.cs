/*
 * Shop slot that shows one hero type's cost, name, type label and sprite, each looked up from
 * Balancing by that type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour 
{
    public Text CostLabel;
    public Text HeroNameLabel;
    public Text HeroTypeLabel;
    public Image HeroImage;


    public int cost;
    public Hero.HeroTypeEnum heroType;

	void Start () 
    {
        
	}

    public void InitRandomSlot()
    {

        // Range with int arguments excludes 4, so only HeroTypeEnum values 0 to 3 can be rolled.
        heroType = (Hero.HeroTypeEnum)UnityEngine.Random.Range(0, 4);

        cost = Balancing.GetCost(heroType);
        CostLabel.text = cost.ToString();
        HeroNameLabel.text = Balancing.GetHeroName(heroType);
        HeroTypeLabel.text = Balancing.GetHeroType(heroType);
        HeroImage.sprite = Balancing.GetHeroSprite(heroType);
    }


    public void SetSlot(Hero.HeroTypeEnum aHero)
    {
        heroType = aHero;

        cost = Balancing.GetCost(aHero);
        CostLabel.text = cost.ToString();
        HeroNameLabel.text = Balancing.GetHeroName(aHero);
        HeroTypeLabel.text = Balancing.GetHeroType(aHero);
        HeroImage.sprite = Balancing.GetHeroSprite(aHero);
        // Unlike InitRandomSlot, this also turns on the slot and its image, so it can fill a
        // hidden slot.
        gameObject.SetActive(true);
        HeroImage.gameObject.SetActive(true);
    }

    void Update () 
    {
	}
}
