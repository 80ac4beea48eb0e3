/*
 * Scrolls a credits object upward while the shared state is Credits, returning to Title once it
 * passes lenght or Escape is released. Drags shift it by their vertical delta, clamped to
 * 0..lenght.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

	public GameObject text;
	private float currentHeight;
	public float lenght = 300f;
	public float speed = 100f;

	void LateUpdate () {
		if( LevelInfo.State.state != GameState.Credits)
			return;
		// Auto-scroll pauses while a touch or left mouse button is held.
		if( Input.touchCount == 0 && !Input.GetMouseButton(0 ) )
			currentHeight += Time.deltaTime * speed;
		if( currentHeight> lenght || Input.GetKeyUp(KeyCode.Escape) ) {
			LevelInfo.State.state = GameState.Title;
		}
		Vector3 v = text.transform.localPosition;
		v.y = currentHeight;
		text.transform.localPosition = v;
	}
	
	void OnEnable() {
		currentHeight = 0;
		FingerGestures.OnDragMove += HandleFingerGesturesOnDragMove;
	}
	
	void OnDisable() {
		FingerGestures.OnDragMove -= HandleFingerGesturesOnDragMove;
	}
	
	void HandleFingerGesturesOnDragMove (Vector2 fingerPos, Vector2 delta)
	{
		currentHeight += delta.y;
		currentHeight = Mathf.Clamp (currentHeight, 0, lenght);
	}
}
