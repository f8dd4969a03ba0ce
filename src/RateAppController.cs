/*
 * Asks for a rating once the player has played long enough: Check shows the main menu's RateDialog
 * and returns true when it asked. Rate opens the store page, skip only closes; either answer is
 * kept in PlayerPrefs, so the player is not asked again. A dialog closed without an answer is not
 * asked again until the menu is loaded anew.
 */
using UnityEngine;

public class RateAppController : MonoBehaviour {
	const string ANSWERED = "rate.answered";
	const float PLAY_TIME = 1800f;

	RateDialog rateDialog;
	bool asked;

	public bool Check() {
		if (asked || PlayerPrefs.GetInt(ANSWERED, 0) > 0 || Game.time < PLAY_TIME) {
			return false;
		}
		asked = true;
		rateDialog = UIController.Find<MainMenu>().rateDialog;
		rateDialog.onRateClicked += OnRateClicked;
		rateDialog.onSkipClicked += OnSkipClicked;
		rateDialog.Show();
		return true;
	}

	void OnRateClicked(RateDialog dialog) {
		AppStoreController.OpenMoreGames();
		Answer();
	}

	void OnSkipClicked(RateDialog dialog) {
		Answer();
	}

	void Answer() {
		PlayerPrefs.SetInt(ANSWERED, 1);
		rateDialog.onRateClicked -= OnRateClicked;
		rateDialog.onSkipClicked -= OnSkipClicked;
		rateDialog.Close();
	}
}
