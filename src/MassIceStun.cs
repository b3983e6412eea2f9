/*
 * Periodically stuns every living creep and every living enemy-side hero for StunTime, wherever
 * they stand. Update counts the timer down, with the first cast 5 seconds after StartRound.
 * RunSkillCooldown then casts and restarts the timer at Cooldown reduced by the owner's item
 * boost. The countdown does not run while the skill is inactive or while the owner is dead.
 */
using UnityEngine;
using System.Collections.Generic;
public class MassIceStun : Skill 
{
    public float StunTime;

    void Start () 
    {
    }

    void Update () 
    {

        if(!IsActivated)
        {
            return;
        }

        // Returning early leaves the countdown frozen at its current value; it does not reset.
        if(_owner != null && _owner.isDead)
        {
            return;
        }


        if(_CooldownTimer != -1f)
        {
            _CooldownTimer -= Time.deltaTime;

            if(_CooldownTimer < 0)
            {
                  RunSkillCooldown();
            }
        }

    }

    public override void StartRound()
    {
        _CooldownTimer = 5;
    }


    public override void Init(float aCooldown, bool aTriggerOnAttack, bool aPassive)
    {
    }

    public override void RunSkillCooldown()
    {
        
        if(!IsActivated)
        {
            return;
        }
        
        for (int i = 0; i < GameManager.instance.AllCreeps.Count; i++)
        {
            if(!GameManager.instance.AllCreeps[i].isDead)
            {
                // Each victim gets its own copy of GameManager's StunnedEffect, spawned at its
                // position and handed to Stun.
                GameObject ice = GameObject.Instantiate(GameManager.instance.StunnedEffect, GameManager.instance.AllCreeps[i].transform.position, Quaternion.identity);
                GameManager.instance.AllCreeps[i].Stun(StunTime, ice);
            }   
        }

        List<Hero> tmpEnemies = new List<Hero>();

        // Team 0 (Team1Spawn) stuns the enemy-hero list; any other team stuns AllHeroes.
        if(_owner.Team == (int)Waypoint.WaypointTypeEnum.Team1Spawn)
            tmpEnemies = GameManager.instance.AllEnemieHeroes;
        else
            tmpEnemies = GameManager.instance.AllHeroes;

        for (int i = 0; i < tmpEnemies.Count; i++)
        {
            if(!tmpEnemies[i].isDead)
            {
                GameObject ice = GameObject.Instantiate(GameManager.instance.StunnedEffect, tmpEnemies[i].transform.position, Quaternion.identity);
                tmpEnemies[i].Stun(StunTime, ice);
            }
        }

        float boost = ItemManager.instance.GetLowerCooldownBoost(_owner);
        // For example, Cooldown 12 with a boost of 0.25 gives 9 seconds until the next cast.
        _CooldownTimer = Cooldown * (1 - boost);
    }

    public override void RunSkillAttack(Hero aHero, Target aTarget)
    {
        
    }
}
