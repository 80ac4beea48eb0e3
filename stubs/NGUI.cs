// Stand-in for NGUI: its widgets keep the values they would draw (there is no renderer here), the slider
// sends OnSliderChange, TweenAlpha fades its widget and UISpriteAnimation steps through its frames.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Color color = new Color(1, 1, 1, 1);
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UISlider : MonoBehaviour
{
	float value = 1;

	public float sliderValue
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp(value, 0, 1);
			gameObject.SendMessage("OnSliderChange", this.value);
		}
	}
}

/// <summary>
/// Fades the alpha of the widget on its object from 0 to 1 over duration, and back with Play(false).
/// </summary>
public class TweenAlpha : MonoBehaviour
{
	public float duration = 1;
	float factor;
	bool playing, forward;

	public void Reset()
	{
		playing = false;
		factor = 0;
		GetComponent<UIWidget>().color.a = factor;
	}

	public void Play(bool forward)
	{
		playing = true;
		this.forward = forward;
	}

	void Update()
	{
		if(!playing)
			return;
		factor = Mathf.Clamp(factor + (forward ? Time.deltaTime : -Time.deltaTime) / duration, 0, 1);
		GetComponent<UIWidget>().color.a = factor;
	}
}

/// <summary>
/// Shows the sprites namePrefix 1 to namePrefix frames at framesPerSecond, and stops after the last
/// unless it loops.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = string.Empty;
	public int frames = 1;
	public int framesPerSecond = 30;
	public bool loop = true;
	float time;

	public bool isPlaying
	{
		get { return loop || time < (float)frames / framesPerSecond; }
	}

	void Update()
	{
		time += Time.deltaTime;
		if(isPlaying)
			GetComponent<UISprite>().spriteName = namePrefix + ((int)(time * framesPerSecond) % frames + 1);
	}
}

public static class NGUITools
{
	public static float soundVolume = 1;
}
