/*
 * Builds the race situation templates. Each is a prefab with a lane count, an optional crossroad
 * requirement and spawner children that place traffic, coins, fuel and pickups at offsets from the
 * block centre. A few are written out by hand; the rest come from loops whose names follow fixed
 * patterns and whose contents vary by index arithmetic. Every situation is appended to situations
 * in creation order, and GameSceneWorld copies that list into SituationManager. Spawners take
 * their car and loot prefabs from the fields filled by CreateLoot and CreateTraffic.
 */
using System.Collections.Generic;
using PrireRel.Loot;
using PrireRel.Situation;
using UnityEngine;
using HB = Host.Build;

namespace Host
{
    // Race situations: the templates SituationManager lists by name and lane count. Each spawner sits on a child
    // of the situation; its local position is its offset from the road block's centre (x = a lane, y along the block).
    public partial class GameSceneWorldAssets
    {
        // Cars behind the player come this far behind the block centre (the block is spawned about 40 ahead).
        const float Behind = -50f;
        /// <summary>
        /// Coins in a row are 1.6 apart along y; 3 coins from y = -2 sit at -2, -0.4 and 1.2.
        /// </summary>
        const float CoinStep = 1.6f;

        public List<RaceSituation> situations;

        // Lane centres: index 0 is the leftmost; on 2 lanes [0] is oncoming, on 4 lanes [0] and [1] are.
        static float L2(int lane)
        {
            // L2 gives -0.75 and 0.75; L4 gives -2.25, -0.75, 0.75 and 2.25.
            return GameSceneWorld.LaneX(2, lane);
        }

        static float L4(int lane)
        {
            return GameSceneWorld.LaneX(4, lane);
        }

        void CreateSituations()
        {
            // Starts a fresh list that Situation appends to.
            situations = new List<RaceSituation>();

            // Endless ones (EndlessWorld.xml); level mode picks among them too.
            var s = Situation("o200", LaneClass._2);
            Traffic(s, L2(1), 8f, obstacleCar);
            Traffic(s, L2(0), 4f, obstacleCar);
            Coins(s, L2(1), -2f, 3);

            s = Situation("o201", LaneClass._2);
            Traffic(s, L2(1), 8f, obstacleCar);
            Fuel(s, L2(1), -2f);
            Pickup(s, letter, L2(0), 2f);

            s = Situation("o202", LaneClass._2);
            Traffic(s, L2(0), 6f, copCar);
            Coins(s, L2(1), 0f, 2);

            s = Situation("o203", LaneClass._2);
            Traffic(s, L2(1), Behind, overtakingCar);
            Coins(s, L2(0), 2f, 2);
            Pickup(s, letter, L2(1), 4f);

            s = Situation("o204", LaneClass._2);
            Traffic(s, L2(0), 6f, obstacleCar);
            Fuel(s, L2(1), 2f);

            s = Situation("o401", LaneClass._4);
            Traffic(s, L4(2), 8f, obstacleCar);
            Traffic(s, L4(0), 6f, obstacleCar);
            Coins(s, L4(3), -2f, 3);

            s = Situation("o402", LaneClass._4);
            Traffic(s, L4(1), 6f, copCar);
            Traffic(s, L4(3), Behind, overtakingCar);
            Pickup(s, letter, L4(2), 4f);

            s = Situation("o4Cross1", LaneClass._4, true);
            Traffic(s, L4(3), 8f, obstacleCar);
            Coins(s, L4(2), 0f, 2);

            s = Situation("oBonus1", LaneClass._4);
            Pickup(s, magnet, L4(2), -4f);
            Coins(s, L4(2), -2f, 4);

            s = Situation("oBonus2", LaneClass._4);
            Pickup(s, nitro, L4(3), -4f);
            Coins(s, L4(2), 0f, 2);

            s = Situation("oBonus3", LaneClass._4);
            Pickup(s, poison, L4(2), 2f);
            Traffic(s, L4(3), 8f, obstacleCar);

            // Level-only ones (LevelPatternsGenerator's name lists).
            for (int i = 0; i < 2; i++)
            {
                s = Situation("o2Cross" + i, LaneClass._2, true);
                // i = 0 puts a sedan in oncoming lane 0. i = 1 puts a truck in lane 1, the coins'
                // lane, 8 ahead of them.
                Traffic(s, L2(i), 8f, i == 0 ? obstacleCar : slowCar);
                Coins(s, L2(1), 0f, 2);
            }

            var plain = new List<string> { "o400-1", "o400-2", "o400-3" };
            // Adds o403 to o422, with the format padding to two digits; together with the three
            // o400 names, the loop below builds 23 situations.
            for (int n = 3; n <= 22; n++)
            {
                plain.Add("o4" + n.ToString("00"));
            }
            plain.Remove("o401");
            plain.Remove("o402");
            var kinds = new[] { obstacleCar, slowCar, madCar, copCar };
            for (int i = 0; i < plain.Count; i++)
            {
                s = Situation(plain[i], LaneClass._4);
                // along alternates between same-direction lanes 2 and 3, and 5 - along is the
                // other one. i = 0 gives a sedan in lane 2, an oncoming sedan in lane 0, and an
                // overtaking racer plus coins in lane 3. i = 1 gives a truck in lane 3, an
                // oncoming sedan in lane 1 and coins in lane 2. Car kinds cycle every four
                // situations, the racer every third.
                int along = 2 + i % 2;
                Traffic(s, L4(along), 8f, kinds[i % kinds.Length]);
                Traffic(s, L4(i % 2), 4f, obstacleCar);
                if (i % 3 == 0)
                {
                    Traffic(s, L4(5 - along), Behind, overtakingCar);
                }
                Coins(s, L4(5 - along), -2f, 3);
            }

            for (int n = 2; n <= 6; n++)
            {
                s = Situation("o4Cross" + n, LaneClass._4, true);
                // n % 4 walks lanes 2, 3, 0, 1, 2 for n = 2 to 6, and even n gets the truck. Coins
                // go to lane 3 for even n and to lane 2 for odd n.
                Traffic(s, L4(n % 4), 8f, n % 2 == 0 ? slowCar : obstacleCar);
                Coins(s, L4(2 + (n + 1) % 2), 0f, 2);
            }

            var bonusPickups = new LootItem[] { magnet, letter, benzin, nitro };
            for (int n = 4; n <= 7; n++)
            {
                s = Situation("oBonus" + n, LaneClass._4);
                // n - 4 maps n = 4..7 onto magnet, letter, fuel and nitro. Fuel goes through a
                // BenzinSpawner rather than a LootSpawner.
                LootItem pickup = bonusPickups[n - 4];
                if (pickup == benzin)
                {
                    Fuel(s, L4(3), -4f);
                }
                else
                {
                    Pickup(s, pickup, L4(3), -4f);
                }
                // Five coins from y = -4 land at -4, -2.4, -0.8, 0.8 and 2.4.
                Coins(s, L4(2), -4f, 5);
            }

            var withFuel = new[] { "os401", "os402", "os408", "os410", "os417", "os419", "os420", "os422a", "os422b" };
            for (int i = 0; i < withFuel.Length; i++)
            {
                s = Situation(withFuel[i], LaneClass._4);
                // Even i puts fuel in lane 2, the letter in lane 3 and traffic in oncoming lane 0;
                // odd i uses lanes 3, 2 and 1. i = 0, 3 and 6 use the cop car.
                Fuel(s, L4(2 + i % 2), -2f);
                Pickup(s, letter, L4(3 - i % 2), 2f);
                Traffic(s, L4(i % 2), 6f, i % 3 == 0 ? copCar : obstacleCar);
            }
        }

        RaceSituation Situation(string name, LaneClass lanes, bool crossroad = false)
        {
            // Each call both creates the situation and registers it in situations.
            var situation = Driver.CreatePrefab(name).AddComponent<RaceSituation>();
            situation.LaneCount = lanes;
            situation.RequireCrossroad = crossroad;
            situations.Add(situation);
            return situation;
        }

        static T Spawner<T>(RaceSituation situation, string name, float x, float y) where T : BaseSpawner
        {
            // The name is suffixed with the situation's child count at the time of the call, so
            // spawners under one situation get increasing suffixes.
            var spawner = HB.Add<T>(name + " " + situation.transform.childCount, situation.transform);
            spawner.transform.localPosition = new Vector3(x, y, 0f);
            return spawner;
        }

        // Traffic: the car drives towards the player on the oncoming lanes (x < 0), along with him on the others.
        // An overtaking car is ordered to speed up at once, so that it catches up with the player from behind.
        static void Traffic(RaceSituation situation, float x, float y, Car car)
        {
            var spawner = Spawner<SelectedCarSpawner>(situation, "Traffic", x, y);
            spawner.cars = new[] { car };
            // The test reads the car template's components, so only prefabs carrying
            // OvertakingCarController (the racer) get the command. Its target speed is read from
            // that template's motor, 12 for the racer.
            if (car.GetComponent<OvertakingCarController>() != null)
            {
                var speedUp = spawner.gameObject.AddComponent<SwitchSpeedCommand>();
                speedUp.targetSpeed = car.GetComponent<CarMotor>().SpeedClass;
                speedUp.speedSwitchSpeed = SpeedSwitchSpeedClass.Fast;
            }
        }

        static void Pickup(RaceSituation situation, LootItem prefab, float x, float y)
        {
            Spawner<LootSpawner>(situation, prefab.name, x, y).prefab = prefab;
        }

        void Coins(RaceSituation situation, float x, float y, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Coins count upward along y from the given y; a count of 0 adds nothing.
                Pickup(situation, coin, x, y + i * CoinStep);
            }
        }

        static void Fuel(RaceSituation situation, float x, float y)
        {
            Spawner<BenzinSpawner>(situation, "Fuel", x, y);
        }
    }
}
