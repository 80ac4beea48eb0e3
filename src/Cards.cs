/*
 * Owns the grid of Card objects and runs the board-wide actions: layout, dealing, flipping,
 * shuffling, the snake move, and the burn, bomb and freeze powers. card keeps each Card at a fixed
 * index. cardindex maps grid slots to the card now standing in them, and it is what shuffling and
 * the snake move rewrite; Init builds it from card. Each action coroutine sets processing for its
 * run, and the public actions that check it refuse to start while it is set. Movement runs through
 * MoveBy and SwapCards, which step positions frame by frame.
 */
using UnityEngine;
using System.Collections;

public class Cards : MonoBehaviour {
	public GameObject prefabCard;
	public Transform transformParent;
	public int cardsN = 5;
	public int cardsM = 5;

	public float cardLenght = 100;
	public float cardWidth = 200;
	public float xDistance = 125;
	public float yDistance = 220;
	public float xdelta = 0;
	public float ydelta = 0;
	public Card[] card;
	Card[] cardindex;
	bool[] isswaping;
	/// <summary>
	/// Starts true, so the guarded actions refuse to run until a dealing or flipping coroutine has
	/// finished.
	/// </summary>
	[System.NonSerialized]
	public bool processing = true;

	private static volatile Cards _staticInstance;
	/// <summary>
	/// Finds the Cards object in the scene on first access and caches it.
	/// </summary>
	public static Cards Instance {
		get 
		{
			if( _staticInstance == null  )
				lock( _syncRoot ) {
					_staticInstance = FindObjectOfType( typeof( Cards ) ) as Cards;
					if( _staticInstance == null )
						Debug.LogError( "The Stats instance was unable to be found, if this error persists please contact support." );
				}
			return _staticInstance;
		}
	}
	private static readonly object _syncRoot = new Object();

	public void ArrangeCards() {
		System.Array.Resize(ref card, cardsN*cardsM);

		// The outer loop repeats until no child is left.
		while(transformParent.childCount>0) {
			foreach(Transform t in transformParent) {
				DestroyImmediate(t.gameObject);
			} 
		}

		// Cards are centred on (xdelta, ydelta). With 5 columns 125 apart, x runs -250, -125, 0,
		// 125, 250, and rows start at the top and step down by yDistance. Slot j*cardsN+i is row
		// j, column i, so slots run row by row.
		float x = xdelta - 0.5f*(cardsN-1)*xDistance;
		float y = ydelta + 0.5f*(cardsM-1)*yDistance;
		for(int i=0; i<cardsN; i++) {
			for(int j=0; j<cardsM; j++) {
				Card pref = GameObject.Instantiate(prefabCard).GetComponent<Card>();
				pref.name = "card" + (j*cardsN+i);
				pref.transform.parent = transformParent;
				card[j*cardsN+i] = pref;
				pref.transform.localPosition = new Vector3(x + xDistance*i, y - yDistance*j, 0);
				pref.transform.localScale = new Vector3(1,1,1);
				Vector3 sc = new Vector3(cardLenght, cardWidth, 1);
				pref.GetComponent<BoxCollider>().size = sc;
				pref.back.transform.localScale = sc;
				pref.face.transform.localScale = sc;
				// The hover frame is 20 wider and 12 taller than the card.
				sc += new Vector3(20, 12f, 0);
				pref.hover.transform.localScale = sc;
			}
		}
	}
	/// <summary>
	/// Gives each card the index that its clicks report back and copies card into cardindex, so
	/// slot i starts out holding card i. It then puts the cards back on the grid at z 1.
	/// </summary>
	public void Init() {
		isswaping = new bool[card.Length];
		for(int i=0; i<card.Length; i++) {
			card[i].index = i;
		}
		cardindex = new Card[card.Length];
		for(int i=0; i<card.Length; i++) {
			cardindex[i] = card[i];
		}
		DragonCrush.Instance.tweenActionName.Reset();
		float x = xdelta - 0.5f*(cardsN-1)*xDistance;
		float y = ydelta + 0.5f*(cardsM-1)*yDistance;
		for(int i=0; i<cardsN; i++) {
			for(int j=0; j<cardsM; j++) {
				Card pref = card[j * cardsN + i];
				pref.name = "card" + (j*cardsN+i);
				pref.transform.parent = transformParent;
				pref.transform.localPosition = new Vector3(x + xDistance*i, y - yDistance*j, 1);
				pref.transform.localScale = new Vector3(1,1,1);
				Vector3 sc = new Vector3(cardLenght, cardWidth, 1);
				pref.GetComponent<BoxCollider>().size = sc;
				pref.back.transform.localScale = sc;
				pref.face.transform.localScale = sc;
			}
		}
	}

	/// <summary>
	/// Parks every card 1200 to the right. Cards already beyond x 800 count as parked and stay put,
	/// so repeated calls don't push them further.
	/// </summary>
	public void TakeCards() {
		ResetAll();
		foreach(Card c in card) {
			if(c.transform.localPosition.x<800) {
				c.transform.localPosition += new Vector3(1200,0,0);
			}
		}
	}
	public void FillCards() {
		StartCoroutine("FillCardsThread");
	}
	/// <summary>
	/// Slides the cards in one at a time in slot order, each moving back 1200 over 0.1 s, with an
	/// extra 0.1 s pause after each full row.
	/// </summary>
	IEnumerator FillCardsThread() {
		processing = true;
		yield return new WaitForSeconds(0.5f);
		for(int i=0; i<cardindex.Length; i++) {
			cardindex[i].SetRandomCard();
			yield return StartCoroutine(MoveBy(cardindex[i].transform, new Vector3(-1200,0,0), 0.1f));
			if((i+1)%cardsN==0) {
				yield return new WaitForSeconds(0.1f);
			}
		}
		processing = false;
	}

	public void RandomCards() {
		foreach(Card c in card) {
			c.SetRandomCard();
		}
	}
	public void ResetAll() {
		foreach(Card c in card) {
			c.Reset();
		}
	}
	public void FLIP() {
		StartCoroutine("FlipCardsThread");
	}
	/// <summary>
	/// Opens the cards in a shuffled order 0.1 s apart; unlike the guarded actions, FLIP doesn't
	/// check processing.
	/// </summary>
	IEnumerator FlipCardsThread() {
		processing = true;
		Card[] newcard = new Card[card.Length];
		for(int i=0; i<newcard.Length; i++) {
			newcard[i] = card[i];
		}
		RandomShuffle(newcard);
		yield return new WaitForSeconds(0.5f);
		foreach(Card c in newcard) {
			c.Open();
			yield return new WaitForSeconds(0.1f);
		}
		processing = false;
	}
	

	public void SHUFFLE() {
		if(processing) {
			return;
		}
		StartCoroutine(ShowActionName("SHUFFLE"));
		StartCoroutine(ShuffleThread());
	}
	IEnumerator ShuffleThread() {
		processing = true;
		// Integer Random.Range excludes the top, so 25 cards give 50 to 74 swap attempts. One
		// starts every 0.025 s and each lasts 0.1 s, so several run at once. SwapCards drops pairs
		// already moving and pairs where x equals y.
		int count = Random.Range(2*card.Length, 3*card.Length);
		for(int i=0; i<count; i++) {
			int x = Random.Range(0, card.Length);
			int y = Random.Range(0, card.Length);
			StartCoroutine(SwapCards(x, y, 0.1f));
			yield return new WaitForSeconds(0.025f);
		}
		processing = false;
	}

	public void PATH() {
		if(processing) {
			return;
		}
		StartCoroutine(ShowActionName("SNAKE"));
		StartCoroutine(PathThread());
	}
	IEnumerator PathThread() {
		processing = true;
		float time = 1f;
		// The card at the snake's end, the first of the bottom row or its last with an odd row
		// count, jumps straight to slot 0, closing the snake into a loop.
		int last = cardsM%2==0 ? cardindex.Length-cardsN : cardindex.Length-1;
		StartCoroutine(MoveBy(cardindex[last].transform, cardindex[0].transform.localPosition - cardindex[last].transform.localPosition, time));
		for(int i=0; i<cardindex.Length; i++) {
			if(i==last) {
				continue;
			}
			// The snake runs right on even rows and left on odd ones. r below cardsN-1 moves
			// right, the last column of an even row (r = cardsN-1) and the first column of an odd
			// row (r = cardsN) move down, and the rest move left. With cardsN 5, slot 4 moves down
			// to slot 9, slot 9 moves left to slot 8, and slot 5 moves down to slot 10.
			int r = i%(2*cardsN);
			if(r<cardsN-1) {
				StartCoroutine(MoveBy(cardindex[i].transform, new Vector3(xDistance,0,0), time));
			} else if(r<cardsN+1) {
				StartCoroutine(MoveBy(cardindex[i].transform, new Vector3(0,-yDistance,0), time));
			} else {
				StartCoroutine(MoveBy(cardindex[i].transform, new Vector3(-xDistance,0,0), time));
			}
		}
		Card[] newcardindex = new Card[cardindex.Length];
		for(int i=0; i<newcardindex.Length; i++) {
			newcardindex[i] = cardindex[i];
		}
		// Updates cardindex from a copy so every slot reads the card that was there before the
		// move.
		for(int i=cardindex.Length-1; i>0; i--) {
			// Each slot takes the card from the slot before it along the snake. r 0 and r
			// 2*cardsN-1 take from the slot above, r 1 to cardsN-1 from the left neighbour, and r
			// cardsN to 2*cardsN-2 from the right neighbour. Slot 0 is filled after the loop.
			int r = i%(2*cardsN);
			if(r==0 || r==2*cardsN-1) {
				cardindex[i] = newcardindex[i-cardsN];
			} 
			if(r>=1 && r<=cardsN-1) {
				cardindex[i] = newcardindex[i-1];
			}
			if(r>=cardsN && r<=2*cardsN-2) {
				cardindex[i] = newcardindex[i+1];
			}
		}
		cardindex[0] = newcardindex[last];
		yield return new WaitForSeconds(time);
		processing = false;
	}

	public void FIRE() {
		if(processing) {
			return;
		}
		StartCoroutine(ShowActionName("BURN"));
		StartCoroutine(FireThread());
	}
	IEnumerator FireThread() {
		processing = true;
		AudioManager.Instance.audioSourceSfx.PlayOneShot(AudioManager.Instance.clipFire);
		// Picks ten cards at random, repeats allowed. A card already burning ignores a repeat, so
		// at most ten burn.
		for(int i=0; i<10; i++) {
			card[Random.Range(0, cardindex.Length)].Fire(1.8f);
		}
		yield return new WaitForSeconds(1.8f);
		processing = false;
	}

	public void CHERRYBOMB(int index) {
		if(processing) {
			return;
		}
		StartCoroutine(ShowActionName("BOMB"));
		StartCoroutine(CherryBombThread(index));
	}

	IEnumerator CherryBombThread(int index) {
		processing = true;
		AudioManager.Instance.audioSourceSfx.PlayOneShot(AudioManager.Instance.clipExplosion);
		int[] match = new int[card.Length];
		for(int i=0; i<match.Length; i++) {
			if(match[i]!=0) {
				Debug.Log("it is non zero");
			}
		}
		// Counts how many numeric cards show each value, using the value as the array index.
		for(int i=0; i<match.Length; i++) {
			if(card[i].isCard) {
				match[card[i].CardValue]++;
			}
		}
		// Explodes every numeric card whose value appears only once, plus the clicked bomb card,
		// which gets a new value through its explosion.
		for(int i=0; i<match.Length; i++) {
			if(card[i].isCard && match[card[i].CardValue]==1) {
				card[i].Explode(5f);
			}
		}
		card[index].Explode(5f);
		yield return new WaitForSeconds(5f);
		processing = false;
	}
	
	public void FREEZE(int index) {
		if(processing) {
			return;
		}
		AudioManager.Instance.audioSourceSfx.PlayOneShot(AudioManager.Instance.clipFreeze);
		StartCoroutine(ShowActionName("FREEZE"));
		StartCoroutine(FreezeThread(index));
	}

	IEnumerator FreezeThread(int index) {
		processing = true;
		int[] match = new int[card.Length];
		for(int i=0; i<match.Length; i++) {
			if(match[i]!=0) {
				Debug.Log("it is non zero");
			}
		}
		for(int i=0; i<match.Length; i++) {
			if(card[i].isCard) {
				match[card[i].CardValue]++;
			}
		}
		// Freezes every numeric card whose value also appears on another card, keeping its value;
		// only the clicked freeze card gets a new one.
		for(int i=0; i<match.Length; i++) {
			if(card[i].isCard && match[card[i].CardValue]>1) {
				card[i].Freeze(3f, false);
			}
		}
		card[index].Freeze(3f, true);
		yield return new WaitForSeconds(3f);
		processing = false;
	}

	void RandomShuffle(Card[] c) {
		for(int i=0; i<c.Length; i++) {
			int r = Random.Range(0,c.Length);
			Card tmp= c[i];
			c[i]=c[r]; 
			c[r]=tmp;
		}
	}

	/// <summary>
	/// Moves t by distance in steps proportional to frame time, and Min clamps the last step so the
	/// total is exactly distance. With time 0.1 and 0.04 s frames, the steps cover 0.04, 0.04 and
	/// 0.02 of the time.
	/// </summary>
	IEnumerator MoveBy(Transform t, Vector3 distance, float time) {
		float remaining = time;
		while(remaining>0) {
			float step = Mathf.Min(remaining, Time.deltaTime);
			remaining-=Time.deltaTime; 
			t.localPosition += distance*step/time;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Card x ends where card y started and card y where x started, and then the two slots swap in
	/// cardindex. isswaping keeps each slot out of a second swap until this one ends.
	/// </summary>
	IEnumerator SwapCards(int x, int y, float time) {
		if(!isswaping[x] && !isswaping[y] && x!=y) {
			isswaping[x] = isswaping[y] = true;
			float remaining = time;
			Vector3 distance = cardindex[x].transform.localPosition - cardindex[y].transform.localPosition;
			while(remaining>0) {
				float step = Mathf.Min(remaining, Time.deltaTime);
				remaining -= Time.deltaTime;
				cardindex[x].transform.localPosition -= distance*step/time;
				cardindex[y].transform.localPosition += distance*step/time;
				yield return new WaitForEndOfFrame();
			} 
			Card old = cardindex[x];
			cardindex[x] = cardindex[y];
			cardindex[y] = old;
			isswaping[x] = isswaping[y] = false;
		}
	}
	/// <summary>
	/// Fades the label in, holds it for 1 s, then plays the tween in reverse. All actions share
	/// this one label.
	/// </summary>
	IEnumerator ShowActionName(string str) {
		TweenAlpha tween = DragonCrush.Instance.tweenActionName;
		tween.GetComponent<UILabel>().text = str;
		tween.Reset();
		tween.Play(true);
		yield return new WaitForSeconds(1f);

		tween.Play(false);
	}
}
