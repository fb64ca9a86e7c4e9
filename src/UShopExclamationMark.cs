/*
 * Shows the shop badge image whenever the account's coin total is at least 50, checked each
 * physics step. enabled is written only when it changes.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.UI;

public class UShopExclamationMark : MonoBehaviour {
    public Image image;
    private PlayerAccount _playerAccount;

    void Start () {
        _playerAccount = PlayerAccount.GetOrCreateInstance;
    }
	
	void FixedUpdate () {
        int coins = _playerAccount.CoinsTotal.Value;

        bool imageEnabled = false;

        if(coins >= 50)
        {
            imageEnabled = true;
        }

        if(image.enabled != imageEnabled)
        {
            image.enabled = imageEnabled;
        }
	}
}
