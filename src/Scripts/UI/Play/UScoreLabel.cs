/*
 * After launch, shows the player's score and refreshes it on every score change. Endless games
 * show the bare score; levels show the score over the victory score cast to int, so 12 and 50.9
 * read "12/50".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UScoreLabel : MonoBehaviour
{
	public Text text;
	private PlayerCar _playerCar;
	private WorldManager _worldManager;

	private void Start ()
	{
		_worldManager = UnitySingleton<WorldManager>.GetInstance;
		_worldManager.FireOnGameLaunched (SetupScoreChecker);
	}

	private void SetupScoreChecker ()
	{
		_playerCar = PlayerCar.GetInstance;
		DisplayActualScore ();
		_playerCar.onScoreChanged += DisplayActualScore;
	}

	private void DisplayActualScore ()
	{
		if (_worldManager.IsEndlessGame) {
			text.text = String.Format ("{0}", _playerCar.Score);
		} else {
			var targetScore = (int)_worldManager.LevelVictoryScore;
			text.text = String.Format ("{0}/{1}", _playerCar.Score, targetScore);
		}
	}
}
