/*
 * Lists AchievementsController's achievements, one UIAchievementView row each (title, description,
 * completed); rows beyond the list are hidden. The done button closes it.
 */
using UnityEngine;

public class AchievementsDialog : Dialog {
	public UIButton doneButton;
	public UIAchievementView[] rows;

	void Start() {
		doneButton.onClicked += delegate {
			Close();
		};
	}

	public override void ViewDidAppear() {
		Achievement[] achievements = AchievementsController.Find().achievements;
		for (int i = 0; i < rows.Length; i++) {
			if (i < achievements.Length) {
				rows[i].SetData(achievements[i].title, achievements[i].description, achievements[i].completed);
			} else {
				rows[i].show = false;
			}
		}
	}
}
