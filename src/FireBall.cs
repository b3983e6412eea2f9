/*
 * Projectile that flies at a target GameObject and, on reaching it, deals Damage through the
 * target's Hero or Creep OnHit, then releases its explosion and trail and destroys itself. When it
 * hits a creep and owner carries a Hero, that hero's round bonuses apply: life gain, stun and burn
 * chances, and a spell boost.
 */
using UnityEngine;

public class FireBall : MonoBehaviour
{
    public GameObject Target;
    public float Damage;

    public GameObject Explosion;
    public GameObject Trail;

    public GameObject owner;

    public bool isCritical = false;

    public bool isSkeletton = false;

    void Start()
    {

    }

    void Update()
    {
        // A target destroyed in flight leaves nothing to hit.
        if (Target == null)
        {
            Destroy(this.gameObject);
            return;
        }

        // Aims 0.5 units above the target's pivot, the same point the hit test uses.
        Vector3 PathToTarget = (Target.transform.position + new Vector3(0f, 0.5f, 0f) - transform.position);
        // Moves 4 units per second, and never past the point, so a long frame cannot skip the
        // 0.1 unit hit radius.
        transform.position += PathToTarget.normalized * Mathf.Min(Time.deltaTime * 4f, PathToTarget.magnitude);

        if (Vector3.Distance(transform.position, Target.transform.position + new Vector3(0f, 0.5f, 0f)) < 0.1f)
        {
            // With isSkeletton set no damage is dealt, but the ball still explodes and is
            // destroyed.
            if (Target.GetComponent<Hero>() != null && isSkeletton == false)
            {
                Target.GetComponent<Hero>().OnHit(Damage, false, false, true, owner);
            }
            if (Target.GetComponent<Creep>() != null && isSkeletton == false)
            {
                bool dot = false;
                float spellBoost = 1f;
                if (owner.GetComponent<Hero>() != null)
                {
                    // Life gain heals the owner by a share of the base Damage, before spellBoost.
                    float percentage = ItemManager.instance.GetAttackLifeGain(owner.GetComponent<Hero>());
                    owner.GetComponent<Hero>().Heal(Damage * percentage);

                    // Chances are percents: Random.Range(0, 100) gives 0 to 99, so a chance of 25
                    // succeeds on 0 to 24.
                    if (Random.Range(0, 100) < owner.GetComponent<Hero>().RoundStunOnAttackChance)
                    {
                        GameObject stunEffect = Instantiate(GameManager.instance.StunnedEffect, this.Target.transform.position, Quaternion.identity);
                        this.Target.GetComponent<Creep>().Stun(1.5f, stunEffect);
                    }

                    if (Random.Range(0, 100) < owner.GetComponent<Hero>().RoundDotOnAttackChance)
                    {
                        // The burn effect comes from the FireDamageAttack skill found under the
                        // scene object Skills. The burn deals 2 per second for 5 seconds.
                        FireDamageAttack fireDamageAttack = GameObject.Find("Skills").transform.Find("FireDamageAttack").GetComponent<FireDamageAttack>();
                        this.Target.GetComponent<Creep>().StartDOT(2f, 5f, fireDamageAttack.Effect3);
                    }


                    // A RoundSpellBoost of 0.2 makes the hit 1.2 times Damage.
                    spellBoost += owner.GetComponent<Hero>().RoundSpellBoost;
                }
                // dot stays false, so the number uses the critical or default style.
                Target.GetComponent<Creep>().OnHit(Damage * spellBoost, isCritical, dot, true, owner);
            }

            Explosion.SetActive(true);
            // The explosion and trail are unparented so they survive the Destroy below.
            Explosion.transform.parent = null;
            Trail.transform.parent = null;
            Destroy(this.gameObject);
        }
    }
}
