using UnityEngine;

public class UIContainer : UIElement {
}
