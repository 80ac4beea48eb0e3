/*
 * Applies effect slider changes to the effects source and NGUI sound volume, and saves them for
 * Settings to reload.
 */
using UnityEngine;


public class SliderSFX : MonoBehaviour
{
	private void OnSliderChange(float newvalue)
	{
		AudioManager.Instance.audioSourceSfx.volume = newvalue;
		NGUITools.soundVolume = newvalue;
		PlayerPrefs.SetFloat("settings_sfx", newvalue);
	}
}
