/*
 * Once the road starts, moves the finish marker to the car's y-position for the level victory
 * score. In endless games it stays where it was placed.
 */
using UnityEngine;

public class LevelFinishRenderer : UnitySingleton<LevelFinishRenderer>
{
	private WorldManager _worldManager;

	private void Start ()
	{
		UnitySingleton<RoadManager>.GetInstance.FireOnGameRoadStarted (OnGameLaunched);
	}

	private void OnGameLaunched ()
	{
		_worldManager = UnitySingleton<WorldManager>.GetInstance;

		if (_worldManager.IsEndlessGame) {
			return;
		}

		var targetScore = _worldManager.LevelVictoryScore;
		var pos = transform.position;
		pos.y = PlayerCar.GetInstance.yPositionForScore(targetScore);
		transform.position = pos;
	}
}
