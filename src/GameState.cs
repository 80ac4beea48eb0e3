public enum GameState
{
	None,
	Title,
	Play,
	Paused,
	GameOver,
	Credits,
	HighScores,
}
