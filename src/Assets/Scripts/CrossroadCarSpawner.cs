/*
 * Spawner component that holds crossroad car settings. Its ProcessSpawn only logs an error, and
 * GetBestY snaps a y value to one of four fixed offsets around a road block.
 */
using PrireRel.Road;
using UnityEngine;

namespace PrireRel.Situation
{
    public class CrossroadCarSpawner : BaseSpawner
    {

        public bool moveLeft;
        public CrossroadCar[] cars;
        public bool floorPosition = true;
        public SpeedClass SpeedClass = global::SpeedClass._5;
        private float[] yPositions = new float[] { -2.1f, -0.7f, 0.7f, 2.1f };

        protected override void ProcessSpawn(RoadManager roadManager, RoadBlock roadBlock, RaceSituation situation, Vector3 position)
        {
            Debug.LogError("Crossroad disabled!");
        }

        /// <summary>
        /// Returns the candidate y nearest currentY and keeps the first one on ties. Example: block
        /// at y=10 and currentY=11 give candidates 7.9, 9.3, 10.7 and 12.1, so 10.7 wins.
        /// </summary>
        public float GetBestY(float currentY, RoadBlock currentRoadBlock)
        {
            float valInMapSpace = currentRoadBlock.transform.position.y;
            float result = currentY;
            float min = float.MaxValue;
            for (int i = 0; i < yPositions.Length; i++)
            {
                float yInWorldSpace = yPositions[i] + valInMapSpace;
                float distY = Mathf.Abs(currentY - yInWorldSpace);
                if (distY < min)
                {
                    result = yInWorldSpace;
                    min = distY;
                }
            }
            return result;
        }


        protected override bool IgnoreGlobalSpawnChance => false;
    }

}
