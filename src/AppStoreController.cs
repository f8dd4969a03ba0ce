using UnityEngine;

public class AppStoreController : MonoBehaviour {
	public static void OpenMoreGames() {
	}
}
