/*
 * Pause curtain for a race. Activating it raises a flag. The next Update where activating is false
 * suspends sound and switches off the race controller, display, start line and every motorcycle,
 * storing each bike's velocity. Deactivate turns them back on and restores those velocities.
 * Pressing Return starts the main curtain and, after one second, loads the Menu scene, only once.
 */
using UnityEngine;
using System.Collections;
public class MenuCurtainPause : MenuCurtain
{
	private bool firstDeactivation = true;
	public Menu mainCurtain;
	
	private bool onlyOnce = false;
	
	IEnumerator QuitCoroutine()
	{
		mainCurtain.Activate();
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("Menu");
		
	}
	
	protected override void Update()
	{
		base.Update();
		if(Input.GetKeyDown(KeyCode.Return) && !onlyOnce)
		{
			onlyOnce = true;
			
			StartCoroutine(QuitCoroutine());
		}
		if(weNeedToPause && !activating)
		{
			weNeedToPause = false;
			
			AudioManager.instance.SuspendSound();
			
			motos = FindObjectsOfType<Motorcycle>();
			velocities = new Vector3[motos.Length];
			
			RaceControl.instance.gameObject.SetActive(false);
			Display.instance.gameObject.SetActive(false);
			StartLine.instance.gameObject.SetActive(false);
			
			
			int i = 0;
			
			if(motos != null)
			{
				foreach(Motorcycle m in motos)
				{
					if(m)
					{
						velocities[i] = m.GetComponent<Rigidbody2D>().velocity;
						m.gameObject.SetActive(false);
					}
					// The index also moves on for destroyed bikes, so it stays lined up with
					// velocities.
					i++;
				}
			}
		}
	}
	
	bool weNeedToPause = false;
	Motorcycle[] motos; 
	Vector3[] velocities;
	
	public override void Activate ()
	{
		// Ignored while already activating, or when RaceControl reports a finished count of 4.
		if(activating || RaceControl.instance.GetFinishedCount == 4)
			return;
		base.Activate ();
		
		weNeedToPause = true;
	}
	
	public override void Deactivate ()
	{
		weNeedToPause = false;
		
		RaceControl.instance.gameObject.SetActive(true);
		Display.instance.gameObject.SetActive(true);
		StartLine.instance.gameObject.SetActive(true);
		int i = 0;
		
		if(motos != null)
		{
			foreach(Motorcycle m in motos)
			{
				if(m)
				{
					m.gameObject.SetActive(true);
				
					m.GetComponent<Rigidbody2D>().velocity = velocities[i];
				}
				i++;
			}
		}
		
		if(deactivating)
			return;
		
		// The call from MenuCurtain.Start comes first, so sound is resumed only from the second
		// deactivation onward.
		if(!firstDeactivation)
			AudioManager.instance.ResumeSound();
		else
			firstDeactivation = false;
		
		base.Deactivate();
	}
}
