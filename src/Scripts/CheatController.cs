/*
 * Debug helper: releasing the C key adds 1000 to the account's stored coin total.
 */
using PrireRel.Account;
using UnityEngine;

public class CheatController : MonoBehaviour
{
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.C))
		{
            PlayerAccount.GetOrCreateInstance.CoinsTotal.Value += 1000;
        }
	}
}
