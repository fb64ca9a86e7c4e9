using System;
using UnityEngine;
using UnityEngine.UI;

public class UScoreLabel : MonoBehaviour
{
	public Text text;
	private PlayerCar c;
	private WorldManager _worldManager;

	private void Start ()
	{
		_worldManager = UnitySingleton<WorldManager>.GetInstance;
		_worldManager.FireOnGameLaunched (SetupScoreCheker);
	}

	private void SetupScoreCheker ()
	{
		c = PlayerCar.GetInstance;
		DisplayActualScore ();
		c.onScoreChanged += DisplayActualScore;
	}

	private void DisplayActualScore ()
	{
		if (_worldManager.IsEndlessGame) {
			text.text = String.Format ("{0}", c.Score);
		} else {
			var targetScore = (int)_worldManager.LevelVictoryScore;
			text.text = String.Format ("{0}/{1}", c.Score, targetScore);
		}
	}
}
