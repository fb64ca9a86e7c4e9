/*
 * Plays aircraft animations by name after a delay; all listed Animators stay disabled from Awake
 * until one is requested. A request is dropped if the player car has nitro effects when asked or
 * when the delay ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AirCraftManager : UnitySingleton<AirCraftManager>
{
	public Animator[] animators;

	public float delay = 3.5f;

	private void Awake ()
	{
		foreach (var a in animators) {
			a.enabled = false;
		}
	}

	public void PlayAnim (string target)
	{
		foreach (var a in animators) {
			// This matches the Animator's GameObject name. Only the first match plays, and an
			// unknown name just logs an error.
			if (a.name == target) {
				PlayAnim (a);
				return;
			}
		}

		Debug.LogError ("Missing animation " + target);
	}

	private void PlayAnim (Animator target)
	{
		if(PlayerCar.GetInstance.HasNitroEffects)
		{
			return;
		}

		StartCoroutine (PlayAnimationAfterDelay (target, delay));
	}

	private IEnumerator PlayAnimationAfterDelay (Animator target, float delay)
	{
		yield return new WaitForSeconds (delay);
		if(PlayerCar.GetInstance.HasNitroEffects)
		{
			yield break;
		}

		target.enabled = true;
		target.Play ("Main Animation", 0, 0);
	}

	protected override bool OrderDontDestroyOnLoad
	{
		get
		{
			return false;
		}
	}
}
