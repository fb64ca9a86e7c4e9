using System;
using System.Collections.Generic;
using PrireRel;
using PrireRel.CameraStates;
using PrireRel.Road;
using PrireRel.Situation;
using UnityEngine;

/// <summary>
/// This class reflects car in scene.
/// Responsible for triggering event like -> entered lane or left road
/// Responsible for making decissions if oil on road or tail in front etc.
/// </summary>
public class Car : BaseFlyweightCar {
    /// <summary>
    /// Cars join one Invoke later than Activate and leave on death or destroy, so a just-activated
    /// car is not yet listed.
    /// </summary>
    public static List<Car> allCars = new List<Car>();
 
    /// <summary>
    /// Event that triggers when car entered new lane and that lane is diffren
    /// from that one when we calculated current lane. Usefull for situlation when
    /// current road segment has different lane count from next or previous road segment
    /// </summary>
    internal Action onEnteredLaneCountChangeRoadSegment;

    /// <summary>
    /// Called when car left one road block and switched into next road block
    /// </summary>
	internal Action onRoadBlockSwitched;
	
    /// <summary>
    /// Called when car died, usefull for near or far car that would like to changed
    /// lane or just slow down
    /// </summary>
	public Action onCarDied;

    /// <summary>
    /// Called when any car entered trigger of another car
    /// </summary>
    public Action<Collider2D> onTriggerEnter2D;

    /// <summary>
    /// Current road in on which is this car at this time
    /// </summary>
	private RoadBlock _currentRoadBlock;
	
    /// <summary>
    /// Logic defined how this car drive. Set on Player version and various AI cars
    /// </summary>
	private BaseCarController _carController;

    private bool _initedCarComponents;
    
    /// <summary>
    /// Race or Death run situation class that represents some specific gameplay mechanics from game
    /// </summary>
    private RaceSituation _raceSituation;

    public override void Activate() {
        base.Activate();
		Vector3 pos = transform.position;

		if (pos.z < 0) {
			pos.z = 0;
			transform.position = pos;
		}

        // Enables the component. The setter raises onCarDied only on a change to false.
        isAlive = true;

        if (CurrentRoadBlock) {
            SetXRangeForCarMotor();
        }

        Invoke("RegisterCar", 0);
    }

    void OnEnable() {
        if (IsDisposed) {
            Debug.LogWarning("How could it happen?");
        }
    }

    protected override void InitComponents() {
        base.InitComponents();

        _carController = GetComponent<BaseCarController>();
        _carController.InitComponents();

        // The motor's crash handling runs before this car's own death cleanup.
        onCarDied += CarMotor.OnCrashed;
        onCarDied += OnCarDied;

        _initedCarComponents = true;
    }

    private void RegisterCar() {
        allCars.Add(this);
        // The suffix is the list count after adding, not a unique id. Counts can repeat once cars
        // are removed.
        name = name + " " + allCars.Count;
    }

    protected void OnCollisionEnter2D(UnityEngine.Collision2D coll) {
        // Collisions before InitComponents are ignored.
        if (!_initedCarComponents) return;

		if (isAlive) {
			AffectLivesOnCollision(coll);
		}
	}

    /// <summary>
    /// Alive state is the component's enabled flag. onCarDied fires only on the alive-to-dead
    /// change, so setting false twice raises it once.
    /// </summary>
    protected bool isAlive {
        get {
            return enabled;
        }

        set {
            bool wasEnabled = this.enabled;
            this.enabled = value;
            if (wasEnabled != value && !this.isAlive && onCarDied != null) { 
                onCarDied();
            }
        }
    }

    //internal interface 
    protected virtual void AffectLivesOnCollision(UnityEngine.Collision2D collision) {
		if (!this.IsAlive) return;

        isAlive = false;
    }

	protected virtual void OnTriggerEnter2D(Collider2D other) {
		if (!this.IsAlive) return;

		if (onTriggerEnter2D != null) {
			onTriggerEnter2D(other);
		}

		if (other.CompareTag("Road")) {
			RoadBlock rb = other.gameObject.GetComponent<RoadBlock>();
			OnEnteredRoadBlock(rb);
		}
	}


    private void OnEnteredRoadBlock(RoadBlock current) {
        if (current == null) {
            Debug.LogError("Missing road!");
        }
        // A null block is logged but still stored, and the switch event still fires.
        CurrentRoadBlock = current;

        if (onRoadBlockSwitched != null) {
			onRoadBlockSwitched();
        }
        
        if (_carMotor) {
            SetXRangeForCarMotor();
        }
    }

    private void SetXRangeForCarMotor() {
        try {
            // The first and last available lanes bound the motor's x range, each widened by 0.25.
            // Example: xPos -1 and 1 give minX -1.25 and maxX 1.25. An empty array throws, which
            // is logged, and the previous range is kept.
            Lane[] lanes = CurrentRoadBlock.GetLanesAvailableForCar(this);
            Lane first = lanes[0];
            Lane last = lanes[lanes.Length - 1];
            _carMotor.minX = first.xPos - 0.25f;
            _carMotor.maxX = last.xPos + 0.25f;
        } catch(Exception ex) {
            Debug.LogError(ex);
        }
    }

    public BaseCarController CarController {
        get {
            return _carController;
        }
    }

    public override bool IsAlive {
		get {
			return isAlive;
		}
	}
    
    /// <summary>
    /// Calculates current road block
    /// </summary>
    public RoadBlock CalculateCurrentRoadBlock {
        get {
            RoadBlock rb = CurrentRoadBlock;
            RoadBlock newRb = _roadManager.CalculateBestRoadBlock(this);

            if (!object.Equals(newRb, rb)) {
                OnEnteredRoadBlock(newRb);
            }
            return CurrentRoadBlock;
        }
    }
    
    /// <summary>
    /// Returns current road block
    /// </summary>
    public RoadBlock CurrentRoadBlock {
        get {
            return _currentRoadBlock;
        }
        private set {
            _currentRoadBlock = value;
        }
    }

	public bool CanOvertake(Car otherCar) {
		return CalculateCanOvertake( otherCar, null, out _ );
	}

	public bool CanOvertake(Car otherCar, Lane targetLane, out float offset) {
		// A null lane is rejected here; only the single-argument overload checks without a lane.
		if (object.Equals(targetLane, null)) {
			Debug.LogWarning("Bad zero target lane");
			offset = -1;
			return false;
		}
		return CalculateCanOvertake( otherCar, targetLane, out offset );
	}

	/// <summary>
	/// True only when the victim is not faster, moves the same way, the lane is null or the current
	/// lane, and the victim is ahead. Example: this y 10, victim y 14 gives offset 4, so true
	/// toward the player. Moving opposite, the offset becomes -4, so false. Any rejection leaves
	/// offset -1.
	/// </summary>
	private bool CalculateCanOvertake(Car victim, Lane lane, out float offset) {
		offset = -1;
		if (object.Equals(victim, this)) {
			Debug.LogError("Bad argument");
			return false;
		}				
		// if victim is enemy
		// or he movement direction are not the same as ours.
		if (victim.CarMotor.IsFaster(this.CarMotor)) {
			return false;
		}

		// it's ok, we not need lane
		bool confrontingMode = false;
		if (object.Equals(lane, null)) {
			confrontingMode = true;
		}
		
		if (confrontingMode || lane == CarController.CurrentLane) {
			if (this.CarMotor.DirectionOppositePlayer == victim.CarMotor.DirectionOppositePlayer) {
				offset = (victim.transform.position.y - this.transform.position.y);

				if (this.CarMotor.DirectionOppositePlayer) {
					offset *= -1;
				}
				return offset > 0;
			}	
		}
		return false;
	}


    public float Distance(Car c) {
        // Distance is measured along y only.
        return Mathf.Abs(c.transform.position.y - transform.position.y);
    }

	protected virtual void OnCarDied() {
        CurrentRoadBlock = null;
        if (allCars.Contains(this))
        {
            allCars.Remove(this);
        }
    }

    void OnDestroy() {
        CurrentRoadBlock = null;
        allCars.Remove(this);
    }

    public override void OnDispose() {
        base.OnDispose();
        _raceSituation = null;
        _currentRoadBlock = null;
        
        if (SessionStatistics.HasInstance) {
            var instance = SessionStatistics.GetInstance;
            instance.OnCarDispose(this);
        }
    }

    #region deprecated
    // Used for courtesy calculation
    public static void CalculateClosestCars(List<Car> closestCars, Car myCar, float distance) {
        for (int i = 0; i < Car.allCars.Count; i++) {
            Car c = Car.allCars[i];
            if (object.Equals(myCar, c)) {
                continue;
            }
            
            float diff = (myCar.transform.position.y - c.transform.position.y);
            if (Mathf.Abs(diff) < distance) {
                closestCars.Add(c);
            }
        }
    }
    #endregion


    public RaceSituation RaceSituation { 
        get { 
            return _raceSituation;
        } 
        internal set {
            _raceSituation = value;
        }
    }
}
