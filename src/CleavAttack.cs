/*
 * On each triggered attack, and only when IsActivated is set, splashes 40% of the attacking hero's
 * RoundDamage onto creeps and enemy-side heroes near the struck target. Each creep and each hero
 * in the chosen list is checked against the same radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class CleavAttack : Skill 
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
            

        for (int i = 0; i < GameManager.instance.AllCreeps.Count ; i++)
        {
            // The radius of 0.75 units is measured from the struck target, not the attacker, and
            // the target itself is excluded, so only its neighbours are splashed.
            if(GameManager.instance.AllCreeps[i] != aTarget && Vector3.Distance(GameManager.instance.AllCreeps[i].transform.position, aTarget.transform.position) < 0.75f)
            {
                // For example, RoundDamage 50 splashes 20; the three false flags mark the hit as
                // non-critical and non-DOT, with no damage number.
                GameManager.instance.AllCreeps[i].OnHit(aHero.RoundDamage * 0.4f, false, false, false);
            }
        }


        List<Hero> tmpEnemies = new List<Hero>();
        // An owner on team 0 (Team1Spawn) hits the enemy-hero list, and any other team value
        // hits AllHeroes.
        if(_owner.Team == (int)Waypoint.WaypointTypeEnum.Team1Spawn)
            tmpEnemies = GameManager.instance.AllEnemieHeroes;
        else
            tmpEnemies = GameManager.instance.AllHeroes;

        // Same 0.75-unit radius and 40% damage as the creep pass.
        for (int i = 0; i < tmpEnemies.Count; i++)
        {
            if(tmpEnemies[i] != aTarget && Vector3.Distance(tmpEnemies[i].transform.position, aTarget.transform.position) < 0.75f)
            {
                tmpEnemies[i].OnHit(aHero.RoundDamage * 0.4f, false, false, false);
            }
        }
    }
}
