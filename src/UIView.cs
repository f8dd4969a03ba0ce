using UnityEngine;

public class UIView : UIElement {
	public Texture texture { get; set; }

	public float alpha { get; set; }
}
