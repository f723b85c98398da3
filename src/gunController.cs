/*
 * Drives the local player's weapon each frame: holding the right mouse button aims, and holding
 * the left fires through PlayerManager.playerShoot once the cooldown is over. The gun and the
 * camera field of view ease toward the aim or hip positions. The cooldown length comes from the
 * weapon stats that PlayerManager hands back by reference.
 */
using UnityEngine;

public class gunController : MonoBehaviour {

    public float gunMoveSpeed = 2;
    public float camZoomSpeed = 2;

    //inicializados no start atraves de Player Manager ou referencias
    private PlayerManager playerManager;
    private Transform gunTransform;
    private Camera mainCam;

    //variavel que e acessivel a player UI para fazer a linha de mira
    public bool getIsAiming
    {
        get { return isAiming; }
    }
    private bool isAiming;

    [Header("Tranforms dos marcadores")]
    public Transform sideMarker;
    public Transform aimMarker;

    [Header("FieldOfView Minimo")]
    public float minFOV = 30;

    private float resetFOV = 60;

    [Header("Base charge Time")]
    public float baseChargeTime;


    #region WeaponStatus
    private int weaponD, weaponR, weaponS;
    /// <summary>
    /// Call again after the stats change, because chargeTime is computed only here.
    /// </summary>
    public void setWeaponValues()
    {
        playerManager.getWeaponStatus(ref weaponD, ref weaponR, ref weaponS);
        GetGunFR();
    }
    #endregion


    private float chargeTime;
    private float fireReadyIn;

	// Use this for initialization
	void Start () {
        // GetComponentInParent also checks this object itself before its parents.
        mainCam = GetComponentInParent<Camera>();
        gunTransform = GetComponent<Transform>();
        playerManager = gameObject.GetComponentInParent<PlayerManager>();
        setWeaponValues();
        fireReadyIn = 0;
    }
	
	// Update is called once per frame
	void Update () {
        gunCommand();
        Adjusts();
	}

    
    private void gunCommand()
    {

        if (Input.GetMouseButton(1))
        {
            isAiming = true;
        }
        else
        {
            isAiming = false;
        }

        // A cooldown that goes below 0 is reset to 0 only on the next frame, so firing waits one
        // extra frame past chargeTime.
        if (fireReadyIn > 0) fireReadyIn -= Time.deltaTime;
        else fireReadyIn = 0;

        if (Input.GetMouseButton(0) && fireReadyIn == 0)
        {
            FireGun();
        }

    }

    private void FireGun()
    {
        playerManager.playerShoot();
        fireReadyIn = chargeTime;
    }

    private void Adjusts()
    {
        if (!isAiming)
        {
            if (Vector3.Distance(gunTransform.position, sideMarker.position) > .001f)
            {
                // Each frame covers Time.deltaTime * gunMoveSpeed of the remaining gap, so the
                // motion slows as it closes in and snaps into place within 0.001 units.
                gunTransform.position = Vector3.Lerp(gunTransform.position, sideMarker.position, Time.deltaTime * gunMoveSpeed);
            }
            else
            {
                gunTransform.position = sideMarker.position;
            }

            // Out of aim the view eases back to resetFOV, 60 degrees.
            if (mainCam.fieldOfView < resetFOV)
            {
                mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, resetFOV, Time.deltaTime * camZoomSpeed);
            }
            else
            {
                mainCam.fieldOfView = resetFOV;
            }

        }
        else
        {
            if (Vector3.Distance(gunTransform.position, aimMarker.position) > .001f)
            {
                gunTransform.position = Vector3.Lerp(gunTransform.position, aimMarker.position, Time.deltaTime * gunMoveSpeed);
            }
            else
            {
                gunTransform.position = aimMarker.position;
            }

            if (mainCam.fieldOfView > minFOV)
            {
                mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, minFOV, Time.deltaTime * camZoomSpeed);
            }
            else
            {
                mainCam.fieldOfView = minFOV;
            }
        }
    }

    private void GetGunFR()
    {
        // With the stats 1, 1 and 1 that PlayerManager sets, this is baseChargeTime + 2 - 2, just
        // baseChargeTime; each point of S shortens the cooldown by 2 seconds.
        chargeTime = baseChargeTime + (weaponD + weaponR) - (weaponS*2);

    }


}
