using System.Collections;
using UnityEngine;

/// <summary>
/// self reference
/// </summary>
public abstract class TemplateCarCommand<T> : CarCommand where T:TemplateCarCommand<T> {

    protected Car _target;

    protected abstract void PerformCommand();
    protected abstract void CopyFields(T source);

    public float timeUnits;
	
	public void Invoke (Car targetCar, float invokationTime)
    {
	    if (!enabled)
	    {
	        return;
	    }
        _target = targetCar;
        if (_target)
        {
            _target.CarController.SetActivated(false);
            GlobalSpeedManager gm = GlobalSpeedManager.GetInstance;
            float invokationTimeUnmodded = invokationTime / gm.SpeedModif;
            StartCoroutine(PrepareCommand(invokationTimeUnmodded));
        }
	}
    private IEnumerator PrepareCommand(float invokationTime)
    {
        yield return new WaitForSeconds(invokationTime);
        
        
        if (!SceneTimeManager.GetInstance.IsPause && WorldManager.GetInstance.CurrentPlayerCar.IsAlive)
        {
            PerformCommand();
        }
    }

    protected void RestoreController()
    {
        CarController.SetActivated(true);
    }

    protected BaseCarController CarController => _target.CarController;

    public override void OrderCommand(Car targetCar)
    {
        var type = this.GetType();
        var command = (TemplateCarCommand<T>) targetCar.gameObject.AddComponent(type);
        command.CopyFields((T) this);

        command.Invoke(targetCar, timeUnits);
    }

    void FixedUpdate()
    {

    }


}
