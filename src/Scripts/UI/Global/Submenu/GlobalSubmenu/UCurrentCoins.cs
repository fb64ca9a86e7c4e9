/*
 * Shows the account's coin total in the Text on this object, creating the account if needed. It
 * updates on every CoinsTotal change until the object is destroyed.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.UI;

public class UCurrentCoins : MonoBehaviour
{
    public Text text;
    PlayerAccount _playerAccount;

    void Start()
    {
        text = GetComponent<Text>();
        _playerAccount = PlayerAccount.GetOrCreateInstance;

        DisplayCurrentCoins();
        _playerAccount.CoinsTotal.onValueChanged += DisplayCurrentCoins;
    }

    void OnDestroy()
    {
        if (_playerAccount)
        {
            _playerAccount.CoinsTotal.onValueChanged -= DisplayCurrentCoins;
        }
    }

    void DisplayCurrentCoins()
    {
        text.text = _playerAccount.CoinsTotal.Value + string.Empty;
    }
}
