/*
 * Distance tests on the ground plane (x and z); height is ignored.
 */
using UnityEngine;

public static class Utils {
	public static bool IsRangeLow(Vector3 a, Vector3 b, float range) {
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return dx * dx + dz * dz < range * range;
	}

	public static bool IsRangeHigh(Vector3 a, Vector3 b, float range) {
		return !IsRangeLow(a, b, range);
	}

	public static bool IsQuadRangeLow(Vector3 a, Vector3 b, float range) {
		return Mathf.Abs(a.x - b.x) < range && Mathf.Abs(a.z - b.z) < range;
	}
}
