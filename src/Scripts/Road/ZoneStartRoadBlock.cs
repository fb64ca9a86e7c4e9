/*
 * Zone-start block tagged with the zone it is entered from.
 */
namespace PrireRel.Road
{
    public class ZoneStartRoadBlock :  RoadBlock
    {
        public RoadZone transitionRoadZone;
    }
}
