using UnityEngine;

/// <summary>
/// Holds the game at 4:3 and 800x600 full screen.
/// </summary>
public class AspectRatioSetter : MonoBehaviour {

    public Camera MainCamera;

	// Use this for initialization
	void Start () {
        MainCamera.aspect = 4f / 3f;
        Screen.SetResolution(800, 600, true);

        // Called by name, so renaming Refresh silently stops it; runs every 2 s.
        InvokeRepeating("Refresh", 2.0f, 2.0f);
    }

    // Periodically reapply aspect ratio and resolution to counter rotation changes
    void Refresh()
    {
        MainCamera.aspect = 4f / 3f;
        Screen.SetResolution(800, 600, true);
    }
	
}
