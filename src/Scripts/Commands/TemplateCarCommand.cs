/*
 * Generic base for delayed car commands. A template component clones itself onto the target car
 * and disables that car's controller. After a delay scaled by the global speed, it runs the
 * subclass's PerformCommand.
 */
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
	
	public void Invoke (Car targetCar, float invocationTime)
    {
	    // A disabled component ignores the call and leaves the controller untouched.
	    if (!enabled)
	    {
	        return;
	    }
        _target = targetCar;
        if (_target)
        {
            _target.CarController.SetActivated(false);
            GlobalSpeedManager gm = GlobalSpeedManager.GetInstance;
            // The wait shrinks as the speed modifier grows: timeUnits 2 with SpeedModif 2 waits 1
            // second.
            float unscaledInvocationTime = invocationTime / gm.SpeedModif;
            StartCoroutine(PrepareCommand(unscaledInvocationTime));
        }
	}
    private IEnumerator PrepareCommand(float invocationTime)
    {
        yield return new WaitForSeconds(invocationTime);
        
        
        // The command is skipped if the scene is paused or the player car is dead when the wait
        // ends.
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
        // AddComponent uses the runtime type, so the clone is the concrete subclass and receives
        // this template's fields through CopyFields.
        var command = (TemplateCarCommand<T>) targetCar.gameObject.AddComponent(type);
        command.CopyFields((T) this);

        command.Invoke(targetCar, timeUnits);
    }

    void FixedUpdate()
    {

    }


}
