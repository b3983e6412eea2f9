/*
 * Builds the match scene entirely in code. BuildMatch makes the camera and event system, then the
 * GameManager and its effect and chest prefabs, the board with its waypoints, the three projectile
 * prefabs, the hero factory and the network manager, then the offline data, the damage text, the
 * loading overlay and the canvas, and returns the GameManager so the combat test scene can switch
 * on its test mode. Most helpers build an object, set its fields and turn it into a prefab with
 * Engine.MakePrefab. Order matters where one part feeds another: the stun effect and the
 * projectiles exist before the factory and the network manager that take them. EffectLifetime
 * removes effects once they stand alone.
 */
using System.Collections.Generic;
using Norritec.UltimateTextDamage;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// "_GameScreen", the match. BuildMatch makes what the combat test scene shares with it: every object the
    /// scripts look up by name, the prefabs they instantiate and the fields a scene file would set.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// The lambda drops the GameManager that BuildMatch returns; only CombatTestingScene uses
        /// it.
        /// </summary>
        public static void Register() { Engine.RegisterScene("_GameScreen", () => BuildMatch()); }

        /// <summary>
        /// BuildMatch makes one network skeleton prefab per entry, in this order: warrior, archer,
        /// mage, support. The two summons get none.
        /// </summary>
        static readonly Hero.HeroTypeEnum[] _buyable =
            { Hero.HeroTypeEnum.WARRIOR_EARTH, Hero.HeroTypeEnum.ARCHER_WIND, Hero.HeroTypeEnum.MAGE_FIRE, Hero.HeroTypeEnum.SUPPORT_LIGHT };

        /// <summary>The match's scene around its GameManager, which is returned.</summary>
        public static GameManager BuildMatch()
        {
            // Looks down at the board from behind team 0: the board fills the middle of the 1080x1920 screen.
            var camera = Build.MainCamera(new Vector3(0, 10f, -8.5f), new Vector3(52, 0, 0));
            // First, so that a press on an item is known before the board reads the mouse.
            Build.Add<EventSystem>("EventSystem");
            // The stun effect made here is also handed to the factory, where it becomes
            // HammerStun's effect, so it must exist before BuildFactory runs.
            var gameManager = Build.Add<GameManager>("GameManager");
            gameManager.playfabPrefb = MenuScenes.PlayFabHandlerPrefab();
            gameManager.StunnedEffect = StunEffect();
            gameManager.DamageEffect = Effect("DamageEffect");
            gameManager.ChestPrefab = Chest();
            BuildBoard();

            // Each projectile is built once and shared by the network manager, the heroes and the
            // creeps. The arrow takes no setup, yet it still gets its Explosion and Trail
            // children.
            var arrow = Projectile<Arrow>("Arrow", null);
            var fireBall = Projectile<FireBall>("FireBall", (f, explosion, trail) => { f.Explosion = explosion; f.Trail = trail; });
            var heal = Projectile<HealthPorjectile>("HealthProjectile", (h, explosion, trail) => { h.Explosion = explosion; h.Trail = trail; });
            BuildFactory(gameManager.StunnedEffect, arrow, fireBall, heal);

            var network = Build.Add<NetworkGameManager>("NetworkGameManager");
            network.Arrow = arrow;
            network.FireBallPrefab = fireBall;
            network.HealthPrefab = heal;
            foreach (var type in _buyable) network.HeroNetworkSkelettons.Add(Skeleton(type));
            if (NetworkConnection.instance == null)
            {
                // The menu's connection survives scene loads; a match opened directly makes its own, as leaving the
                // match clears it (NetworkGameManager.OnDestroy).
                MenuScenes.Connection();
            }

            // Balancing.LoadJson reads the title data that PlayFabHandler brings at sign-in: off only when the screen
            // is opened before that.
            Build.Add<OfflineData>("OfflineData").enabled = Balancing.BalancingData != null;
            // The camera is passed in so the damage text template can turn to face it.
            gameManager.textManagerInstance = TextDamage(camera);
            LoadingOverlay();
            BuildCanvas(gameManager);
            return gameManager;
        }

        static void BuildBoard()
        {
            var board = Build.Add<Board>("Board");
            board.tag = "Respawn";
            // The box's top sits at y = 0, since its center is at -0.05 and half its 0.1 height is
            // 0.05. Its 8.4 width reaches 4.2 each way, which covers the outermost points at x =
            // ±3 and z = ±3.3.
            var ground = board.gameObject.AddComponent<BoxCollider>();
            ground.center = new Vector3(0, -0.05f, 0);
            ground.size = new Vector3(8.4f, 0.1f, 8.4f);
            // Rows of 6, 5 and 6 points, 1.2 apart, on team 0's side; team 1's point 33 - id is the same one
            // mirrored through the board's middle.
            int id = 0;
            // Ids 0-5 fill row 0, ids 6-10 fill row 1 and ids 11-16 fill row 2, giving 17 points
            // per team. The mirrored ids run from 33 down to 17, so there are 34 waypoints in all.
            for (int row = 0; row < 3; row++)
            {
                int count = row == 1 ? 5 : 6;
                for (int column = 0; column < count; column++, id++)
                {
                    // With 6 points the x offset is (column - 2.5) * 1.2, which runs from -3 to 3.
                    // Row 1 has 5 points, at -2.4 to 2.4, so they sit between the other rows'
                    // points. Example: id 0 lands at (-3, 0, -0.9), and its mirror, id 33, lands
                    // at (3, 0, 0.9).
                    var place = new Vector3((column - (count - 1) / 2f) * 1.2f, 0, -0.9f - 1.2f * row);
                    board.AllWaypoints.Add(Point(board.transform, id, Waypoint.WaypointTypeEnum.Team1Spawn, place));
                    board.AllWaypoints.Add(Point(board.transform, 33 - id, Waypoint.WaypointTypeEnum.Team2Spawn, -place));
                }
            }
        }

        static Waypoint Point(Transform aBoard, int aId, Waypoint.WaypointTypeEnum aType, Vector3 aPlace)
        {
            var waypoint = Build.Add<Waypoint>("Waypoint" + aId, aBoard);
            waypoint.id = aId;
            waypoint.WaypointType = aType;
            // The position is set in world space, not relative to the board.
            waypoint.transform.position = aPlace;
            return waypoint;
        }

        /// <summary>
        /// The heroes, summons and creeps with their skills; the skill templates stay in the scene under "Skills",
        /// where the fire damage's effect is looked up.
        /// </summary>
        static void BuildFactory(GameObject aStun, GameObject aArrow, GameObject aFireBall, GameObject aHeal)
        {
            var factory = Build.Add<HeroesFactory>("HeroesFactory");
            // The health bar template has no parent and isDeck off. The deck cards build their own
            // bars with isDeck on.
            factory.HpBarPrefab = Engine.MakePrefab(HpBar("HpBar", null, false).gameObject);
            factory.Merge = Effect("Merge");
            factory.Images = new List<Sprite>();
            // Adds one sprite for each enum value from 0 through SKELETTON_SUMMON, so list index i
            // lines up with value i. Colours shift with i: for example, i = 2 gives (0.3, 0.4,
            // 0.7).
            for (int i = 0; i <= (int)Hero.HeroTypeEnum.SKELETTON_SUMMON; i++) factory.Images.Add(Build.Sprite(new Color(0.15f * i, 0.4f, 0.9f - 0.1f * i)));

            var skills = Build.Object("Skills").transform;
            // One Burn prefab serves as Effect2 for both the fire damage skill and the meteor.
            var burn = Effect("Burn");
            // This object is named "FireDamageAttack" under "Skills". Arrow finds it by that path
            // to reuse its Effect3 for burning.
            var fire = Skill<FireDamageAttack>(skills, s => { s.DamagePerSecond = 3; s.LifeTime = 4; s.Effect2 = burn; s.Effect3 = Effect("Poison"); });
            var meteor = Skill<MeteorAOE>(skills, s => { s.Cooldown = 12; s.DamagePerSecond = 4; s.LifeTime = 3; s.Effect = Effect("Meteor"); s.Effect2 = burn; s.Effect3 = Effect("MeteorImpact"); });
            // The summon skill's Effect holds the summoned hero's prefab object, not a visual
            // effect. That hero is built here, at level 3, with its own two skills.
            var fireSummon = Skill<SummonFireSkeleton>(skills, s => s.Effect = HeroPrefab(Hero.HeroTypeEnum.FIRE_SUMMON, 3,
                Skill<CleavAttack>(skills), Skill<ALL_BoostAttack>(skills, b => b.BoostAttack = 1.2f)).gameObject);
            // amountOfSkeletons = 2 asks for two skeletons per cast. The skeleton hero prefab sits
            // in Effect, as with the fire summon.
            var skeletons = Skill<SummonSkeleton>(skills, s => { s.amountOfSkeletons = 2; s.Effect = HeroPrefab(Hero.HeroTypeEnum.SKELETTON_SUMMON, 3,
                Skill<SuperSkeleton>(skills), Skill<LifeStealAttack>(skills)).gameObject; });

            // Skill i works from level i + 2. The summons come at level 3, so their first two skills work.
            var warrior = HeroPrefab(Hero.HeroTypeEnum.WARRIOR_EARTH, 1,
                Skill<HammerStun>(skills, s => { s.Cooldown = 8; s.StunTime = 1.5f; s.Effect = aStun; }),
                Skill<Sheild_MaxAttackers>(skills, s => { s.BlockChance = 20; s.MaxAttackers = 2; }),
                Skill<Sheild_Imortal>(skills, s => { s.Cooldown = 12; s.ActiveTimer = 3; s.Effect = Effect("Shield"); }));
            var archer = HeroPrefab(Hero.HeroTypeEnum.ARCHER_WIND, 1,
                Skill<MultiArrowHit>(skills),
                Skill<CriticalBoostAttack>(skills, s => s.SkillCritBoost = 1.5f),
                // RoundSpeed is the wait between attacks: half of it is twice as quick.
                Skill<SuperSpeed>(skills, s => { s.Cooldown = 10; s.ActiveTimer = 4; s.SpeedBoost = 0.5f; s.Effect = Effect("Speed"); }));
            // The archer prefab carries the shared arrow prefab, so its arrows use the same
            // template as the network manager and the creeps.
            archer.Arrow = aArrow;
            // The mage reuses the three skills made above. They come first because the fire
            // summon's hero prefab has to be built before it can be stored in the skill.
            var mage = HeroPrefab(Hero.HeroTypeEnum.MAGE_FIRE, 1, fire, meteor, fireSummon);
            mage.FireBallPrefab = aFireBall;
            var support = HeroPrefab(Hero.HeroTypeEnum.SUPPORT_LIGHT, 1,
                Skill<HealDoesDamage>(skills, s => s.Damage = 6),
                Skill<MassIceStun>(skills, s => { s.Cooldown = 15; s.StunTime = 2; }),
                skeletons);
            support.HealthPrefab = aHeal;
            // The list holds the four main heroes, then the two summoned heroes, read back from
            // the summon skills' Effect objects.
            factory.Heroes.AddRange(new[] { warrior, archer, mage, support, fireSummon.Effect.GetComponent<Hero>(), skeletons.Effect.GetComponent<Hero>() });

            // Warriors and giants get no projectile, archers and trolls shoot the shared arrow,
            // and mages shoot the fireball. The float is each creep's attack cooldown.
            factory.Creeps.Add(CreepPrefab(Creep.CreepTypeEnum.WARRIOR, 1.2f, null, null));
            factory.Creeps.Add(CreepPrefab(Creep.CreepTypeEnum.ARCHER, 1.5f, aArrow, null));
            factory.Creeps.Add(CreepPrefab(Creep.CreepTypeEnum.MAGE, 1.8f, null, aFireBall));
            factory.Creeps.Add(CreepPrefab(Creep.CreepTypeEnum.GIANT, 2f, null, null));
            factory.Creeps.Add(CreepPrefab(Creep.CreepTypeEnum.TROLL, 1.6f, aArrow, null));
        }

        /// <summary>
        /// Each skill object is named after its type and placed under "Skills". Lookups by name,
        /// such as Arrow's search for "FireDamageAttack", depend on this. The setup runs after the
        /// component is added.
        /// </summary>
        static T Skill<T>(Transform aSkills, System.Action<T> aSetup = null) where T : Skill
        {
            var skill = Build.Add<T>(typeof(T).Name, aSkills);
            aSetup?.Invoke(skill);
            return skill;
        }

        /// <summary>
        /// A hero: Hero and an Animation on the root (the stun cross-fades it), its markers, and a model whose
        /// Animation (Hero.anim) calls HitEventScript.OnHit part way through Attack.
        /// </summary>
        static Hero HeroPrefab(Hero.HeroTypeEnum aType, int aLevel, params Skill[] aSkills)
        {
            // The root's Animation has no hit event. Only the model's clips call OnHit, and
            // HitEventScript sits on the model to receive that call.
            var hero = Build.Add<Hero>(aType.ToString());
            hero.HeroType = aType;
            hero.Level = aLevel;
            hero.Skills.AddRange(aSkills);
            HeroClips(hero.gameObject, null);
            // The damage number anchor floats 1 unit above the hero.
            Build.Object("DamageNumber", hero.transform).transform.localPosition = new Vector3(0, 1, 0);
            // Both markers are built with false, so they start hidden until code shows them.
            hero.SelectedItemEffect = Build.Object("SelectedItemEffect", hero.transform, false);
            hero.BigParticle = Build.Object("BigParticle", hero.transform, false);
            var model = Build.Object("Model", hero.transform);
            model.AddComponent<HitEventScript>();
            hero.anim = HeroClips(model, "OnHit");
            // The Hero component on the object that was made into a prefab is returned, not
            // MakePrefab's result.
            Engine.MakePrefab(hero.gameObject);
            return hero;
        }

        static Animation HeroClips(GameObject aObject, string aHitEvent)
        {
            // All four clips are added, but only Attack (0.6 s, played once) carries the hit
            // event, placed at 0.3. Passing null gives a clip with no event.
            return Animate(aObject, Build.Clip("Idle", 1f, WrapMode.Loop), Build.Clip("Run", 0.8f, WrapMode.Loop),
                Build.Clip("Attack", 0.6f, WrapMode.Once, aHitEvent, 0.3f), Build.Clip("Death", 1f, WrapMode.Once));
        }

        static Animation Animate(GameObject aObject, params AnimationClip[] aClips)
        {
            var animation = aObject.AddComponent<Animation>();
            // Each clip is stored under its own name, so it can be played by that name.
            foreach (var clip in aClips) animation.AddClip(clip, clip.name);
            return animation;
        }

        /// <summary>A creep: its legacy Animation's Attack01 calls HitAnimationEvent; AnimationAttackTime is its cooldown.</summary>
        static Creep CreepPrefab(Creep.CreepTypeEnum aType, float aAttackTime, GameObject aArrow, GameObject aFireBall)
        {
            var creep = Build.Add<Creep>("Creep" + aType);
            creep.CreatureType = aType;
            creep.AnimationAttackTime = aAttackTime;
            creep.Arrow = aArrow;
            creep.FireBallPrefab = aFireBall;
            // Attack01 fires HitAnimationEvent at 0.4 of its 0.8 length. Idle and Run loop, while
            // Attack01 and Dead play once.
            creep.AnimLegacy = Animate(creep.gameObject, Build.Clip("Idle", 1f, WrapMode.Loop), Build.Clip("Attack01", 0.8f, WrapMode.Once, "HitAnimationEvent", 0.4f),
                Build.Clip("Run", 0.8f, WrapMode.Loop), Build.Clip("Dead", 1f, WrapMode.Once));
            Engine.MakePrefab(creep.gameObject);
            return creep;
        }

        /// <summary>The other player's hero as the master shows it: moved and animated from the network.</summary>
        static GameObject Skeleton(Hero.HeroTypeEnum aType)
        {
            // A skeleton has no Hero or skills. Its model's clips carry no hit event, since the
            // network drives it.
            var skeleton = Build.Add<NetworkSkeletton>("Skeleton" + aType);
            skeleton.HeroType = aType;
            Build.Object("DamageNumber", skeleton.transform).transform.localPosition = new Vector3(0, 1, 0);
            skeleton.anim = HeroClips(Build.Object("Model", skeleton.transform), null);
            return Engine.MakePrefab(skeleton.gameObject);
        }

        static GameObject Projectile<T>(string aName, System.Action<T, GameObject, GameObject> aEffects) where T : Component
        {
            var projectile = Build.Add<T>(aName);
            // Explosion starts hidden and Trail starts shown. Both wait while they are children of
            // the projectile and only count down their lifetime once detached. The setup action is
            // given both child objects even when it ignores them.
            aEffects?.Invoke(projectile, Build.Add<EffectLifetime>("Explosion", projectile.transform, false).gameObject,
                Build.Add<EffectLifetime>("Trail", projectile.transform).gameObject);
            return Engine.MakePrefab(projectile.gameObject);
        }

        /// <summary>An effect's placeholder: an empty object that goes once it has played.</summary>
        static GameObject Effect(string aName, float aLifetime = 2f)
        {
            // The object becomes a prefab before EffectLifetime is added, and the component then
            // goes onto the returned object. Lifetime defaults to 2 s; the stun effect uses 6 s.
            var effect = Engine.MakePrefab(Build.Object(aName));
            effect.AddComponent<EffectLifetime>().lifetime = aLifetime;
            return effect;
        }

        /// <summary>The ice crystal: when the stun ends the units show testCrystalAnim and drop the other two.</summary>
        static GameObject StunEffect()
        {
            var stun = Effect("StunnedEffect", 6f);
            // The crystal's children are found by these names. testCrystalAnim starts hidden, and
            // Box001 and testCrystal start shown.
            var crystal = Build.Object("testCrystal (2)", stun.transform).transform;
            Build.Object("testCrystalAnim", crystal, false);
            Build.Object("Box001", crystal);
            Build.Object("testCrystal", crystal);
            return stun;
        }

        static GameObject Chest()
        {
            var chest = Build.Add<ChestObject>("Chest");
            // The chest has two one-second clips, played once each: "flyin" and "open".
            chest.anim = Animate(chest.gameObject, Build.Clip("flyin", 1f, WrapMode.Once), Build.Clip("open", 1f, WrapMode.Once));
            return Engine.MakePrefab(chest.gameObject);
        }

        /// <summary>A health bar: three Images, the fill at child 2, and the level Text at 2/0/0 inside the object i.</summary>
        static FollowChar HpBar(string aName, Transform aParent, bool aDeck)
        {
            var bar = Build.Add<FollowChar>(aName, aParent);
            bar.isDeck = aDeck;
            // The order of these three calls sets the child indices. Fill must be built third so
            // that it is child 2, and Info then Level under it complete the 2/0/0 path.
            bar.h = Build.Image("Back", bar.transform, Color.black);
            bar.h2 = Build.Image("Frame", bar.transform, Color.gray);
            bar.h3 = Build.Image("Fill", bar.transform, Color.green);
            bar.i = Build.Object("Info", bar.h3.transform);
            Build.Text("Level", bar.i.transform);
            return bar;
        }

        static UltimateTextDamageManager TextDamage(Camera aCamera)
        {
            var manager = Build.Add<UltimateTextDamageManager>("UltimateTextDamage");
            var template = Build.Text("DamageText", null);
            // The number shows critical hits in yellow and damage over time in green.
            var number = template.gameObject.AddComponent<DamaggeNumber>();
            number.txtObj = template;
            number.aCriticalColor = Color.yellow;
            number.aDotColor = Color.green;
            template.gameObject.AddComponent<LookAtCameraTextDamage>().trCamera = aCamera.transform;
            var offset = template.gameObject.AddComponent<RandomizeOffsetX>();
            // RandomizeOffsetX gets its Animator added on the same template object.
            offset.animator = template.gameObject.AddComponent<Animator>();
            manager.textTemplate = Engine.MakePrefab(template.gameObject);
            return manager;
        }

        /// <summary>The menu's object, its script off: PlayFabHandler opens and closes its loading overlay here.</summary>
        static void LoadingOverlay()
        {
            // The script is disabled, so its own menu behaviour does not run in the match. Only
            // the windows built onto it are used.
            var menu = Build.Add<Menu_HeroSelection>("Menu_HeroSelection");
            menu.enabled = false;
            MenuScenes.LoadingAndVersionWindows(menu);
            // A new player's sign-in opens the name popup; a title data of another version, the update window.
            menu.ChanegNamePopup = Build.Object("NamePopup", menu.transform, false);
        }

        /// <summary>The canvas, laid out in screen pixels.</summary>
        static void BuildCanvas(GameManager aGameManager)
        {
            var canvas = Build.Object("Canvas").transform;
            // The three labels share y = 1840 near the top. At x = 120, 540 and 960 they sit at
            // the left, centre and right of the 1080-wide screen.
            Build.Object("gameelements", canvas);
            aGameManager.GoldText = Label("Gold", canvas, 120, 1840);
            aGameManager.TimeText = Label("Time", canvas, 540, 1840);
            aGameManager.ScoreText = Label("Score", canvas, 960, 1840);

            var buy = Build.Add<BuyWindow>("BuyWindow", canvas, false);
            // The buy window starts hidden. Its four slots sit at x = -390, -130, 130 and 390,
            // which is 260 apart and centred on the window.
            buy.transform.position = new Vector3(540, 260, 0);
            for (int i = 0; i < 4; i++)
            {
                // Copying i lets each click lambda keep its own slot number. Capturing the loop
                // variable would make every button buy in slot 4.
                int index = i;
                var slot = Build.Button("Slot" + i, buy.transform, () => buy.BuyInSlot(index)).AddComponent<Slot>();
                slot.transform.localPosition = new Vector3(-390 + 260 * i, 0, 0);
                slot.HeroImage = Build.Image("Portrait", slot.transform, Color.white);
                slot.HeroNameLabel = Build.Text("Name", slot.transform);
                slot.HeroTypeLabel = Build.Text("Type", slot.transform);
                slot.CostLabel = Build.Text("Cost", slot.transform);
                buy.AllSlots.Add(slot);
            }
            // The starting count of 2 matches the "2x" text on the re-roll label.
            buy.AvalibleReRolls = 2;
            var reRoll = Build.Button("ReRoll", buy.transform, buy.ReRoll);
            buy.textLabelRolls = Build.Text("Label", Build.Object("Count", reRoll.transform).transform, "2x");
            Build.Button("Close", buy.transform, buy.CloseWindow);
            Build.Button("ShopButton", canvas, buy.Clicked).transform.position = new Vector3(120, 120, 0);

            // The ready button starts hidden at the lower right.
            aGameManager.ReadyButton = Build.Button("ReadyButton", canvas, aGameManager.ReadyClicked, false);
            aGameManager.ReadyButton.transform.position = new Vector3(960, 120, 0);
            Build.Text("Text", aGameManager.ReadyButton.transform, "Ready");

            var deck = Build.Add<DeckManager>("DeckManager", canvas);
            deck.transform.position = new Vector3(540, 400, 0);
            deck.DeckInfo = Build.Text("DeckInfo", deck.transform);
            // Each deck row gets a slot object at x = -405, -135, 135 or 405, plus four cards
            // stacked 60 apart upward.
            var rows = new[] { deck.Slot1_Object, deck.Slot2_Object, deck.Slot3_Object, deck.Slot4_Object };
            for (int row = 0; row < rows.Length; row++)
            {
                var slot = Build.Object("Slot" + (row + 1), deck.transform).transform;
                slot.localPosition = new Vector3(-405 + 270 * row, 0, 0);
                for (int i = 0; i < 4; i++) rows[row].Add(Card(slot, i));
            }

            // The sell window starts hidden at the screen's centre (540, 960).
            var sell = Build.Add<SellHeroWindow>("SellHeroWindow", canvas, false);
            sell.transform.position = new Vector3(540, 960, 0);
            sell.costText = Build.Text("Cost", sell.transform);
            Build.Button("Yes", sell.transform, sell.ClickedYesButton);
            Build.Button("No", sell.transform, sell.CloseWindow);
            aGameManager.SellWindow = sell;

            Items(canvas);
            // GameManager keeps the tutorial's GameObject, not the TutorialManager component.
            aGameManager._TutorialManager = Tutorial(canvas).gameObject;
        }

        static Text Label(string aName, Transform aParent, float aX, float aY)
        {
            var label = Build.Text(aName, aParent);
            label.transform.position = new Vector3(aX, aY, 0);
            return label;
        }

        /// <summary>A deck card: tapping it offers the hero for sale.</summary>
        static GameObject Card(Transform aSlot, int aIndex)
        {
            // The click lambda reads card when pressed. By then the following lines have assigned
            // it, so the button can be made before its component exists.
            CardDeckItem card = null;
            var go = Build.Button("Card" + aIndex, aSlot, () => card.OpenSellWindow(), false);
            go.transform.localPosition = new Vector3(0, 60 * aIndex, 0);
            card = go.AddComponent<CardDeckItem>();
            card.Portrait = Build.Image("Portrait", go.transform, Color.white);
            card.HeroNameText = Build.Text("Name", go.transform);
            card.LevelText = Build.Text("Level", go.transform);
            card.hpBar = HpBar("HpBar", go.transform, true);
            return go;
        }

        /// <summary>The three item slots, hidden until a chest or a perk fills one; pressed and dragged, not clicked.</summary>
        static void Items(Transform aCanvas)
        {
            var items = Build.Add<ItemManager>("ItemManager", aCanvas);
            for (int i = 0; i < 3; i++)
            {
                var item = Build.Add<ItemButton>("Item" + i, items.transform, false);
                // The three slots sit at x = 1000, at y = 1500, 1340 and 1180.
                item.transform.position = new Vector3(1000, 1500 - 160 * i, 0);
                item.theSprite = Build.Image("Icon", item.transform, Color.white).gameObject;
                item.infoObj = Build.Object("Info", item.transform);
                item.descirption = Build.Text("Description", item.infoObj.transform);
                item.ActivateEffect = Build.Object("ActivateEffect", item.transform);
                item.LineSelection = Build.Object("LineSelection", item.transform, false);
                items.ItemSlots.Add(item);
            }
            // Adds eleven item sprites. Example: i = 10 gives (0.9, 0.3, 0.3).
            for (int i = 0; i < 11; i++) items.ItemSprites.Add(Build.Sprite(new Color(0.09f * i, 0.8f - 0.05f * i, 0.3f)));
        }

        /// <summary>
        /// The pages are built shown, one text each, in TutorialParents order.
        /// </summary>
        static readonly string[] _pages =
        {
            "Buy heroes from the cards, set them on the board and send them to fight.",
            "Two heroes of one kind and one level merge into one of the next level.",
            "Beat the creeps for chests, then win three fights against the other side.",
        };

        /// <summary>
        /// The steps are built hidden and named Step1 to Step5. The first step gets the Shop
        /// button.
        /// </summary>
        static readonly string[] _steps =
        {
            "Buy warriors: tap the cards.",
            "A chest! Tap it to open it: its item makes a hero stronger.",
            "Sell a hero from its card, then buy archers.",
            "Your gold: every round brings more.",
            "Counters: warriors beat archers, archers beat mages, mages beat warriors.",
        };

        static TutorialManager Tutorial(Transform aCanvas)
        {
            var tutorial = Build.Add<TutorialManager>("TutorialManager", aCanvas, false);
            tutorial.bg = Build.Image("bg", tutorial.transform, new Color(0, 0, 0, 0.5f)).gameObject;
            // The Next button is parented to the dark background, so it shows and hides with it.
            Build.Button("Next", tutorial.bg.transform, tutorial.ClickedNext).transform.position = new Vector3(540, 700, 0);
            for (int i = 0; i < _pages.Length; i++) tutorial.TutorialParents.Add(Build.Text("Page" + i, tutorial.transform, _pages[i]).gameObject);
            for (int i = 0; i < _steps.Length; i++) tutorial.TutorialParentSpread.Add(Build.Text("Step" + (i + 1), tutorial.transform, _steps[i], false).gameObject);
            Build.Button("Shop", tutorial.TutorialParentSpread[0].transform, tutorial.OpenShop);
            return tutorial;
        }
    }

    /// <summary>
    /// A played effect's end, as its particle system's: once it stands on its own (not on a unit or a projectile),
    /// it is destroyed after a while.
    /// </summary>
    public class EffectLifetime : MonoBehaviour
    {
        /// <summary>
        /// Seconds an effect survives after it has no parent.
        /// </summary>
        public float lifetime = 2f;
        /// <summary>
        /// Time without a parent. It only grows, and is not reset if the effect gets a parent
        /// again.
        /// </summary>
        float _alone;

        void Update()
        {
            // While attached to a unit or projectile, the effect waits. Once detached, it counts
            // up and is destroyed at lifetime. For example, the 6 s stun effect goes 6 s after
            // standing alone.
            if (transform.parent != null) return;
            _alone += Time.deltaTime;
            if (_alone >= lifetime) Destroy(gameObject);
        }
    }
}
