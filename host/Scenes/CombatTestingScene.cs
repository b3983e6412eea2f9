using UnityEngine;

namespace Host
{
    /// <summary>
    /// "CombatTesting": the match's scene with GameManager in test mode and the CombatTestingManager, whose two
    /// teams fight one round once the balancing data is in.
    /// </summary>
    public static class CombatTestingScene
    {
        public static void Register() { Engine.RegisterScene("CombatTesting", BuildScene); }

        static void BuildScene()
        {
            GameScene.BuildMatch().inTestScene = true;
            var testing = Build.Add<CombatTestingManager>("CombatTestingManager");
            testing.Team0.AddRange(new[] { Hero.HeroTypeEnum.WARRIOR_EARTH, Hero.HeroTypeEnum.ARCHER_WIND, Hero.HeroTypeEnum.MAGE_FIRE, Hero.HeroTypeEnum.SUPPORT_LIGHT });
            testing.Team1.AddRange(new[] { Hero.HeroTypeEnum.WARRIOR_EARTH, Hero.HeroTypeEnum.WARRIOR_EARTH, Hero.HeroTypeEnum.ARCHER_WIND, Hero.HeroTypeEnum.MAGE_FIRE });
            testing.Level = 2;
        }
    }
}
