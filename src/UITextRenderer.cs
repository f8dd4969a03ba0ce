using UnityEngine;

public class UITextRenderer : MonoBehaviour {
	public float textWidth {
		get { return 0f; }
	}
}
