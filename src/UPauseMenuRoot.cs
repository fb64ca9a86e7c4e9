/*
 * Pause-menu submenu that keeps scene time paused while it and the gameplay root are both active.
 * Its exit button and the back button both restart the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UPauseMenuRoot : UISubmenu {

    public Button exitButton;
    private bool exiting = false;

    public EasyTween[] preDeactivateWidgets;

    private void Start()
    {
        exitButton.onClick.AddListener(OnBackButtonPressed);
    }

    protected override void OnBackButtonPressed()
    {
        // exiting stops FixedUpdate from pausing again; ForceGameLaunch is cleared on the scene
        // params before the restart.
        exiting = true;
        SceneTimeManager.GetInstance.SetPause(false);
        WorldManager.GetInstance.GetGameSceneParams.ForceGameLaunch = false;
        WorldManager.GetInstance.RestartScene();
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }

    internal void AnimateDeactivate()
    {
        foreach(EasyTween tween in preDeactivateWidgets)
        {
            if (tween.IsObjectOpened()) tween.OpenCloseObjectAnimation();
        }
    }

    public override void Activate()
    {
        base.Activate();
    }

    /// <summary>
    /// Pausing is reasserted every physics step, and unpaused once exiting is set.
    /// </summary>
    void FixedUpdate()
    {
        if (!exiting)
        {
            if (IsActivated && PrefabSingleton<UIManager>.GetInstance.GameplayRoot.gameObject.activeInHierarchy)
            {
                SceneTimeManager.GetInstance.SetPause(true);
            }
        }
        else
        {
            SceneTimeManager.GetInstance.SetPause(false);
        }

    }
}
