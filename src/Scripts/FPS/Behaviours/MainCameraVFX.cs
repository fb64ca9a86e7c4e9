/*
 * Drives VHS screen effects from player car events. A collision turns the crash effect on and
 * resurrection turns it off. Each car hit flashes the light crash effect, and game end swaps the
 * crash effect for the death effect.
 */
using System.Collections;
using System.Collections.Generic;
using PrireRel.Account;
using UnityEngine;

public class MainCameraVFX : MonoBehaviour
{
	public VHS_Effect easyCrashEffect, crashEffect, deathEffect;

	private void Start()
	{
		if(EffectsAvailable)
		{
			var playerCar = PlayerCar.GetInstance;
			playerCar.collisionUnityEvent.AddListener(ActivateCrashEffect);
			playerCar.playerCarResurrectEvent.AddListener(DisableCrashEffect);
			playerCar.carHitEvent.AddListener (DisplayCarHitEvent);

			UnitySingleton<WorldManager>.GetInstance.onGameEnded.AddListener(ActivateDeath);
		}
	}

	private bool EffectsAvailable { get { return true; } }

	private void DisplayCarHitEvent ()
	{
		StartCoroutine (CarHitCoroutine ());
	}

	/// <summary>
	/// Overlapping hits each start their own coroutine, so the first one to finish turns the flash
	/// off even if a later hit has just begun.
	/// </summary>
	private IEnumerator CarHitCoroutine ()
	{
		easyCrashEffect.enabled = true;
		yield return new WaitForSeconds (0.3f);
		easyCrashEffect.enabled = false;

	}

	private void ActivateDeath()
	{
		DisableCrashEffect();
		deathEffect.enabled = true;
	}

	private void ActivateCrashEffect()
	{
		crashEffect.enabled = true;
	}

	private void DisableCrashEffect()
	{
		crashEffect.enabled = false;
	}
}
