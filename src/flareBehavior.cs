using UnityEngine;


public class flareBehavior : MonoBehaviour {
	private ParticleSystem system;

	// Use this for initialization
	void Start () {
		system = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// The flare object is destroyed once all its particles have died, so each flare cleans
		// itself up.
		if (!system.IsAlive())
        {
			Destroy(gameObject);
        }
	}
}
