/*
 * A container that groups a screen's elements into one layer.
 */
using UnityEngine;

public class UILayer : UIContainer {
}
