/*
 * Switches between states: the UIControllers whose rootControler is this one. Show(name) hides
 * every other shown state (ViewWillDisappear, show, ViewDidDisappear) and shows the state of that
 * GameObject name (ViewWillAppear, show, ViewDidAppear); an unknown name hides them all. A Show
 * called from a state's hooks wins over the one that called them. The first state built is shown
 * at start.
 */
using UnityEngine;
using System.Linq;

public class UIStatesController : UIController {
	string current;

	void Start() {
		UIController[] states = States();
		foreach (UIController state in states) {
			state.show = false;
		}
		if (states.Length > 0) {
			Show(states[0].name);
		}
	}

	UIController[] States() {
		return FindObjectsOfType(typeof(UIController)).Cast<UIController>()
			.Where(state => state.rootControler == this).ToArray();
	}

	public void Show(string name) {
		current = name;
		foreach (UIController state in States()) {
			if (state.name != name && state.show) {
				state.ViewWillDisappear();
				state.show = false;
				state.ViewDidDisappear();
			}
		}
		foreach (UIController state in States()) {
			if (state.name == name && current == name) {
				state.ViewWillAppear();
				if (current != name) return;
				state.show = true;
				state.ViewDidAppear();
			}
		}
	}
}
