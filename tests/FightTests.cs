/*
 * Plays whole fights frame by frame and checks what they show: creep rounds, a round against the
 * computer's heroes, every skill at level four, summons and heals, and the combat test scene.
 * Watch is the shared recorder. Each frame it lists the root objects and the units among them, and
 * the new texts under the text manager with the unit nearest each. It turns the projectiles that
 * vanished since the last frame into landed hits and notes the cloned effects under each unit. The
 * tests then compare those texts with what Matchup and the heroes' stats predict, so a failure
 * names the blow that showed the wrong number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using T = Hero.HeroTypeEnum;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
    /// <summary>The fights: creep rounds, a versus round against the computer, the skills, the combat test scene.</summary>
    public class FightTests : GameScreen
    {
        /// <summary>A projectile's landing: who shot what at whom, and the texts that came up over the target then.</summary>
        class Hit
        {
            /// <summary>
            /// "Arrow", "FireBall" or "Heal", as Shot sets it.
            /// </summary>
            public string Kind;
            /// <summary>
            /// Null when the projectile's owner object is gone or carries no Hero.
            /// </summary>
            public Hero Owner;
            public Component Target;
            /// <summary>
            /// The projectile's damage in its last frame in flight, before any crit or matchup the
            /// landing applies.
            /// </summary>
            public float Damage;
            public bool Critical;
            /// <summary>
            /// The texts that came up over the target in the frame the projectile vanished, since
            /// the damage number appears in that same frame.
            /// </summary>
            public List<string> Texts;
            /// <summary>
            /// Time.time of the landing frame, used to pair the hit with texts and effects of that
            /// frame.
            /// </summary>
            public float Time;
        }

        /// <summary>
        /// Each text object under the text manager, recorded once, with the unit nearest it when it
        /// appeared and the time it appeared.
        /// </summary>
        readonly List<(string Text, Component Unit, float Time)> _texts = new List<(string, Component, float)>();
        readonly List<Hit> _hits = new List<Hit>();
        /// <summary>
        /// The time each cloned child (such as "Burn(Clone)") was first seen under each unit;
        /// TryAdd keeps the earliest time.
        /// </summary>
        readonly Dictionary<(string, Component), float> _effects = new Dictionary<(string, Component), float>();
        /// <summary>
        /// Every root and text object already seen in this test, across all Watch calls, so each
        /// counts only once.
        /// </summary>
        readonly HashSet<Transform> _old = new HashSet<Transform>();
        /// <summary>
        /// The root objects first seen in the latest frame.
        /// </summary>
        readonly List<Transform> _new = new List<Transform>();
        /// <summary>
        /// The roots of the latest frame that carry a Target, heroes and creeps alike.
        /// </summary>
        List<Target> _units = new List<Target>();

        Component UnitAt(Vector3 aPoint)
        {
            // Nearest unit on the ground plane, ignoring height, so a text floating above a unit
            // still maps to it. It gives null when no unit is up.
            return _units.OrderBy(u => new Vector2(u.transform.position.x - aPoint.x, u.transform.position.z - aPoint.z).magnitude).FirstOrDefault();
        }

        /// <summary>
        /// Steps frames while aGoOn says so (for at most aSeconds), noting the texts that come up over the units, the
        /// projectiles that land, the effects on the units, and the objects that come up (_new, for aGoOn to look at).
        /// </summary>
        void Watch(float aSeconds, Func<bool> aGoOn)
        {
            // The projectiles in flight in the previous frame, with the hit each would become.
            var flying = new List<(Hit Hit, Component Shot)>();
            // The frame count is bounded by aSeconds divided by the frame time, unless aGoOn stops
            // earlier.
            for (float t = 0; t < aSeconds; t += Host.CommandReader.FrameTime)
            {
                // Steps one frame before looking, so everything recorded below belongs to that
                // frame's Time.time.
                Reader.Frame();
                var roots = Object.FindObjectsOfType<Transform>().Where(o => o.parent == null).ToList();
                _units = roots.Select(o => o.GetComponent<Target>()).Where(u => u != null).ToList();
                _new.Clear();
                // _old.Add is true only for an object not seen before, so _new holds only this
                // frame's newcomers.
                _new.AddRange(roots.Where(o => _old.Add(o)));
                foreach (Transform o in Match.textManagerInstance.transform)
                    if (_old.Add(o)) _texts.Add((o.GetComponent<UnityEngine.UI.Text>().text, UnitAt(o.position), Time.time));
                // A projectile from last frame that now compares equal to null, in Unity's manner
                // for a destroyed object, has landed. A hit whose target is gone is dropped.
                foreach (var shot in flying.Where(f => f.Shot == null && f.Hit.Target != null))
                {
                    shot.Hit.Texts = _texts.Where(x => x.Time == Time.time && x.Unit == shot.Hit.Target).Select(x => x.Text).ToList();
                    shot.Hit.Time = Time.time;
                    _hits.Add(shot.Hit);
                }
                // Rebuilt from scratch each frame, so a hit keeps the damage and crit of the
                // projectile's last frame. Projectiles aimed at a dead hero or creep are left out,
                // as their landing would show no number.
                flying = roots.Select(o => Shot(o)).Where(f => f.Hit != null && !(f.Hit.Target is Hero h && h.isDead) && !(f.Hit.Target is Creep c && c.isDead)).ToList();
                foreach (var unit in _units)
                    foreach (Transform child in unit.transform)
                        if (child.name.EndsWith("(Clone)")) _effects.TryAdd((child.name, unit), Time.time);
                // Asked after all recording, so aGoOn sees this frame's _new, _texts, _hits and
                // _effects.
                if (!aGoOn()) return;
            }
        }

        /// <summary>A projectile in flight, as the hit it will be.</summary>
        static (Hit Hit, Component Shot) Shot(Transform aRoot)
        {
            // A root is tried as an arrow, then a fireball, then a heal, and is taken as the first
            // that matches. It gives (null, null) for anything else.
            var a = aRoot.GetComponent<Arrow>();
            if (a != null) return (new Hit { Kind = "Arrow", Owner = HeroOf(a.owner), Target = Unit(a.Target), Damage = a.Damage, Critical = a.isCritical }, a);
            var f = aRoot.GetComponent<FireBall>();
            if (f != null) return (new Hit { Kind = "FireBall", Owner = HeroOf(f.owner), Target = Unit(f.Target), Damage = f.Damage, Critical = f.isCritical }, f);
            var h = aRoot.GetComponent<HealthPorjectile>();
            if (h != null) return (new Hit { Kind = "Heal", Owner = h.Owner, Target = Unit(h.Target), Damage = h.Damage }, h);
            return (null, null);
        }

        static Hero HeroOf(GameObject aObject) { return aObject == null ? null : aObject.GetComponent<Hero>(); }
        static Component Unit(GameObject aObject) { return aObject == null ? null : aObject.GetComponent<Target>(); }

        /// <summary>What a hero takes from a hero's blow: the matchups of Hero.OnHit.</summary>
        static float Matchup(T aTarget, T aAttacker)
        {
            // For example, a fire mage's blow at an earth warrior counts 1.7 times, and an
            // archer's at a fire mage 0.7 times. Unlisted pairs count once.
            switch (aTarget)
            {
                case T.WARRIOR_EARTH: return aAttacker == T.MAGE_FIRE ? 1.7f : 1f;
                case T.MAGE_FIRE: return aAttacker == T.WARRIOR_EARTH ? 0.51f : aAttacker == T.ARCHER_WIND ? 0.7f : 1f;
                case T.ARCHER_WIND: return aAttacker == T.MAGE_FIRE ? 0.35f : aAttacker == T.WARRIOR_EARTH ? 0.7f : aAttacker == T.ARCHER_WIND ? 0.3f : 1f;
                case T.SUPPORT_LIGHT: return aAttacker == T.ARCHER_WIND ? 0.15f : 1f;
                case T.FIRE_SUMMON: return aAttacker == T.ARCHER_WIND ? 1.75f : 1f;
            }
            return 1f;
        }

        float FightOut(Hero aHero)
        {
            // The lowest health the hero reached in the round, so a test can tell it was hurt even
            // after its health is restored at the end.
            float least = aHero.RoundHealth;
            // At most 300 waits of 0.1 s, about 30 s; least is updated after every wait, the last
            // included.
            for (int i = 0; i < 300 && Match.RounndIsLive; i++, least = Math.Min(least, aHero.RoundHealth)) Run("wait 0.1");
            return least;
        }

        [Fact]
        public void ACreepRoundIsWonWhenTheCreepsFallAndLostWhenTheHeroesDoAndTheHeroesComeBackEitherWay()
        {
            Open();
            var warrior = Buy(T.WARRIOR_EARTH);
            // Read before the round so the gold label can be checked against it after the win.
            int gold = Match.CurrentIncome;
            Run("click Canvas/ReadyButton");
            // Round 0 brings two creeps of level 1.
            Assert.Equal(new[] { 1, 1 }, Match.AllCreeps.Select(c => c.Level));
            Assert.True(Match.RounndIsLive);
            Assert.False(Active("Canvas/ReadyButton"));
            Assert.False(Active("Canvas/BuyWindow"));
            // The warrior was hurt at some point yet won.
            Assert.True(FightOut(warrior) < warrior.Health);
            Assert.Contains("Log: Won round 0", Log);
            // Health is back to full once the round ends, win or lose.
            Assert.Equal(warrior.Health, warrior.RoundHealth);
            Run("wait 1.1");
            Assert.Equal(warrior.StartPosition.transform.position, warrior.transform.position);
            Assert.Equal(1, Match.CurrentRound);
            // After the won round, the gold label reads the income from before the round plus 3.
            Assert.Equal((gold + 3).ToString(), Text("Canvas/Gold"));
            Assert.True(Active("Canvas/ReadyButton"));
            Assert.Empty(Match.AllCreeps);
            // Counted so the lost round can be shown to leave no new chest.
            int chests = Object.FindObjectsOfType<ChestObject>().Length;

            // Round 1: three creeps at level 2 are too many for one warrior.
            Run("click Canvas/ReadyButton");
            Assert.Equal(new[] { 2, 2, 2 }, Match.AllCreeps.Select(c => c.Level));
            Assert.True(FightOut(warrior) < warrior.Health);
            Assert.Contains("Log: Lost round 1", Log);
            // A lost creep round costs no hero: the warrior is alive, still the only hero, and
            // none died.
            Assert.True(!warrior.isDead && Match.AllHeroes.Single() == warrior && Match.DiedThisRound.Count == 0);
            Assert.Equal(warrior.Health, warrior.RoundHealth);
            Assert.Empty(Match.AllCreeps);
            Run("wait 1.1");
            Assert.DoesNotContain(Object.FindObjectsOfType<Creep>(), c => !c.isDead);
            Assert.Equal(chests, Object.FindObjectsOfType<ChestObject>().Length);
            Assert.Equal(warrior.StartPosition.transform.position, warrior.transform.position);
            Assert.Equal(2, Match.CurrentRound);
            // The score stays at 0 - 0 after a creep round won and one lost, as those rounds are
            // not scored.
            Assert.Equal("0 - 0", Text("Canvas/Score"));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AVersusRoundAgainstTheComputerIsFoughtWithBlowsProjectilesMatchupsBlocksStunsAndBurns()
        {
            // A fixed seed so the computer's heroes and the random rolls repeat from run to run.
            Random.InitState(5);
            Open();
            // The creep rounds are lost at once with no hero; round 2 is the first against the computer.
            Run("click Canvas/ReadyButton\nwait 0.1\nclick Canvas/ReadyButton\nwait 0.1");
            // The gold after the two lost creep rounds.
            Assert.Equal("10", Text("Canvas/Gold"));
            foreach (var type in new[] { T.WARRIOR_EARTH, T.WARRIOR_EARTH, T.MAGE_FIRE, T.MAGE_FIRE, T.ARCHER_WIND }) Buy(type);
            // The two warriors and the two mages merge, which leaves three heroes when the round
            // ends.
            WaitForMerges();
            Run("click Canvas/ReadyButton");
            // One enemy of a buyable kind for each hero, at its level.
            Assert.Equal(Match.AllHeroes.Select(h => h.Level), Match.AllEnemieHeroes.Select(h => h.Level));
            // Enemy kinds up to SUPPORT_LIGHT are the buyable ones, so no enemy is a summon at the
            // start.
            Assert.All(Match.AllEnemieHeroes, h => Assert.True(h.Team == 1 && h.HeroType <= T.SUPPORT_LIGHT));
            var everyone = Match.AllHeroes.Concat(Match.AllEnemieHeroes).ToList();
            var hurt = new HashSet<int>();
            Watch(40, () =>
            {
                // Notes each team that had a hero below full health in any frame.
                hurt.UnionWith(everyone.Where(h => h.RoundHealth < h.Health).Select(h => h.Team));
                return Match.RounndIsLive;
            });

            // Both teams were hurt.
            Assert.Equal(new[] { 0, 1 }, hurt.OrderBy(t => t));
            Assert.Contains(_hits, h => h.Kind == "Arrow");
            Assert.Contains(_hits, h => h.Kind == "FireBall");
            // Every shot at a hero lands as its matchup says; an archer's arrow may be blocked by a warrior.
            var shots = _hits.Where(h => h.Owner != null && h.Target is Hero && h.Kind != "Heal").ToList();
            foreach (var hit in shots)
            {
                var target = (Hero)hit.Target;
                // For example, a critical arrow of damage 10 from an archer at a fire mage gives
                // (int)(10 × 1.3 × 0.7) = (int)9.1, so "9". Only arrows apply the 1.3 crit factor
                // here.
                string expected = ((int)(hit.Damage * (hit.Kind == "Arrow" && hit.Critical ? 1.3f : 1f) * Matchup(target.HeroType, hit.Owner.HeroType))).ToString();
                // A warrior may block an archer's arrow, in which case "Blocked" shows instead of
                // the number.
                bool blocked = target.HeroType == T.WARRIOR_EARTH && hit.Owner.HeroType == T.ARCHER_WIND && hit.Texts.Contains("Blocked");
                Assert.True(blocked || hit.Texts.Contains(expected), hit.Kind + " of " + hit.Owner.HeroType + " at " + target.HeroType + ": " + expected + " not in " + string.Join(",", hit.Texts));
            }
            // At least one shot had a matchup other than 1, so the loop above did not check only
            // neutral pairs.
            Assert.Contains(shots, h => Matchup(((Hero)h.Target).HeroType, h.Owner.HeroType) != 1f);
            Assert.Contains(_texts, x => x.Text == "Blocked");
            Assert.Contains(_texts, x => x.Text == "Stunned");
            // A burn came up on an enemy hero.
            Assert.Contains(_effects.Keys, e => e.Item1 == "Burn(Clone)" && ((Hero)e.Item2).Team == 1);

            bool won = Log.Contains("Log: Won round 2");
            Assert.True(won || Log.Contains("Log: Lost round 2"));
            // A versus round is scored: one point to the winner.
            Assert.Equal(won ? "1 - 0" : "0 - 1", Text("Canvas/Score"));
            Run("wait 1.1");
            Assert.Empty(Match.AllEnemieHeroes);
            // After the round every enemy hero is either gone or dead.
            Assert.DoesNotContain(Object.FindObjectsOfType<Hero>(), h => h.Team == 1 && !h.isDead);
            Assert.All(Match.AllHeroes, h => Assert.Equal(h.Health, h.RoundHealth));
            Assert.Equal(3, Match.AllHeroes.Count);
            // Round 2 was the one fought, so round 3 is next.
            Assert.Equal(3, Match.CurrentRound);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AtLevelFourEverySkillDoesItsPartAgainstHeroes()
        {
            // The combat test scene's teams, set before the balancing data is in: all four kinds against two warriors.
            Load("CombatTesting");
            // Set before the balancing data is loaded, so these values are the ones the teams are
            // built with.
            CombatTestingManager.instance.Level = 4;
            CombatTestingManager.instance.Team1 = new List<T> { T.WARRIOR_EARTH, T.WARRIOR_EARTH };
            Hero warrior = null, archer = null, support = null;
            var summons = new HashSet<Hero>();
            // One flag for each skill, each set once its sign is seen in some frame.
            bool critical = false, quick = false, immortal = false, volley = false, meteor = false, mass = false, lone = false;
            Watch(12, () =>
            {
                // The heroes are taken from the first live frame; in this scene's order index 0 is
                // the warrior, 1 the archer, 2 the mage and 3 the support.
                if (warrior == null && Match.RounndIsLive)
                {
                    warrior = Match.AllHeroes[0]; archer = Match.AllHeroes[1]; support = Match.AllHeroes[3];
                    // The critical boost shows as a round crit above the base crit from the
                    // round's start.
                    critical = archer.RoundCritical > archer.Critical;
                }
                // Keeps stepping until the round has started.
                if (warrior == null) return true;
                // Player heroes of a type after NONE are taken as the summons.
                summons.UnionWith(Match.AllHeroes.Where(h => h.Team == 0 && h.HeroType > T.NONE));
                quick |= archer.RoundSpeed < archer.Speed;
                immortal |= warrior.IsImortal;
                // A volley is more than one arrow of the archer first appearing in the same frame.
                volley |= _new.Count(o => o.GetComponent<Arrow>() != null && o.GetComponent<Arrow>().owner == archer.gameObject) > 1;
                // A meteor appearing nearest an enemy hero.
                meteor |= _new.Any(o => o.name == "Meteor(Clone)" && UnitAt(o.position) is Hero h && h.Team == 1);
                // The distinct enemy heroes that got a "Stunned" text in this very frame.
                int stunned = _texts.Where(x => x.Time == Time.time && x.Text == "Stunned" && x.Unit is Hero h && h.Team == 1).Select(x => x.Unit).Distinct().Count();
                // A mass stun hits every enemy at once, and more than one of them.
                mass |= stunned > 1 && stunned == Match.AllEnemieHeroes.Count;
                // A single stun after 7 s is taken as the hammer's.
                lone |= stunned == 1 && Time.time > 7;
                // Stops once both the meteor and the lone stun have been seen, the last signs to
                // come.
                return !(meteor && lone);
            });

            Assert.True(critical, "CriticalBoostAttack");
            Assert.True(volley, "MultiArrowHit");
            Assert.True(quick && _effects.ContainsKey(("Speed(Clone)", archer)), "SuperSpeed");
            Assert.True(immortal && _effects.ContainsKey(("Shield(Clone)", warrior)), "Sheild_Imortal");
            // The shield blocks blows (not only arrows, which every warrior may block) before the warrior turns immortal.
            Assert.Contains(_texts, x => x.Text == "Blocked" && x.Unit == warrior && x.Time < 6 && !_hits.Any(h => h.Kind == "Arrow" && h.Target == warrior && h.Time == x.Time));
            Assert.True(lone, "HammerStun");
            Assert.True(mass, "MassIceStun");
            // The fire damage burns the target's neighbours from the mage's first blows, before the meteor falls.
            Assert.Contains(_effects, e => e.Key.Item1 == "Burn(Clone)" && e.Key.Item2 is Hero h && h.Team == 1 && e.Value < 8);
            Assert.True(meteor, "MeteorAOE");
            Assert.Single(summons, h => h.HeroType == T.FIRE_SUMMON);
            // The summoning adds one fire summon and two skeletons to the player's side.
            Assert.Equal(2, summons.Count(h => h.HeroType == T.SKELETTON_SUMMON));
            // A heal of the support landed in the same frame as a "6" over an enemy hero, so the
            // heal hurt the other side.
            Assert.Contains(_hits, h => h.Kind == "Heal" && h.Owner == support && _texts.Any(x => x.Text == "6" && x.Unit is Hero e && e.Team == 1 && x.Time == h.Time));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void AnEnemysSummonsJoinItsTeamAndItsHealsHurtThePlayersHeroes()
        {
            Load("CombatTesting");
            CombatTestingManager.instance.Level = 4;
            CombatTestingManager.instance.Team0 = new List<T> { T.WARRIOR_EARTH, T.WARRIOR_EARTH };
            CombatTestingManager.instance.Team1 = new List<T> { T.MAGE_FIRE, T.SUPPORT_LIGHT };
            // Steps until the enemy has a summon, or for at most 5 s.
            Watch(5, () => !Match.AllEnemieHeroes.Exists(h => h.HeroType > T.NONE));
            var summons = Object.FindObjectsOfType<Hero>().Where(h => h.HeroType > T.NONE).ToList();
            Assert.NotEmpty(summons);
            // Each summon joins the enemy's list only, never the player's.
            Assert.All(summons, h => Assert.True(h.Team == 1 && Match.AllEnemieHeroes.Contains(h) && !Match.AllHeroes.Contains(h)));

            // The heal damage of its healer hits the player's heroes beside the healed one, never its own team.
            Watch(10, () => Match.RounndIsLive);
            // The frames in which the enemy healer's heals landed.
            var heals = _hits.Where(h => h.Kind == "Heal" && h.Owner.Team == 1).Select(h => h.Time).ToList();
            Assert.Contains(_texts, x => heals.Contains(x.Time) && x.Text == "6" && x.Unit is Hero e && e.Team == 0);
            // In those frames the "6" comes up over the player's heroes and never over the
            // enemy's.
            Assert.DoesNotContain(_texts, x => heals.Contains(x.Time) && x.Text == "6" && x.Unit is Hero e && e.Team == 1);
        }

        [Fact]
        public void AWarriorsBlowsAtAMageAndAnArcherLandAtTheirMatchups()
        {
            Load("CombatTesting");
            CombatTestingManager.instance.Level = 1;
            CombatTestingManager.instance.Team0 = new List<T> { T.WARRIOR_EARTH };
            CombatTestingManager.instance.Team1 = new List<T> { T.MAGE_FIRE, T.ARCHER_WIND };
            Hero warrior = null;
            // Keeps stepping until a player hero exists, then while the round lasts; the warrior
            // found is kept for the check below.
            Watch(30, () => (warrior = warrior ?? Match.AllHeroes.FirstOrDefault()) == null || Match.RounndIsLive);
            var blows = _texts.Where(x => x.Unit is Hero h && h.Team == 1).ToList();
            Assert.NotEmpty(blows);
            Assert.All(blows, x =>
            {
                float matchup = Matchup(((Hero)x.Unit).HeroType, T.WARRIOR_EARTH);
                // With RoundDamage 10 at an archer (0.7), the text must be "7", or "9" for a crit
                // (10 × 1.3 × 0.7 = 9.1).
                Assert.Contains(x.Text, new[] { (int)(warrior.RoundDamage * matchup), (int)(warrior.RoundDamage * 1.3f * matchup) }.Select(n => n.ToString()));
            });
        }

        [Fact]
        public void TheSpeedSkillEndsBackAtTheItemsQuickerAttack()
        {
            Open();
            // Bought straight into slot 0 and levelled to 4, with no merging.
            var archer = Match.BuyHero(T.ARCHER_WIND, 0);
            while (archer.Level < 4) archer.LevelUp();
            // A Quicker attack item, which goes to the first hero.
            ItemManager.instance.ItemSlots[0].Init(ItemManager.ITEM_ENUM.ATTACK_SPEEDBOOST, 0.25f, null, "Quicker attack");
            Run("wait 0.1");
            archer.StartRound();
            // The item divides the speed value by 1.25; a base of 1 gives 0.8.
            float quick = archer.Speed / 1.25f;
            Assert.Equal(quick, archer.RoundSpeed, 3);
            Run("wait 5.5");
            // About 5.5 s in, the speed skill has pushed the value below the item's.
            Assert.True(archer.RoundSpeed < quick);
            Run("wait 4");
            // About 4 s later the skill has ended and the value is back at the item's.
            Assert.Equal(quick, archer.RoundSpeed, 3);
        }

        [Fact]
        public void AMagesMeteorWaitsForTargetsBetweenFights()
        {
            Load("CombatTesting");
            CombatTestingManager.instance.Level = 3;
            CombatTestingManager.instance.Team0 = new List<T> { T.MAGE_FIRE, T.WARRIOR_EARTH, T.WARRIOR_EARTH, T.WARRIOR_EARTH };
            CombatTestingManager.instance.Team1 = new List<T> { T.ARCHER_WIND };
            // Four heroes against one archer end round 0 within 21 s, and the meteor waiting for
            // targets after the fight throws nothing.
            Run("wait 21");
            Assert.Contains(Log, l => l == "Log: Won round 0");
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheSummonsSkillsDoTheirPartAgainstCreeps()
        {
            Open();
            // Starts creep round 0 with no hero, which is lost at once, so the heroes below are
            // bought between rounds.
            Run("click Canvas/ReadyButton\nwait 0.1");
            // A mage and a healer of level 4, as eight merged ones would be.
            foreach (var type in new[] { T.MAGE_FIRE, T.SUPPORT_LIGHT })
            {
                var hero = Match.BuyHero(type, 0);
                while (hero.Level < 4) hero.LevelUp();
            }
            Run("click Canvas/ReadyButton");
            Hero fire = null;
            float swing = 0;
            bool cleaved = false, healed = false;
            var shots = new List<(Hit Hit, bool Boosted)>();
            var health = new Dictionary<Target, float>();
            Watch(20, () =>
            {
                fire = fire ?? Match.AllHeroes.FirstOrDefault(h => h.HeroType == T.FIRE_SUMMON);
                // The fire summon's blow (its attack's hit event) cleaves the creeps next to its target: they lose
                // health with no number.
                if (fire != null && !fire.isDead && swing < 0.3f && fire.anim["Attack"].time >= 0.3f)
                {
                    var struck = fire.GetClosestTarget();
                    // A creep within 0.75 of the struck one lost health since the last frame, yet
                    // no text came up over it this frame.
                    cleaved |= Match.AllCreeps.Any(c => c != struck && Vector3.Distance(c.transform.position, struck.transform.position) < 0.75f
                        && health.TryGetValue(c, out float before) && c.Health < before && !_texts.Any(x => x.Time == Time.time && x.Unit == c));
                }
                swing = fire == null ? 0 : fire.anim["Attack"].time;
                // Fireballs at creeps that landed this frame, each marked with whether the fire
                // summon was alive then.
                shots.AddRange(_hits.Where(h => h.Time == Time.time && h.Target is Creep && h.Kind == "FireBall").Select(h => (h, fire != null && !fire.isDead)));
                foreach (var unit in _units)
                {
                    var hero = unit as Hero;
                    if (hero != null && health.TryGetValue(hero, out float before) && !hero.isDead)
                        // A skeleton's blow heals it a tenth of its damage (the healer's heals are larger).
                        healed |= hero.HeroType == T.SKELETTON_SUMMON && Math.Abs(hero.RoundHealth - before - hero.RoundDamage * 0.1f) < 0.01f;
                    // Every unit's health is taken each frame, as the baseline for the next
                    // frame's checks.
                    health[unit] = hero != null ? hero.RoundHealth : ((Creep)unit).Health;
                }
                // Stops when the round ends or once both the cleave and the life steal have been
                // seen.
                return Match.RounndIsLive && !(cleaved && healed);
            });
            Assert.True(cleaved, "CleavAttack");
            Assert.True(healed, "LifeStealAttack");
            // While the fire summon lives, its boost makes every blow at a creep 1.2 times as strong.
            Assert.Contains(shots, s => s.Boosted);
            // A boosted critical fireball of damage 10 must show (int)(10 × 1.2 × 1.3) =
            // (int)15.6, so "15".
            Assert.All(shots, s => Assert.Contains(((int)(s.Hit.Damage * (s.Boosted ? 1.2f : 1f) * (s.Hit.Critical ? 1.3f : 1f))).ToString(), s.Hit.Texts));
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheCombatTestSceneFightsItsTwoTeamsOnceTheBalancingIsInAndLogsTheResult()
        {
            Load("CombatTesting");
            // No hero exists until the balancing data is in.
            Assert.Empty(Match.AllHeroes);
            Run("wait 0.2");
            Assert.Equal(new[] { T.WARRIOR_EARTH, T.ARCHER_WIND, T.MAGE_FIRE, T.SUPPORT_LIGHT }, Match.AllHeroes.Select(h => h.HeroType));
            Assert.Equal(new[] { T.WARRIOR_EARTH, T.WARRIOR_EARTH, T.ARCHER_WIND, T.MAGE_FIRE }, Match.AllEnemieHeroes.Select(h => h.HeroType));
            // Both teams are built at level 2.
            Assert.All(Match.AllHeroes.Concat(Match.AllEnemieHeroes), h => Assert.Equal(2, h.Level));
            Assert.True(Match.RounndIsLive);
            Assert.False(Active("Canvas/ReadyButton"));
            Assert.False(Active("Canvas/BuyWindow"));
            // At most 240 waits of 0.25 s, about 60 s, for the round to end.
            for (int i = 0; i < 240 && Match.RounndIsLive; i++) Run("wait 0.25");
            // Exactly one result is logged.
            Assert.Single(Log, l => l == "Log: Won round 0" || l == "Log: Lost round 0");
            Run("wait 1.1");
            Assert.DoesNotContain(Object.FindObjectsOfType<Hero>(), h => h.Team == 1 && !h.isDead);
            Assert.False(Active("Canvas/ReadyButton"));
            // The scene fights once: the round counter stays at 0 and the ready button stays
            // hidden.
            Assert.Equal(0, Match.CurrentRound);
            Assert.Empty(Exceptions());
        }
    }
}
