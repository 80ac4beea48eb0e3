// Stand-in for FingerGestures: the drag event that Credits listens to, raised by the start for a drag.
using UnityEngine;

public class FingerGestures
{
	public delegate void DragMoveHandler(Vector2 fingerPos, Vector2 delta);

	public static event DragMoveHandler OnDragMove;

	public static void DragMove(Vector2 fingerPos, Vector2 delta)
	{
		if(OnDragMove != null)
			OnDragMove(fingerPos, delta);
	}
}
