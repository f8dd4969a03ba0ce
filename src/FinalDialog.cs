/*
 * End-of-game dialog: a completed game picks the victory title and text, otherwise the game over
 * pair. The score is formatted into its label before showing, and done closes the dialog.
 */
using UnityEngine;

public class FinalDialog : Dialog {
    private const string VICTORY = "Victory";
    private const string GAME_OVER = "Game Over";

    private const string COMPLETED_TEXT = "You've found the Holy Grail and completed your quest!";
    private const string FAILED_TEXT = "Time is over. You've failed your quest.";

    private const string SCORE_FORMAT = "Your score : {0}";

    public UIButton doneButton;

    public UIText titleLabel;
    public UIText textLabel;
    public UIText scoreLabel;

    void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public void Show(bool completed, int score) {
        titleLabel.text = completed ? VICTORY : GAME_OVER;
        textLabel.text = completed ? COMPLETED_TEXT : FAILED_TEXT;
        // A score of 1200 shows as "Your score : 1200".
        scoreLabel.text = string.Format(SCORE_FORMAT, score);

        Show();
    }
}
