// Stand-in for the game-services wrapper (no service: signing in succeeds locally at once; the leaderboard is logged).
using UnityEngine;
using UnityEngine.Events;

public class SocialManager : MonoBehaviour
{
    public UnityEvent onAuthenticated = new UnityEvent();

    static SocialManager _instance;
    static bool _authenticated;
    static int _lastScore;

    static SocialManager()
    {
        Driver.ResetHooks += () =>
        {
            _instance = null;
            _authenticated = false;
            _lastScore = 0;
        };
    }

    public static SocialManager GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SocialManager>();
            }
            return _instance;
        }
    }

    public bool Authenticated
    {
        get { return _authenticated; }
    }

    public void AskAuthenticate()
    {
        _authenticated = true;
        Debug.Log("Social: signed in");
        onAuthenticated.Invoke();
    }

    public void AskAuthenticateIOS()
    {
        AskAuthenticate();
    }

    public void ShowLeaderboardUI()
    {
        Debug.Log("leaderboard: score " + _lastScore);
    }

    public void SubmitScore(int score)
    {
        _lastScore = score;
        Debug.Log("Social: score submitted " + score);
    }

    public void SubmitLevel(int level)
    {
        Debug.Log("Social: level submitted " + level);
    }
}
