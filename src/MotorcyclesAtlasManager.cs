/*
 * Animates four bike sprites by shifting each renderer's main texture offset within an atlas. For
 * each assigned bike and renderer pair, a wheel phase grows with speed and selects one of four
 * columns. A turn value moves down while the bike presses forward and up otherwise. It is limited
 * by speed-based floors, forced straight when turning is not allowed, and selects one of eight
 * rows. Red and white use the left half of the columns; blue and yellow use the right half.
 */
using UnityEngine;

public class MotorcyclesAtlasManager : MonoBehaviour {
	public static MotorcyclesAtlasManager instance;

	public MeshRenderer redMotorcycleRenderer;
	public MeshRenderer blueMotorcycleRenderer;
	public MeshRenderer whiteMotorcycleRenderer;
	public MeshRenderer yellowMotorcycleRenderer;

	public Motorcycle redMotorcycle;
	public Motorcycle blueMotorcycle;
	public Motorcycle whiteMotorcycle;
	public Motorcycle yellowMotorcycle;

	private float redPhase = 0f;
	private float bluePhase = 0f;
	private float whitePhase = 0f;
	private float yellowPhase = 0f;

	public float animationSpeed = 1f;

	/// <summary>
	/// Turn units per second; at 3 a full sweep from 0.999 to 0.001 takes about a third of a
	/// second.
	/// </summary>
	public float AnimationTurnFactor = 3f;

	/// <summary>
	/// Scale speed into how far the turn value may drop: faster bikes may reach deeper turn rows.
	/// </summary>
	public float minSpeedFactor = 0.75f;
	public float minSpeedFactorDotted = 0.75f;

	/// <summary>
	/// Starting at 0.999 selects row 7, the value the code also uses when turning is not allowed.
	/// </summary>
	private float redTurn = 0.999f;
	private float blueTurn = 0.999f;
	private float whiteTurn = 0.999f;
	private float yellowTurn = 0.999f;

	void Awake() {
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Works for negatives too: -0.25 gives 0.75.
	/// </summary>
	private float Frac(float x) {
		return x - Mathf.Floor(x);
	}

	/// <summary>
	/// Example: 2.6 gives fraction 0.6, times 4 is 2.4, so column 2. The result is always 0..3.
	/// </summary>
	private int FracInt4(float x) {
		x = Frac(x) * 4f;
		return (int) x;
	}

	/// <summary>
	/// Example: 0.999 times 8 is 7.992, so row 7. The result is always 0..7.
	/// </summary>
	private int FracInt8(float x) {
		x = Frac(x) * 8f;
		return (int) x;
	}

	// Update is called once per frame
	void Update () {
		if (redMotorcycle != null && redMotorcycleRenderer != null) {
			// One unit of phase cycles through all four columns, so wheels animate faster at
			// higher speed.
			redPhase += redMotorcycle.GetSpeed() * Time.deltaTime * animationSpeed;
			Vector2 offset = Vector2.zero;
			offset.x = 0.125f * FracInt4(redPhase);


			// Turning forward lowers the value, and anything else returns it toward straight.
			if (redMotorcycle.input && redMotorcycle.GetDottedSpeed() > 0f) {
				redTurn -= Time.deltaTime * AnimationTurnFactor;
			}
			else {
				redTurn += Time.deltaTime * AnimationTurnFactor;
			}

			// If the turn value is below both floors, it is raised to the lower floor. Example:
			// speed 0.2 with factors 0.75 gives floors 0.85, so a value of 0.5 becomes 0.85.
			if ( (1f - redTurn > redMotorcycle.GetSpeed() * minSpeedFactor) && (1f - redTurn > redMotorcycle.GetDottedSpeed() * minSpeedFactorDotted)) {
				redTurn = Mathf.Min(1f - redMotorcycle.GetSpeed() * minSpeedFactor, 1f - redMotorcycle.GetDottedSpeed() * minSpeedFactorDotted);
			}
			if (!redMotorcycle.GetAllowTurning()) {
				redTurn = 1f;
			}

			// Without the clamp, a value of 1 would wrap through Frac to row 0 instead of staying
			// at row 7.
			redTurn = Mathf.Clamp(redTurn, 0.001f, 0.999f);

			offset.y = 0.125f * FracInt8(redTurn);
			redMotorcycleRenderer.material.SetTextureOffset("_MainTex", offset);
		}
		// Same steps as red, with columns offset by 0.5 into the right half of the atlas.
		if (blueMotorcycle != null && blueMotorcycleRenderer != null) {
			bluePhase += blueMotorcycle.GetSpeed() * Time.deltaTime * animationSpeed;
			Vector2 offset = Vector2.zero;
			offset.x = 0.5f + 0.125f * FracInt4(bluePhase);

			if (blueMotorcycle.input && blueMotorcycle.GetDottedSpeed() > 0f) {
				blueTurn -= Time.deltaTime * AnimationTurnFactor;
			}
			else {
				blueTurn += Time.deltaTime * AnimationTurnFactor;
			}

			if ( (1f - blueTurn > blueMotorcycle.GetSpeed() * minSpeedFactor) && (1f - blueTurn > blueMotorcycle.GetDottedSpeed() * minSpeedFactorDotted)) {
				blueTurn = Mathf.Min(1f - blueMotorcycle.GetSpeed() * minSpeedFactor, 1f - blueMotorcycle.GetDottedSpeed() * minSpeedFactorDotted);
			}
			if (!blueMotorcycle.GetAllowTurning()) {
				blueTurn = 1f;
			}

			blueTurn = Mathf.Clamp(blueTurn, 0.001f, 0.999f);

			offset.y = 0.125f * FracInt8(blueTurn);
			blueMotorcycleRenderer.material.SetTextureOffset("_MainTex", offset);
		}
		// Same as red, sharing the left half of the columns.
		if (whiteMotorcycle != null && whiteMotorcycleRenderer != null) {
			whitePhase += whiteMotorcycle.GetSpeed() * Time.deltaTime * animationSpeed;
			Vector2 offset = Vector2.zero;
			offset.x = 0.125f * FracInt4(whitePhase);

			if (whiteMotorcycle.input && whiteMotorcycle.GetDottedSpeed() > 0f) {
				whiteTurn -= Time.deltaTime * AnimationTurnFactor;
			}
			else {
				whiteTurn += Time.deltaTime * AnimationTurnFactor;
			}
			if ( (1f - whiteTurn > whiteMotorcycle.GetSpeed() * minSpeedFactor) && (1f - whiteTurn > whiteMotorcycle.GetDottedSpeed() * minSpeedFactorDotted)) {
				whiteTurn = Mathf.Min(1f - whiteMotorcycle.GetSpeed() * minSpeedFactor, 1f - whiteMotorcycle.GetDottedSpeed() * minSpeedFactorDotted);
			}
			if (!whiteMotorcycle.GetAllowTurning()) {
				whiteTurn = 1f;
			}

			whiteTurn = Mathf.Clamp(whiteTurn, 0.001f, 0.999f);

			offset.y = 0.125f * FracInt8(whiteTurn);

			whiteMotorcycleRenderer.material.SetTextureOffset("_MainTex", offset);
		}
		// Same as blue, sharing the right half of the columns.
		if (yellowMotorcycle != null && yellowMotorcycleRenderer != null) {
			yellowPhase += yellowMotorcycle.GetSpeed() * Time.deltaTime * animationSpeed;
			Vector2 offset = Vector2.zero;
			offset.x = 0.5f + 0.125f * FracInt4(yellowPhase);

			if (yellowMotorcycle.input && yellowMotorcycle.GetDottedSpeed() > 0f) {
				yellowTurn -= Time.deltaTime * AnimationTurnFactor;
			}
			else {
				yellowTurn += Time.deltaTime * AnimationTurnFactor;
			}

			if ( (1f - yellowTurn > yellowMotorcycle.GetSpeed() * minSpeedFactor) && (1f - yellowTurn > yellowMotorcycle.GetDottedSpeed() * minSpeedFactorDotted)) {
				yellowTurn = Mathf.Min(1f - yellowMotorcycle.GetSpeed() * minSpeedFactor, 1f - yellowMotorcycle.GetDottedSpeed() * minSpeedFactorDotted);
			}
			if (!yellowMotorcycle.GetAllowTurning()) {
				yellowTurn = 1f;
			}

			yellowTurn = Mathf.Clamp(yellowTurn, 0.001f, 0.999f);

			offset.y = 0.125f * FracInt8(yellowTurn);

			yellowMotorcycleRenderer.material.SetTextureOffset("_MainTex", offset);
		}
	}
}
