/*
 * Steers a Motorcycle by toggling its input flag toward a loop of waypoints. Start copies the
 * waypoint list for the current difficulty from AIManager and jitters each point. It also rolls a
 * start delay and a rare false start. Update waits for the race, then each frame skips ahead to a
 * waypoint that is far enough away and lies roughly along -up, the bike's forward. It presses
 * input when that waypoint is to the right.
 */
using UnityEngine;

public class MotorcycleAI : MonoBehaviour {
	private Transform _transform;
	private Rigidbody2D _rb;

	private Motorcycle moto;

	private bool started = false;

	/// <summary>
	/// Random.Range with ints excludes 50, so this is a 1 in 50 chance.
	/// </summary>
	private bool falstart = false;

	private float falstartTime = 0f;

	private float startTime = 0f;

	private float timeCounter = 0f;

	/// <summary>
	/// Index of the current waypoint; it starts at 1 and wraps to 0 past the end.
	/// </summary>
	private int stage;
	private Vector2[] targets;

	// Use this for initialization
	void Start () {
		_transform = GetComponent<Transform>();
		_rb = GetComponent<Rigidbody2D>();
		moto = GetComponent<Motorcycle>();
		started = false;

		timeCounter = 0f;
		// Delay of 0 to 0.5 seconds after the race starts before the first press.
		startTime = Random.Range(0f, 0.5f);

		falstart = Random.Range(0, 50) == 0;
		falstartTime = Random.Range(3f, 5f);

		stage = 1;

		// Difficulty 0 is easy, 1 is medium, and any other value is hard.
		if (GUIGlobals.difficulty == 0) {
			targets = new Vector2[AIManager.instance.targetsEasy.Length];
		}
		else if (GUIGlobals.difficulty == 1) {
			targets = new Vector2[AIManager.instance.targetsMedium.Length];
		}
		else {
			targets = new Vector2[AIManager.instance.targetsHard.Length];
		}

		for (int i = 0; i < targets.Length; i++) {
			if (GUIGlobals.difficulty == 0) {
				targets[i] = AIManager.instance.targetsEasy[i];
				// Shifts each axis by up to half the box width: a width of 2 moves a point by up
				// to ±1.
				targets[i].x = targets[i].x + Random.Range(-0.5f * AIManager.instance.boxWidthEasy, 0.5f * AIManager.instance.boxWidthEasy);
				targets[i].y = targets[i].y + Random.Range(-0.5f * AIManager.instance.boxWidthEasy, 0.5f * AIManager.instance.boxWidthEasy);
			}
			else if (GUIGlobals.difficulty == 1) {
				targets[i] = AIManager.instance.targetsMedium[i];
				targets[i].x = targets[i].x + Random.Range(-0.5f * AIManager.instance.boxWidthMedium, 0.5f * AIManager.instance.boxWidthMedium);
				targets[i].y = targets[i].y + Random.Range(-0.5f * AIManager.instance.boxWidthMedium, 0.5f * AIManager.instance.boxWidthMedium);
			}
			else {
				targets[i] = AIManager.instance.targetsHard[i];
				targets[i].x = targets[i].x + Random.Range(-0.5f * AIManager.instance.boxWidthHard, 0.5f * AIManager.instance.boxWidthHard);
				targets[i].y = targets[i].y + Random.Range(-0.5f * AIManager.instance.boxWidthHard, 0.5f * AIManager.instance.boxWidthHard);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Only a false starter acts before the race. It holds input on once the start timer passes
		// falstartTime, and Motorcycle then fades it out.
		if (!StartLine.instance.raceStarted) {
			if (falstart) {
				if (StartLine.instance.GetTimeCounter() > falstartTime) {
					moto.input = true;
					started = true;
				}
			}
			return;
		}

		// The press that starts the bike lasts one frame; Motorcycle latches started on it.
		if (!started) {
			timeCounter += Time.deltaTime;
			if (timeCounter > startTime) {
				moto.input = true;
				started = true;
				return;
			}
		}

		moto.input = false;
		float forward = Vector2.Dot( (targets[stage] - (Vector2)_transform.position).normalized, _transform.up);
		float right = Vector2.Dot( (targets[stage] - (Vector2)_transform.position).normalized, _transform.right);
		int counter = 0;
		// Skips waypoints that are closer than the speed-based reaction distance, or not within
		// about 41 degrees of -up (dot above -0.75). After targets.Length+1 skips with no match,
		// it holds input on and stops for this frame.
		while(Vector2.Distance(_transform.position, targets[stage]) < AIManager.instance.reactionCurve.Evaluate(_rb.velocity.magnitude) || forward > -0.75f) {
			stage++;
			if ( stage == targets.Length) {
				stage = 0;
			}
			forward = Vector2.Dot( (targets[stage] - (Vector2)_transform.position).normalized, _transform.up);
			right = Vector2.Dot( (targets[stage] - (Vector2)_transform.position).normalized, _transform.right);
			counter++;
			if (counter == targets.Length + 1) {
				moto.input = true;
				return;
			}
		}
	
		moto.input = right > 0.1f;

		// Below speed 2 the bike never turns.
		if (_rb.velocity.magnitude < 2f) {
			moto.input = false;
		}
	}
}
