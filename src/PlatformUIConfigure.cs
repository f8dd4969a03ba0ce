/*
 * At Awake, sets the orthographicSize of all listed cameras to half the screen height, clamped to
 * minHeight..maxHeight. Height is computed as if the width were capped at maxWidth.
 */
using UnityEngine;


public class PlatformUIConfigure : MonoBehaviour
{
	public Camera[] cameras;

	public int minHeight = 320;
	public int maxHeight = 384;
	public int maxWidth = 1136;

	private void Awake()
	{
		float height = Screen.height;

		if (Screen.width > maxWidth)
		{
			float rate = (float)Screen.width / Screen.height;
			height = maxWidth / rate;
		}

		float size = Mathf.Clamp(height / 2, minHeight, maxHeight);

		for (int index = 0; index < cameras.Length; index++)
		{
			cameras[index].orthographicSize = size;
		}
	}
}
