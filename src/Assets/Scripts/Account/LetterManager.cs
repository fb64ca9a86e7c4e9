/*
 * Tracks the player's progress through a list of words, storing the current word and its count of
 * opened letters in the player account. On awake it picks the first word when none is stored. Each
 * taken letter raises the count, notifies listeners and plays a sound. Once the word is complete,
 * RefreshGatheredWords advances to the next word, wrapping to the start of the list.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using PrireRel.Account;

public class LetterManager : UnitySingleton<LetterManager>
{
    public string[] allWords;

    UnityEvent onLetterTaken = new UnityEvent();
    PlayerAccount _playerAccount;

    public string _currentWord
    {
        get { return _playerAccount.CurrentWord.Value; }
        private set { _playerAccount.CurrentWord.Value = value; }
    }

    internal void AddOnGatheredLetterListener(UnityAction onGatheredLetter)
    {
        onLetterTaken.AddListener(onGatheredLetter);
    }

    internal void RemoveOnGatheredLetterListener(UnityAction onGatheredLetter)
    {
        onLetterTaken.RemoveListener(onGatheredLetter);
    }

    public int _openedLetters
    {
        get { return _playerAccount.CurrentWordLettersOpened.Value; }
        private set { _playerAccount.CurrentWordLettersOpened.Value = value; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // Must be set before InitWordData, since both word properties read and write through this
        // account.
        _playerAccount = PlayerAccount.GetOrCreateInstance;

        InitWordData();
    }

    void InitWordData()
    {
        if (string.IsNullOrEmpty(_currentWord))
        {
            SwitchToNextWord();
        }
    }

    void SwitchToNextWord()
    {
        _openedLetters = 0;

        // Defaults to 0, so the last word, or one missing from the list, wraps to the first: with
        // {"CAR","BUS"} and "BUS" current, index 1 has no successor and "CAR" is chosen.
        var nextWord = 0;

        for (var i = 0; i < allWords.Length; i++)
        {
            if (allWords[i] == _currentWord)
            {
                if (i + 1 < allWords.Length)
                {
                    nextWord = i + 1;
                }
                break;
            }
        }
        _currentWord = allWords[nextWord];
    }

    public bool HasNextLetter()
    {
        return _openedLetters < _currentWord.Length;
    }

    internal char GetNextLetter()
    {
        if (!HasNextLetter())
        {
            Debug.LogError("Can not get next letter as all word is gathered");
            return ' ';
        }

        var nextLetter = ' ';
        try
        {
            // The opened count indexes the first unopened letter: with "BUS" and 1 letter opened
            // this returns 'U'.
            nextLetter = _currentWord[_openedLetters];
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }

        return nextLetter;
    }

    protected override bool OrderDontDestroyOnLoad
    {
        get { return true; }
    }

    public bool ShouldDisplayWordSubmenu
    {
        get
        {
            if (UnitySingleton<GameConfig>.GetInstance.DEBUG_ForceWordSubmenu)
                return true;

            bool displayNextWordBanner = false;

            // True only for a fully gathered word that has at least one opened letter.
            if (
                    _openedLetters > 0
                    && (
                    HasNextLetter() == false
                    )
               )
            {
                displayNextWordBanner = true;
            }

            return displayNextWordBanner;
        }
    }

    internal void OnLetterTaken()
    {
        PlayerAccount.GetOrCreateInstance.LetterTotal.Value++;

        _openedLetters++;

        onLetterTaken.Invoke();

        // The count already includes the letter just taken, so taking the last letter plays the
        // word sound instead.
        if (HasNextLetter())
        {
            SoundManager.GetInstance.PlayLetterSound(_openedLetters);
        }
        else
        {
            SoundManager.GetInstance.PlayWord();
        }
    }

    public void RefreshGatheredWords()
    {
        if (!HasNextLetter()) SwitchToNextWord();
    }
}
