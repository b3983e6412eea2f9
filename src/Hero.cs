/*
 * Runs one unit of a board battler, driven frame by frame by Update. Outside live rounds the unit
 * walks into a merge partner and is consumed by its LevelUp, or glides back to its start waypoint
 * after RoundReset. During live rounds a per-type AI method moves toward a target and starts the
 * "Attack" animation when hitCooldown runs out. HitAnimationEvent then resolves the blow, either
 * by calling OnHit or by spawning a projectile, and OnHit applies shields, matchups, blocks, crits
 * and death. Init must run before Start, because Start uses the hp bar that Init creates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Hero : Target
{
    /// <summary>
    /// The first four values get sell values and level-up growth. NONE is the default of HeroType
    /// and gets no AI. FIRE_SUMMON and SKELETTON_SUMMON share AiSummon and are destroyed by
    /// RoundReset.
    /// </summary>
    public enum HeroTypeEnum
    {
        WARRIOR_EARTH, ARCHER_WIND, MAGE_FIRE, SUPPORT_LIGHT, NONE, FIRE_SUMMON, SKELETTON_SUMMON
    }

    /// <summary>
    /// Team is compared with 0 and 1. For team 1, GetClosestTarget searches AllHeroes, and team 1
    /// heroes are destroyed by RoundReset. GetTargetWithLowestHealth uses AllHeroes for team 0
    /// instead.
    /// </summary>
    public int Team;
    public Waypoint StartPosition;
    /// <summary>
    /// Base stats come from Balancing and are multiplied by LevelUp. Speed acts as seconds between
    /// attacks, and Critical is a percent chance.
    /// </summary>
    public float Health, Damage, Speed, Critical;

    /// <summary>
    /// These per-round copies are rebuilt by StartRound and RoundReset. Combat and healing change
    /// only RoundHealth. Each chance is a percent tested against Random.Range(0, 100).
    /// </summary>
    public float RoundHealth, RoundDamage, RoundSpeed, RoundCritical;
    public float RoundBlockChance, RoundStunOnAttackChance, RoundDotOnAttackChance, RoundSpellBoost;

    public HeroTypeEnum HeroType = HeroTypeEnum.NONE;
    /// <summary>
    /// stunTime and dotActiveTime use -1 to mean inactive. Update counts them down and sets them
    /// back to -1 once they drop below zero.
    /// </summary>
    private float stunTime = -1f;
    private float dotActiveTime = -1f;
    private float dotDamage;
    private GameObject dotEffect;
    /// <summary>
    /// Seconds until the next DOT tick. StartDOT leaves it as it is, so the first tick comes as
    /// soon as it reaches zero, which is at once for a fresh hero.
    /// </summary>
    private float dotCounter;
    /// <summary>
    /// Makes every hit that reaches the final block test show "Blocked", DOT ticks included, since
    /// they also go through OnHit.
    /// </summary>
    public bool IsImortal;

    public int Level = 1;
    public List<Skill> Skills = new List<Skill>();


    /// <summary>
    /// While set and no round is live, Update walks this hero into the target, and the target
    /// levels up.
    /// </summary>
    public Hero MergeTarget;

    public GameObject Arrow;
    public GameObject FireBallPrefab;
    public GameObject HealthPrefab;

    public GameObject SelectedItemEffect;
    public GameObject BigParticle;

    /// <summary>
    /// Created in Init and then used by Start, Update, LevelUp and RoundReset.
    /// </summary>
    FollowChar hpBar;
    /// <summary>
    /// Seconds until the next attack animation. The AI methods zero it while running, so an attack
    /// starts on the first frame in range, and each attack resets it to RoundSpeed.
    /// </summary>
    float hitCooldown;
    public bool isDead;

    public int SellValue;

    /// <summary>
    /// NetworkID is taken from the shared static counter in Start, so IDs follow the order in which
    /// heroes start. The counter only goes up in this class. Network calls use the ID to name this
    /// hero.
    /// </summary>
    public int NetworkID = 1;
    public static int NetworkIdCount = 1;

    /// <summary>
    /// Seconds left before the snap back to StartPosition. RoundReset sets it to 1, and -1 means no
    /// reset is pending.
    /// </summary>
    float _resetPosition = -1;
    /// <summary>
    /// While above zero, OnHit blocks every hit through the shield skill. Update counts it down
    /// only on live, unstunned frames.
    /// </summary>
    float _blockTimer = -1;

    public Animation anim;

    /// <summary>
    /// Seconds of live, unstunned play since StartRound. The support stops healing after 45.
    /// </summary>
    float LifeTime;

    public bool isHoldingHero;

    /// <summary>
    /// Plays Idle on whichever animation sources exist. It needs hpBar to exist already, so Init
    /// has to run first.
    /// </summary>
    void Start()
    {
        if (gameObject.GetComponent<Animation>() != null)
        {
            PlayAnimation("Idle");
        }
        if (anim != null)
        {
            PlayAnimation("Idle");
        }
        hpBar.SetLevel(Level);

        NetworkID = NetworkIdCount;
        NetworkIdCount += 1;
    }

    /// <summary>
    /// Releases everything this hero owns: the hp bar, its waypoint slot, its entry in AllHeroes
    /// and the skill clones made by Init. StartPosition is dereferenced without a check, so it
    /// relies on Init or RoundReset having set it.
    /// </summary>
    void OnDestroy()
    {
        if (hpBar != null)
        {
            Destroy(hpBar.gameObject);
        }
        StartPosition.isOccupied = false;

        if (GameManager.instance != null)
        {
            GameManager.instance.AllHeroes.Remove(this);
        }

        for (int i = 0; i < Skills.Count; i++)
        {
            if (Skills[i] != null )
            {
                Destroy(Skills[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Plays the clip on the Animation component, on the anim field, or on both when both exist. On
    /// the master client the clip name is also sent with NetworkID so other clients can mirror it.
    /// </summary>
    public void PlayAnimation(string aAnimationName)
    {
        if (gameObject.GetComponent<Animation>() != null)
        {
            gameObject.GetComponent<Animation>().Play(aAnimationName);
        }
        if (anim != null)
        {
            anim.Play(aAnimationName);
        }

        if (PhotonNetwork.isMasterClient)
        {
            NetworkConnection.instance.PlayAnimation(NetworkID, aAnimationName);
        }
    }

    /// <summary>
    /// Sets base stats from Balancing for aHero, but SellValue below is chosen from the HeroType
    /// field already on the object, not from aHero. Summons and NONE keep whatever SellValue they
    /// had.
    /// </summary>
    public void Init(int aTeam, HeroTypeEnum aHero)
    {
        Health = Balancing.GetDefaultHealth(aHero);
        Damage = Balancing.GetDefaultDamage(aHero);
        Speed = Balancing.GetDefaultSpeed(aHero);
        Critical = Balancing.GetDefaultCritical(aHero);

        // Takes the team's starting waypoint from Board and places the hero on it before showing
        // it.
        StartPosition = Board.instance.GetStartingPosition(aTeam);
        transform.position = StartPosition.transform.position;
        this.gameObject.SetActive(true);

        // The hp bar is parented under Canvas/gameelements and told to follow this hero's object.
        var newHpBar = GameObject.Instantiate(HeroesFactory.instance.HpBarPrefab, GameObject.Find("Canvas").transform.Find("gameelements"));
        hpBar = newHpBar.GetComponent<FollowChar>();
        hpBar.obj = gameObject;


        // Until StartRound runs, RoundHealth is the base Health, without the item boost.
        RoundHealth = Health;

        // Skills starts out holding prefabs. Each entry is swapped for an active clone under the
        // hero's parent, and OnDestroy later destroys those clones.
        for (int i = 0; i < Skills.Count; i++)
        {
            Skills[i] = Instantiate(Skills[i], transform.parent).GetComponent<Skill>();
            Skills[i].gameObject.SetActive(true);
        }

        Team = aTeam;

        // Starting sell values: 1 for archers and warriors, 2 for supports and mages. LevelUp
        // raises them.
        if (HeroType == HeroTypeEnum.ARCHER_WIND)
        {
            SellValue = 1;
        }
        if (HeroType == HeroTypeEnum.WARRIOR_EARTH)
        {
            SellValue = 1;
        }
        if (HeroType == HeroTypeEnum.SUPPORT_LIGHT)
        {
            SellValue = 2;
        }
        if (HeroType == HeroTypeEnum.MAGE_FIRE)
        {
            SellValue = 2;
        }
    }

    /// <summary>
    /// Steps run in order of priority: reset glide, merge walk, death sinking, then live-round
    /// combat. Each branch returns early, which also stops the timers at the end of the method.
    /// </summary>
    void Update()
    {
        // With _resetPosition set to 1, the hero waits one second. It then plays a merge effect at
        // both its old and new positions and snaps back. Every frame in between returns here, so
        // no merge or combat runs.
        if (_resetPosition != -1)
        {
            _resetPosition -= Time.deltaTime;
            if (_resetPosition < 0)
            {
                PlayAnimation("Idle");
                Instantiate(HeroesFactory.instance.Merge, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                transform.position = StartPosition.transform.position;
                Instantiate(HeroesFactory.instance.Merge, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                _resetPosition = -1;
            }
            return;
        }
        // merge process
        if (!GameManager.instance.RounndIsLive && MergeTarget != null)
        {
            if (Vector3.Distance(transform.position, MergeTarget.transform.position) > 0.95f)
            {
                // run
                PlayAnimation("Run");

                Vector3 dir = (MergeTarget.transform.position - transform.position).normalized;
                transform.position += Time.deltaTime * dir * 1f;
                transform.forward = dir;
            }
            else
            {
                // destroy
                MergeTarget.LevelUp();

                GameManager.instance.AllHeroes.Remove(this);
                Destroy(gameObject);
                GameManager.instance.CheckIfShouldMergeHeroes();
                DeckManager.instance.SetupCards();
                return;
            }
        }

        // Only team 1 heroes sink, at 0.4 units per second, and are destroyed after 3 seconds.
        // That happens only in tutorial rounds, on the master client, or against the AI. Other
        // dead heroes stay where they fell, and no dead hero runs combat.
        if (isDead)
        {
            if (Team == 1)
            {
                if (GameManager.instance.IsTutorialRound || PhotonNetwork.isMasterClient || GameManager.instance.isFightingAi)
                {
                    destroyTimer += Time.deltaTime;
                    transform.position += new Vector3(0, -1 * Time.deltaTime * 0.4f, 0);
                    if (destroyTimer > 3)
                    {
                        Destroy(gameObject);
                    }
                    if(dotEffect != null)
                    {
                        Destroy(dotEffect);
                    }
                }
            }

            return;
        }
        // Outside live rounds, DOT, stun, AI and the timers below all stay paused.
        if (!GameManager.instance.RounndIsLive)
        {
            return;
        }

        

        if (dotActiveTime != -1)
        {
            dotActiveTime -= Time.deltaTime;
            if (dotActiveTime < 0)
            {
                if (dotEffect != null)
                {
                    Destroy(dotEffect);
                }
                dotActiveTime = -1;
            }

            // Each tick deals dotDamage through OnHit with no owner, so shields and blocks apply
            // but no matchup factor does. Ticks are spaced one second apart.
            dotCounter -= Time.deltaTime;
            if (dotCounter <= 0)
            {
                OnHit(dotDamage, false, true);
                dotCounter = 1f;
            }
        }

        // Refreshes the bar every live frame against the same maximum that GetMaxHealth returns.
        float healthBoost = ItemManager.instance.GetHealthBoost(this);
        hpBar.SetHealth(RoundHealth, Health + healthBoost);

        // A stunned hero crossfades to Idle and returns, even on the frame the stun expires. That
        // skips the AI, and _blockTimer, timeSinceLast and LifeTime do not advance.
        if (stunTime != -1)
        {
            stunTime -= Time.deltaTime;
            if (stunTime < 0)
            {
                stunTime = -1;
                if (activeStunEffect != null)
                {
                    // Breaks the crystal visual by turning on its animated child and destroying
                    // the two static pieces if they are present. OnHit repeats the same steps when
                    // a stunned hero dies.
                    activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystalAnim").gameObject.SetActive(true);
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

            gameObject.GetComponent<Animation>().CrossFade("Idle");
            return;
        }
        else
        {
            // The AI runs only while any creep or enemy hero is listed. Type NONE matches no
            // branch and does nothing.
            if (GameManager.instance.AllCreeps.Count > 0 || GameManager.instance.AllEnemieHeroes.Count > 0)
            {
                if (HeroType == HeroTypeEnum.WARRIOR_EARTH)
                {
                    AiWarrior();
                }
                else if (HeroType == HeroTypeEnum.ARCHER_WIND)
                {
                    AiArcher();
                }
                else if (HeroType == HeroTypeEnum.MAGE_FIRE)
                {
                    AiMage();
                }
                else if (HeroType == HeroTypeEnum.SUPPORT_LIGHT)
                {
                    AiSupport();
                }
                else if (HeroType == HeroTypeEnum.FIRE_SUMMON || HeroType == HeroTypeEnum.SKELETTON_SUMMON)
                {
                    AiSummon();
                }
            }
            else
            {
                if (anim != null)
                {
                    PlayAnimation("Idle");
                }
                else
                {
                    PlayAnimation("Idle");
                }
            }
        }

        // These timers advance only on frames that get this far: live round, alive and not
        // stunned.
        _blockTimer -= Time.deltaTime;
        timeSinceLast += Time.deltaTime;
        LifeTime += Time.deltaTime;
    }

    public float GetMaxHealth()
    {
        float healthBoost = ItemManager.instance.GetHealthBoost(this);

        return Health + healthBoost;
    }

    /// <summary>
    /// Resolves one attack against the closest target. Item attack modifiers and life gain are read
    /// at the moment of the blow. When no enemy target exists it returns, even for the support,
    /// whose heal target is an ally.
    /// </summary>
    public void HitAnimationEvent()
    {
        float attackModifier = ItemManager.instance.GetAttackDamageModifier(this);
        float lifeGain = ItemManager.instance.GetAttackLifeGain(this);

        Target target = GetClosestTarget();

        if (target == null)
        {
            return;
        }

        // Worked lifesteal example: RoundDamage 10, modifier 1.2 and lifeGain 0.1 give a 12 damage
        // hit before crit and matchup, and a heal of 1.2. The heal ignores crit and matchup. The
        // DOT proc uses the shared FireDamageAttack effect at 2 damage per second for 5 seconds,
        // and a stun proc lasts 1.5 seconds.
        if (HeroType == HeroTypeEnum.WARRIOR_EARTH)
        {
            bool isCritical = false;
            bool isDot = false;
            // Range(0, 100) gives 0..99 and the check is <, so RoundCritical 0 never crits and 100
            // or more always crits. Warriors, archers and mages all use this same test.
            if (UnityEngine.Random.Range(0, 100) < RoundCritical)
            {
                isCritical = true;
            }
            if (Random.Range(0, 100) < RoundDotOnAttackChance)
            {
                FireDamageAttack fireDamageAttack = GameObject.Find("Skills").transform.Find("FireDamageAttack").GetComponent<FireDamageAttack>();
                target.StartDOT(2, 5, fireDamageAttack.Effect3);
            }

            target.OnHit(RoundDamage * attackModifier, isCritical, isDot, true, gameObject);
            Heal(RoundDamage * attackModifier * lifeGain);

            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].RunSkillAttack(this, target);
            }

            gameObject.GetComponent<Animation>().CrossFade("Idle");

            hitCooldown = RoundSpeed;

            if (Random.Range(0, 100) < RoundStunOnAttackChance)
            {
                GameObject stunEffect = Instantiate(GameManager.instance.StunnedEffect, target.transform.position, Quaternion.identity);
                target.Stun(1.5f, stunEffect);
            }
        }


        // The arrow carries the damage and the crit flag to the target. On the master client
        // outside creep rounds, the target is read as a Hero so its NetworkID can go out with
        // projectile type 1.
        if (HeroType == HeroTypeEnum.ARCHER_WIND)
        {
            if (target != null)
            {
                GameObject newArrow = Instantiate(Arrow, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                newArrow.GetComponent<Arrow>().Target = target.gameObject;
                newArrow.GetComponent<Arrow>().Damage = RoundDamage * attackModifier;
                newArrow.GetComponent<Arrow>().owner = gameObject;

                if (UnityEngine.Random.Range(0, 100) < RoundCritical)
                {
                    newArrow.GetComponent<Arrow>().isCritical = true;
                }

                hitCooldown = RoundSpeed;

                for (int i = 0; i < Skills.Count; i++)
                {
                    Skills[i].RunSkillAttack(this, target);
                }

                if (PhotonNetwork.isMasterClient)
                {
                    if (!GameManager.instance.GetIsCreepRound())
                    {
                        NetworkConnection.instance.SendProjectile(NetworkID, target.GetComponent<Hero>().NetworkID, 1);
                    }
                }
            }

            gameObject.GetComponent<Animation>().CrossFade("Idle");
        }

        // Same flow as the archer, with a fireball and projectile type 2.
        if (HeroType == HeroTypeEnum.MAGE_FIRE)
        {
            GameObject newFireBall = Instantiate(FireBallPrefab, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            newFireBall.GetComponent<FireBall>().Target = target.gameObject;
            newFireBall.GetComponent<FireBall>().Damage = RoundDamage * attackModifier;
            newFireBall.GetComponent<FireBall>().owner = gameObject;
            hitCooldown = RoundSpeed;

            if (UnityEngine.Random.Range(0, 100) < RoundCritical)
            {
                newFireBall.GetComponent<FireBall>().isCritical = true;
            }

            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].RunSkillAttack(this, target);
            }

            gameObject.GetComponent<Animation>().CrossFade("Idle");

            if (PhotonNetwork.isMasterClient)
            {
                if (!GameManager.instance.GetIsCreepRound())
                {
                    NetworkConnection.instance.SendProjectile(NetworkID, target.GetComponent<Hero>().NetworkID, 2);
                }
            }
        }

        if (HeroType == HeroTypeEnum.FIRE_SUMMON || HeroType == HeroTypeEnum.SKELETTON_SUMMON)
        {
            // Summons' blows pass no owner, so no matchup factor applies to them.
            target.OnHit(RoundDamage * attackModifier, false, false, true);
            Heal(RoundDamage * attackModifier * lifeGain);

            hitCooldown = RoundSpeed;

            for (int i = 0; i < Skills.Count; i++)
            {
                Skills[i].RunSkillAttack(this, target);
            }
        }


        // Heals the ally picked by GetTargetWithLowestHealth, but only in the first 45 seconds of
        // LifeTime. The projectile carries RoundDamage times the modifier as its amount. Skills
        // get a null target here, and projectile type 3 is sent.
        if (HeroType == HeroTypeEnum.SUPPORT_LIGHT)
        {
            if (LifeTime > 45f)
            {
                return;
            }
            Hero lowestTarget = GetTargetWithLowestHealth();
            if (lowestTarget != null)
            {
                GameObject newProjectile = Instantiate(HealthPrefab, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
                newProjectile.GetComponent<HealthPorjectile>().Target = lowestTarget.gameObject;
                newProjectile.GetComponent<HealthPorjectile>().Damage = RoundDamage * attackModifier;
                newProjectile.GetComponent<HealthPorjectile>().Owner = this;

                hitCooldown = RoundSpeed;

                for (int i = 0; i < Skills.Count; i++)
                {
                    Skills[i].RunSkillAttack(this, null);
                }

                if (PhotonNetwork.isMasterClient)
                {
                    if (!GameManager.instance.GetIsCreepRound())
                    {
                        NetworkConnection.instance.SendProjectile(NetworkID, lowestTarget.GetComponent<Hero>().NetworkID, 3);
                    }
                }
            }

            gameObject.GetComponent<Animation>().CrossFade("Idle");
        }
    }

    /// <summary>
    /// Moves toward the closest target at 1 unit per second until within 0.95 units. In range, it
    /// counts hitCooldown down and calls PlayAnimation("Attack") each frame from then until
    /// HitAnimationEvent raises the cooldown again. The separation step below runs only on frames
    /// where the hero moved.
    /// </summary>
    public void AiWarrior()
    {
        Target target = GetClosestTarget();

        if (target == null)
        {
            return;
        }

        if (Vector3.Distance(transform.position, target.transform.position) > 0.95f)
        {
            PlayAnimation("Run");

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.position += Time.deltaTime * dir * 1f;
            transform.forward = dir;

            hitCooldown = 0;
        }
        else
        {
            hitCooldown -= Time.deltaTime;
            if (hitCooldown <= 0f)
            {
                PlayAnimation("Attack");
            }

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.forward = dir;
            return;
        }

        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            if (GameManager.instance.AllHeroes[i] != this)
            {
                var difference = GameManager.instance.AllHeroes[i].transform.position - transform.position;
                if (difference.magnitude < 0.4f)
                {
                    // The push direction is turned 45 degrees so overlapping heroes slide past
                    // each other. Example: a hero 0.3 units ahead on +z gives (0,0,1), rotated to
                    // (-0.707,0,0.707), so this hero moves along (0.707,0,-0.707) at 2 units per
                    // second. Only AllHeroes is checked here.
                    difference = Quaternion.Euler(0f, -45f, 0f) * difference.normalized;
                    transform.position += -difference * Time.deltaTime * 2;
                }
            }
        }
    }

    /// <summary>
    /// Same movement and attack range as AiWarrior: 0.95 units.
    /// </summary>
    public void AiSummon()
    {
        Target target = GetClosestTarget();

        if (target == null)
        {
            return;
        }

        if (Vector3.Distance(transform.position, target.transform.position) > 0.95f)
        {
            PlayAnimation("Run");

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.position += Time.deltaTime * dir * 1f;
            transform.forward = dir;

            hitCooldown = 0;
        }
        else
        {
            hitCooldown -= Time.deltaTime;
            if (hitCooldown <= 0f)
            {
                PlayAnimation("Attack");
            }

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.forward = dir;
            return;
        }

        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            if (GameManager.instance.AllHeroes[i] != this)
            {
                var difference = GameManager.instance.AllHeroes[i].transform.position - transform.position;

                if (difference.magnitude < 0.4f)
                {
                    difference = Quaternion.Euler(0f, -45f, 0f) * difference.normalized;
                    transform.position += -difference * Time.deltaTime * 2;
                }
            }
        }
    }

    /// <summary>
    /// Same as AiWarrior, but it stops at 2.1 units, so it shoots from range.
    /// </summary>
    public void AiArcher()
    {
        Target target = GetClosestTarget();
        if (target == null)
        {
            return;
        }
        if (Vector3.Distance(transform.position, target.transform.position) > 2.1f)
        {
            PlayAnimation("Run");

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.position += Time.deltaTime * dir * 1f;
            transform.forward = dir;
            hitCooldown = 0;
        }
        else
        {
            hitCooldown -= Time.deltaTime;
            if (hitCooldown <= 0f)
            {
                PlayAnimation("Attack");
            }
            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.forward = dir;
            return;
        }

        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            if (GameManager.instance.AllHeroes[i] != this)
            {
                var difference = GameManager.instance.AllHeroes[i].transform.position - transform.position;

                if (difference.magnitude < 0.4f)
                {
                    difference = Quaternion.Euler(0f, -45f, 0f) * difference.normalized;
                    transform.position += -difference * Time.deltaTime * 2;
                }
            }
        }
    }

    /// <summary>
    /// Same as AiArcher, but with a 2.4 unit range.
    /// </summary>
    public void AiMage()
    {
        Target target = GetClosestTarget();
        if (target == null)
        {
            return;
        }

        if (Vector3.Distance(transform.position, target.transform.position) > 2.4f)
        {
            PlayAnimation("Run");

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.position += Time.deltaTime * dir * 1f;
            transform.forward = dir;
            hitCooldown = 0;
        }
        else
        {
            hitCooldown -= Time.deltaTime;
            if (hitCooldown <= 0f)
            {
                PlayAnimation("Attack");
            }

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.forward = dir;
            return;
        }

        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            if (GameManager.instance.AllHeroes[i] != this)
            {
                var difference = GameManager.instance.AllHeroes[i].transform.position - transform.position;

                if (difference.magnitude < 0.4f)
                {
                    difference = Quaternion.Euler(0f, -45f, 0f) * difference.normalized;
                    transform.position += -difference * Time.deltaTime * 2;
                }
            }
        }
    }

    /// <summary>
    /// The support walks toward the ally returned by GetTargetWithLowestHealth, not toward an
    /// enemy. When that returns null, it stands still.
    /// </summary>
    public void AiSupport()
    {
        Hero target = GetTargetWithLowestHealth();
        if (target == null)
        {
            return;
        }
        
        // The support stops within 1.9 units of the ally and starts its heal animation there on
        // the same cooldown rules.
        if (Vector3.Distance(transform.position, target.transform.position) > 1.9f)
        {
            PlayAnimation("Run");

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.position += Time.deltaTime * dir * 1f;
            transform.forward = dir;
            hitCooldown = 0;
        }
        else
        {
            hitCooldown -= Time.deltaTime;
            if (hitCooldown <= 0f)
            {
                PlayAnimation("Attack");
            }

            Vector3 dir = (target.transform.position - transform.position).normalized;
            transform.forward = dir;
            return;
        }
        
        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            if (GameManager.instance.AllHeroes[i] != this)
            {
                var difference = GameManager.instance.AllHeroes[i].transform.position - transform.position;

                if (difference.magnitude < 0.4f)
                {
                    difference = Quaternion.Euler(0f, -45f, 0f) * difference.normalized;
                    transform.position += -difference * Time.deltaTime * 2;
                }
            }
        }
    }

    /// <summary>
    /// Any living creep wins over every hero, whatever the distance. Heroes are searched only when
    /// no creep is alive. Ties keep the earlier list entry because the test is strict. Anything
    /// 9999 or more units away is never picked.
    /// </summary>
    public Target GetClosestTarget()
    {
        float closestDis = 9999;
        int closestIndex = -1;

        for (int i = 0; i < GameManager.instance.AllCreeps.Count; i++)
        {
            if (!GameManager.instance.AllCreeps[i].isDead)
            {
                float dis = Vector3.Distance(GameManager.instance.AllCreeps[i].transform.position, transform.position);
                if (dis < closestDis)
                {
                    closestDis = dis;
                    closestIndex = i;
                }
            }
        }

        if (closestIndex == -1)
        {
            float closestDisHero = 9999;
            int closestIndexHero = -1;
            List<Hero> targets;
            if (Team == 1)
            {
                targets = GameManager.instance.AllHeroes;
            }
            else
            {
                targets = GameManager.instance.AllEnemieHeroes;
            }
            for (int i = 0; i < targets.Count; i++)
            {
                if (!targets[i].isDead)
                {
                    float dis = Vector3.Distance(targets[i].transform.position, transform.position);
                    if (dis < closestDisHero)
                    {
                        closestDisHero = dis;
                        closestIndexHero = i;
                    }
                }
            }

            if (closestIndexHero == -1)
            {
                //just return null... no more heros alive
                return null;
            }

            return targets[closestIndexHero];
        }

        return GameManager.instance.AllCreeps[closestIndex];
    }

    /// <summary>
    /// Returns null when exactly one hero in the list is alive. When this hero's own RoundHealth is
    /// below 7, it returns itself before looking at anyone else.
    /// </summary>
    public Hero GetTargetWithLowestHealth()
    {
        List<Hero> heros = new List<Hero>();
        if (Team == 0)
        {
            heros = GameManager.instance.AllHeroes;
        }
        else
        {
            heros = GameManager.instance.AllEnemieHeroes;
        }

        int heroAlive = 0;
        for (int i = 0; i < heros.Count; i++)
        {
            if (!heros[i].isDead)
            {
                heroAlive++;
            }
        }

        if (heroAlive == 1)
        {
            return null;
        }

        if (RoundHealth < 7)
        {
            return this;
        }

        // Missing health is compared as truncated whole numbers. Example: Health 100 and
        // RoundHealth 80.6 count as 20 missing. A hero above base Health through an item boost has
        // negative missing health and is never picked. It returns null when nobody is missing a
        // whole point.
        int missingHealth;
        int mostMissingHealth = 0;
        int lowestIndex = -1;
        for (int i = 0; i < heros.Count; i++)
        {
            if (!heros[i].isDead && (int)heros[i].RoundHealth != (int)heros[i].Health)
            {
               missingHealth = (int)heros[i].Health - (int)heros[i].RoundHealth;

                if (missingHealth > mostMissingHealth)
                {
                    mostMissingHealth = missingHealth;
                    lowestIndex = i;
                }
            }
        }

        if (lowestIndex == -1)
        {
            return null;
        }

        return heros[lowestIndex];

    }

    /// <summary>
    /// Round stats are rebuilt from base stats plus item boosts.
    /// </summary>
    public void StartRound()
    {
        float healthBoost = ItemManager.instance.GetHealthBoost(this);
        float criticalBoost = ItemManager.instance.GetCritBoost(this);
        float blockChanceBoost = ItemManager.instance.GetBlockChanceBoost(this);
        float stunOnAttackBoost = ItemManager.instance.GetStunOnAttackBoost(this);
        float dotOnAttackBoost = ItemManager.instance.GetDotOnAttackBoost(this);
        float spellBoost = ItemManager.instance.GetSpellBoost(this);
        float attackSpeedBoost = ItemManager.instance.GetAttackSpeedBoost(this);

        // Restarts the 45 second healing window of the support.
        LifeTime = 0;
        RoundHealth = Health + healthBoost;
        RoundDamage = Damage;
        // Example: Speed 1.5 with an attack speed boost of 0.5 gives 1.0 second between attacks.
        // RoundDamage takes no item boost here, because damage items apply through attackModifier
        // at hit time.
        RoundSpeed = Speed / (1 + attackSpeedBoost);
        RoundCritical = Critical + criticalBoost;
        RoundBlockChance = blockChanceBoost;
        RoundStunOnAttackChance = stunOnAttackBoost;
        RoundDotOnAttackChance = dotOnAttackBoost;
        RoundSpellBoost = spellBoost;

        // Skill i is activated when Level exceeds i+1, and only indexes 0 to 2 qualify. Level 1
        // activates none, level 2 activates Skills[0], level 3 activates Skills[0] and Skills[1],
        // and index 2 needs level 4.
        for (int i = 0; i < Skills.Count; i++)
        {
            if (Level > (i+1) && i <= 2)
            {
                Skills[i]._owner = this;
                Skills[i].IsActivated = true;
                Skills[i].StartRound();
            }
        }

        isDead = false;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the rest of this method still runs for team
    /// 1 heroes. They are even re-added to AllHeroes, and their OnDestroy takes them out again.
    /// </summary>
    public void RoundReset()
    {
        if(Team == 1)
        {
            if(gameObject != null)
            {
                Destroy(gameObject);
            }
        }

        if(StartPosition == null)
        {
            StartPosition = Board.instance.GetStartingPosition(Team);
        }

        // Starts the one-second countdown that Update uses to glide the hero back to
        // StartPosition.
        _resetPosition = 1;

        // Rebuilds round stats the same way StartRound does, but leaves LifeTime and skill
        // activation alone.
        isDead = false;
        float healthBoost = ItemManager.instance.GetHealthBoost(this);
        float criticalBoost = ItemManager.instance.GetCritBoost(this);
        float blockChanceBoost = ItemManager.instance.GetBlockChanceBoost(this);
        float stunOnAttackBoost = ItemManager.instance.GetStunOnAttackBoost(this);
        float dotOnAttackBoost = ItemManager.instance.GetDotOnAttackBoost(this);
        float spellBoost = ItemManager.instance.GetSpellBoost(this);
        float attackSpeedBoost = ItemManager.instance.GetAttackSpeedBoost(this);
        RoundHealth = Health + healthBoost;
        RoundDamage = Damage;
        RoundSpeed = Speed / (1 + attackSpeedBoost);
        RoundCritical = Critical + criticalBoost;
        RoundBlockChance = blockChanceBoost;
        RoundStunOnAttackChance = stunOnAttackBoost;
        RoundDotOnAttackChance = dotOnAttackBoost;
        RoundSpellBoost = spellBoost;

        if (HeroType == HeroTypeEnum.FIRE_SUMMON || HeroType == HeroTypeEnum.SKELETTON_SUMMON)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            // Puts back heroes that a death took out of AllHeroes.
            if (!GameManager.instance.AllHeroes.Contains(this))
            {
                GameManager.instance.AllHeroes.Add(this);
            }
        }
        

        // The bar is shown full at base Health, while RoundHealth already includes the item boost.
        hpBar.SetHealth(Health, Health);
    }

    float destroyTimer;

    /// <summary>
    /// Seconds since damage last got through OnHit. OnHit zeroes it and Update raises it, and the
    /// shield skill reads it.
    /// </summary>
    float timeSinceLast;

    /// <summary>
    /// Hits counted by the shield skill, used to spot bursts of attacks.
    /// </summary>
    int AttackLastSecond;

    /// <summary>
    /// Checks run in order: dead, shield skill, matchup dodge, block chance or immortality, then
    /// damage. Final damage is aDamage, times 1.3 on a crit, times matchupFactor. Example: a
    /// critical arrow of 10 into a mage takes 10 × 1.3 × 0.7 = 9.1 health and shows 9.
    /// </summary>
    public override void OnHit(float aDamage, bool aCritical = false, bool isDOT = false, bool aShouldShowDmgNumber = true, GameObject aOwner = null)
    {
        if (isDead)
        {
            return;
        }

        // Trace for an active shield: after more than a second without damage, the first hit
        // resets the count to 0 and lands. A second quick hit lands with the count at 1. A third
        // within the second makes the count 2 and is absorbed silently, which starts a one-second
        // _blockTimer. During that time every hit shows "Blocked".
        for (int i = 0; i < Skills.Count; i++)
        {
            if (Skills[i].GetComponent<Sheild_MaxAttackers>() != null)
            {
                var shield = Skills[i].GetComponent<Sheild_MaxAttackers>();
                if (shield.IsActivated)
                {
                    if (UnityEngine.Random.Range(0, 100) < shield.BlockChance || _blockTimer > 0)
                    {
                        var numberAnchor = transform.Find("DamageNumber");
                        string style = "default";
                        GameManager.instance.textManagerInstance.Add("Blocked", numberAnchor, style);
                        return;
                    }

                    AttackLastSecond += 1;

                    if (timeSinceLast > 1)
                    {
                        AttackLastSecond = 0;
                    }

                    if (AttackLastSecond > 1)
                    {
                        _blockTimer = 1;
                        AttackLastSecond = 0;
                        return;
                    }
                }
            }
        }



        // The factor depends only on the pair of defender type and attacker type, and only when
        // the owner is a Hero. Hits with no owner, such as DOT ticks and summon blows, keep factor
        // 1.
        float matchupFactor = 1;
        if (aOwner != null)
        {
            if (aOwner.GetComponent<Hero>() != null)
            {
                if (HeroType == HeroTypeEnum.WARRIOR_EARTH && aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.ARCHER_WIND)
                {
                    // Warriors dodge archer hits outright with a 50 percent chance, or 75 percent
                    // from level 2.
                    int defenseChance = 50;
                    if (Level >= 2)
                    {
                        defenseChance = 75;
                    }
                    if (UnityEngine.Random.Range(0, 100) < defenseChance)
                    {
                        var numberAnchor = transform.Find("DamageNumber");
                        string style = "default";
                        GameManager.instance.textManagerInstance.Add("Blocked", numberAnchor, style);
                        return;
                    }
                }

                if (HeroType == HeroTypeEnum.WARRIOR_EARTH && aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.MAGE_FIRE)
                {
                    matchupFactor = 1.7f;
                }
                
                if (HeroType == HeroTypeEnum.MAGE_FIRE)
                {
                    if (aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.WARRIOR_EARTH)
                    {
                        matchupFactor = 0.51f;
                    }
                    if (aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.ARCHER_WIND)
                    {
                        matchupFactor = 0.7f;
                    }
                }

                if (HeroType == HeroTypeEnum.ARCHER_WIND)
                {
                    if (aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.MAGE_FIRE)
                    {
                        matchupFactor = 0.35f;
                    }
                    if (aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.WARRIOR_EARTH)
                    {
                        matchupFactor = 0.7f;
                    }
                    if (aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.ARCHER_WIND)
                    {
                        matchupFactor = 0.3f;
                    }
                }

                if (HeroType == HeroTypeEnum.SUPPORT_LIGHT && aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.ARCHER_WIND)
                {
                    matchupFactor = 0.15f;
                }
                
                if (HeroType == HeroTypeEnum.FIRE_SUMMON && aOwner.GetComponent<Hero>().HeroType == HeroTypeEnum.ARCHER_WIND)
                {
                    matchupFactor = 1.75f;
                }
            }
        }

        // Runs after the matchup checks, so a dodged archer hit never reaches this roll.
        if (UnityEngine.Random.Range(0, 100) < RoundBlockChance || IsImortal)
        {
            var numberAnchor = transform.Find("DamageNumber");
            string style = "default";
            GameManager.instance.textManagerInstance.Add("Blocked", numberAnchor, style);
            return;
        }

        float critModifier = 1f;
        if (aCritical)
        {
            critModifier = 1.3f;
        }
        timeSinceLast = 0;
        RoundHealth -= aDamage * critModifier * matchupFactor;

        // The hit effect plays for every hit that gets past the blocks, DOT ticks included.
        Instantiate(GameManager.instance.DamageEffect, transform.position + new Vector3(0, 0.3f, 0), Quaternion.identity);


        // Death removes the hero from both team lists. Only team 0 deaths are recorded in
        // DiedThisRound. If a stun is active, its crystal visual is broken open the same way as
        // when the stun expires, and stunTime is cleared.
        if (RoundHealth <= 0)
        {
            if (gameObject.GetComponent<Animation>() != null)
            {
                PlayAnimation("Death");
            }
            if (anim != null)
            {
                PlayAnimation("Death");
            }
            // Once set, later OnHit calls return at once, and Update runs only its death branch.
            isDead = true;
            GameManager.instance.AllHeroes.Remove(this);
            if (Team == 0)
            {
                GameManager.instance.DiedThisRound.Add(this);
            }
            GameManager.instance.AllEnemieHeroes.Remove(this);


            if (activeStunEffect != null)
            {
                activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystalAnim").gameObject.SetActive(true);
                if (activeStunEffect.transform.Find("testCrystal (2)").Find("Box001") != null)
                {
                    Destroy(activeStunEffect.transform.Find("testCrystal (2)").Find("Box001").gameObject);
                }
                if (activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystal") != null)
                {
                    Destroy(activeStunEffect.transform.Find("testCrystal (2)").Find("testCrystal").gameObject);
                }
                stunTime = -1;
            }
        }

        // The number type is chosen in order, so a DOT tick that is also critical shows as "Dot".
        // numberType carries the same choice to the network: 0 is default, 1 is critical, 2 is
        // DOT. The number sent is truncated to an int after all modifiers.
        if (aShouldShowDmgNumber)
        {
            var numberAnchor = transform.Find("DamageNumber");
            string style = "default";
            int numberType = 0;
            if (aCritical)
            {
                style = "Critical";
                numberType = 1;
            }
            if (isDOT)
            {
                style = "Dot";
                numberType = 2;
            }
            GameManager.instance.textManagerInstance.Add(((int)(aDamage * critModifier * matchupFactor)).ToString(), numberAnchor, style);

            if (PhotonNetwork.isMasterClient)
            {
                NetworkConnection.instance.TakeDamage(NetworkID, numberType, (int)(aDamage * critModifier * matchupFactor));
            }
        }

    }

    /// <summary>
    /// Called on the merge partner. Only base stats change, and the Round values pick them up at
    /// the next StartRound or RoundReset. Example: a warrior's Health of 100 becomes 140 at level 2
    /// and 196 at level 3. Supports gain only sell value. Archers grow only at levels 2 and 3,
    /// while warriors and mages keep multiplying at every level.
    /// </summary>
    public void LevelUp()
    {
        Level += 1;
        hpBar.SetLevel(Level);

        Instantiate(HeroesFactory.instance.Merge, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
        if (HeroType == HeroTypeEnum.ARCHER_WIND)
        {
            if (Level == 2)
            {

                Health = Health * 1.2f;
                Damage = Damage * 1.25f;
                Critical = Critical * 1.1f;
                SellValue = 2;
            }
            if (Level == 3)
            {
                Health = Health * 1.1f;
                Damage = Damage * 1.1f;
                Critical = Critical * 1.15f;
                SellValue = 4;
            }
        }

        if (HeroType == HeroTypeEnum.WARRIOR_EARTH)
        {
            Health = Health * 1.4f;
            Damage = Damage * 1.4f;
            if (Level == 2)
            {
                SellValue = 2;
            }
            if (Level == 3)
            {
                // At level 3 the warrior is given a fixed larger scale and its extra particle is
                // turned on.
                transform.localScale = new Vector3(0.5113258f, 0.5113258f, 0.5113258f);
                BigParticle.SetActive(true);
                SellValue = 4;
            }
        }

        if (HeroType == HeroTypeEnum.MAGE_FIRE)
        {
            Health = Health * 1.2f;
            Damage = Damage * 1.4f;
            if (Level == 2)
            {
                SellValue = 4;
            }
            if (Level == 3)
            {
                SellValue = 8;
            }
        }

        if (HeroType == HeroTypeEnum.SUPPORT_LIGHT)
        {
            if (Level == 2)
            {
                SellValue = 4;
            }
            if (Level == 3)
            {
                SellValue = 8;
            }
        }
    }

    /// <summary>
    /// Healing caps at GetMaxHealth, base Health plus the item health boost.
    /// </summary>
    public void Heal(float aHealAmount)
    {
        RoundHealth += aHealAmount;

        if (RoundHealth > GetMaxHealth())
        {
            RoundHealth = GetMaxHealth();
        }
    }

    /// <summary>
    /// A new DOT overwrites both the duration and the per-second damage, so DOTs do not stack. The
    /// effect is created once, parented to the hero and reused while it exists. Update destroys it
    /// when the duration ends or a sinking team 1 hero dies.
    /// </summary>
    public override void StartDOT(float aDamagePerSecond, float aLifeTime, GameObject Effect2)
    {
        dotActiveTime = aLifeTime;
        if (dotEffect == null)
        {
            dotEffect = Instantiate(Effect2, transform.position + new Vector3(0, 0.3f, 0),
                Quaternion.identity, transform);
        }
        dotDamage = aDamagePerSecond;
    }

    /// <summary>
    /// The current stun visual. Its crystal is broken open on expiry or death, and it is destroyed
    /// when a new stun replaces it.
    /// </summary>
    GameObject activeStunEffect;
    /// <summary>
    /// A new stun replaces the remaining time and the tracked effect. An earlier effect object is
    /// destroyed.
    /// </summary>
    public override void Stun(float aTime, GameObject aStunEffect = null)
    {
        stunTime = aTime;
        if (activeStunEffect != null)
        {
            Destroy(activeStunEffect);
        }

        // "Stunned" is shown on every call, including when a stun is refreshed.
        var numberAnchor = transform.Find("DamageNumber");
        string style = "default";
        GameManager.instance.textManagerInstance.Add("Stunned", numberAnchor, style);

        activeStunEffect = aStunEffect;
    }
}
