/*
 * Drops a meteor on a repeating timer: the first falls 8 seconds after StartRound, and later ones
 * every Cooldown reduced by the owner's item boost. Each cast picks the owner's closest target and
 * spawns Effect above it. It then starts a damage-over-time effect, marked with Effect3, on each
 * living creep and enemy-side hero within 3 units of that target. The countdown holds while the
 * skill is inactive or the owner is dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeteorAOE : Skill 
{
    public float DamagePerSecond;
    public float LifeTime;

    private float Damage;

    void Start () 
    {
    }

    void Update () 
    {

        if(!IsActivated)
        {
            return;
        }


        if(_owner != null && _owner.isDead)
        {
            return;
        }


        // A value of -1 would stop the countdown, but RunSkillCooldown always rearms it before
        // returning, so casts keep repeating.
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
        _CooldownTimer = 8;
    }

    public override void Init(float aCooldown, bool aTriggerOnAttack, bool aPassive)
    {
        Debug.Log("init");
    }

    public override void RunSkillCooldown()
    {
        
        if(!IsActivated)
        {
            return;
        }

        
        // The timer is rearmed before the target check, so a cast that finds no target still waits
        // a full cooldown.
        float boost = ItemManager.instance.GetLowerCooldownBoost(_owner);
        _CooldownTimer = Cooldown * (1 - boost);


        Target closest = _owner.GetClosestTarget();
        // No target is left once the round is over: nothing falls until the next cooldown.
        if (closest == null)
            return;

        // The impact visual is raised 0.637 units and rotated 90 degrees about X.
        GameObject.Instantiate(Effect, closest.transform.position + new Vector3 (0, 0.637f, 0), Quaternion.Euler(new Vector3 (90,0,0)));


        for (int i = 0; i < GameManager.instance.AllCreeps.Count; i++)
        {
            // The chosen target is not excluded: if it is in these lists, it burns along with its
            // neighbours.
            if(!GameManager.instance.AllCreeps[i].isDead && Vector3.Distance(closest.transform.position, GameManager.instance.AllCreeps[i].transform.position) < 3)
            {
                GameManager.instance.AllCreeps[i].StartDOT(DamagePerSecond, LifeTime, Effect2);
                GameObject.Instantiate(Effect3, GameManager.instance.AllCreeps[i].transform.position + new Vector3 (0,0,0)  , Quaternion.identity);
            }
        }

        List<Hero> tmpEnemies = new List<Hero>();
        // Team 0 (Team1Spawn) hits the enemy-hero list; any other team hits AllHeroes.
        if(_owner.Team == (int)Waypoint.WaypointTypeEnum.Team1Spawn)
            tmpEnemies = GameManager.instance.AllEnemieHeroes;
        else
            tmpEnemies = GameManager.instance.AllHeroes;

        for (int i = 0; i < tmpEnemies.Count; i++)
        {
            if(!tmpEnemies[i].isDead && Vector3.Distance(closest.transform.position, tmpEnemies[i].transform.position) < 3)
            {
                tmpEnemies[i].StartDOT(DamagePerSecond, LifeTime, Effect2);
                GameObject.Instantiate(Effect3, tmpEnemies[i].transform.position + new Vector3 (0,0,0)  , Quaternion.identity);
            }
        }

     
    }
}
