/*
 * Toggle button that flips a boolean Value on each click and shows the localized text for
 * TrueValue or FalseValue, applying the localized font as well. Subclasses decide where Value is
 * stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public abstract class UBaseTextToggleButton : UBaseButton
{
    [FormerlySerializedAs("text")]
    public Text _text;

    public string TrueValue;
    public string FalseValue;

    protected abstract bool Value { get; set; }

    protected override void OnClickActionLogic()
    {
        Value = !Value;
    }

    protected override void UpdateVisualsActionLogic()
    {
        if (Value)
        {
            _text.text = AutoLocalization.LocalizationData.Entity.GetLocalizedText(TrueValue);
        } else
        {
            _text.text = AutoLocalization.LocalizationData.Entity.GetLocalizedText(FalseValue);
        }

        _text.font = AutoLocalization.LocalizationData.Entity.GetLocalizedFont();
    }
}
