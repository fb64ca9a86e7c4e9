/*
 * Base for perk pickups: taking one adds the subclass's PerkClass perk to the car with this item's
 * time, 5 by default.
 */
using System;
using UnityEngine;
using PrireRel.Account;
using PrireRel.Perk;

namespace PrireRel.Loot
{
    public abstract class PerkItem : LootItem
    {
        public float time = 5f;

        protected abstract Type PerkClass { get; }

        protected override void OnTakenByPlayer(PlayerCar playerCar)
        {
            playerCar.AddPerk(PerkClass, time);
        }
    }
}
