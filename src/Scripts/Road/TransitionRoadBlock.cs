/*
 * Road block that changes lane count; oncoming cars that enter its lane-change segment keep using
 * the lanes of the previous lane class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrireRel.Road
{
    public class TransitionRoadBlock :  RoadBlock
    {
        public LaneClass fromLanes;
        private Lane[] _lanesForPreviousRoadClass;
        HashSet<Car> carsToPreviousRoadClass = new HashSet<Car>();

        public override void Activate()
        {
            base.Activate();
            // Cleared on each activation so that cars recorded earlier do not carry over.
            carsToPreviousRoadClass.Clear();
            
            // Compares enum values: when the previous class has more lanes, this block's own lanes
            // serve both directions; otherwise LanesManager supplies the lanes for fromLanes.
            if (fromLanes > lanesCount)
            {
                _lanesForPreviousRoadClass = _lanes;
            }
            else
            {
                _lanesForPreviousRoadClass = LanesManager.GetInstance.GetLanes(fromLanes);
            }
        }

        public override void OnEnteredLaneCountChangeRoadSegment(Car car)
        {
            if (car.CarMotor.DirectionOppositePlayer)
            {
                carsToPreviousRoadClass.Add(car);
            }
        }

        public override Lane[] GetLanesAvailableForCar(Car c)
        {
            if ( carsToPreviousRoadClass.Contains(c))
            {
                return _lanesForPreviousRoadClass;
            }
            return _lanes;
        }
    }
}
