/*
 * Summons amountOfSkeletons skeleton heroes at the owner's position once per round, 0.5 seconds
 * after StartRound. Update counts down only while the skill is activated and the owner is not
 * dead. RunSkillCooldown then stops the timer and spawns each copy.
 */
using UnityEngine;

public class SummonSkeleton : Skill 
{

    /// <summary>
    /// With zero or a negative count the loop spawns nothing, yet the round's single cast is still
    /// used up.
    /// </summary>
    public int amountOfSkeletons = 1;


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
        // The timer is stopped before spawning, so another wave needs StartRound to rearm it.
        _CooldownTimer = -1;

        for (int i = 0; i < amountOfSkeletons; i++)
        {
            GameObject GO = GameObject.Instantiate(Effect, _owner.transform.position, Quaternion.identity);
            // Each copy is initialised on the owner's team and added to that team's list.
            GO.GetComponent<Hero>().Init(_owner.Team, Hero.HeroTypeEnum.SKELETTON_SUMMON);
            GO.GetComponent<Hero>().StartRound();
            GO.SetActive(true);
            GO.transform.position = _owner.transform.position;
            (_owner.Team == 0 ? GameManager.instance.AllHeroes : GameManager.instance.AllEnemieHeroes).Add(GO.GetComponent<Hero>());
        }
      

    }
}
