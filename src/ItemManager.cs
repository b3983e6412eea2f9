/*
 * Puts random stat items into UI slots and sums each item's effect for a hero when asked. Each
 * ItemButton slot carries its item kind, BoostValue and currentTarget. Each Get method scans shown
 * slots whose target is the hero, then, for heroes on Team 1, adds fixed amounts from
 * OpponentItemHero. SetupOpponentItems rebuilds that list from text in the format GetItemsData
 * writes, so one side's slots can be read back as the other side's items. Chance results come back
 * as percentages, and the rest stay fractions, a multiplier or flat hit points.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One opponent item read from the item string: the item kind and the NetworkID of the hero that
/// holds it.
/// </summary>
public class ItemAndHero
{
    public ItemManager.ITEM_ENUM theItem;
    public int NetworkId;
}

public class ItemManager : MonoBehaviour
{
    public enum ITEM_ENUM
    {
        ATTACK_DAMAGE, // Item gives hero +10% AD
        LIFE_DRAIN, // item takes 15% of hero atack and heals hero
        HP_BOOST, // item gives hero +50 hp
        CRITICAL_CHANCE, // item gives hero +5% crit chance
        BLOCK_ATTACK, // Item gives hero +10% chance to block attacks
        STUN_ON_ATTACK, // Item gives hero 10% chance to stun the target
        DOT, // Item gives hero 10% chance to poison target for damage
        ATTACK_DAMAGE_ALLIES, // Item gives all heros +10% damage
        SPELL_INCREASE, // Item gives hero +5% on his spell
        LESS_COOLDOWN, // Item reduces hero cooldown by 10%
        ATTACK_SPEEDBOOST, // Item gives hero +5% attack speed
        /// <summary>
        /// Marks an empty slot; GetItemsData writes 99 for a targeted slot still holding None, and
        /// no Get method matches it.
        /// </summary>
        None = 99
    }

    public static ItemManager _instance;

    public static ItemManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Found once by GameObject name and cached in the public static field; assigning
                // _instance directly skips the lookup.
                _instance = GameObject.Find("ItemManager").GetComponent<ItemManager>();
            }
            return _instance;
        }

    }

    /// <summary>
    /// GainRandomSkill only fills indices 0 to 2 and indexes them directly, so at least three
    /// entries are needed before it reaches a later check.
    /// </summary>
    public List<ItemButton> ItemSlots = new List<ItemButton>();
    /// <summary>
    /// Opponent items rebuilt by SetupOpponentItems; they are read only for heroes on Team 1.
    /// </summary>
    public List<ItemAndHero> OpponentItemHero = new List<ItemAndHero>();


    /// <summary>
    /// Indexed by the roll in GainRandomSkill, so entry n is the sprite for roll n, eleven in all.
    /// </summary>
    public List<Sprite> ItemSprites = new List<Sprite>();

    // Use this for initialization
    void Start()
    {
        // Hidden slots count as free, so hiding them all here leaves every slot open to
        // GainRandomSkill.
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            ItemSlots[i].gameObject.SetActive(false);
        }
    }

    public void GainRandomSkill()
    {
        // Takes the first hidden slot among the first three; when all three are shown, no roll
        // happens and nothing is granted.
        int indexToUse = -1;
        if (!ItemSlots[0].gameObject.active)
        {
            indexToUse = 0;
        }
        else
        if (!ItemSlots[1].gameObject.active)
        {
            indexToUse = 1;
        }
        else
        if (!ItemSlots[2].gameObject.active)
        {
            indexToUse = 2;
        }
        else
        {
            return;
        }

        // The int overload excludes its upper bound, so roll is 0 to 10, one per item kind besides
        // None, each with a 1 in 11 chance.
        int roll = Random.Range(0, 11);
        if (roll == 0)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.ATTACK_DAMAGE, 0.1f, ItemSprites[0], "Boost attack\n+10%");
        }
        else if (roll == 1)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.LIFE_DRAIN, 0.15f, ItemSprites[1], "Gives Lifesteal\n15%");
        }
        else if (roll == 2)
        {
            // HP_BOOST stores a flat 50 hit points, while the other kinds store fractions.
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.HP_BOOST, 50, ItemSprites[2], "Gain health\n +50hp");
        }
        else if (roll == 3)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.CRITICAL_CHANCE, 0.05f, ItemSprites[3], "Critical hit \n+5%");
        }
        else if (roll == 4)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.BLOCK_ATTACK, 0.1f, ItemSprites[4], "Block Chance\n10%");
        }
        else if (roll == 5)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.STUN_ON_ATTACK, 0.1f, ItemSprites[5], "Stun on hit\n10%");
        }
        else if (roll == 6)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.DOT, 0.1f, ItemSprites[6], "Poison DOT chance \n+10%");
        }
        else if (roll == 7)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.ATTACK_DAMAGE_ALLIES, 0.1f, ItemSprites[7], "Allies has increased attack\n10%");
        }
        else if (roll == 8)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.SPELL_INCREASE, 0.05f, ItemSprites[8], "Spell effect increased\n5%");
        }
        else if (roll == 9)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.LESS_COOLDOWN, 0.1f, ItemSprites[9], "Lower cooldown\n10%");
        }
        else if (roll == 10)
        {
            ItemSlots[indexToUse].Init(ItemManager.ITEM_ENUM.ATTACK_SPEEDBOOST, 0.05f, ItemSprites[10], "Quicker attack\n5%");
        }
    }

    /// <summary>
    /// Returns a multiplier that starts at 1; for example, one shown ATTACK_DAMAGE slot targeting
    /// this hero plus one ATTACK_DAMAGE_ALLIES slot targeting any hero gives 1 + 0.1 + 0.1 = 1.2.
    /// </summary>
    public float GetAttackDamageModifier(Hero aHero)
    {
        float retVal = 1.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.ATTACK_DAMAGE)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
                // The allies item adds to every hero passed in, whatever its Team, as long as its
                // own slot is shown and has some target.
                if (ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.ATTACK_DAMAGE_ALLIES)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        // Opponent items count only for heroes on Team 1, matched by NetworkID; the amounts are
        // fixed here and mirror the values GainRandomSkill passes to Init.
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.ATTACK_DAMAGE)
                    {
                        retVal += 0.1f;
                    }
                    // An opponent allies item counts only for the hero whose NetworkID it carries.
                    if (OpponentItemHero[i].theItem == ItemManager.ITEM_ENUM.ATTACK_DAMAGE_ALLIES)
                    {
                        retVal += 0.1f;
                    }
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// Sums life-drain fractions for the hero, 0 when none apply; two LIFE_DRAIN items on the same
    /// hero give 0.15 + 0.15 = 0.3.
    /// </summary>
    public float GetAttackLifeGain(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.LIFE_DRAIN)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.LIFE_DRAIN)
                    {
                        retVal += 0.15f;
                    }
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// Returns flat extra hit points, 50 per matching item, or 0 if none.
    /// </summary>
    public float GetHealthBoost(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.HP_BOOST)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.HP_BOOST)
                    {
                        retVal += 50;
                    }
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// Sums crit fractions and returns them as a percentage: one 0.05 item gives 5, and two give
    /// 10.
    /// </summary>
    public float GetCritBoost(Hero aHero)
    {
        float retVal = 0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.CRITICAL_CHANCE)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.CRITICAL_CHANCE)
                    {
                        retVal += 0.05f;
                    }
                }
            }
        }
        return retVal * 100;
    }

    /// <summary>
    /// Writes every slot that has a currentTarget, active or not, as "item;NetworkID|", for example
    /// "0;7|99;7|2;3|". Slots without a target are left out.
    /// </summary>
    public string GetItemsData()
    {
        string retVal = "";

        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].currentTarget == null)
                continue;
            retVal += ((int)ItemSlots[i].CurrentItem) + ";" + ItemSlots[i].currentTarget.NetworkID + "|";
        }
        return retVal;
    }

    /// <summary>
    /// Reads the "item;NetworkID|" text that GetItemsData writes and stores each pair as an
    /// opponent item.
    /// </summary>
    public void SetupOpponentItems(string aData)
    {
        // Clearing first makes each call replace the earlier opponent items instead of adding to
        // them.
        OpponentItemHero.Clear();
        // Text ending in '|' leaves an empty last segment, which splits into one part and fails
        // the length check; an empty string likewise yields no items.
        string[] data = aData.Split(new char[] { '|' });

        for (int i = 0; i < data.Length; i++)
        {
            string[] parts = data[i].Split(new char[] { ';' });

            if (parts.Length > 1)
            {
                ItemAndHero itemHero = new ItemAndHero();
                // For example "0;7|" adds ATTACK_DAMAGE for NetworkID 7; parts after the second
                // are ignored, a number outside the enum is cast unchecked and matches no Get
                // method, and a non-numeric part makes int.Parse throw, keeping only the entries
                // added before it.
                itemHero.theItem = (ItemManager.ITEM_ENUM)int.Parse(parts[0]);
                itemHero.NetworkId = int.Parse(parts[1]);
                OpponentItemHero.Add(itemHero);
            }
        }


    }

    /// <summary>
    /// Block chance follows the crit pattern: 0.1 per item, returned times 100, so one item gives
    /// 10.
    /// </summary>
    public float GetBlockChanceBoost(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.BLOCK_ATTACK)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.BLOCK_ATTACK)
                    {
                        retVal += 0.1f;
                    }
                }
            }
        }
        return retVal * 100;
    }

    /// <summary>
    /// Same shape as the block chance: one stun item returns 10.
    /// </summary>
    public float GetStunOnAttackBoost(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.STUN_ON_ATTACK)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.STUN_ON_ATTACK)
                    {
                        retVal += 0.1f;
                    }
                }
            }
        }
        return retVal * 100;
    }

    /// <summary>
    /// One DOT item likewise returns 10, as a percentage.
    /// </summary>
    public float GetDotOnAttackBoost(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.DOT)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.DOT)
                    {
                        retVal += 0.1f;
                    }
                }
            }
        }
        return retVal * 100;
    }

    /// <summary>
    /// Spell, cooldown and attack-speed results stay fractions, not percentages; one spell item
    /// gives 0.05.
    /// </summary>
    public float GetSpellBoost(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.SPELL_INCREASE)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.SPELL_INCREASE)
                    {
                        retVal += 0.05f;
                    }
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// One cooldown item returns 0.1; how that shortens a cooldown is left to the caller.
    /// </summary>
    public float GetLowerCooldownBoost(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.LESS_COOLDOWN)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.LESS_COOLDOWN)
                    {
                        retVal += 0.1f;
                    }
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// Returns 0.05 per attack-speed item, as a fraction.
    /// </summary>
    public float GetAttackSpeedBoost(Hero aHero)
    {
        float retVal = 0.0f;
        for (int i = 0; i < ItemSlots.Count; i++)
        {
            if (ItemSlots[i].gameObject.active && ItemSlots[i].currentTarget != null)
            {
                if (aHero == ItemSlots[i].currentTarget && ItemSlots[i].CurrentItem == ItemManager.ITEM_ENUM.ATTACK_SPEEDBOOST)
                {
                    retVal += ItemSlots[i].BoostValue;
                }
            }
        }
        if (aHero.Team == 1)
        {
            for (int i = 0; i < OpponentItemHero.Count; i++)
            {
                if (OpponentItemHero[i].NetworkId == aHero.NetworkID)
                {
                    if (OpponentItemHero[i].theItem == ITEM_ENUM.ATTACK_SPEEDBOOST)
                    {
                        retVal += 0.05f;
                    }
                }
            }
        }
        return retVal;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
