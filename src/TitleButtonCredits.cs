using UnityEngine;

public class TitleButtonCredits : MonoBehaviour {
	
	void OnClick() {
		// Sets the shared game state to Play.
		LevelInfo.State.state = GameState.Play;
	}
}
