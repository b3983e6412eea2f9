/*
 * On each triggered attack, when activated, starts a damage-over-time effect on creeps and
 * enemy-side heroes near the struck target. It applies DamagePerSecond for LifeTime and shows
 * Effect2. Damage to the target itself is left to the normal hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireDamageAttack : Skill 
{
    public float DamagePerSecond;
    public float LifeTime;

    void Start () 
    {
    }

    void Update () 
    {

    }

    public override void Init(float aCooldown, bool aTriggerOnAttack, bool aPassive)
    {
    }

    public override void StartRound()
    {
        
    }

    public override void RunSkillAttack(Hero aHero, Target aTarget)
    {
        
        if(!IsActivated)
        {
            return;
        }


        for (int i = 0; i < GameManager.instance.AllCreeps.Count; i++)
        {
            
            // The radius of 0.95 units is measured from the struck target, and the target is
            // skipped, so only its neighbours burn.
            if(GameManager.instance.AllCreeps[i] != aTarget && Vector3.Distance(GameManager.instance.AllCreeps[i].transform.position, aTarget.transform.position) < 0.95f)
            {
                // DamagePerSecond and LifeTime pass through unchanged; any stacking or refreshing
                // of burns is decided inside the creep's StartDOT.
                GameManager.instance.AllCreeps[i].StartDOT(DamagePerSecond, LifeTime, Effect2);
            }
        }


        List<Hero> tmpEnemies = new List<Hero>();
        // An owner on team 0 (Team1Spawn) burns the enemy-hero list, and other teams burn
        // AllHeroes.
        if(_owner.Team == (int)Waypoint.WaypointTypeEnum.Team1Spawn)
            tmpEnemies = GameManager.instance.AllEnemieHeroes;
        else
            tmpEnemies = GameManager.instance.AllHeroes;

        for (int i = 0; i < tmpEnemies.Count; i++)
        {
            
            // Same radius and burn values as the creep pass.
            if(tmpEnemies[i] != aTarget && Vector3.Distance(tmpEnemies[i].transform.position, aTarget.transform.position) < 0.95f)
            {
                tmpEnemies[i].StartDOT(DamagePerSecond, LifeTime, Effect2);
            }
        }

     
    }
}
