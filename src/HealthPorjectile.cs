using System.Collections.Generic;
using UnityEngine;

public class HealthPorjectile : MonoBehaviour
{

    public GameObject Target;

    public float Damage;
    public GameObject Explosion;
    public GameObject Trail;
    public Hero Owner;

    public bool isSkeletton;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A target destroyed in flight leaves nothing to heal.
        if (Target == null)
        {
            Destroy(this.gameObject);
            return;
        }

        Vector3 dir = Target.transform.position + new Vector3(0f, 0.5f, 0f) - this.transform.position;
        // Moves 4 units per second and never past the point, so however long the frame, the shot
        // cannot step past the 0.1 arrival radius.
        this.transform.position += dir.normalized  * Mathf.Min(Time.deltaTime * 4f, dir.magnitude);

        // Aims and tests against a point 0.5 above the target's pivot, so the shot lands on the
        // body, not at the feet.
        if(Vector3.Distance(this.transform.position, Target.transform.position + new Vector3(0f, 0.5f, 0f)) < 0.1f)
        {
            if (!isSkeletton)
            {
                Target.GetComponent<Hero>().Heal(Damage);
                
            }
            Explosion.SetActive(true);
            // Unparent the explosion and trail so they keep playing after this object is
            // destroyed.
            Explosion.transform.parent = null;
            Trail.transform.parent = null;


            // Skeleton shots neither heal nor trigger the heal-damage skill.
            if (!isSkeletton)
            {
                for (int i = 0; i < Owner.Skills.Count; i++)
                {
                    if (Owner.Skills[i].GetComponent<HealDoesDamage>() != null && Owner.Skills[i].IsActivated)
                    {
                        HealDoesDamage skill = Owner.Skills[i].GetComponent<HealDoesDamage>();

                        for (int j = 0; j < GameManager.instance.AllCreeps.Count; j++)
                        {
                            // Enemies within 2.5 units of the healed ally take the skill's damage.
                            if (Vector3.Distance(GameManager.instance.AllCreeps[j].transform.position, Target.transform.position) < 2.5f)
                            {
                                GameManager.instance.AllCreeps[j].OnHit(skill.Damage, false, false, true,null);
                            }
                        }

                        // The heroes of the other team than the healer's.
                        List<Hero> enemies = Owner.Team == 0 ? GameManager.instance.AllEnemieHeroes : GameManager.instance.AllHeroes;
                        for (int j = 0; j < enemies.Count; j++)
                        {
                            if (Vector3.Distance(enemies[j].transform.position, Target.transform.position) < 2.5f)
                            {
                                enemies[j].OnHit(skill.Damage, false, false, true, null);
                            }
                        }
                    }
                }
            }
            Destroy(this.gameObject);
            
        }
    }
}
