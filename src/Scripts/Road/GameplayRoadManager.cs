/*
 * Road manager with two modes. Before gameplay starts, it extends the road with short menu blocks
 * and disposes of the oldest block once the player is a full road length past it. Once gameplay
 * starts, it hands road checks to the base class. Launch is chained: the world manager's launch
 * callback registers StartGameplayRoad with the gameplay UI, which later sets the gameplay flag
 * and fires the road-started event. spawnOrder counts the roads created through CreateNextRoad.
 */
using System.Collections.Generic;
using PrireRel.Road;
using UnityEngine.Events;

public class GameplayRoadManager : RoadManager
{
    public RoadBlock quarterRoadBlockPrefab;

    bool _isGameplayRoad = false;
    int spawnOrder = 0;

    public override void Init(WorldManager worldManager)
    {
        base.Init(worldManager);

        worldManager.FireOnGameLaunched(this.OnGameLaunched);
    }

    private void OnGameLaunched()
    {
        // The cast throws InvalidCastException if the gameplay root is not a UGamePlayRoot.
        UGamePlayRoot gameplayUI = (UGamePlayRoot)PrefabSingleton<UIManager>.GetInstance.GameplayRoot;
        gameplayUI.OnGameLaunched(StartGameplayRoad);
    }

    private void StartGameplayRoad()
    {
        _isGameplayRoad = true;
        gameplayRoadStartedEvent.Invoke();
    }

    public override bool IsGameplayRoad { get { return _isGameplayRoad; } }

    private void DisposeMenuRoads()
    {
        List<RoadBlock> list = new List<RoadBlock>();
        for (int i = 0; i < _actualRoadBlocks.Count; i++)
        {
            RoadBlock victim = _actualRoadBlocks[i];
            // Blocks shorter than ROAD_LENGTH are collected first and disposed in a second loop,
            // so _actualRoadBlocks is not changed while it is being iterated.
            if (victim.RoadLength < RoadBlock.ROAD_LENGTH)
            {
                list.Add(victim);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            RoadBlock roadBlock = list[i];
            Dispose(roadBlock);
        }

    }

    protected override void CreateNextRoad(float yPos)
    {
        base.CreateNextRoad(yPos);
        ++spawnOrder;
    }

    protected override void CheckRoadBlocks()
    {
        if (IsGameplayRoad)
        {
            base.CheckRoadBlocks();
        } else
        {
            float distance = CalculateRoadOffset;
            float offset = _newestRoadBlock.SpawnOffset;
            // This is the distance from the player to the newest block, minus that block's spawn
            // offset. When it drops below CalculateRoadOffset, a menu block is placed that far
            // beyond the newest block.
            float _lastRoadBlockDistance = newestRoadPosition - playerPositionY - offset;

            if (_lastRoadBlockDistance < distance)
            {
                float newPosition = newestRoadPosition + distance;
                CreateMenuRoad(newPosition);
            }

            // Only the oldest block is checked, so at most one block is disposed per call.
            RoadBlock victim = _actualRoadBlocks[0];
            CheckDispose(victim);
        }

    }

    private void CheckDispose(RoadBlock victim)
    {
        // For example, with the player at y 30 and a block at y 5, the gap of 25 must exceed
        // ROAD_LENGTH before the block is disposed.
        if (playerPositionY - victim.transform.position.y > RoadBlock.ROAD_LENGTH)
        {
            Dispose(victim);
        }
    }

    private void Dispose(RoadBlock victim)
    {
        // The block is removed from the tracked list before it is handed to the resources manager,
        // so it is never checked again.
        _actualRoadBlocks.Remove(victim);
        _resourcesManager.Dispose(victim);
    }

    private void CreateMenuRoad(float yPos)
    {
        var block = _resourcesManager.Spawn<RoadBlock>(quarterRoadBlockPrefab);
        SetupNewestRoadBlock(block, null, yPos);
    }
}
