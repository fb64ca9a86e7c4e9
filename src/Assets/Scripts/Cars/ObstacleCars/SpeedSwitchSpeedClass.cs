/// <summary>
/// How fast CarMotor.SetSpeed blends the car to its new speed class
/// </summary>
public enum SpeedSwitchSpeedClass
{
    Low,
    Normal,
    Fast,
    Immediately,
}
