/*
 * Perk of type Shield; a crash uses one up instead of a life.
 */
namespace PrireRel.Perk
{
    public class ShieldPerk : BasePowerup
    {
        public override EPowerup PowerupType => EPowerup.Shield;
    }
}
