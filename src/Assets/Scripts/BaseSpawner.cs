/*
 * Base for components inside a race situation that each create something when the situation is
 * laid onto a road block. RaceSituation.Spawn calls Spawn on each spawner. Spawn deactivates a
 * spawner that sits too far past the level finish, rolls its chance in ShouldSpawn, then adds the
 * spawner's offset inside the situation to the road block's position and passes that point to the
 * subclass's ProcessSpawn. Subclasses decide whether the scene-wide spawn multiplier applies and
 * may snap positions through DoFloorPosition.
 */
using PrireRel.Road;
using UnityEngine;

namespace PrireRel.Situation
{
    public abstract class BaseSpawner : MonoBehaviour
    {
        public int SpawnChance = 100;
        protected abstract bool IgnoreGlobalSpawnChance { get; }
        /// <summary>
        /// Sums the local positions of this transform and of each ancestor up to, but not
        /// including, the situation's transform; parent rotation and scale are not applied.
        /// Example: local (1,2,0) under a child at (0,5,0) gives (1,7,0). The spawner must sit
        /// under the situation, because reaching a root with no parent makes parent.gameObject
        /// throw.
        /// </summary>
        private Vector3 CalculateActualOffset(RaceSituation situation)
        {
            Vector3 actualOffset = Vector3.zero;
            int i = 0;
            var currentTr = this.transform;
            var situationGO = situation.gameObject;
            while (true)
            {
                var parent = currentTr.parent;
                actualOffset += currentTr.localPosition;

                if (parent.gameObject == situationGO)
                {
                    break;
                }
                currentTr = parent;
                // Gives up after twelve levels of nesting and returns the partial sum.
                if (i++ > 10)
                {
                    Debug.LogError("Wtf too much parents!");
                    break;
                }
            }
            return actualOffset;
        }

        public void Spawn(RoadManager roadManager, RoadBlock roadBlock, RaceSituation situation)
        {
            if (!enabled) return;
            if (!GoodSpawnPos())
            {
                gameObject.SetActive(false);
                return;
            }
            if (ShouldSpawn(roadManager))
            {
                var pos = roadBlock.transform.position;
                var actualOffset = CalculateActualOffset(situation);
                var newPos = pos + actualOffset;
                ProcessSpawn(roadManager, roadBlock, situation, newPos);
            }
        }

        private bool GoodSpawnPos()
        {
            var good = true;
            var worldManager = UnitySingleton<WorldManager>.GetInstance;
            if (worldManager.IsLevelGame)
            {
                var finishLine = UnitySingleton<LevelFinishRenderer>.GetInstance;
                var playerPos = worldManager.CurrentPlayerCar.transform.position.y;
                var mapPos = transform.position.y;
                var finishY = finishLine.transform.position.y;
                // In level games, a spawner more than 5 units above the finish is rejected: with
                // the finish at y=100, a spawner at y=106 fails.
                if (mapPos > finishY + 5f)
                {
                    return false;
                }
            }
            return good;
        }

        protected virtual bool ShouldSpawn(RoadManager roadManager)
        {
            // Forced spawns return before drawing, so they do not advance the shared pseudorandom
            // sequence.
            if (roadManager.ForceSpawn) return true;

            var rnd = UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(100);
            var spawnChance = SpawnChance;
            if (!IgnoreGlobalSpawnChance)
            {
                if (UnitySingleton<GlobalSpawnChance>.HasInstance)
                {
                    var globalSpawnChance = UnitySingleton<GlobalSpawnChance>.GetInstance;
                    var multiplier = globalSpawnChance.GetGlobalSpawnChance;
                    // The cast truncates: a chance of 15 with a multiplier of 0.5 becomes 7.
                    spawnChance = (int)(spawnChance * multiplier);
                }
                else
                {
                    Debug.LogWarning("Missing instance of global spawn chance in scene");
                }
            }

            return (rnd < spawnChance);
        }

        protected abstract void ProcessSpawn(RoadManager roadManager, RoadBlock roadBlock, RaceSituation situation, Vector3 position);

        private void FixedUpdate()
        {
        }

        /// <summary>
        /// Replaces only x with the lane value that RoadBlock.CalculateBestFitLane picks from
        /// lanes6; y and z pass through unchanged.
        /// </summary>
        protected virtual Vector3 DoFloorPosition(Vector3 pos)
        {
            var roadManager = UnitySingleton<RoadManager>.GetInstance;

            var lane = RoadBlock.CalculateBestFitLane(pos, roadManager.lanes6);
            pos[0] = lane;

            return pos;
        }
    }
}
