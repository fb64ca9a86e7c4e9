/*
 * Perk of type DoubleCoin; TakeCoin doubles the coin count while one is held.
 */
namespace PrireRel.Perk
{
    public class DoubleCoinPerk : BasePowerup
    {
        public override EPowerup PowerupType => EPowerup.DoubleCoin;
    }
}
