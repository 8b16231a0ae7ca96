/*
 * A horizontal slider. Its value, from 0 to 1, sets the knob's local x between
 * -knobMaxLocalMovement and +knobMaxLocalMovement and scrolls a texture offset for the colour
 * fill. Dragging moves the value towards the pointer at speed per second. On release, sliders with
 * more than one fixed value snap, and Update animates the value towards the nearest step.
 * Subclasses read the starting value from PlayerPrefs before base Start runs. After release they
 * save the value and apply it to difficulty, game speed or volume.
 */
using UnityEngine;
public class ScrollBar : MonoBehaviour {
    public Transform knob;
    public Transform colorPivot;
    public MeshRenderer colorRenderer;
    public float knobMaxLocalMovement = 1.3f;
    public float colorOffsetMin = -0.75f; // increasing offset can make the texture go rightwards, so it's reversed
	public float colorOffsetMax = -0.25f;
    public float value = 0.5f;
    public float speed = 5f;
    /// <summary>
    /// Number of snap positions; 0 or 1 leaves the slider continuous.
    /// </summary>
    public int fixedValues;
    public int fixedValue;
	bool goBackToFixedValueActive;
	float goBackToFixedValueTo;
    protected virtual void Start() {
        UpdateKnobPosition();
        UpdateColor();
        if(fixedValues>1)
            UpdateFixedValue();
    }
    
    protected virtual void OnMouseDown() {
    }
    protected virtual void OnMouseDrag() {
		// Drags are ignored while the knob is still animating towards a step.
		if(goBackToFixedValueActive)
			return;
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 knobPos = knob.position;
        knobPos.x = pos.x;
        knob.position = knobPos;
        Vector3 knobLocalPos = knob.localPosition;
        knobLocalPos.x = Mathf.Clamp(knobLocalPos.x, -knobMaxLocalMovement, knobMaxLocalMovement);
        knob.localPosition = knobLocalPos;
        // Maps the clamped knob x to 0..1; with the default 1.3, x = 0.65 gives 1.95 / 2.6 = 0.75.
        float pointerValue = (knobLocalPos.x + knobMaxLocalMovement) / (2f * knobMaxLocalMovement);
        if(value<pointerValue) {
            // The value eases towards the pointer and is clamped there, so it never overshoots.
            value += Time.deltaTime * speed;
            if(value >= pointerValue) {
                value = pointerValue;
            }
        }
        else
        if(value>pointerValue) {
            value -= Time.deltaTime * speed;
            if(value <= pointerValue) {
                value = pointerValue;
            }
        }
        // The knob is placed back at the value's position, so it trails the pointer instead of
        // jumping to it.
        UpdateKnobPosition();
        UpdateColor();
    }
    
	protected virtual void OnMouseUp() {
		if(goBackToFixedValueActive)
			return;
		if(fixedValues>1) {
			goBackToFixedValueActive = true;
			UpdateFixedValue(); // in case 'value' isn't exactly what we want, which can happen because it is a float, thus it recalc 'fixedValue'
			// Target of the snap animation; with 3 steps, step 1 targets 0.5.
			goBackToFixedValueTo = fixedValue / (float)(fixedValues-1);
		}
		
		if(ClickManager.instance)
			ClickManager.instance.Play();
    }
	void Update() {
		if(goBackToFixedValueActive)
		{
			if(value < goBackToFixedValueTo)
			{
				value += Time.deltaTime * speed;
	            if(value >= goBackToFixedValueTo) {
	                value = goBackToFixedValueTo;
					goBackToFixedValueActive = false;
	            }
        	}
			else if(value > goBackToFixedValueTo) {
	            value -= Time.deltaTime * speed;
	            if(value <= goBackToFixedValueTo) {
	                value = goBackToFixedValueTo;
					goBackToFixedValueActive = false;
	            }
        	}
			else
			{
				goBackToFixedValueActive = false;
			}
	        UpdateKnobPosition();
	        UpdateColor();
		}
	}

    void UpdateKnobPosition() {
        Vector3 knobLocalPos = knob.localPosition;
        knobLocalPos.x = Mathf.Lerp(-knobMaxLocalMovement, knobMaxLocalMovement, value);
        knob.localPosition = knobLocalPos;
    }
    
    void UpdateColor() {                       
        Vector3 pivotPos = colorPivot.position;
        // The colour pivot follows the knob horizontally, so the fill's edge stays under it.
        pivotPos.x = knob.position.x;
        colorPivot.position = pivotPos;
        Vector2 textureOffset;
        textureOffset.x = Mathf.Lerp(colorOffsetMin, colorOffsetMax, value);
        textureOffset.y = 0f;
        colorRenderer.material.SetTextureOffset("_MainTex", textureOffset);
	}
    
    void UpdateFixedValue() {
        // Rounds to the nearest step: with 3 steps and value 0.7, (int)2.8 = 2 and (2 + 1) / 2 =
        // 1, which is position 0.5.
        fixedValue = ((int)(value * 2 * (fixedValues-1)) + 1) / 2;
    }
    
}

public class ScrollBarDifficulty : ScrollBar {
    protected override void Start() {
		fixedValue = PlayerPrefs.GetInt("difficulty", 0);
        // Turns the saved step into a value; step 2 of 3 gives 1.
        value = fixedValue / (float)(fixedValues-1);
        base.Start();
    }
    
    protected override void OnMouseUp() {
        // base.OnMouseUp recomputes fixedValue first, so the saved step is the snap target even
        // while the knob is still moving.
        base.OnMouseUp();
        PlayerPrefs.SetInt("difficulty", fixedValue);
        PlayerPrefs.Save();
		GUIGlobals.difficulty = fixedValue;
    }
}

public class ScrollBarSpeed : ScrollBar {
    protected override void Start() {
		fixedValue = PlayerPrefs.GetInt("speed", 0);
        value = fixedValue / (float)(fixedValues-1);
        base.Start();
    }
    
    protected override void OnMouseUp() {
        base.OnMouseUp();
        PlayerPrefs.SetInt("speed", fixedValue);
        PlayerPrefs.Save();
		// Applies the chosen step at once through Time.timeScale.
		SpeedManager.SetSpeed(fixedValue);
    }
}

public class ScrollBarSoundVolume : ScrollBar {
    protected override void Start() {
		// Volume sliders store the continuous value, not a step.
		value = PlayerPrefs.GetFloat("sound_volume", GUIGlobals.DefaultSoundVolume);
		base.Start();
    }
    
    protected override void OnMouseUp() {
		GUIGlobals.soundVolume = value;
        base.OnMouseUp();
        PlayerPrefs.SetFloat("sound_volume", value);
        PlayerPrefs.Save();
		GUIGlobals.soundVolume = value;
    }
}

public class ScrollBarMusicVolume : ScrollBar {
    protected override void Start() {
		value = PlayerPrefs.GetFloat("music_volume", GUIGlobals.DefaultMusicVolume);
        base.Start();
    }
	
	protected override void OnMouseDrag() {
		base.OnMouseDrag();
		
		// Music volume follows the drag live, while sound volume changes only on release.
		GUIGlobals.musicVolume = value;
	}
    
    protected override void OnMouseUp() {
        base.OnMouseUp();
        PlayerPrefs.SetFloat("music_volume", value);
        PlayerPrefs.Save();
		GUIGlobals.musicVolume = value;
    }
}
