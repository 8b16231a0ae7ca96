/*
 * Fades a menu's child renderers in and out by alpha, enabling the object on Activate and
 * disabling it once the fade-out ends. Renderers are cached on first use, inactive ones included,
 * so children added later need FindRenderersAgain.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
	public float speed = 5;
	
	private Renderer[] renderers;
	
	protected bool activating;
	protected float activatingPhase;
	
	protected bool deactivating;
	protected float deactivatingPhase;
	
	
	protected virtual void Start()
	{
		if(renderers == null) renderers = GetComponentsInChildren<Renderer>(true);
	}
	
	
	public virtual void Activate()
	{
		gameObject.SetActive(true);
		
		if(renderers == null) renderers = GetComponentsInChildren<Renderer>(true);
		
		activating = true;
		deactivating = false;
		
		// Starting at -1 holds alpha at 0 until the phase passes 0, so at speed 5 there is 0.2 s
		// of delay before a 0.2 s fade-in.
		activatingPhase = -1.0f;
		
		SetChildrenAlpha(0.0f);
	}
	
	
	public virtual void Deactivate()
	{
		// Repeated calls do not restart a fade-out that is already running.
		if(deactivating == true) return;
		
		if(renderers == null) renderers = GetComponentsInChildren<Renderer>(true);
		
		deactivating = true;
		
		deactivatingPhase = 0.0f;
		
		SetChildrenAlpha(1.0f);
	}
	
	
	protected virtual void Update()
	{
		if(activating == true)
		{
			activatingPhase += Time.deltaTime*speed;
			
			if(activatingPhase >= 1.0f)
			{
				activatingPhase = 1.0f;
				
				activating = false;
			}
			
			SetChildrenAlpha(activatingPhase > 0.0f ? activatingPhase : 0.0f);
		}
		else
		if(deactivating == true)
		{
			deactivatingPhase += Time.deltaTime*speed;
			
			if(deactivatingPhase >= 1.0f)
			{
				deactivatingPhase = 1.0f;
				
				deactivating = false;
				
				gameObject.SetActive(false);
			}
			
			SetChildrenAlpha(1.0f - deactivatingPhase);
		}
	}
	
	
	protected void SetChildrenAlpha(float alp)
	{
		foreach(Renderer renderer in renderers)
		{
			// Skips renderers destroyed since they were cached.
			if(renderer == null) continue;
			
			Color col = renderer.material.color; col.a = alp; renderer.material.color = col;
		}
	}
	
	
	public void FindRenderersAgain()
	{
		renderers = GetComponentsInChildren<Renderer>(true);
	}
}
