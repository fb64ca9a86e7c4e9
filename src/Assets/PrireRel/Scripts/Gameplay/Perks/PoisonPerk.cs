/*
 * Perk of type Poison; while any is held, the motor's IsDrunk flag stays set.
 */
namespace PrireRel.Perk
{
    public class PoisonPerk : BasePowerup
    {
        public override EPowerup PowerupType => EPowerup.Poison;
    }
}
