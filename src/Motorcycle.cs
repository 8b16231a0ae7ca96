/*
 * Simulates one racing bike on a 2D rigidbody from a single boolean input. Each frame after the
 * start, input turns into torque and thrust shaped by animation curves, plus a sideways tire
 * force, dirt particles and engine audio. Input before the race begins counts as a false start and
 * fades the bike out. Named checkpoint triggers advance a per-bike counter in strict order, count
 * laps, update the shared display and report the finish on lap 4. The static fields
 * checkPoint3Reached and globalLaps are shared by every bike and reset in each Start.
 */
using UnityEngine;

public class Motorcycle : MonoBehaviour {
	/// <summary>
	/// Written by controller components each frame. True selects the turning torque branch once
	/// turning is allowed. Update forces it false while fading, and also once started whenever
	/// speed drops below 0.2.
	/// </summary>
	public bool input = false;

	/// <summary>
	/// Shared by all bikes: the first bike through CheckPoint3 sets it, so unstarted bikes are
	/// purged only once per race.
	/// </summary>
	private static bool checkPoint3Reached = false;

	private Rigidbody2D _rigidbody2d;
	private Transform _transform;

	public AnimationCurve angleTorqueCurve;
	public AnimationCurve velocityTorqueCurve;
	public AnimationCurve angleTiresForseCurve;
	public AnimationCurve angleRevTorqueCurve;
	public AnimationCurve velocityRevTorqueCurve;
	public AnimationCurve velocityForceCurve;

	public float throttleFactor = 1f;
	public float torqueFactor = 0.1f;
	public float throttleTurningFactor = 0.5f;
	public float tiresFactor = 1f;
	public float revTorqueFactor = 0.01f;

	private ParticleSystem _ps;
	private bool started = false;

	/// <summary>
	/// Stays false until CheckPoint1 or CheckPoint2 is entered. Until then input only ever selects
	/// the reverse-torque branch.
	/// </summary>
	private bool allowTurning = false;

	/// <summary>
	/// Seconds spent below 0.2 speed. Past 1 second it starts a 0.75 second stuck repair that
	/// reverses thrust.
	/// </summary>
	private float stuckCounter = 0f;

	private bool stuckRepair = false;

	private float stuckRepairCounter = 0f;

	private MeshRenderer _mr;

	private AudioSource _crashAudioSource;
	private AudioSource _crashBandAudioSource;

	/// <summary>
	/// Progress 0..5 through the checkpoints, reset to 0 each time a lap completes.
	/// </summary>
	private int checkPoint = 0;
	private int lap = 0;

	/// <summary>
	/// Highest lap any bike has completed; the display only changes when a bike exceeds it.
	/// </summary>
	private static int globalLaps = 0;

	[HideInInspector]
	public Motorcycle crashWith = null;

	/// <summary>
	/// Measured in Time.realtimeSinceStartup, so it is compared against that clock, not game time.
	/// </summary>
	public float crashWithTime = 0f;

	/// <summary>
	/// Chooses the spin direction applied during stuck repair.
	/// </summary>
	public bool innerBandCollided = false;

	private float _speed = 0f;
	private float _turnPhase = 0;

	private bool fading = false;
	/// <summary>
	/// Runs from 0 to 1 at fadingSpeed per second; at 5 a fade lasts 0.2 seconds.
	/// </summary>
	private float fadingPhase = 0;

	public float fadingSpeed = 5f;

	public bool GetAllowTurning() {
		return allowTurning;
	}

	// Use this for initialization
	void Start () {
		// Resetting the shared statics here relies on every bike's Start running before any
		// checkpoint is hit.
		checkPoint3Reached = false;
		globalLaps = 0;
		_rigidbody2d = GetComponent<Rigidbody2D>();
		_transform = GetComponent<Transform>();
		_ps = _transform.Find("Dirt").GetComponent<ParticleSystem>();
		started = false;
		allowTurning = false;
		checkPoint = 0;
		lap = 0;
		stuckCounter = 0f;
		stuckRepair = false;
		stuckRepairCounter = 0f;

		_mr = _transform.FindChild("Pawn").GetComponent<MeshRenderer>();

		_crashAudioSource = _transform.FindChild("AudioSourceCrash").GetComponent<AudioSource>();
		_crashBandAudioSource = _transform.FindChild("AudioSourceCrashBand").GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if (started) {
			if (_rigidbody2d.velocity.magnitude < 0.2f) {
				input = false;
			}
		}

		// Fading disables control and lowers alpha; at phase 1 the object is destroyed and nothing
		// else runs.
		if (fading) {
			input = false;
			fadingPhase += Time.deltaTime * fadingSpeed;
			if (fadingPhase >= 1f) {
				Destroy(gameObject);
				return;
			}
			SetAlpha(1f - fadingPhase);
		
		}

		// Before starting, no physics is applied. Input while StartLine reports no race yet is a
		// false start: the bike fades out and RaceControl.Tape is called.
		if (!started) {
			_ps.emissionRate = 0f;
			if (input) {
				if (StartLine.instance.raceStarted) {
					started = true;
					AudioManager.instance.MotorcycleStart(GetMotorcycleIndex());
				} 
				else {
					FadeOut();
					RaceControl.instance.Tape( GetMotorcycleIndex());
					return;
				}
			}
			else {
				return;
			}
		}

		// Drops to throttleTurningFactor while turning with forward motion, so thrust eases in
		// corners.
		float forceFactor = 1f;
		// Sign is flipped because the bike's forward is -up; dots on normalized velocity stay in
		// -1..1, while sideSpeed and speedTurningFactor scale with speed.
		float forwardFriction = -Vector2.Dot(_transform.up, _rigidbody2d.velocity.normalized);
		float sideSpeed = -Vector2.Dot(_transform.right, _rigidbody2d.velocity);
		float sideFriction = -Vector2.Dot(_transform.right, _rigidbody2d.velocity.normalized);
		// Signed forward speed, the same value GetDottedSpeed returns; positive means moving along
		// -up.
		float speedTurningFactor = -Vector2.Dot(_transform.up, _rigidbody2d.velocity);

		_speed = _rigidbody2d.velocity.magnitude;
		_turnPhase = sideFriction;

		if (input && allowTurning) {
			if (speedTurningFactor > 0.0f) {
				forceFactor = throttleTurningFactor;
			}
			_rigidbody2d.AddTorque( (torqueFactor * angleTorqueCurve.Evaluate(forwardFriction)) * velocityTorqueCurve.Evaluate(speedTurningFactor));
		} 
		else {
			_rigidbody2d.AddTorque(-(revTorqueFactor * angleRevTorqueCurve.Evaluate(forwardFriction)) * velocityRevTorqueCurve.Evaluate(speedTurningFactor));
		}

		// Example: speed stays under 0.2 for about 1.02 seconds, so stuckRepair starts with 0.75
		// seconds. The counter is held at 0 during repair, then both counters reset.
		if (_rigidbody2d.velocity.magnitude < 0.2f && !stuckRepair) {
			stuckCounter += Time.deltaTime;
		} 
		else {
			stuckCounter = 0f;
		}

		if (stuckRepair) {
			stuckRepairCounter -=  Time.deltaTime;
			if (stuckRepairCounter < 0f) {
				stuckRepairCounter = 0f;
				stuckCounter = 0f;
				stuckRepair = false;
			}
		}

		if (stuckCounter > 1 && !stuckRepair) {
				stuckRepair = true;
				stuckRepairCounter = 0.75f;
		}


		// Thrust acts along -up, and its sign flips during stuck repair so the bike backs out.
		_rigidbody2d.AddForce(-forceFactor * throttleFactor * velocityForceCurve.Evaluate(speedTurningFactor) * _transform.up * (stuckRepair ? -1f : 1f));
		if (stuckRepair) {
			// Spins one way after hitting a collider named with Inner, and the other way
			// otherwise.
			_rigidbody2d.AddTorque(innerBandCollided ? -0.3f : 0.2f);
		}
		_rigidbody2d.AddForce(tiresFactor * angleTiresForseCurve.Evaluate(sideFriction) * transform.right);

		// Dirt is emitted only when forward speed exceeds 0.10, at a rate that grows with sideways
		// speed.
		_ps.emissionRate = speedTurningFactor > 0.10f ? (sideSpeed + GUIGlobals.particleMinimumFactor) * GUIGlobals.particleTurnFactor : 0f;

		// Example: sideSpeed 2 and forward speed 3 give 0.1*2*3 = 0.6. Clamp01 caps the volume at
		// 1.
		AudioManager.instance.SetDirtVolume(GetMotorcycleIndex(), Mathf.Clamp01(0.1f * sideSpeed * speedTurningFactor) );
		AudioManager.instance.SetLoopPitchFromVelocity(GetMotorcycleIndex(), speedTurningFactor );
	}

	/// <summary>
	/// Each checkpoint advances the counter only when the previous one was reached, so skipped or
	/// repeated triggers do nothing. CheckPoint1 and CheckPoint2 enable turning regardless of
	/// order.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if (other.name == "CheckPoint1") {
			if (checkPoint == 0) {
				checkPoint++;
			}
			allowTurning = true;
		}
		else if (other.name == "CheckPoint2") {
			if (checkPoint == 1) {
				checkPoint++;
			}
			allowTurning = true;
		}
		else if (other.name == "CheckPoint3") {
			if (checkPoint == 2) {
				checkPoint++;
			}
			// Runs once per race for whichever bike arrives first; every bike that has not started
			// is faded out and disqualified.
			if (!checkPoint3Reached) {
				checkPoint3Reached = true;
				Motorcycle[] motorcycles = FindObjectsOfType(typeof(Motorcycle)) as Motorcycle[];
				foreach( Motorcycle motorcycle in motorcycles ) {
					motorcycle.DeleteIfNotStarted();
				}

				StartLine.instance.RedrawFinish();
			}
		}
		else if (other.name == "CheckPoint4") {
			if (checkPoint == 3) {
				checkPoint++;
			}
		}
		else if (other.name == "CheckPoint5") {
			if (checkPoint == 4) {
				checkPoint++;
			}
		}
		else if (other.name == "CheckPoint6") {
			if (checkPoint == 5) {
				checkPoint = 0;
				lap++;
				// Only the leading lap updates the display: lap 1 shows LapsLeft3, lap 2
				// LapsLeft2, lap 3 LapsLeft1, lap 4 Finish.
				if (lap > globalLaps) {
					globalLaps = lap;
					if (lap == 1) {
						Display.instance.SetMaterial(Display.DisplayImage.LapsLeft3);
					}
					else if (lap == 2) {
						Display.instance.SetMaterial(Display.DisplayImage.LapsLeft2);
					}
					else if (lap == 3) {
						Display.instance.SetMaterial(Display.DisplayImage.LapsLeft1);
					}
					else if (lap == 4) {
						Display.instance.SetMaterial(Display.DisplayImage.Finish);
					}
				}
				// Each bike finishes on its own fourth lap, whether or not it leads.
				if (lap == 4) {
					RaceControl.instance.CompleteRace(GetMotorcycleIndex(), StartLine.instance.raceTime);
					FadeOut();
				}
			}
		}
	}

	bool IsCrashPlaying() {
		return _crashAudioSource.isPlaying;
	}

	bool IsCrashBandPlaying() {
		return _crashBandAudioSource.isPlaying;
	}
	
	/// <summary>
	/// Both bikes get this callback for one impact. The second bike returns early if the other
	/// recorded it within 0.2 seconds, so one impact plays one sound. Volume scales with impact
	/// speed: relative speed 5 against a maximum of 10 gives half of soundVolume.
	/// </summary>
	void OnCollisionEnter2D (Collision2D coll) {
		bool motorcycle = coll.collider.name.Contains("Motorcycle");
		if (motorcycle) {
			Motorcycle otherMotorcycle = coll.gameObject.GetComponent<Motorcycle>();
			if (otherMotorcycle.crashWith == this && Time.realtimeSinceStartup - otherMotorcycle.crashWithTime < 0.2f) {
				return;
			}
			crashWith = otherMotorcycle;
			crashWithTime = Time.realtimeSinceStartup;
			if (_crashAudioSource.isPlaying) {
				return;
			}
			_crashAudioSource.volume = GUIGlobals.soundVolume * Mathf.Clamp01( coll.relativeVelocity.magnitude / AudioManager.instance.maxCrashMotorcycleVolumeAtVelocity);
			_crashAudioSource.clip = AudioManager.instance.GetRandomMotorcycleCrashClip();
			_crashAudioSource.Play();
		}
		else {
			// Any collider whose name lacks Motorcycle is treated as a track band; this collision
			// also clears crashWith.
			innerBandCollided = coll.collider.name.Contains("Inner");
			crashWith = null;
			if (_crashBandAudioSource.isPlaying) {
				return;
			}
			_crashBandAudioSource.volume = GUIGlobals.soundVolume * Mathf.Clamp01( coll.relativeVelocity.magnitude / AudioManager.instance.maxCrashBandVolumeAtVelocity);
			_crashBandAudioSource.clip = AudioManager.instance.GetRandomBandCrashClip();
			_crashBandAudioSource.Play();
		}
	}

	/// <summary>
	/// Maps by object name: Motorcycle1 to 0, Motorcycle2 to 1, Motorcycle3 to 2, and any other
	/// name to 3.
	/// </summary>
	private int GetMotorcycleIndex() {
		int motorcycleIndex = 3;
		if (name == "Motorcycle1") {
			motorcycleIndex = 0;
		}
		else if (name == "Motorcycle2") {
			motorcycleIndex = 1;
		}
		else if (name == "Motorcycle3") {
			motorcycleIndex = 2;
		}

		return motorcycleIndex;
	}

	public void DeleteIfNotStarted() {
		if (!started) {
			FadeOut();
			RaceControl.instance.Disqualify( GetMotorcycleIndex());
		}
	}

	public void Delete() {
		FadeOut();
		RaceControl.instance.Disqualify( GetMotorcycleIndex());
	}

	public float GetSpeed() {
		return _speed;
	}

	/// <summary>
	/// Computed from the current velocity, unlike GetSpeed, which returns the value cached in the
	/// last active Update.
	/// </summary>
	public float GetDottedSpeed() {
		return -Vector2.Dot(_transform.up, _rigidbody2d.velocity);
	}

	public float GetTurnPhase() {
		return _turnPhase;
	}

	/// <summary>
	/// The fading guard makes repeated calls harmless, so AudioManager is notified only once.
	/// </summary>
	private void FadeOut() {
		if (!fading) {
			fading = true;
			fadingPhase = 0f;
			AudioManager.instance.MotorcycleFadeOut( GetMotorcycleIndex());
		}
	}

	private void SetAlpha( float alp) {
		Color color = _mr.material.color;
		color.a = alp;
		_mr.material.color = color;
	}
}
