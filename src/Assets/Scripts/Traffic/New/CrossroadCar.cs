/// <summary>
/// Car crossing the road on a crossroad, moved by CrossroadCarMotor
/// </summary>
public class CrossroadCar : Car
{
}
