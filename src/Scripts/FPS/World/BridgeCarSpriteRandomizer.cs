/*
 * On each enable, picks a sprite from spriteTargets using the world's pseudorandom value as the
 * index. It sets that sprite on its SpriteRenderer and on the child CarShadow, then disables the
 * shadow component. A missing renderer or an empty list logs an error and leaves the sprite
 * unchanged.
 */
using UnityEngine;

public class BridgeCarSpriteRandomizer : MonoBehaviour
{
    public Sprite[] spriteTargets;
    private SpriteRenderer _mySpriteRenderer;

    private void OnEnable ()
    {
        _mySpriteRenderer = GetComponent<SpriteRenderer>();
        if(!_mySpriteRenderer)
        {
            Debug.LogError("Missing sprite renderer for randomizing sprites!");
            return;
        }

        if(spriteTargets.Length <= 0)
        {
            Debug.LogError("No sprites for randomizing!");
            return;
        }

        var next = spriteTargets[UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(spriteTargets.Length)];
        _mySpriteRenderer.sprite = next;

        var shadow = GetComponentInChildren<CarShadow>();
        shadow.SetShadowSprite(next);
        shadow.enabled = false;
    }
}
