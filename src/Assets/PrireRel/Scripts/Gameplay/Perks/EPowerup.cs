/*
 * Names the five powerups; their values run 0 to 4 in declared order.
 */
namespace PrireRel.Perk
{
    public enum EPowerup
    {
        Nitro,
        Poison,
        Shield,
        Magnet,
        DoubleCoin,
    }
}
