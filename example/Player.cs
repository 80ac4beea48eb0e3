// The console start: it does the Unity player's part. It builds the objects and Inspector references
// that the scene would hold, then runs frames of game time and takes one typed command a line.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Player
{
	public const float FrameTime = 1 / 60f;

	static void Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Build();
		string line;
		while(!Application.quitting && (line = Console.ReadLine()) != null)
		{
			try
			{
				Command(line);
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	static T Add<T>(string name, GameObject parent) where T : Component, new()
	{
		return Child(name, parent).AddComponent<T>();
	}

	static GameObject Gui(string name, GameObject parent)
	{
		GameObject g = Child(name, parent);
		g.SetActive(false);
		return g;
	}

	static UILabel[] Rows(string name, GameObject parent)
	{
		UILabel[] labels = new UILabel[4];
		for(int i = 0; i < labels.Length; i++)
			labels[i] = Add<UILabel>(name + i, parent);
		return labels;
	}

	static GameObject Effect(string name, bool loop)
	{
		GameObject g = Engine.Prefab(name);
		g.AddComponent<UISprite>();
		UISpriteAnimation animation = g.AddComponent<UISpriteAnimation>();
		animation.namePrefix = name + " ";
		animation.frames = 14;
		animation.loop = loop;
		if(!loop)
			g.AddComponent<UIAnimationAutoDesctruct>().uiAnim = animation;
		return g;
	}

	/// <summary>
	/// Builds a fresh scene, the way the editor had laid it out, and loads it.
	/// </summary>
	public static void Build()
	{
		Engine.NewScene();
		GameObject game = new GameObject("Game");
		StateManager state = Add<StateManager>("StateManager", game);
		GameManager manager = Add<GameManager>("GameManager", game);
		AudioManager audio = Add<AudioManager>("AudioManager", game);
		DragonCrush dragonCrush = Add<DragonCrush>("DragonCrush", game);
		Cards cards = Add<Cards>("Cards", game);
		Settings settings = manager.settings = Add<Settings>("Settings", game);
		ConfirmationPopup popup = manager.confirmationPopup = Add<ConfirmationPopup>("ConfirmationPopup", game);
		LevelWindow levelWindow = manager.levelWindow = Add<LevelWindow>("LevelWindow", game);

		audio.audioSourceMusic = Add<AudioSource>("music", audio.gameObject);
		audio.audioSourceSfx = Add<AudioSource>("sfx", audio.gameObject);
		foreach(FieldInfo f in typeof(AudioManager).GetFields())
		{
			if(f.FieldType == typeof(AudioClip))
				f.SetValue(audio, new AudioClip(f.Name));
		}

		popup.root = Child("popup", game);
		popup.labelMessage = Add<UILabel>("popupMessage", popup.root);
		foreach(ConfirmationPopup.ConfirmResult result in new[] { ConfirmationPopup.ConfirmResult.Yes, ConfirmationPopup.ConfirmResult.No })
		{
			ConfirmationPopupButton button = Add<ConfirmationPopupButton>("button" + result, popup.root);
			button.result = result;
			button.popup = popup;
		}

		levelWindow.root = Child("banner", game);
		levelWindow.root.AddComponent<UISprite>();
		levelWindow.tween = levelWindow.root.AddComponent<TweenAlpha>();
		levelWindow.labelStage = Add<UILabel>("labelStage", levelWindow.root);
		levelWindow.labelDescription = Add<UILabel>("labelDescription", levelWindow.root);
		levelWindow.sprite = Add<UISprite>("bannerSprite", levelWindow.root);

		state.guiTitle = Gui("guiTitle", game);
		Add<TitleButtonStartGame>("buttonStart", state.guiTitle);
		Add<TitleButtonCredits>("buttonCredits", state.guiTitle);
		Add<TitleButtonMoreApps>("buttonMoreApps", state.guiTitle);
		Add<TitleButtonHighScores>("buttonHighScores", state.guiTitle);
		Add<test>("buttonTest", state.guiTitle);

		state.guiGamePlay = Gui("guiGamePlay", game);
		GameObject hud = Child("hud", state.guiGamePlay);
		dragonCrush.guiHUB = new GameObject[] { hud };
		dragonCrush.labelLevel = Add<UILabel>("labelLevel", hud);
		dragonCrush.labelTime = Add<UILabel>("labelTime", hud);
		dragonCrush.labelScore = Add<UILabel>("labelScore", hud);
		manager.gameField = Add<UISprite>("gameField", state.guiGamePlay);
		cards.transformParent = Child("cardGrid", state.guiGamePlay).transform;
		dragonCrush.tweenActionName = Add<UILabel>("labelActionName", state.guiGamePlay).gameObject.AddComponent<TweenAlpha>();
		settings.panel = Add<UIPanel>("settings", state.guiGamePlay);
		settings.sliderMusic = Add<UISlider>("sliderMusic", settings.panel.gameObject);
		settings.sliderMusic.gameObject.AddComponent<SliderMusic>();
		settings.sliderSFX = Add<UISlider>("sliderSFX", settings.panel.gameObject);
		settings.sliderSFX.gameObject.AddComponent<SliderSFX>();

		state.guiCredits = Gui("guiCredits", game);
		UILabel creditsText = Add<UILabel>("creditsText", state.guiCredits);
		creditsText.text = "CREDITS";
		state.guiCredits.AddComponent<Credits>().text = creditsText.gameObject;
		Add<ButtonOpenURL>("buttonLink", state.guiCredits).url = "https://example.com/";

		state.guiHighScores = Gui("guiHighScores", game);
		HighScores highScores = manager.highScores = state.guiHighScores.AddComponent<HighScores>();
		highScores.labelNames = Rows("name", state.guiHighScores);
		highScores.labelScores = Rows("score", state.guiHighScores);
		highScores.labelIndex = Rows("index", state.guiHighScores);

		state.guiGameOver = Gui("guiGameOver", game);
		GameOverPopup gameOver = manager.gameOverPopup = state.guiGameOver.AddComponent<GameOverPopup>();
		gameOver.root = state.guiGameOver;
		gameOver.labelMessage = Add<UILabel>("gameOverMessage", state.guiGameOver);
		Add<TitleButtonStartGame>("buttonPlayAgain", state.guiGameOver);

		cards.prefabCard = Engine.Prefab("card");
		Card card = cards.prefabCard.AddComponent<Card>();
		cards.prefabCard.AddComponent<BoxCollider>();
		card.face = Add<UISprite>("face", cards.prefabCard);
		card.back = Add<UISprite>("back", cards.prefabCard);
		card.back.spriteName = "back";
		card.hover = Add<UISprite>("hover", cards.prefabCard);
		card.hover.spriteName = "hover";
		card.hover.gameObject.SetActive(false);
		manager.prefabFire = Effect("fire", true);
		manager.prefabExplode = Effect("explode", true);
		manager.prefabFreeze = Effect("freeze", true);
		manager.prefabSlash = Effect("slash", false);
		manager.prefabSword = Effect("sword", false);
		// Four rows of five; the bomb needs more cards than the highest face.
		cards.cardsN = 5;
		cards.cardsM = 4;
		cards.ArrangeCards();

		Engine.Load();
	}

	public static void Wait(float seconds)
	{
		for(int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Application.quitting; i--)
			Engine.Frame(FrameTime);
	}

	static object Argument(string text)
	{
		bool b;
		float f;
		if(bool.TryParse(text, out b))
			return b;
		if(float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return text;
	}

	/// <summary>
	/// Carries out one typed command; the README lists them.
	/// </summary>
	public static void Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
			return;
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		if(target == null && words.Length > 1 && Array.IndexOf(new[] { "click", "send", "slide", "show" }, words[0]) >= 0)
		{
			Console.WriteLine("no active object " + words[1]);
			return;
		}
		switch(words[0])
		{
			case "click":
				target.SendMessage("OnClick");
				break;
			case "send":
				target.SendMessage(words[2], words.Length > 3 ? Argument(words[3]) : null);
				break;
			case "key":
				Input.keyReleased = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
				Engine.Frame(FrameTime);
				break;
			case "slide":
				target.GetComponent<UISlider>().sliderValue = float.Parse(words[2], CultureInfo.InvariantCulture);
				break;
			case "drag":
				// The finger is down for the frame of the drag.
				Input.mousePressed = true;
				FingerGestures.DragMove(new Vector2(0, 0), new Vector2(0, float.Parse(words[1], CultureInfo.InvariantCulture)));
				Engine.Frame(FrameTime);
				Input.mousePressed = false;
				break;
			case "wait":
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "show":
				foreach(GameObject g in target == null ? Engine.Roots() : new[] { target })
					Show(g.transform, string.Empty);
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	static void Show(Transform t, string indent)
	{
		if(!t.gameObject.activeSelf)
			return;
		string line = indent + t.name + " " + t.localPosition;
		foreach(Component c in t.gameObject.GetComponents<Component>())
		{
			if(c is UILabel label)
				line += " \"" + label.text.Replace("\n", "\\n") + "\"";
			if(c is UISprite sprite)
				line += " sprite " + sprite.spriteName;
			if(c is UIWidget widget && widget.color.a < 1)
				line += " alpha " + widget.color.a.ToString("0.##");
			if(c is UISlider slider)
				line += " value " + slider.sliderValue;
			if(c is UIPanel panel)
				line += " clip " + panel.clipRange.w;
			if(c is AudioSource source)
				line += " clip " + (source.clip == null ? "none" : source.clip.name) + " volume " + source.volume + (source.isPlaying ? " playing" : " stopped");
		}
		Console.WriteLine(line);
		foreach(Transform child in t)
			Show(child, indent + "  ");
	}
}
