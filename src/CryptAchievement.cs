/*
 * Completes once every crypt is defeated, rechecking all crypts after each capture and
 * unsubscribing before saving progress.
 */
using UnityEngine;

public class CryptAchievement : Achievement {

	void Start () {
		if(!completed)
			PlayerController.onCryptCaptured += OnCryptCaptured;
	}

	private void OnCryptCaptured(PlayerController playerController){
		Crypt[] crypts = InteractiveElement.FindAll<Crypt> ();
		for (int i=0; i<crypts.Length; ++i) {
			if(!crypts[i].defeated){
				return;
			}
		}

		PlayerController.onCryptCaptured -= OnCryptCaptured;
		
		UpdateProgress (1);
		ShowBanner(title);
	}
}
