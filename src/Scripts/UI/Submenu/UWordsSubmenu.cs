/*
 * Reward submenu for a finished word. Activate shows the current word with every letter opened and
 * wires up the reward button. The reward, taken by button or back button, refreshes gathered words
 * and runs the coin animation for coinCountOnGatheredWord coins. When the animation ends, the
 * UIManager handles game end after 0.35.
 */
using UnityEngine;
using UnityEngine.UI;

public class UWordsSubmenu : UISubmenu
{
    public ULetter[] letters;
    public UCoinAnimationManager coinAnimationController;
    public Button getRewardButton;
    private EasyTween _easyTween;
    private LetterManager _letterManager;
    public int coinCountOnGatheredWord = 100;

    public override void Activate()
    {
        base.Activate();
        _easyTween = GetComponent<EasyTween>();
        getRewardButton.onClick.AddListener(TakeMoney);
        _letterManager = UnitySingleton<LetterManager>.GetInstance;
        DisplayWord(_letterManager._currentWord);
    }

    private void DisplayWord(string word)
    {
        for (var i = 0; i < letters.Length; i++) {
            var state = ULetter.LetterState.OpenedBefore;

            // Slots past the word's length are hidden, and characters past the slot count are not
            // shown.
            if (i < word.Length) {
                var letter = word[i];
                letters[i].Display(letter, state);
            } else {
                letters[i].Hide();
            }
        }
    }

    protected override void OnBackButtonPressed()
    {
        if (getRewardButton.interactable)
            TakeMoney();
    }

    public void TakeMoney()
    {
        // Disabled first, so the back-button path, which checks interactable, cannot claim the
        // reward a second time.
        getRewardButton.interactable = false;
        _letterManager.RefreshGatheredWords();
        coinAnimationController.StartAnimation(OnCoinAnimationEnded, coinCountOnGatheredWord);
    }

    private void OnCoinAnimationEnded()
    {
        PrefabSingleton<UIManager>.GetInstance.HandleGameEnded(0.35f);
    }

    protected override bool ShouldExitGameOnBackButtonClick()
    {
        return false;
    }
}
