/*
 * At round start, when activated, sets the owner's RoundCritical from its base Critical scaled by
 * SkillCritBoost.
 */
using UnityEngine;

public class CriticalBoostAttack : Skill 
{
    public float SkillCritBoost;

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
        if(!IsActivated)
        {
            return;
        }

        // Built from the base value each round, so it never compounds: Critical 0.1 × 2 gives 0.2.
        _owner.RoundCritical = _owner.Critical * SkillCritBoost;
    }

    public override void RunSkillAttack(Hero aHero, Target aTarget)
    {
    }
}
