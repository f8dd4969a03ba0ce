/*
 * A range of floats: Lerp walks from min to max, random picks a value in [min, max].
 */
using UnityEngine;

[System.Serializable]
public class Interval {
	public float min;
	public float max;

	public Interval() {
	}

	public Interval(float min, float max) {
		this.min = min;
		this.max = max;
	}

	public float random {
		get { return Random.Range(min, max); }
	}

	public float Lerp(float t) {
		return Mathf.Lerp(min, max, t);
	}
}
