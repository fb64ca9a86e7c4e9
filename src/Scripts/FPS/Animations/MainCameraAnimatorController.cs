/*
 * Keeps the camera Animator switched off until the player's score passes TargetScore, then turns
 * it on once and disables this component. At game launch it caches the player car, or it disables
 * itself for good if the flag for the current platform (enableForTV or enableForMobile) is off.
 */
using UnityEngine;

public class MainCameraAnimatorController : MonoBehaviour 
{
    #region SceneLoad

    public Animator _animator;
	public int TargetScore = 50;
	public bool enableForTV;
	public bool enableForMobile;
	private PlayerCar _playerCar;
	private GameConfig _gameConfig;

	private void Start () 
    {
		_gameConfig = UnitySingleton<GameConfig>.GetInstance;
		_animator.enabled = false;
		UnitySingleton<WorldManager>.GetInstance.FireOnGameLaunched(LaunchAnimator);
	}

	private void LaunchAnimator()
	{
		if((_gameConfig.isTVGame && enableForTV) || (!_gameConfig.isTVGame && enableForMobile))
		{
			_playerCar = PlayerCar.GetInstance;
		}
		else
		{
			enabled = false;
		}
	}

    #endregion

    private void FixedUpdate()
    {
		if (!_playerCar)
		{
			return;
		}

		// The comparison is strict, so with TargetScore 50 the animator starts at a score of 51,
		// not 50.
		if(_playerCar.Score > TargetScore)
        {
			if(_gameConfig.isTVGame && enableForTV || !_gameConfig.isTVGame && enableForMobile)
			{
				_animator.enabled = true;
				enabled = false;
			}
        }
    }
}
