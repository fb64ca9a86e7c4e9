/// <summary>
/// Number of lanes of a road class. The value is the lane count itself.
/// </summary>
public enum LaneClass
{
    _2 = 2,
    _4 = 4,
    _6 = 6,
}
