/*
 * Extends the car motor for the player: lane changes get a short lateral speed boost, and an
 * appearance mode replaces normal motion while this car rides in toward another player car.
 * StartAppearance switches FixedUpdate over to FixedUpdateAppearance, which ends itself through
 * EndAppearance and then calls the stored callback.
 */
using UnityEngine;

public class PlayerCarMotor : CarMotor
{
    /// <summary>
    /// Seconds of lane-change boost left; MoveTo resets it to PERIOD_NewLaneTime.
    /// </summary>
    protected float _startedNewLane = 0;
    public float playerXInterpolationSpeed = 20;
    
    private float PERIOD_NewLaneTime = 0.11f;

    private PlayerCar PlayerCar => (PlayerCar) _owner;

    internal override void Activate()
    {
        base.Activate();
        _startedNewLane = 0;
    }

    internal override void MoveTo(BaseCarController c, Lane targetLane)
    {
        base.MoveTo(c, targetLane);
        _startedNewLane = PERIOD_NewLaneTime;
    }

    /// <summary>
    /// Counts the boost down by checkSpeedDeltaTime per call: at 0.02 per call, 0.11 stays positive
    /// for five calls, and each of those is scaled by offsetMultipOnStart.
    /// </summary>
    protected override float CalculateTurnRideSpeed()
    {
        _startedNewLane -= checkSpeedDeltaTime;
        bool changedLanes = (_startedNewLane>0);
       
        var result= base.CalculateTurnRideSpeed();
        if (changedLanes)
        {
            result *= offsetMultipOnStart;
        }

        return result;
    }
    
    protected override void FixedUpdate()
    {
        if(!_isAppearance)
            base.FixedUpdate();
        else
            FixedUpdateAppearance();
    }

    private bool _isAppearance;
    private PlayerCar _targetCar;
    private System.Action _onAppearanceEnded;
    private Vector3 prevTargetPosition;
    /// <summary>
    /// The body is stopped and made kinematic so physics does not fight the direct position writes,
    /// and x snaps to the target.
    /// </summary>
    internal void StartAppearance(PlayerCar targetCar, System.Action onAppearanceEnded)
    {
        _isAppearance = true;
        if (CarMotor.usePhysics)
        {
            _rigidbody2D.velocity = Vector2.zero;
            _rigidbody2D.isKinematic = true;
        }

        _targetCar = targetCar;

        Vector3 position = transform.position;
        position.x = targetCar.transform.position.x;
        transform.position = position;

        prevTargetPosition = targetCar.transform.position;
        _onAppearanceEnded = onAppearanceEnded;
    }

    internal void EndAppearance()
    {
        if (CarMotor.usePhysics)
        {
            _rigidbody2D.isKinematic = false;
        }
        
        _targetCar = null;
        _isAppearance = false;
        
        ForceCheckSpeed();
        _onAppearanceEnded();
    }

    /// <summary>
    /// Each step copies the target's movement, then closes 5 × fixedDeltaTime of the remaining gap,
    /// 10% at 0.02 s. It ends once the target's view is below this car's view.
    /// </summary>
    private void FixedUpdateAppearance()
    {
        Vector3 delta = _targetCar.transform.position - prevTargetPosition;
        float deltaTime = Time.fixedDeltaTime;
		Vector3 targetPosition = _targetCar.transform.position;
		
		transform.position += delta;

		float interpolationSpeed = deltaTime*5;
        transform.position = Vector3.Lerp(transform.position, targetPosition, interpolationSpeed);

        float viewYDelta = _targetCar._playerCarView.transform.position.y - PlayerCar._playerCarView.transform.position.y;
        if (viewYDelta < 0)
        {
            EndAppearance();
        }
        else
            prevTargetPosition = _targetCar.transform.position;
    }
}
