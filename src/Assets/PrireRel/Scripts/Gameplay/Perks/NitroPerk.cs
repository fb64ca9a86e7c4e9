/*
 * Nitro perk; it also reports IsTank, but routing checks IsNitro first.
 */
namespace PrireRel.Perk
{
    public class NitroPerk : BasePowerup
    {
        public override bool IsTank => true;
        
        public override EPowerup PowerupType => EPowerup.Nitro;
    }
}
