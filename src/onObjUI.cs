using UnityEngine;

public class onObjUI : MonoBehaviour {
    [SerializeField]
    private RectTransform onMobUI;

    [SerializeField]
    private PlayerManager pManager;

    [SerializeField]
    private Transform playerCam;

    [SerializeField]
    private bool isClientConnected;

	// Use this for initialization
	void Start () {
        onMobUI = GetComponent<RectTransform>();

    }
	
	// Update is called once per frame
	void Update () {


        if (!isClientConnected)
        {

            // This polls every frame until an object named localPlayer exists. After that the
            // camera reference is kept.
            if (GameObject.Find("localPlayer"))
            {
                pManager = GameObject.Find("localPlayer").GetComponent<PlayerManager>();
                isClientConnected = true;
                // The panel scales with distance, which keeps its size on screen about constant.
                // At 10 units away the scale is 1.5.
                playerCam = pManager.GetPlayerUICamera.transform;
            }

        }
        else
        {
            //faz o objeto UI olhar para a camera do player
            onMobUI.LookAt(playerCam);
            //faz a escala ser proporcional a distancia entre os 2 objetos
            onMobUI.localScale = new Vector3(.15f*Vector3.Distance(onMobUI.position,playerCam.position), .15f * Vector3.Distance(onMobUI.position, playerCam.position), 1f);
            //quando estiver multo perto para a coluna vertical ela vai ser desenhada
            if (Vector3.Distance(playerCam.position, this.transform.position) > 20 && this.transform.GetComponentInParent<MeshCollider>().transform.tag == "specie")
            {
                // Only a parent tagged specie hides its panel beyond 20 units. Other panels stay
                // visible at any range.
                GetComponent<Canvas>().enabled = false;
            }
            else
            {
                GetComponent<Canvas>().enabled = true;
            }
        }
		
	}
}
