/*
 * TrySpawn keeps the object active when the world's pseudorandom roll is at most spawnChance; with
 * 50, a roll of 50 stays and 51 hides.
 */
using UnityEngine;

public class SpawnChance : MonoBehaviour
{
    public int spawnChance = 50;
    
    internal void TrySpawn()
    {
        var rnd = UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(100);
        if (rnd > spawnChance)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
