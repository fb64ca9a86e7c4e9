using UnityEngine;

/// <summary>
/// Palette that ColorSchemeManager blends in as the score grows
/// </summary>
[System.Serializable]
public class ColorScheme
{
    /// <summary>
    /// Serializable so each scheme's two colors can be set per entry in the Inspector.
    /// </summary>
    public Color RoadLaneColor;
    public Color GlowColor;
}
