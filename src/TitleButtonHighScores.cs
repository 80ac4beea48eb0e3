using UnityEngine;

public class TitleButtonHighScores : MonoBehaviour {
	
	void OnClick() {
		// Sets the shared game state to HighScores.
		LevelInfo.State.state = GameState.HighScores;
	}
}
