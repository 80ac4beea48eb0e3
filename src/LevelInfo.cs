using UnityEngine;

/// <summary>
/// The scene's StateManager, GameManager and AudioManager, found on first use and then cached.
/// </summary>
public static class LevelInfo
{
	static StateManager _state;
	static GameManager _environments;
	static AudioManager _audio;

	public static StateManager State
	{
		get
		{
			if(_state == null)
				_state = Object.FindObjectOfType(typeof(StateManager)) as StateManager;
			return _state;
		}
	}

	public static GameManager Environments
	{
		get
		{
			if(_environments == null)
				_environments = Object.FindObjectOfType(typeof(GameManager)) as GameManager;
			return _environments;
		}
	}

	public static AudioManager Audio
	{
		get
		{
			if(_audio == null)
				_audio = Object.FindObjectOfType(typeof(AudioManager)) as AudioManager;
			return _audio;
		}
	}
}
