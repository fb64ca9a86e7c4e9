/*
 * Fuel pickup that passes itself to the car's TakeBenzin, even while the player's collider is a
 * trigger.
 */
using UnityEngine;
using PrireRel.Loot;

namespace PrireRel.Loot
{
    public class BenzinTank : LootItem
    {
		public float Benzin = 5f;

		protected override bool IgnoreTrigger
		{
			get { return false; }
		}

        protected override void OnTakenByPlayer(PlayerCar car)
        {
            car.TakeBenzin(this);
        }
    }
}
