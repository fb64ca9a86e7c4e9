/*
 * Shows the current word after each gathered letter. Init must run first: it caches letter views
 * and the tween, hides the object when the exit animation ends, and subscribes to the
 * LetterManager. Display runs 0.3 after a letter is gathered and schedules Hide after hidePeriod.
 */
using UnityEngine;

public class UWordTaken : MonoBehaviour
{
	private ULetter[] letters;
	private EasyTween _easyTween;
	private LetterManager _letterManager;
	public float hidePeriod = 2f;

	public void Init()
	{
		letters = GetComponentsInChildren<ULetter>();
		_easyTween = GetComponent<EasyTween>();
		_easyTween.animationParts.ExitEvents.AddListener(() =>
		{
			gameObject.SetActive(false);
		});

		_letterManager = UnitySingleton<LetterManager>.GetInstance;
		_letterManager.AddOnGatheredLetterListener(OnGatheredLetter);
	}

	private void OnGatheredLetter()
	{
		// Invoke finds methods by name, so renaming Display or Hide stops them without an error.
		Invoke("Display", 0.3f);
	}

	private void Display()
	{
		gameObject.SetActive(true);
		if (!_easyTween.IsObjectOpened()) {
			_easyTween.OpenCloseObjectAnimation();
		}

		DisplayWord(_letterManager._currentWord, _letterManager._openedLetters);
		Invoke("Hide", hidePeriod);
	}

	private void Hide()
	{
		if(_easyTween.IsObjectOpened())
		{
			_easyTween.OpenCloseObjectAnimation();
		}
	}

	private void OnDestroy()
	{
		_letterManager.RemoveOnGatheredLetterListener(OnGatheredLetter);
	}

	private void DisplayWord(string word, int numOpened)
	{
		for (var i = 0; i < letters.Length; i++) {
			ULetter.LetterState state;

			// With 3 letters opened, slots 0 and 1 show OpenedBefore, slot 2 shows JustOpened and
			// the rest are Hidden; with 0 opened, all are Hidden.
			if (i < numOpened - 1) {
				state = ULetter.LetterState.OpenedBefore;
			} else if (i == numOpened - 1) {
				state = ULetter.LetterState.JustOpened;
			} else {
				state = ULetter.LetterState.Hidden;
			}

			if (i < word.Length) {
				var letter = word[i];
				letters[i].Display(letter, state);
			} else {
				letters[i].Hide();
			}
		}
	}
}
