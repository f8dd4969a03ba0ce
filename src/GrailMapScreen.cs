/*
 * Shows the grail map puzzle with element visibility driven by the player's grailMap bit mask, and
 * closes on done or on an Escape press followed by its release.
 */
using UnityEngine;

public class GrailMapScreen : ScreenController {
	public UIButton doneButton;
    public UIPuzzle puzzle;

    Player player;

	void Start () {
        player = Player.Find();

        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public override void Show() {
        int grailMap = player.grailMap;

        for (int i = 0; i < puzzle.elements.Length; i++) {
            // A set bit i hides element i, e.g. grailMap 5 (bits 0 and 2) hides elements 0 and 2
            // and leaves the rest visible.
            puzzle.elements[i].visible = ((grailMap & (1 << i)) == 0);
        }
        base.Show();
    }

    // hotkeys
    bool isFocused = false;

    void Update() {
        // handle Escape Button
        if (view.show) {
            // catch
            if (Input.GetKeyDown(KeyCode.Escape)) {
                isFocused = true;
            }
            // focused
            if (isFocused && Input.GetKeyUp(KeyCode.Escape)) {
                isFocused = false;
                Close();
            }
        }
    }
}
