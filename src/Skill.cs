/*
 * Base MonoBehaviour for hero skills. Subclasses override Init, RunSkillCooldown, RunSkillAttack
 * and StartRound, and share the owner, cooldown fields, effect prefabs and IsActivated.
 */
using UnityEngine;
public class Skill : MonoBehaviour 
{
    public bool TriggerOnAttack;

    public bool Passive;

    public float Cooldown = -1f;
    /// <summary>
    /// A value of -1 marks a stopped timer, and subclass Update loops skip the countdown at exactly
    /// that value.
    /// </summary>
    public float _CooldownTimer = -1f;

    public GameObject Effect;
    public GameObject Effect2;
    public GameObject Effect3;

    public Hero _owner;

    public bool IsActivated = false;
    void Start () 
    {
        
    }

    public virtual void Init(float aCooldown, bool aTriggerOnAttack, bool aPassive)
    {

    }

    public virtual void RunSkillCooldown()
    {
        
    }


    public virtual void RunSkillAttack(Hero aHero, Target aTarget)
    {
        
    }

    public virtual void StartRound()
    {

    }
}
