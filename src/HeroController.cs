using UnityEngine;

public class HeroController : MonoBehaviour {
	public DynamicCamera dynamicCamera;

	public event System.Action<HeroController, Hero> onHeroInited;
	public event System.Action<HeroController, Hero> onHeroClicked;
	public event System.Action<HeroController, Hero> onHeroMove;
	public event System.Action<HeroController, Hero> onSetPath;

	public Ship ship { get; private set; }

	public static HeroController Find() {
		return (HeroController)FindObjectOfType(typeof(HeroController));
	}

	public void RestoreHero() {
	}

	public void RespawnHero() {
	}

	public void Interrupt() {
	}

	public void Attack(Vector3 point) {
	}

	public void NextWeek() {
	}

	public void RentShip(Transform port) {
	}
}
