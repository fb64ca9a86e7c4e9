using UnityEngine;

/// <summary>
/// Single instance of an object placed in the scene with its serialized data (UI roots, content tables).
/// </summary>
public abstract class PrefabSingleton<T> : MonoBehaviour where T : MonoBehaviour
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
}
