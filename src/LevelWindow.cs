/*
 * Shows a stage banner. ShowMessage fills in the stage number, the description and an optional
 * icon, then a coroutine activates the root and fades the tween in. It then waits showingTime
 * seconds, fades out over the tween's duration and deactivates the root.
 */
using UnityEngine;
using System.Collections;


public class LevelWindow : MonoBehaviour
{
	public GameObject root;

	public TweenAlpha tween;

	public UILabel labelStage;
	public UILabel labelDescription;
	public UISprite sprite;

	public float showingTime = 3f;

	public bool IsActive
	{
		get { return root.activeSelf; }
	}

	private void Awake()
	{
		// Starts hidden, so IsActive stays false until the first message.
		root.SetActive(false);
	}

	public void ShowMessage(int stage, string description, string spriteName)
	{
		labelStage.text = "STAGE " + stage;
		labelDescription.text = description;
		// An empty sprite name hides the icon.
		if(spriteName.Length == 0)
		{
			sprite.gameObject.SetActive(false);

		}
		else
		{
			sprite.spriteName = spriteName;
			sprite.gameObject.SetActive(true);
		}

		StartCoroutine(ShowThread());
	}

	private IEnumerator ShowThread()
	{
		tween.Reset();
		root.SetActive(true);
		tween.Play(true);

		tween.Play(true);
		yield return new WaitForSeconds(showingTime);

		tween.Play(false);
		yield return new WaitForSeconds(tween.duration);

		root.SetActive(false);
	}
}
