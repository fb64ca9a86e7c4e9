/*
 * Moves an obstacle car along the road and steers it toward a target lane x. FixedUpdate eases
 * `_straightSpeed` toward the speed `GameParams` gives for the speed class. Every
 * `checkSpeedDeltaTime`, `CheckSpeed` samples the current velocity and `UpdateSpeed` builds a new
 * target velocity: forward speed plus a sideways speed proportional to the gap to the lane.
 * Velocity goes through `MotorVelocity`, which writes the `Rigidbody2D` when `usePhysics` is set,
 * and otherwise a stored vector that `Update` translates the transform by. Tilt is chosen in
 * `CalculateRotation` and eased in each frame by `UpdateRotation`. `InitComponents` must run
 * before `Activate`, and `SetupMovement` sets the driving direction.
 */
using UnityEngine;
using PrireRel;

//Basic car motor
public class CarMotor : MonoBehaviour
{
    /// <summary>
    /// Singletons fetched in `Activate` and `OnEnable` and cleared in `OnDisable`, so they are only
    /// usable while the component is enabled.
    /// </summary>
    protected GameParams _gameParams;
    protected WorldManager _worldManager;
    protected GlobalSpeedManager _speedManager;

    /// <summary>
    /// Selects which `GameParams` speed `FixedUpdate` eases toward. `_0` also freezes rotation and
    /// makes `MoveTo` a no-op.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("speedClass")]
    [SerializeField]
    protected SpeedClass _speedClass = SpeedClass._1;

    /// <summary>
    /// Gain for sideways speed: each unit of lane gap gives this many units per second, and it is
    /// also part of the tilt threshold.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("turnRideSpeed")]
    [SerializeField]
    protected float _turnRideSpeed = 5;

    /// <summary>
    /// Lerp rate used by `UpdateRotation`, doubled while stabilizing after oil.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("rotationCorrectionSpeed")]
    [SerializeField]
    protected float _rotationCorrectionSpeed = 11f;

    [UnityEngine.Serialization.FormerlySerializedAs("maxRotationAngle")]
    [SerializeField]
    protected float _maxRotationAngle = 5f;

    protected BaseFlyweightCar _owner;

    /// <summary>
    /// Linear drag applied to the rigidbody on `Activate` and restored whenever `Stopped` is
    /// cleared.
    /// </summary>
    protected float friction = 3;
    private BoxCollider2D _boxCollider;
    private Vector2 _colliderSizeBase;
    private SceneTimeManager _timeManager;

    /// <summary>
    /// Lane gap below which the car is snapped onto the lane x and its sideways speed is zeroed.
    /// </summary>
    protected  float _horizontalSpeedMinOffset = 0.01f;
    protected float _straightSpeed = 0;
    protected float _targetValueLane = 0;
	/// <summary>
	/// Base lane x, with no weaving offset added.
	/// </summary>
	protected float _laneHorizontal = 0;
    /// <summary>
    /// Velocity sampled at the last speed check, which `CalculateRotation` reads for the tilt.
    /// </summary>
    protected Vector2  _curspeed;
    private float _timeSinceSpeedCheck;

    /// <summary>
    /// Shared by every motor and read by `CarView`. It switches between rigidbody velocity and
    /// manual translation in `Update`.
    /// </summary>
    public static bool usePhysics = true;
    internal static bool UPDATE_TRANSFORM_BY_PHYSICS = true;

    private float basicAngularDrag;
    public float offsetMultipOnStart = 6f;
    protected Rigidbody2D _rigidbody2D;
    protected bool _movingDirectionOppositePlayer;
    /// <summary>
    /// Heading for driving straight: z = 0 with traffic, 180 for oncoming cars.
    /// </summary>
    protected Quaternion _carStraightMovingRotation;
    private float _checkSpeedDeltaTime;
    private Vector3 _motorVelocity;
    protected Quaternion _targetRotation;
    private bool _onOil;
    /// <summary>
    /// Set by `OnOil` to 9, negated when the target lane is to the right of the car.
    /// </summary>
    private float oilRotationPower = 1;
    /// <summary>
    /// Units per second by which `_straightSpeed` may change in `FixedUpdate`. `SetSpeed` maps the
    /// switch class to 1, 5 or 15.
    /// </summary>
    private float _speedSwitchSpeed = 2;
    /// <summary>
    /// True after leaving oil until the car is within one degree of straight. While set, the
    /// rotation lerp runs twice as fast.
    /// </summary>
    private bool _stabilizingRotation;

    /// <summary>
    /// Set from outside, for example by `MadCarController`, together with `IsDrunk`.
    /// </summary>
    public bool LerpXEnabled;
    private bool increaseOffset;
    /// <summary>
    /// Weaving offset added to `_laneHorizontal` by `LerpXPosition`, and reset to zero by `MoveTo`.
    /// </summary>
    private float xOffset;
    private bool _isDrunk;
    [HideInInspector]
    public float minX;
    [HideInInspector]
    public float maxX;

    /// <summary>
    /// Caches components. With `usePhysics`, a `Rigidbody2D` must be present because it is written
    /// here at once.
    /// </summary>
    public void InitComponents(BaseFlyweightCar owner)
    {
        _owner = owner;
        _boxCollider = GetComponent<BoxCollider2D>();
        if (_boxCollider)
        {
            // Unscaled collider size, which `UpdateColliderSize` scales down for oncoming cars.
            _colliderSizeBase = _boxCollider.size;
        }
        if (usePhysics)
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
            MotorVelocity = Vector2.zero;
            _rigidbody2D.angularVelocity = 0;
        }
    }

    /// <summary>
    /// Resets all motion state for reuse of the same object. It must follow `InitComponents`,
    /// because the rigidbody is used here.
    /// </summary>
    internal virtual void Activate()
    {
        _curspeed = Vector2.zero;
        _timeManager = SceneTimeManager.GetInstance;
        _checkSpeedDeltaTime = 0.03f;
        _timeSinceSpeedCheck = 0;
        _targetValueLane = 0;
        _laneHorizontal = 0;
        _straightSpeed = 0;
        // Rotation from forward to forward, i.e. the identity, until
        // `CalculateCarStartTransformParams` sets the real heading.
        _targetRotation = Quaternion.FromToRotation(Vector3.forward, Vector3.forward);
        if (usePhysics)
        {
            _rigidbody2D.drag = friction;
            basicAngularDrag = _rigidbody2D.angularDrag;
        }
        enabled = true;
        // Overrides the zero set above, so every activated car starts at 5 and eases from there
        // toward its class speed.
        _straightSpeed = 5f;
        _gameParams = GameParams.GetInstance;
        _worldManager = WorldManager.GetInstance;
        _speedManager = GlobalSpeedManager.GetInstance;
        // Zero-delay `Invoke` runs on a later frame, so the lane x and heading come from the
        // position and direction set after activation. `OnDisable` cancels it if the car is
        // disabled first.
        Invoke("CalculateCarStartTransformParams", 0);
    }

    /// <summary>
    /// Refetches the singletons that `OnDisable` nulls, so the motor works again after being
    /// re-enabled.
    /// </summary>
    private void OnEnable()
    {
        _gameParams = GameParams.GetInstance;
        _worldManager = WorldManager.GetInstance;
        _speedManager = GlobalSpeedManager.GetInstance;
    }

    internal void SetNewCarSize(Vector3 size)
    {
        _colliderSizeBase = size;
        UpdateColliderSize();
    }

    /// <summary>
    /// The spawner argument is not used here. Only the direction is stored and the collider resized
    /// to match it.
    /// </summary>
    public virtual void SetupMovement(PrireRel.Situation.SelectedCarSpawner spawner, bool moveOppositePlayer)
    {
        _movingDirectionOppositePlayer = moveOppositePlayer;
        UpdateColliderSize();
    }

    private void UpdateColliderSize()
    {
        if (_boxCollider)
        {
            if (_movingDirectionOppositePlayer)
            {
                // Oncoming cars get a collider at 70% of base size, e.g. 1×2 becomes 0.7×1.4.
                Vector2 oppositeSize = _colliderSizeBase * 0.7f;
                _boxCollider.size = oppositeSize;
            }
            else
            {
                _boxCollider.size = _colliderSizeBase;
            }
        }
    }

    internal void SetZeroVelocity()
    {
        if (usePhysics)
        {
            MotorVelocity = Vector2.zero;
        }
    }


    #region additional
    public bool DirectionOppositePlayer
    {
        get
        {
            return _movingDirectionOppositePlayer;
        }
    }

    /// <summary>
    /// `Stopped` simply mirrors `enabled`, so stopping also halts `FixedUpdate` and `Update`.
    /// Resuming restores the normal and angular drag that `OnCrashed` raises.
    /// </summary>
    public bool Stopped
    {
        get
        {
            return !enabled;
        }

        set
        {
            enabled = !value;
            if(enabled && usePhysics)
            {
                _rigidbody2D.drag = friction;
                _rigidbody2D.angularDrag = basicAngularDrag;
            }
        }
    }

    /// <summary>
    /// Heavy drag is set before stopping, because the `Stopped` setter only touches drag when
    /// enabling. The body therefore slides to rest under physics.
    /// </summary>
    internal void OnCrashed()
    {
        if (usePhysics)
        {
            _rigidbody2D.drag = 20f;
            _rigidbody2D.angularDrag = 30f;
        }
        Stopped = true;
    }

    /// <summary>
    /// Low, Normal and Fast only change the easing rate. Immediately jumps `_straightSpeed` to the
    /// class speed and recomputes velocity at once, leaving the easing rate unchanged.
    /// </summary>
    internal void SetSpeed (SpeedClass newSpeedClass, SpeedSwitchSpeedClass speedSwitchSpeed)
    {
        _speedClass = newSpeedClass;
        switch (speedSwitchSpeed) {
        case SpeedSwitchSpeedClass.Low:
            _speedSwitchSpeed = 1;
                break;
        case SpeedSwitchSpeedClass.Normal:
            _speedSwitchSpeed = 5;
                break;
        case SpeedSwitchSpeedClass.Fast:
            _speedSwitchSpeed = 15;
                break;
            case SpeedSwitchSpeedClass.Immediately:
                
                _straightSpeed = _gameParams.GetSpeed(SpeedClass);
                UpdateSpeed();
                break;
        }
    }
    #endregion

    /// <summary>
    /// Runs deferred from `Activate`: sets the straight heading, takes the current x as both base
    /// and target lane, and snaps the rotation unless the speed class is `_0`.
    /// </summary>
    protected virtual void CalculateCarStartTransformParams()
    {
        _carStraightMovingRotation = Quaternion.Euler(0f, 0f, DirectionOppositePlayer ? 180f : 0f);
        _targetRotation = _carStraightMovingRotation;
        _laneHorizontal = transform.position.x;
        _targetValueLane =  transform.position.x;
        if(SpeedClass != SpeedClass._0)
        {
            transform.rotation = _carStraightMovingRotation;
        }
    }

    protected float checkSpeedDeltaTime
    {
        get
        {
            return _checkSpeedDeltaTime;
        }
    }

    /// <summary>
    /// Signed forward speed: negative for oncoming cars, scaled by the global modifier. For
    /// example, 5 oncoming with `SpeedModif` 1.2 gives −6.
    /// </summary>
    protected float CalculateStraightSpeed
    {
        get
        {
            return _straightSpeed * (_movingDirectionOppositePlayer ? -1f : 1f) * _speedManager.SpeedModif;
        }
    }
    /// <summary>
    /// Forward speed comes from `CalculateStraightSpeed`. Sideways speed is gap × turn speed, e.g.
    /// target 2, x 1.5, gain 5 gives 2.5. Once the gap is within 0.01, the car is snapped onto the
    /// lane instead.
    /// </summary>
    protected virtual void UpdateSpeed()
    {
        Vector2 prevVelocity = MotorVelocity;
        Vector2 targetVelocity = prevVelocity;
        targetVelocity[1] = CalculateStraightSpeed;


        float position = transform.position[0];
        float offset = _targetValueLane - position;
        float turnRideSpeed = CalculateTurnRideSpeed();

        if(Mathf.Abs(offset) > _horizontalSpeedMinOffset)
        {
            targetVelocity[0] = (offset * turnRideSpeed) ;
        }
        else
        {
            transform.position = new Vector3(_targetValueLane, transform.position.y, transform.position.z);
            targetVelocity[0] = 0;
        }

        SetVelocity(targetVelocity, prevVelocity);
    }

    /// <summary>
    /// Forces zero velocity during pause. Otherwise it writes only when either axis differs by more
    /// than 0.03, so small physics deviations are left alone. For example, current (2.49, 5.02)
    /// against target (2.5, 5) is left unchanged.
    /// </summary>
    protected void SetVelocity(Vector3 targetVelocity, Vector3 currentVelocity)
    {
        if (_timeManager.IsPause)
        {
            MotorVelocity = Vector3.zero;
            return;
        }

        float threshold = 0.03f;
        if (Mathf.Abs(targetVelocity.x - currentVelocity.x) > threshold ||
            Mathf.Abs(targetVelocity.y - currentVelocity.y) > threshold)
        {
            MotorVelocity = targetVelocity;
        }
    }

    /// <summary>
    /// Single access point for velocity: the rigidbody's when `usePhysics`, else the field `Update`
    /// integrates.
    /// </summary>
    protected Vector3 MotorVelocity
    {
        get
        {
            if (usePhysics)
            {
                return _rigidbody2D.velocity;
            }
            return _motorVelocity;
        }
        set
        {
            if (usePhysics)
            {
                _rigidbody2D.velocity = value;
            }
            else
            {
                _motorVelocity = value;
            }

        }
    }

    /// <summary>
    /// Angular velocity is zeroed so collisions cannot spin the body, and tilt is handled only
    /// through `_targetRotation`. A tilt is chosen only when the sampled sideways speed reaches
    /// `_turnRideSpeed` × `offsetMultipOnStart` (5 × 6 = 30 by default).
    /// </summary>
    protected void CalculateRotation()
    {
        if(_stabilizingRotation)
        {
            float angle  = Quaternion.Angle(transform.rotation, _carStraightMovingRotation);
            if(angle < 1)
            {
                _stabilizingRotation = false;
            }
        }
        float deltaSpeed = _curspeed[0];
        if (usePhysics)
        {
            _rigidbody2D.angularVelocity = 0;
        }
        if (Mathf.Abs(deltaSpeed) < _turnRideSpeed * offsetMultipOnStart )
        {
            _targetRotation = _carStraightMovingRotation;
        }
        else
        {
            int sign = 1;
            // Moving right (positive x) gives a negative z tilt, and moving left a positive one.
            if (deltaSpeed > 0)
            {
                sign *= -1;
            }

            float z = 0;
            // At the speeds that pass the threshold above, 30 × 52 far exceeds the default cap of
            // 5, so the angle is the cap.
            float angle = Mathf.Clamp(Mathf.Abs(_curspeed[0]) * 52, 0, _maxRotationAngle);
            if(DirectionOppositePlayer)
            {
                // Oncoming cars tilt around 180, so the same sideways motion leans them the
                // mirrored way.
                z = 180 - angle * sign;
            }
            else
            {
                z = angle * sign;
            }
            SetTargetRotation(z);
        }
    }

    protected void SetTargetRotation(float z)
    {
        _targetRotation = Quaternion.Euler(0, 0, z);
    }

    public Quaternion TargetRotation
    {
        get
        {
            return _targetRotation;
        }
    }
    
    /// <summary>
    /// Eases toward `_targetRotation` each frame, e.g. 0.016 × 11 ≈ 0.18 of the remaining angle.
    /// Speed class `_0` cars are never rotated.
    /// </summary>
    private void UpdateRotation()
    {
        if(SpeedClass == SpeedClass._0)
        {
            return;
        }
        float rotationSpeed = _rotationCorrectionSpeed;
        if(_stabilizingRotation)
        {
            rotationSpeed *= 2;
        }
        Quaternion currentRotation = transform.rotation;
		transform.rotation = Quaternion.Lerp(currentRotation, _targetRotation, Time.deltaTime * rotationSpeed);
    }

    /// <summary>
    /// Leaving oil aims the car straight and starts faster stabilization until `CalculateRotation`
    /// sees it within one degree.
    /// </summary>
    internal void OnOil(bool onOil)
    {
        _onOil = onOil;
        if (!_onOil)
        {
            _targetRotation = _carStraightMovingRotation;
            _stabilizingRotation = true;
        }
        oilRotationPower = 9;
        if((_targetValueLane - transform.position.x) > 0)
        {
            oilRotationPower *= -1;
        }
    }

    /// <summary>
    /// Speed easing advances by fixed step × switch rate, e.g. 0.02 × 5 = 0.1 per step. The speed
    /// check runs when the accumulated time exceeds 0.03: with 0.02 steps the counter goes 0, 0.02,
    /// 0.04, so the check runs every third step.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        float deltaSpeedSwitchSpeed = Time.fixedDeltaTime * _speedSwitchSpeed;

        _straightSpeed = Mathf.MoveTowards(_straightSpeed, _gameParams.GetSpeed(SpeedClass), deltaSpeedSwitchSpeed);



        if(rotationEnabled)
        {
            CalculateRotation();
        }
        
        if (_timeSinceSpeedCheck > checkSpeedDeltaTime)
        {
            CheckSpeed();
            _timeSinceSpeedCheck = 0;
        }
        else
        {
            _timeSinceSpeedCheck += Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// `Stopped` is defined as `!enabled`, so both conditions are the same check.
    /// </summary>
    private void CheckSpeed()
    {
        if(Stopped || !enabled)
        {
            return;
        }
        _curspeed = MotorVelocity;
        UpdateSpeed();
    }

    /// <summary>
    /// Without physics, the car is moved here by the stored velocity in world space, using the
    /// smoothed frame time.
    /// </summary>
    protected void Update()
    {
        UpdateRotation();
        if(!usePhysics)
        {
            transform.Translate(MotorVelocity * Time.smoothDeltaTime, Space.World);
        }
    }

    private float TargetLaneX
    {
        get
        {
            return _targetValueLane;
        }
    }

    public bool IsDrunk
    {
        get
        {
            return _isDrunk;
        }

        set
        {
            _isDrunk = value;
        }
    }

    #region properties
    public SpeedClass SpeedClass
    {
        get
        {
            return _speedClass;
        }
    }

    #endregion
    /// <summary>
    /// Retargets the lane by the lane's x only, ignoring the controller argument, and restarts any
    /// weaving around the new lane.
    /// </summary>
    internal virtual void MoveTo(BaseCarController c, Lane targetLane)
    {
        if (SpeedClass == SpeedClass._0)
        {
            return;
        }
        _laneHorizontal = targetLane.transform.position.x;
        _targetValueLane = _laneHorizontal;
        xOffset = 0;
    }

    public float RotationCorrectionSpeed
    {
        get
        {
            return _rotationCorrectionSpeed;
        }
    }

    /// <summary>
    /// `IsMoving` is false when the car is stopped or in speed class `_0`.
    /// </summary>
    public bool IsMoving
    {
        get
        {
            return !Stopped && SpeedClass != SpeedClass._0;
        }
    }

    /// <summary>
    /// Virtual so subclasses can vary the sideways gain used in `UpdateSpeed`.
    /// </summary>
    protected virtual float CalculateTurnRideSpeed()
    {
        return _turnRideSpeed;
    }

    /// <summary>
    /// Weaves the target x around the base lane. The band is ±0.01 × magnitude (±0.75 drunk, ±0.05
    /// otherwise) and each call moves by deltaTime / speed. For example, drunk at 0.02 gives 0.01
    /// per call, ten times that when outside the band.
    /// </summary>
    private  void LerpXPosition(float deltaTime)
    {
        float magnitude = IsDrunk ? 75 : 5;
        float offsetValue = _horizontalSpeedMinOffset * magnitude;
        float minNegative = -offsetValue;

        float speed = IsDrunk? 2: 50 ;
        float deltaOffset = (deltaTime / speed);

        if (xOffset > offsetValue)
        {
            increaseOffset = false;
            CorrectTargetHorizontal();
            deltaOffset *= 10;
        }
        else if (xOffset < minNegative)
        {
            increaseOffset = true;
            CorrectTargetHorizontal();
            deltaOffset *= 10;
        }
        _targetValueLane = _laneHorizontal + xOffset;

        // Flips the weave direction and clamps at the `minX`/`maxX` road limits, so the target
        // never leaves them.
        if(_targetValueLane > maxX)
        {
            increaseOffset = false;
            CorrectTargetHorizontal();
        }
        else if (_targetValueLane < minX)
        {
            increaseOffset = true;
            CorrectTargetHorizontal();
        }

        if (increaseOffset)
        {
            xOffset += deltaOffset;
        }
        else
        {
            xOffset -= deltaOffset;
        }
    }

    private void CorrectTargetHorizontal()
    {
        _targetValueLane = Mathf.Clamp(_targetValueLane, minX, maxX);
    }


    /// <summary>
    /// Compares the unsigned base speeds only, ignoring direction and the global modifier.
    /// </summary>
    public bool IsFaster(CarMotor carMotor)
    {
        return _straightSpeed > carMotor._straightSpeed;
    }

    protected bool rotationEnabled = true;

    /// <summary>
    /// Cancels the pending start-transform call and drops the singletons until `OnEnable` runs
    /// again.
    /// </summary>
    protected void OnDisable()
    {
        CancelInvoke();
        if(usePhysics)
        {
        }
        _gameParams = null;
        _worldManager = null;
        _speedManager = null;
    }

    /// <summary>
    /// Restarts the speed-check interval from zero.
    /// </summary>
    protected void ForceCheckSpeed()
    {
        _timeSinceSpeedCheck = 0;
    }
}
