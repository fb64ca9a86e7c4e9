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

    private CameraMode cameraMod;
	public float offsetPowerY = 2f;
	public bool deviationEnabled;
	public Camera _camera;

	#endregion

	private float _targetCameraX;
	private float _targetCameraY;
	private float _cameraZ;
	private int _originalCoolingMask;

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
		cameraMod = CameraMode.FollowPlayer;
	}

	private void Start()
	{
		UnitySingleton<WorldManager>.GetInstance.FireOnGameLaunched(OnGameLaunched);
		_targetCameraX = transform.position[0];
		_cameraZ = transform.position[2];

		_camera.useOcclusionCulling = false;
		_originalCoolingMask = _camera.cullingMask;

		InvokeRepeating("SwitchDeviationTarget", 0, deviationPeriod);
	}

	public void SetMainCameraDisplaying(bool displaying)
    {
        if (displaying)
        {
			_camera.cullingMask = _originalCoolingMask;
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

		var cur = new Vector3(_targetCameraX, _targetCameraY, _cameraZ);
		transform.position = cur;
	}

	public void OnPlayerCarSwitch()
	{
		_targetCameraY += CarSwitchCameraOffset;

		var ts = Camera.main.transform;
		
		var camPos = ts.localPosition;
		camPos.y = 0f;
		ts.localPosition += Vector3.up * CarSwitchCameraOffset;
		
		iTween.MoveTo(ts.gameObject, iTween.Hash(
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
		var m = Random.Range(0, 100);
		if(_deviationTarget == 0)
		{
			
			var curPow = m > 50 ? deviationPower : (-deviationPower);
			_deviationTarget = _camera.orthographicSize * curPow / 10f;
		}
		else if (m > 50)
		{
			_deviationTarget = 0f;
		}
	}

	private float CalculateTargetX()
	{
		switch (cameraMod)
		{
			case CameraMode.Base:
				return 0;

			case CameraMode.RandomDeviation:
				var orthSize = _camera.orthographicSize / 5f;
				var next = Mathf.MoveTowards(_targetCameraX, _deviationTarget, Time.deltaTime * deviationSpeed * orthSize);
				return next;

			case CameraMode.FollowPlayer:
				var playerView = PlayerCar.GetInstance._playerCarView;
				var playerX = playerView.transform.position[0];
				var next1 = Mathf.Lerp(_targetCameraX, playerX, Time.deltaTime * CameraFollowXSpeed);
				return next1;

		}

		Debug.LogWarning("cameraMod not assigned!");

		return 0;
	}

	public enum CameraMode
	{
		Base,
		RandomDeviation,
		FollowPlayer
	}
}
