/*
 * Offers difficulty buttons and raises onDifficultySelected with the clicked button's position in
 * the list, e.g. the third button reports 2; cancel closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class DifficultyDialog : Dialog {
	public UIButton cancelButton;
	public List<UIButton> buttons;

	void Start() {
		cancelButton.onClicked += (arg0) => {
			Close();
		};

		for (int i = 0; i < buttons.Count; i++) {
			buttons[i].onClicked += OnButtonClicked;
		}
	}

	void OnButtonClicked(UIButton button) {
		if (onDifficultySelected != null) {
			onDifficultySelected(this, buttons.IndexOf(button));
		}
	}

	public event System.Action<DifficultyDialog, int> onDifficultySelected;
}
