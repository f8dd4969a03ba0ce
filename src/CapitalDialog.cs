/*
 * The King's dialog at the capital: Show() gives the quest briefing at the start of a game, and
 * Show(capital) greets the hero when he visits. Done or Escape closes it.
 */
using UnityEngine;

public class CapitalDialog : Dialog {
	const int BRIEFING = 0;
	const int VISIT = 1;

	public UIButton doneButton;

	public UIIndicator type;

	void Start() {
		doneButton.onClicked += (arg0) => {
			Close();
		};
	}

	public override void Show() {
		type.SetState(BRIEFING);
		base.Show();
	}

	public void Show(Capital capital) {
		type.SetState(VISIT);
		base.Show();
	}
}
