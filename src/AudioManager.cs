/*
 * Holds the two audio sources and the clips played through them. The music source carries looping
 * tracks, swapped by stopping it, assigning a new clip and playing again. The effects source takes
 * one-shot sounds and voices that callers fire with PlayOneShot. A static Instance property finds
 * the scene's component on first use and caches it.
 */
using UnityEngine;

[System.Serializable]
public class AudioManager : MonoBehaviour
{
	public AudioSource audioSourceMusic;

	public AudioSource audioSourceSfx;

	public AudioClip clipGame;
	public AudioClip clipTitle;

	public AudioClip clipCardTap;
	public AudioClip clipFire;
	public AudioClip clipExplosion;
	public AudioClip clipFreeze;
	public AudioClip clipMatching;

	public AudioClip clipMatchingSword;
	public AudioClip clipMatchingDragon;
	public AudioClip clipMatchingTreasure;

	public AudioClip clipVoicePrepareYourself;
	public AudioClip clipVoiceGameOver;

	public void PlayMusic() { audioSourceMusic.Play(); }
	public void PauseMusic() { audioSourceMusic.Pause(); }
	public void StopMusic() { audioSourceMusic.Stop(); }
	public void StopSFX() { audioSourceSfx.Stop(); }

	public void PlayTitleLoop()
	{
		// Stopping first means the new track always starts from its beginning.
		audioSourceMusic.Stop();
		audioSourceMusic.clip = clipTitle;
		audioSourceMusic.Play();
	}

	public void PlayGameLoop()
	{
		audioSourceMusic.Stop();
		audioSourceMusic.clip = clipGame;
		audioSourceMusic.Play();
	}

	#region Singleton
	
	static volatile AudioManager _staticInstance;
	static readonly object _syncRoot = new Object();
	public static AudioManager Instance
	{
		get
		{
			// The scene search runs only while nothing is cached. If no component exists it logs
			// an error and returns null, so the next access searches again.
			if (_staticInstance == null) 
			{
				lock (_syncRoot) 
				{
					_staticInstance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
					if (_staticInstance == null)
						Debug.LogError("The Stats instance was unable to be found, if this error persists please contact support.");
				}
			}
			return _staticInstance;
		}
	}

	#endregion Singleton
}
