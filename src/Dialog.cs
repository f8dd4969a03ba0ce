/*
 * Base for modal dialogs. Show switches the root states controller to this controller's name and
 * raises onShowed. Close only raises onClosed, leaving subscribers to move to the next state.
 */
using UnityEngine;

public class Dialog : UIController {
    public event System.Action<Dialog> onShowed;
    public event System.Action<Dialog> onClosed;

    protected void OnShowed() {
        if (onShowed != null) {
            onShowed(this);
        }
    }

    public virtual void Show() {
        var stateController = rootControler as UIStatesController;
        stateController.Show(this.name);

        OnShowed();
    }

    public virtual void Close() {
        if (onClosed != null) {
            onClosed(this);
        }
    }

    bool isFocused = false;

    /// <summary>
    /// While the dialog is shown, an Escape press followed by its release calls Close; the press
    /// must be caught first.
    /// </summary>
    void Update() {
        // handle Escape Button
        if (show) {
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
