/*
 * Shows a yes/no message panel and, for quitting, waits for an answer. QuitGameThread clears
 * result to Undef through ShowMessage, hides the settings panel and waits frame by frame until a
 * button writes Yes or No. Yes calls QuitGame; either way the settings panel comes back and the
 * popup hides.
 */
using UnityEngine;
using System.Collections;

public class ConfirmationPopup : MonoBehaviour {
	public GameObject root;
	public UILabel labelMessage;

	[System.NonSerialized]
	public ConfirmResult result = ConfirmResult.Undef;

	public bool Active {
		get {
			return root.activeSelf;
		}
	}
	/// <summary>
	/// The popup starts hidden.
	/// </summary>
	void Awake() {
		Hide();
	}

	public void ShowMessage(string message) {
		result = ConfirmResult.Undef;
		labelMessage.text = message;
		root.SetActive(true);
	}
	public void Hide() {
		root.SetActive(false);
	}
	
	public void ShowQuitPopup () {
		StartCoroutine(QuitGameThread());
	}

	IEnumerator QuitGameThread()
	{
		ShowMessage("QUITE GAME?");
		LevelInfo.Environments.settings.panel.gameObject.SetActive(false);
		while(result==ConfirmResult.Undef) {
			yield return null;
		}
		if(result==ConfirmResult.Yes) {
			DragonCrush.Instance.QuitGame();
		}
		LevelInfo.Environments.settings.panel.gameObject.SetActive(true);
		Hide();
	}

	public enum ConfirmResult {
		Yes, 
		No,
		Undef,
	}
}
