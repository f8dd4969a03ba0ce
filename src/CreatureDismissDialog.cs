/*
 * Asks whether to dismiss a named creature and raises onConfirmClicked on confirm; cancel closes.
 */
using UnityEngine;

public class CreatureDismissDialog : Dialog {
    private const string TEXT_FORMAT = "Are you really want to dismiss '{0}'";

    public UIButton confirmButton;
    public UIButton cancelButton;

    public UIText textLabel;

    void Start () {
        cancelButton.onClicked += (arg0) => {
            Close();
        };

        confirmButton.onClicked += (arg0) => {
            Confirm();
        };
	}

    public event System.Action<CreatureDismissDialog> onConfirmClicked;

    /// <summary>
    /// Shows by toggling the view directly instead of going through the states controller as
    /// Dialog.Show does, and does not raise onShowed.
    /// </summary>
    public void Show(Creature creature) {
        textLabel.text = string.Format(TEXT_FORMAT, creature.name);
        view.show = true;
    }

    public void Hide() {
        view.show = false;
    }

    void Confirm() {
        if (onConfirmClicked != null) {
            onConfirmClicked(this);
        }
    }
}
