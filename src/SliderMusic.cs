/*
 * Applies music slider changes to the music volume and saves them for Settings to reload.
 */
using UnityEngine;


public class SliderMusic : MonoBehaviour
{
	private void OnSliderChange(float newvalue)
	{
		AudioManager.Instance.audioSourceMusic.volume = newvalue;
		PlayerPrefs.SetFloat("settings_music", newvalue);
	}
}
