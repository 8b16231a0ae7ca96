/*
 * Puts a touch button for the motorcycle at index in a screen corner, and hides it if that
 * motorcycle's input is disabled. Each Update fades a child highlight toward the motorcycle's
 * fromButton flag, then sets that flag from whether any live touch raycasts onto this button.
 */
using UnityEngine;

public class InputButton : MonoBehaviour
{
	public int index;
	
	public float speed = 5;
	
	private MotorcycleInput motorcycleInput;
	
	private Renderer hoverRenderer;
	
	private Collider _collider;
	
	
	void Start()
	{
		Vector3 localPosition = transform.localPosition;
		
		// Index 0 and 3 go left and 0 and 1 go bottom, so index 2 is top right; with scale 1, x is
		// ±6.6.
		localPosition.x = (index == 0 || index == 3 ? -1 : 1) * (7.0f - 0.4f*transform.localScale.x);
		localPosition.y = (index == 0 || index == 1 ? -1 : 1) * (Camera.main.orthographicSize - 0.4f*transform.localScale.y);
		
		transform.localPosition = localPosition;
		
		motorcycleInput = RaceControl.instance.motorcycles[index].GetComponent<MotorcycleInput>();
		
		hoverRenderer = transform.GetChild(0).GetComponent<Renderer>();
		
		if(!motorcycleInput.enabled) gameObject.SetActive(false);
		
		_collider = collider;
	}
	

	void Update()
	{
		Color color = hoverRenderer.material.color;
		
		// The alpha follows last frame's touch result, since fromButton is set below; at speed 5 a
		// full fade takes 0.2 s.
		if(motorcycleInput.fromButton == true) color.a += Time.deltaTime*speed;
		else                                   color.a -= Time.deltaTime*speed;
		
		color.a = Mathf.Clamp(color.a, 0.0f, 1.0f);
		
		hoverRenderer.material.color = color;
		
		bool intersects = false;
		
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			
			if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				RaycastHit hit; Ray ray = Camera.main.ScreenPointToRay(touch.position);
				
				if(Physics.Raycast(ray, out hit) && hit.collider == _collider)
				{
					intersects = true; break;
				}
			}
		}
		
		motorcycleInput.fromButton = intersects;
	}
}
