using UnityEngine;

public class TitleButtonCredits : MonoBehaviour {
	
	void OnClick() {
		// Sets the shared game state to Credits.
		LevelInfo.State.state = GameState.Credits;
	}
}
