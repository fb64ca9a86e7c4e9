/// <summary>
/// Command that sets the target car's speed class, using the chosen switch-speed class (default
/// `Normal`). `CopyFields` copies both values from a source command.
/// </summary>
public class SwitchSpeedCommand : TemplateCarCommand<SwitchSpeedCommand>
{
    public SpeedClass targetSpeed;
    public SpeedSwitchSpeedClass speedSwitchSpeed = SpeedSwitchSpeedClass.Normal;

    public SwitchSpeedCommand()
    {
    }

    protected override void PerformCommand()
    {
        CarController.SetSpeed(targetSpeed, speedSwitchSpeed);
    }

    protected override void CopyFields(SwitchSpeedCommand source)
    {
        speedSwitchSpeed = source.speedSwitchSpeed;
        targetSpeed = source.targetSpeed;
    }
}
