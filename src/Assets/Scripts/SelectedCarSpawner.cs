using PrireRel.Resources;
using PrireRel.Road;
using UnityEngine;

namespace PrireRel.Situation
{
    /// <summary>
    /// Spawns one of the selected traffic cars on the lane nearest to the spawner.
    /// Cars on the left lanes (x &lt; 0) drive towards the player, the others drive along with him.
    /// The AI commands on the spawner's object are ordered to the car it spawns.
    /// </summary>
    public class SelectedCarSpawner : BaseSpawner
    {
        public Car[] cars;

        protected override bool IgnoreGlobalSpawnChance => false;

        protected override void ProcessSpawn(RoadManager roadManager, RoadBlock roadBlock, RaceSituation situation, Vector3 position)
        {
            Car prefab = cars[UnitySingleton<WorldManager>.GetInstance.GetNextPseudorandomInt(cars.Length)];

            Lane[] lanes = LanesManager.GetInstance.GetLanes(roadBlock.lanesCount);
            position.x = RoadBlock.CalculateBestFitLane(position, lanes);

            Car car = ResourcesManager.GetInstance.Spawn(prefab, position);
            car.RaceSituation = situation;
            car.CarMotor.SetupMovement(this, position.x < 0);
            car.CarController.SetActivated(true);

            foreach (CarCommand command in GetComponents<CarCommand>())
            {
                command.OrderCommand(car);
            }
        }
    }
}
