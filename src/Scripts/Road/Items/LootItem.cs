/*
 * Base for collectables. Activate checks the Loot tag and parents the item under one shared "Loot"
 * container. Take applies the subclass effect, then hands the item back to the ResourcesManager.
 */
using PrireRel.Resources;
using UnityEngine;

namespace PrireRel.Loot
{
	public abstract class LootItem : BaseFlyweightCar
	{
		private static GameObject LootGO;
		protected abstract bool IgnoreTrigger { get; }

		protected abstract void OnTakenByPlayer(PlayerCar playerCar);

		public override void Activate()
		{
			base.Activate();

			if (!gameObject.CompareTag("Loot"))
			{
				Debug.LogError("Loot tag must be Loot!");
			}

			// Unity's null check also treats a destroyed object as missing, so a new container is
			// made if the old one is gone.
			if (!LootGO)
			{
				LootGO = new GameObject("Loot");
			}

			transform.parent = LootGO.transform;
		}

		protected override bool GetIsCar
		{
			get
			{
				return false;
			}
		}

		public virtual void Take(PlayerCar playerCar)
		{
			// Items with IgnoreTrigger set are skipped while the player's collider is a trigger.
			if (playerCar.CarCollider.isTrigger && IgnoreTrigger)
			{
				return;
			}

			OnTakenByPlayer(playerCar);
			var resourceMgr = UnitySingleton<ResourcesManager>.GetInstance;
			resourceMgr.Dispose(this);
		}

		protected virtual void OnDestroy()
		{
		}
	}
}
