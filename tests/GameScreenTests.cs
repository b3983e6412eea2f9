/*
 * Drives the match screen through the host's command reader, typing clicks, drags and waits as a
 * player would, then checks scene objects, UI texts, preferences and the saved player file.
 * GameScreen readies each test and its helpers buy a card of a kind, wait out merges and play a
 * fight to its end. Each test opens the scene (or loads the menu, or restarts) before touching
 * Match, BuyWindow.instance or Board.instance, since those singletons exist only once the scene is
 * loaded. Shared state lives in those singletons and PlayerPrefs, which the Game base resets for
 * every test instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using T = Hero.HeroTypeEnum;
using Item = ItemManager.ITEM_ENUM;

namespace Tests
{
    /// <summary>
    /// The match's screen as a fresh program opens it: no balancing data yet (the first buy phase waits for it and
    /// for the player's data), chance seeded, the preferences the menu writes before it loads the screen.
    /// </summary>
    public abstract class GameScreen : Game
    {
        protected GameScreen()
        {
            Balancing.BalancingData = null;
            // A fixed seed makes every deal and item draw repeat from run to run, so assertions
            // that depend on which cards come out give the same result each time.
            Random.InitState(1);
        }

        /// <summary>
        /// Read on each use rather than cached, so after Restart it refers to whatever instance the
        /// newly loaded scene has set.
        /// </summary>
        protected static GameManager Match { get { return GameManager.instance; } }

        /// <summary>
        /// The keys go in before Load so the screen finds them when it starts; the half-second wait
        /// lets the first frames run so the buy window has dealt before the test reads it.
        /// </summary>
        protected void Open(bool aTutorial = false, int aHero = 0)
        {
            PlayerPrefs.SetInt("result_gdpr", 1);
            // 0 means the tutorial is still to be shown, so aTutorial true opens the screen with
            // the tutorial running; the default hides it, which the first test checks.
            PlayerPrefs.SetInt("HasShownTutorial", aTutorial ? 0 : 1);
            PlayerPrefs.SetInt("SelecedHero", aHero);
            PlayerPrefs.SetInt("isFightingAi", 1);
            Load("_GameScreen");
            Run("wait 0.5");
        }

        /// <summary>"X Y" of a screen point, or of where the camera shows a unit on the board.</summary>
        protected static string At(Vector3 aScreen) { return Mathf.RoundToInt(aScreen.x) + " " + Mathf.RoundToInt(aScreen.y); }
        /// <summary>
        /// Projects the unit's world position to screen pixels through the main camera and drops
        /// depth, so mouse commands land on the unit.
        /// </summary>
        protected static string At(Component aUnit) { return At(Camera.main.WorldToScreenPoint(aUnit.transform.position)); }

        /// <summary>Taps a card of that kind, rerolling while none is dealt (as long as rerolls are left).</summary>
        protected Hero Buy(T aType)
        {
            var window = BuyWindow.instance;
            int slot;
            // The search runs before the bound check, so slot keeps the last result even when
            // rerolls run out; rerolls is read once up front because spending rerolls changes the
            // window's count. With two rerolls and no match in three deals, the loop stops with
            // slot at -1 and the assertion fails. Only active slots count, since a bought card's
            // slot is hidden.
            for (int i = 0, rerolls = window.AvalibleReRolls; (slot = window.AllSlots.FindIndex(s => s.gameObject.activeSelf && s.heroType == aType)) < 0 && i < rerolls; i++)
                Run("click Canvas/BuyWindow/ReRoll");
            Assert.True(slot >= 0, "no " + aType + " dealt");
            // The found index maps directly to the slot's object name, Slot0 to Slot3.
            Run("click Canvas/BuyWindow/Slot" + slot);
            // A buy appends its hero to AllHeroes, as the first test checks, so the newest entry
            // is the one just bought.
            return Match.AllHeroes.Last();
        }

        protected void WaitForMerges()
        {
            // Polls at most 60 quarter-second waits, about 15 seconds of game time, and does not
            // fail when time runs out; the caller's next assertions do.
            for (int i = 0; i < 60 && Match.AllHeroes.Exists(h => h.MergeTarget != null); i++) Run("wait 0.25");
        }

        /// <summary>Ready, and the fight until its end (the heroes are back on their places a second later).</summary>
        protected void Fight(float aSeconds = 40)
        {
            Run("click Canvas/ReadyButton");
            // Steps in quarter seconds, so the default 40 seconds allows up to 160 waits before
            // the check below fails.
            for (float t = 0; Match.RounndIsLive && t < aSeconds; t += 0.25f) Run("wait 0.25");
            Assert.False(Match.RounndIsLive);
            Run("wait 1.1");
        }
    }

    /// <summary>The game screen's jobs between the fights, played with the commands a player types.</summary>
    public class GameScreenTests : GameScreen
    {
        /// <summary>
        /// For each kind, the texts expected on a dealt card's Name, Type and Cost labels, in the
        /// order the deal check reads them; its keys are also the four kinds counted in the deck.
        /// </summary>
        static readonly Dictionary<T, string[]> Cards = new Dictionary<T, string[]>
        {
            { T.WARRIOR_EARTH, new[] { "Warrior", "Earth", "1" } }, { T.ARCHER_WIND, new[] { "Archer", "Wind", "1" } },
            { T.MAGE_FIRE, new[] { "Mage", "Fire", "2" } }, { T.SUPPORT_LIGHT, new[] { "Healer", "Light", "2" } },
        };

        [Fact]
        public void BuyingFromTheSlotsTakesTheGoldAndAnEmptyPurseBuysNothing()
        {
            Open();
            Assert.False(Active("Canvas/TutorialManager"));
            // A fresh match starts with 3 gold. With cards costing 1 or 2, buying a 2 then a 1
            // leaves 0, so later cards are refused.
            Assert.Equal("3", Text("Canvas/Gold"));
            int bought = 0, refused = 0;
            for (int i = 0; i < 4; i++)
            {
                var slot = BuyWindow.instance.AllSlots[i];
                int gold = Match.CurrentIncome, heroes = Match.AllHeroes.Count;
                Run("click Canvas/BuyWindow/Slot" + i);
                // The branch follows the gold held before the tap, so a card is expected to sell
                // exactly when the purse covers its cost.
                if (gold >= slot.cost)
                {
                    bought++;
                    Assert.Equal(heroes + 1, Match.AllHeroes.Count);
                    Assert.Equal(slot.heroType, Match.AllHeroes.Last().HeroType);
                    Assert.Equal((gold - slot.cost).ToString(), Text("Canvas/Gold"));
                    Assert.False(slot.gameObject.activeSelf);
                }
                else
                {
                    refused++;
                    Assert.Equal(heroes, Match.AllHeroes.Count);
                    Assert.Equal(gold.ToString(), Text("Canvas/Gold"));
                    Assert.True(Active("Canvas/BuyWindow/Slot" + i));
                }
            }
            // Holds only if the seeded deal mixes affordable and too-dear cards, so both branches
            // above are exercised.
            Assert.True(bought > 0 && refused > 0);
            Assert.All(Match.AllHeroes, h => Assert.True(h.StartPosition.isOccupied && h.transform.position == h.StartPosition.transform.position));

            // On a full board the tap's exception is logged, as the event system does, and the next command runs.
            Board.instance.AllWaypoints.ForEach(w => w.isOccupied = true);
            // Enough gold that only the full board can make the tap fail.
            Match.CurrentIncome = 9;
            // Both commands go in one Run, so reaching the close shows that a thrown tap does not
            // stop the reader.
            Run("click Canvas/BuyWindow/Slot" + BuyWindow.instance.AllSlots.FindIndex(s => s.gameObject.activeSelf) + "\nclick Canvas/BuyWindow/Close");
            Assert.StartsWith("Exception: ArgumentOutOfRangeException", Exceptions().First());
            Assert.False(Active("Canvas/BuyWindow"));
        }

        [Fact]
        public void EachDealShowsFourCardsFromTheShuffledDeckAndTwoRerollsDealAgain()
        {
            Open();
            var window = BuyWindow.instance;
            var dealt = new List<T>();
            void Deal()
            {
                for (int i = 0; i < 4; i++)
                {
                    var card = Cards[window.AllSlots[i].heroType];
                    Assert.Equal(card, new[] { "Name", "Type", "Cost" }.Select(l => Text("Canvas/BuyWindow/Slot" + i + "/" + l)).ToArray());
                    dealt.Add(window.AllSlots[i].heroType);
                }
                // A deck of 16 of each kind: what is dealt comes out of it.
                Assert.All(Cards.Keys, k => Assert.Equal(16, window.AllCards.Count(c => c == k) + dealt.Count(c => c == k)));
            }
            Deal();
            // Four kinds of 16 make 64 cards; four are on the table, leaving 60.
            Assert.Equal(60, window.AllCards.Count);
            Run("click Canvas/BuyWindow/ReRoll");
            // After one of the two rerolls the label shows one left; after the second the button
            // is hidden.
            Assert.Equal("1x", Text("Canvas/BuyWindow/ReRoll/Count/Label"));
            Deal();
            Run("click Canvas/BuyWindow/ReRoll");
            Assert.False(Active("Canvas/BuyWindow/ReRoll"));
            Deal();
            // Three deals of four took 12 cards, leaving 52: rerolled cards do not go back into
            // the deck.
            Assert.Equal(52, window.AllCards.Count);
            Assert.Equal(4, dealt.Distinct().Count());

            // Ready with no hero loses the creep round at once; the next buy phase deals four new cards and pays.
            Run("click Canvas/ReadyButton\nwait 0.2");
            Assert.Equal(1, Match.CurrentRound);
            Deal();
            // The new buy phase takes four more: 52 minus 4 is 48.
            Assert.Equal(48, window.AllCards.Count);
            Assert.True(Active("Canvas/ReadyButton"));
            Assert.Equal(Match.CurrentIncome.ToString(), Text("Canvas/Gold"));
            Assert.Equal("24", Text("Canvas/Time"));
        }

        [Fact]
        public void TwoLevelOnesMergeIntoALevelTwoAndTwoLevelTwosIntoALevelThree()
        {
            // The tutorial's opening deal is what makes the first three slots merge as checked
            // below.
            Open(aTutorial: true);
            Run("click Canvas/BuyWindow/Slot0\nclick Canvas/BuyWindow/Slot1\nclick Canvas/BuyWindow/Slot2");
            var first = Match.AllHeroes[0];
            WaitForMerges();
            // Two of the three merged into a level-two hero while the third stays level one.
            Assert.Equal(new[] { 2, 1 }, Match.AllHeroes.Select(h => h.Level));
            // The merge keeps the earlier-bought hero object and removes the other.
            Assert.Same(first, Match.AllHeroes[0]);
            Assert.Equal("Level 2", Text("Canvas/DeckManager/Slot1/Card0/Level"));
            Assert.False(Active("Canvas/DeckManager/Slot1/Card2"));

            // The fight brings the next buy phase, whose deal and gold make the fourth buy
            // possible.
            Fight();
            Run("click Canvas/BuyWindow/Slot0");
            WaitForMerges();
            Assert.Same(first, Match.AllHeroes.Single());
            Assert.Equal(3, first.Level);
            // Each level multiplies a level-one health of 120 by 1.4, so level three holds 120 ×
            // 1.4 × 1.4 = 235.2, compared to three decimals.
            Assert.Equal(120 * 1.4f * 1.4f, first.Health, 3);
            Assert.Equal("Level 3", Text("Canvas/DeckManager/Slot1/Card0/Level"));
            // Only one Hero object is left in the scene, so the merged heroes were destroyed, not
            // just delisted.
            Assert.Single(Object.FindObjectsOfType<Hero>());
        }

        [Fact]
        public void AHeroDraggedBetweenFightsGoesToTheFreePlaceUnderTheFingerButNotInAFight()
        {
            Open();
            var hero = Buy(T.WARRIOR_EARTH);
            var from = hero.StartPosition;
            // Picks the free team spawn place furthest from the hero's own, so the drop point
            // cannot be mistaken for the start.
            var to = Board.instance.AllWaypoints.Where(w => w.WaypointType == Waypoint.WaypointTypeEnum.Team1Spawn && !w.isOccupied)
                .OrderBy(w => -Vector3.Distance(w.transform.position, from.transform.position)).First();
            Run($"mouse down {At(hero)}\nmouse move {At(to)}\nmouse up {At(to)}");
            Assert.Same(to, hero.StartPosition);
            Assert.True(to.isOccupied);
            Assert.False(from.isOccupied);
            Assert.Equal(to.transform.position, hero.transform.position);
            Assert.False(hero.isHoldingHero);

            // Half a second into the fight, when a drag must no longer move the hero.
            Run("click Canvas/ReadyButton\nwait 0.5");
            Run($"mouse down {At(hero)}\nmouse up {At(from)}");
            Assert.Same(to, hero.StartPosition);
            Assert.False(from.isOccupied);
        }

        [Fact]
        public void TheDeckShowsACardPerHeroInARowPerKindAndWhatTheDeckCounters()
        {
            Open();
            Buy(T.WARRIOR_EARTH);
            Assert.Equal("Warrior", Text("Canvas/DeckManager/Slot1/Card0/Name"));
            Assert.Equal("Level 1", Text("Canvas/DeckManager/Slot1/Card0/Level"));
            // A lone warrior gives the deck the text of what warriors counter.
            Assert.Equal("Counters: Archers", Text("Canvas/DeckManager/DeckInfo"));
            Buy(T.ARCHER_WIND);
            // With a warrior and an archer the label reads Mixed; the second archer switches it to
            // what archers counter.
            Assert.Equal("Mixed", Text("Canvas/DeckManager/DeckInfo"));
            Buy(T.ARCHER_WIND);
            Assert.Equal("Counters: Mages", Text("Canvas/DeckManager/DeckInfo"));
            // Rows hold one kind each, starting at Slot1 in the order kinds were bought, so the
            // archers fill Slot2 and the warrior row keeps a single card.
            Assert.Equal(new[] { "Archer", "Archer" }, new[] { 0, 1 }.Select(i => Text("Canvas/DeckManager/Slot2/Card" + i + "/Name")).ToArray());
            Assert.False(Active("Canvas/DeckManager/Slot1/Card1"));
            WaitForMerges();
            // The merged archer now fills one card at level two and the second card hides.
            Assert.Equal("Level 2", Text("Canvas/DeckManager/Slot2/Card0/Level"));
            Assert.False(Active("Canvas/DeckManager/Slot2/Card1"));
            Assert.Equal("Counters: Mages", Text("Canvas/DeckManager/DeckInfo"));
        }

        [Fact]
        public void ACardSellsItsHeroForItsValueAndOnlyTheFirstSalePays()
        {
            Open();
            var warrior = Buy(T.WARRIOR_EARTH);
            Buy(T.ARCHER_WIND);
            int gold = Match.CurrentIncome;
            Run("click Canvas/DeckManager/Slot1/Card0");
            // A level-one warrior is offered for 1 gold; No closes the window without selling.
            Assert.Equal("1 gold", Text("Canvas/SellHeroWindow/Cost"));
            Run("click Canvas/SellHeroWindow/No");
            Assert.False(Active("Canvas/SellHeroWindow"));
            Assert.Equal(2, Match.AllHeroes.Count);

            Run("click Canvas/DeckManager/Slot1/Card0\nclick Canvas/SellHeroWindow/Yes");
            // Unity's overloaded equality reports a destroyed object as null, so the sold hero's
            // object is gone.
            Assert.True(warrior == null);
            Assert.Equal((gold + 1).ToString(), Text("Canvas/Gold"));
            Assert.Equal(T.ARCHER_WIND, Match.AllHeroes.Single().HeroType);
            Assert.Equal("Archer", Text("Canvas/DeckManager/Slot1/Card0/Name"));
            // The archer row moved up into Slot1, leaving Slot2 empty.
            Assert.False(Active("Canvas/DeckManager/Slot2/Card0"));
            Assert.False(Active("Canvas/SellHeroWindow"));

            Run("click Canvas/DeckManager/Slot1/Card0");
            // The second sale offers 0 gold and leaves the purse as the first sale left it.
            Assert.Equal("0 gold", Text("Canvas/SellHeroWindow/Cost"));
            Run("click Canvas/SellHeroWindow/Yes");
            Assert.Empty(Match.AllHeroes);
            Assert.Equal((gold + 1).ToString(), Text("Canvas/Gold"));
            // Every place on the board is free once both heroes are sold.
            Assert.All(Board.instance.AllWaypoints, w => Assert.False(w.isOccupied));
        }

        [Fact]
        public void AChestOpensIntoAnItemThatADragGivesToAnotherHeroAndItWorksInTheFight()
        {
            Open(aTutorial: true);
            Run("click Canvas/BuyWindow/Slot0\nclick Canvas/BuyWindow/Slot1\nclick Canvas/BuyWindow/Slot2");
            WaitForMerges();
            // After the merge two heroes stand, so the items below have two possible holders.
            Fight();
            // The tutorial's won creep round always drops a chest; a tap on it opens it.
            var chest = Object.FindObjectOfType<ChestObject>();
            var items = ItemManager.instance;
            Assert.False(Active("Canvas/ItemManager/Item0"));
            Run($"mouse down {At(chest)}\nmouse up {At(chest)}\nwait 1");
            var item = items.ItemSlots[0];
            Assert.True(Active("Canvas/ItemManager/Item0"));
            Assert.NotEqual(Item.None, item.CurrentItem);
            Assert.NotEqual("", Text("Canvas/ItemManager/Item0/Info/Description"));
            Hero a = Match.AllHeroes[0], b = Match.AllHeroes[1];
            // A new item targets the first hero at once and lights that hero's selection effect.
            Assert.Same(a, item.currentTarget);
            Assert.True(a.SelectedItemEffect.activeSelf);

            // Pressed, dragged off the item and let go over the other hero, which keeps its place.
            Run($"mouse down {At(item.transform.position)}\nmouse move {At(b)}\nwait 0.1\nmouse up {At(b)}");
            Assert.Same(b, item.currentTarget);
            Assert.False(a.SelectedItemEffect.activeSelf);
            // Dropping an item on a hero moves only the item; the hero stays on its place.
            Assert.Equal(b.StartPosition.transform.position, b.transform.position);

            // Any of the eleven items can come: draws into the second slot until each has come and it holds the
            // quicker attack, then into the third until it holds the health item. Both go to the first hero.
            var kinds = new HashSet<Item>();
            var second = items.ItemSlots[1];
            // Up to 500 draws; hiding the slot before each draw lets the draw fill it again rather
            // than a later slot.
            for (int i = 0; i < 500 && (kinds.Count < 11 || second.CurrentItem != Item.ATTACK_SPEEDBOOST); i++)
            {
                second.gameObject.SetActive(false);
                items.GainRandomSkill();
                kinds.Add(second.CurrentItem);
            }
            Assert.Equal(11, kinds.Count);
            var third = items.ItemSlots[2];
            for (int i = 0; i < 500 && third.CurrentItem != Item.HP_BOOST; i++)
            {
                third.gameObject.SetActive(false);
                items.GainRandomSkill();
            }
            Run("wait 0.1\nclick Canvas/ReadyButton");
            Assert.Same(a, second.currentTarget);
            // The quicker attack shows as a RoundSpeed below the base Speed, and the health item
            // adds 50 for the round.
            Assert.True(a.RoundSpeed < a.Speed);
            Assert.Equal(a.Health + 50, a.RoundHealth);
            // Each blow heals the warrior its life gain; the heal must not take the item's health away.
            var creeps = Match.AllCreeps.ToDictionary(c => c, c => c.Health);
            // Runs frames, at most 600, until a creep within 1.2 units of the warrior has lost
            // health, taken as the first blow landing.
            for (int i = 0; i < 600 && !creeps.Any(c => c.Key.Health < c.Value && Vector3.Distance(c.Key.transform.position, a.transform.position) < 1.2f); i++)
                Reader.Frame();
            // One more frame lets the heal from that blow apply before the check.
            Reader.Frame();
            Assert.True(a.RoundHealth > a.Health, a.RoundHealth + " after the first blow");
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void TheTutorialShowsItsPagesAndItsStepsRoundByRound()
        {
            Open(aTutorial: true);
            Assert.True(Active("Canvas/TutorialManager/Page0"));
            Assert.True(Active("Canvas/TutorialManager/Step1"));
            Run("click Canvas/BuyWindow/ReRoll");
            // During the tutorial a reroll tap leaves the count at two.
            Assert.Equal(2, BuyWindow.instance.AvalibleReRolls);
            // Three Next taps walk pages 0 to 2; the last closes the background and step 1.
            Run("click Canvas/TutorialManager/bg/Next");
            Assert.False(Active("Canvas/TutorialManager/Page0"));
            Assert.True(Active("Canvas/TutorialManager/Page1"));
            Run("click Canvas/TutorialManager/bg/Next");
            Assert.True(Active("Canvas/TutorialManager/Page2"));
            Run("click Canvas/TutorialManager/bg/Next");
            Assert.False(Active("Canvas/TutorialManager/bg"));
            Assert.False(Active("Canvas/TutorialManager/Page2"));
            Assert.False(Active("Canvas/TutorialManager/Step1"));

            // Round 0 won: its chest shows step 2.
            Run("click Canvas/BuyWindow/Slot0");
            Fight();
            Assert.False(Active("Canvas/TutorialManager/Step2"));
            // Step 2 appears only a few seconds after the fight, not at its end.
            Run("wait 3");
            Assert.True(Active("Canvas/TutorialManager/Step2"));
            Assert.True(Active("Canvas/TutorialManager/bg"));

            // Round 1 without heroes is lost at once; round 2 deals archers and asks to sell and buy them.
            Run("click Canvas/DeckManager/Slot1/Card0\nclick Canvas/SellHeroWindow/Yes\nclick Canvas/ReadyButton\nwait 0.2");
            Assert.Equal(2, Match.CurrentRound);
            Assert.True(Active("Canvas/TutorialManager/Step3"));
            Assert.Equal("Archer", Text("Canvas/BuyWindow/Slot0/Name"));
            Assert.False(Active("Canvas/TutorialManager/Step4"));
            // Buying the dealt archer and selling it brings up step 4.
            Run("click Canvas/BuyWindow/Slot0\nclick Canvas/DeckManager/Slot1/Card0\nclick Canvas/SellHeroWindow/Yes");
            Assert.True(Active("Canvas/TutorialManager/Step4"));
            Assert.False(Active("Canvas/TutorialManager/Step5"));
            Run("click Canvas/ReadyButton\nwait 0.2");
            Assert.Equal(3, Match.CurrentRound);
            Assert.True(Active("Canvas/TutorialManager/Step5"));
        }

        [Fact]
        public void AMatchLostToTheComputerGoesBackToTheMenuWithTheDefeatSaved()
        {
            // Consent is given up front, so the menu goes straight on to Play.
            PlayerPrefs.SetInt("result_gdpr", 1);
            Load("_StartScreen");
            Run("wait 1\nclick Menu_HeroSelection/Play\nwait 1.5");
            Assert.Equal("_GameScreen", Scene);
            // With no heroes each ready loses a round; at most eight tries, stopping once the menu
            // scene loads.
            for (int i = 0; i < 8 && Scene == "_GameScreen"; i++) Run("click Canvas/ReadyButton\nwait 0.1");
            Assert.Equal("AppodealDemo", Scene);
            // The match ended after exactly five lost rounds.
            Assert.Equal(5, Log.Count(l => l.Contains("Lost round")));
            Run("wait 2");
            Assert.True(Active("Menu_HeroSelection/WinLose/Defeat"));
            Assert.False(Active("Menu_HeroSelection/WinLose/Victory"));
            Assert.Equal(1, PlayerPrefs.GetInt("HasShownTutorial"));
            // Exactly one player file is expected in the store, and it must hold the recorded
            // loss.
            var saved = File.ReadAllText(Directory.GetFiles(Path.Combine(Folder, "store", "players")).Single());
            Assert.Contains("\"Hero1Loses\": \"1\"", saved);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void FromLevelThreeEachHeroBringsItsOwnPerk()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "store", "players"));
            // The file's DeviceId matches the device set by the Game base, so the restarted
            // program loads this player with each hero at level 3.
            File.WriteAllText(Path.Combine(Folder, "store", "players", "P1.json"), "{ \"PlayFabId\": \"P1\", \"DeviceId\": \"device-1\", \"Data\": "
                + "{ \"Hero1Level\": \"3\", \"Hero2Level\": \"3\", \"Hero3Level\": \"3\", \"Hero4Level\": \"3\" } }");
            PlayerPrefs.SetInt("HasShownTutorial", 1);
            for (int hero = 0; hero < 4; hero++)
            {
                // Cleared on every pass, as in the constructor, so each restart waits for
                // balancing data again.
                Balancing.BalancingData = null;
                PlayerPrefs.SetInt("SelecedHero", hero);
                // Restart keeps the folder and preferences, so the player file and the selected
                // hero carry over.
                Restart("_GameScreen");
                Run("wait 0.5");
                // Hero 0 gets a third reroll, hero 1 an item at the start and hero 2 a starting
                // gold of 4 instead of 3.
                Assert.Equal(hero == 0 ? 3 : 2, BuyWindow.instance.AvalibleReRolls);
                Assert.Equal(hero == 1, Active("Canvas/ItemManager/Item0"));
                // Hero 1's item comes before any hero can take it: dragged off and let go, it stays untargeted.
                if (hero == 1)
                    Run($"mouse down {At(ItemManager.instance.ItemSlots[0].transform.position)}\nmouse move 540 1800\nmouse up 540 1800");
                Assert.Equal(hero == 2 ? "4" : "3", Text("Canvas/Gold"));
                // Hero 3 sells without losing money: every sale pays, not only the first.
                int gold = Match.CurrentIncome;
                Buy(T.WARRIOR_EARTH);
                Buy(T.ARCHER_WIND);
                Run("click Canvas/DeckManager/Slot1/Card0\nclick Canvas/SellHeroWindow/Yes\nclick Canvas/DeckManager/Slot1/Card0");
                Assert.Equal(hero == 3 ? "1 gold" : "0 gold", Text("Canvas/SellHeroWindow/Cost"));
                Run("click Canvas/SellHeroWindow/Yes");
                // Warrior and archer cost 1 each, so gold drops by 2; the first sale returns 1,
                // giving gold minus 1, and only hero 3's second sale pays another 1, ending back
                // at gold.
                Assert.Equal(gold - (hero == 3 ? 0 : 1), Match.CurrentIncome);
            }
            Assert.Empty(Exceptions());
        }
    }
}
