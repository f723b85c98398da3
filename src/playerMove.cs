/*
 * Moves the player's CharacterController from input axes each frame, with sprint and aim speed
 * multipliers. A jump runs as a coroutine that rises along an animation curve. The aim state is
 * read from the child gunController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class playerMove : MonoBehaviour {

    public string horizontalInputName, verticalInputName;
    public float moveSpeed;
    public float speedMulti = 1.5f;
    private float speedMultiplier;
    private CharacterController charController;

    //jump
    private bool isJumping;
    public AnimationCurve jumpFallOff;
    public float jumpMultiplier;

    //jump key
    public KeyCode jumpKey;

    #region comuicaçao com gun
    private gunController gunController;
    #endregion

    private void Awake()
    {
        charController = GetComponent<CharacterController>();
        gunController = GetComponentInChildren<gunController>();
    }

    // Update is called once per frame
    void Update () {
        playerMovement();
        
    }

    void playerMovement()
    {
        // Aiming wins over sprint: while aiming the speed multiplier is 0.75 even with LeftShift
        // held.
        if (Input.GetKey(KeyCode.LeftShift) && gunController.getIsAiming == false)
        {
            speedMultiplier = speedMulti;
        }
        else if(gunController.getIsAiming == true)
        {
            speedMultiplier = .75f;
        }
        else
        {
            speedMultiplier = 1;
        }

        float verticalSpeed = Input.GetAxis(verticalInputName) * moveSpeed * speedMultiplier;
        float horizontalSpeed = Input.GetAxis(horizontalInputName) * moveSpeed * speedMultiplier;

        Vector3 movementVertical = transform.forward * verticalSpeed;
        Vector3 movementHorizontal = transform.right * horizontalSpeed;

        // SimpleMove takes a speed per second, ignores the vertical part and adds gravity, which
        // is what pulls the player down during and after a jump.
        charController.SimpleMove(movementVertical + movementHorizontal);
        JumpInput();

    }

    void JumpInput()
    {

        // isJumping stops a second coroutine from starting until the current jump ends.
        if (Input.GetKeyDown(jumpKey) && !isJumping)
        {
            isJumping = true;
            StartCoroutine(JumpEvent());
            //envia uma ordem para iniciar uma coroutina
        }

    }

    private IEnumerator JumpEvent()
    {

        charController.slopeLimit = 90;
        float timeInAir = 0;

        // A do-while, so at least one upward move happens before isGrounded is checked, since the
        // jump starts on the ground.
        do
        {

            float jumpForce = jumpFallOff.Evaluate(timeInAir);
            charController.Move(Vector3.up * jumpForce * jumpMultiplier * Time.deltaTime);
            timeInAir += Time.deltaTime;
            yield return null;
        } while (!charController.isGrounded && (charController.collisionFlags & CollisionFlags.Above) == 0);

        // The loop ends on landing or when the top of the controller hits something, detected by
        // the Above bit of collisionFlags.
        charController.slopeLimit = 45f;
        isJumping = false;

        /*
        CharacterController controller return collision flags
        bitmask that yields the collision direction

        What's a bitmask
        01001 =  9
        01000 =  8
        01010 = 10
        00010 =  2
        00001 =  1
        00100 =  4

        */

    }

}
