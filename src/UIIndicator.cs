using UnityEngine;

public class UIIndicator : UIContainer {
	public void SetState(int index) {
	}
}
