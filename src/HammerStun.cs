/*
 * Charges a stun on a timer that starts 7 seconds after round start. Once charged, the next attack
 * with a target stuns it for StunTime and spawns Effect there, then the timer restarts at Cooldown
 * reduced by the owner's item boost.
 */
using UnityEngine;

public class HammerStun : Skill 
{
    private bool shouldStunNext;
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

        // A value of -1 means the timer is stopped while a charged stun waits for an attack.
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
        _CooldownTimer = 7;
    }


    public override void Init(float aCooldown, bool aTriggerOnAttack, bool aPassive)
    {
        Debug.Log("init");
    }

    public override void RunSkillCooldown()
    {
        
        shouldStunNext = true;
        // With the timer stopped, shouldStunNext stays set until an attack with a target uses it
        // up.
        _CooldownTimer = -1;

    }


    public override void RunSkillAttack(Hero aHero, Target aTarget)
    {
        if(!IsActivated)
        {
            return;
        }

        if(shouldStunNext && aTarget != null)
        {
            GameObject GO = GameObject.Instantiate(Effect, aTarget.transform.position, Quaternion.identity);

            aTarget.Stun(StunTime, GO);

            float boost = ItemManager.instance.GetLowerCooldownBoost(_owner);
            // For example, Cooldown 10 with a boost of 0.2 restarts the timer at 8 seconds.
            _CooldownTimer = Cooldown * (1 - boost);
            shouldStunNext = false;
        }
    }
}
