/*
 * Stores finished-game scores in PlayerPrefs as three-int arrays under numbered keys, alongside a
 * running count, and shows them in a dialog. AddHighscore appends at index count and also sends
 * the points to the leaderboard named Highscores when it is found. When the dialog appears, it
 * sorts all stored scores, fills one row per slot and highlights the row that equals the latest
 * score.
 */
using UnityEngine;

public class Highscores : Dialog {
	private const string COUNT = "highscores.count";
	private const string UPDATED = "highscores.updated";
	private const string SCORES_FORMAT = "highscores.{0}";

	public UIButton doneButton;

	public UIScoreView[] rows;

	public static int count{
		get{ return PlayerPrefs.GetInt(COUNT, 0); }
		set{ PlayerPrefs.SetInt(COUNT, value); }
	}

	public static bool updated{
		get{ return PlayerPrefs.GetInt(UPDATED, 0) > 0; }
		set{ PlayerPrefs.SetInt(UPDATED, value ? 1 : 0); }
	}

	public static Score GetLastScore(){
		// The latest score is stored at index count - 1; when there are no scores, an all-zero
		// Score is returned.
		return count > 0 ? new Score(PlayerPrefsX.GetIntArray(string.Format(SCORES_FORMAT, count - 1))) : new Score(0, 0, 0);
	}

	public static void AddHighscore(int rank, int point, int days){
		Score score = new Score(rank, point, days);
		updated = true;
		// count++ uses the current count as the key index and then increments the saved counter.
		// For example, count 2 writes highscores.2 and leaves count at 3.
		PlayerPrefsX.SetIntArray(string.Format(SCORES_FORMAT, count++), score.values);
		Leaderboard leaderboard = Leaderboard.Find("Highscores");
		if(leaderboard != null){
			leaderboard.UpdateScore (point);
		}
	}

	public static Score[] GetSortScores(){
		System.Collections.Generic.List<Score> scores = new System.Collections.Generic.List<Score>();
		for(int i = 0; i < count; i++){
			scores.Add(new Score(PlayerPrefsX.GetIntArray(string.Format(SCORES_FORMAT, i))));
		}
		scores.Sort(new ScoreComparer());
		return scores.ToArray();
	}

	private void Start () {
		doneButton.onClicked += delegate {
			Close();
		};
	}

	public override void ViewDidAppear(){
		Score[] scores = GetSortScores();
		Score currentScore = GetLastScore();
		for(int i = 0; i < rows.Length; i++){
			if(scores.Length > i){
				Score score = scores[i];
				rows[i].SetData(i + 1, ((PlayerTitle)score.rank).ToString(), score.point, score.days, score.Equals(currentScore));
			}else{
				rows[i].SetData();
			}
		}
	}

	public class ScoreComparer : System.Collections.Generic.Comparer<Score> {
		public override int Compare(Score a, Score b)
		{
			// Orders by points descending, then rank descending, then days ascending, so on equal
			// points and rank the score with fewer days comes first.
			if(a.point == b.point){
				if(a.rank == b.rank){
					return (a.days < b.days) ? -1 : (a.days > b.days) ? 1 : 0;
				}else{
					return (a.rank > b.rank) ? -1 : 1;
				}
			}else{
				return (a.point > b.point) ? -1 : 1;
			}
		}
	}

	public struct Score {
		public int rank;
		public int point;
		public int days;

		public Score(int rank, int point, int days){
			this.rank = rank;
			this.point = point;
			this.days = days;
		}

		public Score(int[] values){
			// An array that is null or not exactly three long gives an all-zero score.
			if(values != null && values.Length == 3){
				this.rank = values[0];
				this.point = values[1];
				this.days = values[2];
			}else{
				this.rank = 0;
				this.point = 0;
				this.days = 0;
			}
		}

		public int[] values{
			get{ return new int[]{rank, point, days}; }
		}

		public override string ToString ()
		{
			return string.Format("[Rank:{0}, Points:{1}, Days:{2}]", rank, point, days);
		}

		public bool Equals (Score score)
		{
			return score.point == point && score.rank == rank && score.days == days;
		}
	}
}
