/*
 * Groups a road zone's RoadClass entries, one per lane count, and chooses which kind of block
 * follows the last one spawned. It also forwards prefab storing and checking to the matching
 * class, setting itself as that class's owner first.
 */
using PrireRel.Road;
using UnityEngine;

namespace PrireRel.Road
{
    public class RoadZone : MonoBehaviour
    {
        public string id;
        public RoadClass[] roadClasses;

        public RoadBlock SpawnRoadBlock(RoadBlock lastRoad, LaneClass desiredLanes, bool requireCrossroad)
        {
            // Both classes are looked up by lane count; GetRoadClass returns null when the zone
            // has no class for it.
            RoadClass lastRoadClass = GetRoadClass(lastRoad.lanesCount);
            
            RoadBlock roadBlock;
            RoadClass destinationRoadClass = GetRoadClass(desiredLanes);

            // Leaving another zone takes priority over a lane change, which takes priority over a
            // plain block. In the same zone, a last block of 2 lanes with 4 desired gives a
            // transition block from the 4-lane class.
            if (lastRoad.RoadZoneOwner != this && lastRoad.RoadZoneOwner != null)
            {
                roadBlock = destinationRoadClass.SpawnRoadZoneStartBlock(lastRoad.RoadZoneOwner);
            }
            else if (lastRoadClass != destinationRoadClass)
            {
                roadBlock = destinationRoadClass.SpawnTransitionBlock(lastRoadClass);
            }
            else
            {
                roadBlock = destinationRoadClass.SpawnBlock(requireCrossroad);
            }

            return roadBlock;
        }

        public bool ContainsRoadBlock(GameObject go)
        {
            RoadBlock roadBlock = go.GetComponent<RoadBlock>();
            LaneClass laneClass = roadBlock.lanesCount;
            
            RoadClass roadClass = GetRoadClass(laneClass);
            roadClass.RoadZoneOwner = this;
            return roadClass.ContainsRoadBlock(roadBlock);
        }

        public RoadClass GetRoadClass(LaneClass lanes)
        {
            // Returns the first class whose lanesCount matches.
            for (int i = 0; i < roadClasses.Length; i++)
            {
                RoadClass roadClass = roadClasses[i];
                if (roadClass.lanesCount == lanes)
                {
                    return roadClass;
                }
            }

            return null;
        }

        public void StoreRoadBlock(GameObject go)
        {
            RoadBlock roadBlock = go.GetComponent<RoadBlock>();
            LaneClass laneClass = roadBlock.lanesCount;
            
            RoadClass roadClass = GetRoadClass(laneClass);
            // Store compares the block's RoadZoneOwner with the class's owner, so the owner is set
            // before storing.
            roadClass.RoadZoneOwner = this;
            roadClass.Store(roadBlock);
        }

        public void CheckCorrectRoadBlocks()
        {
            for (int i = 0; i < roadClasses.Length; i++)
            {
                RoadClass roadClass = roadClasses[i];
                roadClass.RoadZoneOwner = this;
                roadClass.CheckCorrectRoadBlocks();
            }
        }
    }
}
