using UnityEngine;
using UnityEngine.Networking;

public class baseProjectileBehavior : NetworkBehaviour {

    //jogador que disparou, posto pelo PlayerManager antes do Spawn
    public int shootByPlayerID;

    [Header("Velocidade")]
    public float speed;
    [Header("Dano")]
    public float damage;
    [Header("Tempo de vida em segundos")]
    public float lifetime;

    private float timeAlive;

    // Update is called once per frame
    void Update () {
        float step = speed * Time.deltaTime;
        RaycastHit hit;

        // Hits are applied on the server only: the HP it changes are SyncVars.
        if (isServer && Physics.Raycast(transform.position, transform.forward, out hit, step) && ApplyHit(hit.transform))
        {
            Destroy(gameObject);
        }

        transform.position += transform.forward * step;

        // A missed shot cleans itself up.
        timeAlive += Time.deltaTime;
        if (timeAlive >= lifetime)
        {
            Destroy(gameObject);
        }
    }

    private bool ApplyHit(Transform target)
    {
        if (target.tag == "Player")
        {
            PlayerManager player = target.GetComponent<PlayerManager>();
            // A player's own shot passes through that player.
            if (player.getPlayerID == shootByPlayerID)
            {
                return false;
            }
            player.TakeDmg(damage);
            return true;
        }
        else if (target.tag == "specie" || target.tag == "giant")
        {
            target.GetComponent<MobController>().TakeDamage(damage);
            return true;
        }
        return false;
    }
}
