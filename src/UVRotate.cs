/*
 * Rotates the UVs with indexes from startIndex to endIndex inclusive about a pivot by an angle in
 * degrees. It changes the given array in place and returns it, and both methods give the same
 * result.
 */
using UnityEngine;

public class UVRotate {
	// using quat
	public static Vector2[] RotateUVArowndQuat (Vector2 point, Vector2[] uv, float angle, int startIndex, int endIndex){
		Quaternion rot = Quaternion.Euler (Vector3.forward * angle);
		for (int i=0; i<uv.Length; ++i) {
			if (i >= startIndex && i <= endIndex){
				uv [i] -= point;
				uv [i] = rot * new Vector3 (uv [i].x, uv [i].y, 0);
				uv [i] += point;
			}
		}
		return uv;
	}
	
	//using sin and cos
	public static Vector2[] RotateUVArownd (Vector2 point, Vector2[] uv, float angle, int startIndex, int endIndex){
		float s = Mathf.Sin (Mathf.Deg2Rad * angle);
		float c = Mathf.Cos (Mathf.Deg2Rad * angle);
		for(int i = 0; i<uv.Length; ++i)
		{
			if(i >= startIndex && i <= endIndex){
				uv[i] -= point;
				// Keeps the old x, since it is overwritten before y is computed.
				float x = uv[i].x;
				uv[i].x = x*c - uv[i].y*s;
				uv[i].y = x*s + uv[i].y*c;
				uv[i] +=  point;
			} 
		}
		return uv;
	}
	
	
	
}
