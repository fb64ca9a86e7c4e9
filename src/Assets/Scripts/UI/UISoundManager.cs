/*
 * Plays a navigation sound when the UI selection changes, for TV builds only; on other builds it
 * disables itself in Start. A 0.25 s frequency timer from SceneTimeManager throttles the check
 * unless the scene is paused. prevGameObject tracks the last selected object seen, so only a real
 * selection change counts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISoundManager : MonoBehaviour
{
    private EventSystem _eventSystem;
    private FrequencyTimer _timer;
    private WorldManager _worldManager;
    private SceneTimeManager _timeManager;
    private GameConfig _gameConfig;

    private void Start()
    {
        _gameConfig = UnitySingleton<GameConfig>.GetInstance;
        _worldManager = UnitySingleton<WorldManager>.GetInstance;
        if (!_gameConfig.isTVGame)
        {
            enabled = false;
            return;
        }

        _eventSystem = EventSystem.current;

        _timeManager = UnitySingleton<SceneTimeManager>.GetInstance;
        _timer = _timeManager.CreateFrequencyTimer(0.25f);
    }

    GameObject prevGameObject;

    private void Update()
    {
        if (!_gameConfig.isTVGame)
        {
            return;
        }

        // While paused the throttle is skipped, so selection changes in a pause menu are checked
        // every frame.
        if (!_timeManager.IsPause && !_timer.EnoughTimeLeft())
        {
            return;
        }

        if (prevGameObject != _eventSystem.currentSelectedGameObject)
        {
            // No sound for the very first selection, when prevGameObject is null, or when the old
            // selection is no longer active. The timer restarts only when a sound actually plays.
            if (prevGameObject != null && prevGameObject.activeInHierarchy)
            {
                UnitySingleton<SoundManager>.GetInstance.PlayButtonChangeSound();
                _timer.Restart();
            }
            prevGameObject = _eventSystem.currentSelectedGameObject;
        }
    }
}
