using UnityEngine;

/// <summary>
/// The track's display board; shows one image at a time, by material.
/// </summary>
public class Display : MonoBehaviour {
	public static Display instance;

	public enum DisplayImage { Start, LapsLeft3, LapsLeft2, LapsLeft1, Finish }

	/// <summary>
	/// One material per DisplayImage, in the enum's order.
	/// </summary>
	public Material[] images;

	void Awake() {
		instance = this;
	}

	public void SetMaterial(DisplayImage image) {
		GetComponent<Renderer>().sharedMaterial = images[(int)image];
	}
}
