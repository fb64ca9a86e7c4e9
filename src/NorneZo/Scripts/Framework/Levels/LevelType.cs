public enum LevelType
{
    Simple,
}
