using UnityEngine;

public class RateAppController : MonoBehaviour {
	public bool Check() {
		return false;
	}
}
