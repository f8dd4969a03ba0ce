using UnityEngine;

public class DynamicCamera : AObject {
	public Interval sensitivityRange = new Interval(0.5f, 2f);

	public event System.Action<DynamicCamera, World.Location> onLocationUpdated;

	public float sensitivityRate { get; private set; }

	public static DynamicCamera Find() {
		return (DynamicCamera)FindObjectOfType(typeof(DynamicCamera));
	}

	public void SetSensitivity(float rate) {
		sensitivityRate = rate;
	}
}
