/*
 * Plays a coin-flight animation by cloning a template coin in batches and sending each clone to
 * the target. As each clone's animation ends, that clone's share of the coins goes to the player
 * car. The caller's callback runs 1.5 seconds after the last clone spawns, timed in unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UCoinAnimationManager : MonoBehaviour
{
    public ParticleSystem buttonParticleSystem;
    public RectTransform coinOriginal;
    public RectTransform coinSpawnPosition;
    public RectTransform targetPosition;

    public void StartAnimation(System.Action onAnimationEnded, int coinCount)
    {
        if(!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        StartCoroutine(DoAnimationCoroutine(onAnimationEnded, coinCount));
    }

    private IEnumerator DoAnimationCoroutine(System.Action onAnimationEnded, int realCoinCount)
    {
        // Tries 20, then 10, then 5 clones, stopping at the first that divides the amount evenly:
        // 150 gives 10 clones of 15, 35 gives 5 clones of 7, and 7 falls through to 7 clones of 1.
        int spawnCount = 20;
        if(realCoinCount % spawnCount != 0)
        {
            spawnCount = 10;
        }
        if(realCoinCount % spawnCount != 0)
        {
            spawnCount = 5;
        }
        if(realCoinCount % spawnCount != 0)
        {
            Debug.LogError("What a strange coin count???");
            spawnCount = realCoinCount;
        }

        int coinsPerSpawnedCoin = realCoinCount / spawnCount;

        for(int i =0; i < spawnCount; i++)
        {
            var clone = Instantiate(coinOriginal);
            clone.transform.SetParent(coinOriginal.parent);
            clone.position = coinSpawnPosition.position;
            clone.localScale = Vector3.one;
            UAnimatedCoin anim = clone.gameObject.AddComponent<UAnimatedCoin>();
            anim.targetPos = targetPosition.position;
            anim.onAnimationEnded.AddListener(()=>{
                PlayerCar.GetInstance.TakeCoin(coinsPerSpawnedCoin);
            });
            buttonParticleSystem.Emit(20);
            // The realtime wait keeps clones spawning even when timeScale is 0.
            yield return new WaitForSecondsRealtime(0.05f);
        }
        //wait last coin to be animated
        yield return new WaitForSecondsRealtime(1.5f);

        if(onAnimationEnded != null)
        {
            onAnimationEnded();
        }
    }
}
