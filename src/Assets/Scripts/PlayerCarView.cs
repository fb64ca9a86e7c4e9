using System;
using PrireRel;
using PrireRel.Road;
using UnityEngine;

public class PlayerCarView : CarView
{
    private BlinkingSprite[] bs;

    private PlayerCar pc;

    private bool playerCarDisabled;

    private SpriteRenderer[] _mySpriteRenderers;

    private bool yPositionByOwner;

    public override void InitComponents(BaseFlyweightCar owner)
    {
        base.InitComponents(owner);
        this.bs = base.GetComponentsInChildren<BlinkingSprite>(true);
        this.pc = this._ownerTransform.GetComponent<PlayerCar>();
        this.pc.onCarStartImmortal += new Action(this.OnBecomeImmortal);
        this.pc.onCarEndImmortal += new Action(this.OnStoppedImmortal);
        pc._playerCarView = this;
    }

    protected void OnBecomeImmortal()
    {
        for (int i = 0; i < this.bs.Length; i++)
        {
            BlinkingSprite blinkingSprite = this.bs[i];
            blinkingSprite.IsBlinking = true;
        }
    }

    protected void OnStoppedImmortal()
    {
        for (int i = 0; i < this.bs.Length; i++)
        {
            BlinkingSprite blinkingSprite = this.bs[i];
            blinkingSprite.IsBlinking = false;
        }
    }

    protected override void UpdatePosition()
    {
        Vector3 a = this._ownerTransform.transform.position + this._offset;
        float playerXSmoothSpeed = this.pc.playerXSmoothSpeed;
        float num = this._positionSpeedUpdate;
        if (!this._ownerCar.IsAlive)
        {
            playerXSmoothSpeed = this._positionUpdateDeathSpeed;
            num = this._positionUpdateDeathSpeed;
        }
        Vector3 position = base.transform.position;
        position[0] = Mathf.Lerp(position[0], a[0], WorldManager.GetInstance.DeltaTime * playerXSmoothSpeed);
        if (yPositionByOwner)
        {
            float deltaTime = WorldManager.GetInstance.DeltaTime * num;

            deltaTime = Time.deltaTime *30;
            _offset.y += deltaTime;
            position[1] = Mathf.Lerp(position[1], a[1],  deltaTime);

        }
        else
            position[1] = Mathf.Lerp(position[1], a[1], WorldManager.GetInstance.DeltaTime * num);
        position[2] = a[2];
        base.transform.position = position;
        base.transform.rotation = this._ownerTransform.transform.rotation;
    }

    internal void PlayDissappear()
    {
        playerCarDisabled = true;
        GameObject clone = Instantiate(gameObject);
        clone.name += " car view clone";
        Destroy(clone.GetComponent<PlayerCarView>());
        clone.AddComponent<PlayerCarViewClone>();

        _ownerCar.CarCollider.enabled = false;
        for (int i = 0; i < mySpriteRenderes.Length; i++)
        {
            SpriteRenderer s = _mySpriteRenderers[i];
            s.enabled = false;
        }

        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        if (particles.Length > 0)
        {
            foreach (ParticleSystem ps in particles)
            {
                ps.Stop();
            }
        }
    }


    protected SpriteRenderer[] mySpriteRenderes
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

    internal void Destroy()
    {
        Destroy(gameObject);
    }

    internal void OnPlayerCarStartedAppearence()
    {
        yPositionByOwner = true;
    }

    internal void OnPlayerCarEndedAppearence()
    {
        yPositionByOwner = false;
    }
}
