/*
 * Fuel loot spawner that takes its prefab from ContentStorage and always uses its own SpawnChance,
 * ignoring the global multiplier.
 */
using PrireRel.Loot;
using PrireRel.Road;
using UnityEngine;


namespace PrireRel.Situation
{

    public class BenzinSpawner : LootSpawner
    {
        protected override bool IgnoreGlobalSpawnChance => true;

        protected override LootItem GetPrefab(ContentStorage c)
        {
            return c.benzinPrefab;
        }

        protected override Vector3 DoFloorPosition(Vector3 oldPos)
        {
            Vector3 pos = base.DoFloorPosition(oldPos);

            var step = PrefabSingleton<GameParams>.GetInstance.LootYStep;
            var invStep = 1f / step;
            var newY = pos[1];
            // Truncates y toward zero to a multiple of LootYStep: with step 0.5, y 3.7 becomes
            // 7.4, then 7, then 3.5.
            newY *= invStep;
            newY = (int)newY;
            newY /= invStep;
            pos[1] = newY;
            return pos;
        }
    }

}
