// Stand-in for the game's analytics wrapper (no analytics service: events are logged).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    static AnalyticsManager _instance;
    AnalyticsMediator _mediator;

    static AnalyticsManager()
    {
        Driver.ResetHooks += () => _instance = null;
    }

    public static AnalyticsManager GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AnalyticsManager>();
            }
            return _instance;
        }
    }

    public AnalyticsMediator AnalyticsMediator
    {
        get
        {
            if (_mediator == null)
            {
                _mediator = new AnalyticsMediator();
            }
            return _mediator;
        }
    }
}

public class AnalyticsMediator
{
    public void LogAnalyticsEvent(string name)
    {
        Debug.Log("Analytics: " + name);
    }

    public void LogAnalyticsEventWithParameters(string name, Dictionary<string, double> parameters)
    {
        var text = new StringBuilder("Analytics: ").Append(name);
        if (parameters != null)
        {
            foreach (var pair in parameters)
            {
                text.Append(' ').Append(pair.Key).Append('=').Append(pair.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        Debug.Log(text.ToString());
    }
}
