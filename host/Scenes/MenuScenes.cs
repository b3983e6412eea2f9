/*
 * Registers the builders of three scenes and, for the menu, makes its objects and wires their
 * fields and buttons to the game's handlers. The start screen holds only a camera and the loading
 * component; the consent scene holds a text and an Accept button bound to ConsentScreen. BuildMenu
 * creates a disabled GameManager, the Photon manager and the network connection, then builds the
 * search, shop, settings and leaderboard windows before the hero selection, so its buttons can be
 * bound to those windows' methods; the search window is assigned to the menu last.
 */
using AppodealAds.Unity.Common;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The start screen, the ads SDK's consent screen and the menu, "AppodealDemo".</summary>
    public static class MenuScenes
    {
        public static void Register()
        {
            // _StartScreen is the scene Program loads when no name is given on its command line.
            Engine.RegisterScene("_StartScreen", () =>
            {
                Build.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
                Build.Add<loading>("loading");
            });
            Engine.RegisterScene("GDPR", () =>
            {
                Build.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
                var canvas = Build.Object("Canvas").transform;
                Build.Text("Consent", canvas, "Ads help keep this game free. May our partners use your data to show you ads that suit you?");
                // The ConsentScreen sits on the canvas object itself and is made before the
                // button, so consent.Accept can be passed to it.
                var consent = canvas.gameObject.AddComponent<ConsentScreen>();
                Build.Button("Accept", canvas, consent.Accept);
            });
            Engine.RegisterScene("AppodealDemo", BuildMenu);
        }

        /// <summary>The PlayFabHandler prefab, which GameManager.playfabPrefb holds in every scene that needs it.</summary>
        public static GameObject PlayFabHandlerPrefab()
        {
            var prefab = Engine.MakePrefab(Build.Object("PlayFabHandler"));
            // The handler goes on the prefab object, not on an object of this scene.
            var handler = prefab.AddComponent<PlayFabHandler>();
            // Four sprites with red at 0, 0.2, 0.4 and 0.6, so each portrait differs.
            for (int i = 0; i < 4; i++) handler.PortratPictures.Add(Build.Sprite(new Color(0.2f * i, 0.5f, 0.8f)));
            return prefab;
        }

        static void BuildMenu()
        {
            Build.MainCamera(new Vector3(0, 1, -10), Vector3.zero);
            var gameManager = Build.Add<GameManager>("GameManager");
            // Disabled, its Start does not run here; that Start would use _TutorialManager, which
            // this scene never sets.
            gameManager.enabled = false;
            // The GameManager lookup finds this object by name, so playfabPrefb is reachable even
            // though the component is disabled.
            gameManager.playfabPrefb = PlayFabHandlerPrefab();

            Build.Add<PhotonManager>("PhotonManager");
            Connection();

            var canvas = Build.Object("Canvas").transform;
            // The windows come first so their methods exist to bind to the menu's buttons; the
            // leaderboard starts inactive.
            var search = SearchWindow(canvas);
            var shop = Shop(canvas);
            var settings = Settings(canvas);
            var leaderboard = Build.Add<LeaderboardWindow>("LeaderboardWindow", canvas, false);
            leaderboard.Top10Text = Build.Text("Top10", leaderboard.transform);
            leaderboard.AroundYoutText = Build.Text("AroundYou", leaderboard.transform);
            Build.Button("Close", leaderboard.transform, leaderboard.CloseWindow);

            var menu = Build.Add<Menu_HeroSelection>("Menu_HeroSelection");
            var m = menu.transform;
            menu.obj = Build.Object("Carousel", m);
            // Four carousel entries 0.6 apart along z; x1 to x4 are the negatives of those
            // offsets, and min and max are the two ends.
            for (int i = 0; i < 4; i++) Build.Object("Hero" + i, menu.obj.transform).transform.localPosition = new Vector3(0, 0, 0.6f * i);
            menu.x1 = 0f; menu.x2 = -0.6f; menu.x3 = -1.2f; menu.x4 = -1.8f;
            menu.max = 0f; menu.min = -1.8f;
            menu.NameText = Build.Text("Name", m);
            menu.SkillText = Build.Text("Skill", m);
            menu.RowText = Build.Text("Row", m);
            menu.LevelText = Build.Text("Level", m);
            var vials = Build.Object("Vials", m).transform;
            // Each vial starts inactive inside its own active holder, five in all.
            for (int i = 0; i < 5; i++) menu.Vials5.Add(Build.Object("Vial", Build.Object("Holder" + i, vials).transform, false));
            menu.LockedOverlay = Build.Object("Locked", m, false);
            var play = Build.Button("Play", m, search.StartSearch);
            menu.PlayButtonText = Build.Text("Text", play.transform, "Play");
            // PhotonManager.Instance is looked up when the button is clicked, not when the scene
            // is built.
            Build.Button("Online", m, () => PhotonManager.Instance.StartGame());
            Build.Button("ShopButton", m, shop.OpenWindow);
            Build.Button("SettingsButton", m, settings.OpenWindow);
            Build.Button("LeaderboardButton", m, menu.ShowLeadbordPressed);
            Build.Button("ChangeName", m, menu.UpdateNameWindowOpen);

            // The name popup starts hidden; ChangeName opens it through the menu, and OK calls
            // UpdateName.
            menu.ChanegNamePopup = Build.Object("NamePopup", m, false);
            menu.ChanegNameText = Build.Text("Field", menu.ChanegNamePopup.transform);
            Build.Button("OK", menu.ChanegNamePopup.transform, menu.UpdateName);

            LoadingAndVersionWindows(menu);

            menu.WinLoseScreen = Build.Object("WinLose", m, false);
            menu.WinLoseScreen_Vicotry = Build.Text("Victory", menu.WinLoseScreen.transform, "Victory!").gameObject;
            menu.WinLoseScreen_Defeat = Build.Text("Defeat", menu.WinLoseScreen.transform, "Defeat").gameObject;
            // Closing deactivates the win and lose screen directly, without a menu method.
            Build.Button("Close", menu.WinLoseScreen.transform, () => menu.WinLoseScreen.SetActive(false));

            menu.SerachWindow = search;
        }

        /// <summary>NetworkConnection with its PhotonView, the same view id on every client.</summary>
        public static void Connection()
        {
            var connection = Build.Add<NetworkConnection>("NetworkConnection");
            // The view is added to the connection's own object and stored in pv before its id is
            // set.
            connection.pv = connection.gameObject.AddComponent<PhotonView>();
            connection.pv.viewID = 1;
        }

        /// <summary>The loading overlay with its dots, and the update window three levels above its text.</summary>
        public static void LoadingAndVersionWindows(Menu_HeroSelection aMenu)
        {
            aMenu.Loading = Build.Object("Loading", aMenu.transform, false);
            // The loading text sits inside the overlay, which starts inactive.
            aMenu.Loading.AddComponent<LoadingWindow>()._T = Build.Text("Text", aMenu.Loading.transform);
            var versionWindow = Build.Object("VersionWindow", aMenu.transform, false);
            // The text's path is VersionWindow/Panel/Frame/Text under the menu; only VersionWindow
            // starts inactive.
            aMenu.VersionMissmatch = Build.Text("Text", Build.Object("Frame", Build.Object("Panel", versionWindow.transform).transform).transform);
        }

        static SearchingForOpponent SearchWindow(Transform aCanvas)
        {
            var search = Build.Add<SearchingForOpponent>("SearchWindow", aCanvas);
            var s = search.transform;
            // Only the black background starts inactive; the panel with its text, door and Cancel
            // button is active.
            search.bgColor = Build.Image("Background", s, Color.black, false).gameObject;
            var panel = Build.Object("Panel", s).transform;
            panel.localPosition = new Vector3(-2043.9f, 60.8f, 0f);
            search._T = Build.Text("Text", panel);
            search.door = Build.Object("Door", panel);
            Build.Button("Cancel", panel, search.Cancel);
            // The versus screen starts inactive and holds the two players' name and level texts.
            search.vsScreen = Build.Object("Versus", s, false);
            var vs = search.vsScreen.transform;
            search._p1Name = Build.Text("Name1", vs);
            search._p1Level = Build.Text("Level1", vs);
            search._p2Name = Build.Text("Name2", vs);
            search._p2Level = Build.Text("Level2", vs);
            return search;
        }

        static ShopWindow Shop(Transform aCanvas)
        {
            var shop = Build.Add<ShopWindow>("Shop", aCanvas);
            shop.bgColor = Build.Image("Background", shop.transform, Color.black, false).gameObject;
            var panel = Build.Object("Panel", shop.transform).transform;
            panel.localPosition = new Vector3(1670.6f, -306f, 0f);
            // PlayFabHandler.instance is looked up only when a purchase completes.
            shop.heroPack1 = Product("HeroPack", panel, "heropack", () => PlayFabHandler.instance.BoughPack());
            shop.noads = Product("NoAds", panel, "noads", () => PlayFabHandler.instance.BoughNoAds());
            Build.Button("Close", panel, shop.CloseWindow);
            return shop;
        }

        static GameObject Product(string aName, Transform aPanel, string aProductId, System.Action aBought)
        {
            var item = Build.Object(aName, aPanel);
            var iap = item.AddComponent<IAPButton>();
            iap.productId = aProductId;
            // The listener ignores the Product it is given and just runs aBought.
            iap.onPurchaseComplete.AddListener(aProduct => aBought());
            // Clicking the item starts the purchase; aBought runs only when the IAPButton reports
            // the purchase complete.
            item.AddComponent<Button>().onClick.AddListener(iap.PurchaseProduct);
            return item;
        }

        static SettingsWindow Settings(Transform aCanvas)
        {
            var settings = Build.Add<SettingsWindow>("Settings", aCanvas);
            settings.bgColor = Build.Image("Background", settings.transform, Color.black, false).gameObject;
            var panel = Build.Object("Panel", settings.transform).transform;
            panel.localPosition = new Vector3(-2329.4f, -306f, 0f);
            // Each label is the Text child of its button and starts as "ON".
            settings.sound_txt = Build.Text("Text", Build.Button("Sound", panel, settings.ToggleSound).transform, "Audio: ON");
            settings.music_txt = Build.Text("Text", Build.Button("Music", panel, settings.ToggleMusic).transform, "Music: ON");
            settings.version_txt = Build.Text("Version", panel);
            settings._news = Build.Text("News", panel);
            Build.Button("Reset", panel, settings.ResetData);
            Build.Button("Close", panel, settings.CloseWindow);
            return settings;
        }
    }
}
