/*
 * Shows and hides the game-over popup by toggling its root object, and reports whether that root
 * is active.
 */
using UnityEngine;


public class GameOverPopup : MonoBehaviour
{
	public GameObject root;

	public UILabel labelMessage;

	public void Show()
	{
		root.SetActive(true);
	}

	public void Hide()
	{
		root.SetActive(false);
	}

	public bool IsActive
	{
		get { return root.activeSelf; }
	}
}
