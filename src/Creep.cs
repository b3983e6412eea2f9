/*
 * Drives one enemy unit through a round. Init sets its stats from Balancing, places it on its
 * team's starting waypoint and spawns a health bar. While GameManager.instance.RounndIsLive is
 * true, Update runs damage over time, then stun, then the movement-and-attack routine chosen by
 * CreatureType, then a push away from nearby creeps. An attack starts the Attack01 animation, and
 * HitAnimationEvent deals the melee hit or launches an arrow or fireball at the nearest living
 * hero. OnHit, Stun and StartDOT apply effects from outside; a kill removes the creep from
 * GameManager.instance.AllCreeps, and the body sinks and is destroyed once the round is no longer
 * live.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Creep : Target
{
    /// <summary>
    /// OnHit subtracts damage taken here; at zero or below the creep dies.
    /// </summary>
    public float Health;
    public float MaxHealth;
    public float Damage;
    /// <summary>
    /// Seconds between attacks. Init copies it from AnimationAttackTime, and the attack routines
    /// and HitAnimationEvent load it into hitCooldown.
    /// </summary>
    public float Speed;
    public float Critical;

    /// <summary>
    /// Waypoint taken from Board in Init; OnDestroy marks it unoccupied again.
    /// </summary>
    Waypoint StartWp;

	/// <summary>
	/// Either or both animation systems may be set, and Play, the stun freeze and death drive
	/// whichever is not null. The legacy one must hold Idle, Attack01, Run and Dead states, because
	/// Update indexes them by name.
	/// </summary>
	public Animator AnimController;
	public Animation AnimLegacy;

    public GameObject Arrow;

    public GameObject FireBallPrefab;


    public enum CreepTypeEnum
    {
        WARRIOR,
        ARCHER,
        MAGE,
        GIANT,
        NONE,
        TROLL
    }
    /// <summary>
    /// Picks the routine Update runs: WARRIOR and GIANT use AiWarrior, ARCHER and TROLL use
    /// AiArcher, MAGE uses AiMage, and NONE runs none of them.
    /// </summary>
    public CreepTypeEnum CreatureType;

    /// <summary>
    /// Init reads this for the stats and the health bar, so SetLevel must come before Init.
    /// </summary>
    public int Level = 1;

    FollowChar hpBar;

    public bool isDead = false;

    /// <summary>
    /// Counts down while the creep is in attack range, and an attack starts once it runs out. The
    /// run branches zero it, so the first swing on arrival comes at once.
    /// </summary>
    float hitCooldown = 0f;

    float dotDamage = 0f;
    /// <summary>
    /// Seconds of damage over time left, or -1 when none is running.
    /// </summary>
    float dotActiveTime = -1;

    GameObject dotEffect;

    /// <summary>
    /// Seconds to the next damage tick. StartDOT does not reset it, so a new burn ticks as soon as
    /// this is at or below zero, which for a fresh creep is the first frame.
    /// </summary>
    float dotCounter = 0f;

    public float AnimationAttackTime;
    public bool isAttacking;

    float destroyTimer = 0f;

    GameObject activeStunEffect;

    void Start()
    {
        Play("Idle");
        // Child anchor 0.3 units above the creep; OnHit and Stun find it by this name to place
        // floating text.
        GameObject DamageNumber = new GameObject("DamageNumber");
        DamageNumber.transform.position = this.transform.position + new Vector3(0f, 0.3f, 0f);
        DamageNumber.transform.parent = this.transform;
    }

    void Play(string aState, bool aQueue = false)
    {
        // Skips restarting a state that is already playing, because the AI calls Play with the
        // same state every frame. The name is recorded even when no animation component is set.
        if(currentPlayingState != aState)
        {
			if (this.AnimController != null)
			{
				AnimController.Play(aState);
			}
			if (this.AnimLegacy != null)
			{
				if (aQueue == true)
				{
					// Queued mode only affects legacy animation: the state starts once the current
					// one ends, so HitAnimationEvent can return to Idle after the attack clip
					// finishes.
					AnimLegacy.CrossFadeQueued(aState);
				}
				else
				{
					AnimLegacy.Play(aState);
				}
				
			}
		}
        currentPlayingState = aState;
    }
    string currentPlayingState = "";

    void OnDestroy()
    {
        // The health bar lives under the UI canvas, not under the creep, so it has to be destroyed
        // here.
        if(hpBar != null)
        {
            Destroy(hpBar.gameObject);
        }
        if(StartWp != null)
        {
            StartWp.isOccupied = false;   
        }
    }

    public void Init(int aTeam, Creep aCreep, int aRound)
    {
        Health = Balancing.GetDefaultHealth(aCreep, Level);
        MaxHealth = Health;

		Damage = Balancing.GetDefaultDamage(aCreep, Level);
		// The attack interval equals the attack clip time set on the prefab.
		Speed = AnimationAttackTime;
		Critical = Balancing.GetDefaultCritical(aCreep, Level);

        StartWp = Board.instance.GetStartingPosition(aTeam);
        this.transform.position = StartWp.transform.position;

        this.gameObject.SetActive(true);

        // The bar is parented to Canvas/gameelements and told to follow this creep's GameObject.
        // It is hidden on death and destroyed in OnDestroy.
        GameObject newHpBar = Instantiate(HeroesFactory.instance.HpBarPrefab, GameObject.Find("Canvas").transform.Find("gameelements"));
        hpBar = newHpBar.GetComponent<FollowChar>();
        hpBar.obj = this.gameObject;
        hpBar.SetLevel(Level);
    }

    void Update()
    {
        if (isDead)
        {
            // A corpse stays in place while the round is live. Afterwards it sinks 0.4 units per
            // second and is destroyed after more than 3 seconds, about 1.2 units down.
            if (GameManager.instance.RounndIsLive == false)
            {
                destroyTimer += Time.deltaTime;
                this.transform.position += new Vector3(0, -1 * Time.deltaTime * 0.4f, 0);
                if (destroyTimer > 3)
                {
                    Destroy(this.gameObject);
                }
                if(dotEffect != null)
                {
                    Destroy(dotEffect);
                }
            }
           
            return;
        }

        // Between rounds, living creeps neither act nor tick their effects.
        if (GameManager.instance.RounndIsLive == false)
        {
            return;
        }
       

        // The duration check runs before the tick, so a tick that is due still lands on the frame
        // the time runs out. Ticks deal dotDamage once per second and show a DOT-styled number.
        if(dotActiveTime != -1)
        {
            dotActiveTime -= Time.deltaTime;
            if(dotActiveTime < 0)
            {
                if(dotEffect != null)
                {
                    Destroy(dotEffect);
                }
                dotActiveTime = -1;
            }
            dotCounter -= Time.deltaTime;
            if(dotCounter <= 0)
            {
                OnHit(dotDamage, false, true);
                dotCounter = 1f;
            }
        }


        // While stunned the creep is frozen: animation speeds go to 0 and the method returns
        // before the health bar, the AI and the push. The frame the stun expires still freezes and
        // returns, and speeds go back to 1 on the next frame.
        if (stunTime != -1)
        {
            stunTime -= Time.deltaTime;
            if(stunTime < 0)
            {
                stunTime = -1;
                if(activeStunEffect != null)
                {
                    // On expiry the stun effect's children are swapped by hard-coded child names:
                    // one animated child is shown and two are destroyed.
                    activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystalAnim").gameObject.SetActive(true);
                    Destroy(activeStunEffect.transform.Find("testCrystal (2)").Find("Box001").gameObject);
                    Destroy(activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystal").gameObject);
                }
            }

			if (AnimController != null)
			{
				AnimController.speed = 0;
			}
			if (AnimLegacy != null)
			{
				AnimLegacy["Idle"].speed = 0;
				AnimLegacy["Attack01"].speed = 0;
				AnimLegacy["Run"].speed = 0;
				AnimLegacy["Dead"].speed = 0;
			}


			return;
        }
        else
        {
			if (AnimLegacy != null)
			{
				AnimLegacy["Idle"].speed = 1;
				AnimLegacy["Attack01"].speed = 1;
				AnimLegacy["Run"].speed = 1;
				AnimLegacy["Dead"].speed = 1;
			}

			if (AnimController != null)
			{
				AnimController.speed = 1;
			}
		}

        // The bar follows Health every frame rather than only on hits.
        hpBar.SetHealth(Health, MaxHealth);

        if (CreatureType == CreepTypeEnum.WARRIOR || CreatureType == CreepTypeEnum.GIANT)
        {
            AiWarrior();
        }
        if (CreatureType == CreepTypeEnum.ARCHER || CreatureType == CreepTypeEnum.TROLL)
        {
            AiArcher();
        }
        if (CreatureType == CreepTypeEnum.MAGE)
        {
            AiMage();
        }

        // Any other creep nearer than 0.6 units pushes this one away at 2 units per second, along
        // the away direction turned 45 degrees about the vertical axis. Both creeps of a close
        // pair run this, so both move.
        for (int i = 0; i < GameManager.instance.AllCreeps.Count; i++)
        {
            if (GameManager.instance.AllCreeps[i] != this)
            {
                Vector3 RepellVector = GameManager.instance.AllCreeps[i].transform.position - transform.position;
                if (RepellVector.magnitude < 0.6f)
                {
                    RepellVector = Quaternion.Euler(0, -45f, 0) * RepellVector.normalized ;
                    transform.position += - RepellVector * Time.deltaTime * 2f;
                }
            }
        }
    }

    /// <summary>
    /// Walks toward the nearest living hero at 0.7 units per second until within 0.95 units. Once
    /// hitCooldown drops below zero it starts Attack01; the hit and the new cooldown come from
    /// HitAnimationEvent. With no hero left it idles.
    /// </summary>
    public void AiWarrior()
    {
        Hero MyTarget = GetClosestTarget();
        if (MyTarget != null)
        {
            if (Vector3.Distance(this.transform.position, MyTarget.transform.position) > 0.95f)
            {
                Play("Run");

                Vector3 PathToTarget = (MyTarget.transform.position - this.transform.position).normalized;

                this.transform.position += Time.deltaTime * PathToTarget * 0.7f;

                this.transform.forward = PathToTarget;
                isAttacking = false;
                hitCooldown = 0f;
            }
            else
            {
                hitCooldown -= Time.deltaTime;

                if (hitCooldown < 0)
                {
                    Play("Attack01");
                }
            }
        }
        else
        {
            Play("Idle");
            isAttacking = false;
        }
    }

    /// <summary>
    /// Targets the hero nearest at the moment of impact, which may differ from the one approached.
    /// Melee types reset the cooldown even when no hero is left, while ranged types reset it only
    /// when they fire. The queued Idle brings the creep back to idle after the attack clip.
    /// </summary>
    public void HitAnimationEvent()
    {
        Hero MyTarget = GetClosestTarget();
        if(CreatureType == CreepTypeEnum.WARRIOR || CreatureType == CreepTypeEnum.GIANT)
        {
            // The last hero may have fallen since the swing began: the blow then hits nobody.
            if (MyTarget != null)
            {
                MyTarget.OnHit(Damage, false);
            }
            hitCooldown = Speed;
        }

        if (CreatureType == CreepTypeEnum.ARCHER || CreatureType == CreepTypeEnum.TROLL)
        {
            if (MyTarget != null)
            {
                GameObject myArrow = Instantiate(Arrow, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                Arrow myArrowAfterInit = myArrow.GetComponent<Arrow>();
                myArrowAfterInit.Target = MyTarget.gameObject;
                myArrowAfterInit.Damage = Damage;
                myArrowAfterInit.owner = this.gameObject;

                // Random.Range with ints gives 0 to 99, so values 0 to 30 make a critical: 31
                // shots in 100.
                if(Random.Range(0, 100) <= 30)
                {
                    myArrowAfterInit.isCritical = true;
                }

                hitCooldown = Speed;
            }
        }
        if (CreatureType == CreepTypeEnum.MAGE)
        {
            if (MyTarget != null)
            {
                GameObject myFireBall = Instantiate(FireBallPrefab, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                FireBall myFireBallAfterInit = myFireBall.GetComponent<FireBall>();
                myFireBallAfterInit.Target = MyTarget.gameObject;
                myFireBallAfterInit.Damage = Damage;

                hitCooldown = Speed;
            }
        }
        Play("Idle", true);
    }

    /// <summary>
    /// Same pattern as AiWarrior, with a 2.1 unit range and 1 unit per second. It sets hitCooldown
    /// to Speed when it starts the attack as well as in HitAnimationEvent, and it keeps facing the
    /// target while in range. With no hero it leaves the current animation playing.
    /// </summary>
    public void AiArcher()
    {
        Hero MyTarget = GetClosestTarget();

        if (MyTarget == null)
        {
            return;
        }
     
        if (Vector3.Distance(this.transform.position, MyTarget.transform.position) > 2.1f)
        {
            Play("Run");

            Vector3 PathToTarget = (MyTarget.transform.position - this.transform.position).normalized;

            this.transform.position += Time.deltaTime * PathToTarget * 1f;

            this.transform.forward = PathToTarget;

            hitCooldown = 0f;
        }
        else
        {
            hitCooldown -= Time.deltaTime;

            if (hitCooldown <= 0)
            {
                Play("Attack01");
                hitCooldown = Speed;
            }

            Vector3 PathToTarget = (MyTarget.transform.position - this.transform.position).normalized;

            this.transform.forward = PathToTarget;
        }
    }

    /// <summary>
    /// Works like AiArcher except that the range is 2.5 units.
    /// </summary>
    public void AiMage()
    {
        Hero MyTarget = GetClosestTarget();


        if (MyTarget == null)
        {
            return;
        }

        if (Vector3.Distance(this.transform.position, MyTarget.transform.position) > 2.5f)
        {
            Play("Run");

            Vector3 PathToTarget = (MyTarget.transform.position - this.transform.position).normalized;

            this.transform.position += Time.deltaTime * PathToTarget * 1f;

            this.transform.forward = PathToTarget;

            hitCooldown = 0f;
        }
        else
        {
            hitCooldown -= Time.deltaTime;

            if (hitCooldown <= 0)
            {
                Play("Attack01");
                hitCooldown = Speed;
            }

            Vector3 PathToTarget = (MyTarget.transform.position - this.transform.position).normalized;

            this.transform.forward = PathToTarget;
        }
    }

    /// <summary>
    /// Scans the living heroes one by one. The strict comparison keeps the earlier hero on a tie,
    /// and heroes 9999 units or more away are never chosen. Returns null when no hero is alive or
    /// in reach.
    /// </summary>
    public Hero GetClosestTarget()
    {
        float minDist = 9999f;
        int closestIndex = -1;
        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            if (GameManager.instance.AllHeroes[i].isDead == false)
            {
                float myDist = Vector3.Distance(GameManager.instance.AllHeroes[i].transform.position, this.transform.position);
                if (myDist < minDist)
                {
                    minDist = myDist;
                    closestIndex = i;
                }
            }
        }
        if (closestIndex == -1)
        {
            return null;
        }
        return (GameManager.instance.AllHeroes[closestIndex]);
    }

    public override void OnHit(float aDamage, bool aCritical = false, bool isDOT = false, bool aShouldShowDmgNumber = true, GameObject aOwner = null)
    {
        // Hits on a dead creep are dropped, so burns or projectiles that land after the kill do
        // nothing.
        if(isDead)
        {
            return;
        }

        // Every activated ALL_BoostAttack on any skill of any hero in AllHeroes multiplies the
        // damage, and the boosts compound: two active boosts of 1.5 give 2.25 times.
        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            for (int j = 0; j < GameManager.instance.AllHeroes[i].Skills.Count; j++)
            {
                if (GameManager.instance.AllHeroes[i].Skills[j].GetComponent<ALL_BoostAttack>() != null)
                {
                    ALL_BoostAttack BoostAttack = GameManager.instance.AllHeroes[i].Skills[j].GetComponent<ALL_BoostAttack>();
                    if (BoostAttack.IsActivated == true)
                    {
                        aDamage *= BoostAttack.BoostAttack;
                    }
                }
            }
        }


        // Example: 10 damage with one 1.5 boost and a critical removes 10 × 1.5 × 1.3 = 19.5
        // health, and the number shows 19 after the int cast.
        float critical = 1f;
        if(aCritical)
        {
            critical = 1.3f;
        }

        Health -= aDamage * critical;

        GameObject.Instantiate(GameManager.instance.DamageEffect, this.transform.position + new Vector3(0, 0.3f, 0), Quaternion.identity);

        if (Health <= 0)
        {
            Play("Dead");
            // A creep that dies stunned gets its animation speed back, so its death plays.
            if (AnimLegacy != null)
            {
                AnimLegacy["Dead"].speed = 1;
            }
            if (AnimController != null)
            {
                AnimController.speed = 1;
            }
            isDead = true;
            // Leaving AllCreeps takes the body out of the other creeps' push loop.
            GameManager.instance.AllCreeps.Remove(this);


            // The bar is only hidden here; OnDestroy removes it.
            hpBar.gameObject.SetActive(false);

            if(dotEffect != null)
            {
                Destroy(dotEffect);
            }

            // Breaks the stun effect the same way stun expiry does. Each child is looked up before
            // use, so an effect already broken at expiry is also handled.
            if(activeStunEffect != null)
            {
                if(activeStunEffect.transform.Find("testCrystal (2)") != null)
                {
                    if (activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystalAnim") != null)
                    {
                        activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystalAnim").gameObject.SetActive(true);
                    }
                    if (activeStunEffect.transform.Find("testCrystal (2)").Find("Box001") != null)
                    {
                        Destroy(activeStunEffect.transform.Find("testCrystal (2)").Find("Box001").gameObject);
                    }
                    if (activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystal") != null)
                    {
                        Destroy(activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystal").gameObject);
                    }
                }
                    
            }


		}


        if(aShouldShowDmgNumber)
        {
            Transform numberAnchor = this.transform.Find("DamageNumber");

            // Style priority: Dot over Critical over default.
            string style = "default";
            if (aCritical)
            {
                style = "Critical";
            }
            if (isDOT)
            {
                style = "Dot";
            }

            GameManager.instance.textManagerInstance.Add(((int)(aDamage * critical)).ToString(), numberAnchor, style);
        }
       


    }

    /// <summary>
    /// Seconds of stun left, or -1 when not stunned.
    /// </summary>
    float stunTime = -1f;

    /// <summary>
    /// A new stun replaces the remaining time instead of adding to it, and its effect replaces the
    /// earlier one, which is destroyed. Keeps the effect object so it can be broken when the stun
    /// ends or the creep dies.
    /// </summary>
    public override void Stun(float aTime, GameObject aStunEffect = null)
    {
        stunTime = aTime;
        if (activeStunEffect != null)
        {
            Destroy(activeStunEffect);
        }

        Transform numberAnchor = this.transform.Find("DamageNumber");

        string style = "default";
        GameManager.instance.textManagerInstance.Add("Stunned", numberAnchor, style);
        activeStunEffect = aStunEffect;
    }

    public override void StartDOT(float aDamagePerSecond, float aLifeTime, GameObject Effect2)
    {
        // Each call restarts the duration and replaces the damage rate. The effect is created only
        // when none exists; it is parented to the creep so it follows it, and it is kept across
        // refreshes.
        dotActiveTime = aLifeTime;
        if(dotEffect == null)
        {
            dotEffect = GameObject.Instantiate(Effect2, this.transform.position + new Vector3(0f, 0.3f, 0), Quaternion.identity, this.transform);
        }
       
        dotDamage = aDamagePerSecond;
    }

    /// <summary>
    /// Only stores the level; the stats are computed in Init.
    /// </summary>
    public void SetLevel(int aLevel)
    {
        Level = aLevel;
    }
}
