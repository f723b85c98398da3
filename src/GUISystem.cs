using UnityEngine;
using TMPro;

public class GUISystem : MonoBehaviour {

    private LineRenderer targetLine;
    private PlayerManager playerManager;
    private Transform gunBarrel;
    private Camera playerUICamera;

    //Components
    public TextMeshProUGUI playerHP;
    public Transform endPositionUILine;
    public GameObject infoTarget;

    public TextMeshProUGUI targetName;
    public TextMeshProUGUI targetCurrentMaxHP;


    // Use this for initialization
    private void OnEnable () {
        // The target line starts hidden and is only shown when the ray hits a valid target.
        targetLine = GetComponentInChildren<LineRenderer>();
        playerManager = GetComponentInParent<PlayerManager>();
        playerUICamera = playerManager.GetPlayerUICamera;
        targetLine.enabled = false;
    }
	
	// Update is called once per frame
	void Update () {

        //update player hp
        playerHP.text = playerManager.getCurrentHP.ToString();

        //activar a linha apenas quando apontar para um target
        targetLine.SetPosition(0, endPositionUILine.position);

        //canon do raycast
        RaycastHit inSight = new RaycastHit();

        

        //linha apenas vai ficar ativa quando ele estiver a encontrar um objeto nas respetivas layer
        targetLine.enabled = false;

        // The ray starts at the barrel picked by weapon S and reaches 100 units.
        if (Physics.Raycast(playerManager.GetCurrentGunBarrel().position, playerManager.GetCurrentGunBarrel().forward, out inSight,100f))
        {

            

            if (inSight.transform.tag == "Player" || inSight.transform.tag == "specie" || inSight.transform.tag =="giant")
            {
                //linha agora esta ativa

                //Se o alvo for um player
                if (inSight.transform.tag == "Player")
                {

                    targetLine.enabled = true;
                    // For a player, the line ends at that player's onObjUI child.
                    targetLine.SetPosition(1, inSight.transform.GetComponentInChildren<onObjUI>().transform.position);
                    targetName.text = "PlayerID" + inSight.transform.GetComponent<PlayerManager>().getPlayerID;
                    // The "/100" is fixed text. It is not read from the target's maximum HP.
                    targetCurrentMaxHP.text = inSight.transform.GetComponent<PlayerManager>().getCurrentHP.ToString() + "/100";

                }//Se o alvo nao for um player 
                else if (inSight.transform.tag == "specie" || inSight.transform.tag == "giant")
                {

                    // A mob is only shown while its canvas is on, so the distance hiding in
                    // onObjUI also hides the target info.
                    if (inSight.transform.GetComponentInChildren<Canvas>().enabled == true)
                    {
                        targetLine.enabled = true;
                        targetLine.SetPosition(1, inSight.transform.GetComponentInChildren<RectTransform>().transform.position);
                        targetName.text = inSight.transform.GetComponent<MobController>().GetMobName;
                        targetCurrentMaxHP.text = inSight.transform.GetComponent<MobController>().getMobHp + "/" + inSight.transform.GetComponent<MobController>().getMobMaxHp;
                    }

                }
                else
                {
                    targetLine.enabled = false;
                }
            }
        }
        else
        {
            targetLine.enabled = false;
        }
		

        //se a linha estiver apontado aparece informaçao do inimigo
        if (targetLine.enabled)
        {
            // The info panel follows the line's state every frame.
            infoTarget.SetActive(true);
        }
        else
        {
            infoTarget.SetActive(false);
        }
	}
}
