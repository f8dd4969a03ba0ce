/*
 * Opens the store page of the platform's app store: the App Store on Apple devices, Google Play
 * otherwise.
 */
using UnityEngine;

public class AppStoreController : MonoBehaviour {
	static AppStore store {
		get {
			var platform = Application.platform;
			return platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.OSXPlayer ? AppStore.AppleStore : AppStore.GooglePlay;
		}
	}

	static string GetStoreURL(AppStore value) {
		switch (value) {
		case AppStore.AppleStore:
			return "https://apps.apple.com/";
		case AppStore.AmazonStore:
			return "https://www.amazon.com/appstore";
		case AppStore.SamsungStore:
			return "https://galaxystore.samsung.com/";
		default:
			return "https://play.google.com/store/apps";
		}
	}

	public static void OpenMoreGames() {
		Application.OpenURL(GetStoreURL(store));
	}
}
