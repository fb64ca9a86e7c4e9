/*
 * The view for the player's car. On init it gathers its blinking sprites, toggles them on the
 * car's immortality start and end events, and registers itself on the PlayerCar. Each position
 * update eases x and y toward the owner's position plus offset at separate speeds, and switches
 * both to the death speed once the car is dead. During the appearance phase y is driven by frame
 * time while the offset keeps rising. PlayDisappear leaves a clone that flies away, while the real
 * view is hidden and its collider disabled.
 */
using PrireRel;
using PrireRel.Road;
using UnityEngine;

public class PlayerCarView : CarView
{
    private BlinkingSprite[] _blinkingSprites;

    private PlayerCar _playerCar;

    private bool playerCarDisabled;

    private SpriteRenderer[] _mySpriteRenderers;

    private bool yPositionByOwner;

    public override void InitComponents(BaseFlyweightCar owner)
    {
        base.InitComponents(owner);
        // Passing true includes inactive children, so sprites that are hidden at init still blink
        // later.
        this._blinkingSprites = base.GetComponentsInChildren<BlinkingSprite>(true);
        this._playerCar = this._ownerTransform.GetComponent<PlayerCar>();
        this._playerCar.onCarStartImmortal += OnBecomeImmortal;
        this._playerCar.onCarEndImmortal += OnStoppedImmortal;
        // The back-reference lets PlayerCar reach this view directly.
        _playerCar._playerCarView = this;
    }

    protected void OnBecomeImmortal()
    {
        for (int i = 0; i < this._blinkingSprites.Length; i++)
        {
            BlinkingSprite blinkingSprite = this._blinkingSprites[i];
            blinkingSprite.IsBlinking = true;
        }
    }

    protected void OnStoppedImmortal()
    {
        for (int i = 0; i < this._blinkingSprites.Length; i++)
        {
            BlinkingSprite blinkingSprite = this._blinkingSprites[i];
            blinkingSprite.IsBlinking = false;
        }
    }

    /// <summary>
    /// Each axis moves a fraction of the remaining gap equal to DeltaTime times its speed. With
    /// speed 10 and DeltaTime 0.016, 16% of the gap is closed each frame.
    /// </summary>
    protected override void UpdatePosition()
    {
        Vector3 targetPosition = this._ownerTransform.transform.position + this._offset;
        float playerXSmoothSpeed = this._playerCar.playerXSmoothSpeed;
        float ySmoothSpeed = this._positionSpeedUpdate;
        if (!this._ownerCar.IsAlive)
        {
            playerXSmoothSpeed = this._positionUpdateDeathSpeed;
            ySmoothSpeed = this._positionUpdateDeathSpeed;
        }
        Vector3 position = base.transform.position;
        position[0] = Mathf.Lerp(position[0], targetPosition[0], WorldManager.GetInstance.DeltaTime * playerXSmoothSpeed);
        if (yPositionByOwner)
        {
            float deltaTime = WorldManager.GetInstance.DeltaTime * ySmoothSpeed;

            // The factor used here is Time.deltaTime * 30, which is 0.5 at 60 frames per second.
            // It moves y halfway to the target and also raises _offset.y by the same amount, so
            // the target keeps climbing while the appearance lasts.
            deltaTime = Time.deltaTime *30;
            _offset.y += deltaTime;
            position[1] = Mathf.Lerp(position[1], targetPosition[1],  deltaTime);

        }
        else
            position[1] = Mathf.Lerp(position[1], targetPosition[1], WorldManager.GetInstance.DeltaTime * ySmoothSpeed);
        // z and rotation are copied straight from the target without smoothing.
        position[2] = targetPosition[2];
        base.transform.position = position;
        base.transform.rotation = this._ownerTransform.transform.rotation;
    }

    internal void PlayDisappear()
    {
        playerCarDisabled = true;
        // The clone is made before the renderers are turned off, so it keeps the visible sprites.
        // Its PlayerCarView is replaced by PlayerCarViewClone, which moves it away and destroys
        // it.
        GameObject clone = Instantiate(gameObject);
        clone.name += " car view clone";
        Destroy(clone.GetComponent<PlayerCarView>());
        clone.AddComponent<PlayerCarViewClone>();

        _ownerCar.CarCollider.enabled = false;
        // The loop bound reads the MySpriteRenderers property, which fills _mySpriteRenderers on
        // first use. That is why the body can read the field directly.
        for (int i = 0; i < MySpriteRenderers.Length; i++)
        {
            SpriteRenderer s = _mySpriteRenderers[i];
            s.enabled = false;
        }

        // Only particle systems on active objects are found and stopped.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        if (particles.Length > 0)
        {
            foreach (ParticleSystem ps in particles)
            {
                ps.Stop();
            }
        }
    }


    /// <summary>
    /// The renderers are cached on first access, so renderers added later are not included.
    /// </summary>
    protected SpriteRenderer[] MySpriteRenderers
    {
        get
        {
            if (_mySpriteRenderers == null)
            {
                _mySpriteRenderers = GetComponentsInChildren<SpriteRenderer>();
            }
            return _mySpriteRenderers;
        }
    }
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// This destroys the whole view GameObject, not only this component.
    /// </summary>
    internal void Destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// While this flag is set, UpdatePosition drives y with the appearance rule.
    /// </summary>
    internal void OnPlayerCarStartedAppearance()
    {
        yPositionByOwner = true;
    }

    internal void OnPlayerCarEndedAppearance()
    {
        yPositionByOwner = false;
    }
}
