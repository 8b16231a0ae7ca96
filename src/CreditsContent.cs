/*
 * Scrolls a credits text upward at speed units per second and jumps back to its starting height on
 * reaching maxLocalHeight. The text comes from the asset for the current language. Re-enabling
 * resets the scroll and reloads the text.
 */
using UnityEngine;
using System.Collections;

public class CreditsContent : MonoBehaviour 
{
	Transform _transform;
	
	public TextAsset[] creditsFiles;
	
	public float speed = 1.0f;
	public float maxLocalHeight = 2;
	
	Vector3 startingLocalPos;
	
	bool started = false;
	
	IEnumerator Start()
	{
		// OnEnable runs before Start on first activation; this flag makes it skip until _transform
		// and startingLocalPos are set.
		started = true;
		_transform = transform;
		startingLocalPos = _transform.localPosition;
		// creditsFiles needs one entry per language index.
		GetComponent<TextMesh>().text = creditsFiles[LanguageManager.GetCurrentLanguageIndex()].text;
		GetComponent<LabelShadow>().UpdateShadow();
		
		// Renderers might not be loaded yet, so we try again next frame
		if (_transform.parent && _transform.parent.GetComponent<Menu>())
		{
			yield return null;
			if (_transform.parent.GetComponent<Menu>())
			{
				_transform.parent.GetComponent<Menu>().FindRenderersAgain();
			}
		}
	}
	
	void OnEnable()
	{
		if (started)
		{
			// Only y is reset; x and z keep their current values.
			Vector3 pos = _transform.localPosition;
			pos.y = startingLocalPos.y;
			_transform.localPosition = pos;
			GetComponent<TextMesh>().text = creditsFiles[LanguageManager.GetCurrentLanguageIndex()].text;
			GetComponent<LabelShadow>().UpdateShadow();
		}
	}
	
	void Update()
	{
		Vector3 pos = _transform.localPosition;
		pos.y += Time.deltaTime*speed;
		// Example: starting at y = -3 with maxLocalHeight 2 and speed 1, the text wraps every 5
		// seconds.
		if (pos.y >= maxLocalHeight) pos.y = startingLocalPos.y;
		_transform.localPosition = pos;
	}
}
