/*
 * Plays the death clip, then after corpseRemoveDelay spawns the optional soul effect and swaps
 * every body renderer to the shared fade material. It then fades that material and the shadow
 * toward fadeColor over fadeTime, and hides all of them once the fade ends.
 */
using UnityEngine;

public class DeathAnimation : UnitAnimation {

	private const string DIE = "DIE";

	public Animation creatureAnimation;
	public AnimationClip dieAnimation;
	public Effect soulEffect;

	public Renderer[] renderers;
	public Renderer shadowRenderer;
	public float dieAnimationSpeed = 1;
	public float corpseRemoveDelay = 0.1f;

	public Material material;
	public float fadeTime = 2;
	public Color fadeColor = new Color(1, 1, 1, 0);

	private float timer;
	private float fadeTimer;

	private Material shadowMaterial;
	private Color shadowColor;
	
	void Start() {
		this.creatureAnimation.AddClip(this.dieAnimation, DIE);
		this.creatureAnimation[DIE].speed = dieAnimationSpeed;
	}

	public override void Play() {
		this.creatureAnimation.CrossFade(DIE);
		// The fade only starts when this value is above zero, so a corpseRemoveDelay of zero
		// leaves the corpse fully visible.
		timer = corpseRemoveDelay;
	}

	void FixedUpdate() {
		if ( timer > 0 ) {
			timer -= Time.deltaTime;
			if ( timer <= 0 ) {
				if ( soulEffect != null )
					this.soulEffect.Instantiate( this.position, this.rotation );
				fadeTimer = fadeTime;
				for (var i = 0; i < renderers.Length; i++)
					renderers[i].material = material;
				this.shadowMaterial = this.shadowRenderer.material;
				this.shadowColor = this.shadowMaterial.color;
			}
		}
		if ( fadeTimer > 0 ) {
			fadeTimer -= Time.deltaTime;
			// The fade fraction grows from 0 to 1. With fadeTime 2, after 0.5 seconds fadeTimer is
			// 1.5 and the fraction is 0.25.
			this.material.color = Color.Lerp(Color.white, fadeColor, 1 - fadeTimer / fadeTime);
			this.shadowMaterial.color = Color.Lerp(this.shadowColor, fadeColor, 1 - fadeTimer / fadeTime);
			if (fadeTimer <= 0) {
				for (var i = 0; i < renderers.Length; i++)
					renderers[i].enabled = false;
				this.shadowRenderer.enabled = false;
			}
		}
	}


	#region Setup
	/// <summary>
	/// Editor helper: the body renderers come from under the child Animation, the shadow is the
	/// renderer named UnitShadow, and a CreatureView, if present, gets this component as its
	/// deathAnimation.
	/// </summary>
	[ContextMenu("Setup")]
	private void Setup() {
		this.creatureAnimation = GetComponentInChildren<Animation>();
		renderers = this.creatureAnimation.GetComponentsInChildren<Renderer>();
		var allRenderers = GetComponentsInChildren<Renderer>();
		foreach (var item in allRenderers) {
			if (item.name == "UnitShadow") {
				shadowRenderer = item;
				break;
			}
		}
		var view = GetComponent<CreatureView>();
		if (view != null)
			view.deathAnimation = this;

	}
	#endregion
}
