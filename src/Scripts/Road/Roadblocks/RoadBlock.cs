using System.Collections.Generic;
using PrireRel.Resources;
using PrireRel.Situation;
using UnityEngine;

namespace PrireRel.Road
{
    /// <summary>
    /// Pooled road segment; its position is the middle of the segment and its trigger collider is tagged "Road".
    /// Gives cars the lanes they may ride, spawns the race situation assigned to it and tells the cars
    /// when they pass the place where the lane count changes.
    /// </summary>
    public abstract class RoadBlock : FlyweightBehaviour
    {
        public const float ROAD_LENGTH = 20f;

        public LaneClass lanesCount = LaneClass._2;
        public RoadZone RoadZoneOwner;

        protected Lane[] _lanes;

        private RaceSituation _assignedSituation;
        private bool _situationSpawned;

        /// <summary>
        /// Cars that already passed the middle of this block, where the lane count changes
        /// </summary>
        private HashSet<Car> _carsInLaneCountChangeSegment = new HashSet<Car>();

        public RaceSituation AssignedSituation
        {
            get { return _assignedSituation; }
            set
            {
                _assignedSituation = value;
                _situationSpawned = false;
            }
        }

        public float lowestYPosition
        {
            get { return transform.position.y - RoadLength / 2f; }
        }

        public virtual bool HasCrossroad { get { return false; } }

        public virtual float SpawnOffset { get { return 0; } }

        public virtual float RoadLength { get { return ROAD_LENGTH; } }

        public virtual float DestroyOffsetMultip { get { return 1; } }

        public virtual bool IsResizable { get { return false; } }

        public override void Activate()
        {
            base.Activate();
            _lanes = LanesManager.GetInstance.GetLanes(lanesCount);
            _carsInLaneCountChangeSegment.Clear();
        }

        public override void OnDispose()
        {
            base.OnDispose();
            AssignedSituation = null;
            _carsInLaneCountChangeSegment.Clear();
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// Called by the road manager every frame while the block is on the road.
        /// The situation is spawned on the first call after it was assigned,
        /// once the road manager has moved it onto this block.
        /// </summary>
        public void UpdateRoadBlockLogic()
        {
            if (_assignedSituation && !_situationSpawned)
            {
                _situationSpawned = true;
                _assignedSituation.Spawn(_roadManager, this);
            }

            CheckCarsEnteredLaneCountChangeSegment();
        }

        private void CheckCarsEnteredLaneCountChangeSegment()
        {
            float segmentY = transform.position.y;
            List<Car> cars = Car.allCars;
            for (int i = 0; i < cars.Count; i++)
            {
                Car car = cars[i];
                if (!car || car.CurrentRoadBlock != this)
                {
                    _carsInLaneCountChangeSegment.Remove(car);
                    continue;
                }
                if (!car.IsAlive || _carsInLaneCountChangeSegment.Contains(car))
                {
                    continue;
                }

                float carY = car.transform.position.y;
                bool entered = car.CarMotor.DirectionOppositePlayer ? carY <= segmentY : carY >= segmentY;
                if (!entered)
                {
                    continue;
                }

                _carsInLaneCountChangeSegment.Add(car);

                Lane[] lanesBefore = GetLanesAvailableForCar(car);
                OnEnteredLaneCountChangeRoadSegment(car);
                if (GetLanesAvailableForCar(car) != lanesBefore && car.onEnteredLaneCountChangeRoadSegment != null)
                {
                    car.onEnteredLaneCountChangeRoadSegment();
                }
            }
        }

        public virtual void OnEnteredLaneCountChangeRoadSegment(Car car)
        {
        }

        public virtual Lane[] GetLanesAvailableForCar(Car car)
        {
            return _lanes;
        }

        public bool HasLane(Car car, Lane lane)
        {
            if (lane == null)
            {
                return false;
            }

            Lane[] lanes = GetLanesAvailableForCar(car);
            for (int i = 0; i < lanes.Length; i++)
            {
                if (lanes[i] == lane)
                {
                    return true;
                }
            }
            return false;
        }

        public Lane GetBestFitLane(Car car)
        {
            return GetNearestLane(car.transform.position.x, GetLanesAvailableForCar(car));
        }

        /// <summary>
        /// Lane next to the car's lane: direction -1 to the left, +1 to the right. Null when there is none.
        /// </summary>
        public Lane GetNextLane(Car car, int direction)
        {
            Lane[] lanes = GetLanesAvailableForCar(car);

            Lane from = car.CarController.CurrentLane;
            if (!HasLane(car, from))
            {
                from = GetBestFitLane(car);
            }

            Lane next = null;
            float nextDistance = float.PositiveInfinity;
            for (int i = 0; i < lanes.Length; i++)
            {
                Lane lane = lanes[i];
                float offset = lane.xPos - from.xPos;
                if (offset * direction <= 0)
                {
                    continue;
                }

                float distance = Mathf.Abs(offset);
                if (distance < nextDistance)
                {
                    next = lane;
                    nextDistance = distance;
                }
            }
            return next;
        }

        /// <summary>
        /// Returns x of the lane nearest to pos
        /// </summary>
        public static float CalculateBestFitLane(Vector3 pos, Lane[] lanes)
        {
            return GetNearestLane(pos.x, lanes).xPos;
        }

        private static Lane GetNearestLane(float x, Lane[] lanes)
        {
            Lane nearest = null;
            float minDistance = float.PositiveInfinity;
            for (int i = 0; i < lanes.Length; i++)
            {
                Lane lane = lanes[i];
                float distance = Mathf.Abs(lane.xPos - x);
                if (distance < minDistance)
                {
                    nearest = lane;
                    minDistance = distance;
                }
            }
            return nearest;
        }
    }
}
