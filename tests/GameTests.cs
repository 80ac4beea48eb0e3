using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's static scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// A fresh game with PlayerPrefs in a file of its own, or in the given one for a restart.
	/// </summary>
	void Start(string prefs = null)
	{
		PlayerPrefs.path = prefs ?? Path.GetTempFileName();
		Console.SetOut(output);
		Player.Build();
	}

	static void Do(params string[] commands)
	{
		foreach(string command in commands)
			Player.Command(command);
	}

	static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	static string Text(string name)
	{
		return Get<UILabel>(name).text;
	}

	static Card Card(int i)
	{
		return Cards.Instance.card[i];
	}

	static DragonCrush Game
	{
		get { return DragonCrush.Instance; }
	}

	static void Until(Func<bool> done)
	{
		for(int i = 0; i < 120 * 60 && !done(); i++)
			Engine.Frame(Player.FrameTime);
		Assert.True(done());
	}

	/// <summary>
	/// Waits until the level's cards are dealt, turned and its timer has run half a second.
	/// </summary>
	static void Ready(int level)
	{
		Until(() => Game.level == level && Game.time < 49.5f);
	}

	static void SetFaces(string face, params int[] cards)
	{
		foreach(int i in cards)
			Card(i).face.spriteName = face;
	}

	static void Tap(params int[] cards)
	{
		foreach(int i in cards)
			Do("click card" + i);
		Do("wait 0.5");
	}

	static void Match(string face, params int[] cards)
	{
		SetFaces(face, cards);
		Tap(cards);
	}

	/// <summary>
	/// The grid slot nearest to the card: row by row from the top left.
	/// </summary>
	static int Slot(Card card)
	{
		Vector3 p = card.transform.localPosition;
		return (int)Math.Round((p.x + 250) / 125) + 5 * (int)Math.Round((330 - p.y) / 220);
	}

	/// <summary>
	/// Starts a game and passes levels with pairs of 18s until the given level is ready.
	/// </summary>
	void PlayTo(int level)
	{
		Start();
		Do("click buttonStart");
		for(int l = 1; l < level; l++)
		{
			Ready(l);
			Match("18", 0, 1);
			Match("18", 2, 3);
		}
		Ready(level);
	}

	[Fact]
	public void StartShowsTheTitleWithItsMusic()
	{
		Start();
		Assert.NotNull(GameObject.Find("buttonStart"));
		Assert.Null(GameObject.Find("guiGamePlay"));
		AudioSource music = Get<AudioSource>("music");
		Assert.Equal("clipTitle", music.clip.name);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void StartButtonDealsLevelOne()
	{
		Start();
		Do("click buttonStart");
		Assert.Equal("clipGame", Get<AudioSource>("music").clip.name);
		Assert.Equal("STAGE 1", Text("labelStage"));
		Assert.Equal("Match Pairs", Text("labelDescription"));
		Do("wait 8");
		Assert.Null(GameObject.Find("banner"));
		for(int i = 0; i < 20; i++)
		{
			Assert.InRange(Card(i).CardValue, 1, 18);
			Assert.Equal(-250 + 125 * (i % 5), Card(i).transform.localPosition.x, 1);
			Assert.True(Card(i).face.depth > Card(i).back.depth);
		}
		Assert.Equal("1", Text("labelLevel"));
		Assert.Equal("0", Text("labelScore"));
		int time = int.Parse(Text("labelTime"));
		Assert.InRange(time, 45, 50);
		Do("wait 2");
		Assert.Equal(time - 2, int.Parse(Text("labelTime")));
	}

	[Fact]
	public void PairsScoreAndUnequalOnesDoNot()
	{
		PlayTo(1);
		Match("07", 0, 1);
		Assert.Equal("70", Text("labelScore"));
		Assert.NotEqual("07", Card(0).face.spriteName);
		Assert.False(Card(0).Zoomed);

		SetFaces("05", 2);
		SetFaces("06", 3);
		Tap(2, 3);
		Assert.Equal("70", Text("labelScore"));
		Assert.False(Card(2).Zoomed || Card(3).Zoomed);

		Do("click card4", "click card4");
		Assert.False(Card(4).Zoomed);
		Match("08", 4, 5);
		Assert.Equal("150", Text("labelScore"));
	}

	[Fact]
	public void HighCardsPlayAnEffectThatRemovesItself()
	{
		PlayTo(1);
		SetFaces("13", 0, 1);
		Do("click card0", "click card1", "wait 0.3");
		Assert.NotNull(GameObject.Find("sword"));
		Do("wait 1");
		Assert.Null(GameObject.Find("sword"));
	}

	[Fact]
	public void LaterLevelsMatchSetsAndSums()
	{
		PlayTo(5);
		int score = Game.totalScore;
		Match("18", 0, 1);
		Assert.Equal(score, Game.totalScore);
		Match("18", 2);
		Assert.Equal(score + 270, Game.totalScore);

		Ready(6);
		score = Game.totalScore;
		Match("18", 0, 1, 2, 3);
		Assert.Equal(score + 360, Game.totalScore);

		Ready(7);
		score = Game.totalScore;
		SetFaces("13", 0);
		SetFaces("2", 1);
		Tap(0, 1);
		Assert.Equal(score + 120, Game.totalScore);
		SetFaces("9", 2);
		SetFaces("5", 3);
		Tap(2, 3);
		Assert.Equal(score + 120, Game.totalScore);
		Assert.False(Card(2).Zoomed || Card(3).Zoomed);
	}

	[Fact]
	public void BombExplodesTheCardsWithoutAPair()
	{
		PlayTo(2);
		for(int i = 0; i < 16; i++)
			SetFaces("0" + (i / 2 + 1), i);
		SetFaces("09", 16);
		SetFaces("11", 17, 18);
		SetFaces("bomb", 19);
		Do("click card19", "wait 0.5");
		Assert.Equal("baitback_v3", Card(16).face.spriteName);
		Assert.Equal("baitback_v3", Card(19).face.spriteName);
		Assert.Equal("11", Card(17).face.spriteName);
		Assert.Equal("01", Card(0).face.spriteName);
		Do("wait 5.5");
		Assert.NotEqual("baitback_v3", Card(16).face.spriteName);
		Assert.NotEqual("baitback_v3", Card(19).face.spriteName);
		Assert.False(Card(16).Processing);
	}

	[Fact]
	public void FreezeStopsThePairedCardsWhichStayClickable()
	{
		PlayTo(3);
		for(int i = 0; i < 18; i++)
			SetFaces("" + (i + 1), i);
		SetFaces("1", 18);
		SetFaces("freeze", 19);
		Do("click card19", "wait 0.5");
		Assert.True(Card(0).Frozen && Card(18).Frozen);
		Assert.False(Card(1).Frozen);
		Do("click card0");
		Assert.True(Card(0).Zoomed);
		SetFaces("07", 19);
		Do("wait 3");
		Assert.False(Card(18).Frozen);
		Assert.NotEqual("07", Card(19).face.spriteName);
	}

	[Fact]
	public void BoardEffectsMoveAndBurnTheCards()
	{
		PlayTo(1);
		Cards.Instance.PATH();
		Assert.Equal("SNAKE", Text("labelActionName"));
		Cards.Instance.SHUFFLE();
		Do("wait 1.1");
		Assert.Equal("SNAKE", Text("labelActionName"));
		Assert.Equal(new[] { 1, 9, 10, 0 }, new[] { 0, 4, 5, 15 }.Select(i => Slot(Card(i))));

		Cards.Instance.SHUFFLE();
		Assert.Equal("SHUFFLE", Text("labelActionName"));
		Until(() => !Cards.Instance.processing);
		Do("wait 0.2");
		Assert.Equal(Enumerable.Range(0, 20), Cards.Instance.card.Select(Slot).OrderBy(i => i));

		SetFaces("07", Enumerable.Range(0, 20).ToArray());
		Cards.Instance.FIRE();
		Assert.Equal("BURN", Text("labelActionName"));
		int burning = Cards.Instance.card.Count(c => c.Firing);
		Assert.True(burning > 0);
		Do("wait 1.9");
		Assert.Equal(burning, Cards.Instance.card.Count(c => c.face.spriteName != "07"));

		// The effects every 5 s of the timer.
		Until(() => Game.time < 40);
		Assert.Contains(Text("labelActionName"), new[] { "SNAKE", "SHUFFLE" });
		Do("wait 3");
		Assert.Equal(0, Get<UILabel>("labelActionName").color.a);

		// On Cards' default grid of five rows the snake ends at the last card of the bottom row.
		Until(() => !Cards.Instance.processing);
		Cards.Instance.cardsM = 5;
		Cards.Instance.ArrangeCards();
		Cards.Instance.Init();
		Vector3[] slots = Cards.Instance.card.Select(c => c.transform.localPosition).ToArray();
		Cards.Instance.PATH();
		Do("wait 1.1");
		Assert.Equal(new[] { slots[0], slots[21] }.Select(v => v.ToString()), new[] { 24, 20 }.Select(i => Card(i).transform.localPosition.ToString()));
	}

	[Fact]
	public void LevelEndsWithTheNextOrWithGameOver()
	{
		PlayTo(1);
		Match("18", 0, 1);
		Match("18", 2, 3);
		Until(() => GameObject.Find("banner") != null);
		Assert.Equal("COMPLETE", Text("labelDescription"));
		Do("click card0");
		Assert.False(Card(0).Zoomed);
		Until(() => Game.level == 2);
		Assert.Contains("full-screen ad", output.ToString());
		Assert.Equal("game field 2", Get<UISprite>("gameField").spriteName);
		Assert.Equal("STAGE 2", Text("labelStage"));
		Assert.Equal("Bombs Added", Text("labelDescription"));
		Assert.Equal("bomb", Get<UISprite>("bannerSprite").spriteName);
		Until(() => LevelInfo.State.state == GameState.GameOver);
		Assert.Equal("2", Text("labelLevel"));
	}

	[Fact]
	public void GameOverSavesANewHighScoreAboveAnEqualOne()
	{
		PlayerPrefs.path = Path.GetTempFileName();
		PlayerPrefs.SetInt("highscorevalue2", 180);
		Start(PlayerPrefs.path);
		Do("click buttonStart");
		Ready(1);
		Match("18", 0, 1);
		Until(() => LevelInfo.State.state == GameState.GameOver);
		Assert.False(Get<AudioSource>("music").isPlaying);
		Assert.Equal("NEW HIGH SCORE\nDRAGON SLAYER  180", Text("gameOverMessage"));

		Do("click buttonPlayAgain", "wait 1");
		Assert.Equal("1", Text("labelLevel"));
		Assert.Equal("0", Text("labelScore"));
		Assert.Equal("STAGE 1", Text("labelStage"));
		Until(() => LevelInfo.State.state == GameState.GameOver);
		Assert.Equal(string.Empty, Text("gameOverMessage"));

		Start(PlayerPrefs.path);
		Assert.Equal("DRAGON SLAYER", PlayerPrefs.GetString("highscorename2", null));
		Assert.Equal("PRINCE", PlayerPrefs.GetString("highscorename3", null));
		Assert.Equal(180, PlayerPrefs.GetInt("highscorevalue3", 0));
	}

	[Fact]
	public void EscapePausesPlayUnlessABannerShows()
	{
		Start();
		Do("click buttonStart", "wait 1", "key escape");
		Assert.Equal(GameState.Play, LevelInfo.State.state);
		Ready(1);
		Do("key escape", "wait 1");
		Assert.Equal(GameState.Paused, LevelInfo.State.state);
		Assert.Equal(800, Get<UIPanel>("settings").clipRange.w);
		string time = Text("labelTime");
		Do("click card0", "wait 2");
		Assert.Equal(time, Text("labelTime"));
		Assert.False(Card(0).Zoomed);
		Do("key escape", "wait 2");
		Assert.Equal(GameState.Play, LevelInfo.State.state);
		Assert.Null(GameObject.Find("settings"));
		Assert.NotEqual(time, Text("labelTime"));
	}

	[Fact]
	public void VolumesAreSavedAndLoaded()
	{
		Start();
		Assert.Equal(1, Get<AudioSource>("music").volume);
		Do("click buttonStart");
		Ready(1);
		Do("send Settings ShowSettings true", "wait 1", "slide sliderMusic 0.25", "slide sliderSFX 0.5");
		Assert.Equal(0.25f, Get<AudioSource>("music").volume);
		Assert.Equal(0.5f, Get<AudioSource>("sfx").volume);
		Assert.Equal(0.5f, NGUITools.soundVolume);
		Start(PlayerPrefs.path);
		Assert.Equal(0.25f, Get<AudioSource>("music").volume);
		Assert.Equal(0.5f, Get<AudioSource>("sfx").volume);
	}

	[Fact]
	public void QuitPopupAsksAndReturnsToTheTitleOrThePanel()
	{
		PlayTo(1);
		Do("key escape", "wait 1", "send ConfirmationPopup ShowQuitPopup");
		Assert.Equal("QUITE GAME?", Text("popupMessage"));
		Assert.Null(GameObject.Find("settings"));
		Do("key escape");
		Assert.NotNull(GameObject.Find("popup"));
		Do("click buttonNo", "wait 0.1");
		Assert.Null(GameObject.Find("popup"));
		Assert.NotNull(GameObject.Find("settings"));
		Assert.Equal(GameState.Paused, LevelInfo.State.state);

		Do("send ConfirmationPopup ShowQuitPopup", "click buttonYes", "wait 60");
		Assert.Equal(GameState.Title, LevelInfo.State.state);
		Assert.Equal("clipTitle", Get<AudioSource>("music").clip.name);
	}

	[Fact]
	public void HighScoreTableShowsAndEscapeKeepsTheMusic()
	{
		Start();
		Do("click buttonHighScores");
		Assert.Equal(new[] { "TREASURE", "QUEEN", "PRINCE", "" }, Enumerable.Range(0, 4).Select(i => Text("name" + i)));
		Assert.Equal(new[] { "5000", "2500", "1000", "" }, Enumerable.Range(0, 4).Select(i => Text("score" + i)));
		Assert.Equal(new[] { "1", "2", "3", "" }, Enumerable.Range(0, 4).Select(i => Text("index" + i)));
		Do("key escape");
		Assert.NotNull(GameObject.Find("buttonStart"));
		Assert.False(Application.quitting);
		Assert.Single(output.ToString().Split('\n'), line => line == "music plays clipTitle");
	}

	[Fact]
	public void CreditsScrollAndReturnToTheTitle()
	{
		Start();
		Do("click buttonCredits", "wait 1");
		Transform text = GameObject.Find("creditsText").transform;
		Assert.Equal(100, text.localPosition.y, 0);
		Input.mousePressed = true;
		Do("wait 1");
		Input.mousePressed = false;
		Assert.Equal(100, text.localPosition.y, 0);
		Do("drag -50");
		Assert.Equal(50, text.localPosition.y, 0);
		Do("drag -500");
		Assert.Equal(0, text.localPosition.y);
		Do("click buttonLink");
		Assert.Contains("open URL https://example.com/", output.ToString());
		Do("key escape");
		Assert.Equal(GameState.Title, LevelInfo.State.state);
		Assert.False(Application.quitting);

		Do("click buttonCredits", "drag 500", "wait 0.1");
		Assert.Equal(GameState.Title, LevelInfo.State.state);
	}

	[Fact]
	public void EscapeAtTheTitleQuits()
	{
		Start();
		Do("key escape");
		Assert.True(Application.quitting);
	}

	[Fact]
	public void TestButtonLogsAndSpins()
	{
		Start();
		Do("click buttonTest", "wait 1");
		Assert.Contains("CLICKED", output.ToString());
		Assert.Equal(360, GameObject.Find("buttonTest").transform.localRotation.eulerAngles.y, 0);
	}
}
