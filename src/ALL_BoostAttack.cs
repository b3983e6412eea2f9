/*
 * Skill subclass that holds a BoostAttack value; each override and Unity callback in it has an
 * empty body.
 */
using UnityEngine;

public class ALL_BoostAttack : Skill
{
    public float BoostAttack;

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
    }
}
