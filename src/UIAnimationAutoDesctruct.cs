/*
 * Destroys its own object once the watched sprite animation stops playing.
 */
using UnityEngine;

public class UIAnimationAutoDesctruct : MonoBehaviour
{
	public UISpriteAnimation uiAnim;

	private void Update()
	{
		if(!uiAnim.isPlaying)
			Destroy(gameObject);
	}
}
