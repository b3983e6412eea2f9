/*
 * Stands in for one remote hero. Init places it, records its ID and maximum health, and creates a
 * health bar under the canvas. After that, SetTarget only moves the goal that Update eases toward
 * every frame. The other methods replay animations, projectiles and damage numbers relayed by
 * NetworkGameManager.
 */
using UnityEngine;

public class NetworkSkeletton : MonoBehaviour
{
    public int ID;
    public int Level;
    public Hero.HeroTypeEnum HeroType;
    public Vector3 TargetPostiion = Vector3.zero;
    public float TargetRotation;
    public UnityEngine.Animation anim;

    /// <summary>
    /// Created in Init; OnDestroy destroys it along with this object.
    /// </summary>
    FollowChar hpBar;

    public bool isDead;
    public float MaxHealth;

    // Start is called before the first frame update
    void Start()
    {

    }

    void OnDestroy()
    {
        Destroy(hpBar.gameObject);
    }

    public void PlayAnimation(string aAnimation)
    {
        if (gameObject.GetComponent<UnityEngine.Animation>() != null)
        {
            gameObject.GetComponent<UnityEngine.Animation>().Play(aAnimation);
        }

        if (anim != null)
        {
            anim.Play(aAnimation);
        }
    }

    public void Init(int aId, Hero.HeroTypeEnum aType, int aLevel, Vector3 aPos, float aRot, float aMaxHealth)
    {
        ID = aId;
        HeroType = aType;
        Level = aLevel;

        transform.position = aPos;
        // Only the yaw comes from the network; the current pitch and roll are kept.
        Vector3 euler = new Vector3(transform.rotation.eulerAngles.x, aRot, transform.rotation.eulerAngles.z);
        transform.rotation = Quaternion.Euler(euler);



        // Targets start at the spawn pose, so Update holds the skeleton in place until the first
        // SetTarget.
        TargetPostiion = aPos;
        TargetRotation = aRot;

        GameObject newHpBar = GameObject.Instantiate(HeroesFactory.instance.HpBarPrefab, GameObject.Find("Canvas").transform.Find("gameelements"));
        hpBar = newHpBar.GetComponent<FollowChar>();
        hpBar.obj = gameObject;

        hpBar.SetLevel(Level);

        // MaxHealth is kept as the denominator for every later health update in SetTarget.
        MaxHealth = aMaxHealth;
    }

    public void SetTarget(Vector3 aPos, float aRot, float aHealth)
    {
        TargetPostiion = aPos;
        TargetRotation = aRot;
        hpBar.SetHealth(aHealth, MaxHealth);
    }

    public void ShootProjectile(GameObject aTarget, int aType)
    {
        if (aTarget == null)
            return;
        // 1 spawns an arrow, 2 a fireball and 3 a heal, each 0.5 above this unit and flagged as
        // fired by a skeleton; any other value spawns nothing.
        if (aType == 1)
        {
            GameObject arrow = Instantiate(NetworkGameManager.instance.Arrow, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            arrow.GetComponent<Arrow>().Target = aTarget.gameObject;
            arrow.GetComponent<Arrow>().isSkeletton = true;
            arrow.GetComponent<Arrow>().owner = gameObject;
        }

        if (aType == 2)
        {
            GameObject fireBall = Instantiate(NetworkGameManager.instance.FireBallPrefab, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            fireBall.GetComponent<FireBall>().Target = aTarget.gameObject;
            fireBall.GetComponent<FireBall>().isSkeletton = true;
            fireBall.GetComponent<FireBall>().owner = gameObject;
        }

        if (aType == 3)
        {
            GameObject heal = Instantiate(NetworkGameManager.instance.HealthPrefab, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            heal.GetComponent<HealthPorjectile>().Target = aTarget.gameObject;
            heal.GetComponent<HealthPorjectile>().isSkeletton = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp clamps its factor. At 60 fps (deltaTime ≈ 0.0167, factor ≈ 0.33) about a third of
        // the gap closes each frame. Below 20 fps the factor reaches 1 and the skeleton snaps to
        // the target.
        transform.position = Vector3.Lerp(transform.position, TargetPostiion, Time.deltaTime * 20);
        Vector3 euler = new Vector3(transform.rotation.eulerAngles.x, TargetRotation, transform.rotation.eulerAngles.z);
        // The angle is lerped the short way round: going from 350° to 10° turns through 0°.
        euler.y = Mathf.LerpAngle(transform.rotation.eulerAngles.y, TargetRotation, Time.deltaTime * 10);
        transform.rotation = Quaternion.Euler(euler);
    }

    /// <summary>
    /// The number is anchored at the child named DamageNumber and passed to the text manager as a
    /// string.
    /// </summary>
    public void ShowDamageNumber(int aType, int aNumber)
    {
        Transform numberAnchor = transform.Find("DamageNumber");
        string style = "default";

        if (aType == 1)
        {
            style = "Critical";
        }

        if (aType == 2)
        {
            style = "Dot";
        }

        GameManager.instance.textManagerInstance.Add("" + aNumber, numberAnchor, style);
    }
}
