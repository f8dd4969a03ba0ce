/*
 * Draws a cyan unit cube gizmo at this element's position.
 */
using UnityEngine;

public class BarrackPoint: InteractiveElement {

	#region MonoBehaviour
	private void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawCube(position, Vector3.one);
	}
	#endregion
}
