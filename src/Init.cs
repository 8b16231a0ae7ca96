/*
 * Waits five seconds after start, activates the curtain, then waits two more seconds before
 * loading the Menu scene.
 */
using UnityEngine;
using System.Collections;

public class Init : MonoBehaviour {
	public MenuCurtain curtain;
	IEnumerator WaitAndLoadMenu()
	{
		yield return new WaitForSeconds(5);
		curtain.Activate();
		yield return new WaitForSeconds(2);
		Application.LoadLevel("Menu");
		
	}
	// Use this for initialization
	void Start () {
		StartCoroutine(WaitAndLoadMenu());
	}
}
