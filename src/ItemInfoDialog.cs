/*
 * Item description dialog that sizes its frame to the title width, then shows by toggling its view
 * directly and raising onShowed. Hide hides the view without raising onClosed.
 */
using UnityEngine;

public class ItemInfoDialog : Dialog {
    public UIButton doneButton;

    public UIText titleLabel;
    public UIText textLabel;

    public UITextRenderer headerRenderer;
    public PlaneNineEditor planeNineEditor;

    public float minWidth;
    public float border;

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public void Show(string title, string text) {
        titleLabel.text = title;
        textLabel.text = text;

        Vector2 size = planeNineEditor.size;
        // Frame width is the larger of minWidth and the title width plus border.
        size.x = Mathf.Max(minWidth, headerRenderer.textWidth + border);
        planeNineEditor.size = size;

        view.show = true;
        OnShowed();
    }

    public void Hide() {
        view.show = false;
    }
}
