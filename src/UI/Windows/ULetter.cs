using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One letter tile of the bonus word: hidden (blank), just opened (highlighted) or opened before.
/// </summary>
public class ULetter : MonoBehaviour
{
    public enum LetterState
    {
        Hidden,
        JustOpened,
        OpenedBefore
    }

    public Text letterText;
    public Color justOpenedColor = new Color(1f, 0.85f, 0f, 1f);
    public Color openedBeforeColor = new Color(1f, 1f, 1f, 1f);

    public void Display(char letter, LetterState state)
    {
        gameObject.SetActive(true);

        if (state == LetterState.Hidden)
        {
            letterText.text = string.Empty;
            return;
        }

        letterText.text = letter.ToString();
        letterText.color = state == LetterState.JustOpened ? justOpenedColor : openedBeforeColor;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
