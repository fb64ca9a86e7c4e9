/*
 * Base for builders that feed race situations to the game. A subclass's `Create` fills
 * `_actualPatterns` and calls `InitPatterns` to queue them. `CalculateNextSituation` hands one
 * pattern at a time to the `PatternWorker` and returns its situations one per call, giving null
 * once nothing is left.
 */
using PrireRel.Situation;
using System.Collections.Generic;
using UnityEngine;

public interface IGameplayBuilder
{
    void CalculateNextSituation(out RaceSituation sit);
}

public abstract class GameplayBuilder : MonoBehaviour, IGameplayBuilder
{
    public TextAsset file;

    [SerializeField]
    public RaceSituation _lastSituation;
    [SerializeField]
    protected PatternWorker _patternWorker;

    [SerializeField]
    protected List<Pattern> _actualPatterns = new List<Pattern>();
    protected Queue<Pattern> _workingPatterns = new Queue<Pattern>();

    public abstract void Create();

    internal void ClearPatterns()
    {
        _actualPatterns.Clear();
    }

    internal void AddPattern(Pattern p)
    {
        _actualPatterns.Add(p);
    }

    public List<Pattern> ActualPatterns
    {
        get
        {
            return _actualPatterns;
        }
    }

    /// <summary>
    /// Enqueues only when the queue is empty, so calling it again while patterns wait adds no
    /// duplicates.
    /// </summary>
    protected void InitPatterns()
    {
        if (_workingPatterns.Count <= 0)
        {
            _actualPatterns.ForEach(pat =>
            {
                _workingPatterns.Enqueue(pat);
            });
        }
    }

    /// <summary>
    /// In endless mode, the call after the final situation refills the queue and restarts with the
    /// first pattern, reusing the same situation objects. A pattern with no situations yields null
    /// for the call that dequeues it.
    /// </summary>
    public void CalculateNextSituation(out RaceSituation sit)
    {
        if (IsEndlessGameplay && _patternWorker.IsEmpty)
        {
            InitPatterns();
        }

        if (_patternWorker.IsEmpty && _workingPatterns.Count > 0)
        {
            var p = _workingPatterns.Dequeue();
            _patternWorker.Order(p);
        }

        if (_patternWorker.IsEmpty)
        {
            sit = null;
        }
        else
        {
            _lastSituation = _patternWorker.CreateNextSituation();
            sit = _lastSituation;
        }
    }

    public abstract bool HasWorldEnded { get; }

    protected virtual bool IsEndlessGameplay
    {
        get
        {
            return false;
        }
    }
}
