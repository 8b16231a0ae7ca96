using UnityEngine;

public class MotorcycleInput : MonoBehaviour {

	public string stringAxis;

	private Motorcycle moto;

	public bool fromButton = false;

	// Use this for initialization
	void Start () {
		moto = GetComponent<Motorcycle>();
	}
	
	// Update is called once per frame
	void Update () {
		// Any positive axis value or the on-screen button counts as throttle; there is no analog
		// amount.
		moto.input = (Input.GetAxis(stringAxis) > 0.0f) || fromButton;
	}
}
