using UnityEngine;
using UnityEngine.Networking;
using TMPro;

public class PlayerManager : NetworkBehaviour {


    //body do player
    private MeshRenderer playerBody;
    //camara principal do utilizador
    private Camera playerCamera;
    //camara que é utilizada para a UI
    public Camera playerUICamera;

    //camara que e utilizada apenas para os outros jogadores se refenciarem
    private Camera spectateCamera;

    //Scripts que vao ser utilizados
    private playerMove playerMoveScript;
    private playerLook playerLookScript;
    private gunController gunControllerScript;

    //indicar se o player e o jogador que esta no client
    private bool localPlayer;

    //Status do player

    private Status playerStats;
    public GameObject visualMarker;
    [SyncVar]
    private float playerHp;

    [SyncVar]
    [SerializeField]
    [Header("ID do jogador")]
    private int playerID;

    [Header("GUI do cliente")]
    public GameObject clientGUI;

    [Header("Saida da bala")]
    public Transform[] gunBarrelsTransform;

    [Header("Prefabs de projecteis")]
    public GameObject[] projectilesPrefabs;

    [Header("Efeito ao disparar")]
    public GameObject[] gunFireEffects;


    //Aceder atraves de qualquer script que este como filho deste objeto aos stats do player
    
    //Awake
    private void Awake()
    {
        //Status do player ao inicio
        playerStats = new Status();
        //35 para a fazer o jogo desiquilibrado
        //20 para fazer o jogo equilibrado
        playerStats.GetSetWeaponD = 1;
        //100 para desiquilibar afavor de user que ganham energia
        //50 para equilibrar
        playerStats.GetSetWeaponR = 1;
        //2 para equilibrar e dar a questao estrategica do player posicionar-se
        playerStats.GetSetWeaponS = 1;
        playerStats.GetSetPlayerHp = 100;

       // The ID comes from the player count seen at Awake.
       playerID = NetworkManager.singleton.numPlayers+1;
        // The synced HP starts from the stats value of 100.
        playerHp = playerStats.GetSetPlayerHp;
    }


    public bool getLocalConfirmation
    {
        get { return localPlayer; }
    }

    public Camera GetPlayerUICamera
    {
        get { return playerUICamera; }
    }

    //Get weapon Status to GunController of player
    public void getWeaponStatus(ref int d, ref int r, ref int s)
    {
        d = playerStats.GetSetWeaponD;
        r = playerStats.GetSetWeaponR;
        s = playerStats.GetSetWeaponS;
    }

    public int getPlayerID
    {
        get { return this.playerID; }
    }

    public float getCurrentHP
    {
        get { return playerHp; }
    }


    /// <summary>
    /// This copies the synced HP into the stats object. It is not called on its own.
    /// </summary>
    public void UpdateHpOnStats()
    {
        playerStats.GetSetPlayerHp = playerHp;
    }

    public Transform GetCurrentGunBarrel()
    {
        // Weapon S is a 1-based barrel index, so it has to lie between 1 and the array length.
        return gunBarrelsTransform[playerStats.GetSetWeaponS - 1];
    }

    //Start
    void Start() {
        //verificar se esta ligado ao player principal no client atraves do network behaviour
        localPlayer = isLocalPlayer;

        
        //ir buscar a componente MeshRenderer do objeto playerBody e vai guarda-lo na localvariable playerBody

        foreach(MeshRenderer meshRenderer in GetComponentsInChildren<MeshRenderer>())
        {
          
            if (meshRenderer.gameObject.name == "playerBody")
            {
                playerBody = meshRenderer;
                break;
            }
        }
        

        //Guardar as componentes necessarias
        playerCamera = GetComponentInChildren<Camera>();
        // The scene needs an object named spectateCamera.
        spectateCamera = GameObject.Find("spectateCamera").GetComponent<Camera>();
        playerMoveScript = GetComponent<playerMove>();
        playerLookScript = GetComponentInChildren<playerLook>();
        gunControllerScript = GetComponentInChildren<gunController>();

        //desativar o playerBody quando e o jogador local


        if (localPlayer)
        {
            // The local player does not see their own body.
            playerBody.enabled = false;
            gameObject.name = "localPlayer";
        }
        else if (!localPlayer)
        {
            playerBody.enabled = true;
        }

        //Ajusta as camaras para ativa ou desativar

        playerCamera.enabled =  localPlayer;
        // Only the local player's cameras render.
        playerUICamera.enabled = localPlayer;

        //Ativar os scripts do jogador quando estiver no Client (nao funciona com CMD)
        playerMoveScript.enabled = localPlayer;
        playerLookScript.enabled = localPlayer;
        // Input scripts run only on the local player's copy.
        gunControllerScript.enabled = localPlayer;
        
        //camara no server
        spectateCamera.enabled = !localPlayer;

        //Aparecer e desaparecer info do cliente
        clientGUI.SetActive(localPlayer);
        // The marker is shown on other players only.
        visualMarker.SetActive(!localPlayer);
	}

    public void TakeDmg(float dmgAmount)
    {
        // playerHp is a SyncVar, so only a change made on the server propagates.
        playerHp -= dmgAmount;
    }


    public void playerShoot()
    {

        CmdBulletSpawn();

    }

    [Command]
    private void CmdBulletSpawn()
    {
        // This runs on the server. It always uses barrel 0 and the first effect and projectile
        // prefabs.
        GameObject gunFire = Instantiate(gunFireEffects[0], gunBarrelsTransform[0].transform.position, gunBarrelsTransform[0].transform.rotation);
        NetworkServer.Spawn(gunFire);
        GameObject fireBullet = Instantiate(projectilesPrefabs[0], gunFire.transform.position, gunFire.transform.rotation);
        // The shooter's ID is set on the server copy before spawning.
        fireBullet.GetComponent<baseProjectileBehavior>().shootByPlayerID = playerID;
        NetworkServer.Spawn(fireBullet);
    }

    


}


//Status do player
class Status
{
    //Modificadores
    private int weaponD, weaponR, weaponS;
    private int gunLevel;
    private float playerHP;

    //Position of player
    private Vector3 playerPos;

    //Getters and Setters
    #region
    public int GetSetWeaponD
    {
        get { return weaponD; }
        set { weaponD = value; }
    }
    public int GetSetWeaponR
    {
        get { return weaponR; }
        set { weaponR = value; }
    }
    public int GetSetWeaponS
    {
        get { return weaponS; }
        set { weaponS = value; }
    }
    public float GetSetPlayerHp
    {
        get { return playerHP; }
        set { playerHP = value; }
    }

    public Vector3 GetSetPlayerPosition
    {
        get { return playerPos; }
        set { playerPos = value; }

    }
    #endregion
    }
