/*
 * Picks a random point on the horizontal plane within radius of the object's position.
 */
using UnityEngine;

public class Area : AObject {

	const float RADUIS = 0.2f;

	public float radius = 1;

	public Vector3 point {
		get {
			Vector2 circle = Random.insideUnitCircle * Random.Range(-radius,radius);
			return position + new Vector3(circle.x, 0, circle.y);
		}
	}
}
