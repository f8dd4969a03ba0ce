/*
 * Enlarges the orthographic camera at Awake until its half-width (orthographicSize times aspect
 * ratio) reaches battleFieldSize; it never shrinks it.
 */
using UnityEngine;


public class BattleFieldCamera : MonoBehaviour 
{
	public Camera gameCamera;
	
	public float battleFieldSize;

#region UNITY_MESSAGES

	void Awake()
	{
		float screenRate = (float)Screen.width / Screen.height;
		float cameraArea = gameCamera.orthographicSize * screenRate;

		if (cameraArea < battleFieldSize)
		{
			// Example: at 16:9, size 5 and battleFieldSize 10, size becomes 5.625.
			gameCamera.orthographicSize = battleFieldSize / screenRate;
		}
	}

#endregion

}
