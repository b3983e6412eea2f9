/*
 * Skill subclass that holds BlockChance and MaxAttackers values; Init only logs and the attack
 * override does nothing.
 */
using UnityEngine;

public class Sheild_MaxAttackers : Skill 
{
    public int BlockChance;
    public int MaxAttackers;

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
        
    }
}
