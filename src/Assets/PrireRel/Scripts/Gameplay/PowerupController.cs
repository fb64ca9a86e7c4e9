/*
 * Counts the live perks of one kind: onPowerupStartedEvent fires when the first is added,
 * onPowerupEndedEvent when a removal leaves none, and RemovePowerup() drops the oldest.
 */
using System.Collections.Generic;
using PrireRel.Perk;
using UnityEngine;
using UnityEngine.Events;

public class PowerupController
{
	public List<BasePowerup> powerups = new List<BasePowerup>();
	public UnityEvent onPowerupStartedEvent = new UnityEvent();
	public UnityEvent onPowerupEndedEvent = new UnityEvent();

	public void AddPowerup(BasePowerup perk)
	{
		if (powerups.Count == 0)
        {
			onPowerupStartedEvent.Invoke();
		}

		powerups.Add(perk);
	}

	public void RemovePowerup(BasePowerup perk)
	{
		powerups.Remove(perk);
		if (powerups.Count == 0)
        {
			onPowerupEndedEvent.Invoke();
		}
	}

	public void RemovePowerup()
	{
        if (powerups.Count > 0)
        {
            RemovePowerup(powerups[0]);
        }
	}

	/// <summary>
	/// True while at least one perk is held.
	/// </summary>
	public bool IsPowerupActual => powerups.Count > 0;
}
