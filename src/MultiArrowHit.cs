/*
 * On each triggered attack, when activated, fires up to two extra arrows from the attacking hero.
 * They go to other creeps or enemy-side heroes within 2 units of the struck target, and each
 * carries the hero's full RoundDamage.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiArrowHit : Skill 
{
    void Start () 
    {
    }

    void Update () 
    {
      
    }

    public override void Init(float aCooldown, bool aTriggerOnAttack, bool aPassive)
    {
        Debug.Log("init");
    }

    public override void RunSkillAttack(Hero aHero, Target aTarget)
    {
        if(!IsActivated)
        {
            return;
        }

        // One counter serves both loops, so creeps take arrows first; two nearby creeps leave none
        // for heroes.
        int hitCount = 0;

        for (int i = 0; i < GameManager.instance.AllCreeps.Count ; i++)
        {
            // The loop keeps scanning after the cap; hitCount < 2 only rejects further matches.
            if(GameManager.instance.AllCreeps[i] != aTarget && Vector3.Distance(GameManager.instance.AllCreeps[i].transform.position, aTarget.transform.position) < 2f && hitCount < 2)
            {
                // Arrows spawn 0.5 units above the hero and are aimed by setting the Arrow
                // component's Target.
                GameObject GO = GameObject.Instantiate(aHero.Arrow,  aHero.transform.position + new Vector3 (0,0.5f,0), Quaternion.identity);
                GO.GetComponent<Arrow>().Target = GameManager.instance.AllCreeps[i].gameObject;
                GO.GetComponent<Arrow>().Damage = aHero.RoundDamage;
                hitCount++;
            }
        }

        List<Hero> tmpEnemies = new List<Hero>();
        // Team 0 (Team1Spawn) aims at the enemy-hero list; any other team aims at AllHeroes.
        if(_owner.Team == (int)Waypoint.WaypointTypeEnum.Team1Spawn)
            tmpEnemies = GameManager.instance.AllEnemieHeroes;
        else
            tmpEnemies = GameManager.instance.AllHeroes;

        for (int i = 0; i < tmpEnemies.Count; i++)
        {
            if(tmpEnemies[i] != aTarget && Vector3.Distance(tmpEnemies[i].transform.position, aTarget.transform.position) < 2f && hitCount < 2)
            {
                GameObject GO = GameObject.Instantiate(aHero.Arrow,  aHero.transform.position + new Vector3 (0,0.5f,0), Quaternion.identity);
                GO.GetComponent<Arrow>().Target = tmpEnemies[i].gameObject;
                GO.GetComponent<Arrow>().Damage = aHero.RoundDamage;
                GO.GetComponent<Arrow>().owner = aHero.gameObject;   
                hitCount++;
            }
        }
    }
}
