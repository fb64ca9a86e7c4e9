/*
 * Coin pickup that spawns an optional effect at its view and credits one coin when taken. While
 * the player is a magnet and the coin is within about 3.16 units (squared distance 10),
 * FixedUpdate stops its motor and Update pulls it in. The motor restarts when the magnet ends.
 */
using UnityEngine;

namespace PrireRel.Loot
{
	public class Coin : LootItem
	{
		internal int CoinValue = 1;
		public GameObject coinTakenEffectPrefab;

		protected override void OnTakenByPlayer (PlayerCar car)
		{
			if (coinTakenEffectPrefab) {
				GameObject particleObject = Instantiate (coinTakenEffectPrefab);
				particleObject.transform.position = MyCarView.transform.position;
			}
			car.TakeCoin (this, 1);
		}

		private bool wasMagnet;

		private void OnPlayerBecomeMagnet (bool magnet)
		{
			if (!magnet) {
				_carMotor.enabled = true;
			}
		}

		protected override bool IgnoreTrigger
		{
			get
			{
				return false;
			}
		}

		private void FixedUpdate ()
		{
			var magnet = _playerCar.IsMagnet;
			if (magnet != wasMagnet) {
				OnPlayerBecomeMagnet (magnet);
				wasMagnet = magnet;
			}

			if (magnet) {
				float distSQR = (transform.position - _playerCar.transform.position).sqrMagnitude;

				if (distSQR < 10f) {
					_carMotor.enabled = false;
				}
			}
		}

		private void Update ()
		{
			if (_playerCar.IsMagnet && !_carMotor.enabled) {

				var cur = transform.position;
				// Lerp clamps its factor to 1, so at 60 fps (0.0167 × 72 ≈ 1.2) the coin lands on
				// the car in a single frame.
				var v = Vector3.Lerp (cur, _playerCar.transform.position, Time.deltaTime * 72);
				transform.position = v;
			}
		}
	}
}
