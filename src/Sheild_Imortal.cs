/*
 * Makes the owner immortal for ActiveTimer seconds on a repeating cooldown. StartRound sets the
 * first cast for half the Cooldown, and Update counts it down. RunSkillCooldown then sets
 * IsImortal, spawns Effect parented to the owner and restarts the cooldown reduced by the item
 * boost. A second timer clears immortality and destroys the effect when it runs out.
 */
using UnityEngine;

public class Sheild_Imortal : Skill 
{
    /// <summary>
    /// A value of -1 means no shield is currently active.
    /// </summary>
    float _activeTimer = -1;
    public float ActiveTimer;
    GameObject activeEffect;

    void Start () 
    {
    }

    void Update () 
    {

        if(!IsActivated)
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

        if(_activeTimer!= -1f)
        {
            _activeTimer -= Time.deltaTime;

            if(_activeTimer < 0)
            {
                 _owner.IsImortal = false;
                 _activeTimer = -1;
                 if(activeEffect != null)
                 {
                    Destroy(activeEffect);
                 }
            }
        }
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

        _owner.IsImortal = true;

        float boost = ItemManager.instance.GetLowerCooldownBoost(_owner);
        _CooldownTimer = Cooldown * (1 - boost);

        _activeTimer = ActiveTimer;

        activeEffect = GameObject.Instantiate(Effect, _owner.transform.position + new Vector3(0,0.2f, 0), Quaternion.identity, _owner.transform);
    }

    public override void RunSkillAttack(Hero aHero, Target aTarget)
    {
     
    }

    public override void StartRound()
    {
        if(!IsActivated)
        {
            return;
        }

        // For example, Cooldown 20 makes the first shield appear 10 seconds into the round.
        _CooldownTimer = Cooldown/2;
    }
}
