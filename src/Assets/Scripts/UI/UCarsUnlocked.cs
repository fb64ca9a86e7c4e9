/*
 * Localized cars-unlocked label that shows the storage's unlocked count and a total taken from the
 * shop's child count, which replaces the storage's own total. FixedUpdate recomputes the unlocked
 * count on each physics step and redraws only when it differs from the last drawn value.
 */
using UnityEngine;
using UnityEngine.UI;
using AutoLocalization;
using UnityEngine.Assertions;

public class UCarsUnlocked : UILocalizer
{
    Text _text;
    private string Key = "Cars_Unlocked";
    /// <summary>
    /// Starts at 0, so any change from 0 or from the last shown count triggers a redraw.
    /// </summary>
    private int prevCarsUnlocked = 0;

    public RectTransform shop;

    public override void UpdateUI()
    {
        if(_text == null)
        { 
            _text = GetComponent<Text>();
        }
        if(!_text)
        {
            Debug.LogError("Missing text: " + gameObject.name);
        }
        string localizedText = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedText(Key);

        int current, total;

        PrefabSingleton<PlayerCarsContentStorage>.GetInstance.CalculateUnlockedPlayerCarsNum(out current, out total);

        total = GetShopCarsTotalCount();

        // The localized text works as a format string that receives current as {0} and total as
        // {1}.
        _text.text = string.Format(localizedText, current, total);
        _text.font = SingletonScriptableObject<LocalizationData>.Entity.GetLocalizedFont(); //target font
        prevCarsUnlocked = current;


        base.UpdateUI();
    }

    private void FixedUpdate()
    {
         int current, total;

        PrefabSingleton<PlayerCarsContentStorage>.GetInstance.CalculateUnlockedPlayerCarsNum(out current, out total);
        total = GetShopCarsTotalCount();
        if(prevCarsUnlocked != current)
        {
            UpdateUI();
        }
    }

    public int GetShopCarsTotalCount()
    {
        return shop.childCount;
    }
}
