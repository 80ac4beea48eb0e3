/*
 * Switches the shared game state to Play when clicked.
 */
using UnityEngine;

public class TitleButtonStartGame : MonoBehaviour {
	
	void OnClick() {
		LevelInfo.State.state = GameState.Play;
	}
}
