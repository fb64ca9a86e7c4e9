/// <summary>
/// Kinds of level; Simple is the only value defined.
/// </summary>
public enum LevelType
{
    Simple,
}
