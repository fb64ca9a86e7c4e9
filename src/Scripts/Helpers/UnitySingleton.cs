using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the game's MonoBehaviour managers: static access to the single instance,
/// an Awake hook, a scene-loaded hook and optional DontDestroyOnLoad.
/// </summary>
public abstract class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// The instance, found in the scene on first use; null when there is none.
    /// </summary>
    public static T GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The instance; a new GameObject holding it is created when there is none.
    /// </summary>
    public static T GetOrCreateInstance
    {
        get
        {
            if (GetInstance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get { return GetInstance != null; }
    }

    /// <summary>
    /// True keeps the instance alive across scene loads; a copy that comes with a reloaded scene is destroyed.
    /// </summary>
    protected virtual bool OrderDontDestroyOnLoad
    {
        get { return false; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        else if (_instance != this && OrderDontDestroyOnLoad)
        {
            Destroy(gameObject);
            return;
        }

        if (OrderDontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }

        SceneManager.sceneLoaded += HandleSceneLoaded;

        OnAwake();
    }

    private void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (this == null)
        {
            SceneManager.sceneLoaded -= HandleSceneLoaded;
            return;
        }

        OnSceneLoaded(scene, mode);
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
    }
}
