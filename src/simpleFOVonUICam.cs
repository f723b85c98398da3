using UnityEngine;

public class simpleFOVonUICam : MonoBehaviour {
    public Camera mainCam, uiCam;

	// Update is called once per frame
	void Update () {
        // The FOV is copied every frame so the UI camera follows the aim zoom set on the main
        // camera.
        uiCam.fieldOfView = mainCam.fieldOfView;

	}
}
