/// <summary>
/// Named difficulty preset given to GlobalSpeedManager.SetupSpeed
/// </summary>
[System.Serializable]
public class DifficultySetup
{
    public string id;
    public float startSpeed;
    public float period;
    public float maxGeneralTimeScale;
}
