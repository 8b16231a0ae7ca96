/*
 * Track button that locks itself until enough ads are watched. When clicked, it records its index
 * and starts loading the track.
 */
using UnityEngine;

public class ButtonTrackSelect : MonoBehaviour 
{
	public int index;
	public Menu current;
	public Menu curtain;
	
	public Material lockedMaterial;
	
	Transform _transform;
	
	void OnEnable()
	{
		// _transform stays null until Start, so this re-checks the lock only on enables after the
		// first, picking up any new adsWatched.
		if (_transform != null)
		{
			Start ();
		}
	}
	
	void Start()
	{
		_transform = transform;
		if (GUIGlobals.fullVersion)
		{
			Unlock();
		}
		else
		{
			// Example: for target 50 with 12 ads watched, 38 remain and the button is locked; at 0
			// or below it unlocks.
			int adsToWatch = GUIGlobals.adsWatchTargetForTrack[index] - GUIGlobals.adsWatched;
			if (adsToWatch <= 0)
			{
				Unlock();
			}
			else
			{
				Lock(adsToWatch);
			}
		}
	}

	void Unlock()
	{
		_transform.parent.Find("AdsLeftLabel").gameObject.SetActive(false);
	}
	
	void Lock(int adsToWatch)
	{
		TextMesh txt = _transform.parent.Find("AdsLeftLabel").GetComponent<TextMesh>();
		// Every "%" in the localised text becomes the remaining count.
		txt.text = LanguageManager.GetString("TRM_UNLOCK").Replace("%",adsToWatch.ToString());
		txt.GetComponent<LabelShadow>().UpdateShadow();
		Renderer icon = _transform.parent.Find("Icon").GetComponent<Renderer>();
		icon.sharedMaterial = lockedMaterial; 
		// Changing sharedMaterial's colour hides the icon on every renderer that uses the locked
		// material.
		icon.sharedMaterial.color = new Color(1,1,1,0);
		// With the collider disabled, clicks no longer reach OnMouseUpAsButton.
		GetComponent<Collider>().enabled = false;
	}
	
	void OnMouseUpAsButton()
	{
		if (ClickManager.instance) ClickManager.instance.Play();
		GUIGlobals.track = index;
		current.Deactivate();
		curtain.Activate();
		TrackLoader.instance.LoadTrack();
	}
}
