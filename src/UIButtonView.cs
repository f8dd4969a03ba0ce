/*
 * Base of a button's look: UIButton and UITabButton forward show, press, disable, blink and select
 * to it. Each hook does nothing here; the views override the ones they draw.
 */
using UnityEngine;

public class UIButtonView : MonoBehaviour {
	public virtual void Show(bool value) {
	}

	public virtual void Press(bool value) {
	}

	public virtual void Disable(bool value) {
	}

	public virtual void Blink(bool value) {
	}

	public virtual void Select(bool value) {
	}
}
