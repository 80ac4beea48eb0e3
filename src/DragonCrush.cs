/*
 * Runs the card-matching game. StartGame prepares the cards and starts a coroutine that plays
 * levels one after another; each level is a 50-second round in which a random card effect fires
 * every 5 seconds. The run moves to the next level while the level just played scored at least
 * 200, and otherwise switches to the game-over state. Card taps arrive through CardSelectedEvent
 * and CardUnselectEvent, which collect indices in matchIndex. A complete selection is copied and
 * handed to a success or failure coroutine. Update redraws the HUD labels every frame.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragonCrush : MonoBehaviour
{
	public GameObject[] guiHUB;
	public UILabel labelScore;
	public UILabel labelTime;
	public UILabel labelLevel;

	public TweenAlpha tweenActionName;

    /// <summary>
    /// StartNewLevel sets these three rules. matchingtotal is the target sum used from level 7 on,
    /// matchingLenght is the set size on earlier levels, and matchingsum picks which of the two
    /// rules applies.
    /// </summary>
    int matchingtotal = 12;
    int matchingLenght = 2;
    bool matchingsum = false;

    /// <summary>
    /// Selected card indices in tap order; cleared at each level start and after every evaluated
    /// selection.
    /// </summary>
    List<int> matchIndex = new List<int>();

	public int level
	{
		get;
		private set;
	}

	public int levelScore
	{
		get;
		private set;
	}

	public int totalScore
	{
		get;
		private set;
	}

	public float time
	{
		get;
		private set;
	}

	private void Update()
	{
		UpdateHUB();
	}

	private void UpdateHUB()
	{
		labelLevel.text = string.Empty + level;
		// Rounds up, so 0.3 seconds left still shows 1.
		labelTime.text = string.Empty + Mathf.CeilToInt(time);
		labelScore.text = string.Empty + totalScore;
	}

	private IEnumerator StartGameThread()
	{
		LevelInfo.Environments.settings.SetClosed();
		totalScore = 0;

		foreach(GameObject obj in guiHUB)
			obj.SetActive(false);

		Cards.Instance.TakeCards();

		foreach(GameObject obj in guiHUB)
			obj.SetActive(true);
		
		AudioManager.Instance.PlayMusic();

		// Waits until level 1's timer has fully run out before the score check below.
		yield return StartCoroutine( StartNewLevel(1) );
		
		// StartNewLevel resets levelScore to 0, so each check sees only the level just played; for
		// example, 180 points ends the run.
		while(levelScore >= 200)
		{
			LevelInfo.Environments.levelWindow.ShowMessage(level, "COMPLETE", string.Empty);
			yield return new WaitForSeconds(4.0f);
			RevmobManager.Instance.ShowFullScreenAd();
			yield return new WaitForSeconds(1f);
			yield return StartCoroutine( StartNewLevel(level+1) );
		}
		
		LevelInfo.State.state = GameState.GameOver;
	}

	public void StartGame()
	{
		Cards.Instance.Init();
		StartCoroutine(StartGameThread());
	}


	private IEnumerator StartNewLevel(int level)
	{
        matchIndex.Clear();

        // Levels 1-4 use pairs, level 5 triples and level 6 quadruples; level 7 and above switch
        // to sum matching and leave matchingLenght unchanged.
        if (level < 7)
        {
            matchingsum = false;
            matchingLenght = 2;
            if(level == 5)
                matchingLenght = 3;
            if(level == 6)
                matchingLenght = 4;
        }
        else
        {
            matchingsum = true;
        }

		// Cycles through five field sprites: level 6 gives 1 + 5 % 5 = 1, the same sprite as level
		// 1.
		LevelInfo.Environments.gameField.spriteName = "game field " + (1 + (level - 1) % 5);

		this.level = level;
		
		levelScore = 0;
		time = 50;

		Cards.Instance.TakeCards();

		switch(level)
		{
			case 1:	LevelInfo.Environments.levelWindow.ShowMessage(level, "Match Pairs", string.Empty); break;
			case 2:	LevelInfo.Environments.levelWindow.ShowMessage(level, "Bombs Added", "bomb"); break;
			case 3:	LevelInfo.Environments.levelWindow.ShowMessage(level, "Freeze Added", "freeze"); break;
			case 4:	LevelInfo.Environments.levelWindow.ShowMessage(level, "Burn Added", "fire 14"); break;
			case 5:	LevelInfo.Environments.levelWindow.ShowMessage(level, "3-of-a-Kind", string.Empty); break;
			case 6:	LevelInfo.Environments.levelWindow.ShowMessage(level, "4-of-a-Kind", string.Empty); break;
			default:	LevelInfo.Environments.levelWindow.ShowMessage(level, "Total 12", string.Empty); break;
		}

        LevelInfo.Audio.audioSourceSfx.PlayOneShot(LevelInfo.Audio.clipVoicePrepareYourself);

        // Waiting on these coroutines means the fill and the flip both finish before the timer
        // starts.
        yield return Cards.Instance.StartCoroutine ("FillCardsThread");

		yield return Cards.Instance.StartCoroutine ("FlipCardsThread");

		// The first effect fires when time drops to 45, then at 40, 35 and so on; the round ends
		// once time goes below 0.
		float actiontime = time - 5.0f;

		while(time >= 0)
		{
			time -= Time.deltaTime;

			if(time > 0 && time <= actiontime)
			{
				actiontime -= 5;

				int x = 2;
				if(level >= 4)
					x += 1;
				// The integer Range excludes its maximum, so below level 4 only PATH or SHUFFLE
				// can be picked, and FIRE is added from level 4.
				x = UnityEngine.Random.Range(0, x);

				switch(x)
				{
					case 0: Cards.Instance.PATH();		break;
					case 1: Cards.Instance.SHUFFLE();	break;
					case 2: Cards.Instance.FIRE();		break;
				}
			}

			yield return null;
		}
	}

	public void QuitGame()
	{
		// Stops this game's coroutines and those running on Cards before the reset, so no level
		// loop or match coroutine keeps acting on the cleared cards.
		StopAllCoroutines();
		Cards.Instance.StopAllCoroutines();
		Cards.Instance.ResetAll();
		LevelInfo.State.state = GameState.Title;
	}

    public void CardSelectedEvent(int index)
    {
        Cards.Instance.card[index].ZoomOut();
        matchIndex.Add(index);

        // Each card counts at most 10 toward the sum. The selection is judged once the sum reaches
        // 12: for example, 5 and 7 make exactly 12 and succeed, while 9 and 13 count as 9 + 10 =
        // 19 and fail. Below 12, selection simply continues.
        if (matchingsum)
        {
            int val = 0;
            foreach (int x in matchIndex)
                val += Mathf.Min(10, Cards.Instance.card[x].CardValue);

            if (val >= matchingtotal)
            {
                // A copy is needed because matchIndex is cleared right away while the coroutine
                // still reads the list.
                List<int> tmp = new List<int>();

                foreach (int x in matchIndex)
                    tmp.Add(x);

                if (val == matchingtotal)
                    StartCoroutine(SuccededMatchThread(tmp));

                if (val > matchingtotal)
                    StartCoroutine(WrongMatchThread(tmp));

                matchIndex.Clear();
            }
        }
        else
        {
            // The set is judged only at full size. It succeeds only if every card has isCard set
            // and shares the first card's value.
            if (matchIndex.Count == matchingLenght)
            {
                bool suc = true;

                for (int i = 0; i < matchIndex.Count; i++)
                {
                    if (!Cards.Instance.card[matchIndex[i]].isCard ||
                        Cards.Instance.card[matchIndex[0]].CardValue != Cards.Instance.card[matchIndex[i]].CardValue)
                    {
                        suc = false;
                        break;
                    }
                }

                List<int> tmp = new List<int>();

                foreach (int x in matchIndex)
                    tmp.Add(x);

                if (suc)
                    StartCoroutine(SuccededMatchThread(tmp));
                else
                    StartCoroutine(WrongMatchThread(tmp));

                matchIndex.Clear();
            }
        }
    }

    /// <summary>
    /// Indices that are not selected are ignored. Otherwise the card zooms back in and matchIndex
    /// is rebuilt without it, keeping the order of the rest.
    /// </summary>
    public void CardUnselectEvent(int index)
    {
        if (!matchIndex.Contains(index))
            return;

        Cards.Instance.card[index].ZoomIn();

        List<int> tmp = new List<int>();

        foreach (int x in matchIndex)
            tmp.Add(x);

        matchIndex.Clear();

        foreach (int x in tmp)
        {
            if(x != index)
                matchIndex.Add(x);
        }
        
        tmp.Clear();
    }

	private void PlayAnimEffect(GameObject prefab)
	{
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.transform.parent = LevelInfo.State.guiGamePlay.transform;
		obj.transform.localPosition = new Vector3(0, 0, -1);
		obj.transform.localScale = new Vector3(4, 4, 1);
		obj.transform.rotation = Quaternion.Euler(0, 0, 0);
	}

    IEnumerator SuccededMatchThread(List<int> array)
    {
		// The highest value in the set picks the sound: 13, 14 and 15 get their own clips, and any
		// other value gets the generic clip.
		int cardval = 0;
		foreach(int x in array)
			cardval = Mathf.Max(cardval, Cards.Instance.card[x].CardValue);

        yield return new WaitForSeconds(0.2f);

		foreach(int x in array)
        {
            if (Cards.Instance.card[x].CardValue == 13)
                Cards.Instance.card[x].PlaySword();

            if (Cards.Instance.card[x].CardValue >= 14)
                Cards.Instance.card[x].PlaySlash();
		}

		if(cardval == 13)
			AudioManager.Instance.audioSourceSfx.PlayOneShot(AudioManager.Instance.clipMatchingSword);
		else if(cardval == 14)
			AudioManager.Instance.audioSourceSfx.PlayOneShot(AudioManager.Instance.clipMatchingDragon);
		else if(cardval == 15)
			AudioManager.Instance.audioSourceSfx.PlayOneShot(AudioManager.Instance.clipMatchingTreasure);
		else
			AudioManager.Instance.audioSourceSfx.PlayOneShot(AudioManager.Instance.clipMatching);

		foreach(int x in array)
			iTween.RotateBy(Cards.Instance.card[x].gameObject, new Vector3(0, 1, 0), 0.5f);

		yield return new WaitForSeconds(0.1f);
		
		int score = 0;
        if (matchingsum)
        {
            foreach (int x in array)
            {
                score += 10*Mathf.Min(10, Cards.Instance.card[x].CardValue);
            }
        }
        else
        {
            // Fixed-size score is 5 × set size × value: a pair of 7s gives 5 × 2 × 7 = 70. Sum
            // mode instead gives each card 10 × min(10, value).
            score += 5 * matchingLenght * Cards.Instance.card[array[0]].CardValue;
        }

		levelScore += score;
        totalScore += score;
		
        // Matched cards get new random values and then zoom back in, so the board stays full.
        foreach(int x in array)
			Cards.Instance.card[x].SetRandomCard();

		yield return new WaitForSeconds(0.1f);

		foreach(int x in array)
			Cards.Instance.card[x].ZoomIn();

        array.Clear();
    }

    IEnumerator WrongMatchThread(List<int> array)
    {        
        // After a short delay a failed selection only zooms its cards back in, with no score
        // change.
        yield return new WaitForSeconds(0.2f);

        foreach (int x in array)
            Cards.Instance.card[x].ZoomIn();

        array.Clear();
    }


	#region Singleton

	static volatile DragonCrush _staticInstance;
	static readonly object _syncRoot = new Object();
	public static DragonCrush Instance
	{
		get
		{
			if (_staticInstance == null) 
			{
				// Same cached scene lookup as AudioManager.Instance: null is returned and an error
				// logged when no component exists.
				lock (_syncRoot) 
				{
					_staticInstance = FindObjectOfType(typeof(DragonCrush)) as DragonCrush;
					if (_staticInstance == null)
						Debug.LogError("The Stats instance was unable to be found, if this error persists please contact support.");
				}
			}
			return _staticInstance;
		}
	}

	#endregion Singleton
}
