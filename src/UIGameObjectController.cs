using UnityEngine;

public class UIGameObjectController : MonoBehaviour {
	public event System.Action<GameObject, Vector3> onGameObjectTouch;
	public event System.Action<GameObject, Vector3> onGameObjectMove;
	public event System.Action<GameObject, Vector3> onGameObjectTap;
	public event System.Action<GameObject, GameObject, Vector3> onGameObjectSwipe;
	public event System.Action<GameObject, Vector3> onGameObjectDoubleTap;
}
