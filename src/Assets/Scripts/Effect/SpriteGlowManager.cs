/*
 * Finds glow settings for a sprite by a linear search of the configured array, matching by sprite
 * reference. When nothing matches it logs an error and returns a new default SpriteGlow.
 */
using UnityEngine;

public class SpriteGlowManager : UnitySingleton<SpriteGlowManager>
{
    public SpriteGlow[] spriteGlows;

    internal SpriteGlow GetGlowParams(Sprite target)
    {
        for (int i = 0; i < spriteGlows.Length; i++)
        {
            SpriteGlow item = spriteGlows[i];
            if (item.sprite == target)
            {
                return item;
            }
        }

        Debug.LogError("Color not found for sprite = "+target.name);
        return new SpriteGlow();
    }
}
