/*
 * On enable, turns every segment off and then turns on the one picked by the world's pseudorandom
 * value. Null entries are skipped with a warning, and if the picked entry is null, none stay
 * active.
 */
using UnityEngine;

public class ExclusiveSpawner : MonoBehaviour
{
    public GameObject[] Segments;

    void OnEnable()
    {
        foreach (var segment in Segments)
        {
            if(segment == null)
            {
                Debug.LogWarning("Max! Why did U attach null object?");
                continue;
            }

            segment.gameObject.SetActive(false);
        }

        var next = UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(Segments.Length);
        var curGo = Segments[next];
        if(curGo)
        {            
            curGo.SetActive(true);
        }
    }
}
