/*
 * Skill subclass whose Update and RunSkillCooldown only check IsActivated and return; Init logs
 * and StartRound is empty.
 */
using UnityEngine;

public class SuperSkeleton : Skill 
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
        
        if(!IsActivated)
        {
            return;
        }

    }
}
