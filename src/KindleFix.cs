/*
 * Keeps one object alive across scene loads that, on the listed device models, swaps
 * landscape-left and landscape-right screen orientation every frame to match the physical rotation
 * reported by the device.
 */
using UnityEngine;

public class KindleFix : MonoBehaviour {

	private void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	private void Update() {
		if(SystemInfo.deviceModel == "Amazon KFAPWA" || 
		   SystemInfo.deviceModel == "Amazon KFAPWI" || 
		   SystemInfo.deviceModel == "Amazon KFTHWA" || 
		   SystemInfo.deviceModel == "Amazon KFTHWI" || 
		   SystemInfo.deviceModel == "Amazon KFSOWI") {
			if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft) {
				Screen.orientation = ScreenOrientation.LandscapeRight;
			} else if(Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
		}
	}
}
