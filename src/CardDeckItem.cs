/*
 * Shows one hero's card and refreshes its level, name, portrait and health bar from that hero
 * every frame; each UI part is optional and is skipped when unassigned. The health bar's maximum
 * adds ItemManager's health boost to the hero's base Health.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardDeckItem : MonoBehaviour {

	public Hero HeroToFollow;
	public FollowChar hpBar;
	public Image Portrait;
	public Text HeroNameText;
	public Text LevelText;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (HeroToFollow != null)
		{
			if (LevelText != null)
				LevelText.text = "Level " + HeroToFollow.Level.ToString();
			if (HeroNameText != null)
				HeroNameText.text = Balancing.GetHeroName(HeroToFollow.HeroType);
			if (Portrait != null)
				Portrait.sprite = Balancing.GetHeroSprite(HeroToFollow.HeroType);
			if (hpBar != null)
			{
				float extraHealth = ItemManager.instance.GetHealthBoost(HeroToFollow);
				hpBar.SetHealth(HeroToFollow.RoundHealth, HeroToFollow.Health + extraHealth);
			}
		}
	}

	public void OpenSellWindow()
	{
		GameManager.instance.SellWindow.OpenWindow(HeroToFollow);
	}

	public void SetFollowHero(Hero aHero)
	{
		HeroToFollow = aHero;
	}
}
