/*
 * On each capture it rescans all castles and completes only when every one is defeated,
 * unsubscribing first; with no castles it completes at once.
 */
using UnityEngine;

public class CastleAchievement : Achievement {
	
	Castle[] castles;

	void Start () {
		if(!completed)
			PlayerController.onCaslteCaptured += OnCaslteCaptured;
	}
	
	
	private void OnCaslteCaptured(PlayerController playerController){
		Castle[] castles = InteractiveElement.FindAll<Castle> ();
		for (int i=0; i<castles.Length; ++i) {
			if(!castles[i].defeated){
				return;
			}
		}
		
		PlayerController.onCaslteCaptured -= OnCaslteCaptured;
		
		UpdateProgress (1);
		ShowBanner (title);
	}
}
