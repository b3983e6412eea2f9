/*
 * Skill subclass that holds a Damage value; Init only logs, and the attack, Start and Update
 * bodies are empty.
 */
using UnityEngine;

public class HealDoesDamage : Skill 
{
    public float Damage;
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
