/*
 * Shows the account's best score in a text and refreshes it whenever BestScore changes. On destroy
 * it unsubscribes, provided the account still exists.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.UI;

public class UBestScore : MonoBehaviour
{
    public Text text;

    PlayerAccount _playerAccount;

    void Start()
    {
        _playerAccount = PlayerAccount.GetInstance;

        DisplayActualScore();
        _playerAccount.BestScore.onValueChanged += DisplayActualScore;
    }

    void DisplayActualScore()
    {
        text.text = _playerAccount.BestScore.Value + string.Empty;
    }

    void OnDestroy()
    {
        if (_playerAccount)
        {
            _playerAccount.BestScore.onValueChanged -= DisplayActualScore;
        }
    }
}
