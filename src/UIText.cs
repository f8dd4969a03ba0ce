using UnityEngine;

public class UIText : UIElement {
	public string text { get; set; }

	public Color color { get; set; }

	public float alpha { get; set; }
}
