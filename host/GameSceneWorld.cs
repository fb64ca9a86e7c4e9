/*
 * Builds the world half of the game scene as a fixed sequence of steps run top to bottom by Build.
 * The asset templates are fetched once from GameSceneWorldAssets and passed to the steps that need
 * prefabs: content, menu road, effects and thief. The other steps only add and configure manager
 * components. Lane positions come from LaneX, which the situation templates also call, so scene
 * lanes and spawner offsets line up. GameWorldManager is added last, after everything it is wired
 * to exists.
 */
using System.Collections.Generic;
using DigitalRuby.RainMaker;
using PrireRel.Manager;
using PrireRel.Road;
using PrireRel.Situation;
using UnityEngine;
using HB = Host.Build;

namespace Host
{
    // The game-world side of "_GameScene": managers, lanes, the menu road, the camera, the thief and the ambience.
    // The UI side is built after this, by the UI builder.
    public static class GameSceneWorld
    {
        // Where the first player car drives: the right-hand lane of the menu road.
        public static readonly Vector3 PlayerStart = new Vector3(GameSceneWorldAssets.LaneWidth / 2f, 0f, 0f);

        /// <summary>
        /// The asset set is fetched first because four steps take it. BuildWorldManager stays at
        /// the end for the reason given at its definition.
        /// </summary>
        public static void Build()
        {
            // Returns the cached template set. A new set is built only when none exists yet or its
            // city zone has been destroyed.
            var assets = GameSceneWorldAssets.Get();

            BuildConfig();
            HB.Add<GameParams>("GameParams");
            BuildLanes();
            BuildContent(assets);
            HB.Add<SceneTimeManager>("SceneTimeManager");
            HB.Add<GlobalSpeedManager>("GlobalSpeedManager");
            HB.Add<GlobalSpawnChance>("GlobalSpawnChance");
            HB.Add<DifficultyManager>("DifficultyManager");
            BuildSiren();
            BuildMenuRoad(assets);
            HB.Add<PowerupsManager>("PowerupsManager");
            HB.Add<NotificationsManager>("NotificationsManager");
            BuildCamera();
            BuildEffects(assets);
            BuildThief(assets);
            BuildAmbience();
            BuildWorldManager();
        }

        static void BuildConfig()
        {
            // Every flag is set explicitly: missions and InterstitialEnabled on, the two debug
            // word options and the infinite booster off.
            var config = HB.Add<GameConfig>("GameConfig");
            config.missionsEnabled = true;
            config.DEBUG_AlwaysDisplayWord = false;
            config.DEBUG_ForceWordSubmenu = false;
            config.BoosterInfiniteTime = false;
            config.RemoteSettings = new RemoteSettings { InterstitialEnabled = true };
        }

        // Lanes of 2, 4 and 6 lanes centred on x = 0; x < 0 are the oncoming lanes.
        static void BuildLanes()
        {
            // All three lane layouts are built at once and kept in separate arrays. Each set's x
            // positions come from LaneX with that set's own count.
            var lanesManager = HB.Add<LanesManager>("LanesManager");
            lanesManager.lanes2 = Lanes(lanesManager.transform, 2);
            lanesManager.lanes4 = Lanes(lanesManager.transform, 4);
            lanesManager.lanes6 = Lanes(lanesManager.transform, 6);
        }

        /// <summary>
        /// Builds count lanes left to right, with id equal to the array index and x taken from
        /// LaneX. Neighbours are linked in a second pass because lanes[i + 1] is still null while
        /// the first loop is at i.
        /// </summary>
        static Lane[] Lanes(Transform parent, int count)
        {
            var group = HB.Go(count + " lanes", parent);
            var lanes = new Lane[count];
            for (int i = 0; i < count; i++)
            {
                lanes[i] = HB.Add<Lane>("Lane " + count + "." + i, group.transform);
                lanes[i].id = i;
                lanes[i].transform.position = new Vector3(LaneX(count, i), 0f, 0f);
            }
            for (int i = 0; i < count; i++)
            {
                // The leftmost lane has no left neighbour and the rightmost no right one. With a
                // count of 1, both links stay null.
                lanes[i].left = i > 0 ? lanes[i - 1] : null;
                lanes[i].right = i < count - 1 ? lanes[i + 1] : null;
            }
            return lanes;
        }

        /// <summary>
        /// Centres the lanes on x = 0; the offset (count - 1) / 2 is a float, so even counts give
        /// half-lane positions. For count 4, (i - 1.5) * 1.5 gives -2.25, -0.75, 0.75 and 2.25. For
        /// count 2 it gives -0.75 and 0.75, so PlayerStart's 0.75 is lane 1. Index is not
        /// range-checked; out-of-range values just continue the spacing.
        /// </summary>
        public static float LaneX(int count, int index)
        {
            return (index - (count - 1) / 2f) * GameSceneWorldAssets.LaneWidth;
        }

        static void BuildContent(GameSceneWorldAssets assets)
        {
            // City is the default zone and both zones are listed as all zones. crossroadCars is
            // set to an empty array rather than left null.
            var content = HB.Add<ContentStorage>("ContentStorage");
            content.roadZoneStorage = new RoadZoneStorage
            {
                defaultRoadZone = assets.city,
                allRoadZones = new[] { assets.city, assets.river },
                city = assets.city,
                river = assets.river,
            };
            content.coinPrefab = assets.coin;
            content.benzinPrefab = assets.benzin;
            // All five traffic templates are offered as obstacle cars, the cop car included.
            content.obstacleCars = new Car[] { assets.obstacleCar, assets.slowCar, assets.copCar, assets.overtakingCar, assets.madCar };
            content.crossroadCars = new CrossroadCar[0];

            HB.Add<PlayerCarsContentStorage>("PlayerCarsContentStorage").playerCarPrefabs = assets.playerCars;

            // The situation templates are copied into a new list, so the manager's list is a
            // separate object from the asset set's list.
            HB.Add<SituationManager>("SituationManager").Set("allSituations", new List<RaceSituation>(assets.situations));
        }

        static void BuildSiren()
        {
            var siren = HB.Add<SirenAudioController>("SirenAudioController");
            siren.gameObject.AddComponent<AudioSource>();
            siren.audioController = siren.gameObject.AddComponent<AudioSourceController>();
        }

        // The menu road the player cruises on before a ride: quarter blocks placed around the start.
        static void BuildMenuRoad(GameSceneWorldAssets assets)
        {
            var road = HB.Go("Menu road");
            // Five quarters at i = -2..2 sit one quarter apart on y and are named quarter 1 to 5.
            // Their triggers are centred and a quarter long, so together they span -2.5 to +2.5
            // quarters, 1.25 road lengths, around y = 0.
            float quarter = RoadBlock.ROAD_LENGTH / 4f;
            for (int i = -2; i <= 2; i++)
            {
                var go = HB.Go("menu road quarter " + (i + 3), road.transform);
                go.transform.position = new Vector3(0f, i * quarter, 0f);
                // Each quarter is set up in place as a 2-lane city block, then shortened to a
                // quarter by SetupQuarter.
                var block = GameSceneWorldAssets.SetupBlock<ResizableRoadBlock>(go, LaneClass._2, assets.city);
                GameSceneWorldAssets.SetupQuarter(block);
            }

            // The road manager receives the quarter template from the assets, not one of the
            // quarters placed above.
            HB.Add<GameplayRoadManager>("RoadManager").quarterRoadBlockPrefab = assets.quarterRoadBlock;
        }

        // The main camera rig: the controller moves the rig, the camera is its child.
        static void BuildCamera()
        {
            var rig = HB.Add<MainCameraController>("MainCameraController");
            // The rig sits 4 up and 10 back. The camera object is its child, so it follows the
            // rig.
            rig.transform.position = new Vector3(0f, 4f, -10f);

            var cameraGo = HB.Go("Main Camera", rig.transform);
            // The MainCamera tag is what Unity's Camera.main looks for.
            cameraGo.tag = "MainCamera";
            var camera = cameraGo.AddComponent<Camera>();
            camera.orthographicSize = 8f;
            rig._camera = camera;

            var vfx = cameraGo.AddComponent<MainCameraVFX>();
            // One VHS_Effect each for easy crash, crash and death. All three start disabled, so
            // none is active when the scene opens.
            vfx.easyCrashEffect = cameraGo.AddComponent<VHS_Effect>();
            vfx.crashEffect = cameraGo.AddComponent<VHS_Effect>();
            vfx.deathEffect = cameraGo.AddComponent<VHS_Effect>();
            vfx.easyCrashEffect.enabled = false;
            vfx.crashEffect.enabled = false;
            vfx.deathEffect.enabled = false;

            var animatorController = cameraGo.AddComponent<MainCameraAnimatorController>();
            // The Animator is created here and handed straight to the controller.
            animatorController._animator = cameraGo.AddComponent<Animator>();
            animatorController.enableForMobile = true;

            cameraGo.AddComponent<CameraShake>();
            cameraGo.AddComponent<CameraSizeScaler>();
        }

        static void BuildEffects(GameSceneWorldAssets assets)
        {
            // VFXManager's loop and one-shot effects all come from the blank particle templates in
            // the asset set.
            var vfx = HB.Add<VFXManager>("VFXManager");
            vfx.MagnetLoopVFX = assets.magnetLoopVFX;
            vfx.TankLoopVFX = assets.tankLoopVFX;
            vfx.DoubleCoinLoopVFX = assets.doubleCoinLoopVFX;
            vfx.carHitVFX = assets.carHitVFX;
            vfx.hornVFX = assets.hornVFX;

            var nitro = HB.Add<NitroWeather>("NitroWeather");
            nitro.gameObject.AddComponent<RainScript2D>();
            // NitroWeather gets a RainScript2D and its own ParticleSystem on the same object; the
            // ParticleSystem is stored as its target.
            nitro.targetParticleSystem = nitro.gameObject.AddComponent<ParticleSystem>();
        }

        // The coin-dropping thief drives ahead of the player, in the player's lane.
        static void BuildThief(GameSceneWorldAssets assets)
        {
            var go = HB.Go("Thief");
            // 8 units up y from PlayerStart, at (0.75, 8, 0): ahead of the first player car in the
            // 2-lane road's right lane.
            go.transform.position = PlayerStart + Vector3.up * 8f;
            GameSceneWorldAssets.Body(go, GameSceneWorldAssets.CarSize, false);
            // Solid car-sized body, with a motor at the same speed class as the player cars.
            GameSceneWorldAssets.Motor<CarMotor>(go, GameSceneWorldAssets.PlayerSpeed);
            var thief = go.AddComponent<ThiefCar>();
            thief.carController = go.AddComponent<ThiefCarController>();
            thief.carAccidentParticlesPrefab = assets.carAccidentParticles;
            thief.coinSpawnVFX = assets.coinSpawnVFX;
            GameSceneWorldAssets.View(go.transform, "View").AddComponent<CarView>();
        }

        static void BuildAmbience()
        {
            HB.Add<LevelFinishRenderer>("Level finish line");

            var colors = HB.Add<ColorSchemeManager>("ColorSchemeManager");
            // Three schemes, each pairing a road-lane colour with a glow colour.
            colors.colorSchemes = new[]
            {
                new ColorScheme { RoadLaneColor = Color.red, GlowColor = Color.red },
                new ColorScheme { RoadLaneColor = Color.cyan, GlowColor = Color.blue },
                new ColorScheme { RoadLaneColor = Color.yellow, GlowColor = Color.magenta },
            };

            var day = HB.Add<DayManager>("DayManager");
            // The night overlay is a sprite child of DayManager, using the same sprite that View
            // gives cars and pickups.
            day.nightRenderer = HB.Add<SpriteRenderer>("Night", day.transform);
            day.nightRenderer.sprite = HB.Sprite;

            var weather = HB.Add<WeatherManager>("WeatherManager");
            // Rain and snow are both RainScript2D children, told apart only by name and by the
            // field they fill.
            weather.rainManager = HB.Add<RainScript2D>("Rain", weather.transform);
            weather.snowManager = HB.Add<RainScript2D>("Snow", weather.transform);
        }

        // Made last of the world: its Awake initialises the road manager, the placed road and the player car.
        static void BuildWorldManager()
        {
            // GameWorldManager goes on a plain object first; the two builders and the spawn marker
            // then become its children.
            var go = HB.Go("GameWorldManager");
            var world = go.AddComponent<GameWorldManager>();

            var endless = HB.Add<EndlessGameplayBuilder>("Endless gameplay", go.transform);
            // Only the endless builder is given a data file; the level builder keeps its defaults.
            endless.file = HB.Data("EndlessWorld.xml");
            world.endlessGameplayBuilder = endless;
            world.levelGameplayBuilder = HB.Add<LevelGameplayBuilder>("Level gameplay", go.transform);

            var start = HB.Go("First player car position", go.transform);
            // The spawn marker sits at PlayerStart, so the first car starts in the 2-lane road's
            // right lane at y = 0.
            start.transform.position = PlayerStart;
            world.FirstPlayerCarSpawnPosition = start.transform;
            // victorySound is a new AudioClip named Victory, with no audio data assigned here.
            world.victorySound = new AudioClip { name = "Victory" };
        }
    }
}
