/*
 * Draws a car's sprite and keeps it on its car. `InitComponents` caches the owner, sets sort
 * order, prepares glow and shadow, and picks a z offset by car type. Without physics the view
 * stays parented to the car at that offset. With physics, `Activate` schedules `UnlinkView` to
 * move it under a shared container, and `Update` then follows the car, copies its rotation, hides
 * the view once the car is disposed, and destroys it if the car's transform is gone.
 */
using UnityEngine;
using PrireRel.Visuals;

public class CarView : MonoBehaviour
{

    #region static 
    /// <summary>
    /// Z depths for the view: cars and non-car owners are placed 0.01 apart.
    /// </summary>
    public static readonly float CAR_OFFSET = -0.3f;
    public static readonly float NON_CAR_OFFSET = -0.31f;

    public static readonly int SORTING_ORDER = 20;
    /// <summary>
    /// Lazily created shared parent for detached views of non-flyweight cars.
    /// </summary>
    public static GameObject CarViews;

    #endregion static 
    /// <summary>
    /// The views that follow their car smooth toward it at `_positionSpeedUpdate`, or
    /// `_positionUpdateDeathSpeed` once the owner is not alive. Both default to 10.
    /// </summary>
    public Transform _ownerTransform;
    protected PrireRel.BaseFlyweightCar _ownerCar;


    private bool attachToOwner;

    protected Vector3 _offset;

    public SpriteRenderer _spriteRenderer;
    private CarSpriteRandomizer _carSpriteRandomizer;
    private GlobalSpeedManager _globalSpeedManager;
    private WorldManager _worldManager;
    private CarGlow _carGlow;
    public int overridenSortOrder = -1;
    protected float _positionUpdateDeathSpeed = 10;
    protected float _positionSpeedUpdate = 10;


    /// <summary>
    /// Only a positive override is used, so the default −1 or 0 both give 20.
    /// </summary>
    public int TargetSortOrder
    {
        get
        {
            int sortOrder = SORTING_ORDER;
            if(overridenSortOrder > 0)
            {
                sortOrder = overridenSortOrder;
            }
            return sortOrder;
        }
    }


 

    public virtual void InitComponents(PrireRel.BaseFlyweightCar owner)
    {
        _ownerTransform = owner.transform;
        _ownerCar = owner;
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sortingOrder = TargetSortOrder;
        _carGlow = GetComponentInChildren<CarGlow>();
        if (_carGlow)
        {
            _carGlow.Init();
        }
        CarShadow carShadow = GetComponentInChildren<CarShadow>();
        if (carShadow)
        {
            carShadow.InitSortOrder();
        }

        _carSpriteRandomizer = GetComponentInChildren<CarSpriteRandomizer>();

        _globalSpeedManager = GlobalSpeedManager.GetInstance;
        _worldManager = WorldManager.GetInstance;
        // Views are detached only when cars move by physics, so interpolating in `UpdatePosition`
        // can hide physics-step jitter.
        attachToOwner = false;
        if(!CarMotor.usePhysics)
        {
            attachToOwner = true;
        }

        if(_ownerCar != null && _ownerCar._isCar)
        {
            _offset = new Vector3(0f, 0f, CAR_OFFSET);
        }
        else
        {
            _offset = new Vector3(0f, 0f, NON_CAR_OFFSET);
        }
        if (_ownerCar == null)
        {
            _ownerCar = null;
        }
    }

    public bool ZeroSpeedClass
    {
        get
        {
            if(!_ownerCar)
            {
                return false;
            }
            return _ownerCar.ZeroSpeedClass;
        }
    }

    internal void ForceSprites(Sprite[] forcedSprites)
    {
        if(_carSpriteRandomizer != null)
        {
            _carSpriteRandomizer.SetupForcedSprite(forcedSprites);
        }
    }

    internal void SetNewCarSize(Vector3 size)
    {
        if(_ownerCar)
        {
            _ownerCar.CarMotor.SetNewCarSize(size);
        }
    }

    /// <summary>
    /// Parent first so the view starts on the car. The zero-delay unlink runs next frame, after the
    /// view has been placed on the owner.
    /// </summary>
    public  virtual void Activate()
    {
        gameObject.SetActive(true);
        transform.parent = _ownerTransform;
        transform.localPosition = Vector3.zero;
        if (attachToOwner)
        {
            transform.localPosition = _offset;
        }
        else
        {
            Invoke("UnlinkView", 0);
        }

        if(_carGlow)
        {
           _carGlow.Activate(_spriteRenderer.sprite);
        }
    }


  
    /// <summary>
    /// Flyweight cars keep their views under the flyweight container, others under the shared "Car
    /// views" object.
    /// </summary>
    private void UnlinkView()
    {
        if (!CarViews)
        {
            CarViews = new GameObject("Car views");
        }
        if (_ownerCar.IsFlyweight)
        {
            transform.parent = PrireRel.Resources.FlyweightBehaviour.FlyweightGOs.transform;
        }
        else
        {
            transform.parent = CarViews.transform;
        }
    }

	/// <summary>
	/// Only detached views need this work, because attached ones move with their parent.
	/// </summary>
	protected virtual void Update()
    {
        if (!attachToOwner)
        {
            if(_ownerTransform == null)
            {
                Destroy(gameObject);
                return;
            }
            if(ShouldDispose)
            {
                gameObject.SetActive(false);
                return;
            }

            if(!_worldManager.UpdateCarViewsDisabled)
            {
                UpdatePosition();
            }

            if(!object.Equals(null, _ownerCar) && !isGhostCar)
            {
                _ownerCar.UpdateColliderOffset(this);
            }
        }
    }

    protected bool isGhostCar
    {
        get
        {
            return _ownerCar.isGhostCar;
        }
    }

    /// <summary>
    /// True when there is no owner, when a disposed owner is not a car, or when a disposed car has
    /// no renderer or is off screen. A disposed car still on screen keeps its view.
    /// </summary>
    protected virtual  bool ShouldDispose
    {
        get
        {
            if(!_ownerCar)
            {
                return true;
            }
            bool disposed = _ownerCar.IsDisposed;
            if(disposed)
            {
                if(!_ownerCar._isCar)
                {
                    return true;
                }
                if(!_ownerCar.MyRenderer || !_ownerCar.MyRenderer.isVisible)
                {
                    return true;
                }
            }
            return false;    
        }
    }

    /// <summary>
    /// Z comes only from the offset, not the owner. With physics the view lerps by world delta ×
    /// speed, e.g. 0.016 × 10 = 0.16 of the gap per frame; without physics it snaps.
    /// </summary>
    protected virtual void UpdatePosition()
    {
        Vector3 goalPosition = _ownerTransform.transform.position + _offset;
        goalPosition[2] = _offset[2];

        if (_ownerCar != null && !_ownerCar._isCar)
        {
            _offset = new Vector3(0f, 0f, CarView.NON_CAR_OFFSET);
        }

        float speed = _positionSpeedUpdate;
        if (!_ownerCar.IsAlive)
        {
            speed = _positionUpdateDeathSpeed;
        }
        if (CarMotor.usePhysics)
        {
            transform.position = Vector3.Lerp(transform.position, goalPosition, WorldManager.GetInstance.DeltaTime * speed);
        }
        else
        {
            transform.position = goalPosition;
        }

        transform.rotation = _ownerTransform.transform.rotation;
    }
}
