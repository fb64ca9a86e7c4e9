// Stand-in for the NativeShare plugin (no share sheet: the shared text is logged).
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text)
    {
        Debug.Log("Share: " + text);
    }
}
