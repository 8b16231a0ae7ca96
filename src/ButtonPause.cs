/*
 * Clicks and Escape toggle the pause curtain, and an application pause always shows it. FadeOut
 * fades the button's material alpha and destroys the object when done.
 */
using UnityEngine;

public class ButtonPause : MonoBehaviour {

	public Menu pauseCurtain;
	public static ButtonPause instance;
	
	Renderer _r;
	
	bool fading;
	float fadingPhase;
	public float fadingSpeed = 5;
	
	void Awake()
	{
		_r = renderer;
		// Only the object named "PauseButton" registers as the static instance, so other copies of
		// this component don't replace it.
		if (name == "PauseButton") instance = this;
	}
	
	public void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		if (pauseCurtain.gameObject.activeSelf)
		{
			pauseCurtain.Deactivate();
		}
		else
		{
			pauseCurtain.Activate();
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (pauseCurtain.gameObject.activeSelf)
			{
				pauseCurtain.Deactivate();
			}
			else
			{
				pauseCurtain.Activate();
			}
		}
		
		if (fading)
		{
			fadingPhase += Time.deltaTime * fadingSpeed;
			// At fadingSpeed 5 the fade lasts about 0.2 s before the object is destroyed.
			if (fadingPhase >= 1.0f)
			{
				Destroy(gameObject);
				return;
			}
			SetAlpha(1-fadingPhase);
		}
	}
	
	public void FadeOut()
	{
		// Repeated calls don't restart a fade already running.
		if (!fading)
		{
			fading = true;
			fadingPhase = 0.0f;
		}
	}
	
	void SetAlpha(float alp)
	{
		Color col = _r.material.color;
		col.a = alp;
		_r.material.color = col;
	}
	
	public void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			// Pausing only opens the curtain; resuming leaves it open.
			if (!pauseCurtain.gameObject.activeSelf)
			{
				pauseCurtain.Activate();
			}
		}
	}
}
