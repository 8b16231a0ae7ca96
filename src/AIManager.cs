/*
 * Stores inspector-set tuning (a reaction curve, target arrays and box widths for three levels)
 * and exposes the last awakened instance statically.
 */
using UnityEngine;

public class AIManager : MonoBehaviour
{
	public static AIManager instance;
	
	public AnimationCurve reactionCurve;
	public Vector2 [] targetsEasy;
	public Vector2 [] targetsMedium;
	public Vector2 [] targetsHard;
	public float boxWidthEasy = 0.1f;
	public float boxWidthMedium = 0.1f;
	public float boxWidthHard = 0.1f;
	
	void Awake()
	{
		instance = this;
	}
}
