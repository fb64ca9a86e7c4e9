// Stand-in for UnityEngine's Application (a phone build, not the editor; URLs and quitting are only logged).
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        static string _dataPath;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        // A folder under the temp directory; the game creates folders inside it.
        public static string dataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    _dataPath = Path.Combine(Path.GetTempPath(), "headless-racer", "Data");
                    Directory.CreateDirectory(_dataPath);
                }
                return _dataPath;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            Debug.Log("Quit");
        }
    }
}
