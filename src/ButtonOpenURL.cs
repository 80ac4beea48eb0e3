using UnityEngine;

/// <summary>
/// Clickable button that will open the specified URL.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button (Open URL)")]
public class ButtonOpenURL : MonoBehaviour
{
	public string url;
	
	void OnClick () 
	{
		// NGUI sends OnClick to this object; url is set in the Inspector.
		Application.OpenURL(url);
	}
}
