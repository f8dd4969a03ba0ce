/*
 * Battle overlay that turns its button clicks into public events carrying itself, leaving the
 * actual actions to subscribers. Show and Hide switch the root states controller to this
 * controller's name or to "None". The HUD reappears whenever any of four subscribed dialogs
 * closes. Pressing and releasing Escape while the HUD is shown and the creature info dialog is
 * hidden counts as a surrender request.
 */
using UnityEngine;

public class BattleHUD : UIController {
    public UIGameObjectController gameObjectController;

    public UIButton defenceButton;
    public UIButton magicButton;
    public UIButton infoButton;
    public UIButton surrenderButton;

    public MagicScreenDialog magicScreenDialog;
    public BattleInfoDialog infoDialog;
    public CreatureInfoDialog creatureInfoDialog;
    public SurrenderDialog surrenderDialog;
    public TipsDialog tipsDialog;

	void Start () {
	    defenceButton.onClicked += (arg0) => {
            if (onDefenceButtonClicked != null) {
                onDefenceButtonClicked(this);
            }
        };

        magicButton.onClicked += (arg0) => {
            if (onMagicButtonClicked != null) {
                onMagicButtonClicked(this);
            }
        };

        infoButton.onClicked += (arg0) => {
            if (onInfoButtonClicked != null) {
                onInfoButtonClicked(this);
            }
        };

        // Goes through Surrender so that the button and the Escape hotkey raise the same event.
        surrenderButton.onClicked += (arg0) => {
            Surrender();
        };

        // creatureInfoDialog is not subscribed, so closing it does not reshow the HUD from here.
        surrenderDialog.onClosed += OnDialogClosed;
        magicScreenDialog.onClosed += OnDialogClosed;
        infoDialog.onClosed += OnDialogClosed;
        tipsDialog.onClosed += OnDialogClosed;
	}

    void OnDialogClosed(Dialog dialog) {
        Show();
    }

	public void Show() {
        // The cast yields null unless the root controller is a UIStatesController, and the next
        // call then throws.
        var stateController = rootControler as UIStatesController;
        stateController.Show(this.name);
	}

	public void Hide() {
        var stateController = rootControler as UIStatesController;
        stateController.Show("None");
	}

	public void Surrender() {
        if (onSurrenderButtonClicked != null) {
            onSurrenderButtonClicked(this);
        }
	}

	public event System.Action<BattleHUD> onDefenceButtonClicked;
    public event System.Action<BattleHUD> onMagicButtonClicked;
    public event System.Action<BattleHUD> onInfoButtonClicked;
    public event System.Action<BattleHUD> onSurrenderButtonClicked;

    UIMagicButtonView magicButtonView;

    /// <summary>
    /// The button's view is cached on first use, and the cast expects the magic button's view to be
    /// a UIMagicButtonView.
    /// </summary>
    public void UpdateMagicButtonView(Texture icon, bool used = false) {
        if (magicButtonView == null) {
            magicButtonView = magicButton.view as UIMagicButtonView;
        }
        magicButtonView.icon = icon;
        magicButtonView.used = used;
    }

    // hotkeys
    bool isFocused = false;

    void Update() {
        // handle Escape Button
        if (show && !creatureInfoDialog.show) {
            // catch
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // A key-up counts only after its key-down was caught while the HUD was active, so
                // a release carried over from another screen does not surrender.
                isFocused = true;
            }
            // focused
            if (isFocused && Input.GetKeyUp(KeyCode.Escape)) {
                isFocused = false;
                Surrender();
            }
        }
    }
}
