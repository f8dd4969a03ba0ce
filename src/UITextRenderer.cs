/*
 * Measures the UIText on its GameObject: textWidth is the width of the current text, each
 * character taking the same width.
 */
using UnityEngine;

[RequireComponent(typeof(UIText))]
public class UITextRenderer : MonoBehaviour {
	const float CHARACTER_WIDTH = 12f;

	public float textWidth {
		get { return GetComponent<UIText>().text.Length * CHARACTER_WIDTH; }
	}
}
