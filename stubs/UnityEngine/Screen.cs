// Stand-in for UnityEngine's Screen (a fixed 1080 x 1920 portrait phone screen; settings are stored only).
namespace UnityEngine
{
    public class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static bool autorotateToPortrait { get; set; } = true;

        public static bool autorotateToPortraitUpsideDown { get; set; } = true;

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }
}
