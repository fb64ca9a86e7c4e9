/*
 * On start, limits auto-rotation to the two portrait orientations and turns auto-rotation on.
 */
using UnityEngine;

public class ScreenSettings : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Debug.Log("Set screen orientation");
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        
        Screen.orientation = ScreenOrientation.AutoRotation;
        
		
	}
}
