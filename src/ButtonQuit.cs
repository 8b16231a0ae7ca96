/*
 * The first click shows the curtain and loads the Menu scene one second later. onlyOnce stops
 * further clicks from starting more loads, though they still play the click sound.
 */
using UnityEngine;
using System.Collections;

public class ButtonQuit : MonoBehaviour 
{
	public Menu mainCurtain;
	
	bool onlyOnce = false;
	
	IEnumerator QuitCoroutine()
	{
		mainCurtain.Activate();
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("Menu");
	}
	
	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		if (!onlyOnce)
		{	
			onlyOnce = true;
			StartCoroutine(QuitCoroutine());
		}
	}
}
