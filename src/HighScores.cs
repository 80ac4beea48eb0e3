/*
 * Keeps a four-entry high-score table in PlayerPrefs, sorted highest first, shows it on labels,
 * and returns to Title on Escape. OnEnable fills the labels from the arrays as they stand, so Init
 * must load them first for stored entries to show. SubmitNewPlayerScore inserts a score and saves
 * every entry.
 */
using UnityEngine;

public class HighScores : MonoBehaviour {
	public UILabel[] labelNames;
	public UILabel[] labelScores;
	public UILabel[] labelIndex;
	
	private int maxPlayer = 4;
	string[] names= new string[5];
	int[] scores = new int[5];
	
	public void Init () {
		names[0] = PlayerPrefs.GetString("highscorename0", "TREASURE" );
		names[1] = PlayerPrefs.GetString("highscorename1", "QUEEN" );
		names[2] = PlayerPrefs.GetString("highscorename2", "PRINCE" );
		names[3] = PlayerPrefs.GetString("highscorename3", "DRAGON SLAYER" );
		
		scores[0] = PlayerPrefs.GetInt("highscorevalue0", 5000 );
		scores[1] = PlayerPrefs.GetInt("highscorevalue1", 2500 );	
		scores[2] = PlayerPrefs.GetInt("highscorevalue2", 1000 );
		scores[3] = PlayerPrefs.GetInt("highscorevalue3", 0 );
		
	}
	
	void Save () {		
		for( int i =0; i< maxPlayer; i++ ){
			PlayerPrefs.SetString("highscorename"+i, names[i] );			
			PlayerPrefs.SetInt("highscorevalue"+i, scores[i]);
		}
	}

	public bool IsNewHighScore( int score ) {		
		// Compares against the lowest kept score, so a tie does not count as new.
		return score > scores[maxPlayer-1]; 
	}
	
	public void SubmitNewPlayerScore( int score ) {
		Debug.Log("submiting Score");
		int insertIndex =0;
		while( insertIndex < maxPlayer){
			// Uses >= so a tying score goes above equal entries, e.g. 2500 into 5000,2500,1000,0
			// lands at index 1.
			if( score >= scores[insertIndex]){
				break;
			}
			insertIndex++;
		}
		if( insertIndex == maxPlayer ){
			return;			
		}
		// Shifts lower entries down one slot, dropping the last.
		for( int i =maxPlayer-1; i>insertIndex;i--){
			names[i] = names[i-1];
			scores[i] = scores[i-1];
		}
				
		
		names[insertIndex] = "DRAGON SLAYER";
		scores[insertIndex] = score;
		
		for( int i =0; i< maxPlayer; i++ ){
			Debug.Log( names[i] + ": " + scores[i]);
		}
		
		Save();
	}
	
	void OnEnable () {		
		for( int i =0; i < maxPlayer; i++ ){
			// Zero-score entries show as blank rows.
			if( scores[i] == 0 ){
				labelNames[i].text = string.Empty;			
				labelScores[i].text = string.Empty;
				labelIndex[i].text = string.Empty;
			} else {
				labelNames[i].text = names[i];			
				labelScores[i].text = scores[i].ToString();
				labelIndex[i].text = string.Empty +(i+1);
			}
		}
		
	}
	
	void LateUpdate () {
		if( LevelInfo.State.state != GameState.HighScores )
			return;
		if( Input.GetKeyUp(KeyCode.Escape) ){
			LevelInfo.State.state = GameState.Title;
		}
	}
}
