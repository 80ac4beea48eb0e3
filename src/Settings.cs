/*
 * Slides the settings panel open or shut by growing or shrinking its clip height between 0 and
 * 800, at 2500 units per second of fixed timestep. Awake restores the saved music and effect
 * volumes. During play or pause, Escape toggles the panel unless a popup or the level window is
 * showing. Opening pauses the game, and a paused game resumes once the panel is fully closed.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public UIPanel panel;

	private float min = 0;
	private float max = 800;

	private float current = 0;
	private float speed = 2500;

	private bool rising = false;

	public UISlider sliderMusic;
	public UISlider sliderSFX;
	
	public bool IsOpen
	{
		get { return current > min; }
	}

	public bool IsOpening
	{
		get { return rising; }
	}

	public bool buttonAccess
	{
		get
		{
			return !LevelInfo.Environments.confirmationPopup.Active
				&& !LevelInfo.Environments.gameOverPopup.IsActive
				&& !LevelInfo.Environments.levelWindow.IsActive;
		}
	}

	public void ShowSettings(bool value)
	{
		if(!buttonAccess)
			return;

		LevelInfo.Audio.audioSourceSfx.PlayOneShot(LevelInfo.Audio.clipCardTap);

		if(value)
			LevelInfo.State.state = GameState.Paused;
		
		rising = value;
	}

	public void SetOpened()
	{
		rising = true;
		current = max;
		UpdateStep();
	}

	public void SetClosed()
	{
		rising = false;
		current = min;
		UpdateStep();
	}

	private void Awake()
	{
		current = min;
		sliderMusic.sliderValue = PlayerPrefs.GetFloat("settings_music", 1.0f);
		AudioManager.Instance.audioSourceMusic.volume = sliderMusic.sliderValue;

		sliderSFX.sliderValue = PlayerPrefs.GetFloat("settings_sfx", 1.0f);
		AudioManager.Instance.audioSourceSfx.volume = sliderSFX.sliderValue;
		NGUITools.soundVolume = sliderSFX.sliderValue;
	}

	private void Update()
	{
		if(LevelInfo.State.state != GameState.Play && LevelInfo.State.state != GameState.Paused)
			return;

		if(!buttonAccess)
			return;

		if(Input.GetKeyUp(KeyCode.Escape))
		{
			ShowSettings(!rising);
			return;
		}

		UpdateStep();
	}

	private void UpdateStep()
	{
		// The fixed timestep is not changed by timeScale, so the panel keeps moving while the
		// pause holds timeScale at 0.
		if(rising)
			current += Time.fixedDeltaTime * speed;
		else
			current -= Time.fixedDeltaTime * speed;

		current = Mathf.Clamp(current, min, max);

		// Play resumes only when the closing slide reaches the bottom, not when closing begins.
		if(current == min && LevelInfo.State.state == GameState.Paused)
			LevelInfo.State.state = GameState.Play;

		panel.clipRange = new Vector4(0, 0, 600, current);
		panel.gameObject.SetActive(current > min);
	}
}
