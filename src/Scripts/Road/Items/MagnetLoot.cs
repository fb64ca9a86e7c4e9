/*
 * Pickup that grants MagnetPerk through PerkItem and can be taken while the player's collider is a
 * trigger.
 */
using System;
using UnityEngine;
using PrireRel.Perk;

namespace PrireRel.Loot
{
    public class MagnetLoot : PerkItem
    {
        protected override Type PerkClass
        {
            get { return typeof(MagnetPerk); }
        }

		protected override bool IgnoreTrigger
		{
			get { return false; }
		}
    }
}
