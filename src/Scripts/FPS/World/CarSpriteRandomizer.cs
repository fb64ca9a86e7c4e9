using UnityEngine;

namespace PrireRel.Visuals
{
    /// <summary>
    /// Picks the car view's sprite at random each time it is enabled, as BridgeCarSpriteRandomizer does,
    /// or from a forced set of sprites
    /// </summary>
    public class CarSpriteRandomizer : BridgeCarSpriteRandomizer
    {
        /// <summary>
        /// The next picks are made from these sprites only
        /// </summary>
        public void SetupForcedSprite(Sprite[] sprites)
        {
            spriteTargets = sprites;
        }
    }
}
