/*
 * Evaluates a quadratic Bézier curve from three control points.
 */
using UnityEngine;

public class QuadBez  {

	public Vector3 point0, point1, point2;

	public float length{ get; private set; }

	public QuadBez () : this(Vector3.zero, Vector3.zero, Vector3.zero){}
	
	public QuadBez (Vector3 point0, Vector3 point1, Vector3 point2){
		Init (point0, point1, point2);
	}
	
	public void Init(Vector3 point0, Vector3 point1, Vector3 point2){
		this.point0 = point0;
		this.point1 = point1;
		this.point2 = point2;
		// Sums the two control legs, which is at least the true arc length; for (0,0,0), (1,0,0)
		// and (1,1,0) it gives 2.
		length = Vector3.Distance (point0, point1) + Vector3.Distance (point1, point2);
	}
	
	public Vector3 Interp(float t){
		float it = 1-t;
		return it*it*point0 + 2*it*t*point1 + t*t*point2;
	}
}
