/*
 * Acts as the central game-state switch. Setting state shows only the GUI roots that belong to the
 * new state, then runs entry actions that depend on both the new and the previous state. It sets
 * timeScale to 0 only while paused. Entering Play from Title, None or GameOver starts a new game,
 * so resuming from Paused does not restart it. Entering GameOver stops audio, plays the game-over
 * voice and submits a qualifying high score.
 */
using UnityEngine;

[System.Serializable]
public class StateManager : MonoBehaviour
{
	public GameObject guiTitle;
	public GameObject guiGamePlay;
	public GameObject guiCredits;
	public GameObject guiHighScores;
	public GameObject guiGameOver;

	private GameState _state = GameState.None;
	public GameState state
	{
		get { return _state; }
		set
		{
			GameState oldState = _state;
			_state = value;

			// Show/Hide GUIs
			guiGamePlay.SetActive(_state == GameState.Play || _state == GameState.Paused || _state == GameState.GameOver);
			guiTitle.SetActive(_state == GameState.Title);
			guiHighScores.SetActive(_state == GameState.HighScores);
			guiCredits.SetActive(_state == GameState.Credits);
			guiGameOver.SetActive(_state == GameState.GameOver);

			switch(_state)
			{
				case GameState.Title:
					// Coming back from Credits or HighScores leaves the title music running
					// instead of restarting it.
					if(oldState != GameState.Credits && oldState != GameState.HighScores)
					{
						LevelInfo.Audio.PlayTitleLoop();
						LevelInfo.Audio.StopSFX();
					}
					break;
				
				case GameState.Play:
					if(oldState == GameState.Title || oldState == GameState.None || oldState == GameState.GameOver)
					{
						DragonCrush.Instance.StartGame();
						LevelInfo.Audio.PlayGameLoop();
					}
					break;
				
				case GameState.Paused:
					break;
				
				case GameState.GameOver:
					// Stop music
					LevelInfo.Audio.StopMusic();
					LevelInfo.Audio.StopSFX();

					LevelInfo.Audio.audioSourceSfx.PlayOneShot(LevelInfo.Audio.clipVoiceGameOver);

					if(LevelInfo.Environments.highScores.IsNewHighScore( DragonCrush.Instance.totalScore ))
					{
						LevelInfo.Environments.highScores.SubmitNewPlayerScore( DragonCrush.Instance.totalScore );
						LevelInfo.Environments.gameOverPopup.labelMessage.text = "NEW HIGH SCORE\nDRAGON SLAYER  " + DragonCrush.Instance.totalScore;
					}
					else
					{
						LevelInfo.Environments.gameOverPopup.labelMessage.text = string.Empty;
					}
					break;
			}

			Debug.Log("state: " + _state); 
			Time.timeScale = (state == GameState.Paused) ? 0f : 1f;
		}
	}

	private void Awake()
	{
		LevelInfo.Environments.highScores.Init();
		state = GameState.Title;
	}

	private void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) )
		{
			// User wants to leave
			if(state == GameState.Title)
				Application.Quit();
		}
	}

	public void StartGame()
	{
		state = GameState.Play;
	}
}
