/*
 * Turns the view from mouse axes each frame: vertical input pitches this object, clamped between
 * minXAxisAngle and maxXAxisAngle, and horizontal input yaws playerBody.
 */
using UnityEngine;

public class playerLook : MonoBehaviour {

    public string mouseXInputName, mouseYInputName;
    public float mouseSensitivity;
    public float minXAxisAngle;
    public float maxXAxisAngle;
    private float xAxisClamp;

    //corpo do personagem
    public Transform playerBody;

    private void Awake()
    {
        // Locks and hides the cursor as soon as the component wakes.
        LockCursor();
        xAxisClamp = 0;
        
    }

    // Update is called once per frame
    void Update () {
        cameraRotation();
	}

    void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void cameraRotation()
    {

        float mouseX = Input.GetAxis(mouseXInputName) * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis(mouseYInputName) * mouseSensitivity * Time.deltaTime;

        xAxisClamp += mouseY;

        // Past a limit, that frame's vertical turn goes only as far as the limit.
        if(xAxisClamp > maxXAxisAngle)
        {

            // With max 90, a running total of 88 and mouseY 5, the total reaches 93, so mouseY
            // shrinks to 2 and the total is held at 90.
            mouseY -= xAxisClamp - maxXAxisAngle;
            xAxisClamp = maxXAxisAngle;

        }
        else if(xAxisClamp < minXAxisAngle)
        {

            mouseY -= xAxisClamp - minXAxisAngle;
            xAxisClamp = minXAxisAngle;
        }

        
        transform.Rotate(Vector3.left * mouseY);
        playerBody.Rotate(Vector3.up * mouseX);

    }
}
