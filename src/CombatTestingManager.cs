using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combat test scene: two teams, set here, fight one round once the balancing data is in.
/// GameManager ends the round and logs its result.
/// </summary>
public class CombatTestingManager : MonoBehaviour
{
    public static CombatTestingManager _instance;

    /// <summary>
    /// On first access, looks up the scene object named "CombatTestingManager"; it must exist.
    /// </summary>
    public static CombatTestingManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("CombatTestingManager").GetComponent<CombatTestingManager>();
            }
            return _instance;
        }
    }

    public List<Hero.HeroTypeEnum> Team0 = new List<Hero.HeroTypeEnum>();
    public List<Hero.HeroTypeEnum> Team1 = new List<Hero.HeroTypeEnum>();
    // The level both teams fight at.
    public int Level = 1;

    /// <summary>
    /// PlayFabHandler calls this once the title data is in (or the sign-in failed).
    /// </summary>
    public void FinishedLoading()
    {
        StartCoroutine(StartFight());
    }

    IEnumerator StartFight()
    {
        // PlayFabHandler calls FinishedLoading just before it loads the stats from the title data.
        yield return null;

        for (int i = 0; i < Team0.Count; i++)
            BuyHero(Team0[i], 0);
        for (int i = 0; i < Team1.Count; i++)
            BuyHero(Team1[i], 1);

        GameManager.instance.StartFight();
    }

    void BuyHero(Hero.HeroTypeEnum aType, int aTeam)
    {
        Hero hero = GameManager.instance.BuyHero(aType, aTeam);
        while (hero.Level < Level)
            hero.LevelUp();
    }
}
