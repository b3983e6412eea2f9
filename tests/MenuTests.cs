/*
 * Drives the game in-process with the same text commands the host program reads (wait, click,
 * type, mouse), then checks scene names, active objects, texts, PlayerPrefs, the log and the files
 * under Folder/store. Most tests first call ToMenu, which sets the consent preference so the start
 * screen leads straight to the menu. Some tests change shared static state before loading or
 * restarting: the PLAYFAB_STORE environment variable, Balancing.BalancingData and PlayerPrefs keys
 * such as SelecedHero. Where those changes fall against Restart and the waits decides which step
 * they affect.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>The start, sign-in and the menu's jobs, played from the start screen with the host's commands.</summary>
    public class MenuTests : Game
    {
        /// <summary>
        /// Setting result_gdpr to 1 before loading skips the consent screen that the first test has
        /// to Accept. The one-second wait is what the sign-in test needs for loading to finish and
        /// the name popup to open.
        /// </summary>
        void ToMenu()
        {
            PlayerPrefs.SetInt("result_gdpr", 1);
            Load("_StartScreen");
            Run("wait 1");
        }

        [Fact]
        public void StartScreenAsksForConsentOnceThenGoesToTheMenu()
        {
            Load("_StartScreen");
            Assert.Equal("GDPR", Scene);
            Run("click Canvas/Accept");
            Assert.Equal("AppodealDemo", Scene);
            // A restart from the start screen must go straight to the menu, so the accepted
            // consent has to outlive Restart.
            Restart("_StartScreen");
            Assert.Equal("AppodealDemo", Scene);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void NewDeviceGetsAnAccountAndTheNamePromptAndAKnownDeviceGetsItsDataBack()
        {
            // Right after loading only the loading panel shows. One second later, sign-in and data
            // loading must have finished, leaving the name popup for a new device and balancing
            // data with version 1.2.
            Load("AppodealDemo");
            Assert.True(Active("Menu_HeroSelection/Loading"));
            Assert.StartsWith("Loading", Text("Menu_HeroSelection/Loading/Text"));
            Run("wait 1");
            Assert.True(Active("Menu_HeroSelection/NamePopup"));
            Assert.False(Active("Menu_HeroSelection/Loading"));
            Assert.Equal("1.2", Balancing.BalancingData["VersionNumber"]);
            // A new device must get exactly one player file in the store.
            Assert.Single(Directory.GetFiles(Path.Combine(Folder, "store", "players")));

            Run("type Menu_HeroSelection/NamePopup/Field Rowan\nclick Menu_HeroSelection/NamePopup/OK\nwait 2");
            // WonGame(0) counts a win for the first hero, which the last assertion reads back as
            // Hero1Wins 1.
            PlayFabHandler.instance.WonGame(0);
            Run("wait 2");
            // After the restart the same device must get its name and wins back without the popup.
            Restart("AppodealDemo");
            Run("wait 2");
            Assert.False(Active("Menu_HeroSelection/NamePopup"));
            Assert.Equal("Rowan", Text("Menu_HeroSelection/Name"));
            Assert.Equal("Level 1", Text("Menu_HeroSelection/Level"));
            Assert.Equal(1, PlayFabHandler.instance.myData.Hero1Wins);
            Assert.Empty(Exceptions());
        }

        [Fact]
        public void ASignInOrADataLoadThatFailsClosesTheLoadingAndIsTriedAgainLater()
        {
            // No connection: a file stands where the store's folder would be.
            string store = Path.Combine(Folder, "store"), offline = Path.Combine(Folder, "offline", "store");
            // A file named offline means the folder Folder/offline/store can never be made, so
            // every store access under it fails.
            File.WriteAllText(Path.Combine(Folder, "offline"), "");
            System.Environment.SetEnvironmentVariable("PLAYFAB_STORE", offline);
            // Clearing the balancing data lets the assertion below prove that a later retry loaded
            // it again.
            Balancing.BalancingData = null;
            Load("AppodealDemo");
            Run("wait 1");
            Assert.Contains(Log, l => l.StartsWith("Error: Playfab Login Failure"));
            Assert.False(Active("Menu_HeroSelection/Loading"));
            // The working store is restored without reloading the scene; within five seconds the
            // retry must sign in and open the name popup.
            System.Environment.SetEnvironmentVariable("PLAYFAB_STORE", store);
            Run("wait 5");
            Assert.True(Active("Menu_HeroSelection/NamePopup"));
            Assert.NotNull(Balancing.BalancingData);

            // The connection drops between the sign-in and the player's data.
            Restart("AppodealDemo");
            // The switch comes after Restart but before the first wait, so the sign-in still
            // succeeds and the data load after it fails, as the expected log line shows.
            System.Environment.SetEnvironmentVariable("PLAYFAB_STORE", offline);
            Balancing.BalancingData = null;
            Run("wait 1");
            Assert.Contains(Log, l => l.StartsWith("Error: Got error retrieving user data"));
            Assert.False(Active("Menu_HeroSelection/Loading"));
            System.Environment.SetEnvironmentVariable("PLAYFAB_STORE", store);
            Run("wait 5");
            // No name was typed in this test, so the recovered data must hold the name Player.
            Assert.Equal("Player", PlayFabHandler.instance.myData.Name);
            Assert.NotNull(Balancing.BalancingData);
            Assert.False(Active("Menu_HeroSelection/Loading"));
        }

        [Fact]
        public void TooShortANameIsRefusedAndTheOldOneStays()
        {
            Load("AppodealDemo");
            Run("wait 1\ntype Menu_HeroSelection/NamePopup/Field Rowan\nclick Menu_HeroSelection/NamePopup/OK\nwait 2");
            // The two-letter name Al must be refused: the shown name stays Rowan and the loading
            // panel must not stay open.
            Run("click Menu_HeroSelection/ChangeName\ntype Menu_HeroSelection/NamePopup/Field Al\nclick Menu_HeroSelection/NamePopup/OK\nwait 2");
            Assert.Equal("Rowan", Text("Menu_HeroSelection/Name"));
            Assert.False(Active("Menu_HeroSelection/Loading"));
            // The restart checks that the refused name was not saved either.
            Restart("AppodealDemo");
            Run("wait 2");
            Assert.Equal("Rowan", Text("Menu_HeroSelection/Name"));
        }

        [Fact]
        public void AnotherVersionInTheTitleDataOpensTheUpdateWindow()
        {
            // The store folder is made first, so the edited title data is in place before ToMenu
            // loads it.
            Directory.CreateDirectory(Path.Combine(Folder, "store"));
            var shipped = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "PlayFab", "TitleData.json"));
            // The shipped title data is copied with 1.2 turned into 1.3. The sign-in test shows
            // the expected version is 1.2, so this mismatch must open the update window naming
            // 1.3.
            File.WriteAllText(Path.Combine(Folder, "store", "TitleData.json"), shipped.Replace("\"1.2\"", "\"1.3\""));
            ToMenu();
            Assert.True(Active("Menu_HeroSelection/VersionWindow"));
            Assert.Contains("1.3", Text("Menu_HeroSelection/VersionWindow/Panel/Frame/Text"));
        }

        [Fact]
        public void TheCarouselSnapsToTheSwipedHeroRemembersItAndLocksThePackHeroes()
        {
            ToMenu();
            Assert.Equal("Locked until level 3", Text("Menu_HeroSelection/Skill"));
            // A drag from x 900 to 300, 600 pixels to the left, must snap the carousel one hero
            // on, to index 1, within two seconds.
            Run("mouse down 900 900\nmouse move 600 900\nmouse move 300 900\nmouse up 300 900\nwait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("SelecedHero"));
            Assert.Equal("Level 3", Text("Menu_HeroSelection/Level"));
            Assert.Equal("Starts with a random item", Text("Menu_HeroSelection/Skill"));
            Assert.Equal("Play", Text("Menu_HeroSelection/Play/Text"));

            // A second 600-pixel drag, from 1000 to 400, reaches index 2. That hero's pack isn't
            // bought, so Play turns into Unlock and the lock shows.
            Run("mouse down 1000 900\nmouse move 700 900\nmouse move 400 900\nmouse up 400 900\nwait 2");
            Assert.Equal(2, PlayerPrefs.GetInt("SelecedHero"));
            Assert.Equal("Unlock", Text("Menu_HeroSelection/Play/Text"));
            Assert.True(Active("Menu_HeroSelection/Locked"));

            // The selection is kept in the SelecedHero preference, so after a restart through the
            // start screen the menu must come back on hero 2.
            Restart("_StartScreen");
            Run("wait 3");
            Assert.Equal(2, Object.FindObjectOfType<Menu_HeroSelection>().SelectedHero);
        }

        [Fact]
        public void TheLeaderboardShowsTheStatisticSentAtTheMenusStart()
        {
            ToMenu();
            // Both lists must hold a single line: Guest at 14, the statistic sent when the menu
            // started.
            Run("click Menu_HeroSelection/LeaderboardButton\nwait 0.5");
            Assert.Equal("1. Guest  14\n", Text("Canvas/LeaderboardWindow/Top10"));
            Assert.Equal("1. Guest  14\n", Text("Canvas/LeaderboardWindow/AroundYou"));
            Run("click Canvas/LeaderboardWindow/Close");
            Assert.False(Active("Canvas/LeaderboardWindow"));
        }

        [Fact]
        public void SettingsToggleShowNewsAndResetWipesEverything()
        {
            ToMenu();
            // The settings window needs about 1.5 seconds to open. A News text other than Offline
            // shows the news was fetched.
            Run("click Menu_HeroSelection/SettingsButton\nwait 1.5");
            Assert.Equal("Version 1.2", Text("Canvas/Settings/Panel/Version"));
            Assert.NotEqual("Offline", Text("Canvas/Settings/Panel/News"));
            Run("click Canvas/Settings/Panel/Music\nclick Canvas/Settings/Panel/Sound");
            Assert.Equal("Music: OFF", Text("Canvas/Settings/Panel/Music/Text"));
            Assert.Equal("Audio: OFF", Text("Canvas/Settings/Panel/Sound/Text"));
            Run("click Canvas/Settings/Panel/Close\nwait 1.5");
            Assert.False(Active("Canvas/Settings/Background"));
            // Reset must delete the consent preference and send the player back to the GDPR scene.
            Run("click Menu_HeroSelection/SettingsButton\nwait 1.5\nclick Canvas/Settings/Panel/Reset\nwait 0.1");
            Assert.False(PlayerPrefs.HasKey("result_gdpr"));
            Assert.Equal("GDPR", Scene);
        }

        [Fact]
        public void AnUnpaidPurchaseBuysNothingAndAPaidOneUnlocksTheHeroesOrRemovesTheAds()
        {
            ToMenu();
            // Without PayNextPurchase the purchase isn't paid, so the hero pack flag stays 0.
            Run("click Menu_HeroSelection/ShopButton\nwait 1.5\nclick Canvas/Shop/Panel/HeroPack\nwait 0.5");
            Assert.Equal(0, PlayerPrefs.GetInt("HasBoughtHeroes"));
            Run("click Canvas/Shop/Panel/Close\nwait 1.5");
            Assert.False(Active("Canvas/Shop/Background"));

            // PayNextPurchase is called before each purchase that should be paid: once for the
            // hero pack and once for removing ads.
            StandInStore.PayNextPurchase();
            Run("click Menu_HeroSelection/ShopButton\nwait 1.5\nclick Canvas/Shop/Panel/HeroPack\nwait 1.5");
            Assert.Equal(1, PlayerPrefs.GetInt("HasBoughtHeroes"));
            StandInStore.PayNextPurchase();
            Run("click Menu_HeroSelection/ShopButton\nwait 1.5\nclick Canvas/Shop/Panel/NoAds\nwait 1.5");
            Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
            Run("click Menu_HeroSelection/ShopButton\nwait 1.5");
            Assert.False(Active("Canvas/Shop/Panel/NoAds"));
            Assert.False(Active("Canvas/Shop/Panel/HeroPack"));

            // Clearing the log leaves only the restart's lines. No Appodeal.show there means
            // RemoveAds stops the interstitial the menu otherwise shows.
            Log.Clear();
            Restart("AppodealDemo");
            Assert.DoesNotContain(Log, l => l.Contains("Appodeal.show"));
        }

        [Fact]
        public void TheMenuShowsAnInterstitialAd()
        {
            ToMenu();
            Assert.Contains(Log, l => l.Contains("Appodeal.show(INTERSTITIAL)"));
        }

        [Fact]
        public void TheGameScreenAppliesTheBalancingDataTheMenuHolds()
        {
            ToMenu();
            // The edit goes into the static balancing data the menu already holds, changing
            // RoundTime from 25 to 40.
            Balancing.BalancingData["BalancingStats"] = Balancing.BalancingData["BalancingStats"].Replace("\"RoundTime\":25", "\"RoundTime\":40");
            Run("click Menu_HeroSelection/Play\nwait 2");
            Assert.Equal("_GameScreen", Scene);
            // The clock must read between 35 and 40. The old value of 25 would fail, and the lower
            // bound allows for time passing after the game screen opens.
            Assert.InRange(int.Parse(Text("Canvas/Time")), 35, 40);
        }

        [Fact]
        public void ALockedHeroOpensTheShopInsteadOfASearch()
        {
            ToMenu();
            // The restart makes the menu read hero 3 as selected. With no hero pack bought, Play
            // must open the shop and start no search.
            PlayerPrefs.SetInt("SelecedHero", 3);
            Restart("AppodealDemo");
            Run("wait 3\nclick Menu_HeroSelection/Play\nwait 1.5");
            Assert.True(Active("Canvas/Shop/Background"));
            Assert.False(Active("Canvas/SearchWindow/Versus"));
        }

        [Fact]
        public void BeforeTheTutorialTheMatchAgainstTheComputerStartsAtOnce()
        {
            ToMenu();
            // HasShownTutorial isn't set here, so Play must show the versus screen within half a
            // second. A second later the match against the computer must start, recorded both in
            // the preference and in GameManager.
            Run("click Menu_HeroSelection/Play\nwait 0.5");
            Assert.True(Active("Canvas/SearchWindow/Versus"));
            Run("wait 1");
            Assert.Equal("_GameScreen", Scene);
            Assert.Equal(1, PlayerPrefs.GetInt("isFightingAi"));
            Assert.True(GameManager.instance.isFightingAi);
        }

        [Fact]
        public void AfterTheTutorialARivalIsFoundInFourToSixSecondsUnlessCancelled()
        {
            PlayerPrefs.SetInt("HasShownTutorial", 1);
            ToMenu();
            Run("click Menu_HeroSelection/Play");
            float waited = 0;
            // Steps single frames, adding up their time, until the versus screen opens or seven
            // seconds pass. The 0.05 margins around 4 and 6 allow for the time being counted in
            // whole frames.
            for (; !Active("Canvas/SearchWindow/Versus") && waited < 7; waited += Host.CommandReader.FrameTime) Reader.Frame();
            Assert.InRange(waited, 3.95f, 6.05f);
            Assert.NotEqual("", Text("Canvas/SearchWindow/Versus/Name2"));
            Run("wait 1.1");
            Assert.Equal("_GameScreen", Scene);

            Restart("AppodealDemo");
            // Cancelling one second in and then waiting 8 seconds, past the six by which a rival
            // would be found, must leave the menu with no versus screen.
            Run("wait 1\nclick Menu_HeroSelection/Play\nwait 1\nclick Canvas/SearchWindow/Panel/Cancel\nwait 8");
            Assert.Equal("AppodealDemo", Scene);
            Assert.False(Active("Canvas/SearchWindow/Versus"));
        }

        [Fact]
        public void ComingBackFromAWonMatchShowsVictoryAndSavesTheHeroesProgress()
        {
            ToMenu();
            // LastGameResult is set to 1 before the menu scene loads again, which must then show
            // Victory and not Defeat.
            PlayFabHandler.instance.LastGameResult = 1;
            PlayFabHandler.instance.WonGame(0);
            Run("scene AppodealDemo\nwait 2");
            Assert.True(Active("Menu_HeroSelection/WinLose/Victory"));
            Assert.False(Active("Menu_HeroSelection/WinLose/Defeat"));
            // The store must hold exactly one player file, with Hero1Wins and Hero1Row each saved
            // as the string 1 after one WonGame(0).
            var saved = File.ReadAllText(Directory.GetFiles(Path.Combine(Folder, "store", "players")).Single());
            Assert.Contains("\"Hero1Wins\": \"1\"", saved);
            Assert.Contains("\"Hero1Row\": \"1\"", saved);
        }
    }
}
