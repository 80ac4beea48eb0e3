/*
 * Holds scene references to the UI windows, popups, high-score component, effect prefabs and
 * play-field sprite that other scripts use; it has no behaviour of its own.
 */
using UnityEngine;



[System.Serializable]
public class GameManager : MonoBehaviour
{

	public Settings settings;

	public LevelWindow levelWindow;
	public ConfirmationPopup confirmationPopup;
	public GameOverPopup gameOverPopup;

	public HighScores highScores;

	public GameObject prefabFire;
	public GameObject prefabExplode;
	public GameObject prefabFreeze;
	public GameObject prefabSlash;
	public GameObject prefabSword;

	public UISprite gameField;
}
