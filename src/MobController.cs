using UnityEngine;
using UnityEngine.Networking;

public class MobController : NetworkBehaviour {

    //Nome da especie
    public string mobName;
    [Header("Vida maxima")]
    public float maxHP;

    public bool isOnServer; //vai receber ataques unicamente na versao server

    //acesso na rede a Vida ATual (server --> and --> all clients)
    [SyncVar]
    private float currentHP;
    

    public float getMobHp
    {
        get { return currentHP; }
    }

    public float getMobMaxHp
    {
        get { return maxHP; }
    }

    public string GetMobName
    {
        get { return mobName; }
    }

    // Use this for initialization
    void Awake () {
        // HP starts full, so maxHP has to be set before Awake runs.
        currentHP = maxHP;
	}
	
	// Update is called once per frame
	void Update () {
        if (isServer)
        {
            isOnServer = true;
            // Death is only checked on the server.
            if (currentHP <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }


    //recebe e dano e no server aplica o dano ligado a SyncVar
    public void TakeDamage(float dmgAmount)
    {
        Debug.Log("damage taked: " + dmgAmount);
        // currentHP is a SyncVar, so only a change made on the server reaches the clients.
        currentHP -= dmgAmount;
    }
}
