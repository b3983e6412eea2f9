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
        Vector3 dir = Target.transform.position + new Vector3(0f, 0.5f, 0f) - this.transform.position;
        // Moves 4 units per second; at 60 fps that is about 0.067 per frame, under the 0.1 arrival
        // radius, so the shot cannot step past it.
        this.transform.position += dir.normalized  * Time.deltaTime * 4f;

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

                        for (int j = 0; j < GameManager.instance.AllEnemieHeroes.Count; j++)
                        {
                            if (Vector3.Distance(GameManager.instance.AllEnemieHeroes[j].transform.position, Target.transform.position) < 2.5f)
                            {
                                GameManager.instance.AllEnemieHeroes[j].OnHit(skill.Damage, false, false, true, null);
                            }
                        }
                    }
                }
            }
            Destroy(this.gameObject);
            
        }
    }
}
