/*
 * Holds the game's tuning numbers and answers lookups for them. LoadJson turns the JSON text
 * stored under "BalancingStats" in the static BalancingData dictionary into one BalancingStats
 * object, myStats, then compares the "VersionNumber" entry with CURRENT_VERSION. The static
 * getters read myStats, mapping a hero type, creep type, level or round to its field, and most
 * return a fallback for cases they don't list. All state is static and shared, so BalancingData
 * must be filled and LoadJson run before the getters can return loaded values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public class Balancing
{
	#region Stats

	/// <summary>
	/// Raw text keyed by name. It must hold both "BalancingStats" and "VersionNumber" before
	/// LoadJson runs, since the dictionary indexer throws KeyNotFoundException on a missing key and
	/// a null dictionary throws NullReferenceException.
	/// </summary>
	public static Dictionary<string,string> BalancingData = null;
	/// <summary>
	/// Starts as an empty instance, so getters called before LoadJson return 0 for numbers and null
	/// for names and types, not the hard-coded fallbacks.
	/// </summary>
	public static BalancingStats myStats = new BalancingStats();

	/// <summary>
	/// Replaces myStats wholesale; JSON properties absent from the text leave their fields at 0 or
	/// null.
	/// </summary>
	public static void LoadJson()
	{

		myStats = JsonConvert.DeserializeObject<BalancingStats>(BalancingData["BalancingStats"]);
		
		// Plain string comparison, so "1.2" and "1.20" count as different versions; a mismatch
		// only shows the window, and the loaded stats stay in place.
		if (CURRENT_VERSION != BalancingData["VersionNumber"])
		{
			Menu_HeroSelection.instance.ShowUpdateRequiredWindow(CURRENT_VERSION, BalancingData["VersionNumber"]);
		}
	}

	public void GetJson()
	{
		
	}

	/// <summary>
	/// Heroes outside the six listed types get 90. The same if-chain pattern repeats in the hero
	/// getters below, each with its own fallback.
	/// </summary>
	public static float GetDefaultHealth(Hero.HeroTypeEnum aHero)
	{
		if (aHero == Hero.HeroTypeEnum.WARRIOR_EARTH)
		{
			return myStats.Health_WARRIOR_EARTH;
		}
		if (aHero == Hero.HeroTypeEnum.ARCHER_WIND)
		{
			return myStats.Health_ARCHER_WIND;
		}
		if (aHero == Hero.HeroTypeEnum.MAGE_FIRE)
		{
			return myStats.Health_MAGE_FIRE;
		}
		if (aHero == Hero.HeroTypeEnum.SUPPORT_LIGHT)
		{
			return myStats.Health_SUPPORT_LIGHT;
		}
		if (aHero == Hero.HeroTypeEnum.FIRE_SUMMON)
		{
			return myStats.Health_FIRE_SUMMON;
		}
		if (aHero == Hero.HeroTypeEnum.SKELETTON_SUMMON)
		{
			return myStats.Health_SKELETTON_SUMMON;
		}
		return 90.0f;
	}

	public static float GetDefaultDamage(Hero.HeroTypeEnum aHero)
	{
		if (aHero == Hero.HeroTypeEnum.WARRIOR_EARTH)
		{
			return myStats.Damage_WARRIOR_EARTH;
		}
		if (aHero == Hero.HeroTypeEnum.ARCHER_WIND)
		{
			return myStats.Damage_ARCHER_WIND;
		}
		if (aHero == Hero.HeroTypeEnum.MAGE_FIRE)
		{
			return myStats.Damage_MAGE_FIRE;
		}
		if (aHero == Hero.HeroTypeEnum.SUPPORT_LIGHT)
		{
			return myStats.Damage_SUPPORT_LIGHT;
		}
		if (aHero == Hero.HeroTypeEnum.FIRE_SUMMON)
		{
			return myStats.Damage_FIRE_SUMMON;
		}
		if (aHero == Hero.HeroTypeEnum.SKELETTON_SUMMON)
		{
			return myStats.Damage_SKELETTON_SUMMON;
		}
		return 2.0f;
	}

	public static float GetDefaultSpeed(Hero.HeroTypeEnum aHero)
	{
		if (aHero == Hero.HeroTypeEnum.WARRIOR_EARTH)
		{
			return myStats.Speed_WARRIOR_EARTH;
		}
		if (aHero == Hero.HeroTypeEnum.ARCHER_WIND)
		{
			return myStats.Speed_ARCHER_WIND;
		}
		if (aHero == Hero.HeroTypeEnum.MAGE_FIRE)
		{
			return myStats.Speed_MAGE_FIRE;
		}
		if (aHero == Hero.HeroTypeEnum.SUPPORT_LIGHT)
		{
			return myStats.Speed_SUPPORT_LIGHT;
		}
		if (aHero == Hero.HeroTypeEnum.FIRE_SUMMON)
		{
			return myStats.Speed_FIRE_SUMMON;
		}
		if (aHero == Hero.HeroTypeEnum.SKELETTON_SUMMON)
		{
			return myStats.Speed_SKELETTON_SUMMON;
		}
		return 0.3f;
	}

	/// <summary>
	/// Only three hero types have a critical field, so SUPPORT_LIGHT and both summons fall through
	/// to 15.
	/// </summary>
	public static float GetDefaultCritical(Hero.HeroTypeEnum aHero)
	{
		if (aHero == Hero.HeroTypeEnum.WARRIOR_EARTH)
		{
			return myStats.Critical_WARRIOR_EARTH;
		}
		if (aHero == Hero.HeroTypeEnum.ARCHER_WIND)
		{
			return myStats.Critical_ARCHER_WIND;
		}
		if (aHero == Hero.HeroTypeEnum.MAGE_FIRE)
		{
			return myStats.Critical_MAGE_FIRE;
		}
		return 15.0f;
	}

	/// <summary>
	/// The cast truncates the float field toward zero, so a cost of 2.9 comes back as 2; summons
	/// and unlisted types cost 1.
	/// </summary>
	public static int GetCost(Hero.HeroTypeEnum aHero)
	{
		if (aHero == Hero.HeroTypeEnum.WARRIOR_EARTH)
		{
			return (int)myStats.Cost_WARRIOR_EARTH;
		}
		if (aHero == Hero.HeroTypeEnum.ARCHER_WIND)
		{
			return (int)myStats.Cost_ARCHER_WIND;
		}
		if (aHero == Hero.HeroTypeEnum.MAGE_FIRE)
		{
			return (int)myStats.Cost_MAGE_FIRE;
		}
		if (aHero == Hero.HeroTypeEnum.SUPPORT_LIGHT)
		{
			return (int)myStats.Cost_SUPPORT_LIGHT;
		}
		return 1;
	}

	public static string GetHeroName(Hero.HeroTypeEnum aHero)
	{
		if (aHero == Hero.HeroTypeEnum.WARRIOR_EARTH)
		{
			return myStats.Name_WARRIOR_EARTH;
		}
		if (aHero == Hero.HeroTypeEnum.ARCHER_WIND)
		{
			return myStats.Name_ARCHER_WIND;
		}
		if (aHero == Hero.HeroTypeEnum.MAGE_FIRE)
		{
			return myStats.Name_MAGE_FIRE;
		}
		if (aHero == Hero.HeroTypeEnum.SUPPORT_LIGHT)
		{
			return myStats.Name_SUPPORT_LIGHT;
		}
		return "Undefined";
	}

	public static string GetHeroType(Hero.HeroTypeEnum aHero)
	{
		if (aHero == Hero.HeroTypeEnum.WARRIOR_EARTH)
		{
			return myStats.Type_WARRIOR_EARTH;
		}
		if (aHero == Hero.HeroTypeEnum.ARCHER_WIND)
		{
			return myStats.Type_ARCHER_WIND;
		}
		if (aHero == Hero.HeroTypeEnum.MAGE_FIRE)
		{
			return myStats.Type_MAGE_FIRE;
		}
		if (aHero == Hero.HeroTypeEnum.SUPPORT_LIGHT)
		{
			return myStats.Type_SUPPORT_LIGHT;
		}
		// Types without a Type_ field return the enum member's own name, e.g. FIRE_SUMMON yields
		// "FIRE_SUMMON".
		return System.Enum.GetName(typeof(Hero.HeroTypeEnum), aHero);
	}

	public static Sprite GetHeroSprite(Hero.HeroTypeEnum aHero)
	{
		// Indexes by the enum's underlying integer, so HeroesFactory's Images must be ordered to
		// match the enum values; an index past its end throws.
		return HeroesFactory.instance.Images[(int)aHero];
	}

	/// <summary>
	/// Rounds 0 to 7 each have a field, and any other round, negative or 8 and up, earns 0. The int
	/// cast drops fractions.
	/// </summary>
	public static int GetIncomeForRound(int aRound)
	{
		if (aRound == 0)
		{
			return (int)myStats.Income_ROUND0;
		}
		if (aRound == 1)
		{
			return (int)myStats.Income_ROUND1;
		}
		if (aRound == 2)
		{
			return (int)myStats.Income_ROUND2;
		}
		if (aRound == 3)
		{
			return (int)myStats.Income_ROUND3;
		}
		if (aRound == 4)
		{
			return (int)myStats.Income_ROUND4;
		}
		if (aRound == 5)
		{
			return (int)myStats.Income_ROUND5;
		}
		if (aRound == 6)
		{
			return (int)myStats.Income_ROUND6;
		}
		if (aRound == 7)
		{
			return (int)myStats.Income_ROUND7;
		}
		return 0;
	}

	public static int GetRoundTime(int aRound)
	{
		// Every round gets the same length; aRound is not read.
		return (int)myStats.RoundTime;
	}

	/// <summary>
	/// Json.NET fills these public fields by matching property names in the BalancingStats JSON;
	/// the suffixes line up with the hero and creep enum names the getters test.
	/// </summary>
	public class BalancingStats
	{
		public float Health_WARRIOR_EARTH;
		public float Health_ARCHER_WIND;
		public float Health_MAGE_FIRE;
		public float Health_SUPPORT_LIGHT;
		public float Health_FIRE_SUMMON;
		public float Health_SKELETTON_SUMMON;
		public float Damage_WARRIOR_EARTH;
		public float Damage_ARCHER_WIND;
		public float Damage_MAGE_FIRE;
		public float Damage_SUPPORT_LIGHT;
		public float Damage_FIRE_SUMMON;
		public float Damage_SKELETTON_SUMMON;
		public float Speed_WARRIOR_EARTH;
		public float Speed_ARCHER_WIND;
		public float Speed_MAGE_FIRE;
		public float Speed_SUPPORT_LIGHT;
		public float Speed_FIRE_SUMMON;
		public float Speed_SKELETTON_SUMMON;
		public float Critical_WARRIOR_EARTH;
		public float Critical_ARCHER_WIND;
		public float Critical_MAGE_FIRE;
		public float Cost_WARRIOR_EARTH;
		public float Cost_ARCHER_WIND;
		public float Cost_MAGE_FIRE;
		public float Cost_SUPPORT_LIGHT;
		public string Name_WARRIOR_EARTH;
		public string Name_ARCHER_WIND;
		public string Name_MAGE_FIRE;
		public string Name_SUPPORT_LIGHT;
		public string Type_WARRIOR_EARTH;
		public string Type_ARCHER_WIND;
		public string Type_MAGE_FIRE;
		public string Type_SUPPORT_LIGHT;
		public float Income_ROUND0;
		public float Income_ROUND1;
		public float Income_ROUND2;
		public float Income_ROUND3;
		public float Income_ROUND4;
		public float Income_ROUND5;
		public float Income_ROUND6;
		public float Income_ROUND7;
		public float RoundTime;
		public float CreepHealth_WARRIOR;
		public float CreepHealth_MAGE;
		public float CreepHealth_ARCHER;
		public float CreepHealth_GIANT;
		public float CreepHealth_TROLL;
		public float CreepHealth_Level2Modifier;
		public float CreepDamage_WARRIOR;
		public float CreepDamage_MAGE;
		public float CreepDamage_ARCHER;
		public float CreepDamage_GIANT;
		public float CreepDamage_TROLL;
		public float CreepDamage_Level2Modifier;
		public float CreepSpeed_Default;
		public float CreepCritical_Default;
		public float CreepCritical_Level2Modifier;
		public float ChestDropChance;
	}

	/// <summary>
	/// Compared with the loaded "VersionNumber" in LoadJson.
	/// </summary>
	public static string CURRENT_VERSION = "1.2";

	#endregion

	//Creeps

	public static float GetDefaultHealth(Creep aCreep, int aLevel)
	{
		// Only level 2 is scaled, and level 1, 3 or any other value keeps 1.0. With
		// CreepHealth_WARRIOR 100 and a modifier of 1.5, a level 2 warrior gets 150 and a level 3
		// one gets 100.
		float modifier = 1.0f;
		if (aLevel == 2)
			modifier = myStats.CreepHealth_Level2Modifier;

		if (aCreep.CreatureType == Creep.CreepTypeEnum.WARRIOR)
		{
			return myStats.CreepHealth_WARRIOR * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.MAGE)
		{
			return myStats.CreepHealth_MAGE * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.ARCHER)
		{
			return myStats.CreepHealth_ARCHER * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.GIANT)
		{
			return myStats.CreepHealth_GIANT * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.TROLL)
		{
			return myStats.CreepHealth_TROLL * modifier;
		}
		// Creep types not listed above get 1.
		return 1.0f;
	}

	/// <summary>
	/// Same level rule as creep health, with 3 as the fallback for unlisted types.
	/// </summary>
	public static float GetDefaultDamage(Creep aCreep, int aLevel)
	{
		float modifier = 1.0f;
		if (aLevel == 2)
			modifier = myStats.CreepDamage_Level2Modifier;

		if (aCreep.CreatureType == Creep.CreepTypeEnum.WARRIOR)
		{
			return myStats.CreepDamage_WARRIOR * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.MAGE)
		{
			return myStats.CreepDamage_MAGE * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.ARCHER)
		{
			return myStats.CreepDamage_ARCHER * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.GIANT)
		{
			return myStats.CreepDamage_GIANT * modifier;
		}
		else if (aCreep.CreatureType == Creep.CreepTypeEnum.TROLL)
		{
			return myStats.CreepDamage_TROLL * modifier;
		}
		return 3.0f;
	}

	/// <summary>
	/// One shared speed for every creep; aCreep is not read.
	/// </summary>
	public static float GetDefaultSpeed(Creep aCreep)
	{
		return myStats.CreepSpeed_Default;
	}

	public static float GetRandomChestSpawnChance()
	{
		return myStats.ChestDropChance;
	}

	/// <summary>
	/// There is no per-type value: the shared default is scaled by the modifier only at level 2.
	/// </summary>
	public static float GetDefaultCritical(Creep aCreep, int aLevel)
	{
		float modifier = 1.0f;
		if (aLevel == 2)
			modifier = myStats.CreepCritical_Level2Modifier;

		return myStats.CreepCritical_Default * modifier;
	}

    #region Test

    public int GetWinsInARowWithHero(int aHero)
	{
		if (aHero == 0)
		{

		}
		return -1;
	}

	public string GetName()
	{
		return "Jordan";
	}

	public int GetHeroLevel(int aHero)
	{
		if (aHero == 0)
		{

		}
		return -1;
	}
	#endregion
}
