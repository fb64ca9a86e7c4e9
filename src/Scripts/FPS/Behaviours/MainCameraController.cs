/*
 * Rebuilds the camera position every LateUpdate from three parts: a horizontal target chosen by
 * CameraMode, a vertical value that trails the player car, and the Z captured at Start. The mode
 * keeps its default, Base, which pins X to 0, until the game-launched callback switches it to
 * FollowPlayer. A repeating timer flips the deviation target, which only RandomDeviation mode
 * reads.
 */
using PrireRel.Road;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Главная камера в игре, её мы двигаем в LateUpdate
/// </summary>
public class MainCameraController : PrefabSingleton<MainCameraController>
{
	#region SerializeFields

    private CameraMode _cameraMode;
	public float offsetPowerY = 2f;
	public bool deviationEnabled;
	public Camera _camera;

	#endregion

	private float _targetCameraX;
	private float _targetCameraY;
	private float _cameraZ;
	private int _originalCullingMask;

	private float _deviationTarget;
	public float CarSwitchCameraOffset = -10f;
	public float CarSwitchTime = 1f;

	float updatePower = 10f;
	public float deviationPower = 6f;
	public float deviationSpeed = 1f;
	public float deviationPeriod = 5f;
	public float CameraFollowXSpeed = 1f;

	private void OnGameLaunched()
	{
		_cameraMode = CameraMode.FollowPlayer;
	}

	private void Start()
	{
		UnitySingleton<WorldManager>.GetInstance.FireOnGameLaunched(OnGameLaunched);
		_targetCameraX = transform.position[0];
		_cameraZ = transform.position[2];

		_camera.useOcclusionCulling = false;
		_originalCullingMask = _camera.cullingMask;

		// The period is read only once here, so later changes to deviationPeriod do not change the
		// rate. The method is found by name, so renaming SwitchDeviationTarget stops the timer
		// without an error.
		InvokeRepeating("SwitchDeviationTarget", 0, deviationPeriod);
	}

	public void SetMainCameraDisplaying(bool displaying)
    {
        if (displaying)
        {
			_camera.cullingMask = _originalCullingMask;
        }
        else
        {
			_camera.cullingMask = 0;
		}
    }
    
    private void LateUpdate()
	{
		_targetCameraX = CalculateTargetX();
		_targetCameraY = CalculateFollowPlayerY();

		transform.position = new Vector3(_targetCameraX, _targetCameraY, _cameraZ);
	}

	public void OnPlayerCarSwitch()
	{
		_targetCameraY += CarSwitchCameraOffset;

		var cameraTransform = Camera.main.transform;
		
		var camPos = cameraTransform.localPosition;
		camPos.y = 0f;
		// Moves the camera by CarSwitchCameraOffset in local space, and the tween returns it to
		// local height zero over CarSwitchTime. With the defaults it starts 10 units lower and
		// settles within one second.
		cameraTransform.localPosition += Vector3.up * CarSwitchCameraOffset;
		
		iTween.MoveTo(cameraTransform.gameObject, iTween.Hash(
			"position", camPos,
			"islocal",true,
			"time", CarSwitchTime
		));
	}


	private float CalculateFollowPlayerY()
	{
		var playerView = PlayerCar.GetInstance._playerCarView;
		var targetY = playerView.transform.position.y + PlayerOffsetY;
		var value = targetY;
		
		var timeScalePower = updatePower * Time.deltaTime;
		var curCameraY = transform.position.y;
		
		var dif = curCameraY - targetY;
		// Smoothing runs only while the camera is more than 0.01 above the target; when level or
		// below, it snaps to the target at once. With updatePower 10 at 50 fps the factor is 0.2,
		// so a 5-unit gap shrinks by 1 unit that frame.
		if (dif > 0.01f) {
			value = Mathf.Lerp(curCameraY, targetY, timeScalePower);
		}
		
		return value;
	}

	public float PlayerOffsetY {
		get { return _camera.orthographicSize / offsetPowerY; }
	}

	private void SwitchDeviationTarget()
	{
		// The int Random.Range excludes 100, so roll is 0–99 and "roll > 50" holds 49 times in
		// 100. From zero it picks a side, for example ±6 with size 10 and power 6; from a side it
		// returns to zero on the same roll.
		var roll = Random.Range(0, 100);
		if(_deviationTarget == 0)
		{
			
			var curPow = roll > 50 ? deviationPower : (-deviationPower);
			_deviationTarget = _camera.orthographicSize * curPow / 10f;
		}
		else if (roll > 50)
		{
			_deviationTarget = 0f;
		}
	}

	private float CalculateTargetX()
	{
		switch (_cameraMode)
		{
			case CameraMode.Base:
				return 0;

			case CameraMode.RandomDeviation:
				var orthSize = _camera.orthographicSize / 5f;
				return Mathf.MoveTowards(_targetCameraX, _deviationTarget, Time.deltaTime * deviationSpeed * orthSize);

			case CameraMode.FollowPlayer:
				var playerView = PlayerCar.GetInstance._playerCarView;
				var playerX = playerView.transform.position[0];
				return Mathf.Lerp(_targetCameraX, playerX, Time.deltaTime * CameraFollowXSpeed);

		}

		Debug.LogWarning("_cameraMode not assigned!");

		return 0;
	}

	public enum CameraMode
	{
		Base,
		RandomDeviation,
		FollowPlayer
	}
}
