/*
 * World manager that chooses the endless or the level gameplay builder when the road is set up. In
 * a level game, once the level builder is ready, it routes pseudorandom numbers through that
 * level's generators. InitRoadBuilder creates the road-block randomizer, so in level mode it has
 * to run before GetNextPseudorandomIntRoadBlocks. Expensive ad work is paused when the builder is
 * set up and resumed after game end.
 */
using System;

public class GameWorldManager : WorldManager
{
    public EndlessGameplayBuilder endlessGameplayBuilder;
    public LevelGameplayBuilder levelGameplayBuilder;
    private GameplayBuilder _gameplayBuilder;

    System.Random _roadBlocksRandomizer;

    protected override void InitRoadBuilder()
    {
        if (IsEndlessGame)
        {
            _gameplayBuilder = endlessGameplayBuilder;
        } else
        {
            _gameplayBuilder = levelGameplayBuilder;
            // Seeding with CurrentLevel makes the road-block sequence repeat for a level: the same
            // level number always gives the same series of Next values.
            _roadBlocksRandomizer = new Random(CurrentLevel);
        }
        _gameplayBuilder.Create();
        // LevelSize is always taken from the level builder, even in endless mode.
        LevelSize = levelGameplayBuilder.LevelSize;
        RoadManager.GetInstance.gameplayBuilder = _gameplayBuilder;

        AdsManager.GetInstance.PauseExpensiveWork();
    }

    public override bool BridgeSpawnDisabled
    {
        get
        {
            // Returns true only when a last situation exists and it disables bridges. With no
            // situation yet, bridges are allowed.
            if (_gameplayBuilder._lastSituation &&  _gameplayBuilder._lastSituation.BridgeSpawnDisabled)
            {
                return true;
            }
            return false;
        }
    }

    public override void PerformGameEnd(float submitBestScoreDelay)
    {
        base.PerformGameEnd(submitBestScoreDelay);

        AdsManager adsManager = AdsManager.GetInstance;
        adsManager.ResumeExpensiveWork();
    }

    public override int GetNextPseudorandomInt(int range)
    {

        if (IsLevelGame && levelGameplayBuilder.Inited)
        {
            return levelGameplayBuilder.GetNextPseudorandomInt(range);
        } else
        {
            return base.GetNextPseudorandomInt(range);
        }
    }

    public override int GetNextPseudorandomIntRoadBlocks(int range)
    {
        // In a level game with the level builder ready, draws from the level-seeded randomizer.
        // Otherwise it uses the base generator.
        if (IsLevelGame && levelGameplayBuilder.Inited)
        {
            return _roadBlocksRandomizer.Next(range);
        }
        else
        {
            return base.GetNextPseudorandomInt(range);
        }
    }
}
