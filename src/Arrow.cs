using UnityEngine;

/// <summary>
/// The archers' homing projectile, FireBall's twin: it aims 0.5 units above its target. An arrow
/// is no spell, so the spell boost does not apply.
/// </summary>
public class Arrow : MonoBehaviour
{
    public GameObject Target;
    public float Damage;

    public GameObject owner;

    public bool isCritical = false;

    public bool isSkeletton = false;

    void Update()
    {
        // A target destroyed in flight (a round reset) leaves nothing to hit.
        if (Target == null)
        {
            Destroy(this.gameObject);
            return;
        }

        Vector3 PathToTarget = (Target.transform.position + new Vector3(0f, 0.5f, 0f) - transform.position);
        // Moves 4 units per second, never past the point, with the same 0.1 unit hit radius as the
        // fireball.
        transform.position += PathToTarget.normalized * Mathf.Min(Time.deltaTime * 4f, PathToTarget.magnitude);

        if (Vector3.Distance(transform.position, Target.transform.position + new Vector3(0f, 0.5f, 0f)) < 0.1f)
        {
            if (Target.GetComponent<Hero>() != null && isSkeletton == false)
            {
                Target.GetComponent<Hero>().OnHit(Damage, isCritical, false, true, owner);
            }
            if (Target.GetComponent<Creep>() != null && isSkeletton == false)
            {
                // Life gain, on-hit stun and burning apply only when a hero shot the arrow;
                // MultiArrowHit's extra arrows at creeps carry no owner and just hit.
                if (owner != null && owner.GetComponent<Hero>() != null)
                {
                    Hero hero = owner.GetComponent<Hero>();
                    hero.Heal(Damage * ItemManager.instance.GetAttackLifeGain(hero));

                    if (Random.Range(0, 100) < hero.RoundStunOnAttackChance)
                    {
                        GameObject stunEffect = Instantiate(GameManager.instance.StunnedEffect, this.Target.transform.position, Quaternion.identity);
                        this.Target.GetComponent<Creep>().Stun(1.5f, stunEffect);
                    }

                    if (Random.Range(0, 100) < hero.RoundDotOnAttackChance)
                    {
                        FireDamageAttack fireDamageAttack = GameObject.Find("Skills").transform.Find("FireDamageAttack").GetComponent<FireDamageAttack>();
                        this.Target.GetComponent<Creep>().StartDOT(2f, 5f, fireDamageAttack.Effect3);
                    }
                }
                Target.GetComponent<Creep>().OnHit(Damage, isCritical, false, true, owner);
            }

            Destroy(this.gameObject);
        }
    }
}
