/*
 * Base for UI buttons whose subclasses supply a click action and a visual refresh. Awake chains
 * haptic feedback, the click logic and the visual refresh into one delegate, then adds that
 * delegate and a click sound to the Button. It also refreshes the visuals whenever the
 * localization updates; OnDestroy removes that subscription, and Start draws the initial state.
 */
using PrireRel.GameManagement;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public abstract class UBaseButton : MonoBehaviour
{
    protected Button _button;
    protected UnityEngine.Events.UnityAction OnClickAction;

    protected abstract void OnClickActionLogic();
    protected abstract void UpdateVisualsActionLogic();

    protected virtual void Awake()
    {
        _button = GetComponent<Button>();
        if (!_button)
        {
            Debug.LogError("Missing Button script on " + name);
            return;
        }

        OnClickAction += PlayHaptic;
        // Order matters here: the visual refresh runs after the click logic, so it shows the state
        // that was just changed.
        OnClickAction += OnClickActionLogic;
        OnClickAction += UpdateVisualsActionLogic;

        _button.onClick.AddListener(OnClickAction);
        _button.onClick.AddListener(PlayButtonSound);

        AutoLocalization.LocalizationData.Entity.OnUpdateLocalizer += UpdateVisualsActionLogic;
    }

    protected virtual void PlayHaptic()
    {
        HapticFeedbackHelper.DoLight();
    }

    protected virtual void OnDestroy()
    {
        AutoLocalization.LocalizationData.Entity.OnUpdateLocalizer -= UpdateVisualsActionLogic;
    }

    protected virtual void PlayButtonSound()
    {
        SoundManager.GetInstance.PlayButtonSound();
    }

    protected virtual void Start()
    {
        UpdateVisualsActionLogic();
    }
}
