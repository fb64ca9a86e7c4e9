/*
 * Streams road blocks ahead of the player car and recycles those left behind. Init adopts road
 * blocks and cars already placed in the scene, creating a first block at y 0 when there are none.
 * Each frame, Update runs every live block's logic. When the newest block comes within one road
 * length of the player, the next block is spawned above it through the current road zone. Before
 * each spawn, a gameplay builder may supply a race situation that switches the road zone and lane
 * class for the new block. Live blocks are kept in a list ordered from lowest to highest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireRel.Loot;
using PrireRel.Resources;
using PrireRel.Road;
using PrireRel.Situation;
using UnityEngine;
using UnityEngine.Events;

public class RoadManager : UnitySingleton<RoadManager>
{
    [HideInInspector]
    public LaneClass _laneClass = LaneClass._2;

    protected RoadBlock _newestRoadBlock;
    private RoadZone _roadZone;
    protected PlayerCar _car;
    /// <summary>
    /// Kept ordered by y: InitRoads sorts scene blocks, and each new block is appended above the
    /// newest, so index 0 is the lowest.
    /// </summary>
    protected List<RoadBlock> _actualRoadBlocks = new List<RoadBlock>(3);

    private LanesManager _lanesManager;
    private ContentStorage _contentStorage;

    protected ResourcesManager _resourcesManager;
    protected WorldManager _worldManager;

    /// <summary>
    /// The situation attached to the previously spawned block; a non-null value makes the next
    /// block skip the builder.
    /// </summary>
    RaceSituation _lastSituation;

    public RoadZone roadZone
    {
        get { return _roadZone; }
        private set { _roadZone = value; }
    }

    public Action onRoadClassSwitch;

    public bool ForceSpawn;

    public virtual void Init(WorldManager worldManager)
    {
        _worldManager = worldManager;
        _resourcesManager = ResourcesManager.GetInstance;
        _lanesManager = LanesManager.GetInstance;

        _newestRoadBlock = null;
        _car = null;

        InitRoads();

        InitCars();

        // Content storage and the default road zone are assigned only when the game launches,
        // through this callback, not during Init itself.
        WorldManager.GetInstance.FireOnGameLaunched(() =>
        {
            _contentStorage = ContentStorage.GetInstance;
            roadZone = _contentStorage.defaultRoadZone;
        });
    }

    public UnityEvent gameplayRoadStartedEvent = new UnityEvent();
    public void FireOnGameRoadStarted(UnityAction nextOnGameLaunchedAction)
    {
        // The base class always reports a gameplay road, so the action runs at once; subclasses
        // that return false queue it on gameplayRoadStartedEvent.
        if (IsGameplayRoad) nextOnGameLaunchedAction.Invoke();
        else gameplayRoadStartedEvent.AddListener(nextOnGameLaunchedAction);
    }

    public virtual bool IsGameplayRoad
    {
        get { return true; }
    }

    private void InitRoads()
    {
        var roadBlocks = FindObjectsOfType<RoadBlock>();
        var activeRoadBlocks = roadBlocks.OrderBy(r => r.transform.position.y).ToArray();
        for (int i = 0; i < activeRoadBlocks.Length; i++)
        {
            RoadBlock activeRoadBlock = activeRoadBlocks[i];

            // Skips inactive blocks and pooled ones, adopting only scene content.
            if (!activeRoadBlock.gameObject.activeSelf) continue;
            if (activeRoadBlock.IsFlyweight) continue;

            activeRoadBlock.Activate();
            _actualRoadBlocks.Add(activeRoadBlock);
            _newestRoadBlock = activeRoadBlock;
        }

        if (_actualRoadBlocks.Count > 0)
            _laneClass = _actualRoadBlocks[_actualRoadBlocks.Count - 1].lanesCount;

        if (!_newestRoadBlock)
        {
            // gameplayBuilder must already be assigned here, because CreateNextRoad asks it for a
            // situation.
            CreateNextRoad(0);
        }
    }

    private void InitCars()
    {
        var cars = FindObjectsOfType<Car>();
        for (int i = 0; i < cars.Length; i++)
        {
            Car car = cars[i];
            if (car.IsFlyweight) continue;
            car.Activate();
        }
    }

    public BenzinTank benzinPrefab
    {
        get { return _contentStorage.benzinPrefab; }
    }

    public Coin coinPrefab
    {
        get { return _contentStorage.coinPrefab; }
    }

    public Nitro nitroPrefab
    {
        get { return _contentStorage.nitroPrefab; }
    }

    public Car[] obstacleCars
    {
        get { return _contentStorage.obstacleCars; }
    }

    protected float playerPositionY
    {
        get { return PlayerCar.GetInstance.transform.position.y; }
    }

    protected float newestRoadPosition
    {
        get { return _newestRoadBlock.transform.position.y; }
    }

    RoadBlock lowestRoadBlock
    {
        get
        {
            return _actualRoadBlocks[0];
        }
    }

    private void Update()
    {
        for (int i = 0; i < _actualRoadBlocks.Count; i++)
        {
            RoadBlock block = _actualRoadBlocks[i];
            block.UpdateRoadBlockLogic();
        }
        UpdateLogic();
    }

    private void UpdateLogic()
    {
        CheckRoadBlocks();
    }

    protected virtual void CheckRoadBlocks()
    {
        // Example: with the newest block at y 100, the player at 75, SpawnOffset 5 and RoadLength
        // 30, this gives 20, which is below 30, so a block is placed at 130.
        float distanceFromPlayer = newestRoadPosition - playerPositionY - _newestRoadBlock.SpawnOffset;
        float nextRoadCalc = this.CalculateRoadOffset;

        if (distanceFromPlayer < nextRoadCalc)
        {
            float yPos = newestRoadPosition + nextRoadCalc;
            CreateNextRoad(yPos);

            // At most one block is recycled per spawn, and only when the player is more than
            // RoadLength times DestroyOffsetMultip above it.
            RoadBlock lowest = _actualRoadBlocks[0];
            float destrOffsetMultip = lowest.DestroyOffsetMultip;
            if (playerPositionY - lowest.transform.position.y > nextRoadCalc * destrOffsetMultip)
            {
                _actualRoadBlocks.Remove(lowest);

                _resourcesManager.Dispose(lowest);
            }
        }
    }

    protected virtual void CreateNextRoad(float yPos)
    {
        bool spawnCrossroad;
        RaceSituation nextSituation;

        // Runs before the spawn because it may change roadZone and _laneClass, which
        // SpawnRoadBlock reads.
        CalculateNextSituation(out nextSituation, out spawnCrossroad);

        RoadBlock newRoadBlock = roadZone
            .SpawnRoadBlock(_newestRoadBlock, _laneClass, spawnCrossroad);

        SetupNewestRoadBlock(newRoadBlock, nextSituation, yPos);
    }

    protected void SetupNewestRoadBlock(RoadBlock roadBlock, RaceSituation nextSituation, float yPos)
    {
        roadBlock.SetPosition(Vector3.up * yPos);

        _actualRoadBlocks.Add(roadBlock);
        _newestRoadBlock = roadBlock;

        // Moves the situation to its block's position so its content sits on that road.
        if (nextSituation)
        {
            roadBlock.AssignedSituation = nextSituation;
            nextSituation.transform.position = roadBlock.transform.position;
        }
    }

    public IGameplayBuilder gameplayBuilder { get; set; }

    private void CalculateNextSituation(out RaceSituation nextSituation, out bool requireCrossroad)
    {
        nextSituation = null;
        requireCrossroad = false;

        // A block that follows one with a situation gets none, so situations land on at most every
        // other block.
        if (_lastSituation != null)
        {
            nextSituation = null;
        }
        else
        {
            RaceSituation candidateSituation;
            gameplayBuilder.CalculateNextSituation(out candidateSituation);

            if (candidateSituation != null)
            {
                nextSituation = candidateSituation;
                RoadZone nextRoadZone = nextSituation.TargetRoadZone;
                if (nextRoadZone)
                {
                    roadZone = nextRoadZone;
                }
                else
                {
                    Debug.LogError("Missing road zone!");
                }
            }
            else
            {
                Debug.LogWarning("Next situation is null");
                nextSituation = null;
            }
        }

        if (nextSituation)
        {
            _laneClass = nextSituation.LaneCount;

            if (_worldManager.CrossroadsEnabled)
            {
                requireCrossroad = nextSituation.RequireCrossroad;
                Debug.LogError(nextSituation.name + " requires crossroad!");
            }
        }

        // Becomes null after a block without a situation, so the following block asks the builder
        // again.
        _lastSituation = nextSituation;
    }

    internal RoadBlock CalculateBestRoadBlock(Car car)
    {
        float carPositionY = car.transform.position.y;

        RoadBlock bestRoadBlock = null;
        float minYDif = float.PositiveInfinity;

        for (int i = 0; i < _actualRoadBlocks.Count; i++)
        {
            RoadBlock roadBlock = _actualRoadBlocks[i];

            float yDif = Mathf.Abs(carPositionY - roadBlock.transform.position.y);
            // Returns at once with the first fixed-length block whose position is within half a
            // road length of the car; otherwise the block with the smallest vertical distance
            // wins. An empty list yields null.
            if (!roadBlock.IsResizable && yDif < RoadBlock.ROAD_LENGTH / 2f)
            {
                bestRoadBlock = roadBlock;
                return roadBlock;
            }

            if (bestRoadBlock == null)
            {
                bestRoadBlock = roadBlock;
                minYDif = yDif;
            }
            else
            {
                if (yDif < minYDif)
                {
                    bestRoadBlock = roadBlock;
                    minYDif = yDif;
                }
            }

        }

        return bestRoadBlock;
    }


    /// <summary>
    /// Marked obsolete as an error, so any call fails to compile.
    /// </summary>
    [Obsolete("No need for use this function", true)]
    public RoadBlock GetCurrentRoadFor(Transform car)
    {
        RoadBlock nearestRoadBlock = null;
        for (int i = 0; i < _actualRoadBlocks.Count; i++)
        {
            RoadBlock block = _actualRoadBlocks[i];
            if (car.transform.position.y > block.lowestYPosition)
            {
                nearestRoadBlock = block;
            }
            else
            {
                break;
            }
        }

        if (object.Equals(nearestRoadBlock, null))
        {
            Debug.LogError("Could not find road above player. Error!");
            throw new Exception();
        }

        return nearestRoadBlock;
    }

    public Lane[] GetLanes(LaneClass laneClass)
    {
        switch (laneClass)
        {
            case LaneClass._2:
                return lanes2;
            case LaneClass._4:
                return lanes4;
            case LaneClass._6:
                return lanes6;
            // Lane classes other than 2, 4 and 6 log an error and return null.
            default:
                Debug.LogError("Uncorrect lane count " + laneClass);
                return null;
        }
    }

    public void SwitchLaneClass(LaneClass newLaneClass)
    {
        // The new class is stored before onRoadClassSwitch listeners run, so they read the updated
        // value.
        _laneClass = newLaneClass;
        if (onRoadClassSwitch != null)
        {
            onRoadClassSwitch();
        }
    }

    public float CalculateRoadOffset
    {
        // Taken from the newest block, so the spawn distance and the next block's offset follow
        // that block's own length.
        get { return _newestRoadBlock.RoadLength; }
    }

    #region Shortcuts
    public Lane[] lanes2
    {
        get
        {
            if (_lanesManager == null) Debug.LogError("WTF");
            return _lanesManager.lanes2;
        }
    }
    public Lane[] lanes4
    {
        get
        {
            return _lanesManager.lanes4;
        }
    }
    public Lane[] lanes6
    {
        get
        {
            return _lanesManager.lanes6;
        }
    }

    public ContentStorage ContentStorage
    {
        get { return _contentStorage; }
    }

    #endregion

    protected override bool OrderDontDestroyOnLoad
    {
        // Unlike the other managers, this one is not kept across scene loads.
        get { return false; }
    }
}
