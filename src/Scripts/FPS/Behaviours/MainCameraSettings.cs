/*
 * Copies the player account's displayVisualEffects flag onto every listed Behaviour at Start and
 * again on each change event. The account is fetched in Awake because OnEnable, which subscribes,
 * runs right after it and before Start.
 */
using PrireRel.Account;
using UnityEngine;

public class MainCameraSettings : MonoBehaviour
{
	private PlayerAccount _playerAccount;
	public Behaviour[] behaviours;

	private void Awake()
	{
		_playerAccount = UnitySingleton<PlayerAccount>.GetOrCreateInstance;
	}

	private void Start()
	{ 
		CheckVisuals();
	}

	private void OnEnable()
	{
		_playerAccount.onDisplayVisualEffectsChanged += CheckVisuals;
	}

	private void OnDisable()
	{
		_playerAccount.onDisplayVisualEffectsChanged -= CheckVisuals;
	}

	private void CheckVisuals()
	{
		for (int i = 0; i < behaviours.Length; i++)
		{
			behaviours[i].enabled = _playerAccount.displayVisualEffects;
		}
	}

}
