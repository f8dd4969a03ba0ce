/*
 * Shows one of its child states at a time: SetState(i) shows child i and hides the others. The
 * state is remembered while the indicator is hidden and shown again with it.
 */
using UnityEngine;

public class UIIndicator : UIContainer {
	int state;

	public override bool show {
		get { return base.show; }
		set {
			base.show = value;
			SetState(state);
		}
	}

	public void SetState(int index) {
		state = index;
		for (int i = 0; i < uiTransform.childCount; i++) {
			ShowElements(uiTransform.GetChild(i), show && i == index);
		}
	}
}
