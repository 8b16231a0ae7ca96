/*
 * On click or Escape, shows the curtain and quits the application half a second later.
 */
using UnityEngine;
using System.Collections;

public class ButtonQuitGame : MonoBehaviour 
{
	public Menu curtain;
	
	void Start () 
	{
	}
	
	IEnumerator QuitCoroutine()
	{
		curtain.Activate();
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}
	
	void OnMouseUpAsButton()
	{
		StartCoroutine(QuitCoroutine());
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnMouseUpAsButton();
		}
	}
}
