/*
 * Builds and caches the prefab templates the game scene is wired with: road zones with their lane
 * classes and block lists, a quarter-length menu block, pickups, traffic, player cars and blank
 * particle systems. Get returns the cached set and rebuilds it only when needed. Create fills
 * every field in a fixed order, ending with the race situations from the other part of this
 * partial class. Those situations read the loot and traffic templates, so they must come last.
 * Static helpers (SetupBlock, Body, Motor, View, SetupQuarter) give objects their collider, motor
 * and sprite views, and GameSceneWorld reuses them for objects it places directly in the scene.
 */
using System.Collections.Generic;
using PrireRel.Loot;
using PrireRel.Perk;
using PrireRel.Road;
using UnityEngine;
using HB = Host.Build;

namespace Host
{
    // The game scene's assets: inactive prefab templates for road zones and blocks, cars, pickups and effects.
    // As project assets outlive a scene load, they are made once and kept until the world is reset.
    public partial class GameSceneWorldAssets
    {
        /// <summary>
        /// One lane is 1.5 units wide. Lane x positions, road widths and road trigger widths all
        /// scale from this value.
        /// </summary>
        public const float LaneWidth = 1.5f;
        /// <summary>
        /// Car and loot footprints, used directly as their BoxCollider2D sizes.
        /// </summary>
        public static readonly Vector2 CarSize = new Vector2(0.8f, 1.8f);
        public static readonly Vector2 LootSize = new Vector2(0.8f, 0.8f);

        // Player-car speed; traffic of the same direction is slower, overtaking cars are faster.
        public const SpeedClass PlayerSpeed = SpeedClass._8;

        /// <summary>
        /// The single cached set, held statically so it survives between Build calls.
        /// </summary>
        static GameSceneWorldAssets _current;

        public RoadZone city;
        public RoadZone river;
        public ResizableRoadBlock quarterRoadBlock;

        public Coin coin;
        public BenzinTank benzin;
        public Letter letter;
        public MagnetLoot magnet;
        public Nitro nitro;
        public PoisonItem poison;

        public ObstacleCar obstacleCar;
        public ObstacleCar slowCar;
        public CopCar copCar;
        public ObstacleCar overtakingCar;
        public ObstacleCar madCar;

        public PlayerCar[] playerCars;

        public GameObject coinSpawnVFX;
        public GameObject carAccidentParticles;
        public ParticleSystem magnetLoopVFX;
        public ParticleSystem tankLoopVFX;
        public ParticleSystem doubleCoinLoopVFX;
        public GameObject carHitVFX;
        public GameObject hornVFX;

        public static GameSceneWorldAssets Get()
        {
            // The city test uses Unity's overloaded ==, which is true for a destroyed object. If
            // the city zone template has been destroyed, the whole set is rebuilt instead of being
            // reused. The new set replaces _current.
            if (_current == null || _current.city == null)
            {
                _current = new GameSceneWorldAssets();
                _current.Create();
            }
            return _current;
        }

        void Create()
        {
            // The order is required: CreateSituations reads coin, letter, magnet, nitro, poison,
            // benzin and the traffic cars, so CreateLoot and CreateTraffic must run before it.
            CreateRoad();
            CreateLoot();
            CreateTraffic();
            CreatePlayerCars();
            CreateEffects();
            CreateSituations();
        }

        // ---- Road ----

        public static float RoadWidth(LaneClass lanes)
        {
            // Multiplies the LaneClass value, taken as an integer, by LaneWidth; a value of 4
            // gives 6 units.
            return (int)lanes * LaneWidth;
        }

        void CreateRoad()
        {
            // City offers 2- and 4-lane road classes; river offers only 2 lanes.
            city = Zone("city");
            river = Zone("river");

            RoadClass city2 = Class(city, LaneClass._2);
            RoadClass city4 = Class(city, LaneClass._4);
            RoadClass river2 = Class(river, LaneClass._2);
            city.roadClasses = new[] { city2, city4 };
            river.roadClasses = new[] { river2 };

            city2.simpleRoadBlockPrefabs.Add(Block<SimpleRoadBlock>("city simple 2", LaneClass._2, city));
            city2.crossroadRoadBlockPrefabs.Add(Block<CrossroadRoadBlock>("city crossroad 2", LaneClass._2, city));
            // A transition block belongs to the class it leads into and records where it comes
            // from. The 4-to-2 block is a 2-lane block with fromLanes 4, and the reverse holds for
            // 2-to-4. Zone-start blocks record the zone they come from, so city and river each get
            // one leading in from the other. River has no crossroad or transition blocks.
            var city4to2 = Block<TransitionRoadBlock>("city transition 4-2", LaneClass._2, city);
            city4to2.fromLanes = LaneClass._4;
            city2.transitionRoadBlockPrefabs.Add(city4to2);
            var cityFromRiver = Block<ZoneStartRoadBlock>("city start from river 2", LaneClass._2, city);
            cityFromRiver.transitionRoadZone = river;
            city2.zoneStartRoadBlockPrefabs.Add(cityFromRiver);

            city4.simpleRoadBlockPrefabs.Add(Block<SimpleRoadBlock>("city simple 4", LaneClass._4, city));
            city4.crossroadRoadBlockPrefabs.Add(Block<CrossroadRoadBlock>("city crossroad 4", LaneClass._4, city));
            var city2to4 = Block<TransitionRoadBlock>("city transition 2-4", LaneClass._4, city);
            city2to4.fromLanes = LaneClass._2;
            city4.transitionRoadBlockPrefabs.Add(city2to4);

            river2.simpleRoadBlockPrefabs.Add(Block<SimpleRoadBlock>("river simple 2", LaneClass._2, river));
            var riverFromCity = Block<ZoneStartRoadBlock>("river start from city 2", LaneClass._2, river);
            riverFromCity.transitionRoadZone = city;
            river2.zoneStartRoadBlockPrefabs.Add(riverFromCity);

            // The menu quarter is a 2-lane city resizable block. It is kept out of every road
            // class list and handed to the road manager separately.
            quarterRoadBlock = Block<ResizableRoadBlock>("menu road quarter", LaneClass._2, city);
            SetupQuarter(quarterRoadBlock);
        }

        static RoadZone Zone(string id)
        {
            // The id doubles as the prefab name. Class builds road class names from it, as the
            // zone id followed by the lane value.
            var zone = Driver.CreatePrefab(id).AddComponent<RoadZone>();
            zone.id = id;
            return zone;
        }

        static RoadClass Class(RoadZone zone, LaneClass lanes)
        {
            // Road classes are children of their zone. All four block lists start empty so
            // CreateRoad can add to them.
            var roadClass = HB.Add<RoadClass>(zone.id + " " + (int)lanes + " lanes", zone.transform);
            roadClass.lanesCount = lanes;
            roadClass.RoadZoneOwner = zone;
            roadClass.zoneStartRoadBlockPrefabs = new List<ZoneStartRoadBlock>();
            roadClass.crossroadRoadBlockPrefabs = new List<CrossroadRoadBlock>();
            roadClass.simpleRoadBlockPrefabs = new List<SimpleRoadBlock>();
            roadClass.transitionRoadBlockPrefabs = new List<TransitionRoadBlock>();
            return roadClass;
        }

        static T Block<T>(string name, LaneClass lanes, RoadZone zone) where T : RoadBlock
        {
            return SetupBlock<T>(Driver.CreatePrefab(name), lanes, zone);
        }

        // A road block: a "Road"-tagged trigger over all its lanes, as long as the block.
        public static T SetupBlock<T>(GameObject go, LaneClass lanes, RoadZone zone) where T : RoadBlock
        {
            // The trigger is RoadWidth wide and ROAD_LENGTH long, centred on the object;
            // SetupQuarter later shortens it for quarter blocks. The two colour views are added as
            // children after the block component.
            go.tag = "Road";
            var area = go.AddComponent<BoxCollider2D>();
            area.isTrigger = true;
            area.size = new Vector2(RoadWidth(lanes), RoadBlock.ROAD_LENGTH);
            var block = go.AddComponent<T>();
            block.lanesCount = lanes;
            block.RoadZoneOwner = zone;
            ColorView<ColorLaneView>(go.transform, "Lane marks", ref _laneMaterial);
            ColorView<ColorChangeView>(go.transform, "Glow", ref _glowMaterial);
            return block;
        }

        static Material _laneMaterial;
        static Material _glowMaterial;

        // A sprite the colour scheme tints, through one material shared by every road block.
        static void ColorView<T>(Transform block, string name, ref Material material) where T : BaseColorChangeView
        {
            var renderer = View(block, name).GetComponent<SpriteRenderer>();
            // The first block's view supplies the material to clone, and later blocks reuse that
            // clone through the static ref field. Being static, the field outlives an asset
            // rebuild in Get and is recreated only once the material itself has been destroyed.
            if (material == null)
            {
                material = new Material(renderer.sharedMaterial) { name = name };
            }
            renderer.sharedMaterial = material;
            renderer.gameObject.AddComponent<T>();
        }

        // The menu road is made of quarter-length blocks.
        public static void SetupQuarter(ResizableRoadBlock block)
        {
            // Only the trigger's height changes; its width still follows the lane count. With
            // ROAD_LENGTH L, both the block size and the trigger are L / 4 long.
            block.RoadBlockSize = RoadBlock.ROAD_LENGTH / 4f;
            var area = block.GetComponent<BoxCollider2D>();
            area.size = new Vector2(area.size.x, block.RoadBlockSize);
        }

        // ---- Cars and pickups ----

        public static GameObject View(Transform owner, string name)
        {
            // Each view is a named child with a SpriteRenderer, all sharing one sprite; callers
            // add whichever view component they need.
            var view = HB.Go(name, owner);
            view.AddComponent<SpriteRenderer>().sprite = HB.Sprite;
            return view;
        }

        public static void Body(GameObject go, Vector2 size, bool trigger)
        {
            // Trigger bodies (loot) report overlaps without colliding, while solid bodies (cars)
            // collide. A Rigidbody2D is added in both cases.
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = trigger;
            go.AddComponent<Rigidbody2D>();
        }

        public static T Motor<T>(GameObject go, SpeedClass speed) where T : CarMotor
        {
            var motor = go.AddComponent<T>();
            // The speed is written into the private _speedClass field by name.
            motor.Set("_speedClass", speed);
            return motor;
        }

        static T LootPrefab<T>(string name) where T : LootItem
        {
            var go = Driver.CreatePrefab(name);
            go.tag = "Loot";
            Body(go, LootSize, true);
            // Coins need CoinCarMotor and every other pickup gets a plain CarMotor, both at speed
            // class 0.
            if (typeof(T) == typeof(Coin))
            {
                Motor<CoinCarMotor>(go, SpeedClass._0);
            }
            else
            {
                Motor<CarMotor>(go, SpeedClass._0);
            }
            var item = go.AddComponent<T>();
            View(go.transform, "View").AddComponent<CarView>();
            return item;
        }

        void CreateLoot()
        {
            coin = LootPrefab<Coin>("Coin");
            benzin = LootPrefab<BenzinTank>("Fuel");
            magnet = LootPrefab<MagnetLoot>("Magnet");
            nitro = LootPrefab<Nitro>("Nitro");
            poison = LootPrefab<PoisonItem>("Poison");

            letter = LootPrefab<Letter>("Letter");
            // Only the letter template gets a Text child for its label.
            letter.letterText = HB.Add<UnityEngine.UI.Text>("Letter label", letter.transform);
        }

        // A traffic car: the Car kind first (controllers require it), its motor, its controller, two looks.
        static TCar TrafficPrefab<TCar, TController>(string name, SpeedClass speed)
            where TCar : ObstacleCar where TController : BaseCarController
        {
            var go = Driver.CreatePrefab(name);
            // Traffic cars are solid, car-sized bodies. Each of the two child views gets its own
            // CarView.
            Body(go, CarSize, false);
            Motor<CarMotor>(go, speed);
            var car = go.AddComponent<TCar>();
            go.AddComponent<TController>();
            View(go.transform, "View A").AddComponent<CarView>();
            View(go.transform, "View B").AddComponent<CarView>();
            return car;
        }

        void CreateTraffic()
        {
            // Speed classes compare with PlayerSpeed (8): sedan and police at 5, taxi at 4 and
            // truck at 3 are slower, while the racer at 12 is faster.
            obstacleCar = TrafficPrefab<ObstacleCar, ObstacleCarController>("Sedan", SpeedClass._5);
            slowCar = TrafficPrefab<ObstacleCar, ObstacleCarController>("Truck", SpeedClass._3);
            overtakingCar = TrafficPrefab<ObstacleCar, OvertakingCarController>("Racer", SpeedClass._12);
            madCar = TrafficPrefab<ObstacleCar, MadCarController>("Taxi", SpeedClass._4);

            copCar = TrafficPrefab<CopCar, CopCarController>("Police", SpeedClass._5);
            // The cop car also gets a Flashers child carrying a Light, with migTime 0.25.
            copCar.useSiren = true;
            var flashers = HB.Go("Flashers", copCar.transform);
            flashers.AddComponent<Light>();
            var blink = flashers.AddComponent<Flashers>();
            blink.migTime = 0.25f;
        }

        static PlayerCar PlayerCarPrefab(string id, PlayerCar.PriceType price, int cost)
        {
            var go = Driver.CreatePrefab(id);
            // Player cars are tagged Player, solid, and driven by PlayerCarMotor at PlayerSpeed.
            // The price type is written into the private _priceType field by name, and coinsCost
            // is set even for the free start car (0).
            go.tag = "Player";
            Body(go, CarSize, false);
            Motor<PlayerCarMotor>(go, PlayerSpeed);
            var car = go.AddComponent<PlayerCar>();
            car.Id = id;
            car.localizationName = "car_" + id;
            car.Set("_priceType", price);
            car.coinsCost = cost;
            go.AddComponent<PlayerCarController>();

            var view = View(go.transform, "View");
            view.AddComponent<PlayerCarView>();
            view.AddComponent<BlinkingSprite>();

            // One CarPowerupViewController per listed powerup, each a child of the car and
            // pointing back at it.
            foreach (var perk in new[] { EPowerup.Magnet, EPowerup.Shield, EPowerup.DoubleCoin })
            {
                var perkView = HB.Add<CarPowerupViewController>(perk + " view", go.transform);
                perkView.powerupType = perk;
                perkView.myCar = car;
            }
            return car;
        }

        void CreatePlayerCars()
        {
            // This array order is the order handed to PlayerCarsContentStorage; the first entry is
            // the default start car at cost 0.
            playerCars = new[]
            {
                PlayerCarPrefab("classic", PlayerCar.PriceType.defaultStartCar, 0),
                PlayerCarPrefab("sport", PlayerCar.PriceType.Coins, 50),
                PlayerCarPrefab("police", PlayerCar.PriceType.LikeUsOnFacebook, 50),
            };
        }

        // ---- Effects (blank) ----

        static ParticleSystem Particles(string name)
        {
            // Each effect template is a new prefab holding only a ParticleSystem.
            return Driver.CreatePrefab(name).AddComponent<ParticleSystem>();
        }

        void CreateEffects()
        {
            // Fields typed GameObject get the system's object; the three loop effects are kept as
            // ParticleSystem components, matching the VFXManager fields they fill.
            coinSpawnVFX = Particles("Coin spawn VFX").gameObject;
            carAccidentParticles = Particles("Car accident particles").gameObject;
            magnetLoopVFX = Particles("Magnet loop VFX");
            tankLoopVFX = Particles("Shield loop VFX");
            doubleCoinLoopVFX = Particles("Double coin loop VFX");
            carHitVFX = Particles("Car hit VFX").gameObject;
            hornVFX = Particles("Horn VFX").gameObject;
        }
    }
}
