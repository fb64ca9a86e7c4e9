/*
 * Moves the disappearing car clone upward every frame at 1.5 times speed class _20, then destroys
 * it after 10 seconds.
 */
using PrireRel;
using UnityEngine;

public class PlayerCarViewClone : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 10);
    }

    private void Update()
    {
        transform.Translate(Vector3.up*1.5f* PrefabSingleton<GameParams>.GetInstance.GetSpeed(SpeedClass._20) * Time.deltaTime);
    }
}
