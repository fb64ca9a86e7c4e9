/*
 * Perk of type Magnet, routed to the car's magnet controller.
 */
namespace PrireRel.Perk
{
    public class MagnetPerk : BasePowerup
    {
        public override EPowerup PowerupType => EPowerup.Magnet;
    }
}
