/*
 * Switches the shared game state to Play when clicked.
 */
using UnityEngine;

public class TitleButtonMoreApps : MonoBehaviour {
	
	void OnClick() {
		LevelInfo.State.state = GameState.Play;
	}
}
