using UnityEngine;

public class ConfirmationPopupButton : MonoBehaviour {
	public ConfirmationPopup.ConfirmResult result;
	public ConfirmationPopup popup;
	
	/// <summary>
	/// Sets the shared result that QuitGameThread polls each frame.
	/// </summary>
	void OnClick () {
		popup.result = result;
	}
}
