/*
 * Sets this object's Text to a swipe or tap prompt matching the account's control setting. It does
 * so at start and whenever the account raises onSwipeControlChanged.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.UI;

public class USwipeTapToRide : MonoBehaviour
{

    PlayerAccount _playerAccount;
    private Text tapToRide;

    void Start()
    {
        tapToRide = GetComponent<Text>();

        _playerAccount = PlayerAccount.GetInstance;

        _playerAccount.onSwipeControlChanged += UpdateText;

        UpdateText();
    }

    private void UpdateText()
    {
        if (isSwipe)
        {
            tapToRide.text = "Swipe to Ride";
        }
        else
        {
            tapToRide.text = "Tap to Ride";
        }
    }

    /// <summary>
    /// Unsubscribes so the account stops calling into a destroyed component; this is skipped when
    /// the account reference tests false.
    /// </summary>
    void OnDestroy()
    {
        if (_playerAccount)
        {
            _playerAccount.onSwipeControlChanged -= UpdateText;
        }
    }

    bool isSwipe
    {
        get
        {
            return _playerAccount.IsControlSwipe.Value;
        }
    }
}
