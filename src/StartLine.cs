/*
 * Counts down a random 3–5 second start delay, switches the display to its start image after
 * greenLightTime, then hides this renderer and starts timing the race.
 */
using UnityEngine;

public class StartLine : MonoBehaviour {

	public static StartLine instance;

	public bool raceStarted;

	private float timeToStart;
	private float timeCounter;

	private MeshRenderer _mr;

	public float raceTime;

	public float greenLightTime = 2f;

	public float GetTimeCounter()
	{	return timeCounter; }

	void Awake()
	{
		instance = this;

		raceStarted = false;	
	}

	// Use this for initialization
	void Start () {
		_mr = GetComponent<MeshRenderer>();

		// The float Range here may give any value from 3 to 5.
		timeToStart = Random.Range(3f, 5f);

		timeCounter = 0;
		raceTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// raceTime only grows after the start, starting from the frame after raceStarted flips.
		if (raceStarted)
			raceTime += Time.deltaTime;
			
		timeCounter += Time.deltaTime;

		if (!raceStarted && timeCounter >= timeToStart)
		{
			raceStarted = true;

			_mr.enabled = false;
		}
		
		// Reapplied every frame between greenLightTime and the start.
		if (!raceStarted && timeCounter > greenLightTime)
			Display.instance.SetMaterial(Display.DisplayImage.Start);
	}

	public void RedrawFinish()
	{
		_mr.enabled = true;
	}
}
