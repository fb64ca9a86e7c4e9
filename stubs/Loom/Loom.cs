// Stand-in for the "Loom" main-thread dispatcher: queued actions run in the frame loop, delayed ones after scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
    struct Delayed
    {
        public float time;
        public Action action;
    }

    static readonly List<Action> _queued = new List<Action>();
    static readonly List<Delayed> _delayed = new List<Delayed>();
    static Loom _runner;

    static Loom()
    {
        Driver.ResetHooks += Clear;
    }

    // Runs the action in the next Update of the runner.
    public static void QueueOnMainThread(Action action)
    {
        _queued.Add(action);
        EnsureRunner();
    }

    // Runs the action once time seconds of scaled time have passed.
    public static void QueueOnMainThread(Action action, float time)
    {
        _delayed.Add(new Delayed { time = Time.time + time, action = action });
        EnsureRunner();
    }

    static void EnsureRunner()
    {
        if (_runner == null)
        {
            var holder = new GameObject("Loom");
            DontDestroyOnLoad(holder);
            _runner = holder.AddComponent<Loom>();
        }
    }

    static void Clear()
    {
        _queued.Clear();
        _delayed.Clear();
        _runner = null;
    }

    void Update()
    {
        if (_runner != this)
        {
            return;
        }

        var due = new List<Action>(_queued);
        _queued.Clear();
        for (int i = 0; i < _delayed.Count; i++)
        {
            if (_delayed[i].time <= Time.time + 1e-4f)
            {
                due.Add(_delayed[i].action);
                _delayed.RemoveAt(i);
                i--;
            }
        }

        foreach (var action in due)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
