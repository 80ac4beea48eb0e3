/*
 * Drives one tile of the grid. SetRandomCard gives its face sprite either a number from 1 to 18 or
 * a bomb or freeze power. The card flips between face and back, scales up when selected, and plays
 * fire, explosion, freeze and strike effects. Clicks are filtered by game state and by the card's
 * own flags, then sent to Cards for power tiles or to DragonCrush for select and unselect. The
 * processing flag, set by each effect coroutine, blocks new effects and most clicks until the
 * effect ends, and openprocessing does the same for flips. Effect prefabs are parented to the card
 * and kept in pref so Reset can destroy them.
 */
using UnityEngine;
using System.Collections;

public class Card : MonoBehaviour {
	public UISprite face;
	public UISprite back;
	public UISprite hover;
	bool processing, freeze, fire;
	GameObject pref;
	
	bool openprocessing, zoomed;
	bool open = true;

	/// <summary>
	/// Names of at most two characters are the numeric values set by SetRandomCard; "bomb",
	/// "freeze" and the explosion sprite are longer.
	/// </summary>
	public bool isCard {
		get {
			return face.spriteName.Length <= 2;
		}
	}
	public int CardValue {
		get {
			return int.Parse(face.spriteName);
		}
	}
	[System.NonSerialized]
	public int index = -1;

	void OnClick () {
		if(LevelInfo.State.state!=GameState.Play||!LevelInfo.Environments.settings.buttonAccess) {
			return;
		}
		// A busy card takes clicks only while frozen, and face-down cards and cards in mid-flip
		// take none.
		if(processing && !freeze || !open || openprocessing) {
			return;
		}
		if(face.spriteName=="bomb") {
			Cards.Instance.CHERRYBOMB(index);
			return;
		}
		if(face.spriteName=="freeze") {
			Cards.Instance.FREEZE(index);
			return;
		}
		LevelInfo.Audio.audioSourceSfx.PlayOneShot(LevelInfo.Audio.clipCardTap);
		// An unselected card is selected and a selected one is unselected.
		if(!zoomed) {
			DragonCrush.Instance.CardSelectedEvent(index);
		} else{
			DragonCrush.Instance.CardUnselectEvent(index);
		}
	}

	public bool Zoomed {
		get {
			return zoomed;
		}
	}
	public bool Processing {
		get {
			return processing;
		}
	}
	public bool Frozen {
		get {
			return freeze;
		}
	}
	public bool Firing {
		get {
			return fire;
		}
	}
	public void Reset() {
		// Stopping the coroutines would leave set the flags they clear at their end, so those
		// flags are cleared by hand below. SetClose snaps the card face-down with no flip
		// animation.
		StopAllCoroutines();

		SetClose();
		ZoomIn();

		if(pref!=null) {
			Destroy(pref);
			pref = null;
		}

		processing = false;
		freeze = false;
		fire = false;
	}

	void SetOpen() {
		open = true;
		openprocessing = false;
		face.transform.localRotation = Quaternion.Euler(0,0,0);
		back.transform.localRotation = Quaternion.Euler(0,180,0);

		face.depth = 1;
		back.depth = 0;
	}
	void SetClose() {
		open = false;
		openprocessing = false;
		face.transform.localRotation = Quaternion.Euler(0,180,0);
		back.transform.localRotation = Quaternion.Euler(0,0,0);

		face.depth = 0;
		back.depth = 1;
		transform.localScale = new Vector3(1,1,1);
		face.color = new Color(1,1,1,1);
	}

	public void Open() {
		if(open || openprocessing) {
			return;
		}
		open = true;
		StartCoroutine(RotateThread());
	}
	public void Close() {
		if(!open || openprocessing) {
			return;
		}
		open = false;
		StartCoroutine(RotateThread());
	}

	/// <summary>
	/// Each half turns at 600 degrees per second for 0.15 s, which is 90 degrees. The depths swap
	/// at the edge-on midpoint so the side turning toward the viewer draws on top. Min clamps the
	/// last frame so each half stops at exactly 90 degrees. Open and Close change the open flag
	/// before they start this.
	/// </summary>
	IEnumerator RotateThread() {
		openprocessing = true;
		float delta = 600;
		float time = 0.15f;
		while(time>0) {
			float t = Mathf.Min(Time.deltaTime, time);
			time -= Time.deltaTime;
			face.transform.Rotate(0,-t*delta,0);
			back.transform.Rotate(0,-t*delta,0);
			yield return null;
		}

		int p = face.depth;
		face.depth = back.depth;
		back.depth = p;

		time = 0.15f;
		while(time>0) {
			float t = Mathf.Min(Time.deltaTime, time);
			time -= Time.deltaTime;
			face.transform.Rotate(0,-t*delta,0);
			back.transform.Rotate(0,-t*delta,0);
			yield return null;
		}
		openprocessing = false;
	}

	/// <summary>
	/// Marks the card selected, tweens it to 1.15 by 1.05 over 0.2 s and shows the hover frame;
	/// ZoomIn undoes all three.
	/// </summary>
	public void ZoomOut() {
		zoomed = true;
		iTween.ScaleTo(gameObject, new Vector3(1.15f, 1.05f, 1f), 0.2f);
		hover.gameObject.SetActive(true);
	}
	public void ZoomIn() {
		zoomed = false;
		iTween.ScaleTo(gameObject, new Vector3(1,1,1), 0.2f);
		hover.gameObject.SetActive(false);
	}
	/// <summary>
	/// Integer Random.Range excludes its upper bound. Level 1 draws 1 to 18, level 2 adds 19
	/// (bomb), and level 3 and up add 20 (freeze).
	/// </summary>
	public void SetRandomCard() {
		int ran = 19;
		if(DragonCrush.Instance.level>=2) {
			ran++;
		}
		if(DragonCrush.Instance.level>=3) {
			ran++;
		}
		ran = Random.Range(1,ran);
		switch(ran) {
			case 19:
				face.spriteName = "bomb";
				break;
			case 20:
				face.spriteName = "freeze";
				break;
			default:
				face.spriteName = "" + ran;
				break;
		}
	}

	/// <summary>
	/// Fire, Explode and Freeze all skip busy, selected and face-down cards.
	/// </summary>
	public void Fire(float time) {
		if(processing || zoomed || !open) {
			return;
		}
		StartCoroutine(FireThread(time));
	}
	
	/// <summary>
	/// The value changes halfway through, hidden under the fire effect.
	/// </summary>
	IEnumerator FireThread(float time) {
		processing = true;
		fire = true;
		pref = GameObject.Instantiate(LevelInfo.Environments.prefabFire) as GameObject;
		pref.transform.parent = transform;
		pref.transform.localPosition = new Vector3(0,0,-1);
		pref.transform.localScale = new Vector3(1,1,1);
		pref.transform.rotation = Quaternion.Euler(0,0,0);
		yield return new WaitForSeconds(0.5f*time);
		SetRandomCard();
		yield return new WaitForSeconds(0.5f*time);
		Destroy(pref);
		pref = null;
		fire = false;
		processing = false;
	}

	public void Explode(float time) {
		if(processing || zoomed || !open) {
			return;
		}
		StartCoroutine(ExplodeThread(time));
	}

	/// <summary>
	/// After the effect, the card flips to its back, takes a new value there and flips face-up
	/// again. It stays busy for time plus two 0.3 s flips.
	/// </summary>
	IEnumerator ExplodeThread(float time) {
		processing = true;
		pref = GameObject.Instantiate(LevelInfo.Environments.prefabExplode) as GameObject;
		pref.transform.parent = transform;
		pref.transform.localPosition = new Vector3(0,0,-1);
		pref.transform.localScale = new Vector3(1,1,1);
		pref.transform.rotation = Quaternion.Euler(0,0,0);
		yield return new WaitForSeconds(0.25f);
		face.spriteName = "baitback_v3";
		yield return new WaitForSeconds(time-0.25f);
		Destroy(pref);
		pref = null;
		yield return StartCoroutine(RotateThread());
		SetRandomCard();
		yield return StartCoroutine(RotateThread());
		processing = false;
	}

	public void Freeze(float time, bool reverse) {
		if(processing || zoomed || !open) {
			return;
		}
		StartCoroutine(FreezeThread(time, reverse));
	}

	/// <summary>
	/// Only a call with reverse set gives the card a new value, at 85% of time; other cards thaw
	/// unchanged. Frozen cards can still be clicked.
	/// </summary>
	IEnumerator FreezeThread(float time, bool reverse) {
		processing = true;
		freeze = true;
		pref = GameObject.Instantiate(LevelInfo.Environments.prefabFreeze) as GameObject;
		pref.transform.parent = transform;
		pref.transform.localPosition = new Vector3(0,15,-1);
		pref.transform.localScale = new Vector3(1,1,1);
		pref.transform.rotation = Quaternion.Euler(0,0,0);
		yield return new WaitForSeconds(0.85f*time);
		if(reverse) {
			SetRandomCard();
		}
		yield return new WaitForSeconds(0.15f*time);
		Destroy(pref);
		pref = null;
		freeze = false;
		processing = false;
	}

	/// <summary>
	/// Strike effects skip busy cards but don't set processing themselves.
	/// </summary>
	public void PlaySword() {
		if(processing) {
			return;
		}
		PlayEffect(LevelInfo.Environments.prefabSword);
	}
	public void PlaySlash() {
		if(processing) {
			return;
		}
		PlayEffect(LevelInfo.Environments.prefabSlash);
	}
	void PlayEffect(GameObject prefab) {
		pref = GameObject.Instantiate(prefab) as GameObject;
		pref.transform.parent = transform;
		pref.transform.localPosition = new Vector3(0,0,-1);
		pref.transform.localScale = new Vector3(1,1,1);
		pref.transform.rotation = Quaternion.Euler(0,0,0);
	}
}
