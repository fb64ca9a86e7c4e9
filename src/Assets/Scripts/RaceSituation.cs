/*
 * Root of a reusable situation layout whose children carry spawners and segmentators. Spawn checks
 * the finish distance and the lane match, activates the object for a moment, lets each segmentator
 * choose which children to show, and runs every enabled spawner with exceptions caught one at a
 * time. It then deactivates the object again and lets the segmentators react, so only what the
 * spawners create stays on the road.
 */
using PrireRel.Road;
using UnityEngine;


namespace PrireRel.Situation
{

    public class RaceSituation : MonoBehaviour
    {
        public RoadZone TargetRoadZone { get; internal set; }
        public LaneClass LaneCount;
        [HideInInspector]
        public SituationCategory category = SituationCategory.Easy;
        internal Pattern.OrderWeather orderedWeather = Pattern.OrderWeather.None;
        internal Pattern.OrderedDayState orderedDayState = Pattern.OrderedDayState.None;
        public bool RequireCrossroad;
        public bool BridgeSpawnDisabled = false;
        BaseSituationSegmentator[] segmentators;
        BaseSpawner[] allSpawners;
        bool inited;

        public enum SituationCategory
        {
            Tutorial = 0, Easy = 1, Medium = 2, Hard = 3,
        }


        private void ForceDayWeather()
        {

        }

        private void Awake()
        {
            // Components on objects that are inactive at Awake are left out of both arrays.
            segmentators = GetComponentsInChildren<BaseSituationSegmentator>(false);
            allSpawners = GetComponentsInChildren<BaseSpawner>(false);
        }

        public void Spawn(RoadManager roadManager, RoadBlock roadBlock)
        {
            if (!GoodSpawnPos())
            {
                gameObject.SetActive(false);
                return;
            }
            ForceDayWeather();
            // On a lane class mismatch it logs and returns before any activation or spawner runs.
            if (roadBlock.lanesCount != LaneCount)
            {
                Debug.LogError("Incompatible lane classes");
                return;
            }

            gameObject.SetActive(true);
            for (int i = 0; i < segmentators.Length; i++)
            {
                var seg = segmentators[i];
                seg.PrepareToSpawn();
            }
            for (int i = 0; i < allSpawners.Length; i++)
            {
                var spawner = allSpawners[i];
                // A spawner that throws is logged and skipped, so the rest still run and the
                // object is still deactivated afterwards.
                try
                {
                    if (spawner.enabled)
                    {
                        spawner.Spawn(roadManager, roadBlock, this);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            gameObject.SetActive(false);

            for (int i = 0; i < segmentators.Length; i++)
            {
                var seg = segmentators[i];
                seg.OnSpawnPerformed();
            }
        }

        /// <summary>
        /// Same rule as in BaseSpawner: more than 5 units above the finish in a level game rejects
        /// the whole situation.
        /// </summary>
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
                if (mapPos > finishY + 5f)
                {
                    return false;
                }
            }
            return good;
        }

        /// <summary>
        /// Returns the RaceSituation on a new copy made by Instantiate.
        /// </summary>
        internal RaceSituation Clone()
        {
            return Instantiate(this).GetComponent<RaceSituation>();
        }
    }

}
