/*
 * Summons one fire skeleton soon after each round starts. StartRound sets a 0.5-second timer, and
 * Update counts it down while the skill is active and the owner is alive. RunSkillCooldown then
 * stops the timer, instantiates Effect as a FIRE_SUMMON hero on the owner's team and adds it to a
 * team list.
 */
using UnityEngine;

public class SummonFireSkeleton : Skill 
{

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
        _CooldownTimer = 0.5f;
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

        // The timer is stopped and nothing here rearms it, so only one summon happens per round
        // until StartRound runs again.
        _CooldownTimer = -1;

        GameObject GO = GameObject.Instantiate(Effect, _owner.transform.position, Quaternion.identity);
        // Init and StartRound run before activation. The position is set again after SetActive,
        // and the summon is registered in its owner's team's list.
        GO.GetComponent<Hero>().Init(_owner.Team, Hero.HeroTypeEnum.FIRE_SUMMON);
        GO.GetComponent<Hero>().StartRound();
        GO.SetActive(true);
        GO.transform.position = _owner.transform.position;
        (_owner.Team == 0 ? GameManager.instance.AllHeroes : GameManager.instance.AllEnemieHeroes).Add(GO.GetComponent<Hero>());

    }
}
