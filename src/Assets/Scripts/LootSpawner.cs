/*
 * Spawns a loot item through ResourcesManager, with no rotation, at the position BaseSpawner
 * computed. GetPrefab returns the inspector prefab by default, and subclasses override it to take
 * one from ContentStorage; the global spawn multiplier applies.
 */
using PrireRel.Road;
using UnityEngine;

namespace PrireRel.Situation
{

    public class LootSpawner : BaseSpawner
    {
        public Loot.LootItem prefab;

        protected override bool IgnoreGlobalSpawnChance => false;

        virtual protected Loot.LootItem GetPrefab(ContentStorage c)
        {
            return prefab;
        }

        protected override void ProcessSpawn(RoadManager roadManager, RoadBlock roadBlock, RaceSituation situation, Vector3 position)
        {
            var content = PrefabSingleton<ContentStorage>.GetInstance;
            
            var itemPrefab = GetPrefab(content);

            Resources.ResourcesManager.GetInstance.Spawn(itemPrefab, position, Quaternion.identity);
        }
    }

}
