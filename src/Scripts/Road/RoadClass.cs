/*
 * Holds the road block prefabs of one lane count inside one road zone, split into zone-start,
 * crossroad, simple and transition lists, and spawns blocks from them through ResourcesManager.
 * The owning RoadZone sets RoadZoneOwner before Store or CheckCorrectRoadBlocks, because both keep
 * only prefabs whose owner matches this class. Spawn requests choose a list by purpose: a
 * zone-start block keyed by the zone being left, a transition block keyed by the previous lane
 * count, or a pseudorandom simple or crossroad block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireRel.Resources;
using UnityEngine;

namespace PrireRel.Road
{
    public class RoadClass : MonoBehaviour
    {
        public List<ZoneStartRoadBlock> zoneStartRoadBlockPrefabs;
        public List<CrossroadRoadBlock> crossroadRoadBlockPrefabs;
        public List<SimpleRoadBlock> simpleRoadBlockPrefabs;
        public List<TransitionRoadBlock> transitionRoadBlockPrefabs;
        
        public LaneClass lanesCount;
        public RoadZone RoadZoneOwner;

        internal RoadBlock SpawnRoadZoneStartBlock(RoadZone transitionRoadZone)
        {
            // Returns the first zone-start prefab whose transitionRoadZone is the given zone; when
            // none matches, it logs and falls back to a simple block.
            for (int i = 0; i < zoneStartRoadBlockPrefabs.Count; i++)
            {
                ZoneStartRoadBlock zoneStartPrefab = zoneStartRoadBlockPrefabs[i];
                if (zoneStartPrefab.transitionRoadZone == transitionRoadZone)
                {
                    return ResourcesManager.GetInstance.Spawn<RoadBlock>(zoneStartPrefab);
                }
            }

            Debug.Log("Not found transition road block to other zone! " +
                      transitionRoadZone.name + " lanes = " + lanesCount);
            return SpawnBlock(false);
        }

        internal RoadBlock SpawnBlock(bool requireCrossroad)
        {
            // A crossroad request with an empty crossroad list is logged and served from the
            // simple list instead.
            if (requireCrossroad && crossroadRoadBlockPrefabs.Count <= 0)
            {
                Debug.LogWarning("No crossroads in " + RoadZoneOwner.name + " lane class " + name);
                requireCrossroad = false;
            }

            if (requireCrossroad)
            {
                return SpawnRandomBlock(crossroadRoadBlockPrefabs);
            }
            return SpawnRandomBlock(simpleRoadBlockPrefabs);
        }

        private static RoadBlock SpawnRandomBlock<T>(List<T> roadBlocks) where T: RoadBlock
        {
            // The index comes from WorldManager's pseudorandom sequence, requested with the list
            // count as its bound.
            int indexToSpawn = UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(roadBlocks.Count);
            if (indexToSpawn >= roadBlocks.Count)
            {
                Debug.Log("WTF");
            }
            

            RoadBlock prefab = roadBlocks[indexToSpawn];
            return ResourcesManager.GetInstance.Spawn(prefab);
        }

        internal bool ContainsRoadBlock(RoadBlock roadBlock)
        {
            // Type checks run in this order, and the first match decides which list is searched;
            // any other RoadBlock type is logged and reported absent.
            if (roadBlock is ZoneStartRoadBlock)
            {
                return CheckContains((ZoneStartRoadBlock) roadBlock, zoneStartRoadBlockPrefabs);
            }
            if (roadBlock is TransitionRoadBlock)
            {
                return CheckContains((TransitionRoadBlock) roadBlock, transitionRoadBlockPrefabs);
            }
            if (roadBlock is CrossroadRoadBlock)
            {
                return CheckContains((CrossroadRoadBlock) roadBlock, crossroadRoadBlockPrefabs);
            }
            if (roadBlock is SimpleRoadBlock)
            {
                return CheckContains((SimpleRoadBlock) roadBlock, simpleRoadBlockPrefabs);
            }
            
            Debug.LogWarning("Strange road block class");
            return false;
        }
        
        private bool CheckContains<T>(T roadBlock,List<T> container) where T: RoadBlock
        {
            return container.Contains(roadBlock);
        }

        internal TransitionRoadBlock SpawnTransitionBlock(RoadClass transitionFrom)
        {
            // The prefab is matched on the lane count of the class being left, so moving from a
            // 2-lane class into this one picks the prefab with fromLanes _2.
            TransitionRoadBlock prefab = GetRoadBlockPrefab(transitionFrom.lanesCount);
            if (transitionRoadBlockPrefabs == null)
            {
                Debug.LogError("WTF");
            }
            return ResourcesManager.GetInstance.Spawn(prefab);
        }

        internal void CheckCorrectRoadBlocks()
        {
            // Prunes each list of null entries and of prefabs whose zone or lane count differs
            // from this class; with lanesCount _4, a _2 prefab is removed.
            zoneStartRoadBlockPrefabs.RemoveAll(x => ShouldRemoveRoadBlock(x));
            simpleRoadBlockPrefabs.RemoveAll(x => ShouldRemoveRoadBlock(x));
            transitionRoadBlockPrefabs.RemoveAll(x => ShouldRemoveRoadBlock(x));
            crossroadRoadBlockPrefabs.RemoveAll(x => ShouldRemoveRoadBlock(x));
        }
        
        private bool ShouldRemoveRoadBlock(RoadBlock roadBlock)
        {
            if (roadBlock == null)
            {
                return true;
            }
            if (roadBlock.RoadZoneOwner != RoadZoneOwner)
            {
                return true;
            }
            if (roadBlock.lanesCount != lanesCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Call this to store prefab into lists.
        /// </summary>
        public void Store(RoadBlock roadBlock)
        {
            // Resizable blocks are never stored, and this check runs before the type dispatch
            // below.
            if (roadBlock is ResizableRoadBlock)
            {
                return;
            }
            
            if (roadBlock is ZoneStartRoadBlock)
            {
                StoreRoadBlockArray((ZoneStartRoadBlock) roadBlock, zoneStartRoadBlockPrefabs);
                return;
            }
            if (roadBlock is TransitionRoadBlock)
            {
                StoreRoadBlockArray((TransitionRoadBlock) roadBlock, transitionRoadBlockPrefabs);
                return;
            }
            if (roadBlock is CrossroadRoadBlock)
            {
                StoreRoadBlockArray((CrossroadRoadBlock) roadBlock, crossroadRoadBlockPrefabs);
                return;
            }
            if (roadBlock is SimpleRoadBlock)
            {
                StoreRoadBlockArray((SimpleRoadBlock) roadBlock, simpleRoadBlockPrefabs);
                return;
            }
            
            Debug.LogWarning("Strange road block class");
        }

        public void StoreRoadBlockArray<T>(T roadBlock, List<T> container) where T: RoadBlock
        {
            // Keeps the list in line with ownership: a block owned by this zone is added once,
            // with no duplicates, and a block owned elsewhere is removed if present.
            if (roadBlock.RoadZoneOwner != RoadZoneOwner)
            {
                if (container.Contains(roadBlock))
                {
                    container.Remove(roadBlock);
                }
            }
            else
            {
                if (!container.Contains(roadBlock))
                {
                    container.Add(roadBlock);
                }
            }
        }

        public bool ContainsRoadBlock(IEnumerable<RoadBlock> container, RoadBlock target)
        {
            // Linear scan comparing with ==; an empty sequence returns false.
            foreach (var r in container)
            {
                if (r == target)
                {
                    return true;
                }
            }

            return false;
        }

        protected TransitionRoadBlock GetRoadBlockPrefab(LaneClass fromLanes)
        {
            TransitionRoadBlock res = null;
            // The first prefab with a matching fromLanes wins; the result is null when none
            // matches.
            for (int i = 0; i < transitionRoadBlockPrefabs.Count; i++)
            {
                TransitionRoadBlock prefab = transitionRoadBlockPrefabs[i];
                if (prefab.fromLanes == fromLanes)
                {
                    res = prefab;
                    break;
                }
            }

            return res;
        }
    }
}
