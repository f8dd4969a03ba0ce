/*
 * Over time seconds after Play, scales the object uniformly from scale.min through scale.Lerp.
 * When fadeOut is set, it also raises the material alpha from 0 to 1 at the same pace.
 */
using UnityEngine;

public class ScaleAnimation : UnitAnimation {

	public float time;
	public Interval scale;
	public bool fadeOut;

	private Renderer meshRenderer;

	private float timer;

	private Material material
	{
		get
		{
			if (this.meshRenderer == null)
				this.meshRenderer = this.renderer;
			return this.meshRenderer.material;
		}
	}

	
	public override float length
	{
		get
		{
			return this.time;
		}
	}

	void Update() {
		if ( timer > 0 ) {
			timer -= Time.deltaTime;
			// p runs from 0 to 1. For example, time 0.5 gives p 0.2 after 0.1 seconds.
			var p = 1 - timer / time;
			if (fadeOut)
				SetAlpha(p);
			this.localScale = Vector3.one * scale.Lerp(p);
		}
	}

	public override void Play() {
		if (fadeOut)
			SetAlpha(0);
		this.localScale = Vector3.one * scale.min;
		timer = this.time;
	}
	

	private void SetAlpha(float value) {
		var color = this.material.color;
		color.a = value;
		this.material.color = color;
	}
}
