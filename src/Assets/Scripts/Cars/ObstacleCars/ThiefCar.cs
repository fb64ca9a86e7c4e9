/*
 * An obstacle car that drives ahead of the player and drops coins in bursts. Start activates the
 * car and registers it as the static Instance. It then activates its controller and schedules
 * TrySpawnCoin every 0.15 s, while a coroutine flips _spawnEnabled on and off for random
 * durations. Each spawn snaps the drop point to the loot grid and the car's movement lane, places
 * the road's coin prefab there with its motor set to speed class _0, and plays a short spawn
 * effect. A collision only spawns accident particles and does not touch lives. CheckDispose is
 * overridden empty.
 */
using System.Collections;
using PrireRel;
using PrireRel.Loot;
using PrireRel.Resources;
using PrireRel.Road;
using UnityEngine;

public class ThiefCar : Car
{
    public GameObject carAccidentParticlesPrefab;
    public GameObject coinSpawnVFX;

    public ThiefCarController carController;

    /// <summary>
    /// These are the seconds range for an off phase, in which no coins drop. The two fields below
    /// give the range for an on phase.
    /// </summary>
    public float spawnCoinDisabledTimeMax = 2;
    public float spawnCoinDisabledTimeMin = 1;
    public float spawnCoinEnabledTimeMax = 0.7f;
    public float spawnCoinEnabledTimeMin = 0.3f;

    private bool _spawnEnabled = false;
    /// <summary>
    /// Set in Start and cleared in OnDispose, so it is null whenever no thief car is live.
    /// </summary>
    public static ThiefCar Instance;


    protected override void Start()
    {
        Activate();

        Instance = this;

        carController.SetActivated(true);

        float repeatRate = 0.15f;

        // This is set true so that the coroutine's first toggle, which runs synchronously inside
        // StartCoroutine, turns spawning off. Each run therefore opens with an off phase of 1 to 2
        // s under the default fields.
        _spawnEnabled = true;
        // With a 0.15 s tick, an on phase of 0.3 to 0.7 s covers roughly two to four spawn
        // attempts.
        InvokeRepeating("TrySpawnCoin", repeatRate, repeatRate);
        Invoke("ToggleSpawnEnabled", 0);
        StartCoroutine(ToggleSpawnEnabled());
    }

    public override void OnDispose()
    {
        base.OnDispose();
        Instance = null;
    }

    protected override void AffectLivesOnCollision(Collision2D collision)
    {
        // The particles go at the first contact point, with z taken from the car view so they sit
        // at the view's depth.
        Vector3 particlesPos = collision.contacts[0].point;
        particlesPos.z = MyCarView.transform.position.z;
        Instantiate(carAccidentParticlesPrefab, particlesPos, default(Quaternion));
    }


    private IEnumerator ToggleSpawnEnabled()
    {
        while (true)
        {
            // An off duration is drawn on every pass and replaced when the flip turns spawning on.
            // With the default fields an off phase lasts 1 to 2 s and an on phase 0.3 to 0.7 s.
            float time = Random.Range(spawnCoinDisabledTimeMin, spawnCoinDisabledTimeMax);
            _spawnEnabled = !_spawnEnabled;

            if (_spawnEnabled)
            {
                time = Random.Range(spawnCoinEnabledTimeMin, spawnCoinEnabledTimeMax);
            }

            yield return new WaitForSeconds(time);
        }
    }

    private void TrySpawnCoin()
    {
        // Coins are dropped only while the road is the gameplay road, and never in other road
        // states.
        if (!UnitySingleton<RoadManager>.GetInstance.IsGameplayRoad)
        {
            return;
        }

        if (!_spawnEnabled)
        {
            return;
        }

        // The drop point starts as the floored position of the car view, raised 0.5 units.
        Vector3 lootPos = DoFloorPosition(MyCarView.transform.position) + Vector3.up * 0.5f;
        // This x replaces the lane x that DoFloorPosition chose, so the coin lands on the
        // controller's movement lane.
        lootPos.x = CarController.MovementLane.xPos;

        var roadManager = UnitySingleton<RoadManager>.GetInstance;
        Coin lootPrefab = roadManager.ContentStorage.coinPrefab;

        LootItem loot = UnitySingleton<ResourcesManager>.GetInstance.Spawn<LootItem>(lootPrefab, lootPos);
        CarMotor lootMotor = loot.GetComponent<CarMotor>();
        // The coin's motor is switched to speed class _0 at once, instead of easing into it.
        lootMotor.SetSpeed(SpeedClass._0, SpeedSwitchSpeedClass.Immediately);
        loot.transform.position = lootPos;

        GameObject vfx = Instantiate(coinSpawnVFX, lootPos, default(Quaternion));
        // The spawn effect object is removed 10 seconds after it is created.
        Destroy(vfx, 10);
    }

    /// <summary>
    /// Replaces x with the best-fit lane x among the road's lanes6, keeping y and z.
    /// </summary>
    protected Vector3 DoFloorPositionBase(Vector3 pos)
    {
        RoadManager roadManager = UnitySingleton<RoadManager>.GetInstance;
        float xPos = RoadBlock.CalculateBestFitLane(pos, roadManager.lanes6);
        pos[0] = xPos;
        return pos;
    }

    /// <summary>
    /// Truncates y to a multiple of LootYStep. For example, with a step of 0.5, y = 3.7 gives 7.4,
    /// then 7, then 3.5, and y = -3.7 gives -3.5 because the int cast truncates toward zero. x is
    /// then set from the current road block's best-fit lane, which overrides the base lane choice,
    /// and z is set to CarView.NON_CAR_OFFSET.
    /// </summary>
    protected Vector3 DoFloorPosition(Vector3 oldPos)
    {
        Vector3 pos = DoFloorPositionBase(oldPos);


        float lootYStep = PrefabSingleton<GameParams>.GetInstance.LootYStep;
        float invStep = 1f / lootYStep;
        float newY = pos[1];
        newY *= invStep;
        newY = (int)newY;
        newY /= invStep;

        pos[1] = newY;

        var curLane = CurrentRoadBlock.GetBestFitLane(this);
        pos[0] = curLane.transform.position.x;
        pos[2] = CarView.NON_CAR_OFFSET;

        return pos;
    }

    /// <summary>
    /// This is an empty override, and the base implementation is not called.
    /// </summary>
    protected override void CheckDispose()
    {
    }


}
