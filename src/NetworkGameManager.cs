using System.Collections.Generic;
using UnityEngine;

public class NetworkGameManager : MonoBehaviour
{
    public static NetworkGameManager _instance;
    /// <summary>
    /// Looks up the component lazily on a scene object named NetworkGameManager and caches it. It
    /// returns null while no such object exists, which is why callers check for null.
    /// </summary>
    public static NetworkGameManager instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("NetworkGameManager") == null)
                    return null;
                else
                    _instance = GameObject.Find("NetworkGameManager").GetComponent<NetworkGameManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Prefabs are indexed by the integer value of Hero.HeroTypeEnum, so their order must follow
    /// the enum.
    /// </summary>
    public List<GameObject> HeroNetworkSkelettons = new List<GameObject>();
    /// <summary>
    /// Holds the skeletons spawned by the last setup; every incoming message searches this list
    /// linearly by ID.
    /// </summary>
    public List<NetworkSkeletton> AllHeroTemplates = new List<NetworkSkeletton>();

    public GameObject Arrow;
    public GameObject FireBallPrefab;
    public GameObject HealthPrefab;

    // Start is called before the first frame update
    void Start()
    {

    }

    void OnDestroy()
    {
        // Destroying this manager stops and clears the Photon session through PhotonManager.
        PhotonManager.Instance.StopAndClear();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetupGameBoard(string aData)
    {
        string[] datas = aData.Split('|');

        foreach (string s in datas)
        {
            string[] cellParts = s.Split(';');

            // Rows with fewer than six fields are skipped, including the empty one after the
            // trailing '|'.
            if (cellParts.Length >= 6)
            {
                string NetworkIdString = cellParts[0];
                string type = cellParts[1];
                string level = cellParts[2];
                string pos = cellParts[3];
                string rot = cellParts[4];
                string maxHp = cellParts[5];

                // Any type string other than the four listed leaves NONE. A NONE row is spawned
                // only if NONE's integer value falls inside the prefab list.
                Hero.HeroTypeEnum heroType = Hero.HeroTypeEnum.NONE;
                if (type == "WARRIOR_EARTH")
                {
                    heroType = Hero.HeroTypeEnum.WARRIOR_EARTH;
                }
                if (type == "ARCHER_WIND")
                {
                    heroType = Hero.HeroTypeEnum.ARCHER_WIND;
                }
                if (type == "MAGE_FIRE")
                {
                    heroType = Hero.HeroTypeEnum.MAGE_FIRE;
                }
                if (type == "SUPPORT_LIGHT")
                {
                    heroType = Hero.HeroTypeEnum.SUPPORT_LIGHT;
                }

                Debug.Log("ID: " + NetworkIdString + " LEVLE:" + level);
                int prefabIndex = (int)heroType;
                // Types outside the prefab list are skipped before anything is instantiated.
                if (prefabIndex < 0 || prefabIndex >= HeroNetworkSkelettons.Count)
                    continue;
                NetworkSkeletton skeletton = GameObject.Instantiate(HeroNetworkSkelettons[prefabIndex]).GetComponent<NetworkSkeletton>();

                int ID = 0;
                // A failed ID or level parse falls back to 0 instead of dropping the row.
                if (!int.TryParse(NetworkIdString, out ID))
                    ID = 0;

                int Level = 0;
                if (!int.TryParse(level, out Level))
                    Level = 0;

                // The sender writes rotation and health with default float formatting, so they are
                // read as floats; a value that fails to parse becomes 0.
                float Rotation = 0;
                if (!float.TryParse(rot, out Rotation))
                    Rotation = 0;

                float MaxHealth = 0;
                if (!float.TryParse(maxHp, out MaxHealth))
                    MaxHealth = 0;


                skeletton.Init(ID, heroType, Level, ToVector3(pos), Rotation, MaxHealth);
                AllHeroTemplates.Add(skeletton);
            }
        }
    }

    public void RoundReset()
    {
        for (int i = 0; i < AllHeroTemplates.Count; i++)
        {
            // Each skeleton is replaced by a merge effect 0.5 above it and then destroyed, and its
            // health bar is removed with it.
            Instantiate(HeroesFactory.instance.Merge, AllHeroTemplates[i].transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            Destroy(AllHeroTemplates[i].gameObject);
        }

        AllHeroTemplates.Clear();

        // Local heroes hidden during setup are shown again, each with the same effect.
        for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
        {
            Instantiate(HeroesFactory.instance.Merge, GameManager.instance.AllHeroes[i].transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            GameManager.instance.AllHeroes[i].gameObject.SetActive(true);
        }
    }

    public void UpdateGameBoardMessage(string aData)
    {
        string[] datas = aData.Split('|');
        Debug.Log(datas);

        for (int i = 0; i < datas.Length; i++)
        {
            string[] cellParts = datas[i].Split(';');

            if (cellParts.Length >= 4)
            {
                string id = cellParts[0];
                string pos = cellParts[1];
                string rot = cellParts[2];
                string hp = cellParts[3];

                int parsedId;
                float parsedRot;
                float parsedHp;
                // Unlike setup, a row with an unparsable ID, rotation or health is skipped
                // entirely instead of defaulting to 0. The position goes through ToVector3 and
                // becomes zero if it fails to parse.
                if (!int.TryParse(id, out parsedId) || !float.TryParse(rot, out parsedRot) || !float.TryParse(hp, out parsedHp))
                    continue;

                UpdateHero(parsedId, ToVector3(pos), parsedRot, parsedHp);
            }
        }
    }

    void UpdateHero(int aId, Vector3 aPos, float aRot, float aHp)
    {
        // Updates are ignored until this client has built its board and set NetworkRounndIsLive.
        // Every skeleton with a matching ID is updated.
        if (GameManager.instance.NetworkRounndIsLive)
        {
            for (int i = 0; i < AllHeroTemplates.Count; i++)
            {
                if (AllHeroTemplates[i].ID == aId)
                {
                    AllHeroTemplates[i].SetTarget(aPos, aRot, aHp);
                }
            }
        }
    }

    public void DoDamage(int aId, int aType, int aValue)
    {
        for (int i = 0; i < AllHeroTemplates.Count; i++)
        {
            if (AllHeroTemplates[i].ID == aId)
            {
                AllHeroTemplates[i].ShowDamageNumber(aType, aValue);
            }
        }
    }

    public void SendProjectile(int aId, int aTargetId, int aType)
    {
        // get target
        UnityEngine.GameObject target = null;
        // Finds the target by ID. With duplicate IDs the last match wins; with no match the target
        // stays null and ShootProjectile does nothing.
        for (int i = 0; i < AllHeroTemplates.Count; i++)
        {
            if (AllHeroTemplates[i].ID == aTargetId)
            {
                target = AllHeroTemplates[i].gameObject;
            }
        }

        for (int i = 0; i < AllHeroTemplates.Count; i++)
        {
            if (AllHeroTemplates[i].ID == aId)
            {
                AllHeroTemplates[i].ShootProjectile(target, aType);
            }
        }
    }

    public void PlayAnimation(int ACharID, string aAnimation)
    {
        if (GameManager.instance.NetworkRounndIsLive)
        {
            for (int i = 0; i < AllHeroTemplates.Count; i++)
            {
                if (AllHeroTemplates[i].ID == ACharID)
                {
                    AllHeroTemplates[i].PlayAnimation(aAnimation);
                }
            }
        }
    }

    /// <summary>
    /// Parses Vector3 text: '(1.000, 0.000, 2.500)' splits on commas into '(1.000', ' 0.000' and '
    /// 2.500)'. The parentheses become spaces, and float.TryParse accepts surrounding whitespace,
    /// giving (1, 0, 2.5). Fewer than three parts, or any number that fails to parse, gives
    /// Vector3.zero.
    /// </summary>
    public Vector3 ToVector3(string aVecString)
    {
        string[] sVector = aVecString.Split(',');

        if (sVector.Length < 3)
            return Vector3.zero;

        float x;
        float y;
        float z;
        if (!float.TryParse(sVector[0].Replace('(', ' '), out x) || !float.TryParse(sVector[1], out y) || !float.TryParse(sVector[2].Replace(')', ' '), out z))
            return Vector3.zero;

        return new Vector3(x, y, z);
    }
}
