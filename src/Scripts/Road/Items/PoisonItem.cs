/*
 * Pickup that grants PoisonPerk; because IgnoreTrigger is true, Take skips it while the player's
 * collider is a trigger.
 */
using System;
using UnityEngine;
using PrireRel.Perk;

namespace PrireRel.Loot
{
    public class PoisonItem : PerkItem
    {
        protected override Type PerkClass
        {
            get { return typeof(PoisonPerk); }
        }

		protected override bool IgnoreTrigger
		{
			get { return true; }
		}
    }
}
