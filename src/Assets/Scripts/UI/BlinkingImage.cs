/// <summary>
/// A blinking full-screen overlay (poison); the blinking itself is UIGraphicWidget's.
/// </summary>
public class BlinkingImage : UIGraphicWidget
{
}
