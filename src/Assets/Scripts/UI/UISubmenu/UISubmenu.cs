using PrireRel.Account;
using UnityEngine;

/// <summary>
/// Base of every full-screen menu and popup.
/// Activate shows the GameObject and opens its tweens; Deactivate closes the tweens
/// (the GameObject stays active) or, when immediately, deactivates the GameObject at once.
/// UIManager calls OnLateUpdate every frame on the active popup or target submenu: the back key
/// (Escape) goes to OnBackButtonPressed, or quits the game when the submenu says so.
/// </summary>
public abstract class UISubmenu : MonoBehaviour
{
    protected EasyTween[] widgets;
    protected GameConfig _gameConfig;
    protected PlayerAccount _playerAccount;

    public bool IsActivated { get; private set; }

    public bool ExitGameOnBackButtonPress
    {
        get { return ShouldExitGameOnBackButtonClick(); }
    }

    public void Init()
    {
        _gameConfig = UnitySingleton<GameConfig>.GetInstance;
        _playerAccount = PlayerAccount.GetOrCreateInstance;
        widgets = CalculateWidgets();
    }

    public virtual void Activate()
    {
        if (widgets == null)
        {
            Init();
        }

        gameObject.SetActive(true);
        IsActivated = true;
        PlayOpenAnimations();
    }

    public void Deactivate(bool immediately)
    {
        if (widgets == null)
        {
            Init();
        }

        if (IsActivated)
        {
            IsActivated = false;
            if (!immediately)
            {
                OnDeactivateStarted();
                PlayHideAnimation();
            }
        }

        if (immediately)
        {
            gameObject.SetActive(false);
        }
    }

    public void OnLateUpdate()
    {
        if (!IsActivated)
        {
            return;
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (ExitGameOnBackButtonPress)
            {
                Application.Quit();
            }
            else
            {
                OnBackButtonPressed();
            }
        }
    }

    protected abstract void OnBackButtonPressed();

    protected abstract bool ShouldExitGameOnBackButtonClick();

    protected virtual void OnDeactivateStarted()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// The tweens that open and close the submenu: by default the EasyTween on its own GameObject.
    /// </summary>
    protected virtual EasyTween[] CalculateWidgets()
    {
        EasyTween tween = GetComponent<EasyTween>();
        if (tween)
        {
            return new EasyTween[] { tween };
        }
        return new EasyTween[0];
    }

    protected virtual void PlayOpenAnimations()
    {
        SetWidgetsOpened(true);
    }

    protected virtual void PlayHideAnimation()
    {
        SetWidgetsOpened(false);
    }

    private void SetWidgetsOpened(bool opened)
    {
        for (int i = 0; i < widgets.Length; i++)
        {
            EasyTween w = widgets[i];

            if (!w.gameObject.activeInHierarchy) continue;

            if (w.IsObjectOpened() != opened)
            {
                w.OpenCloseObjectAnimation();
            }
        }
    }
}
