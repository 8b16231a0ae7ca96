using UnityEngine;

public class MotorcycleDecal : MonoBehaviour {

	private TrailsManager trailsManager;
	private int trailID;

	// Use this for initialization
	void Start () {
		trailsManager = GameObject.Find("TrailsManager").GetComponent<TrailsManager>();
		trailID = trailsManager.CreateTrail(this);
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		trailsManager.AddLine(trailID);
	}
}
