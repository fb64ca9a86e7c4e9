/*
 * Obstacle car that carries a horn trigger. `Activate` updates the current lane at once and, one
 * frame later, creates or reuses a child `HornCollider` and initializes it with this car. Disposal
 * also clears any horn effect still showing.
 */
using UnityEngine;
using PrireRel;

public class ObstacleCar : Car
{
    public HornCollider _hornCollider;

    public override void Activate()
    {
        base.Activate();
        // Deferred, so `HornCollider.Init` reads the view and motor after activation has finished.
        Invoke("PrepareHorn", 0);
        GetComponent<BaseCarController>().UpdateCurrentLane();
    }

    private void PrepareHorn()
    {
        if (!_hornCollider)
        {
            GameObject horn = new GameObject("horn collider "+name);
            horn.transform.parent = transform;
            horn.transform.localPosition = Vector2.zero;
            _hornCollider = horn.AddComponent<HornCollider>();
            // `Init` below sets the horn's internal owner, which the honk coroutine reads.
            _hornCollider.owner = this;
        }
        _hornCollider.Init(this);
    }

    public override void OnDispose()
    {
        base.OnDispose();
        if(_hornCollider)
        {
            _hornCollider.OnDispose();
        }
    }

    protected override void AffectLivesOnCollision(Collision2D coll)
    {
        base.AffectLivesOnCollision(coll);
    }
}
