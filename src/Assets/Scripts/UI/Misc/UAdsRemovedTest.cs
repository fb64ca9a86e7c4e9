/*
 * Shows the account's ads-removed flag as text, caching the account and the Text component in
 * Start and rewriting the label on every physics step.
 */
using UnityEngine;
using PrireRel.Account;
using UnityEngine.UI;


public class UAdsRemovedTest : MonoBehaviour
{
    PlayerAccount _p;
    Text _text;

    private void Start() 
    {
        _p = PlayerAccount.GetOrCreateInstance;
        _text = GetComponent<Text>();
    }
    private void FixedUpdate() 
    {
        if(_p.AdsRemoved.Value)
        {
            _text.text = "Ads removed = true";
        }
        else 
        {
            _text.text = "Ads removed = false";
        }
    }
}
