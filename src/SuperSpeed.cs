/*
 * Multiplies the owner's RoundSpeed by SpeedBoost for ActiveTimer seconds on a repeating cooldown.
 * StartRound records the round's speed and sets the first cast for half the Cooldown. Update runs
 * both the cooldown and a separate active timer. RunSkillCooldown applies the boost and spawns
 * Effect on the owner, and when the active timer runs out the recorded speed is restored and the
 * effect destroyed.
 */
using UnityEngine;

public class SuperSpeed : Skill 
{
    /// <summary>
    /// A value of -1 means no boost is currently running.
    /// </summary>
    float _activeTimer = -1;
    public float SpeedBoost;
    public float ActiveTimer;
    /// <summary>
    /// Recorded by StartRound while activated; both applying and ending the boost read this value.
    /// </summary>
    float _originalSpeed;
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

        // A recast during an active boost resets this timer to the full ActiveTimer, extending the
        // boost.
        if(_activeTimer!= -1f)
        {
            _activeTimer -= Time.deltaTime;

            if(_activeTimer < 0)
            {
                 // Restores the round's speed, item boost included, when the boost expires.
                 _owner.RoundSpeed =  _originalSpeed;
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

        float boost = ItemManager.instance.GetLowerCooldownBoost(_owner);
        _CooldownTimer = Cooldown * (1 - boost);

        // The boost multiplies the round's speed saved at its start, so repeated casts do not stack.
        // For example, 2 × 1.5 = 3.
        _owner.RoundSpeed = _originalSpeed * SpeedBoost;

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

        _originalSpeed = _owner.RoundSpeed;
        // For example, Cooldown 16 brings the first boost 8 seconds into the round.
        _CooldownTimer = Cooldown/2;
    }
}
