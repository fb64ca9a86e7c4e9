/*
 * Start button that writes endless or level mode into the scene params, launches the game if it is
 * not already launched, and hides the listed objects. In level mode it shows "LEVEL n" and
 * refreshes that text whenever the account's current level changes.
 */
using PrireRel.Account;
using UnityEngine;
using UnityEngine.UI;

public class UButtonStartGame : UBaseButton
{
    public Text currentLevelText;
    public GameObject[] deactivateCandidates;

    PlayerAccount _playerAccount;
    public bool StartEndlessGame = true;
 
    protected override void Start() 
    {
        base.Start();
        _playerAccount = PlayerAccount.GetInstance;
        // The same flag gates subscribing here and unsubscribing in OnDestroy, so the handler is
        // removed only when it was added.
        if(!StartEndlessGame)
        {
            _playerAccount.CurrentLevel.onValueChanged += DisplayCurrentLevel;
            DisplayCurrentLevel();
        }
    }

    protected override void OnDestroy() 
    {
        base.OnDestroy();
        if(!StartEndlessGame)
        {
            _playerAccount.CurrentLevel.onValueChanged -= DisplayCurrentLevel;
        }
    }

    private void DisplayCurrentLevel()
    {
        PlayerAccount playerAccount = PlayerAccount.GetInstance;
        currentLevelText.text = "LEVEL " + playerAccount.CurrentLevel.Value;
    }

    protected override void OnClickActionLogic()
    {
        var worldManager = WorldManager.GetInstance;
        worldManager.GetGameSceneParams.IsEndlessGame = StartEndlessGame;
        if(!worldManager.IsGameLaunched)
        {
            worldManager.LaunchGame();
        }
        foreach(var deactivateCandidate in deactivateCandidates)
        {
            deactivateCandidate.gameObject.SetActive(false);
        }
    }

    protected override void UpdateVisualsActionLogic()
    {
    }

    private void FixedUpdate() 
    {
        // Polled on each physics step, so the button follows launch availability without needing
        // an event.
        _button.interactable = WorldManager.GetInstance.IsLaunchEnabled;
    }
    protected override void PlayButtonSound() 
    {
        SoundManager.GetInstance.PlayGameLaunchSound();
    }
}
