/*
 * Holds scene-assigned hero and creep lists plus shared assets, reached through a lazily cached
 * static instance. GetHero returns the GameObject of the first listed hero of a given type, or
 * null, and GetCreep cycles through the creep list one call at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroesFactory : MonoBehaviour
{
    public List<Hero> Heroes = new List<Hero>();
    public List<Creep> Creeps = new List<Creep>();
    public static HeroesFactory _instance;

    public static HeroesFactory instance
    {
        get
        {
            if (_instance == null)
            {
                // Looks up the GameObject by its exact name once and caches the component; if no
                // such object exists, GetComponent runs on null and throws.
                _instance = GameObject.Find("HeroesFactory").GetComponent<HeroesFactory>();
            }
            return _instance;
        }
    }

    public List<Sprite> Images;
    public GameObject Merge;

    public GameObject HpBarPrefab;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public GameObject GetHero(Hero.HeroTypeEnum aHero)
    {
        for (int i = 0; i < Heroes.Count; i++)
        {
            if (aHero == Heroes[i].HeroType)
            {
                return Heroes[i].gameObject;
            }
        }
        return null;
    }

    private int index = 0;
    public GameObject GetCreep()
    {
        // index is bumped before use, so with three creeps the calls return entries 1, 2, 0, 1 and
        // so on, and the first call skips entry 0; with an empty list index resets to 0 and the
        // indexer throws.
        index++;
        if (index > Creeps.Count - 1)
        {
            index = 0;
        }
        return Creeps[index].gameObject;
    }
}
