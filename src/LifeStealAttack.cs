/*
 * On each triggered attack, when activated, heals the attacking hero by a tenth of its
 * RoundDamage.
 */
using UnityEngine;

public class LifeStealAttack : Skill 
{
    private bool shouldStunNext;
    public float StunTime;

    void Start () 
    {
    }

    void Update () 
    {

    }

    public override void StartRound()
    {
        
    }


    public override void Init(float aCooldown, bool aTriggerOnAttack, bool aPassive)
    {
        Debug.Log("init");
    }

    public override void RunSkillCooldown()
    {
        
    }


    public override void RunSkillAttack(Hero aHero, Target aTarget)
    {

        if(!IsActivated)
        {
            return;
        }

        // For example, RoundDamage 40 heals 4; the amount comes from the round stat, not from any
        // damage figure passed in.
        aHero.Heal(aHero.RoundDamage * 0.1f);
    }
}
