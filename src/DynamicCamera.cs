/*
 * The world map's camera pivot on the ground: it follows the hero while he walks and pans when
 * the player drags the map, scaled by the sensitivity chosen in the settings (kept in
 * PlayerPrefs). Whenever the block under it changes, and once at start, it raises
 * onLocationUpdated so the fog and the landscape follow the view.
 */
using UnityEngine;

public class DynamicCamera : AObject {
	private const string SENSITIVITY = "camera.sensitivity";

	public Interval sensitivityRange = new Interval(0.5f, 2f);
	public float followSpeed = 5f;

	public event System.Action<DynamicCamera, World.Location> onLocationUpdated;

	public float sensitivityRate { get; private set; }

	private Hero hero;
	private World world;
	private World.Location location;
	private Vector3 touchPoint;
	private bool follow;

	public static DynamicCamera Find() {
		return (DynamicCamera)FindObjectOfType(typeof(DynamicCamera));
	}

	private void Awake() {
		sensitivityRate = PlayerPrefs.GetFloat(SENSITIVITY, 0.5f);

		HeroController.Find().onHeroInited += OnHeroInited;
	}

	private void Start() {
		world = World.Find();

		UIGameObjectController controller = UIController.Find<HUD>().gameObjectController;
		controller.onGameObjectTouch += OnTouch;
		controller.onGameObjectMove += OnMove;

		UpdateLocation(true);
	}

	public void SetSensitivity(float rate) {
		sensitivityRate = rate;
		PlayerPrefs.SetFloat(SENSITIVITY, rate);
	}

	private void OnHeroInited(HeroController controller, Hero hero) {
		this.hero = hero;
		position = hero.position;
		follow = true;

		hero.onNextTurn += delegate { follow = true; };
	}

	private void OnTouch(GameObject target, Vector3 point) {
		touchPoint = point;
	}

	private void OnMove(GameObject target, Vector3 point) {
		Vector3 offset = (touchPoint - point) * sensitivityRange.Lerp(sensitivityRate);
		offset.y = 0;

		follow = false;
		position += offset;
		touchPoint = point + offset;
	}

	private void LateUpdate() {
		if (follow && hero != null) {
			position = Vector3.Lerp(position, hero.position, followSpeed * Time.deltaTime);
		}
		UpdateLocation(false);
	}

	private void UpdateLocation(bool force) {
		World.Location value = world.GetLocationInWorld(position);
		if (force || !value.Equals(location)) {
			location = value;
			if (onLocationUpdated != null) {
				onLocationUpdated(this, location);
			}
		}
	}
}
